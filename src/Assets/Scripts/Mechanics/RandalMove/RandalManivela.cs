using UnityEngine;

public class RandalManivela : MonoBehaviour
{
    public tk2dAnimatedSprite mRandalManivelaAnimationSprite;
    public string mRandalManivelaAnimationName = string.Empty;

    private MultiplexedAnimation.Callback mvCallback;

    public void RunRandalManivelaReloj(MessageInfo.MessageParameters parameters)
    { 
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        mRandalManivelaAnimationSprite.animationEventDelegate = RandalManivelaRelojAnimationEventCallback;
        mRandalManivelaAnimationSprite.animationCompleteDelegate = RandalManivelaRelojAnimationEndCallback;
        mRandalManivelaAnimationSprite.renderer.enabled = true;
        mRandalManivelaAnimationSprite.Play(mRandalManivelaAnimationName);
    }

    public void RandalManivelaRelojAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo.Equals("empiezaGiro"))
        {
            SoundReference.Play("girar tuerca");  
        }
        else if (frame.eventInfo.Equals("finGiro"))
        {
            SoundReference.Stop("girar tuerca");
        }
    }

    /// <summary>
    /// Detaches the complete delegate and hides the sprite before restoring the character, then
    /// hands control back.
    /// </summary>
    void RandalManivelaRelojAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        mRandalManivelaAnimationSprite.animationCompleteDelegate = null;
        mRandalManivelaAnimationSprite.renderer.enabled = false;
        CharacterController2D.GetCharacter().SetRendererStatus(true);
        mvCallback();
    }
}
