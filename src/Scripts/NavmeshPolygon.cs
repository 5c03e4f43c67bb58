using UnityEngine;
using System;


[Serializable]
public class NavMeshPolygon
{
	public bool mIsActive = true;
	public NavMeshPolygonLink[] mLinkedPolygons;
	public Vector2[] mVertices;
	public bool mIsOccluded;
	public Vector2 mCentroid;
    public float mAveragePortalDistance = float.MinValue;

	public NavMeshPolygon( Vector3[] vertices)
	{
		UpdateVertices( vertices);
	}

	public void UpdateVertices( Vector3[] vertices)
	{
		if ( vertices.Length < 3)
		{
			Debug.Log ("Error on polygon init");
			return;
		}
		mVertices = new Vector2[vertices.Length];

		for ( int i = 0; i < vertices.Length; i++)
		{
			mVertices[i] = new Vector2( vertices[i].x, vertices[i].y);
		}
	}

	public void UpdateVertex( int index, Vector3 vertex)
	{
		mVertices[index] = new Vector2( vertex.x, vertex.y);
	}

	/// <summary>
	/// Try to add a link. Return false if other is already a link
	/// </summary>
	public bool AddLink( int other)
	{
		if ( mLinkedPolygons != null )
		{
			for ( int i = mLinkedPolygons.Length-1; i >= 0; i-- )
			{
				if ( mLinkedPolygons[i].mLinkedPolygon == other )
				{
					return false;
				}
			}
		}
		IncreaseLinkAray();
		mLinkedPolygons[mLinkedPolygons.Length-1] = new NavMeshPolygonLink();
		mLinkedPolygons[mLinkedPolygons.Length-1].mLinkedPolygon = other;
		
		return true;
	}

	public void AddPortal( int other, Vector3 portalA, Vector3 portalB)
	{		
		for ( int i = mLinkedPolygons.Length-1; i >= 0; i-- )
		{
			if ( mLinkedPolygons[i].mLinkedPolygon == other )
			{
				mLinkedPolygons[i].SetPortal( portalA, portalB);
			}
		}
	}

    /// <summary>
    /// Increase the linked array
    /// </summary>
    void IncreaseLinkAray( )
	{
		if ( mLinkedPolygons == null )
		{
			mLinkedPolygons = new NavMeshPolygonLink[1];
		}
		else
		{
			NavMeshPolygonLink[] aux = new NavMeshPolygonLink[mLinkedPolygons.Length+1];
			for ( int i = 0; i < mLinkedPolygons.Length; i++)
			{
				aux[i] = mLinkedPolygons[i];
			}
			mLinkedPolygons = aux;
		}
	}

	/// <summary>
	/// Removes links
	/// </summary>
	public void RemoveLinks()
	{
		mLinkedPolygons = null;
	}

	/// <summary>
	/// Removes the link to another Polygon
	/// </summary>
	public void RemoveLink( int x)
	{
		bool found = false;
		if ( mLinkedPolygons == null)
			return;

		// check if is present in the list
		for ( int i = 0; i < mLinkedPolygons.Length; i++ )
		{
			if ( mLinkedPolygons[i].mLinkedPolygon == x)
			{
				found = true;
				break;
			}
		}

		if (!found)
			return;

		// if is present, reduce the list, without x
		if (mLinkedPolygons.Length == 1 )
		{
			mLinkedPolygons = null;
			return;
		}

		// copy to a new array the logic
		NavMeshPolygonLink[] temp = new NavMeshPolygonLink[mLinkedPolygons.Length-1];

		for ( int i = 0, j = 0; i < mLinkedPolygons.Length && j < temp.Length; i++ )
		{
			if ( mLinkedPolygons[i].mLinkedPolygon != x)
			{
				temp[j] = mLinkedPolygons[i];
				j++;
			}
		}

        // return logic
        mLinkedPolygons = temp;
	}

    public void RemovePolygonReference(int x)
    {
        if ( mLinkedPolygons == null)
        {
            return;
        }

        int found = -1;
        // check if is present in the list
        for ( int i = 0; i < mLinkedPolygons.Length; i++ )
        {
            if ( mLinkedPolygons[i].mLinkedPolygon == x)
            {
                found = i;
            }
            else if ( mLinkedPolygons[i].mLinkedPolygon > x)
            {
                mLinkedPolygons[i].mLinkedPolygon--;
             }
        }

        if (found < 0)
            return;

        // if is present, reduce the list, without x
        if (mLinkedPolygons.Length == 1 )
        {
            mLinkedPolygons = null;
            return;
        }

        // copy to a new array the logic
        NavMeshPolygonLink[] temp = new NavMeshPolygonLink[mLinkedPolygons.Length-1];

        for ( int i = 0, j = 0; i < mLinkedPolygons.Length && j < temp.Length; i++)
        {
            if ( i != found)
            {
                temp[j] = mLinkedPolygons[i];
                j++;
            }
        }

        // return logic
        mLinkedPolygons = temp;
    }

    /// <summary>
    /// Return the num of linked polygons
    /// </summary>
    public int GetNumberOfLinks()
	{
		if ( mLinkedPolygons == null)
		{
			return 0;
		}
		return mLinkedPolygons.Length;
	}

    /// <summary>
    /// Returns the link at the index pos
    /// </summary>
    public int GetLinkAt(int index)
    {
        return mLinkedPolygons[index].mLinkedPolygon;
    }

    /// <summary>
    /// Returns true the a the point is inside the polygon
    /// </summary>
    public bool PointInsidePolygon( Vector2 point)
    {
        bool inside = false;

        int j = mVertices.Length-1;
        for (int i = 0; i < mVertices.Length; i++)
        {
            if ( mVertices[i].y < point.y && mVertices[j].y >= point.y 
                    || mVertices[j].y < point.y && mVertices[i].y >= point.y)
            {
                if ( mVertices[i].x <= point.x || mVertices[j].x <= point.x)
                {

                    inside ^= mVertices[i].x + (point.y - mVertices[i].y) / (mVertices[j].y - mVertices[i].y) * (mVertices[j].x - mVertices[i].x) < point.x;
                }
            }
            j = i;

        }
        return inside;
    }

    /// <summary>
    /// Returns the link data where link is linked to index
    /// </summary>
	public NavMeshPolygonLink GetLinkWith( int index)
	{
		for ( int i = mLinkedPolygons.Length-1; i >= 0; i-- )
		{
			if ( mLinkedPolygons[i].mLinkedPolygon == index )
			{
				return mLinkedPolygons[i];
			}
		}
		return mLinkedPolygons[0];
	}

    public void PreCalculateAvgDistance()
    {
        mAveragePortalDistance = 0;

        Vector3 aA;
        Vector3 aB;
        Vector3 bA;
        Vector3 bB;
        Vector3 midA;
        Vector3 midB;

        for ( int i = mLinkedPolygons.Length-1; i > 0; i-- )
        {
            aA = mLinkedPolygons[i].mPortalA;
            aB = mLinkedPolygons[i].mPortalB;
            midA = aA + 0.5f*(aB - aA);
            for ( int j = i-1; j >= 0; j-- )
            {
                bA = mLinkedPolygons[j].mPortalA;
                bB = mLinkedPolygons[j].mPortalB;
                midB = bA + 0.5f*(bB - bA);

                mAveragePortalDistance += Vector3.Distance( midB, midA);
            }
        }
        mAveragePortalDistance = mAveragePortalDistance/(mLinkedPolygons.Length);
    }
}
