/*
 * Axis-aligned rectangle that path segments should avoid. It tests whether a point is inside and
 * which edge a segment crosses first, and it builds a detour point just outside that edge.
 * Intersects checks the four edges, keeps the crossing nearest the segment start and passes that
 * edge to GetAlternativePosition, which uses the nav mesh to pick a corner.
 */
using UnityEngine;

[System.Serializable]
public class ForbiddenArea
{
	public bool mEnabled = true;
	public Vector2 mMax = Vector2.zero;
	public Vector2 mMin = Vector2.zero;
	public float mAvoidanceDistance = 25f;

	public ForbiddenArea( Vector2 max, Vector2 min )
	{
		mMax = max;
		mMin = min;
	}

	/// <summary>
	/// Bounds are inclusive, so a point on an edge counts as inside; only x and y are compared.
	/// </summary>
	public bool IsInside( Vector3 position )
	{
		if ( position.x < mMin.x || 
			 position.y < mMin.y ||
			 position.x > mMax.x ||
			 position.y > mMax.y )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reports whether segment a to b crosses an edge. If so, it outputs the squared distance from
	/// a to the nearest crossing and a detour point; otherwise distance stays float.MaxValue and
	/// the detour is b. Corners lMin (min x, max y) and lMax (max x, min y) close the rectangle, so
	/// the tests cover the min-x, min-y, max-x and max-y edges in that order. Crossings on the
	/// min-y and max-y edges count only where IsPointOverPolygon doesn't return -1. A crossing 3
	/// units from a gives 9.
	/// </summary>
	public bool Intersects( Vector2 a, Vector2 b, out float distance, out Vector2 alternativePosition )
	{
		bool lFirstTime = false;
		distance = float.MaxValue;
		Vector2 lIntersection;
		int lIndex = 0;
		alternativePosition = b;

		Vector2 lMax = mMax;
		Vector2 lMin = mMin;

		lMax.y = mMin.y;
		lMin.y = mMax.y;

		// First test auxiliary segments
		// Top one
		if ( LineHelper.GetSegmentIntersection( a, b, lMin, mMin, out lIntersection ) )
		{
			lFirstTime = true;
			distance = Vector2.SqrMagnitude( lIntersection - a );
		}

		// Left one
		if ( LineHelper.GetSegmentIntersection( a, b, mMin, lMax, out lIntersection ) &&
			 NavMeshStructure.IsPointOverPolygon(new Vector3(lIntersection.x, lIntersection.y, 0), true) != -1 )
		{
			float lDist = Vector2.SqrMagnitude( lIntersection - a );
			if ( lFirstTime )	
			{
				// Later edges replace the stored one only when strictly nearer, so ties keep the
				// earlier edge.
				if ( lDist < distance )
				{
					distance = lDist;
					lIndex = 1;
				}
			}
			else
			{
				lFirstTime = true;
				distance = lDist;
				lIndex = 1;
			}
		}
		
		// Right one
		if ( LineHelper.GetSegmentIntersection( a, b, lMax, mMax, out lIntersection ) )
		{
			float lDist = Vector2.SqrMagnitude( lIntersection - a );
			if ( lFirstTime )	
			{
				if ( lDist < distance )
				{
					distance = lDist;
					lIndex = 2;
				}
			}
			else
			{
				lFirstTime = true;
				distance = lDist;
				lIndex = 2;
			}
		}

		// Bottom one.
		if ( LineHelper.GetSegmentIntersection( a, b, lMin, mMax, out lIntersection ) &&
			 NavMeshStructure.IsPointOverPolygon(new Vector3(lIntersection.x, lIntersection.y, 0), true) != -1 )
		{
			float lDist = Vector2.SqrMagnitude( lIntersection - a );
			
			if ( lFirstTime )	
			{
				if ( lDist < distance )
				{
					distance = lDist;
					lIndex = 3;
				}
			}
			else
			{
				lFirstTime = true;
				distance = lDist;
				lIndex = 3;
			}
		}

		if ( lFirstTime )
		{
			switch ( lIndex )
			{
			case 0:
				alternativePosition = GetAlternativePosition( lMin, mMin, b );
				break;
			case 1:
				alternativePosition = GetAlternativePosition( mMin, lMax, b );
				break;
			case 2:
				alternativePosition = GetAlternativePosition( lMax, mMax, b );
				break;
			case 3:
				alternativePosition = GetAlternativePosition( mMax, lMin, b );
				break;
			}
		}

		return lFirstTime;
	}

	/// <summary>
	/// Returns an edge corner pushed mAvoidanceDistance outward from the area center. If one corner
	/// fails the nav-mesh test, the other is used; otherwise the corner nearer the destination
	/// along the edge wins, and ties go to b. For an area from (0,0) to (100,50), corner (0,0)
	/// pushed by 25 becomes about (-22.4, -11.2). A segment that is neither vertical nor horizontal
	/// returns a unchanged.
	/// </summary>
	private Vector2 GetAlternativePosition( Vector2 a, Vector2 b, Vector2 destination )
	{
		// Calculate which point is the nearer one
		Vector2 lNearer = a;
		float lDist1, lDist2;
		Vector2 lAreaCenter = mMin + 0.5f * ( mMax - mMin ); // Area center

		if ( NavMeshStructure.IsPointOverPolygon(new Vector3(a.x, a.y, 0), true) == -1 )
		{
			return b + ( b - lAreaCenter ).normalized * mAvoidanceDistance;
		}
		else if ( NavMeshStructure.IsPointOverPolygon(new Vector3(b.x, b.y, 0), true) == -1 )
		{
			return a + ( a - lAreaCenter ).normalized * mAvoidanceDistance;
		}
		else if ( a.x == b.x ) // Vertical segment
		{
			lDist1 = Mathf.Abs( a.y - destination.y );
			lDist2 = Mathf.Abs( b.y - destination.y );
			if ( lDist1 < lDist2 )
			{
				lNearer = a;
			}
			else
			{
				lNearer = b;
			}

			lNearer += (lNearer - lAreaCenter ).normalized * mAvoidanceDistance;
		}
		else if ( a.y == b.y )
		{
			lDist1 = Mathf.Abs( a.x - destination.x );
			lDist2 = Mathf.Abs( b.x - destination.x );

			if ( lDist1 < lDist2 )
			{
				lNearer = a;
			}
			else
			{
				lNearer = b;
			}
			lNearer += ( lNearer - lAreaCenter ).normalized * mAvoidanceDistance;
		}
	
		return lNearer;
	}
}
