/*
 * Plays the scripted animation steps of the lava and stabbing scenes. Each public Run method takes
 * MessageParameters, stores its callback in mvCallback, hides or shows NPC zones, and starts a
 * tk2d clip or a game event. The stored callback is called later from the clip's completion
 * delegate, from the event or phrase callback, or straight away in RunChangePrepareBBQ.
 * Frame-event handlers match each frame's eventInfo string to a sound to play or stop. All steps
 * share the one mvCallback slot, so they are meant to run one at a time.
 */
using UnityEngine;

public class CalleRandalChapter7Animations : MonoBehaviour 
{
	public tk2dAnimatedSprite mRandalStabsMurrayAnimatedSprite = null;
	public tk2dAnimatedSprite mMurrayLavaAnimatedSprite = null;
	public InteractiveZone mMurrayNPC = null;
	public InteractiveZone mMurrayEsqueletoNPC = null;
	
	public string mRandalStabsMurrayAnimationName = string.Empty;
	public string mMurrayEntersLavaAnimationName = string.Empty;
	public string mMurrayExitsLavaAnimationName = string.Empty;
	public string mMurrayInLavaLoopAnimationName = string.Empty;

	public int mBBQEventID;
	public int mNotBBQRequestedExitPhraseID;
	public string mLevelToChangeAfterMurrayExitsLava = string.Empty;

	public string mBBQNeededVariableName = string.Empty;
	
	/// <summary>
	/// Holds the callback of the step now running. If a second Run method is called before the
	/// first step finishes, this is overwritten and the first caller's callback is never invoked.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback = null;

	/// <summary>
	/// Replaces the Murray NPC zone with the lava sprite. The callback fires when the enter clip
	/// ends and the loop clip starts, not when the loop ends.
	/// </summary>
	public void RunMurrayEntersLava (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mMurrayNPC.SetStatus(false);
		mMurrayNPC.SetVisibility(false);
		// The event delegate is bound before Play so that events on the clip's earliest frames
		// still reach the handler.
		mMurrayLavaAnimatedSprite.animationEventDelegate = MurrayLavaAnimationEvents;
		mMurrayLavaAnimatedSprite.animationCompleteDelegate = MurrayEntersLavaAnimationEndCallback;
		mMurrayLavaAnimatedSprite.renderer.enabled = true;
		mMurrayLavaAnimatedSprite.Play(mMurrayEntersLavaAnimationName);
	}

