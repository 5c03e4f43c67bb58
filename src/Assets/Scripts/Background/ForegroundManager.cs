/*
 * Moves a foreground layer against the Camera2D position to create parallax, optionally adding a
 * vertical offset driven by the character's height between two bounds. The component stays
 * disabled, so Update does not run, until a coroutine sees that Camera2D.sInstance exists.
 */
using UnityEngine;
using System.Collections;

public class ForegroundManager : MonoBehaviour 
{
	public float 	mParalax 			= 0.0f;
	public float	mVerticalParallax	= 0.0f;
	
	public Vector2 	mvDirection			= new Vector2(1.0f, 0.0f);
	public Vector2	mvRandalBounds		= new Vector2(0.0f, 0.0f);
	private float 	mvStartXPosition	= 0.0f;
	private float	mvStartYPosition	= 0.0f;
	
	// Use this for initialization
	void Awake ()
	{
		// Do not render the ForegroundManager until the camera has been moved to the starting position
		enabled 		= false;
		
		mvStartXPosition = transform.position.x;
		mvStartYPosition = transform.position.y;
		
		// Equal bounds would make the factor in Update divide by zero, so vertical parallax is
		// turned off.
		if( mvRandalBounds.y == mvRandalBounds.x )
		{
			mVerticalParallax = 0.0f;
		}
		
		StartCoroutine( "WaitForCamera" );
	}
	
	/// <summary>
	/// Disabling the component does not stop its coroutines, so this loop keeps polling every frame
	/// while Update is off.
	/// </summary>
	IEnumerator WaitForCamera()
	{
		while( null == Camera2D.sInstance )
		{
			yield return null;
		}
		
		enabled = true;
	}
	
	void Update()
	{
		// setup translation
		Vector3 vNewPosition 	= transform.position;
		Vector2 vParalax 		= Vector2.zero;
		vParalax.x = mvDirection.x * Camera2D.sInstance.transform.position.x * mParalax;
		vParalax.y = mvDirection.y * Camera2D.sInstance.transform.position.y * mParalax;	

		if(	0 != mVerticalParallax && null != CharacterController2D.sInstance )
		{
			// This is the fraction of the way from bounds.x to bounds.y, clamped to 0..1. Example:
			// bounds (0, 10), a character at y 5 and mVerticalParallax 2 give factor 0.5, which
			// lifts the layer by 1.
			float factor		= Mathf.Clamp01( (CharacterController2D.sInstance.transform.position.y - mvRandalBounds.x) / (mvRandalBounds.y - mvRandalBounds.x) );
			vParalax.y 			-= ( factor * mVerticalParallax );
		}
		
		vNewPosition.x = mvStartXPosition - vParalax.x;
		vNewPosition.y = mvStartYPosition - vParalax.y;
		
		transform.position = vNewPosition;
	}
	
	// for debugging purposes
	void OnDrawGizmosSelected() 
	{
		if( 0 == mVerticalParallax )
			return;
		
		// Draws each bound as a long horizontal line at its y value.
		Vector3 start 	= new Vector3(-10000, mvRandalBounds.x, 0);
		Vector3 end		= new Vector3(10000, mvRandalBounds.x, 0);
		Gizmos.DrawLine(start, end);
		
		start 			= new Vector3(-10000, mvRandalBounds.y, 0);
		end				= new Vector3(10000, mvRandalBounds.y, 0);
		Gizmos.DrawLine(start, end);
	}
}
