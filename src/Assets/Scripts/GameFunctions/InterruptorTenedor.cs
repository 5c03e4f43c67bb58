/*
 * Runs message-triggered cutscene steps: the player's electrocution shown by mRandalSprite, and
 * swaps between the Alan and Robert NPCs through one shared transition sprite. Each entry method
 * stores the message callback, hides the live actor, installs tk2d delegates and plays a clip. The
 * completion handler restores the actors and invokes the stored callback so the caller's sequence
 * resumes. Both swap directions share mvCallback2, so starting one while the other is pending
 * overwrites its callback.
 */
using UnityEngine;

public class InterruptorTenedor : MonoBehaviour 
{
	public tk2dAnimatedSprite mRandalSprite;
	public AudioSource mAudioSource;
	public tk2dAnimatedSprite mAlanRobertChangeAnimatedSprite;
	public InteractiveZone mAlanNPC;
	public InteractiveZone mRobertNPC;
	
	public string mChangeAlanToRobertAnimationName = string.Empty;
	public string mChangeRobertToAlanAnimationName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;
	private MultiplexedAnimation.Callback mvCallback2;
	
	public void Electrocutarse(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
				
		// The player character stays hidden and inactive until RandalAnimationComplete re-enables
		// it.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		mRandalSprite.renderer.enabled = true;
		mRandalSprite.animationEventDelegate = RandalAnimationEvent;
		mRandalSprite.animationCompleteDelegate = RandalAnimationComplete;
		
		mRandalSprite.Play();
	}
	
	public void RandalAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "tenedor")
		{
			// The zone swap runs only while TenedorInterruptor_3 is still hidden, so repeating the
			// scene leaves the zones alone; the shock sound plays either way.
			if(!InteractiveZone.GetZoneVisibility ("TenedorInterruptor_3"))
			{
				SoundReference.Play ("TenedorBoton");
				// Unhooking keeps later frame events of this run from reaching the handler.
				mRandalSprite.animationEventDelegate = null;

				IZonesManager.SetZoneVisibility ("TenedorInterruptor_3",true);
				IZonesManager.SetZoneStatus ("TenedorInterruptor_3",true);
				
				IZonesManager.SetZoneStatus("interruptorMusicaRoto",false);
				IZonesManager.SetZoneVisibility ("interruptorMusicaRoto",false);
			}
			SoundReference.Play ("Electrocutado");
		}
	}
	
	public void RandalAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared before the callback so a later Play on mRandalSprite does not re-enter this
		// handler.
		mRandalSprite.animationCompleteDelegate = null;
		mvCallback();
		mvCallback = null;
		
		SoundReference.Stop ("Electrocutado");
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		mRandalSprite.renderer.enabled = false;
	}

	public void RunChangeAlanToRobert (MessageInfo.MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		
		mAlanNPC.SetVisibility(false);
		mAlanNPC.SetStatus(false);
		
		// The shared sprite's completion delegate picks the direction; each Run method reassigns
		// it before Play.
		mAlanRobertChangeAnimatedSprite.animationCompleteDelegate = ChangeAlanToRobertAnimationEndCallback;
		mAlanRobertChangeAnimatedSprite.renderer.enabled = true;
		mAlanRobertChangeAnimatedSprite.Play(mChangeAlanToRobertAnimationName);
	}
	
	public void ChangeAlanToRobertAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAlanRobertChangeAnimatedSprite.animationCompleteDelegate = null;
		mAlanRobertChangeAnimatedSprite.renderer.enabled = false;
		
		mRobertNPC.SetVisibility(true);
		mRobertNPC.SetStatus(true);
		
		mvCallback2();
	}
	
	public void RunChangeRobertToAlan (MessageInfo.MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
		
		mRobertNPC.SetVisibility(false);
		mRobertNPC.SetStatus(false);
		
		mAlanRobertChangeAnimatedSprite.animationCompleteDelegate = ChangeRobertToAlanAnimationEndCallback;
		mAlanRobertChangeAnimatedSprite.renderer.enabled = true;
		mAlanRobertChangeAnimatedSprite.Play(mChangeRobertToAlanAnimationName);
	}
	
	public void ChangeRobertToAlanAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAlanRobertChangeAnimatedSprite.animationCompleteDelegate = null;
		mAlanRobertChangeAnimatedSprite.renderer.enabled = false;
		
		mAlanNPC.SetVisibility(true);
		mAlanNPC.SetStatus(true);
		
		mvCallback2();
	}
}
