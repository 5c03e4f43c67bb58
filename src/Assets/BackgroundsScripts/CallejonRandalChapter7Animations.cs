/*
 * Runs a chain of scripted tk2d sprite animations and interactive-zone swaps, each started by a
 * Run method that receives MessageInfo.MessageParameters. Every Run method stores the caller's
 * callback in the shared mvCallback and calls it back either at once or from an animation-complete
 * delegate, so only one sequence can be pending at a time. Frame events on the sprites play sounds
 * and switch zones. The vomit loop repeats until the GameData variable named by
 * mRandalFillsJarWithVomitVariableName is set, and its end releases the coroutine started by
 * RunRandalGrabsVomit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CallejonRandalChapter7Animations : MonoBehaviour
{
	public tk2dAnimatedSprite mRandalVomitoAnimatedSprite;
	
	public string mRandalCogeVomitoAnimationName = string.Empty;
	
	public tk2dAnimatedSprite mVagabundoAnimatedSprite;
	public string mVagabundoDaArcadaAnimationName = string.Empty;
	public string mVagabundoCogeTazaAnimationName = string.Empty;
	public string mVagabundoBeberRicinoAnimationName = string.Empty;
	public string mVagabundoVomitoAnimationName = string.Empty;
	public tk2dAnimatedSprite mVagabundoArcadasAnimatedSprite;

	public string mVagabundoVomitoLargoAnimationName = string.Empty;
	public string mVagabundoVomitoInicioCharcoAnimationName = string.Empty;
	
	public tk2dAnimatedSprite mVagabundoVomitandoBucleAnimatedSprite;
	
	public tk2dAnimatedSprite mVomitoSueloAnimatedSprite;
	public string mVagabundoVomitoSueloAnimatioName = string.Empty;


	public InteractiveZone mBumRetching;
	public InteractiveZone mBumPuppet;
	public InteractiveZone mBumPuppetJar;
	public InteractiveZone mBumVomitingLoop;
	public InteractiveZone mFloorVomit;
	public InteractiveZone mEmptyJar;
	public InteractiveZone mVomit;
	
	public string mRandalFillsJarWithVomitVariableName = string.Empty;
	
	private bool mvDoCallback = false;
		
	
	/// <summary>
	/// Set by BumVomitsLoopStop when the loop ends with the jar variable set, and polled each frame
	/// by WaitUntilVomitLoopFinishes.
	/// </summary>
	private bool mvVomitLoopFinished = false;
	
	/// <summary>
	/// These flags track the two completions of RunRandalGivesJarToBum: the end of the bum's clip
	/// and the end of the character's pick-up. Whichever finishes second invokes the callback.
	/// </summary>
	private bool mvFinishedRandalGivesJar1 = false;
	private bool mvFinishedRandalGivesJar2 = false;
	
	/// <summary>
	/// Holds the callback of the latest Run call. Each Run overwrites it, so starting a new Run
	/// before an earlier one completes sends the earlier completion to the new caller.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Swaps the retching sprite for the puppet zone and calls back at once, without waiting for
	/// any animation.
	/// </summary>
	public void RunBumChangeRetchingToPuppet( MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mVagabundoArcadasAnimatedSprite.Stop();
		mVagabundoArcadasAnimatedSprite.renderer.enabled = false;
		
		mBumRetching.SetVisibility(false);
		mBumRetching.SetStatus(false);
		
		mBumPuppet.SetVisibility(true);
		mBumPuppet.SetStatus(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Does the reverse swap. The retching sprite starts its default clip with BumAnimationEvents
	/// attached, and the callback fires right away rather than when the clip ends.
	/// </summary>
	public void RunBumChangePuppetToRetch( MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);

		mVagabundoArcadasAnimatedSprite.renderer.enabled = true;		
		
		mVagabundoArcadasAnimatedSprite.animationEventDelegate = BumAnimationEvents;
		mVagabundoArcadasAnimatedSprite.Play();

		mBumRetching.SetVisibility(true);
		mBumRetching.SetStatus(true);		
		
		mvCallback();
	}
	
	
	/// <summary>
	/// Shared frame-event handler that maps event names to sound cues. Several names play the same
	/// cue, and names it does not recognise do nothing.
	/// </summary>
	public void BumAnimationEvents( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("arcada")) 
		{
			SoundReference.Play("ArcadaVagabundo");
		}
		else if(frame.eventInfo.Equals("arcada2")) 
		{
			SoundReference.Play("ArcadaVagabundo");
		}
		else if(frame.eventInfo.Equals("arcada3")) 
		{
			SoundReference.Play("ArcadaVagabundo");
		}
		else if(frame.eventInfo.Equals("bebe")) 
		{
			SoundReference.Play("BeberRicino");			
		}
		else if(frame.eventInfo.Equals("dejaTaza")) 
		{
			SoundReference.Play("LanzarTaza");
		}
		else if(frame.eventInfo.Equals("golpeTazaSuelo")) 
		{
			SoundReference.Play("ChoqueTazaSuelo");		
		}
		else if(frame.eventInfo.Equals("rebotetaza")) 
		{
			SoundReference.Play("ChoqueTazaSuelo");		
		}
		else if(frame.eventInfo.Equals("rebotetaza2")) 
		{
			SoundReference.Play("ChoqueTazaSuelo");		
		}
	}
	
	/// <summary>
	/// Hides the puppet zone while the one-shot clip plays; BumRetchesAnimationEndCallback restores
	/// the zone and calls back.
	/// </summary>
	public void RunBumRetches(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);
		
		mVagabundoAnimatedSprite.animationEventDelegate = BumAnimationEvents;
		mVagabundoAnimatedSprite.animationCompleteDelegate = BumRetchesAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoDaArcadaAnimationName);
	}	
	
	public void BumRetchesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Detaches this handler so the next clip played on mVagabundoAnimatedSprite does not run
		// it.
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;

		mBumPuppet.SetVisibility(true);
		mBumPuppet.SetStatus(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Runs two animations in parallel: the character's pick-up and the bum's clip. The character's
	/// fast puppet switch stays off during the pick-up and is turned back on in PickUpEndCallback.
	/// </summary>
	public void RunRandalGivesJarToBum(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().PickUp( CharacterAnimationManager.EventMode.MED_FRONT_LEFT_PICKUP, PickUpEndCallback);
		
		SoundReference.Play("Coger");
		
		mVagabundoAnimatedSprite.animationCompleteDelegate = RandalGivesJarToBumAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoCogeTazaAnimationName);
	}
	
	/// <summary>
	/// Shows the puppet-with-jar zone, then invokes the callback only if PickUpEndCallback has
	/// already run.
	/// </summary>
	public void RandalGivesJarToBumAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;

		mBumPuppetJar.SetVisibility(true);
		mBumPuppetJar.SetStatus(true);
		
		mvFinishedRandalGivesJar1 = true;
		if(mvFinishedRandalGivesJar1 && mvFinishedRandalGivesJar2)
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// Second half of the join: if the bum's clip has already ended, this call delivers the
	/// callback.
	/// </summary>
	public void PickUpEndCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		mvFinishedRandalGivesJar2 = true;
		
		if(mvFinishedRandalGivesJar1 && mvFinishedRandalGivesJar2)
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// Hides the jar zone while the drinking clip plays. When the clip completes, the plain puppet
	/// zone and the empty-jar zone are turned on.
	/// </summary>
	public void RunBumDrinks(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppetJar.SetVisibility(false);
		mBumPuppetJar.SetStatus(false);
		
		mVagabundoAnimatedSprite.animationEventDelegate = BumAnimationEvents;
		mVagabundoAnimatedSprite.animationCompleteDelegate = BumDrinksAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoBeberRicinoAnimationName);
	}
	
	public void BumDrinksAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;
		
		mBumPuppet.SetVisibility(true);
		mBumPuppet.SetStatus(true);
		
		mEmptyJar.SetStatus(true);
		mEmptyJar.SetVisibility(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// The callback does not come from this clip's end. It comes from
	/// FloorVomitAnimationEndCallback, which the "vomitoSuelo" frame event starts, so the clip must
	/// carry that event or the caller never hears back.
	/// </summary>
	public void RunBumVomitsFirstTime(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);
		
		mVagabundoAnimatedSprite.animationEventDelegate = BumVomitsFirstTimeAnimationEventCallback;
		mVagabundoAnimatedSprite.animationCompleteDelegate = BumVomitsFirstTimeAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoVomitoInicioCharcoAnimationName);
	}
	
	public void BumVomitsFirstTimeAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("vomitoSuelo"))
		{
			FloorVomitAnimation();
			SoundReference.Play("VomitoSuelo");
		}	
		else if(frame.eventInfo.Equals("vomito"))
		{
			SoundReference.Play("Vomito");		
		}	
	}
	
	/// <summary>
	/// Restores only the puppet zone; completion is reported by the floor-vomit sprite, which plays
	/// on its own.
	/// </summary>
	public void BumVomitsFirstTimeAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{

		mVagabundoAnimatedSprite.animationEventDelegate = null;
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;
		
		mBumPuppet.SetVisibility(true);
		mBumPuppet.SetStatus(true);		
	}
	
	/// <summary>
	/// Plays the floor puddle clip on its own sprite, in parallel with the bum's clip.
	/// </summary>
	public void FloorVomitAnimation()
	{
		mVomitoSueloAnimatedSprite.animationCompleteDelegate = FloorVomitAnimationEndCallback;
		mVomitoSueloAnimatedSprite.renderer.enabled = true;
		mVomitoSueloAnimatedSprite.Play( mVagabundoVomitoSueloAnimatioName);
	}
	
	public void FloorVomitAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVomitoSueloAnimatedSprite.animationCompleteDelegate = null;
		mVomitoSueloAnimatedSprite.renderer.enabled = false;
		
		// Makes the floor vomit zone visible but leaves its status false, unlike the other zones
		// here, which are toggled together.
		mFloorVomit.SetVisibility(true);
		mFloorVomit.SetStatus(false);
		
		mvCallback();
	}
	
	/// <summary>
	/// Same pattern as RunBumRetches with its own event handler; BumVomitsAnimationEndCallback
	/// restores the puppet zone and calls back.
	/// </summary>
	public void RunBumVomits(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);
		
		mVagabundoAnimatedSprite.animationEventDelegate = BumVomitsAnimationEventCallback;
		mVagabundoAnimatedSprite.animationCompleteDelegate = BumVomitsAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoVomitoAnimationName);
	}
	
	public void BumVomitsAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("vomito"))
		{
			SoundReference.Play("Vomito");
		}		
		else if(frame.eventInfo.Equals("vomitoSuelo"))
		{
			SoundReference.Play("VomitoSuelo");
		}
	}
	
	public void BumVomitsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;
		
		mBumPuppet.SetVisibility(true);
		mBumPuppet.SetStatus(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Calls back before the loop starts, so the caller carries on while the loop keeps playing
	/// until the jar variable is set.
	/// </summary>
	public void RunBumVomitsLoop(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mBumPuppet.SetVisibility(false);
		mBumPuppet.SetStatus(false);
		
		
		mvCallback();

		BumVomitsLoop();
	}
		
	/// <summary>
	/// Entered again from BumVomitsLoopAnimationEndCallback after each pass and from
	/// BumVomitsLargeAnimationEndCallback, so the zones and delegates are set again on every pass.
	/// </summary>
	public void BumVomitsLoop()
	{	
		mBumVomitingLoop.SetVisibility(true);
		mBumVomitingLoop.SetStatus(true);
		
		mVagabundoVomitandoBucleAnimatedSprite.renderer.enabled = true;
		mVagabundoVomitandoBucleAnimatedSprite.animationCompleteDelegate = BumVomitsLoopAnimationEndCallback;		
		mVagabundoVomitandoBucleAnimatedSprite.animationEventDelegate = BumVomitsLoopAnimationEventCallback;		
		mVagabundoVomitandoBucleAnimatedSprite.Play();
	}
	
	public void BumVomitsLoopAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{

		// Between the "vomitoStart" and "vomitoEnd" events the mVomit zone is visible and enabled,
		// which opens a window on each pass.
		if(frame.eventInfo.Equals( "vomitoStart"))
		{
			SoundReference.Play("Vomito");
			mVomit.SetVisibility(true);
			mVomit.SetStatus(true);
			
		}		
		else if(frame.eventInfo.Equals( "vomitoEnd"))
		{
			
			mVomit.SetVisibility(false);
			mVomit.SetStatus(false);

		}
		else if(frame.eventInfo.Equals( "finVomitoTotal"))
		{
			// Stops the loop at this frame, before the clip ends, if the jar variable has been set
			// since the pass began.
			if(GameData.IsSetVariable(mRandalFillsJarWithVomitVariableName))
			{
				BumVomitsLoopStop();
			}

			
		}
		else if(frame.eventInfo.Equals( "vomitoSuelo"))
		{
			SoundReference.Play("VomitoSuelo");
		}
		else if(frame.eventInfo.Equals( "vomitoSuelo2"))
		{
			SoundReference.Play("VomitoSuelo");
		}
		else if(frame.eventInfo.Equals( "vomitoSuelo3"))
		{
			SoundReference.Play("VomitoSuelo");
		}
	}
	
	public void BumVomitsLoopAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{



		// The clip end is the second checkpoint: with the variable set the loop stops, otherwise
		// the same clip starts another pass.
		if(GameData.IsSetVariable(mRandalFillsJarWithVomitVariableName))
		{
			BumVomitsLoopStop();		
			
		}
		else BumVomitsLoop();		
	}
	
	/// <summary>
	/// Stops the looping sprite and removes its delegates so that no further pass or frame event
	/// follows.
	/// </summary>
	public void BumVomitsLoopStop()
	{
		mVagabundoVomitandoBucleAnimatedSprite.Stop();
		mVagabundoVomitandoBucleAnimatedSprite.animationCompleteDelegate = null;			
		mVagabundoVomitandoBucleAnimatedSprite.animationEventDelegate = null;
		mVagabundoVomitandoBucleAnimatedSprite.renderer.enabled = false;
		
		mBumVomitingLoop.SetVisibility(false);
		mBumVomitingLoop.SetStatus(false);

		// Uses up the variable so that a later loop repeats again, and flags the finish for
		// WaitUntilVomitLoopFinishes. If the variable is already unset, nothing is flagged.
		if(GameData.IsSetVariable(mRandalFillsJarWithVomitVariableName))
		{
			GameData.UnsetVariable( mRandalFillsJarWithVomitVariableName);

			mvVomitLoopFinished = true;
		} 
	}
	
	
	/// <summary>
	/// Completion waits until the jar variable has stopped the loop. The coroutine then plays the
	/// character's grab and the bum's long clip together, and RandalGrabsVomitAnimationEndCallback
	/// calls back.
	/// </summary>
	public void RunRandalGrabsVomit( MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
	    StartCoroutine( "WaitUntilVomitLoopFinishes");
	}
	
	/// <summary>
	/// Polls once per frame; only BumVomitsLoopStop sets mvVomitLoopFinished.
	/// </summary>
	IEnumerator WaitUntilVomitLoopFinishes()
    {
        while(!mvVomitLoopFinished)
        {
        	yield return null;
        }

		RandalGrabsVomit();
		BumVomitsLargeAnimation();

    }
	
	/// <summary>
	/// Turns off and hides the character while the separate sprite mRandalVomitoAnimatedSprite
	/// plays the grab clip in its place.
	/// </summary>
	public void RandalGrabsVomit()
	{
		
		CharacterController2D.GetCharacter().SetStatus( false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalVomitoAnimatedSprite.animationEventDelegate = RandalGrabsVomitAnimationEventCallback;
		mRandalVomitoAnimatedSprite.animationCompleteDelegate = RandalGrabsVomitAnimationEndCallback;
		mRandalVomitoAnimatedSprite.renderer.enabled = true;
		
		mRandalVomitoAnimatedSprite.Play( mRandalCogeVomitoAnimationName);
		
	}
	
	public void RandalGrabsVomitAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		
		if(frame.eventInfo.Equals("llenaTaza"))
		{
			SoundReference.Play("RandalLlenaTazaVomito");
		}		
		else if(frame.eventInfo.Equals("coger"))
		{
			SoundReference.Play("Coger");
		}
	}
	
	public void RandalGrabsVomitAnimationEndCallback( tk2dAnimatedSprite sprite, int id)
	{

		
		mRandalVomitoAnimatedSprite.animationCompleteDelegate = null;
		mRandalVomitoAnimatedSprite.renderer.enabled = false;
		
		
		// Restores what RandalGrabsVomit turned off before calling back.
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		
		CharacterController2D.GetCharacter().SetStatus(true);
		
		
		mvCallback();
		
		
	}

	/// <summary>
	/// Plays without hiding any zone and does not invoke the callback. When it ends, BumVomitsLoop
	/// starts the loop again.
	/// </summary>
	public void BumVomitsLargeAnimation()
	{	
		
		mVagabundoAnimatedSprite.animationEventDelegate = BumVomitsLargeAnimationEventCallback;
		mVagabundoAnimatedSprite.animationCompleteDelegate = BumVomitsLargeAnimationEndCallback;
		mVagabundoAnimatedSprite.renderer.enabled = true;
		
		mVagabundoAnimatedSprite.Play( mVagabundoVomitoLargoAnimationName);		
		
	}

	public void BumVomitsLargeAnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{

		if(frame.eventInfo.Equals("vomito"))
		{
			SoundReference.Play("Vomito");
		}		
		else if(frame.eventInfo.Equals("vomitoSuelo"))
		{
			SoundReference.Play("VomitoSuelo");
		}

	}
	
	public void BumVomitsLargeAnimationEndCallback( tk2dAnimatedSprite sprite, int id)
	{
		mVagabundoAnimatedSprite.animationCompleteDelegate = null;
		mVagabundoAnimatedSprite.renderer.enabled = false;
		
		BumVomitsLoop();

	}
	
}
