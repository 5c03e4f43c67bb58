using UnityEngine;

/// <summary>
/// Defines a link between 2 polygons. Contains the other polygon index and the two points
/// of the link portal
/// </summary>
[System.Serializable]
public class NavMeshPolygonLink
{
	public int mLinkedPolygon;
	public Vector3 mPortalA;
	public Vector3 mPortalB;

    /// <summary>
    /// Set portal points. 
    /// </summary>
    public void SetPortal( Vector3 portalA, Vector3 portalB)
    {
        mPortalA = portalA;
        mPortalB = portalB;
    }
}
