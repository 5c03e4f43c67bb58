using System.Collections;
using UnityEngine;

public class SallyStandUp : CustomCinematicAnimation
{
    public tk2dAnimatedSprite mCinematicSprite;

    public Transform mSallyRenderersRoot;

    public string mAnimationName = string.Empty;

    public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
    {
        base.Play(parameters, endCallback);
        this.SwitchRenderers(false);
        this.mCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.AnimationCompleteDelegate);
        this.mCinematicSprite.Play(this.mAnimationName);
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        if (this.mvCallback != null)
        {
            this.mvCallback();
        }
        this.mCinematicSprite.animationCompleteDelegate = null;
        base.StartCoroutine("Restore");
    }

    private IEnumerator Restore()
    {
        yield return new WaitForSeconds(2f);
        this.SwitchRenderers(true);
        yield break;
    }

    public void SwitchRenderers(bool puppet)
    {
        this.mSallyRenderersRoot.renderer.enabled = puppet;
        Renderer[] componentsInChildren = this.mSallyRenderersRoot.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].enabled = puppet;
        }
        this.mCinematicSprite.renderer.enabled = !puppet;
    }
}
