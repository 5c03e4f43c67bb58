/*
 * Plays scripted cinematic animations on a tk2d animated sprite and swaps visibility between this
 * renderer and the CharacterController2D's renderer. Startup must run first, because it caches the
 * sprite and the controller that Flip, Play and CompleteCallback use. Play either hands the clip
 * to a matching AnimationClass component or plays it on the sprite. CompleteCallback is hooked to
 * the sprite and can swap the visibility back and fire the caller's callback once.
 */
using UnityEngine;

public class CharacterCinematicControl : MonoBehaviour {
	
	/// <summary>
	/// Maps a clip name to the name of a component on this object that plays that clip instead of
	/// the sprite.
	/// </summary>
	[System.Serializable]
	public class AnimationClassRelation {
		public string mAnimation = string.Empty;
		public string mClass = string.Empty;
	}
	
	public delegate void Callback();
	
	public AnimationClassRelation[] mAnimationClasses;
	
	public bool mLookLeft;
	
	public bool mDontDisableOnLoad;
	public string mDisableIfVariable = string.Empty;
	
	private tk2dAnimatedSprite mvSprite;
	private Callback mvCallback;
	
	private CharacterController2D mvCharacterController;
	
	public Transform mRandalSpeak;
	public Transform mRandalSpeakBack;
	private bool mvSwitchWhenFinished;
	
	public void Startup(CharacterController2D controller) {
		mvSprite = GetComponent<tk2dAnimatedSprite>();
		renderer.enabled = false;
		
		mvCharacterController = controller;
		
		// The cinematic sprite is shown at startup when mDontDisableOnLoad is set, or when
		// mDisableIfVariable names a game variable that is not set. An empty name never counts.
		if(mDontDisableOnLoad || (mDisableIfVariable.Length > 0 && !GameData.IsSetVariable(mDisableIfVariable))) {
			renderer.enabled = true;
			mvCharacterController.SetRendererStatus(false);
		}
		
		gameObject.SendMessage("CinematicAnimationClassStartup", SendMessageOptions.DontRequireReceiver);
	}
	
	public void Flip() {
		mvSprite.FlipX();
		mLookLeft = !mLookLeft;
	}
	
	public void Play(string clip, bool switchWhenFinished, Callback callback = null) {
		mvSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteCallback);
		mvCallback = callback;
		mvSwitchWhenFinished = switchWhenFinished;
		
		mvCharacterController.SetRendererStatus(false);
		mRandalSpeak.gameObject.SetActive(false);
		mRandalSpeakBack.gameObject.SetActive(false);

		renderer.enabled = true;
		
		// The first entry whose mAnimation equals the clip ends Play even when its component is
		// missing. The sprite plays the clip itself only when no entry matches.
		if(mAnimationClasses != null && mAnimationClasses.Length > 0) {
			for(int i = 0; i < mAnimationClasses.Length; i++) {
				if(mAnimationClasses[i].mAnimation == clip) {
					Component temp = GetComponent(mAnimationClasses[i].mClass);
					if(temp != null) {
						((AnimationClass)temp).PlayAnimationClass(callback);
					}
					return;
				}
			}
		}
		
		mvSprite.Play(clip);
	}
	
	public void CompleteCallback(tk2dAnimatedSprite sprite, int id) {
		// When switchWhenFinished was passed to Play, the controller's renderer comes back and
		// this one hides.
		if(mvSwitchWhenFinished) {
			mvCharacterController.SetRendererStatus(true);
			renderer.enabled = false;
		}
		
		if(mvCallback == null)
			return;
		
		// The callback is cleared after it runs, so each Play fires it at most once.
		mvCallback();
		mvCallback = null;
	}
	
	public tk2dAnimatedSprite GetSprite() {
		return mvSprite;
	}
}
