/*
 * Caches the screen aspect ratios and derives orthographic camera sizes from world extents.
 * CalcScreenRate recomputes WidthRate and HeightRate only when UnityEngine.Screen's size differs
 * from the cached size, so the getters stay current after a resize.
 */
using UnityEngine;

namespace Util
{
	public class Screen
	{
		private static float Width = 0;
		private static float Height = 0;
		
		private static float WidthRate = 0;
		private static float HeightRate = 0;
		
		public static float GetWidthRate()
		{
			CalcScreenRate();
			return WidthRate;
		}
		public static float GetHeightRate()
		{
			CalcScreenRate();
			return HeightRate;
		}
		public static float GetOrthoSizeFrom2XPoint(float point1, float point2)
		{
			// Orthographic size is half the visible height, so a horizontal span is converted by
			// height/width. For example, points 0 and 16 on a 1600x900 screen give 8 * 0.5625 =
			// 4.5.
			return GetOrthoSizeFrom2YPoint(point1, point2) * GetHeightRate();
		}
		public static float GetOrthoSizeFrom2YPoint(float point1, float point2)
		{
			return Mathf.Abs(point2 - point1) * 0.5f;
		}
		
		public static float GetOrthoSizeFrom2Point(Vector3 point1, Vector3 point2)
		{
			// The larger of the two sizes is returned, so both spans fit.
			return Mathf.Max(GetOrthoSizeFrom2XPoint(point1.x, point2.x),
				GetOrthoSizeFrom2YPoint(point1.y, point2.y));
		}
		
		private static void CalcScreenRate()
		{
			if( Width != UnityEngine.Screen.width || Height != UnityEngine.Screen.height )
			{
				Width = UnityEngine.Screen.width;
				Height = UnityEngine.Screen.height;
				WidthRate = Width / Height;
				HeightRate = Height / Width;
			}
		} 
	}
}
