/*
 * Drives the epilogue's scripted beats, each entered through a public method that stores the
 * MessageParameters callback in mvCallback and invokes it when the beat ends. Bailecito hides the
 * player character and plays a dance sprite whose frame events trigger sounds; on completion the
 * sprites are swapped for the two NPCs. Periodico shows the newspaper camera for mNewspaperTime
 * seconds. EndVideo runs a video and a foreground phrase in parallel and opens the credits only
 * after both have reported back, counted in mvCallbacksFinished. RunMattComeCereales hooks the
 * eating sound and may unlock an achievement.
 */
using UnityEngine;
using System.Collections;

public class EpilogoAnimations : MonoBehaviour 
{
	/// <summary>
	/// Continuation of the running beat; every entry point overwrites it, so a beat started before
	/// the previous one finished replaces its callback.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	public tk2dAnimatedSprite mRandalBailecito;
	public tk2dAnimatedSprite mMattComiendoCereales;
	public NPC mRandalNPC;
	public NPC mMattNPC;
	public Camera mNewspaperCamera;
	public NewspaperController mNewspaperController;
	public float mNewspaperTime = 5.0f;
	
	public CreditsCamera mCreditsCamera;
	/// <summary>
	/// Completions seen during EndVideo; the video and the phrase each add one, and the credits
	/// open at 2.
	/// </summary>
	private int mvCallbacksFinished;
	
	public float m2ndZ = 250f;
	
	public void Bailecito(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		// The real character is disabled and hidden while mRandalBailecito stands in for it.
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalBailecito.renderer.enabled = true;
		mRandalBailecito.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(BailecitoEnd);
		mRandalBailecito.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(BailecitoEvents);
		SoundReference.Play("PasoI", null);
		SoundReference.Play("SilbidoBaile", null);
		mRandalBailecito.Play();
	}
	
	public void BailecitoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Event names come from the clip's frames: cambiaZ moves the sprite to depth m2ndZ, the
		// paso events alternate PasoD and PasoI, and the last three play the sofa sounds; any
		// other name is ignored.
		if(frame.eventInfo == "cambiaZ")
		{
			mRandalBailecito.transform.position = new Vector3(mRandalBailecito.transform.position.x,
				mRandalBailecito.transform.position.y, m2ndZ);
		}
		else if(frame.eventInfo == "paso1D")
		{
			SoundReference.Play("PasoD", null);
		}
		else if(frame.eventInfo == "paso2I")
		{
			SoundReference.Play("PasoI", null);
		}
		else if(frame.eventInfo == "paso3D")
		{
			SoundReference.Play("PasoD", null);
		}
		else if(frame.eventInfo == "paso4I")
		{
			SoundReference.Play("PasoI", null);
		}
		else if(frame.eventInfo == "paso5D")
		{
			SoundReference.Play("PasoD", null);
		}
		else if(frame.eventInfo == "paso6I")
		{
			SoundReference.Play("PasoI", null);
		}
		else if(frame.eventInfo == "paso7D")
		{
			SoundReference.Play("PasoD", null);
		}
		else if(frame.eventInfo == "paso8I")
		{
			SoundReference.Play("PasoI", null);
		}
		else if(frame.eventInfo == "salto")
		{
			SoundReference.Play("SaltoRandalSofa", null);
		}
		else if(frame.eventInfo == "caerSalto")
		{
			SoundReference.Play("CaerSofa", null);
		}
		else if(frame.eventInfo == "sentarse")
		{
			SoundReference.Play("SentarseSofa", null);
		}
	}
	
	public void BailecitoEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetSwitchLock(true);
		
		mRandalBailecito.renderer.enabled = false;

		mRandalNPC.SetStatus(true);
		mRandalNPC.SetVisibility(true);
		
		// Stops the cereal sprite and removes its event delegate so ComerEvents no longer plays
		// sounds, then shows the NPCs in place of both animated sprites.
		mMattComiendoCereales.Stop();
		mMattComiendoCereales.animationEventDelegate = null;
		
		mMattComiendoCereales.renderer.enabled = false;
		
		mMattNPC.SetVisibility(true);
		mMattNPC.SetStatus(true);

		mvCallback();
	}
	
	public void Periodico(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("PeriodicoCoroutine");
	}
	
	IEnumerator PeriodicoCoroutine()
	{
		// The newspaper camera stays enabled for mNewspaperTime seconds (5 by default) while the
		// character is turned and placed at a fixed spot; after that it is disabled and the beat
		// resumes.
		mNewspaperCamera.enabled = true;
		
		mNewspaperController.SetSubtitle(7);
		
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP, null, null);
		
		CharacterController2D.GetCharacter().SetPosition(new Vector3(365.4355f, -39.78f, 0f));
		
		yield return new WaitForSeconds(mNewspaperTime);
		
		mNewspaperCamera.enabled = false;
		
		mvCallback();
	}
	
	public void EndVideo(MessageInfo.MessageParameters parameters)
	{
		// Resets the counter so this run needs two fresh completions before the credits show.
		mvCallbacksFinished = 0;
		mvCallback = parameters.mCallback;
		
		IZonesManager.SetZoneStatus("Matt_Sofa8", false);
		mMattComiendoCereales.animationEventDelegate = null;
		
		Camera2D.sInstance.camera.enabled = false;
		SoundSystem.GetInstance().FadeOut(3f, 0f);
		
		// Raising the secondary camera's depth to 30 makes it render after cameras of lower depth.
		if(SecondaryCamera.sInstance != null && SecondaryCamera.sInstance.camera != null)
		{
			SecondaryCamera.sInstance.camera.depth = 30f;
		}
		
		// The two calls finish in either order; VideoCallback and EndPhraseCallback share the
		// counter, so only whichever arrives second opens the credits.
		VideoPlayer.PlayVideo("Tanque", VideoCallback, 0f, true);
		DialogAction.ShowForegroundPhrase(80610492, EndPhraseCallback);
	}
	
	IEnumerator WaitForVoiceover(Vector2 data)
	{
		// Waits data.y seconds, then counts as the video's completion.
		yield return new WaitForSeconds(data.y);
		VideoCallback();
	}
	
	public void VideoCallback()
	{
		mvCallbacksFinished++;
		
		if(mvCallbacksFinished < 2)
			return;
		
		mCreditsCamera.Show(new MessageInfo.MessageParameters(null, CreditsEnd));
	}
	
	public void CreditsEnd()
	{
		mvCallback();
		// Clears the continuation after running it.
		mvCallback = null;
	}
	
	public void EndPhraseCallback()
	{
		mvCallbacksFinished++;
		
		if(mvCallbacksFinished < 2)
			return;
		
		mCreditsCamera.Show(new MessageInfo.MessageParameters(null, CreditsEnd));
	}
	
	public void RunMattComeCereales(MessageInfo.MessageParameters parameters)
	{
		// The achievement unlocks only when the hints variable was never set in GameData.
		if(!GameData.IsSetVariable(HintsSystem.kHintsActive))
		{
			SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_11_HINT_BOOK_NOT_USED);
		}
		
		mMattComiendoCereales.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ComerEvents);
		
		// Resumes at once; the delegate only affects later frame events of the cereal sprite.
		parameters.mCallback();
	}
	
	public void ComerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "comer1")
		{
			SoundReference.Play("MattComeCereales", null);
		}
	}
}
