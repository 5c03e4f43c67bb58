/*
 * Moves the object vertically against the camera: y is the start y minus camera y times mParalax,
 * so start 10, camera 4 and factor 0.5 give 8. With no camera assigned, Update stays off until
 * Camera2D.sInstance exists.
 */
using UnityEngine;
using System.Collections;

public class BackgroundVerticalParallax : MonoBehaviour
{
	public float mParalax;
	
	public Transform mCamera;
	
	private float mvStartYPosition;
	
	void Awake()
	{
		mvStartYPosition = transform.position.y;
		
		if( mCamera == null)
		{
			enabled = false;
			
			StartCoroutine("GetCamera");
		}
	}
	
	IEnumerator GetCamera()
	{
		while( Camera2D.sInstance == null)
		{
			yield return null;
		}
		
		mCamera = Camera2D.sInstance.transform;
		
		enabled = true;
	}
	
	void Update()
	{
		Vector3 position = transform.position;
		position.y = mvStartYPosition - ( mCamera.position.y * mParalax);
		
		transform.position = position;
	}
	
	
}
