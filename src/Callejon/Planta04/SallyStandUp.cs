/*
 * Replaces Sally's puppet renderers with a single cinematic sprite for a stand-up clip. It runs
 * the end callback when the clip finishes, and two seconds later switches back to the puppet.
 */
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
        SwitchRenderers(false);
        // Replaces any earlier complete delegate; it is cleared again on completion.
        mCinematicSprite.animationCompleteDelegate = AnimationCompleteDelegate;
        mCinematicSprite.Play(mAnimationName);
    }

    public void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        if (mvCallback != null)
        {
            mvCallback();
        }
        mCinematicSprite.animationCompleteDelegate = null;
        // The puppet returns 2 seconds after the callback has already run.
        StartCoroutine("Restore");
    }

    private IEnumerator Restore()
    {
        yield return new WaitForSeconds(2f);
        SwitchRenderers(true);
    }

    /// <summary>
    /// true shows every renderer under the root and hides the cinematic sprite; false does the
    /// reverse.
    /// </summary>
    public void SwitchRenderers(bool puppet)
    {
        mSallyRenderersRoot.renderer.enabled = puppet;
        foreach (Renderer r in mSallyRenderersRoot.GetComponentsInChildren<Renderer>())
        {
            r.enabled = puppet;
        }
        mCinematicSprite.renderer.enabled = !puppet;
    }
}
