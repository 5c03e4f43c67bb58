using UnityEngine;

public class SallyIntroSwayBack : CustomCinematicAnimation
{
    public string mAnimName = "GestoC";

    public string mArmsSpriteName = "brazos";

    public CinematicInterface.KeyframeData mKeyframeData;

    public tk2dSprite mBody;

    public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
    {
        base.StopAllCoroutines();
        base.Play(parameters, endCallback);
        this.mBodyParts.mArmsControl.Play(this.mAnimName, new tk2dAnimatedSprite.AnimationEventDelegate(this.AnimationEventDelegate), new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AnimationCompleteDelegate));
        this.PlayKeyframes(this.mKeyframeData, this.mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>(), false, null);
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
        if (this.mvCallback != null)
        {
            this.mvCallback();
        }
    }

    public override CinematicInterface.KeyframeData GetKeyframeData()
    {
        return this.mKeyframeData;
    }

    public override void SetKeyframeData(CinematicInterface.KeyframeData data)
    {
        this.mKeyframeData = data;
    }
}
