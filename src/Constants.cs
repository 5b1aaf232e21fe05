/*
 * Holds shared constant values: a log prefix, state and part name strings, fixed-step timing and
 * gravity numbers, and relative asset folder fragments.
 */
using System;
using System.IO;
using UnityEngine;

public class Constants
{
	internal const string LOG_PREFIX = "[ACTk] ";
	
	public Constants()
	{
	}
	public static readonly string STR_1_Trap_Stay = "1_Trap_Stay";
	public static readonly string STR_2_Trap_Active = "2_Trap_Active";
	public static readonly string STR_2_Trap_Ready = "2_Trap_Ready";
	public static readonly string STR_Head = "Head";
	
	public class Math {
		public const float FixedDeltaTime = 0.04f;//1초에 25번 Update가 불리게 됩니다.
		public const float Gravity = 25.0f;
		/// <summary>
		/// Equals half of Gravity, 25 / 2.
		/// </summary>
		public const float GravityCalcValue = 12.5f;
		public const float GravityMulFixedTime = 1.0f;
		public const float FixedTime_Per = 2.0f;
		public const float FixedTime_Per_002 = 0.04f;
		public const float FixedTime_Per_001 = 0.02f;
		public const float FixedTime_Per_02 = 0.4f;
		public const float FixedTime_Per_01 = 0.2f;
		public const float FixedSpineTime = 0.066f;

		public static void Initialize()
		{
		}
	}

	public class Path
	{
		public Path()
		{
		}
		
		/// <summary>
		/// Taken from the runtime, so it is the separator of the platform the game runs on.
		/// </summary>
		public static readonly char Dir = System.IO.Path.DirectorySeparatorChar;
		/// <summary>
		/// Both folder fragments end in '/', so a file name can be appended directly.
		/// </summary>
		public static readonly string UpdatedAsset = "Asset/UpdatedAsset/";
		public static readonly string NewAssetBundles = "Bundle/NewAssetBundles/";

		public class Collection
		{
			/// <summary>
			/// Namespace of the map object classes named by the MapObject table; they are global.
			/// </summary>
			public const string MapObj = "";
		}
	}
}
