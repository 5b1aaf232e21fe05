using System;
using System.IO;
using ProtoBuf.Meta;

namespace Client.Unity
{
	/// <summary>
	/// The protobuf model of the client's messages; it stands wherever a TypeModel is asked for.
	/// </summary>
	public class Serializer
	{
		readonly TypeModel model = RuntimeTypeModel.Default;

		public void Serialize(Stream dest, object value)
		{
			model.Serialize(dest, value);
		}

		public object Deserialize(Stream source, object value, Type type)
		{
			return model.Deserialize(source, value, type);
		}

		public static implicit operator TypeModel(Serializer serializer)
		{
			return serializer.model;
		}
	}
}
