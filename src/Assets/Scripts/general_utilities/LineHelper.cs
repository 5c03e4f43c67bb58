using UnityEngine;

public class LineHelper
{
	// Get the closest point to a line AB
	// A|-----------------|B
	//		  point
	// gets the mark
	// return the T parameter in a line equation so that depending on the T value the parametric line outputs that value given t
	// a P b
	// t 


	/******************************************
	 * LINE EXTENDED AS VECTOR DIRECTION AND POINT
	 ******************************************/
	public static Vector3 GetClosestPoint(	Vector3 a, Vector3 b, // unlimited line using 2 points
											Vector3 point)
	{
		Vector2 v1 = new Vector2(a.x, a.y);
		Vector2 v2 = new Vector2(b.x, b.y);
		Vector2 v = new Vector2(point.x, point.y);
		
		
		// |AB|
		float distance2 = Vector2.SqrMagnitude( v2-v1 );
		// given two points of the line, cannot be the same point
		if (distance2 == 0)
			return a;

		// the normalized projection of the point in the line
		float t = Vector2.Dot( v-v1, v2-v1 )/distance2;

		Vector2 final = v1+t*(v2-v1);

		return new Vector3(final.x, final.y, a.z);
	}
	
	public static Vector3 GetClosestPointInSegment(	Vector3 a, Vector3 b, // limited unit line using 2 points
													Vector3 point)
	{
		Vector2 v1 = new Vector2(a.x, a.y);
		Vector2 v2 = new Vector2(b.x, b.y);
		Vector2 v = new Vector2(point.x, point.y);
		
		
		// |AB|
		float distance2 = Vector2.SqrMagnitude( v2-v1 );
		// given two points of the line, cannot be the same point
		if (distance2 == 0)
			return a;
		
		// the normalized projection of the point in the line
		float t = Vector2.Dot( v-v1, v2-v1 )/distance2;

		// assign to the closest if it passes the limits
		t = Mathf.Clamp01(t);
		Vector2 final = v1+t*(v2-v1);
		
		return new Vector3(final.x, final.y, a.z);
	}
	
	public static float GetPointSegmentSquaredDistance(	Vector2 a, Vector2 b,
														Vector3 p)
	{
		Vector2 ss = new Vector2(p.x, p.y);
		float d = Vector2.SqrMagnitude(b-a);
		
		if(d == 0f)
			return Vector2.Distance(ss, a);
		
		float t = Vector2.Dot(ss - a, b - a) / d;
		
		if(t < 0)
			return Vector2.Distance(ss, a);
		else if(t > 1)
			return Vector2.Distance(ss, b);
		
		Vector2 final = a+t*(b-a);
		
		return Vector2.Distance(ss, final);
	}
	
	public static float GetPointLineSquaredDistance(	Vector2 a, Vector2 b,
														Vector3 point)
	{
		float numerator = Mathf.Abs((b.x-a.x)*(a.y-point.y)-(a.x-point.x)*(b.y-a.y));
		float resX = (b.x-a.x);
		float resY = (b.y-a.y);
		resX *= resX;
		resY *= resY;
		return (numerator*numerator/(resX+resY));
	}
	
	public static Vector2 GetHorizontalIntersection(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector3 test 	= point;
		test.x += 1000;
		
		float a1 		= b.y-a.y;
		float b1 		= a.x-b.x;
		float d			= a1*a.x+b1*a.y;
		
		float a2 		= test.y - point.y;
		float b2 		= point.x - test.x;
		
		float c2 		= a2*point.x + b2*point.y;
		
		float det		= a1*b2 - a2*b1;
		if(det == 0)
		{
			return new Vector2(point.x, point.y);
		}
		         
		float x			= (b2*d - b1*c2)/det;
		float y			= (a1*c2 - a2*d)/det;
		
		return new Vector2(x, y);
	}

	public static float GetT(	Vector3 a, Vector3 b, // unlimited line using 2 points
								Vector3 point)
	{
		Vector2 v1 = new Vector2(a.x, a.y);
		Vector2 v2 = new Vector2(b.x, b.y);
		Vector2 v = new Vector2(point.x, point.y);
		
		
		// the normalized projection of the point in the line
		return Vector2.Dot( v-v1, v2-v1 )/Vector2.SqrMagnitude(v2-v1);
	}
	
	public static bool GetSegmentIntersection(	Vector3 a, Vector3 b, Vector3 c, Vector3 d, // limited unit line using 2 points
												out Vector3 intersectionPoint)
	{
		intersectionPoint 	= Vector3.zero;
		
		if((a.x < c.x && b.x < c.x && a.x < d.x && b.x < d.x) || (a.x > c.x && b.x > c.x && a.x > d.x && b.x > d.x))
		{
			return false;
		}
		
		float x1 			= b.x - a.x;
		float y1 			= b.y - a.y;
		float x2 			= d.x - c.x;
		float y2 			= d.y - c.y;
		
		float det			= x1*y2 - y1*x2;
		
		if(det == 0)
		{
			return false;
		}
		
		float dx 			= c.x-a.x;
		float dy 			= c.y-a.y;
		
		float t1 			= (dx*y2 - dy*x2)/det;
		if(t1 < 0 || t1 > 1)
			return false;
		
		float t2 			= (dx*y1 - dy*x1)/det;
		if(t2 < 0 || t2 > 1) 
			return false;
		
		intersectionPoint.x = a.x+t1*(x1);
		intersectionPoint.y = a.y+t1*(y1);
		
		return true;
	}
	
	// only uses x and y so (2 means it's a vector2)
	public static bool GetSegmentIntersection(	Vector2 a, Vector2 b, Vector2 c, Vector2 d, // limited unit line using 2 points
												out Vector2 intersectionPoint)
	{
		intersectionPoint 	= Vector2.zero;
		
		if((a.x < c.x && b.x < c.x && a.x < d.x && b.x < d.x) || (a.x > c.x && b.x > c.x && a.x > d.x && b.x > d.x))
		{
			return false;
		}
		
		float x1 			= b.x - a.x;
		float y1 			= b.y - a.y;
		float x2 			= d.x - c.x;
		float y2 			= d.y - c.y;
		
		float det			= x1*y2 - y1*x2;
		
		if(det == 0)
		{
			return false;
		}
		
		float dx 			= c.x-a.x;
		float dy 			= c.y-a.y;
		
		float t1 			= (dx*y2 - dy*x2)/det;
		if(t1 < 0 || t1 > 1)
			return false;
		
		float t2 			= (dx*y1 - dy*x1)/det;
		if(t2 < 0 || t2 > 1) 
			return false;
		
		intersectionPoint.x = a.x+t1*(x1);
		intersectionPoint.y = a.y+t1*(y1);
		
		return true;
	}
	
	
}