	/// <summary>
	/// Shared by the enter, loop and exit lava clips. An eventInfo that matches none of the strings
	/// does nothing.
	/// </summary>
	public void MurrayLavaAnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("pasos"))
		{
			SoundReference.Play("Pasos");
		}
		else if(frame.eventInfo.Equals("lavaQuemar"))
		{
			// Footsteps are stopped here because the "pasos" branch only starts them.
			SoundReference.Stop("Pasos");
			SoundReference.Play("LavaQuemar");
		}
		else if(frame.eventInfo.Equals("lavaHundirse"))
		{
			SoundReference.Play("LavaHundirse");
		}
		else if(frame.eventInfo.Equals("finFuego"))
		{
			SoundReference.Stop("LavaQuemar");
		}
		else if(frame.eventInfo.Equals("finlavaSalir"))
		{
			// LavaSalir is started from code in RunMurrayExitsLava, not from a frame event, and
			// this frame event ends it.
			SoundReference.Stop("LavaSalir");
		}
		else if(frame.eventInfo.Equals("barbacoaSuelo"))
		{
			SoundReference.Play("DejarBarbacoaSuelo");
		}
	}

	/// <summary>
	/// The complete delegate is cleared before the loop clip plays, so a completion of the loop
	/// clip cannot run this handler and the callback again. The event delegate stays bound, so the
	/// loop's frame events still play their sounds.
	/// </summary>
	void MurrayEntersLavaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The "lavaHundirse" branch only starts this sound, so it is stopped here when the enter
		// clip ends.
		SoundReference.Stop("LavaHundirse");
		mMurrayLavaAnimatedSprite.animationCompleteDelegate = null;
		mMurrayLavaAnimatedSprite.Play(mMurrayInLavaLoopAnimationName);
		mvCallback();
	}
	
	public void RunMurrayExitsLava (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Stops the loop clip. The delegates are then bound again because the enter handler
		// cleared the complete delegate.
		mMurrayLavaAnimatedSprite.Stop();
		mMurrayLavaAnimatedSprite.animationEventDelegate = MurrayLavaAnimationEvents;
		mMurrayLavaAnimatedSprite.animationCompleteDelegate = MurrayExitsLavaAnimationEndCallback;
		mMurrayLavaAnimatedSprite.Play(mMurrayExitsLavaAnimationName);
		SoundReference.Play("LavaSalir");
	}
	
	/// <summary>
	/// Hides the lava sprite and enables the skeleton NPC zone in its place before returning
	/// control.
	/// </summary>
	void MurrayExitsLavaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mMurrayLavaAnimatedSprite.animationCompleteDelegate = null;
		mMurrayLavaAnimatedSprite.renderer.enabled = false;
		mMurrayEsqueletoNPC.SetStatus(true);
		mMurrayEsqueletoNPC.SetVisibility(true);
		mvCallback();
	}

	/// <summary>
	/// Runs at once: it hides the skeleton zone, sets the variable, asks for the level change and
	/// calls the callback in the same call.
	/// </summary>
	public void RunChangePrepareBBQ (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mMurrayEsqueletoNPC.SetStatus(false);
		mMurrayEsqueletoNPC.SetVisibility(false);
		GameData.SetVariable ("PrepararBarbacoa_7");
		GameData.ChangeLevel (mLevelToChangeAfterMurrayExitsLava);
		mvCallback();
	}

	/// <summary>
	/// Takes the player character out (FastPuppetSwitch false, renderer off) and hides the Murray
	/// zone while one combined sprite plays the whole stabbing. The Murray zone comes back on the
	/// "marionetaMurray" frame event during the clip, and the player comes back only when the clip
	/// completes.
	/// </summary>
	public void RunRandalStabsMurray (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mMurrayNPC.SetVisibility(false);
		mMurrayNPC.SetStatus(false);
		mRandalStabsMurrayAnimatedSprite.animationCompleteDelegate = RandalStabsMurrayAnimationEndCallback;
		mRandalStabsMurrayAnimatedSprite.animationEventDelegate = RandalStabsMurrayAnimationEventCallback;
		mRandalStabsMurrayAnimatedSprite.renderer.enabled = true;
		mRandalStabsMurrayAnimatedSprite.Play(mRandalStabsMurrayAnimationName);
	}

	void RandalStabsMurrayAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mRandalStabsMurrayAnimatedSprite.animationCompleteDelegate = null;
		mRandalStabsMurrayAnimatedSprite.renderer.enabled = false;
		// The player is restored in reverse order: renderer first, then FastPuppetSwitch true.
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		mvCallback();
	}

	void RandalStabsMurrayAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Only this first test uses ==. For strings it compares contents just as Equals does.
		if(frame.eventInfo == "marionetaMurray")
		{
			mMurrayNPC.SetVisibility(true);
			mMurrayNPC.SetStatus(true);
		}
		else if(frame.eventInfo.Equals("acuchilllar"))
		{
			// Each of the three numbered pairs plays the same two sounds, so each stab plays both.
			SoundReference.Play("Cuchillada");
		}
		else if(frame.eventInfo.Equals("carneAcuchillada"))
		{
			SoundReference.Play("CuchilladaClavarse");
		}
		else if(frame.eventInfo.Equals("acuchilllar2"))
		{
			SoundReference.Play("Cuchillada");
		}
		else if(frame.eventInfo.Equals("carneAcuchillada2"))
		{
			SoundReference.Play("CuchilladaClavarse");
		}
		else if(frame.eventInfo.Equals("acuchilllar3"))
		{
			SoundReference.Play("Cuchillada");
		}
		else if(frame.eventInfo.Equals("carneAcuchillada3"))
		{
			SoundReference.Play("CuchilladaClavarse");
		}
		else if(frame.eventInfo.Equals("susto"))
		{
			SoundReference.Play("SustoMurray");
		}
		else if(frame.eventInfo.Equals("sacarCuchillo"))
		{
			SoundReference.Play("SacarDaga");
		}
		else if(frame.eventInfo.Equals("lanzarDaga"))
		{
			SoundReference.Play("LanzarDaga");
		}
		else if(frame.eventInfo.Equals("dagaSeHunde"))
		{
			SoundReference.Play("DagaSeHundeLava");
		}
		else if(frame.eventInfo.Equals("sacaDaga"))
		{
			SoundReference.Play("RandalSacaDaga");
		}
	}

	/// <summary>
	/// If the variable named by mBBQNeededVariableName is set, persistent event mBBQEventID runs
	/// and the callback comes through EndEventCallback. Otherwise Randal speaks phrase
	/// mNotBBQRequestedExitPhraseID and the callback comes through EndPhraseCallback.
	/// </summary>
	public void RunCheckBBQNeeded (MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		if(GameData.IsSetVariable(mBBQNeededVariableName))
		{
			Persistence.GetEvent(mBBQEventID).ExecuteActions(IEvent.EventMode.NORMAL, EndEventCallback);
		}
		else
		{
			RandalSaysPhrase();
		}
	}

	void RandalSaysPhrase()
	{
		// FastPuppetSwitch(true) here pairs with FastPuppetSwitch(false) in EndPhraseCallback, so
		// the switch only lasts while the phrase is shown.
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		// Passed by ref as null, and nothing reads it after the call.
		AudioSource audioSource = null;
		DialogAction.ShowPhrase(mNotBBQRequestedExitPhraseID, false, false, ref audioSource, EndPhraseCallback);
	}

	/// <summary>
	/// The canceled flag is ignored, so the step finishes the same way whether or not the event was
	/// canceled.
	/// </summary>
	void EndEventCallback(bool canceled)
	{
		mvCallback();
	}

	void EndPhraseCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		mvCallback();
	}
}
