/*
 * Draws letterbox stripes and fades the screen through a shared material's alpha, where 1 is fully
 * covered and 0 is clear. Startup must run first: it sets the static instance and camera that
 * every other member and static helper relies on. FadeIn and FadeOut either apply their target at
 * once or restart the single TimedFade coroutine. That coroutine takes an input lock at the start
 * of a fade to 1 and releases it only when a fade to 0 completes, so input stays blocked while the
 * screen is covered.
 */
using UnityEngine;
using System.Collections;

public class SecondaryCamera : MonoBehaviour {
	
	public const string kLayer = "HUD";
	public const string kTexture = "black";
	
	public delegate void EndActionCallback();

	public tk2dSpriteCollection collection;
	
	public float mTextureSize_2 = 30.0f;
	
	[System.NonSerialized]
	public tk2dSprite mUpperStripe;
	
	[System.NonSerialized]
	public tk2dSprite mLowerStripe;
	
	public GameObject mFadeScreen;
	public Material mvFadeMaterial;
	
	public float mPerLevelFadeInTime = 2.6f;
	public float mPerLevelFadeOutTime = 2.6f;
	
	protected Camera mpCamera;

	private bool mvLock = false;

	public struct FadeParameters {
		public float mTime;
		public float mValue;
		
		public EndActionCallback mCallback;
	}

	public static SecondaryCamera sInstance = null;

	/// <summary>
	/// When the two sizes differ, a stripe is built at the top and the bottom edge, each placed at
	/// the near plane plus 0.01 so it draws in front. For example, sizes 10 and 8 give diff 2 and
	/// ratio 1.25, so the y scale is 2.5 / 60, about 0.042.
	/// </summary>
	public void Startup(float originalSize, float currentSize, Camera firstCamera) {
		
		// Set singleton
		sInstance = this;
		
		// Set main camera
		mpCamera = this.camera;
		
		// If size is different
		if(originalSize != currentSize) {
			float diff = Mathf.Abs(originalSize - currentSize);
			float percentageIncrement = originalSize/currentSize;
			
			
			// Upper stripe
			GameObject stripeObject = new GameObject("UStripe");
			stripeObject.transform.parent = transform;
			stripeObject.layer = LayerMask.NameToLayer(kLayer);
			
			stripeObject.transform.localScale = new Vector3((firstCamera.orthographicSize * firstCamera.aspect)/mTextureSize_2, 
															(diff * percentageIncrement)/(mTextureSize_2 * 2.0f), 
															1);
			
			stripeObject.transform.position = mpCamera.transform.position + 
												new Vector3(0, mpCamera.orthographicSize - 
															(mTextureSize_2 * stripeObject.transform.localScale.y) + 0.1f, 
															mpCamera.near + 0.01f);
			
			mUpperStripe = stripeObject.AddComponent<tk2dSprite>();
			mUpperStripe.SetSprite(collection.spriteCollection, kTexture);
			
			// Lower stripe
			stripeObject = new GameObject("LStripe");
			stripeObject.transform.parent = transform;
			stripeObject.layer = LayerMask.NameToLayer(kLayer);
			
			stripeObject.transform.localScale = new Vector3((firstCamera.orthographicSize * firstCamera.aspect) / mTextureSize_2, 
															(diff * percentageIncrement) / (mTextureSize_2 * 2.0f), 
															1);
			
			stripeObject.transform.position = mpCamera.transform.position + 
												new Vector3(0, -mpCamera.orthographicSize +
															(mTextureSize_2 * stripeObject.transform.localScale.y), 
															mpCamera.near + 0.01f);
			
			
			mLowerStripe = stripeObject.AddComponent<tk2dSprite>();
			mLowerStripe.SetSprite(collection.spriteCollection, kTexture);
		}
		
		// Handle removal of the initial fadein fade out
		if(mPerLevelFadeInTime == 0f) {
			Color theFadeColor = mvFadeMaterial.color;
			theFadeColor.a = 0;
			mvFadeMaterial.color = theFadeColor;
		}	else if(mvFadeMaterial.color.a < 1.0f) {
			Color theFadeColor = mvFadeMaterial.color;
			theFadeColor.a =1.0f;
			mvFadeMaterial.color = theFadeColor;
		}
	}
	
	/// <summary>
	/// Returns the configured duration so callers can wait that long for the fade to finish.
	/// </summary>
	public float FadeIn(EndActionCallback callback = null) {
		FadeIn(mPerLevelFadeInTime, callback);
		return mPerLevelFadeInTime;
	}
	
