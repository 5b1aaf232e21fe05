/*
 * Camera geometry helpers. Two tests check whether a world point projects inside a camera's
 * viewport and lies beyond the camera along world z. A solver places a perspective camera so that
 * two world points just fit its view. The padded overload first widens the two points by
 * screen-space margins, then passes them to the basic solver, which reads the aspect ratio from
 * Util.Screen.
 */
using UnityEngine;

namespace Util
{
	public class Camera
	{
		public static bool IsObjectOnCameraInside( UnityEngine.Camera camera, GameObject gameObject)
		{
			Vector3 viewportPoint = camera.WorldToViewportPoint(gameObject.transform.position);
			
			// Viewport x and y run from 0 to 1 across the visible frame, and the bounds include
			// the edges.
			if (viewportPoint.x >= 0 && viewportPoint.x <= 1f && viewportPoint.y >= 0 && viewportPoint.y <= 1f)
			{
				// This check compares world z only, so a point at or before the camera's z is
				// rejected whatever its viewport result.
				if (camera.transform.position.z < gameObject.transform.position.z)
				{
					return true;
				}
			}
			return false;
		}
		
		public static bool IsPosOnCameraInside(UnityEngine.Camera camera, Vector3 pos)
		{
			Vector3 viewportPoint = camera.WorldToViewportPoint(pos);
			
			if (viewportPoint.x >= 0 && viewportPoint.x <= 1f && viewportPoint.y >= 0 && viewportPoint.y <= 1f)
			{
				if (camera.transform.position.z < pos.z)
				{
					return true;
				}
			}
			return false;
		}
		
		private const float angleToTheta = 0.0174532924f;
		
		public static Vector3 GetCameraPosBy2Position( float angle, Vector3 vector1, Vector3 vector2 )
		{
			float tan;
			float b1;
			float b2;
			
			// Holds half the view angle, converted to radians for Mathf.Tan. Its tangent is taken
			// below.
			float fTanAngle = angle * 0.5f * angleToTheta;
			Vector3 returnVector3 = new Vector3();
			
			Vector3 lower = vector1.y < vector2.y ? vector1 : vector2;
			Vector3 upper = vector1.y > vector2.y ? vector1 : vector2;
			
			tan = UnityEngine.Mathf.Tan(fTanAngle);
			// b1 and b2 are where lines of slope tan and -tan through the upper and lower points
			// meet z = 0. zValue1 is the z where those two lines cross. For example, angle 90 (tan
			// 1) with upper y 10 and lower y 0 at z 0 gives b1 = 10, b2 = 0, z = -5 and y = 5.
			b1 = upper.y - tan * upper.z;
			b2 = lower.y + tan * lower.z;
			float zValue1 = ((float)(b2 - b1)) / ((float)(2 * tan));
			returnVector3.y = b1 + tan * zValue1;
			
			lower = vector1.x < vector2.x ? vector1 : vector2;
			upper = vector1.x > vector2.x ? vector1 : vector2;
			
			// The horizontal tangent is scaled by the screen's width/height ratio, and the same
			// crossing is then solved in x.
			tan *= Screen.GetWidthRate();
			b1 = upper.x - tan * upper.z;
			b2 = lower.x + tan * lower.z;
			float zValue2 = ((float)(b2 - b1)) / ((float)(2 * tan));
			
			returnVector3.x = b1 + tan * zValue2;
			// The smaller z puts the camera farther back, so the wider of the two fits decides and
			// both spans stay in view.
			returnVector3.z = UnityEngine.Mathf.Min(zValue2, zValue1);
			
			return returnVector3;
		}
		
		public static Vector3 GetCameraPosBy2Position( float angle, Vector3 vector1, Vector3 vector2, Vector2 leftTopScreen, Vector2 rightBottomScreen  )
		{
			Vector3 lower;
			Vector3 upper;
			Vector3 delta = (vector1 - vector2);
			delta.x = Mathf.Abs(delta.x);
			delta.y = Mathf.Abs(delta.y);
			
			lower = vector1.x < vector2.x ? vector1 : vector2;
			upper = vector1.x > vector2.x ? vector1 : vector2;
			// World units per screen pixel across the width left free between the margins. For
			// example, delta.x 10 on a 1000 px screen with margins 100 and 100 gives 10/800 =
			// 0.0125, so the points widen by 1.25 on each side.
			float widhRate = delta.x / (UnityEngine.Screen.width - leftTopScreen.x - rightBottomScreen.x);
			lower.x -= widhRate * leftTopScreen.x;
			upper.x += widhRate * rightBottomScreen.x;
			// Writing back to vector1 and vector2 makes the y pass below start from the x-widened
			// points. delta was taken before any widening.
			vector1 = lower;
			vector2 = upper;
     
			lower = vector1.y < vector2.y ? vector1 : vector2;
			upper = vector1.y > vector2.y ? vector1 : vector2;
			float heghtRate = delta.y  / (UnityEngine.Screen.height - leftTopScreen.y - rightBottomScreen.y);
			lower.y -= heghtRate * leftTopScreen.y;
			upper.y += heghtRate * rightBottomScreen.y;
			vector1 = lower;
			vector2 = upper;
     
			
			return GetCameraPosBy2Position(angle, vector1, vector2);
		}
	}
}
