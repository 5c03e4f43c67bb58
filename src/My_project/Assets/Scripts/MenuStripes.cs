/*
 * Fits the menu camera to a fixed vertical extent and masks the remainder with two black planes on
 * the HUD layer. Hide destroys the planes and turns off the camera that Show looked up.
 */
using UnityEngine;

public class MenuStripes : MonoBehaviour 
{
	public Camera mMenuCamera;
	
	[System.NonSerialized]
	public Transform mUpperStripe;
	[System.NonSerialized]
	public Transform mLowerStripe;
	
	private Camera mvCamera;
	
	public const string kLayer = "HUD";
	public const string kTexture = "black";
	
	public tk2dSpriteCollection mBlackSpriteCollection;
	//The most important number in this class, this will always be the base size
	public const float kBaseSize = 384;
	
	public void Show()
	{
		mvCamera = GetComponent<Camera>();
		
		// Applies only when the aspect differs from 2.383838 by more than 0.01. The size becomes
		// kBaseSize / aspect × 2.383838, and each stripe is |kBaseSize − size| tall and the full
		// view wide, just in front of the near plane. At aspect 1.7778, the size is ≈ 514.9 and
		// the stripes are ≈ 130.9 tall, so their inner edges sit at ±384 around the camera.
		if(Mathf.Abs(mvCamera.aspect - 2.383838f) > 0.01)
		{	
			float tmpSize = kBaseSize/mvCamera.aspect * 2.383838f;
			
			float tmpAlternativeSize = tmpSize;
			
			mvCamera.orthographicSize = tmpAlternativeSize;

			float tmpWithBleed = tmpAlternativeSize;
			float tmpHeight = Mathf.Abs(kBaseSize - tmpWithBleed);
			float tmpFactor = kBaseSize/tmpWithBleed;

			Vector2 tmpScale = new Vector2(2 * mvCamera.orthographicSize * mvCamera.aspect, tmpHeight);
			
			Vector3 tmpPosition = transform.position + new Vector3(0,
			                                                       mvCamera.orthographicSize - tmpScale.y * 0.5f,
		                                                           mvCamera.near + 0.01f);
			mUpperStripe = Helpers.CreatePlane(tmpScale, tmpPosition, Color.black, "UStripe", kLayer, this.transform);
	
			tmpScale = new Vector2(2 * mvCamera.orthographicSize * mvCamera.aspect, tmpHeight);
			
			tmpPosition = transform.position + new Vector3(0,
                                                           -mvCamera.orthographicSize + tmpScale.y * 0.5f,
		                                                    mvCamera.near + 0.01f);
			
			mLowerStripe = 
				Helpers.CreatePlane(tmpScale, tmpPosition, Color.black, "LStripe", kLayer, this.transform);
			
			mvCamera.enabled = true;
		}
	}
	
	/// <summary>
	/// Expects Show to have run first, since Show sets mvCamera.
	/// </summary>
	public void Hide()
	{
		if(mUpperStripe != null)
			DestroyImmediate(mUpperStripe.gameObject);
		
		if(mLowerStripe != null)
			DestroyImmediate(mLowerStripe.gameObject);
		
		
		mUpperStripe = null;
		mLowerStripe = null;
		
		mvCamera.enabled = false;
	}
}
