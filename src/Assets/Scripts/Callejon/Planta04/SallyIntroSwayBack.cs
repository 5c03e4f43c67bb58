/*
 * Plays one arm clip for Sally together with its keyframes, hides her body sprite when a frame
 * carries event float 1, and runs the inherited end callback once the clip completes. It follows
 * SallyIntroSway's opening step but has no looping sway.
 */
using UnityEngine;

public class SallyIntroSwayBack : CustomCinematicAnimation
{
    public string mAnimName = "GestoC";

    public string mArmsSpriteName = "brazos";

    public CinematicInterface.KeyframeData mKeyframeData;

    public tk2dSprite mBody;

    public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
    {
        // Stops any coroutines on this component before a replay.
        StopAllCoroutines();
        base.Play(parameters, endCallback);
        mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
        PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false, null);
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
    {
        if (frame.eventFloat == 1f)
        {
            // The body stays hidden; nothing here enables it again.
            mBody.renderer.enabled = false;
        }
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        // Skipped when no callback is set.
        if (mvCallback != null)
        {
            mvCallback();
        }
    }

    public override CinematicInterface.KeyframeData GetKeyframeData()
    {
        return mKeyframeData;
    }

    public override void SetKeyframeData(CinematicInterface.KeyframeData data)
    {
        mKeyframeData = data;
    }
}
