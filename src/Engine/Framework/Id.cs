using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine.Framework
{
	public static class Id<T>
	{
		public static uint Value;
	}

	/// <summary>
	/// A module's messages are the top-level classes of its Api's namespace; sorted by name, the
	/// n-th gets (module &lt;&lt; 16) | n, so client and server number them alike.
	/// </summary>
	public static class Id
	{
		public static IEnumerable<Type> Messages(Type api)
		{
			return api.Assembly.GetTypes().Where(t => t.Namespace == api.Namespace && t != api && !t.IsNested && t.IsClass).OrderBy(t => t.Name, StringComparer.Ordinal);
		}

		public static void Generate(Type api, ushort module)
		{
			uint id = (uint)module << 16;
			foreach (var type in Messages(api))
			{
				typeof(Id<>).MakeGenericType(type).GetField("Value").SetValue(null, ++id);
			}
		}

		public static uint Of(Type type)
		{
			return (uint)typeof(Id<>).MakeGenericType(type).GetField("Value").GetValue(null);
		}
	}
}
