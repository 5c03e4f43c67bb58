/*
 * Keeps a registry of the NavMeshStructure components in the loaded scene and sends static
 * navigation queries to one current mesh. That mesh is picked by the mDefaultNavMesh flag, and a
 * per-level ID stored through SaveGameManager overrides it. StaticStartup resets the registry and
 * rebuilds it. During the rebuild each found mesh runs Startup, which precalculates polygon
 * distances and either loads or writes its per-polygon active flags as an int bitmask. The static
 * query wrappers need a current mesh to be set first. The instance methods below them edit the
 * polygon array and the links and portals between polygons.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavMeshStructure : MonoBehaviour {

    /// <summary>
    /// FindNavMeshes fills this once with the meshes found in the scene; StaticStartup nulls it so
    /// the next call rescans.
    /// </summary>
    protected static List<NavMeshStructure> sAllNavMeshes;
	
	// Data
	public NavMeshPolygon[] mPolygons;

    public bool mDefaultNavMesh = true;
	
	/// <summary>
	/// Bit i holds the active flag of polygon i, persisted under the key from GetNavMeshString.
	/// </summary>
	private int mvEnabledPolygonMask;

    /// <summary>
    /// Matched against the saved "ActiveNavMesh_" value and SetMesh's id; when positive and several
    /// meshes exist it is also part of the mask save key.
    /// </summary>
    public int mvNavMeshID;

	// ====================
	// NavData Retrival
	// ====================
	
	protected static NavMeshStructure sCurrentNavMesh = null;
	
	/// <summary>
	/// Clearing both statics forces FindNavMeshes to rescan the scene and rerun Startup on each
	/// mesh before any static query is used.
	/// </summary>
	public static void StaticStartup()
	{
		sCurrentNavMesh = null;
        sAllNavMeshes = null;

        FindNavMeshes();
	}

    public static NavMeshStructure GetCurrent()
    {
        return sCurrentNavMesh;
    }

    protected static void FindNavMeshes()
    {
        // The scan and Startup calls happen only while the registry is null. If several meshes
        // have mDefaultNavMesh set, the last one in FindObjectsOfType order becomes current.
        if (sAllNavMeshes == null)
        {
            NavMeshStructure[] NavMeshes = (NavMeshStructure[])GameObject.FindObjectsOfType(typeof(NavMeshStructure));
            sAllNavMeshes = new List<NavMeshStructure>(NavMeshes);

            sCurrentNavMesh = null;
            for (int i = 0; i < sAllNavMeshes.Count; i++)
            {
                sAllNavMeshes[i].Startup();

                if (sAllNavMeshes[i].mDefaultNavMesh)
                    sCurrentNavMesh = sAllNavMeshes[i];
            }
        }

        // A saved ID for this level overrides the default, and an ID that matches no mesh leaves
        // the default current. With no saved ID the current mesh's ID is stored now, which
        // dereferences sCurrentNavMesh, so a default mesh must exist.
        if (SaveGameManager.ContainsKey("ActiveNavMesh_" + Application.loadedLevelName))
        {
            int navmesh = SaveGameManager.GetInt("ActiveNavMesh_" + Application.loadedLevelName, -1);

            for(int i=0;i<sAllNavMeshes.Count;i++)
            {
                if(sAllNavMeshes[i].mvNavMeshID == navmesh)
                {
                    sCurrentNavMesh = sAllNavMeshes[i];
                    break;
                }
            }
        }
        else
            SaveGameManager.SetInt("ActiveNavMesh_" + Application.loadedLevelName, sCurrentNavMesh.mvNavMeshID);
    }

    /// <summary>
    /// These wrappers call GetCurrent, which stays null until FindNavMeshes or SetMesh has chosen a
    /// mesh.
    /// </summary>
    public static int IsPointOverPolygon( Vector3 point , bool checkFlags = false )
    {
        return GetCurrent()._IsPointOverPolygon(point, checkFlags);
    }

    public static bool IsEnabled(int node)
    {
        return GetCurrent()._IsEnabled(node);
    }

    public static void SetPolygonStatus(int index, bool status)
    {
        GetCurrent()._SetPolygonStatus(index, status);
    }

    public static NavMeshPolygonLink[] ExpandNode(int origin)
    {
        return GetCurrent()._ExpandNode(origin);
    }

    /// <summary>
    /// Switches to the mesh with this ID and saves the choice for the level; an unknown ID changes
    /// neither the current mesh nor the save.
    /// </summary>
    public static void SetMesh(int id)
    {
        for (int i = 0; i < sAllNavMeshes.Count; i++)
        {
            if (id == sAllNavMeshes[i].mvNavMeshID)
            {
                sCurrentNavMesh = sAllNavMeshes[i];
                SaveGameManager.SetInt("ActiveNavMesh_" + Application.loadedLevelName, sCurrentNavMesh.mvNavMeshID);
                break;
            } 
        }
    }

	// ====================
	// Run
	// ====================
	
	public void Startup()
	{
	    // A mesh with no polygon array skips both the distance precalculation and the mask load or
	    // save.
	    if (mPolygons == null)
	        return;

		// Precalculate average distances for each polygon
		for( int i=mPolygons.Length-1; i >= 0; --i)
		{
			mPolygons[i].PreCalculateAvgDistance();	
		}
		
		// The first run for this key saves the scene's own flags; later runs overwrite those flags
		// with the saved mask, so saved state wins.
		if( SaveGameManager.ContainsKey(GetNavMeshString()) )
			ReadPolygonMask();
		else
		{
			SavePolygonMask();
		}
	}
	
	private void ReadPolygonMask()
	{
		// Polygon i takes bit i: for example, mask 5 (binary 101) activates polygons 0 and 2 and
		// disables polygon 1. The -1 fallback has every bit set.
		mvEnabledPolygonMask = SaveGameManager.GetInt(GetNavMeshString(),-1);
		
		int mask = mvEnabledPolygonMask;
		for( int i=0; i < mPolygons.Length; ++i )
		{
			mPolygons[i].mIsActive = (mask&0x1) == 1;
			
			mask >>= 1;
		}
		
	}
	
	private void SavePolygonMask()
	{
		// The mask is rebuilt from zero on every save. The i&0x1F wrap means polygon 32 shares bit
		// 0 with polygon 0.
		mvEnabledPolygonMask = 0;
		
		for( int i=0; i < mPolygons.Length; ++i )
		{
			if( mPolygons[i].mIsActive )
				mvEnabledPolygonMask |= (1 << (i&0x1F));
		}
		
		SaveGameManager.SetInt(GetNavMeshString(),mvEnabledPolygonMask);
	}
	
	protected string GetNavMeshString()
	{
        // The ID is added only when the registry or a scene scan finds more than one mesh and
        // mvNavMeshID is above zero. For example, ID 3 gives "NavMeshStr_3_" plus the level name,
        // while a single mesh or ID 0 gives "NavMeshStr_" plus the level name.
        if (sAllNavMeshes != null && sAllNavMeshes.Count > 1 ||
            GameObject.FindObjectsOfType(typeof(NavMeshStructure)).Length > 1)
            if(mvNavMeshID > 0)
                return "NavMeshStr_" + mvNavMeshID + "_" + Application.loadedLevelName;

		return "NavMeshStr_"+ Application.loadedLevelName;
	}

    // ============
    // Mesh Queries
    // ============

	public int _IsPointOverPolygon( Vector3 point , bool checkFlags = false )
	{
        // Returns the index of the containing polygon, or -1 for an empty mesh or a point outside
        // every tested polygon.
        if (mPolygons == null || mPolygons.Length == 0)
        {
            return -1;
        }

		// Assume there is no overlaps, backwards as default is last layer
		for( int i=mPolygons.Length-1; i >= 0;  --i)
		{
            // With checkFlags, inactive or occluded polygons are skipped. The backward loop makes
            // the highest index win where polygons overlap.
            if (!checkFlags || (mPolygons[i].mIsActive && !mPolygons[i].mIsOccluded))
            {
                if (mPolygons[i].PointInsidePolygon(point))
                {
                    return i;
                }
            }
		}
		
		return -1;
	}
	
	public NavMeshPolygonLink[] _ExpandNode(int origin)
	{
        if (mPolygons == null || mPolygons.Length == 0)
        {
            return new NavMeshPolygonLink[0];
        }
        // The polygon's own link array is returned, so changing the returned array changes the
        // mesh.
        return mPolygons[origin].mLinkedPolygons;
	}

	
	public bool _IsEnabled(int node)
	{
		return mPolygons[node].mIsActive;
	}
	
	public void _SetPolygonStatus(int index, bool status)
	{
		// Changing one flag rewrites and saves the whole mask immediately.
		mPolygons[index].mIsActive = status;
		
		SavePolygonMask();
	}

    // ============
    // Expand functions
    // ============

    public void AddPolygon(Vector3[] polygonVertices)
    {
        // Fewer than three vertices cannot form a polygon, so the call does nothing.
        if (polygonVertices.Length < 3)
            return;

        IncreaseArray();

        mPolygons[mPolygons.Length - 1] = new NavMeshPolygon(polygonVertices);
    }

    public void UpdatePolygon(int index, Vector3[] polygonVertices)
    {
        if (mPolygons == null || mPolygons.Length <= index || polygonVertices.Length < 3)
            return;

        mPolygons[index].UpdateVertices(polygonVertices);
    }

    public void UpdatePolygon(int index, int vertexIndex, Vector3 polygonVertex)
    {
        if (mPolygons == null || mPolygons.Length <= index)
            return;

        mPolygons[index].UpdateVertex(vertexIndex, polygonVertex);
    }

    public void DeletePolygon(int index)
    {
        if (index < 0 || index >= mPolygons.Length)
        {
            Debug.Log("Error removing polygon");
            return;
        }

        // Kept polygons are copied in order, so every index above the removed one shifts down by
        // one. Each kept polygon receives the removed index through RemovePolygonReference.
        NavMeshPolygon[] temp = new NavMeshPolygon[mPolygons.Length - 1];
        int offset = 0;
        for (int i = 0; i < mPolygons.Length; i++)
        {
            if (i != index)
            {
                temp[offset] = mPolygons[i];

                mPolygons[i].RemovePolygonReference(index);

                offset++;
            }
        }

        mPolygons = temp;
    }

    private void IncreaseArray()
    {
        NavMeshPolygon[] temp;

        // With no array yet, both arrays get one slot, so the copy loop moves a single null and
        // the result has length one; otherwise temp is one slot longer.
        if (mPolygons == null)
        {
            temp = new NavMeshPolygon[1];
            mPolygons = new NavMeshPolygon[1];
        }
        else
            temp = new NavMeshPolygon[mPolygons.Length + 1];


        for (int i = mPolygons.Length - 1; i >= 0; --i)
        {
            temp[i] = mPolygons[i];
        }

        mPolygons = temp;
    }

    public int GetPolygonNumber()
    {
        if (mPolygons == null)
            return 0;

        return mPolygons.Length;
    }

    public bool AddLink(int a, int b)
    {
        // The link is added in both directions, but if a's AddLink returns false, b's AddLink is
        // never called because && short-circuits.
        bool ready = true;
        ready = ready && mPolygons[a].AddLink(b);
        ready = ready && mPolygons[b].AddLink(a);

        return ready;
    }

    public void RemoveLinks(int a)
    {
        // The polygon is removed from every neighbour's list before its own list is cleared,
        // because the loop reads that list.
        for (int i = 0; i < mPolygons[a].GetNumberOfLinks(); i++)
        {
            mPolygons[mPolygons[a].GetLinkAt(i)].RemoveLink(a);
        }

        mPolygons[a].RemoveLinks();
    }

    public void AddPortal(int polygonA, int polygonB, Vector3 portal0, Vector3 portal1)
    {
        // Both polygons store the same portal endpoints, each one tagged with the other polygon's
        // index.
        mPolygons[polygonA].AddPortal(polygonB, portal0, portal1);
        mPolygons[polygonB].AddPortal(polygonA, portal0, portal1);
    }
}
