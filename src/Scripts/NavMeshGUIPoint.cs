/*
 * Draws an editor sphere for this point, with a line to the connected object when one is set, and
 * tests whether a ray click lands within that sphere's radius.
 */
using UnityEngine;

public class NavMeshGUIPoint : MonoBehaviour 
{
	public GameObject mConnected;
	public Color color = Color.white;
	public float mRadius = 1f;

	void OnDrawGizmos()
	{
		Color cache = Gizmos.color;
		Gizmos.color = color;

		// The radius is overwritten on every draw, so ClickOver compares against the size used in
		// the most recent gizmo pass.
		mRadius = Camera.current.orthographicSize*0.05f;
		Gizmos.DrawSphere( transform.position, mRadius);

		// The previous gizmo colour is restored before the connecting line is drawn, so the line
		// is drawn in that earlier colour rather than in color.
		Gizmos.color = cache;

		if ( mConnected != null )
			Gizmos.DrawLine( transform.position, mConnected.transform.position);
	}

	/// <summary>
	/// Needs a physics collider under the ray. The hit is flattened to this object's depth, and
	/// then its distance to the position is compared with mRadius.
	/// </summary>
	public bool ClickOver( Ray worldRay)
	{
		RaycastHit hit;

		// check intersection
		if ( Physics.Raycast( worldRay, out hit) )
		{
			// ignore z in check
			Vector3 intersection = hit.point;
			intersection.z = transform.position.z;

			if ( Vector3.Distance( intersection, transform.position) <= mRadius)
			{
				return true;
			}
		}
		return false;
	}
}
