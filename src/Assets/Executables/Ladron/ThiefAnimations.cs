/*
 * Runs two moves in parallel and completes the message only when both are done. The thief sprite
 * slides to mDestination while shrinking toward mTargetScale, and the player character walks to a
 * fixed point. Each finisher sets its own flag and calls mvCallback only if the other flag is
 * already set.
 */
using System.Collections;
using UnityEngine;

public class ThiefAnimations : MonoBehaviour
{
    // destination and start variables for run animation
    public InteractiveZone mLadronNPC;
    public InteractiveZone mLadronLadoPuertaNPC;
    public tk2dAnimatedSprite mSprite;
    public Vector3 mDestination = new Vector3(-107.6489f, 114.0422f, 826.7772f);
    public float mTargetScale = 0.2811f;
    private MultiplexedAnimation.Callback mvCallback;
    private bool mRandalReach;
    private bool mThiefReach;

    // PreparacionMel - Conversation 1 - Montaje Mensajes - Phrase 2
    public void RunPrepareThiefToEnterComplex(MessageInfo.MessageParameters parameters)
    {

        mvCallback = parameters.mCallback;
        // disabling local thief
        mLadronNPC.SetStatus(false);
        mLadronNPC.SetVisibility(false);

        // activating thief
        mSprite.renderer.enabled = true;
        mSprite.Play();

        // Make Mel move rear before running
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        CharacterController2D.GetCharacter().ForceDestination(new Vector3(3.863098f, -28.9f, 0f), false, false,
                                                              this.RandalReachesTarget);

        StartCoroutine("Move");
    }

    private IEnumerator Move()
    {
        ObjectMovement om = new ObjectMovement(this.mSprite.transform, this.mDestination, 100.0f, 10.0f, false);

        float startScale = this.mSprite.transform.localScale.x;

        float scaleDifference = this.mTargetScale - this.mSprite.transform.localScale.x;
        Vector3 startPosition = this.mSprite.transform.position;
        // This is the inverse of the squared 2D start-to-destination distance, so later steps
        // multiply instead of dividing.
        float divisor = 1.0f / Helpers.Vector2SqrDistance(this.mSprite.transform.position, this.mDestination);

        while (om.Update())
        {
            // This is a ratio of squared distances, so the scale change grows quadratically.
            // Halfway, with a start scale of 1, gives 1 + 0.25·(0.2811 − 1) ≈ 0.820.
            float progress = Helpers.Vector2SqrDistance(startPosition, this.mSprite.transform.position) * divisor;
            progress = progress * scaleDifference + startScale;
            this.mSprite.transform.localScale = new Vector3(progress, progress, 1.0f);

            yield return null;
        }
        mSprite.renderer.enabled = false;
        mLadronLadoPuertaNPC.SetStatus(true);
        mLadronLadoPuertaNPC.SetVisibility(true);

        mThiefReach = true;

        GameData.SetVariable("LadronPreparado_6");

        // If the character has not arrived yet, RandalReachesTarget makes the call instead.
        if (this.mRandalReach)
        {
            this.mvCallback();
        }
    }

    public void RandalReachesTarget(bool cancelled)
    {
        // Set even when the walk was cancelled, so a cancelled walk still counts as arrived.
        this.mRandalReach = true;

        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true);
        if (this.mThiefReach && this.mvCallback != null)
        {
            this.mvCallback();
        }
    }
}
