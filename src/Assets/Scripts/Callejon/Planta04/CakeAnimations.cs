using System;
using System.Collections;
using UnityEngine;

public class CakeAnimations_5 : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalTiraTartaAnimatedSprite;

    public string mRandalTiraTartaAnimationName = string.Empty;

    public InteractiveZone mTartaEspachurrada;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalThrowsCakeToFloor(MessageInfo.MessageParameters parameters)
    {
        this.mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        this.mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RandalTiraTartaAnimationEndCallback);
        this.mRandalTiraTartaAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.RandalTiraTartaAnimationEventCallback);
        this.mRandalTiraTartaAnimatedSprite.renderer.enabled = true;
        this.mRandalTiraTartaAnimatedSprite.Play(this.mRandalTiraTartaAnimationName);
    }

    private void RandalTiraTartaAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "tartaSuelo")
        {
            SoundReference.Play("Tarta suelo", null);
        }
        else if (frame.eventInfo.Equals("lanzarTarta"))
        {
            SoundReference.Play("lanzarTarta", null);
        }
    }

    private void RandalTiraTartaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        this.mRandalTiraTartaAnimatedSprite.renderer.enabled = false;
        this.mRandalTiraTartaAnimatedSprite.animationCompleteDelegate = null;
        this.mTartaEspachurrada.SetVisibility(true);
        this.mTartaEspachurrada.SetStatus(true);
        this.mvCallback();
    }

    public void RunRandalQuitsHisMask(MessageInfo.MessageParameters parameters)
    {
        this.mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        SkinSwitch component = CharacterController2D.GetCharacter().GetComponent<SkinSwitch>();
        if (component != null)
        {
            component.SetSkin("original", false);
        }
        base.StartCoroutine("WaitForRandalRemoveMask");
    }

    private IEnumerator WaitForRandalRemoveMask()
    {
        yield return new WaitForSeconds(1f);
        SoundReference.Play("QuitarMascara", null);
        yield return new WaitForSeconds(2f);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        this.mvCallback();
        yield break;
    }
}