	public void FadeIn(float time, EndActionCallback callback = null) {
        // While locked, the request is dropped and the callback is never invoked.
        if(mvLock)
        {
            return;
        }


		Color theFadeColor = mvFadeMaterial.color;
		// A zero or negative time applies the target alpha at once and runs the callback
		// synchronously.
		if(time <= 0) {
			theFadeColor.a = 0;
			mvFadeMaterial.color = theFadeColor;
			
			if(callback != null) {
				callback();
			}
			
			return;
		}
		
		FadeParameters parameters = new FadeParameters();
		
		parameters.mTime = time;
		parameters.mValue = 0.0f;
		parameters.mCallback = callback;
		
		// Stopping by name cancels any fade in progress, so only one TimedFade runs at a time.
		StopCoroutine("TimedFade");
		StartCoroutine("TimedFade", parameters);
	}
	
	public float FadeOut(EndActionCallback callback = null) {
		FadeOut(mPerLevelFadeOutTime, callback);
		return mPerLevelFadeOutTime;
	}
	
	public void FadeOut(float time, EndActionCallback callback = null) {
        if(mvLock)
        {
            return;
        }


		Color theFadeColor = mvFadeMaterial.color;
		if(time <= 0) {
			theFadeColor.a = 1.0f;
			mvFadeMaterial.color = theFadeColor;
			
			if(callback != null) {
				callback();
			}
			
			return;
		}
		
		FadeParameters parameters = new FadeParameters();
		
		parameters.mTime = time;
		parameters.mValue = 1.0f;
		parameters.mCallback = callback;
		
		StopCoroutine("TimedFade");
		StartCoroutine("TimedFade", parameters);		
	}
	
	private IEnumerator TimedFade(FadeParameters parameters) {
		// Only a fade toward opaque takes the lock.
		if(parameters.mValue == 1.0f)
		InputManager.SuperLock("CameraFade");
		
		float startAlpha = mvFadeMaterial.color.a;
		Color tmpColor = mvFadeMaterial.color;
		
		float startTime = Time.time;
		
		// If the current alpha is within 0.1 of the target, no frame is yielded: the alpha snaps
		// and the callback runs in the same call that started the coroutine.
		if(Mathf.Abs(parameters.mValue - startAlpha) > 0.1f) {
			// Linear rate. For example, from 0 to 1 over 2.6 seconds, alpha rises about 0.385 per
			// second.
			float speed = (parameters.mValue - startAlpha) / parameters.mTime;
			
			while((Time.time - startTime) < parameters.mTime) {
				tmpColor.a = startAlpha + (speed * (Time.time - startTime));

				mvFadeMaterial.color = tmpColor;
				yield return null;
			}
		}
		
		// The last frame of the loop can stop short of the target, so the exact value is set here.
		tmpColor.a = parameters.mValue;
		mvFadeMaterial.color = tmpColor;
		
		if(parameters.mCallback != null) {
			parameters.mCallback();
		}
		
		// The lock is freed only after a fade to 0 and after the callback has run.
		if(parameters.mValue == 0.0f) {
			InputManager.FreeSuperLock("CameraFade");			
		}
	}

	/// <summary>
	/// Writes alpha directly, ignoring the lock; a running TimedFade will overwrite it on its next
	/// frame.
	/// </summary>
	public void SetFadeValue(float fadeValue)
	{
		Color theFadeColor = mvFadeMaterial.color;
		theFadeColor.a = fadeValue;
		mvFadeMaterial.color = theFadeColor;
	}
	
	public Vector2 GetCameraSize() {
		// Full view height is twice the orthographic size, and the width follows from the aspect
		// ratio. For example, size 5 and aspect 1.6 give (16, 10).
		Vector2 cameraSize = new Vector2(0.0f, mpCamera.orthographicSize * 2.0f);
		
		cameraSize.x = cameraSize.y * mpCamera.aspect;
		
		return cameraSize;
	}
	
	// Calculates world point if hte plane
	public static Vector3 ScreenToWorld(Vector3 screenPoint) {
		return Camera2D.GetRayCastPlaneIntersection(sInstance.mpCamera.ScreenPointToRay(screenPoint));
	}


    public static void SetLock(bool status)
    {
        // Before Startup has set the instance, this does nothing.
        if(!sInstance)
        {
            return;
        }


        sInstance.mvLock = status;
    }
}
