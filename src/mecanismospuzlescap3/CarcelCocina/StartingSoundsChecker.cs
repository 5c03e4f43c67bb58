/*
 * Restarts the ambient sounds that match the kitchen's current state and then resumes the caller.
 * If the coughing sprite is shown, it is restarted with its sound handler attached. If either
 * lit-fire zone is active, the stove and boiling sounds play.
 */
using UnityEngine;

public class StartingSoundsChecker : MonoBehaviour
{
	public InteractiveZone mPotFireLit;
	public InteractiveZone mPotFireLit3;
	public tk2dAnimatedSprite mBrunoTosiendo;
	
	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters)
	{
		if (mBrunoTosiendo.renderer.enabled)
		{
			// Stopping and then playing restarts the clip with the delegate attached, so the
			// coughing frames produce sound.
			mBrunoTosiendo.Stop();
			mBrunoTosiendo.animationEventDelegate = BrunoAnimationEvents;
			mBrunoTosiendo.Play();
		}
		if (mPotFireLit.GetStatus())
		{
            SoundReference.Play("FogonEncendido");
            SoundReference.Play("AguaHirviendo");
		}
		else if (mPotFireLit3.GetStatus())
		{
            SoundReference.Play("FogonEncendido");
            SoundReference.Play("AguaHirviendo");
		}
		parameters.mCallback();
	}
	
	public void BrunoAnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "toser1") 
		{
			SoundReference.Play("BrunoTos1");
		}
		else if (frame.eventInfo == "toser2") 
		{
			SoundReference.Play("BrunoTos2");
		}
		else if (frame.eventInfo == "toser3") 
		{
			SoundReference.Play("BrunoTos3");
		}
	}
}
