/*
 * Holds rectangular forbidden areas for the loaded level, stores which of them are enabled as one
 * bitmask in the save game, and answers position and path queries against them. Startup must run
 * first: it sets the static instance and either restores the saved mask or saves the inspector's
 * initial one. CheckPath routes a path around the closest enabled area that the next segment
 * crosses. ChangeAreaStatus re-saves the mask on every change.
 */
using UnityEngine;

public class ForbiddenAreasManager : MonoBehaviour
{
	public static ForbiddenAreasManager sInstance = null;
	public ForbiddenArea[] mAreas;

	public void Startup()
	{
		sInstance = this;

		if ( mAreas == null )
		{
			return;
		}
		// The key holds the level name, so each scene keeps its own mask; a first visit writes the
		// defaults.
		if ( SaveGameManager.ContainsKey( "ForbiddenAreas_" + Application.loadedLevelName ) )
		{
			LoadPlayerPrefs();
		}
		else
		{
			SavePlayerPrefs();
		}
	}

	private void SavePlayerPrefs()
	{
		int lResult = 0;
		
		for ( int i = 0; i < mAreas.Length; i++ )
		{
			if ( mAreas[i].mEnabled )
			{
				// Bit i stands for mAreas[i]: with areas 0 and 2 enabled the mask is 0b101 = 5.
				lResult |= 1 << i;
			}
		}
		
		SaveGameManager.SetInt( "ForbiddenAreas_"+ Application.loadedLevelName, lResult );
	}
	
	private void LoadPlayerPrefs()
	{
		// The default -1 has every bit set, so a missing key enables all areas.
		int lResult = SaveGameManager.GetInt( "ForbiddenAreas_" + Application.loadedLevelName, -1 );
		
		for ( int i = 0; i < mAreas.Length; i++ )
		{
			mAreas[ i ].mEnabled = ( lResult & 1 ) == 1;
			lResult >>= 1;
		}
		
	}

	/// <summary>
	/// Every area is tested here whether or not mEnabled is set.
	/// </summary>
	public bool IsForbiddenPosition( Vector3 position )
	{
		if ( mAreas == null )
		{
			return false;
		}

		for ( int i = mAreas.Length - 1; i >= 0; i-- )
		{
			if ( mAreas[ i ].IsInside( position ) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// path is passed by ref because it may be swapped for a longer array; only x and y count, and
	/// a new waypoint gets z 0.
	/// </summary>
	public void CheckPath( int index, ref Vector3[] path, Vector3 currentPosition )
	{
		if ( mAreas == null || index < 0 || index > path.Length - 1 )
		{
			return;
		}

		float lMemDistance = float.MaxValue;
		Vector2 lMemAlternativeDestination = Vector2.zero;
		float lDistance = 0f;
		Vector2 lAlternativePosition = Vector2.zero;
		Vector2 lCurentPosition2D = Vector2.zero;
		Vector2 lDestination = Vector2.zero;
		bool lAlternativeFound = false;
		int lAlternativeArea = -1;

		lCurentPosition2D.x = currentPosition.x;
		lCurentPosition2D.y = currentPosition.y;
		lDestination.x = path[ index ].x;
		lDestination.y = path[ index ].y;

		// Of the enabled areas crossed by the segment from the current position to path[index], it
		// keeps the one with the smallest Intersects distance and that area's alternative point.
		for ( int i = mAreas.Length - 1; i >= 0; i-- )
		{
			if ( mAreas[i].mEnabled && mAreas[ i ].Intersects( lCurentPosition2D, lDestination, out lDistance, out lAlternativePosition ) )
			{
				lAlternativeFound = true;
				if ( lDistance < lMemDistance )
				{
					lAlternativeArea = i;
					lMemDistance = lDistance;
					lMemAlternativeDestination = lAlternativePosition;
				}
			}
		}

		// Alternative path
		if ( lAlternativeFound )
		{
			// A destination inside the area is replaced by the alternative; otherwise the
			// alternative is inserted before it, e.g. [A,B,C] with index 1 becomes [A,alt,B,C].
			if ( mAreas[lAlternativeArea].IsInside( path[ index ] ) )
			{
				path[ index ] = new Vector3( lMemAlternativeDestination.x, lMemAlternativeDestination.y, 0 );
			}
			else
			{
				Vector3[] lPath = path;
				path = new Vector3[path.Length + 1];
				for ( int i = lPath.Length - 1; i >= index; i-- )
				{
					path[i + 1] = lPath[i];
				}

				path[index] = new Vector3( lMemAlternativeDestination.x, lMemAlternativeDestination.y, 0 );

				for ( int i = index - 1; i >= 0; i-- )
				{
					path[i] = lPath[i];
				}
			}
		}
	}

	public void ChangeAreaStatus( int index, bool status )
	{
		if ( index >= 0 &&  mAreas != null && index < mAreas.Length )
		{
			mAreas[ index ].mEnabled = status;
			SavePlayerPrefs();
		}
	}

	private void OnDrawGizmosSelected()
	{
		if ( mAreas == null )
		{
			return;
		}

		Vector3 a = Vector3.one;
		Vector3 b = Vector3.one;
		Vector3 c = Vector3.one;
		Vector3 d = Vector3.one;

		// Outlines are drawn in the xy plane at z 1, because a through d start as Vector3.one.
		for ( int i = 0; i < mAreas.Length; i++ )
		{
			a.x = mAreas[i].mMin.x;
			a.y = mAreas[i].mMin.y;
			b.x = mAreas[i].mMax.x;
			b.y = mAreas[i].mMin.y;
			c.x = mAreas[i].mMax.x;
			c.y = mAreas[i].mMax.y;
			d.x = mAreas[i].mMin.x;
			d.y = mAreas[i].mMax.y;

			Gizmos.DrawLine( a, b );
			Gizmos.DrawLine( b, c );
			Gizmos.DrawLine( c, d );
			Gizmos.DrawLine( d, a );
		}
	}
}
