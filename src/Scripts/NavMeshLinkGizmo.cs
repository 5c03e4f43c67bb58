/*
 * Shows a link between two mesh objects in the editor as yellow cubes joined by a green line.
 */
using UnityEngine;

public class NavMeshLinkGizmo : MonoBehaviour 
{
	public Transform a;
	public Transform b;
    public Vector3 mACenter;
    public Vector3 mBCenter;
    
	/// <summary>
	/// A call with either transform null keeps the previous pair.
	/// </summary>
	public void Startup( Transform _a, Transform _b)
	{
		if ( _a == null || _b == null)
		{
			return;
		}
		a = _a;
		b = _b;
	}

	/// <summary>
	/// Each cube sits at the x and y midpoint of the mesh's shared bounds, placed 0.1 past the
	/// scene camera's near value in z. Both objects need a MeshFilter, and the centres are
	/// recomputed on every draw.
	/// </summary>
	void OnDrawGizmos()
	{
		if ( a == null || b == null )
		{
			return;
		}
        // center for A
		Mesh mesh = a.GetComponent<MeshFilter>().sharedMesh;
		float x = (mesh.bounds.max.x + mesh.bounds.min.x)*0.5f; 
		float y = (mesh.bounds.max.y + mesh.bounds.min.y)*0.5f;
		mACenter = new Vector3( x, y, Camera.current.near+0.1f);
        
		// center for B
		mesh = b.GetComponent<MeshFilter>().sharedMesh;
		x = (mesh.bounds.max.x + mesh.bounds.min.x)*0.5f; 
		y = (mesh.bounds.max.y + mesh.bounds.min.y)*0.5f;
        mBCenter = new Vector3(x, y, Camera.current.near + 0.1f);
        
		float size = Camera.current.orthographicSize*0.05f;
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube( mACenter, new Vector3( size, size, size) );
		Gizmos.DrawCube( mBCenter, new Vector3( size, size, size) );
		Gizmos.color = Color.green;
		Gizmos.DrawLine( mACenter, mBCenter);
	}
}
