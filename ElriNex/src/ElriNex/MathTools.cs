using UnityEngine;
using System.Collections.Generic;

namespace ElriNex
{
	public static class MathTools
	{
		public const float	PRECISION			= 0.000001f;
		public const float	PI					= Mathf.PI;
		public const float	DOUBLE_PI			= Mathf.PI*2;
		public const float  DEG_TO_RAD			= Mathf.Deg2Rad;
		public const float  RAD_TO_DEG			= Mathf.Rad2Deg;
		
		public static bool EqualTo(this float a, float b, float precision = PRECISION)
		{
			// Strict comparison: a difference exactly equal to precision is not equal.
			return Abs(a-b) < precision;
		}
		
		public static void SwapValues<T>(this T[] array, int index1, int index2)
		{
			T temp			= array[index1];
			array[index1]	= array[index2];
			array[index2]	= temp;
		}
		
		public static void SwapValues<T>(this List<T> array, int index1, int index2)
		{
			T temp			= array[index1];
			array[index1]	= array[index2];
			array[index2]	= temp;
		}
		
		public static int[] FlipTrianglesOrder(this int[] triangles)
		{
			int triNum = triangles.Length/3;
			for (int i = 0; i < triNum; i++)
			{
				// Swapping the second and third index of each triangle reverses its winding, which
				// flips the face direction; a trailing partial triple is left untouched.
				triangles.SwapValues(i*3+1, i*3+2);
			}
			
			return triangles;
		}
		
		public static float Abs(this float a)
		{
			return a < 0 ? -a : a ;
		}
		
		public static int Abs(this int a)
		{
			return a < 0 ? -a : a ;
		}
		
		public static float PingPong(float fromValue, float toValue, float time, float pongTime)
		{
			// The (int) cast truncates toward zero, so this wraps positive time into one period,
			// for example time 2.5 with pongTime 1 gives 0.5.
			time  -= pongTime*(int)(time/pongTime);
			pongTime/=2;
			// The first half of the period rises from fromValue to toValue and the second half
			// falls back; with a period of 2, time 0.5 gives the midpoint on the way up.
			if (time <= pongTime)
			{
				return fromValue+(toValue-fromValue)*time/pongTime;
			
			}	else
			{
				time -= pongTime ;
				return toValue+(fromValue-toValue)*time/pongTime;
			}
		}
		
		public static float SinT(float time, float cycleTime = 1f)
		{
			// A zero cycle would divide by zero, so 0 is returned instead.
			if (cycleTime.EqualTo(0f))
			{
				return 0f;
			}
			
			// Reduces time to within one cycle before the sine, which keeps the argument small for
			// large time values.
			time -= cycleTime * (int)(time/cycleTime);
			return Mathf.Sin(DOUBLE_PI * time/cycleTime);
		}
		
		public static float CosT(float time, float cycleTime = 1f)
		{
			if (cycleTime.EqualTo(0f))
			{
				return 0f;
			}
			
			time -= cycleTime * (int)(time/cycleTime);
			return Mathf.Cos(DOUBLE_PI * time/cycleTime);
		}
	
		/// <summary>
		/// Calculates the angle between two points
		/// </summary>
		/// <returns>The angle.</returns>
		/// <param name="startPoint">Start point.</param>
		/// <param name="destPoint">Destination point.</param>
		/// <param name="radial">If set to <c>true</c> ands the angle in radians, in degress otherwise.</param>
		public static float AngleTo(this Vector3 startPoint, Vector3 destPoint, bool radial = false)
		{
			Vector3 vec   = (destPoint-startPoint);
			float angle	  = Mathf.Atan2(vec.y, vec.x);
			return NormalizeAngle(angle, true, radial);
		}
		
		/// <summary>
		/// Calculates the angle between two points
		/// </summary>
		/// <returns>The angle.</returns>
		/// <param name="startPoint">Start point.</param>
		/// <param name="destPoint">Destination point.</param>
		/// <param name="radial">If set to <c>true</c> ands the angle in radians, in degress otherwise.</param>
		public static float AngleTo(this Vector2 startPoint, Vector2 destPoint, bool radial = false)
		{
			Vector2 vec   = (destPoint-startPoint);
			float angle		= Mathf.Atan2(vec.y, vec.x);
			return NormalizeAngle(angle, true, radial);
		}
		
		/// <summary>
		/// Calculates the angle between two vectors.
		/// </summary>
		/// <returns>The angle.</returns>
		/// <param name="vec1">Vector1.</param>
		/// <param name="vec2">Vector2.</param>
		public static float AngleBetween(this Vector3 vec1, Vector3 vec2)
		{
			float angle1 = Mathf.Atan2(vec1.y, vec1.x);
			float angle2 = Mathf.Atan2(vec2.y, vec2.x);
			
			// When the two angles lie on opposite sides of the x axis, 360 is added to the
			// non-negative one after normalisation, so the difference is taken on an extended
			// range.
			float shifting = angle1 <= 0 && angle2 >= 0 || angle2 <= 0 && angle1 >= 0 ? 360 : 0;
			
			angle1	= angle1 >= 0 ? NormalizeAngle(angle1, true)+shifting	: NormalizeAngle(angle1, true);
			angle2	= angle2 >= 0 ? NormalizeAngle(angle2, true)+shifting	: NormalizeAngle(angle2, true);
			
			return angle2 - angle1;
		}
		
		/// <summary>
		/// Noramlizes the angle.
		/// </summary>
		/// <returns>The angle.</returns>
		/// <param name="angle">Angle.</param>
		/// <param name="normal">Normal.</param>
		/// <param name="radial">If set to <c>true</c> angle is in radians.</param>
		public static float NormalizeAngle(this float angle, bool normal = true, bool radial = false)
			{
			// Only one period is added or removed, so inputs from Atan2 (-PI to PI) land in 0 to
			// 2PI, but values further out are not fully wrapped.
			if (angle < 0)
			{
				angle = DOUBLE_PI + angle;
			
			}	else if (normal && angle >= DOUBLE_PI)
			{
				angle -= DOUBLE_PI;
			}
			
			if (!radial)
			{
				angle *= RAD_TO_DEG;
			}
			
			return angle;
		}
	}
}
