/*
 * Marks a point in the editor with a translucent yellow sphere whose size follows the scene
 * camera's orthographic size, multiplied by scale.
 */
using UnityEngine;

public class NavMeshBoxGizmo : MonoBehaviour 
{
	public float scale = 1f;

	void OnDrawGizmos()
	{
		float gizmoSize = Camera.current.orthographicSize*0.05f*scale;
		Gizmos.color = new Color( 1f, 0.95f, 0f, 0.4f);
		Gizmos.DrawSphere (transform.position, gizmoSize );
	}
    
}
