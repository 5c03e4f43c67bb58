/*
 * Shows a logo animation on its own camera, then fades a plane from transparent to opaque and
 * loads another scene. ShowLogo passes Callback to the animation as its completion handler. In the
 * "Intro" scene, CancelLogo also polls for escape until Callback sets the finished flag. Callback
 * then starts DelayedFinish.
 */
using UnityEngine;
using System.Collections;

public class BlendGameLogo : MonoBehaviour {

	public Camera mCamera;
	public LogoAnimation mLogoAnimation;
	public Transform mFadePlane;
	public float mEndDelay = 3.0f;
	public float mFadeOutSpeed = 1.0f;
	public bool mCodeWheelIsOn = false;  //if not...carrega o menu

	private Material mvFadeMaterial;

	private bool mvFinishedLogo = false;
	
	void Awake(){
		// The shared material is changed here, so this alpha reset and the later fade reach every
		// renderer using it. Starting at zero keeps the plane invisible until the fade.
		mvFadeMaterial = mFadePlane.renderer.sharedMaterial;
		Color tmpColor = mvFadeMaterial.color;
		tmpColor.a = 0.0f;
		mvFadeMaterial.color = tmpColor;
		}

	public void ShowLogo(){
		mCamera.enabled = true;
		mLogoAnimation.Execute(Callback);

		if (Application.loadedLevelName == "Intro"){
		    StartCoroutine("CancelLogo");
			}
		}

	IEnumerator CancelLogo()
	{
		mvFinishedLogo = false;
		
		while (!mvFinishedLogo)
		{
			InputManager.UpdateInput();
			if (InputManager.IsEscapePressed())
			{
				mLogoAnimation.CancelExecution();
				yield break;
			}
			
			yield return null;
		}
	}

	public void Callback()
	{
		mvFinishedLogo = true;
		StartCoroutine("DelayedFinish");
	}

	IEnumerator DelayedFinish(){
		yield return new WaitForSeconds(mEndDelay);

		Color tmpColor = mvFadeMaterial.color;
		float startTime = Time.time;

		while (tmpColor.a<1.0f){
		    // Alpha grows linearly with elapsed time: mFadeOutSpeed 0.5 reaches 1 after two
		    // seconds, and the last step may pass 1 before being set to exactly 1 below.
		    tmpColor.a = mFadeOutSpeed*(Time.time-startTime);
		    mvFadeMaterial.color = tmpColor;
		    yield return null;
			}

		tmpColor.a = 1.0f;
		mvFadeMaterial.color = tmpColor;

		yield return new WaitForSeconds(0.5f);
		Screen.showCursor = true;

		if (mCodeWheelIsOn) {
			Application.LoadLevel(Application.loadedLevel+1);

		} else {
			//check if casual cursor can be on
			GameConfiguration config = GameConfiguration.GetInstance();
			// Without the casual-cursor key in the configuration, the next build-index scene
			// loads, as in the code-wheel case; with it, "MenuTest" loads.
			if (!GameConfiguration.Contains(Cursor.kCasualCursorString)){
				Application.LoadLevel(Application.loadedLevel+1);
			} else {
				Application.LoadLevel("MenuTest");
			}
		}
	}
}
