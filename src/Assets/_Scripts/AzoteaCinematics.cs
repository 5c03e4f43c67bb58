/*
 * Plays the sound cues for the rooftop pigeon cinematic and checks a pigeon-feeding achievement.
 * CatchEvents stops the live pigeon loop and routes both sprites' frame events to EventsDelegate.
 * EventsDelegate either starts a timed run of death sounds or plays the eating sound.
 */
using System.Collections;
using UnityEngine;

public class AzoteaCinematics : MonoBehaviour
{
    public tk2dAnimatedSprite mSprite, mSprite2;

    MultiplexedAnimation.Callback mvCallback;

    public void CatchEvents(MessageInfo.MessageParameters parameters)
    {
        // The caller's callback runs first, so the message flow goes on before the sounds and
        // delegates are set up.
        parameters.mCallback();
        
		SoundReference.Stop("Palomas vivas");
        mSprite.animationEventDelegate = EventsDelegate;
        mSprite2.animationEventDelegate = EventsDelegate;
    }

    public void EventsDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame,int nr)
    {
        if (frame.eventInfo == "muerteEmpieza")
        {
            StartCoroutine("SegundaMuerte");
            SoundReference.Play("PalomasMuerenA");
        }
        else if (frame.eventInfo == "comen")
            SoundReference.Play("Palomas comen");
    }

    /// <summary>
    /// Plays the death sound five times, at 0.38, 0.50, 1.00, 1.25 and 2.13 seconds after the
    /// "muerteEmpieza" frame.
    /// </summary>
    IEnumerator SegundaMuerte()
    {
        yield return new WaitForSeconds(0.38f);
        SoundReference.Play("Palomas mueren");
        yield return new WaitForSeconds(0.12f);
        SoundReference.Play("Palomas mueren");
        yield return new WaitForSeconds(0.50f);
        SoundReference.Play("Palomas mueren");
        yield return new WaitForSeconds(0.25f);
        SoundReference.Play("Palomas mueren");
        yield return new WaitForSeconds(0.88f);
        SoundReference.Play("Palomas mueren");
    }

    public void CheckFeededPidgeonsThreeTimes(MessageInfo.MessageParameters parameters) 
    {
        // Both variables must be set, and the callback runs in every case.
        if (GameData.IsSetVariable("CornUsedPidgeons_2") && GameData.IsSetVariable("PopCornUsedPidgeons_2")) 
        {
            SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_17_FEEDED_PIDGEONS_THREE_TIMES);
        }
        parameters.mCallback();
    }

}
