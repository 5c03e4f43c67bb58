/*
 * Stages a bar conversation between two characters. RunRandalSeSientaAnimation hides the player,
 * plays a sit-down clip and then turns on the seated interactive zone. AvanzarBorrachos fades the
 * screen, swaps props and characters while it is dark, and fades back in. mvExecution counts these
 * fades, so the first call only shows beers and every later call also replaces both NPCs with
 * cinematic versions. Both actions report back through the callback held in mvCallback.
 */
using UnityEngine;
using System.Collections;

public class RandalSentadoCharlaSally_4:MonoBehaviour
{
    public string mAnimationClipName = string.Empty;
    public tk2dAnimatedSprite mRandalSeSientaAnimation;
    public InteractiveZone mRandalSentadoBar;
    public tk2dSprite mBirras1;
    public tk2dSprite mBirras2;
    public tk2dSprite mBirraRandal;
    public CharacterCinematicInterface mRandal;
    public NPC mRandalNPC;
    public CharacterCinematicInterface mSally;
    public NPC mSallyNPC;

    private MultiplexedAnimation.Callback mvCallback;
    private int mvExecution;

    public void RunRandalSeSientaAnimation(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // The stored callback only fires from CompleteDelegateRandalSienta, after the clip has
        // played.
        if (!string.IsNullOrEmpty(mAnimationClipName) && mRandalSeSientaAnimation != null && mRandalSentadoBar != null)
        {
            CharacterController2D.GetCharacter().SetRendererStatus(false);
            CharacterController2D.GetCharacter().SetStatus(false);
            CharacterController2D.GetCharacter().SetSwitchLock(true);
            mRandalSeSientaAnimation.renderer.enabled = true;
            mRandalSeSientaAnimation.animationCompleteDelegate = CompleteDelegateRandalSienta;
            mRandalSeSientaAnimation.Play(mAnimationClipName);
        }
    } 
    public void CompleteDelegateRandalSienta(tk2dAnimatedSprite sprite, int id)
    {
        mRandalSeSientaAnimation.renderer.enabled = false;
        mRandalSentadoBar.SetVisibility(true);
        mRandalSentadoBar.SetStatus(true);
        // Keeps the seated NPC's gaze on Sally's eye transform.
        mRandalNPC.FixedTarget(mSallyNPC.mEyeTransform, true);
        mvCallback();
    }

    public void AvanzarBorrachos(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        
        StartCoroutine("BorrachosCoroutine");
    } 
    private IEnumerator BorrachosCoroutine()
    {
        // The 0.5 s wait matches the fade length, so the swaps below happen while the screen is
        // dark; each run lasts about 2 s in total.
        SecondaryCamera.sInstance.FadeOut(0.5f, null);
        yield return new WaitForSeconds(0.5f);

        // The first run takes this branch, and every later run takes the else branch.
        if(mvExecution == 0)
        {
            mBirraRandal.renderer.enabled = true;
            mBirras1.renderer.enabled = true;
        }
        else
        {
            mBirras1.renderer.enabled = false;
            mBirras2.renderer.enabled = true;

            // The NPC versions are hidden and disabled, and the cinematic characters are activated
            // in their place with their pupils fixed on each other.
            mRandalNPC.SetVisibility(false);
            mRandalNPC.SetStatus(false);
            mRandal.gameObject.SetActive(true);
            mRandal.mBodyParts.mHeadController.StartSway(-13.5f, -9f, 5f, false);
            mRandal.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
            mRandal.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
            mRandal.mBodyParts.mPupilControl.FixedTarget(true,mSally.mEyeTransform);

            mSallyNPC.SetVisibility(false);
            mSallyNPC.SetStatus(false);

            mSally.gameObject.SetActive(true);
            mSally.mBodyParts.mHeadController.StartSway(-4f,4f,4f,false);
            mSally.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
            mSally.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
            mSally.mBodyParts.mPupilControl.FixedTarget(true,mRandal.mEyeTransform);
        }

        yield return new WaitForSeconds(1f);
        SecondaryCamera.sInstance.FadeIn(0.5f, null);
        yield return new WaitForSeconds(0.5f);

        // The counter is raised before the callback, so a call made from within the callback
        // already takes the later branch.
        mvExecution ++;
        mvCallback();
    }
}
