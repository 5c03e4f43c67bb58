/*
 * Finds a walking route across a navigation mesh of polygons and returns it as an array of points
 * that runs from the origin to the destination. GetPath snaps an origin that lies off the mesh to
 * the nearest polygon, and moves a destination that lies off the mesh onto a polygon edge. It then
 * runs an A* search over polygon links and scores each step by portal-midpoint distances.
 * BuildPath walks the parent chain back from the destination and places one point on each crossed
 * portal. RefinePath then removes or shifts those points. Every call starts by clearing the shared
 * mData, so one navigator handles one search at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Main of the AStar pathfind algorithm,
/// </summary>
public class AStarNavigator
{
    /// <summary>
    /// Squared 2D distance threshold, scaled by the character's x scale in GetPath; at scale 1 a
    /// target closer than about 54.8 units (sqrt 3000) is not walked to.
    /// </summary>
    public const float kMinMovementDistanceSqr = 3000f;

	/// <summary>
	/// Open and closed lists for the search; GetPath clears them at the start of each call.
	/// </summary>
	public AStarData mData;
	public int mMaxIterations = 5;
	/// <summary>
	/// Fraction range along a portal, measured from its endpoint nearer the destination, where
	/// GetPortal places a path point.
	/// </summary>
	public float mMaxPortalRange = 0.35f;
	public float mMinPortalRange = 0.15f;

	/// <summary>
	/// Same kind of fraction range, used by RefinePath when it moves an intermediate point.
	/// </summary>
	public float mMaxPortalRangeRefined = 0.35f;
	public float mMinPortalRangeRefined = 0.15f;


	public AStarNavigator( )
	{
		mData = new AStarData();
	}

	/// <summary>
	/// Get the best path between two points
	/// </summary>
	public Vector3[] GetPath( Vector3 originPosition, Vector3 destinationPosition, bool checkDistance = true )
	{
        // When the check is on, a target too near the origin returns the single-point "no move"
        // result before any search.
        if (checkDistance)
        {
            Vector2 a = Vector2.zero;
            a.x = originPosition.x - destinationPosition.x;
            a.y = originPosition.y - destinationPosition.y;
            if (Vector2.SqrMagnitude(a) < kMinMovementDistanceSqr * CharacterController2D.GetCharacter().transform.localScale.x)
            {
                // no need to move
                return NotValidResult(originPosition);
            }
        }
        // The origin's depth is cleared only after the distance test, and the destination keeps
        // its z.
        originPosition.z = 0;

		// Stale nodes from the previous search would otherwise be taken as already open or closed.
		mData.Clear();

		// first, check if we are over a polygon
		int originIndex = NavMeshStructure.IsPointOverPolygon( originPosition, false);
		AStarData.Node current = null;
		int destinationIndex = NavMeshStructure.IsPointOverPolygon( destinationPosition, true );

		NavMeshPolygonLink[] links;
        float gvalue = 0;
        float hvalue = 0;

        if (originIndex == -1)
        {	// Not inside a polygon, search for closer one
			// An origin off the mesh takes the polygon with the nearest edge, even when that
			// polygon is disabled.
			originIndex = GetCloserPolygonToOrigin( originPosition );
		}

		if (destinationIndex == -1 )
		{	// Not inside a polygon, search for closer one
            // The destination is moved first and then looked up again, because
            // GetBestPositionForDestination returns a point that has been pushed slightly past an
            // edge.
            destinationPosition = GetBestPositionForDestination( originPosition, destinationPosition);
            // try if there is a polygon at the new destination position
            destinationIndex = NavMeshStructure.IsPointOverPolygon(destinationPosition, true);
        }


        // Both points share a polygon, so a straight two-point segment is returned and no search
        // runs.
        if (originIndex == destinationIndex)
        {
            return new Vector3[] { originPosition, destinationPosition };
        }

		// The origin node gets zero F and G and has no parent, which PortalToPortalDistance uses
		// to tell the first step apart.
		mData.AddOpenNode( originIndex, 0, 0 );

        while ( mData.GetOpenListSize() > 0 )
        {
			current = mData.DeQueueOpen();

			mData.AddClosedNode( current );
			
			links = NavMeshStructure.ExpandNode( current.mPolygonNumber );

			for ( int i = links.Length-1; i >= 0; i-- )
			{
				// Disabled and closed neighbours are skipped before any cost is computed.
				if ( ! NavMeshStructure.IsEnabled( links[i].mLinkedPolygon ) )
				{	// Disabled polygons can't be at the path
					continue;
				}
				
				if ( mData.IsPresentClosedNode( links[i].mLinkedPolygon ) )
				{	// Already have been visited
					continue;
				}
				
				// Else, calculate G and H
				gvalue = current.mGCost + PortalToPortalDistance( links[i], current);
				
				// If polygon is in open list...
				if ( mData.IsPresentOpenNode( links[i].mLinkedPolygon ) )
				{
                    // A neighbour already in the open list only has its G cost and parent revised
                    // through mData; its heuristic is not recomputed here.
                    mData.UpdateCostOpen( links[i].mLinkedPolygon, gvalue, current);
				}
				else
				{	// If we are here, we have find another node that we have no arrived before!
					// Calculate F & H
					hvalue = GetHeuristic( links[i], destinationPosition);
					// The stored F is G plus the straight distance from the link's portal midpoint
					// to the destination.
					mData.AddOpenNode( links[i].mLinkedPolygon, gvalue + hvalue, gvalue, current);
					
					// Check the second stop condition
					if ( destinationIndex == links[i].mLinkedPolygon )
					{
						// A fresh node marks the destination end of the chain; only its parent and
						// polygon number matter to BuildPath.
						AStarData.Node lastNode = new AStarData.Node();
						lastNode.mParent = current;
						lastNode.mPolygonNumber = destinationIndex;

						return BuildPath( originIndex, destinationIndex, originPosition, destinationPosition, lastNode);
					}
				}
			}
        }

        // in case Solution not found
        return NotValidResult( originPosition);
    }

    /// <summary>
    /// Step cost is the distance between the midpoint of the portal used to enter the current
    /// polygon and the midpoint of the portal being left through. For the origin node, which has no
    /// parent, the cost is measured from the character's current position instead. If no link back
    /// to the parent is found, the cost is a flat 1000.
    /// </summary>
    float PortalToPortalDistance(NavMeshPolygonLink link, AStarData.Node current)
    {
        if (current.mParent == null)
        {
            Vector3 pos = CharacterController2D.GetCharacter().transform.position;
            Vector2 midPointA = Vector2.zero;
            midPointA.x = link.mPortalA.x + 0.5f * (link.mPortalB.x - link.mPortalA.x);
            midPointA.y = link.mPortalA.y + 0.5f * (link.mPortalB.y - link.mPortalA.y);
            return Vector2.Distance(new Vector2(pos.x, pos.y), midPointA);
        }


        NavMeshPolygonLink thatLink = null;
        for (int i = NavMeshStructure.GetCurrent().mPolygons[current.mPolygonNumber].mLinkedPolygons.Length - 1; i >= 0; i--)
        {
            if (NavMeshStructure.GetCurrent().mPolygons[current.mPolygonNumber].mLinkedPolygons[i].mLinkedPolygon == current.mParent.mPolygonNumber)
            {
                thatLink = NavMeshStructure.GetCurrent().mPolygons[current.mPolygonNumber].mLinkedPolygons[i];
                break;
            }
        }

        if (thatLink == null)
        {
            return 1000f;
        }

        Vector2 midPointCurrent = Vector2.zero;
        Vector2 midPointNode = Vector2.zero;

		midPointCurrent.x = thatLink.mPortalA.x + 0.5f * ( thatLink.mPortalB.x - thatLink.mPortalA.x);
        midPointCurrent.y = thatLink.mPortalA.y + 0.5f * (thatLink.mPortalB.y - thatLink.mPortalA.y);
        midPointNode.x = link.mPortalA.x + 0.5f * (link.mPortalB.x - link.mPortalA.x);
        midPointNode.y = link.mPortalA.y + 0.5f * (link.mPortalB.y - link.mPortalA.y);

        return Vector2.Distance(midPointNode, midPointCurrent);
    }

    /// <summary>
    /// A one-element array holding the origin is the failure or "no move" result, so callers can
    /// tell it apart from any real path by its length.
    /// </summary>
    Vector3[] NotValidResult(Vector3 origin)
    {
        return new Vector3[]{ origin };
    }

    /// <summary>
    /// Calculate the heuristic between two points
    /// </summary>
    public float GetHeuristic(NavMeshPolygonLink link, Vector3 destination)
    {
        Vector2 portalPos = Vector2.zero;
        portalPos.x = link.mPortalA.x + 0.5f * (link.mPortalB.x - link.mPortalA.x);
        portalPos.y = link.mPortalA.y + 0.5f * (link.mPortalB.y - link.mPortalA.y);
        return Vector2.Distance(portalPos, new Vector2(destination.x, destination.y));
	}

    /// <summary>
    /// Build a path from the last visited node to origin, and reverse it
    /// </summary>
    public Vector3[] BuildPath(int origin, int destination, Vector3 originPosition, Vector3 destinationPosition, AStarData.Node lastVisitedNode)
    {
        Vector2 destination_2D = Vector2.zero;
        destination_2D.x = destinationPosition.x;
        destination_2D.y = destinationPosition.y;

        AStarData.Node current = lastVisitedNode;

        ArrayList lstRes = new ArrayList();
        lstRes.Add(destinationPosition);	// Add to the end of the solution the final destination

        // Destinations needs a intermediate point
        if (current.mParent != null && destination != current.mPolygonNumber && lstRes.Count > 1)
        {
            lstRes.Add(GetPortal(destination, current.mPolygonNumber, destination_2D));
        }

        while (current.mParent != null)
        {
            lstRes.Add(GetPortal(current.mPolygonNumber, current.mParent.mPolygonNumber, destination_2D));
            current = current.mParent;
        }

        lstRes.Add(originPosition);	// Add the origin

        // refine path to remove useless points
        RefinePath(lastVisitedNode, ref lstRes);

        // Reversal trace: with four collected points, lstRes[3], the origin, lands in aux[0] and
        // lstRes[0], the destination, lands in aux[3].
        Vector3[] aux = new Vector3[lstRes.Count];
        int idx = aux.Length - 1;
        for (int i = aux.Length - 1; i >= 0; i--)
        {
            aux[idx - i] = (Vector3)lstRes[i];
        }
        return aux;
    }

    /// <summary>
    /// Returns one portal of the link with polygon index and polygon parentIndex
    /// </summary>
    Vector3 GetPortal( int index, int parentIndex, Vector2 destination2D)
    {
        Vector2 midPointA, midPointB;
        NavMeshPolygonLink link = NavMeshStructure.GetCurrent().mPolygons[index].GetLinkWith( parentIndex);

        midPointA.x = link.mPortalA.x;
        midPointA.y = link.mPortalA.y;
        midPointB.x = link.mPortalB.x;
        midPointB.y = link.mPortalB.y;
        
        if ( Vector2.SqrMagnitude( midPointA - destination2D) < Vector2.SqrMagnitude( midPointB - destination2D))
		{
			Vector3 ret = link.mPortalA + (link.mPortalB-link.mPortalA)*Random.Range( mMinPortalRange, mMaxPortalRange);
            return ret;
		}
		else
		{
            Vector3 ret = link.mPortalB + (link.mPortalA - link.mPortalB) * Random.Range(mMinPortalRange, mMaxPortalRange);
            return ret;
		}    
    }

    /// <summary>
    /// Refine the path
    /// </summary>
    void RefinePath(AStarData.Node lastNode, ref ArrayList nodes)
    {
        int i = 0;
        Vector3 midPB;
        Vector3 midPC;
        Vector3 a;
        Vector3 c;

        AStarData.Node current = lastNode;
        if (current.mParent == null)
        {
            return;
        }
        // The Count test is what stops the loop; the null test on current is not reached first.
        while (current != null && nodes.Count > i + 2)
        {
            NavMeshPolygonLink link = NavMeshStructure.GetCurrent().mPolygons[current.mPolygonNumber].GetLinkWith(current.mParent.mPolygonNumber);
            midPB = link.mPortalA;
            midPC = link.mPortalB;

            a = (Vector3)nodes[i];
            c = (Vector3)nodes[i + 2];
            // if  2 segments crossed, remove intermediate
            if (LineSegmentsCross(midPB, midPC, a , c))
            {
                nodes.RemoveAt(i + 1);
                i--;
            }
            else
            {
                // Clearing z affects only these local copies, for the distance comparison below.
                midPB.z = midPC.z = a.z = c.z = 0f;
                // distance from path reduction to B
                float pEndDistance = Vector3.SqrMagnitude(midPC - c) + Vector3.SqrMagnitude(midPC - a);
                // distance from path reduction to C
                float pNextDistance = Vector3.SqrMagnitude(midPB - c) + Vector3.SqrMagnitude(midPB - a);

                // change point to be in the opposite portal reducing the distance
                if (pEndDistance < pNextDistance)
                {
                    Vector3 endPos = midPC + (midPB - midPC) * Random.Range(mMinPortalRangeRefined, mMaxPortalRangeRefined);
                    nodes[i + 1] = endPos;
                }
                else if (pNextDistance < pEndDistance)
                {
                    Vector3 nextPos = midPB + (midPC - midPB) * Random.Range(mMinPortalRangeRefined, mMaxPortalRangeRefined);
                    nodes[i + 1] = nextPos;
                }
            }
            
            current = current.mParent;
            i++;
        }
    }

    /// <summary>
    /// Return true if the 2 segments cross
    /// </summary>
    public static bool LineSegmentsCross(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        float denominator = ((b.x - a.x) * (d.y - c.y)) - ((b.y - a.y) * (d.x - c.x));

        if (denominator == 0.0f)
        {
            return false;
        }

        float numerator = ((a.y - c.y) * (d.x - c.x)) - ((a.x - c.x) * (d.y - c.y));
        float numerator2 = ((a.y - c.y) * (b.x - a.x)) - ((a.x - c.x) * (b.y - a.y));

        if (numerator == 0.0f || numerator2 == 0.0f)
        {
            return false;
        }

        float r = numerator / denominator;
        float s = numerator2 / denominator;

        return (r > 0 && r < 1) && (s > 0 && s < 1);
    }

    /// <summary>
    /// Return the id of the polygon closer to the origin point
    /// </summary>
    int GetCloserPolygonToOrigin( Vector3 origin)
	{	
		NavMeshPolygon polygon;
        int bestIndex = 0;
		float closestDistance = float.MaxValue;
		Vector2 origin2D = new Vector2( origin.x, origin.y);
		float distance = 0;

        for ( int i = NavMeshStructure.GetCurrent().mPolygons.Length-1; i >= 0; i-- )
		{
			polygon = NavMeshStructure.GetCurrent().mPolygons[i];
			
			for (int j = polygon.mVertices.Length-1; j > 0; j-- )
			{
				distance = LineHelper.GetPointSegmentSquaredDistance( polygon.mVertices[j], polygon.mVertices[j-1], origin2D);
				
				if ( distance < closestDistance )
				{
					bestIndex = i;
					closestDistance = distance;
				}
			}
			
			distance = LineHelper.GetPointSegmentSquaredDistance( polygon.mVertices[0], polygon.mVertices[polygon.mVertices.Length-1], origin2D);
			
			if ( distance < closestDistance )
			{
				bestIndex = i;
				closestDistance = distance;
			}
        }

		return bestIndex;
	}

    /// <summary>
    /// Update destination when destination is not valid
    /// </summary>
    Vector3 GetBestPositionForDestination( Vector3 origin, Vector3 destination, int iteration = 0)
    {
        Vector3 bestPosition = origin;

        // build continuous cross segment (top/bottom)
        if (GetBestPositionForDestination(origin, destination, new Vector3(destination.x, destination.y-1000000, 0), iteration, ref bestPosition, true ))
        {
            bestPosition.y -= 0.1f;
        }
        else if (GetBestPositionForDestination(origin, destination, new Vector3(destination.x, destination.y + 1000000, 0), iteration, ref bestPosition, true))
        {
            bestPosition.y += 0.1f;
        }
        else if (GetBestPositionForDestination(origin, destination, new Vector3(destination.x - 1000, destination.y, 0), iteration, ref bestPosition, true))
        {
            bestPosition.x -= 0.1f;
        }
        else if (GetBestPositionForDestination(origin, destination, new Vector3(destination.x + 1000, destination.y, 0), iteration, ref bestPosition, true))
        {
            bestPosition.x += 0.1f;
        }
        // couldnt find after contract position, try the other one
        else if (GetBestPositionForDestination(origin, origin, destination, iteration, ref bestPosition, false))
        {
            // The fallback point is stepped back along the origin-to-hit direction, toward the
            // origin.
            Vector3 direction = (bestPosition - origin).normalized;
            bestPosition = bestPosition - direction* 1.5f;
        }
        return bestPosition;
    }

    /// <summary>
    /// Non nice algorithm to calculate which is the segment between destination and destinationB, that can be 
    /// used as destination for pathfinding
    /// </summary>
    bool GetBestPositionForDestination( Vector3 origin, Vector3 destination, Vector3 destinationB, int iteration, ref Vector3 bestPosition, bool closerDistance = true)
    {
        NavMeshPolygon polygon;
        Vector3 intersectionPos;
        float closestDistance = float.MaxValue;
        float dist = 0;
        if ( closerDistance)
        {
            for ( int i = NavMeshStructure.GetCurrent().mPolygons.Length-1; i >= 0; i-- )
            {
                polygon = NavMeshStructure.GetCurrent().mPolygons[i];
                if ( !polygon.mIsActive || polygon.mIsOccluded )
                    continue;

                for ( int j = polygon.mVertices.Length-1; j > 0; j-- )
                {
                    if (LineHelper.GetSegmentIntersection((Vector3)polygon.mVertices[j], (Vector3)polygon.mVertices[j - 1], destination, destinationB, out intersectionPos))
                    {
                        // which is closer
                        dist = (intersectionPos - destination).sqrMagnitude;
                        if ( dist < closestDistance)
                        {
                            closestDistance = dist;
                            bestPosition = intersectionPos;
                        }
                    }
                }

                if (LineHelper.GetSegmentIntersection((Vector3)polygon.mVertices[0], (Vector3)polygon.mVertices[polygon.mVertices.Length - 1], destination, destinationB, out intersectionPos))
                {
                    // which is closer
                    dist = (intersectionPos - destination).sqrMagnitude;
                    if (dist < closestDistance)
                    {
                        closestDistance = dist;
                        bestPosition = intersectionPos;
                    }
                }

            }
        }
        else
        {
            // The farthest-hit search starts at -1, so any hit, even one at distance zero, counts
            // as found.
            closestDistance = -1f;
            for (int i = NavMeshStructure.GetCurrent().mPolygons.Length - 1; i >= 0; i--)
            {
                polygon = NavMeshStructure.GetCurrent().mPolygons[i];
                if (!polygon.mIsActive || polygon.mIsOccluded)
                    continue;

                for (int j = polygon.mVertices.Length - 1; j > 0; j--)
                {
                    if (LineHelper.GetSegmentIntersection((Vector3)polygon.mVertices[j], (Vector3)polygon.mVertices[j - 1], destination, destinationB, out intersectionPos))
                    {
                        // which is farther
                        dist = (intersectionPos - destination).sqrMagnitude;
                        if (dist > closestDistance)
                        {
                            closestDistance = dist;
                            bestPosition = intersectionPos;
                        }
                    }
                }

                if (LineHelper.GetSegmentIntersection((Vector3)polygon.mVertices[0], (Vector3)polygon.mVertices[polygon.mVertices.Length - 1], destination, destinationB, out intersectionPos))
                {
                    // which is farther
                    dist = (intersectionPos - destination).sqrMagnitude;
                    if (dist > closestDistance)
                    {
                        closestDistance = dist;
                        bestPosition = intersectionPos;
                    }
                }

            }
            return closestDistance != -1f;
        }


        if ( closestDistance == float.MaxValue)
        {
            return false;
        }
        return true;
    }
}
