using System;
using System.Reflection;

namespace Engine.Framework.Attributes
{
	/// <summary>
	/// Marks a static method that numbers messages or modules; StartUp calls every one of them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class GenerateId : Attribute
	{
		public static void StartUp()
		{
			Call(typeof(GenerateId));
		}

		internal static void Call(Type attribute)
		{
			foreach (Type type in attribute.Assembly.GetTypes())
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (method.IsDefined(attribute, false))
					{
						method.Invoke(null, null);
					}
				}
			}
		}
	}
}
