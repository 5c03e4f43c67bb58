/*
 * Plays a two-stage cinematic in which the creature steals a figure, each stage with its own
 * callback. PlayAnimationClass runs the first sprite, switches to the cinematic camera at a fixed
 * position, and invokes the supplied callback once when the clip ends. RobaFiguraB hides the
 * player character and plays the second sprite. When that clip ends, the character and the 2D
 * camera are restored and the message callback is invoked. The camera is switched back only at the
 * end of the second stage.
 */
using UnityEngine;

public class KoalaRobaFigurita : AnimationClass
{
    #region data members
    public tk2dAnimatedSprite mAnimatedSprite;
    public tk2dAnimatedSprite mAnimatedSpriteB;

    protected CharacterCinematicControl.Callback mpCallback;
    protected MessageInfo.MessageParameters mpParameters;
    #endregion

    #region methods
    public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
    {
        // This is stored for CompleteCallback. A null callback means the first stage ends without
        // notifying anyone.
        mpCallback = callback;
		
        mAnimatedSprite.animationCompleteDelegate = CompleteCallback;
        mAnimatedSprite.animationEventDelegate = EventsCallback;
        mAnimatedSprite.Play();

        Camera2D.sInstance.SwitchToCinematic();
        // The cinematic camera is placed at a fixed world position framing the first clip.
        CinematicCamera.sInstance.SetPosition(new Vector3(555.428f, 0.0f, -10.0f));
    }

    public void CompleteCallback(tk2dAnimatedSprite sprite, int id)
    {
        if (mpCallback != null)
        {
            mpCallback();
            // Cleared after the call, so a repeated completion event does not notify the caller
            // twice.
            mpCallback = null;
        }
    }

    public void EventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "koalaRoba")
        {
            SoundReference.Play("Koala roba");
        }
        else if (frame.eventInfo == "koalaAparece")
        {
            SoundReference.Play("KOALA APARECE");
        }
    }

    public void RobaFiguraB(MessageInfo.MessageParameters parameters)
    {
        // Kept until CompleteBCallback, which invokes its callback once the jump clip finishes.
        mpParameters = parameters;

        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mAnimatedSpriteB.renderer.enabled = true;
        mAnimatedSpriteB.animationCompleteDelegate = CompleteBCallback;
        mAnimatedSpriteB.Play();
        SoundReference.Play("Koala salta");
    }

    public void CompleteBCallback(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mAnimatedSpriteB.renderer.enabled = false;

        // Control goes back to the 2D camera only here, after the second clip, not at the end of
        // the first stage.
        Camera2D.sInstance.SwitchToCamera2D();
        Camera2D.sInstance.Stabilize();

        // Unhooking the delegate keeps a replay of this sprite from running the restore steps
        // again.
        mAnimatedSpriteB.animationCompleteDelegate = null;

        mpParameters.mCallback();
    }
    #endregion members
}
