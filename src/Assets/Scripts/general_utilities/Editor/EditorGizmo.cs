/*
 * Draws a white sphere whose radius is 10% of the current camera's orthographic size, so it stays
 * the same size on screen while zooming.
 */
using UnityEngine;

public class EditorGizmo : MonoBehaviour {

	void OnDrawGizmos () 
	{
		float size 	= Camera.current.orthographicSize*0.1f;
		Gizmos.color = Color.white;
		Gizmos.DrawSphere ( transform.position, size );
	}
}
