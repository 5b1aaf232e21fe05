/*
 * Round-trips objects through byte arrays with BinaryFormatter. ToByteArray serializes into a
 * memory stream, and ToObject deserializes and casts back to T. A null input gives null or
 * default(T). A deserialized object of another type throws on the cast.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Xml.Serialization;

namespace Util
{
	public class ByteConvert
	{
		public static byte[] ToByteArray(object obj)
		{
			if(obj == null)
				return null;
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, obj);
			return ms.ToArray();
		}
		public static T ToObject<T>(byte[] byteArray)
		{
			if (byteArray != null)
			{
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream ms = new MemoryStream(byteArray);
				object obj = bf.Deserialize(ms);
				if (obj != null)
					return (T)obj;
				else
					return default(T);
			}
			else
				return default(T);
		}
	}
}
