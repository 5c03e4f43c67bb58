/*
 * Plays the hammer-blow cutscene and manages the close-up camera around it. BreakHAL hides and
 * disables the player character, shows and plays mRandal, and keeps the caller's callback. Frame
 * events from that clip play the hammer sound and swap the idle sparks for mChispas. When the clip
 * completes, CompleteCallback restores the character and resumes the caller. SetCloseUpCamera
 * saves the 2D camera position before jumping to a fixed zoom and position, and RestoreCamera
 * eases back to it. RestoreCamera therefore depends on SetCloseUpCamera having run first.
 */
using UnityEngine;

public class BreakHAlChapter4 : MonoBehaviour
{
    public tk2dAnimatedSprite mRandal;
    public tk2dAnimatedSprite mChispas;
    public tk2dAnimatedSprite HALCanBeBrokenSparksAnimation;
    /// <summary>
    /// Continuation kept from BreakHAL until the clip finishes; CompleteCallback invokes it once
    /// and then clears it.
    /// </summary>
    private MultiplexedAnimation.Callback mCallback;  
    private MultiplexedAnimation.Callback mvCallback;
    public Vector3 mTargetPosition = new Vector3(1333.429f, 42.7854f, -10.0f);
    /// <summary>
    /// Written by SetCloseUpCamera and read by RestoreCamera; it stays Vector3.zero until the first
    /// close-up.
    /// </summary>
    private Vector3 mvLastPosition = Vector3.zero;
    
    public void BreakHAL(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        CharacterController2D.GetCharacter().SetStatus(false);
        mRandal.renderer.enabled = true;
        // Only the completion delegate is cleared later; the event delegate stays attached to
        // mRandal.
        mRandal.animationCompleteDelegate = CompleteCallback;
        mRandal.animationEventDelegate = EventsCallback;
        mRandal.Play();
    }

    private void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        // Other event names are ignored. "martillazoOtro" only repeats the sound, without touching
        // either spark animation.
        if (frame.eventInfo == "martillazo")
        {
            SoundReference.Play("Martillazo");
            mChispas.renderer.enabled = true;
            mChispas.Play();
            HALCanBeBrokenSparksAnimation.renderer.enabled = false;
            HALCanBeBrokenSparksAnimation.Stop();
        }
        else if (frame.eventInfo == "martillazoOtro")
        {
            SoundReference.Play("Martillazo");
        }

    }
    

    private void CompleteCallback(tk2dAnimatedSprite sprite, int id)
    {
        mChispas.renderer.enabled = false;
        mRandal.renderer.enabled = false;
        // The player character is restored before the continuation runs.
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        CharacterController2D.GetCharacter().SetStatus(true);
        mRandal.animationCompleteDelegate = null;
        mCallback();
        mCallback = null;
    }

    public void SetCloseUpCamera(MessageInfo.MessageParameters parameters)
    {
        mvLastPosition = Camera2D.sInstance.transform.position;
        Camera2D.sInstance.SwitchToCinematic();
        // The zoom is given a duration of 0, so SetCloseUpCamera can resume the caller
        // synchronously.
        CinematicCamera.sInstance.Zoom(179.8f, 0.0f);
        CinematicCamera.sInstance.SetPosition(mTargetPosition);
        parameters.mCallback();
    }

    public void RestoreCamera(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        // The caller is resumed through EndZoom, when the zoom easing ends. The move easing below
        // starts alongside it and has no callback of its own.
        CinematicCamera.sInstance.RestoreZoomEasing(1.0f, 0.10f, 0.8f, EndZoom);
        CinematicCamera.sInstance.MoveWithEasing(mvLastPosition, 1.0f, Vector2.zero, 0.10f, 0.8f);
    }

    public void EndZoom()
    {
        // The caller is resumed first. The variable and sound come next, and control returns to
        // Camera2D last.
        mvCallback();
        mvCallback = null;
        GameData.SetVariable("PlayDaisyBell");
        SoundReference.Play("DaisyBell");
        Camera2D.sInstance.SwitchToCamera2D();
    }

}
