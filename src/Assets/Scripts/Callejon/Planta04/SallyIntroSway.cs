/*
 * Plays Sally's opening arm clip with its body keyframes. When mLoopSway is set, it keeps her
 * swaying by alternating a forward and a reversed clip after random pauses. Play starts the clip
 * with the full keyframes and builds a trimmed copy of the keyframes that every later sway reuses.
 * AnimationCompleteDelegate is wired to every clip, so each completion both schedules the next
 * sway through CycleDelayCoroutine and fires the inherited end callback. mForward is the only
 * state carried from one cycle to the next.
 */
using System;
using System.Collections;
using UnityEngine;

public class SallyIntroSway : CustomCinematicAnimation
{
    public string mAnimName = "Beber";

    public string mArmsSpriteName = "brazos";

    public CinematicInterface.KeyframeData mKeyframeData;

    public tk2dSprite mBody;

    public bool mLoopSway;

    private CinematicInterface.KeyframeData mvShortKeyframeData;

    /// <summary>
    /// Flipped at the start of each sway, so the first sway after the opening clip plays reversed.
    /// </summary>
    private bool mForward = true;

    public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
    {
        // Cancels a sway still waiting from an earlier run, so an old loop does not keep going
        // alongside the new one.
        StopAllCoroutines();
        base.Play(parameters, endCallback);
        mBodyParts.mArmsControl.Play(mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
        PlayKeyframes(mKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false, null);
        // Built after the opening clip starts; the trimmed data is first read only once that clip
        // completes.
        ShortenKeyframeData();
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
    {
        // A frame whose event float is 1 hides the body sprite; nothing in this class shows it
        // again.
        if (frame.eventFloat == 1f)
        {
            mBody.renderer.enabled = false;
        }
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        if (mLoopSway)
        {
            StartCoroutine("CycleDelayCoroutine");
        }
        // This runs on every completion, including each sway, so with looping on the callback
        // fires once per cycle.
        if (mvCallback != null)
        {
            mvCallback();
        }
    }

    private IEnumerator CycleDelayCoroutine()
    {
        // Random pause of 0.4 to 2 seconds between sways.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 2f));
        mForward = !mForward;
        string animationName = "GestoC2";
        bool reversed = false;
        // Example: mForward is true after the opening clip and becomes false, so this plays
        // "GestoC2Inv" with reversed keyframes; the next cycle plays "GestoC2" forward.
        if (!mForward)
        {
            animationName += "Inv";
            reversed = true;
        }

        mBodyParts.mArmsControl.Play(animationName, new tk2dAnimatedSprite.AnimationEventDelegate(AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(AnimationCompleteDelegate));
        PlayKeyframes(mvShortKeyframeData, mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), reversed, null);
    }

    public override CinematicInterface.KeyframeData GetKeyframeData()
    {
        return mKeyframeData;
    }

    public override void SetKeyframeData(CinematicInterface.KeyframeData data)
    {
        mKeyframeData = data;
    }

    /// <summary>
    /// Copies each of the four keyframe tracks without its first two entries; e.g. a five-entry
    /// rotation track yields three entries, taken from source indices 2 to 4. Every track must have
    /// at least two entries. Other members of the new KeyframeData are not copied.
    /// </summary>
    private void ShortenKeyframeData()
    {
        mvShortKeyframeData = new CinematicInterface.KeyframeData();
        mvShortKeyframeData.bodyRotationKeyframes = new float[mKeyframeData.bodyRotationKeyframes.Length - 2];
        int source = 2;
        int target = 0;
        while (source < mKeyframeData.bodyRotationKeyframes.Length)
        {
            mvShortKeyframeData.bodyRotationKeyframes[target] = mKeyframeData.bodyRotationKeyframes[source];
            source++;
            target++;
        }
        mvShortKeyframeData.eyelidsKeyframes = new Vector2[mKeyframeData.eyelidsKeyframes.Length - 2];
        source = 2;
        target = 0;
        while (source < mKeyframeData.eyelidsKeyframes.Length)
        {
            mvShortKeyframeData.eyelidsKeyframes[target] = mKeyframeData.eyelidsKeyframes[source];
            source++;
            target++;
        }
        mvShortKeyframeData.headPositionKeyframes = new Vector2[mKeyframeData.headPositionKeyframes.Length - 2];
        source = 2;
        target = 0;
        while (source < mKeyframeData.headPositionKeyframes.Length)
        {
            mvShortKeyframeData.headPositionKeyframes[target] = mKeyframeData.headPositionKeyframes[source];
            source++;
            target++;
        }
        mvShortKeyframeData.headRotationKeyframes = new float[mKeyframeData.headRotationKeyframes.Length - 2];
        source = 2;
        target = 0;
        while (source < mKeyframeData.headRotationKeyframes.Length)
        {
            mvShortKeyframeData.headRotationKeyframes[target] = mKeyframeData.headRotationKeyframes[source];
            source++;
            target++;
        }
    }
}
