/*
 * Static 2D math and gameplay helpers. They convert between degree angles and directions,
 * intersect two segments, map values to and from ranges, and pick a class-based damage multiplier
 * from Config.Pirates. They also compute a launch vector that reaches a target.
 * GetFireInfoFromTowPos uses GetAgleByPos to report its angle.
 */
using UnityEngine;
using System;

namespace Util
{
	public class Math
	{
		//multiply angle
		public const float AngleToTheta = 0.0174532925f;
		//multiply theta
		public const float ThetaToAngle = 57.295776f;
		public static float GetAgleByPos( Vector2 vector )
		{
			Vector2 normal = vector.normalized;
			// Acos of the unit x component gives 0 to 180 degrees. The y-sign check below mirrors
			// lower-half vectors into 180 to 360, so (0,-1) gives 90 and then 270. A zero vector
			// normalizes to zero and gives 90.
			float fValue = Mathf.Acos ( normal.x );
			
			
			float fAngle =  fValue * ThetaToAngle;


			if (normal.y < 0)
				fAngle = 360 - fAngle;

			return fAngle;
		}
		
		public static float GetUseFixedTime()
		{
			// Returns the constant 0.04 whatever the physics step is.
			return 0.04f;
		}
		
		public static float GetUseFixedTime_Per()
		{
			// Ratio of the current physics step to 0.02, so a fixedDeltaTime of 0.04 gives 2.
			return Time.fixedDeltaTime / 0.02f;
		}
		
		public static Vector2 GetNormalByAngle( float angle )
		{
			// Inverse of GetAgleByPos: 90 gives about (0,1) and 180 gives about (-1,0).
			float angle2Rad = angle * AngleToTheta;

			Vector2 returnValue;
			returnValue.x = Mathf.Cos(angle2Rad);
			returnValue.y = Mathf.Sin(angle2Rad);
			return returnValue;
		}

		/// <summary>
		/// 2개의 선분이 교차하는지 확인한다.
		/// </summary>
		public static bool GetIntersectPoint(Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2, ref Vector2 pOut)
		{
			float t;
			float s;
			// under is the cross product of the two direction vectors. Zero means the segments are
			// parallel or collinear, which is reported as no hit.
			float under = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);
			if (under == 0)
				return false;

			float _t = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
			float _s = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);

			// t and s are the fractional positions along A and along B. Both must lie in 0..1,
			// ends included, for the point to fall on both segments.
			t = _t / under;
			s = _s / under;

			if (t < 0.0 || t > 1.0 || s < 0.0 || s > 1.0)
				return false;
			// Both numerators at zero means t = s = 0, that is, the segments meet exactly where A1
			// equals B1. That case is not counted.
			if (_t == 0 && _s == 0)
				return false;

			// pOut is written only on success. When the method returns false, pOut keeps the
			// caller's value.
			pOut.x = AP1.x + t * (float)(AP2.x - AP1.x);
			pOut.y = AP1.y + t * (float)(AP2.y - AP1.y);

			return true;
		}

		public static float ValueToRate( float min, float max, float value )
		{
			// Inverse of RateToValue: min 10, max 20 and value 15 give 0.5. Values outside the
			// range give rates outside 0..1, and min equal to max gives infinity or NaN.
			return (value - min) / (max - min);
		}
		public static float RateToValue( float min, float max, float rate )
		{
			return min + (max - min) * rate;
		}
		public static Vector3 RateToValue( Vector3 min, Vector3 max, float rate )
		{
			return min + (max - min) * rate;
		}
		
		public static float CalcAttacRate( Enums.CardMeta.ClassType casterClassType, Enums.CardMeta.ClassType targetClassType )
		{
			// The classes form a cycle. Lance/Rifle beats Sword/Pistol, Hammer/HeavyGun beats
			// Lance/Rifle, and Sword/Pistol beats Hammer/HeavyGun. The reverse of each pairing
			// gets ClassDisadvantage. A same-group pairing, or any other class value, keeps 1.0.
			float rate = 1.0f;
			
			// 소드 vs 
			if ( Enums.CardMeta.ClassType.Sword == targetClassType || Enums.CardMeta.ClassType.Pistol == targetClassType )
			{
				//우세
				if ( Enums.CardMeta.ClassType.Lance == casterClassType || Enums.CardMeta.ClassType.Rifle == casterClassType )
				{
					rate = Config.Pirates.ClassAdvantage;
				}

				//열세
				if ( Enums.CardMeta.ClassType.Hammer == casterClassType || Enums.CardMeta.ClassType.HeavyGun == casterClassType )
				{
					rate = Config.Pirates.ClassDisadvantage;
				}
			}
			// 랜스 vs 
			else if ( Enums.CardMeta.ClassType.Lance == targetClassType || Enums.CardMeta.ClassType.Rifle == targetClassType )
			{
				//우세
				if ( Enums.CardMeta.ClassType.Hammer == casterClassType || Enums.CardMeta.ClassType.HeavyGun == casterClassType )
				{
					rate = Config.Pirates.ClassAdvantage;
				}
				//열세
				if ( Enums.CardMeta.ClassType.Sword == casterClassType || Enums.CardMeta.ClassType.Pistol == casterClassType )
				{
					rate = Config.Pirates.ClassDisadvantage;
				}
			}
			// 해머 vs 
			else if ( Enums.CardMeta.ClassType.Hammer == targetClassType || Enums.CardMeta.ClassType.HeavyGun == targetClassType )
			{
				//열세
				if ( Enums.CardMeta.ClassType.Lance == casterClassType || Enums.CardMeta.ClassType.Rifle == casterClassType )
				{
					rate = Config.Pirates.ClassDisadvantage;
				}
				//우세
				if ( Enums.CardMeta.ClassType.Sword == casterClassType || Enums.CardMeta.ClassType.Pistol == casterClassType )
				{
					rate = Config.Pirates.ClassAdvantage;
				}
			}
			
			return rate;
		}
		
		/// <summary>
		/// Launch result: the velocity, its length, and its direction in degrees from GetAgleByPos.
		/// </summary>
		public struct FireInfo
		{
			public Vector3 PowerVector;
			public float PowerMag;
			
			public float Angle;
		}
		
		public static FireInfo GetFireInfoFromTowPos( Vector2 cannonPos, Vector2 targetPos )
		{
			Vector2 delta = targetPos - cannonPos;
			
			// With a fixed flight time of 1.5, horizontal speed covers delta.x in that time.
			// Vertical speed adds 25 * (1.5 - 0.04) * 0.5 = 18.25 to delta.y / 1.5. A level target
			// 15 to the right gives (10, 18.25), and z stays 0.
			float fireTime = 1.5f;
			
			FireInfo info = new FireInfo();
			
			info.PowerVector.x = delta.x / fireTime;
			info.PowerVector.y = delta.y / fireTime + 25.0f * (fireTime - 0.04f ) * 0.5f;
			
			info.PowerMag = info.PowerVector.magnitude;
			info.Angle = GetAgleByPos(info.PowerVector);
			return info;
		}
	}
}
