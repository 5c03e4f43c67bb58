/*
 * Gives a cinematic character one place to reach its facial, arm and body controls. Awake starts
 * each control that is assigned, registers the character with CharacterCinematicInterfaceManager,
 * and starts every configured custom cinematic with the shared BodyParts. Play finds a cinematic
 * by its lookup name and runs it. Talk(int) shows a phrase's text, plays its audio and sets
 * expressions, then schedules DisableText after the phrase's duration. Talk(int), DisableText and
 * CancelSpeak share the held text slot ID and the stored end callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CinematicInterface {

	[System.Serializable]
	public class BodyParts {
		public HeadController mHeadController;
		public MouthControl mMouthControl;
		public PupilControl mPupilControl;
		public EyelidControl mEyelidControl;
		public EyebrowControl mEyebrowControl;
		public ArmsControl mArmsControl;
		public Transform mBody;
		
		/// <summary>
		/// Head and arms controls are called without null checks, so both must be assigned; mBody
		/// must be assigned too, but its renderer is only touched when one exists.
		/// </summary>
		public void SetRenderStatus(bool status) {
			mHeadController.SetRenderStatus(status, true);
			mArmsControl.SetRenderStatus(status);
			if(mBody.renderer != null) {
				mBody.renderer.enabled = status;
			}
		}
	}
	
	[System.Serializable]
	public class KeyframeData {
		public Vector2[] eyelidsKeyframes;
		public float[] bodyRotationKeyframes;
		public float[] headRotationKeyframes;
		public Vector2[] headPositionKeyframes;
	}
	
	[System.Serializable]
	public class CustomScriptConfig {
		public CustomCinematicAnimation mCustomCinematic;
		public string mCinematicName = string.Empty;
	}
	
	public struct PlayParameters {
		public string text;
		public Vector3 vector1;
		public Vector3 vector2;
	}
	
	public class CoroutineKeyframeParameter {
		public KeyframeData mKeyframes;
		public tk2dAnimatedSprite mSprite;
		public bool mPlayReversed;
		public CustomCinematicAnimation.EndCallback mCallback;
	}

}

public class CharacterCinematicInterface : MonoBehaviour, CharacterInterface {
	/// <summary>
	/// Added only to the duration that Talk returns to the caller; the wait before the text is
	/// hidden does not include it.
	/// </summary>
	public const float kDefaultWaitTimeAfterPhrase = 0.1f;

	public static CharacterCinematicInterface[] sCharacterList;

	public string mCharacterName = string.Empty;
	public CinematicInterface.BodyParts mBodyParts = new CinematicInterface.BodyParts();
	public CinematicInterface.CustomScriptConfig[] mScriptConfigs;
	public Vector3 mOffsetPosition = Vector3.zero;
	public Transform mEyeTransform;
	public Color mColor = Color.white;

	/// <summary>
	/// Holds -1 while no text slot is held. ShowPhrase fills it through ref, and DisableText sets
	/// it back to -1.
	/// </summary>
	private int mvAssignedTextID = -1;
	/// <summary>
	/// Set by Talk(int) and invoked by DisableText. It is not cleared after the call, so a later
	/// DisableText with no new Talk runs it again.
	/// </summary>
	private MouthControl.EndCallback mvCallback;
	
	// Use this for initialization
	void Awake () {

		// Each control is started only if assigned in the inspector, so a character may lack any
		// of them.
		if(mBodyParts.mMouthControl != null) {
			mBodyParts.mMouthControl.Startup();
		}
		
		if(mBodyParts.mArmsControl != null) {
			mBodyParts.mArmsControl.Startup();
		}
		
		if(mBodyParts.mEyelidControl != null) {
			mBodyParts.mEyelidControl.Startup();
		}
		
		if(mBodyParts.mEyebrowControl != null) {
			mBodyParts.mEyebrowControl.Startup();
		}
		
		if(mBodyParts.mHeadController != null) {
			mBodyParts.mHeadController.Startup();
		}
		
		if(mBodyParts.mPupilControl != null) {
			mBodyParts.mPupilControl.Startup();
		}
		
		CharacterCinematicInterfaceManager.AddCharacter(this);

		// mScriptConfigs must be non-null, and each entry needs its cinematic assigned. All of
		// them receive the same BodyParts instance.
		for(int i = mScriptConfigs.Length - 1; i >= 0; --i) {
			mScriptConfigs[i].mCustomCinematic.Startup(mBodyParts);
		}
	}
	
	/// <summary>
	/// When the name is not found, GetScript logs it and nothing plays; the callback is never
	/// invoked.
	/// </summary>
	public void Play(string scriptName, CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback callback) {
		CustomCinematicAnimation animation = GetScript(scriptName);
		if(animation == null) {
			return;
		}

		animation.Play(parameters, callback);
	}

	/// <summary>
	/// Plays audio only; it shows no text, sets no expression and arms no callback.
	/// </summary>
	public void Talk(AudioClip audio) {
		if(mBodyParts.mMouthControl == null) {
			return;
		}

		mBodyParts.mMouthControl.PlaySound(audio);
	}
	
	/// <summary>
	/// The text display supplies the first duration. A found clip replaces it with the clip length.
	/// Example: a 2.5 s clip hides the text after 2.5 s, and the method returns 2.6.
	/// </summary>
	public float Talk(int clipID, MouthControl.EndCallback callback = null) {
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(clipID);
		float duration = TextUI.sInstance.ShowPhrase(phrase.mText, mOffsetPosition + transform.position, ref mvAssignedTextID, mColor);

		AudioClip clip = ClipRetriever.GetAudioClip(phrase.mCode);
		// Overwrites any callback still pending from an earlier phrase, so that earlier callback
		// is never called.
		mvCallback = callback;

		if(clip != null) {
			duration = clip.length;
			if(mBodyParts.mMouthControl != null) {
				mBodyParts.mMouthControl.SetExpression(phrase.mEmotion);
				mBodyParts.mMouthControl.PlaySound(clip);
			}
		}

		SpeakingEntityListener.SNewSpeaker(this);

		if(mBodyParts.mEyebrowControl != null) {
			mBodyParts.mEyebrowControl.SetExpression(phrase.mEmotion);
		}

		// DisableText runs after the duration unless CancelSpeak stops all coroutines first.
		StartCoroutine("WaitToDisableText", duration);
		return duration + kDefaultWaitTimeAfterPhrase;
	}
	
	/// <summary>
	/// The callback runs before the ID is reset, so it still sees the slot that is being hidden.
	/// </summary>
	public void DisableText() {
		TextUI.sInstance.SetStatusSingle(false, mvAssignedTextID, true, true);
		
		if(mBodyParts.mEyebrowControl != null) {
			mBodyParts.mEyebrowControl.SetExpression(FacialExpression.Expressions.NEUTRO);
		}
		
		if(mvCallback != null) {
			mvCallback();
		}
		
		mvAssignedTextID = -1;
	}

	IEnumerator WaitToDisableText(float clipDuration) {
		yield return new WaitForSeconds(clipDuration);
		DisableText();
	}

	public void PlayMouthAnim(string anim, tk2dAnimatedSprite.AnimationCompleteDelegate callback) {
		if(mBodyParts.mMouthControl != null) {
			mBodyParts.mMouthControl.PlayAnimation(anim, callback);
		}
	}

	/// <summary>
	/// Searches from the last entry, so among duplicate names the last one wins. The match is exact
	/// and case-sensitive.
	/// </summary>
	public CustomCinematicAnimation GetScript(string scriptName) {
		for(int i = mScriptConfigs.Length - 1; i >= 0; --i) {
			if(mScriptConfigs[i].mCinematicName == scriptName) {
				return mScriptConfigs[i].mCustomCinematic;
			}
		}
		
		Debug.Log("Check the lookup name used in the calling script (" + scriptName + "), cinematic script not found!");
		return null;
	}

	public Transform GetEyeTransform() {
		return mEyeTransform;
	}

	public Vector3 GetTopPosition() {
		return transform.position + mOffsetPosition;
	}
	
	/// <summary>
	/// Prefers the mouth control's AudioSource and falls back to this object's own.
	/// </summary>
	public AudioSource GetAudioSource() {
		if(mBodyParts.mMouthControl == null || mBodyParts.mMouthControl.audio == null) {
			return audio;
		}

		return mBodyParts.mMouthControl.audio;
	}
	
	public Color GetTextColor() {
		return mColor;
	}
	/// <summary>
	/// Unlike Talk(int), this sets no text and no callback, and it returns null.
	/// </summary>
	public BodyExpression Speak(AudioClip clip, FacialExpression.Expressions expression) {
		if(mBodyParts.mMouthControl != null) {
			mBodyParts.mMouthControl.SetExpression(expression);
			mBodyParts.mMouthControl.PlaySound(clip);
		}

		if(mBodyParts.mEyebrowControl != null) {
			mBodyParts.mEyebrowControl.SetExpression(expression);
		}
		return null;
	}
	/// <summary>
	/// The this == null test uses Unity's equality, which also reports destroyed objects as null.
	/// DisableText still runs at once, so a stored callback fires even when speech is cut short.
	/// </summary>
	public void CancelSpeak() {
		if(this == null)
			return;
		StopAllCoroutines();
		if(mBodyParts.mMouthControl != null)
			mBodyParts.mMouthControl.Cancel();
		DisableText();
	}
	
	void OnDrawGizmosSelected() {
		// Draws a sphere of radius 50 at the text anchor used by GetTopPosition and Talk.
		Gizmos.DrawWireSphere(transform.position + mOffsetPosition, 50);
	}
	
	/// <summary>
	/// Returns the text before the first underscore, so "Charlie_3" gives "Charlie". A name without
	/// an underscore is returned whole.
	/// </summary>
	public string GetName() {
		return mCharacterName.Split('_')[0];
	}
	
	/// <summary>
	/// Always ready; GetReadyToTalk below has nothing to prepare.
	/// </summary>
	public bool ReadyToTalk() {
		return true;
	}
	
	public void GetReadyToTalk() {
	}
}
