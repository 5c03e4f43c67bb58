/*
 * Plays Randal waking in the alley as two clips at once: one for Randal and one for falling banana
 * and newspaper props. The character's status and renderer are switched off first. Randal's clip
 * ending shows the character again at mRandalStartPosition and makes the banana zone visible. The
 * props clip ending enables the newspaper zone and the character and invokes the sequencer
 * callback. The callback therefore depends on the props clip, not on Randal's clip.
 */
using UnityEngine;

public class RandalDespertarCallejon_4 : MonoBehaviour
{
	public tk2dAnimatedSprite mAnimationRandal;
	public tk2dAnimatedSprite mAnimationPlatanoPeriodico;
	
	public string mDespertarAnimationName = string.Empty;
	public string mPlatanoPeriodicoCaeAnimationName = string.Empty;
	
	public InteractiveZone mPeriodico;
	public InteractiveZone mPlatano;

	public Vector3 mRandalStartPosition;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Starts both clips only when the listed fields and animation names are set; otherwise it only
	/// stores the callback.
	/// </summary>
	public void RunRandalDespertarCallejon(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if(mAnimationRandal != null 
			&& mPlatanoPeriodicoCaeAnimationName != null
			&& !string.IsNullOrEmpty(mDespertarAnimationName)
			&& !string.IsNullOrEmpty(mPlatanoPeriodicoCaeAnimationName)
			&& mPeriodico != null
			&& mPlatano != null)
		{
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			
			mAnimationRandal.animationCompleteDelegate = RandalDespiertaEndCallback;
			mAnimationRandal.animationEventDelegate = RandalLevantadoCallback;
			mAnimationPlatanoPeriodico.animationCompleteDelegate = PlatanoPeriodicoEndCallback;
			mAnimationPlatanoPeriodico.animationEventDelegate = PeriodicoCaeCallBack;
			
			mAnimationPlatanoPeriodico.renderer.enabled = true;
			mAnimationRandal.renderer.enabled = true;
			
			mAnimationRandal.Play(mDespertarAnimationName);
			mAnimationPlatanoPeriodico.Play(mPlatanoPeriodicoCaeAnimationName);
		}
	}
	
	public void RandalLevantadoCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The wake-up sounds are triggered by the "animarPeriodico" frame of Randal's clip.
		if(frame.eventInfo == "animarPeriodico")
		{
			SoundReference.Play("Levantarse");
			SoundReference.Play("Levantarse");
			SoundReference.Play("Periodico levantarse");
		}
		else if(frame.eventInfo == "platano")
		{
		}
	}
	
	public void PeriodicoCaeCallBack(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "Periodico")
		{
		}
	}

	/// <summary>
	/// Restores the character's status but not its renderer, which RandalDespiertaEndCallback
	/// restores.
	/// </summary>
	public void PlatanoPeriodicoEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationPlatanoPeriodico.animationCompleteDelegate = null;
		mAnimationPlatanoPeriodico.animationEventDelegate = null;
		mAnimationPlatanoPeriodico.renderer.enabled = false;
		
		mPeriodico.SetVisibility(true);
		mPeriodico.SetStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		mvCallback();
	}
	
	/// <summary>
	/// Only the banana zone's visibility is set here; its status is left unchanged.
	/// </summary>
	public void RandalDespiertaEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationRandal.animationCompleteDelegate = null;
		mAnimationRandal.animationEventDelegate = null;
		mAnimationRandal.renderer.enabled = false;
		mPlatano.SetVisibility(true);
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetPosition(mRandalStartPosition);
	}
}
