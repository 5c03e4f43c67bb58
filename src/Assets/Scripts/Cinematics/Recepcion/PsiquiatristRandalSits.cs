/*
 * Seats Randal in the psychiatrist's chair. It hides and locks the player character, plays the
 * sitting clip, and on completion enables the seated Randal zone and ends the message.
 */
using UnityEngine;

public class PsiquiatristRandalSits : MonoBehaviour
{
    public tk2dAnimatedSprite RandalSienta;

    private MultiplexedAnimation.Callback mCallback;

    public void RunRandalSit(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetSwitchLock(true);
        // With no sitting sprite assigned, the character stays hidden and the stored callback is
        // not called here.
        if (RandalSienta != null)
        {
            RandalSienta.renderer.enabled = true;
            RandalSienta.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteDelegateRandalSienta);
            RandalSienta.Play("PsiquiatraSentarse");
            SoundReference.Play("SENTARSE EN SILLON");
        }
    }

    public void CompleteDelegateRandalSienta(tk2dAnimatedSprite sprite, int id)
    {
        // The seated zone becomes active and visible only after the clip ends.
        IZonesManager.SetZoneStatus("Randal_Psiquiatra3", true);
        IZonesManager.SetZoneVisibility("Randal_Psiquiatra3", true);
        mCallback();
    }
}
