/*
 * Holds the open and closed node lists for an A* search over polygons identified by int. The open
 * list stays sorted by ascending mCost through linear insertion, so DeQueueOpen returns the
 * cheapest node. UpdateCostOpen lowers a node's cost so far and reinserts it to keep that order.
 * Clear must run between searches, or both lists carry over.
 */
using System.Collections;
using UnityEngine;

public class AStarData
{
	/// <summary>
	/// mCost is the total estimate and mGCost the cost so far; UpdateCostOpen treats their
	/// difference as the heuristic. mParent links back toward the start.
	/// </summary>
	public class Node
	{
		public int mPolygonNumber;
		public float mCost;
		public float mGCost;
		public Node mParent;

		public static bool operator >(Node a, Node b) 
		{
			return a.mCost > b.mCost;
		}
		
		public static bool operator <(Node a, Node b) 
		{
			return a.mCost < b.mCost;
		}						 
	}

	private ArrayList mOpenList;
	private ArrayList mClosedList;

	public AStarData()
	{
		mOpenList = new ArrayList();
		mClosedList = new ArrayList();
	}

	public void Clear()
	{
		mOpenList.Clear();
		mClosedList.Clear();
	}

	public void AddOpenNode( int polygon, float cost, float gCost )
	{
		AddOpenNode( polygon, cost, gCost, null );
	}
	
	/// <summary>
	/// Inserts before the first node with a strictly higher cost, so nodes of equal cost come out
	/// in the order they were added.
	/// </summary>
	public void AddOpenNode( int polygon, float cost, float gCost, Node parent )
	{
		Node lNode = new Node();
		lNode.mCost = cost;
		lNode.mPolygonNumber = polygon;
		lNode.mGCost = gCost;
		lNode.mParent = parent;

		for ( int i = 0; i < mOpenList.Count; i++ )
		{
			if ( cost < ( (Node) mOpenList[i] ).mCost )
			{
				mOpenList.Insert( i, lNode );
				return;
			}
		}
	   
		mOpenList.Insert( mOpenList.Count, lNode );
	}
	
	public void AddOpenNode( Node node )
	{
		for ( int i = 0; i < mOpenList.Count; i++ )
		{
			if ( node.mCost < ( (Node) mOpenList[i] ).mCost )
			{
				mOpenList.Insert( i, node );
				return;
			}
		}

		mOpenList.Insert( mOpenList.Count, node );
	}
	
	/// <summary>
	/// The list must not be empty, since ArrayList throws on index 0 of an empty list.
	/// </summary>
	public Node DeQueueOpen()
	{
		Node temp = (Node) mOpenList[0];
		mOpenList.RemoveAt( 0 );
		return temp;
	}

	/// <summary>
	/// Does nothing when the polygon isn't open or its current cost so far is lower; an equal cost
	/// still takes the new parent. The heuristic part is kept: mCost 10 with mGCost 6, updated to
	/// 4, becomes 8. Removal and reinsertion keep the list sorted.
	/// </summary>
	public void UpdateCostOpen( int polygon, float newGCost, Node newParent )
	{
		int nodeIndex = -1;
		for ( int i = 0; i < mOpenList.Count; i++ )
		{
			if ( ( (Node) mOpenList[i] ).mPolygonNumber == polygon )
			{
				nodeIndex = i;
				break;
			}
		}
		
		if ( nodeIndex != -1 )
		{
			Node newNode = ( (Node) mOpenList[nodeIndex] );
			if ( newNode.mGCost < newGCost ) // Previous gCost is lower
			{
				return;
			}
			
			newNode.mCost = ( newNode.mCost - newNode.mGCost ) + newGCost;
			newNode.mGCost = newGCost;
			newNode.mParent = newParent;
			mOpenList.RemoveAt( nodeIndex );
			AddOpenNode( newNode );
		}
	}
	
	public int GetOpenListSize()
	{
		return mOpenList.Count;
	}

	public bool IsPresentOpenNode( int polygonNr )
	{
		for ( int i = mOpenList.Count - 1; i >= 0; i-- )
		{
			if ( ( (Node) mOpenList[i] ).mPolygonNumber == polygonNr )
			{
				return true;
			}
		}
		return false;
	}
	
	public void AddClosedNode( Node node )
	{
		mClosedList.Add( node );
	}
	
	/// <summary>
	/// Node defines no Equals, so this matches by reference; the int overload matches by polygon
	/// number.
	/// </summary>
	public bool IsPresentClosedNode( Node node )
	{
		return mClosedList.Contains( node );
	}
	
	public bool IsPresentClosedNode( int polygonNr )
	{
		for ( int i = mClosedList.Count - 1; i >= 0; i-- )
		{
			if ( ( (Node) mClosedList[i] ).mPolygonNumber == polygonNr )
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int GetClosedListSize()
	{
		return mClosedList.Count;
	}
	
	public void DebugPrint()
	{
		for ( int i = 0; i < mOpenList.Count; i++ )
		{
			Debug.Log( ( (Node) mOpenList[i] ).mCost );
		}
	}
}
