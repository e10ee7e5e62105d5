/*
 * Rotates x/y vectors by radians (z becomes 0) and measures the angle from v1 to v2 in degrees.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class VectorUtils
	{
		public VectorUtils ()
		{
		}

		public static Vector3 rotate(Vector3 v, float angle)
		{
			Vector3 newVector = new Vector3();
			
			newVector.x = v.x*Mathf.Cos(angle) - v.y*Mathf.Sin(angle);
			newVector.y = v.y*Mathf.Cos(angle) + v.x*Mathf.Sin(angle);
			return newVector;
		}
		
		
		public static float getAngle(Vector3 v1, Vector3 v2)
		{
			float v1len = v1.magnitude;
			float v2len = v2.magnitude;
			
			float cosAngle = (v1.x*v2.x+v1.y*v2.y)/(v1len*v2len);
			
			float radians = Mathf.Acos(cosAngle);
			
			// Results lie in [-360, 0]; for example, v1 (1,0) and v2 (0,1) give -90.
			if(v1.x*v2.y < v1.y*v2.x)
				radians = 2 * Mathf.PI - radians;
			
			
			return (float) (-radians/Math.PI*180);
		}
	}
}
