/*
 * Turns frame events from the potato-peeling sprite into sound effects and lets scripted messages
 * halt that animation. The event delegate is bound in Awake. Both Run methods detach it before
 * stopping the sprite, so no further frame sounds fire, and then resume the caller.
 */
using UnityEngine;

public class BrunoPelandoPatatasController : MonoBehaviour {

	public tk2dAnimatedSprite mBrunoPelandoPatatas;
    public InteractiveZone mBrunoPelandoPatatasNPC;
    public InteractiveZone mBrunoTos;
    
	void Awake()
	{
		mBrunoPelandoPatatas.animationEventDelegate = BrunoPelandoPatatasEvent;
	}	

	public void BrunoPelandoPatatasEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{	
		// Unrecognised event names play nothing. "FinPelar" stops the sound started by "Pelar".
		if(frame.eventInfo == "Salpicon")
		{
			SoundReference.Play("Salpicon");
		}
		else if(frame.eventInfo == "Pelar")
		{
			SoundReference.Play("BrunoPelandoPatatas");
		}
        else if (frame.eventInfo == "FinPelar")
        {
            SoundReference.Stop("BrunoPelandoPatatas");
        }
        else if (frame.eventInfo == "lanzar")
        {
            SoundReference.Play("LanzarPatata");
        }
	}

    public void RunStopBrunoPelandoPatatas(MessageInfo.MessageParameters parameters)
    {
        mBrunoPelandoPatatas.animationEventDelegate = null;
        mBrunoPelandoPatatas.Stop();
        parameters.mCallback();
    }

    public void RunCheckBrunoPelandoPatatas(MessageInfo.MessageParameters parameters)
    {
        // The animation stops only while the mBrunoTos zone is visible. The callback runs in
        // either case.
        if (mBrunoTos.GetVisibility())
        {
            mBrunoPelandoPatatas.animationEventDelegate = null;
            mBrunoPelandoPatatas.Stop();
        }
        parameters.mCallback();
    }
}
