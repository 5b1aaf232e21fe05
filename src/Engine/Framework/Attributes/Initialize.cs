using System;

namespace Engine.Framework.Attributes
{
	/// <summary>
	/// Marks a static method that registers a module's handlers; run after GenerateId.StartUp.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Initialize : Attribute
	{
		public static void StartUp()
		{
			GenerateId.Call(typeof(Initialize));
		}
	}
}
