/*
 * Plays two scripted moments for events, each started by a message that hands over the callback to
 * call when the moment is done. One hides the player character and plays a separate sprite
 * animation, with sounds on its frame events. It then restores the character and shows and enables
 * a zone. The other switches the character's puppet off, sets the original skin and times a sound
 * before switching the puppet back on. Both keep their callback in mvCallback, so only one can run
 * at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class CakeAnimations_5 : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalTiraTartaAnimatedSprite;

    public string mRandalTiraTartaAnimationName = string.Empty;

    public InteractiveZone mTartaEspachurrada;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalThrowsCakeToFloor(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        // Delegates are set before Play so that events from the first frames are caught.
        mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalTiraTartaAnimationEndCallback);
        mRandalTiraTartaAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalTiraTartaAnimationEventCallback);
        mRandalTiraTartaAnimatedSprite.renderer.enabled = true;
        mRandalTiraTartaAnimatedSprite.Play(mRandalTiraTartaAnimationName);
    }

    private void RandalTiraTartaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "tartaSuelo")
        {
            SoundReference.Play("Tarta suelo");
        }
        else if (frame.eventInfo.Equals("lanzarTarta"))
        {
            SoundReference.Play("lanzarTarta");
        }
    }

    private void RandalTiraTartaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mRandalTiraTartaAnimatedSprite.renderer.enabled = false;
        // Only the complete delegate is cleared here; the event delegate stays on the sprite.
        mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = null;
        mTartaEspachurrada.SetVisibility(true);
        mTartaEspachurrada.SetStatus(true);
        // Called last, after the character and the zone are back, so the event resumes on the
        // restored scene.
        mvCallback();
    }

    public void RunRandalQuitsHisMask(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        SkinSwitch component = CharacterController2D.GetCharacter().GetComponent<SkinSwitch>();
        if (component != null)
        {
            component.SetSkin("original", false);
        }
        StartCoroutine("WaitForRandalRemoveMask");
    }

    private IEnumerator WaitForRandalRemoveMask()
    {
        // The sound plays at 1 s; the puppet comes back and the callback runs at 3 s.
        yield return new WaitForSeconds(1f);
        SoundReference.Play("QuitarMascara");
        yield return new WaitForSeconds(2f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        mvCallback();
    }
}
