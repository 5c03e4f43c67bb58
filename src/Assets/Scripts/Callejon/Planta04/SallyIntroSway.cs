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

    private bool mForward = true;

    public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
    {
        base.StopAllCoroutines();
        base.Play(parameters, endCallback);
        this.mBodyParts.mArmsControl.Play(this.mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(this.AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AnimationCompleteDelegate));
        this.PlayKeyframes(this.mKeyframeData, this.mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false, null);
        this.ShortenKeyframeData();
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
    {
        if (frame.eventFloat == 1f)
        {
            this.mBody.renderer.enabled = false;
        }
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        if (this.mLoopSway)
        {
            base.StartCoroutine("CycleDelayCoroutine");
        }
        if (this.mvCallback != null)
        {
            this.mvCallback();
        }
    }

    private IEnumerator CycleDelayCoroutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 2f));
        this.mForward = !this.mForward;
        string animationName = "GestoC2";
        bool reversed = false;
        if (!this.mForward)
        {
            animationName += "Inv";
            reversed = true;
        }

        this.mBodyParts.mArmsControl.Play(animationName, new tk2dAnimatedSprite.AnimationEventDelegate(this.AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AnimationCompleteDelegate));
        this.PlayKeyframes(this.mvShortKeyframeData, this.mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), reversed, null);
        yield break;
    }

    public override CinematicInterface.KeyframeData GetKeyframeData()
    {
        return this.mKeyframeData;
    }

    public override void SetKeyframeData(CinematicInterface.KeyframeData data)
    {
        this.mKeyframeData = data;
    }

    private void ShortenKeyframeData()
    {
        this.mvShortKeyframeData = new CinematicInterface.KeyframeData();
        this.mvShortKeyframeData.bodyRotationKeyframes = new float[this.mKeyframeData.bodyRotationKeyframes.Length - 2];
        int num = 2;
        int num2 = 0;
        while (num < this.mKeyframeData.bodyRotationKeyframes.Length)
        {
            this.mvShortKeyframeData.bodyRotationKeyframes[num2] = this.mKeyframeData.bodyRotationKeyframes[num];
            num++;
            num2++;
        }
        this.mvShortKeyframeData.eyelidsKeyframes = new Vector2[this.mKeyframeData.eyelidsKeyframes.Length - 2];
        int num3 = 2;
        int num4 = 0;
        while (num3 < this.mKeyframeData.eyelidsKeyframes.Length)
        {
            this.mvShortKeyframeData.eyelidsKeyframes[num4] = this.mKeyframeData.eyelidsKeyframes[num3];
            num3++;
            num4++;
        }
        this.mvShortKeyframeData.headPositionKeyframes = new Vector2[this.mKeyframeData.headPositionKeyframes.Length - 2];
        int num5 = 2;
        int num6 = 0;
        while (num5 < this.mKeyframeData.headPositionKeyframes.Length)
        {
            this.mvShortKeyframeData.headPositionKeyframes[num6] = this.mKeyframeData.headPositionKeyframes[num5];
            num5++;
            num6++;
        }
        this.mvShortKeyframeData.headRotationKeyframes = new float[this.mKeyframeData.headRotationKeyframes.Length - 2];
        int num7 = 2;
        int num8 = 0;
        while (num7 < this.mKeyframeData.headRotationKeyframes.Length)
        {
            this.mvShortKeyframeData.headRotationKeyframes[num8] = this.mKeyframeData.headRotationKeyframes[num7];
            num7++;
            num8++;
        }
    }
}
