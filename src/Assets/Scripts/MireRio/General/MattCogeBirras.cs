/*
 * Swaps a character's body for a separate beer-grabbing animated sprite, plays it alongside the
 * head's keyframes, and puts the body back when the clip ends. Play hides the body, hooks the
 * sprite's complete and event delegates and stores an optional callback. Callback then shows the
 * beer, sets the other arms' end sprite and fires that callback once.
 */
using UnityEngine;

public class MattCogeBirras : MonoBehaviour {
	public tk2dSprite mBody;
	public Transform mOwnHead;
	
	public tk2dAnimatedSprite mSprite;
	public tk2dSprite mBeerSprite;
	public tk2dAnimatedSprite mOtherArms;
	
	public string mSpriteAtTheEnd = "cervezallena01";
	
	/// <summary>
	/// Captured once in Awake, so each deslizarJarra sound scales from the inspector volume. For
	/// example, 0.8 with an FX factor of 0.5 gives 0.4 on every play instead of shrinking further
	/// each time.
	/// </summary>
	private float mvStartVolume = 1;
	void Awake(){
		SetCogeBirrasVisibility(false);
		mOwnHead.GetComponent<FacialExpression>().Startup();
		mvStartVolume = audio.volume;
	}
	
	/// <summary>
	/// True hides every renderer under mBody and shows mSprite plus all renderers under mOwnHead;
	/// false does the opposite.
	/// </summary>
	public void SetCogeBirrasVisibility(bool visibility){
		mBody.renderer.enabled = !visibility;
		Renderer[] rend = mBody.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < rend.Length; i++){
			rend[i].enabled = !visibility;
		}
		mSprite.renderer.enabled = visibility;
		rend = mOwnHead.GetComponentsInChildren<Renderer>();
		for(int i = 0; i < rend.Length; i++){
			rend[i].enabled = visibility;
		}
	}
	
	OnEndCallback mvCallback;
	
	public void Play(OnEndCallback callback = null){
		SetCogeBirrasVisibility(true);
		
		mSprite.animationCompleteDelegate = Callback;
		mSprite.animationEventDelegate = EventDelegate;
		mSprite.Play();
		
		mOwnHead.GetComponent<KeyableElement>().Play();
		
		mvCallback = callback;
	}
	
	public void Callback(tk2dAnimatedSprite sprite, int clipId){
		audio.clip = null;
		mBeerSprite.renderer.enabled = true;
		
		SetCogeBirrasVisibility(false);
		mOtherArms.SetSprite(mSpriteAtTheEnd);
		// Cleared after the call, so a later completion without a new Play does not fire it again.
		if(mvCallback != null){
			mvCallback();
			mvCallback = null;
		}
	}
	
	public void EventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
		if(frame.eventInfo == "deslizarJarra"){
			audio.clip = SoundReference.GetSound("deslizarJarra");
			audio.loop = false;
			audio.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			audio.Play();
		}
	}
}
