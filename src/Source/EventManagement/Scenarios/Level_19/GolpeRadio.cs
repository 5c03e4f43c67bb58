/*
 * Plays a two-part glass-breaking scene and then a spoken line before handing control back.
 * RunRadioGolpe hides and stops the player character and starts two sprite clips at once. When the
 * mCristales clip ends, the radio pickable and the floor shard appear. When the mSprite clip ends,
 * the character is restored and PhraseStart shows phrase mDialogID. PhraseCallback releases input,
 * cursor and inventory, then calls the callback that was stored when the scene started.
 */
using UnityEngine;
using System.Collections;

public class GolpeRadio : MonoBehaviour
{
    #region variables
    public tk2dAnimatedSprite mSprite;
    public Pickable mRadioObj;
    public tk2dAnimatedSprite mCristales;
    public InteractiveZone mCristalRotoVentana;
    public tk2dSprite mCristalRotoVentanaSuelo;
    public int mDialogID = 1141422;
    private MultiplexedAnimation.Callback mvCallback;
    #endregion

    #region methods
    /// <summary>
    /// Everything the scene reveals starts hidden, so nothing shows before RunRadioGolpe runs.
    /// </summary>
    void Awake () 
    {    
        mSprite.renderer.enabled = false;
        mCristales.renderer.enabled = false;
        mCristalRotoVentanaSuelo.renderer.enabled = false;
    }

    public void RunRadioGolpe(MessageInfo.MessageParameters parameters)
    {
        // This callback is kept so PhraseCallback can resume the caller's sequence, possibly many
        // frames later.
        mvCallback = parameters.mCallback;
        mSprite.renderer.enabled = true;
        mCristales.renderer.enabled = true;
        mCristalRotoVentana.SetVisibility(true);

		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().CancelPath();
		
        // Both clips start on the same frame and end on their own, so neither completion handler
        // may assume the other has already run.
        mCristales.animationCompleteDelegate = CristalesAnimationEndCallback;
		mCristales.animationEventDelegate = CristalesAnimationEventCallback;
        mSprite.animationCompleteDelegate = Callback;

        mCristales.Play();
        mSprite.Play();
        SoundReference.Play("cristales");
    }
	
	public void CristalesAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        // Only the frame tagged "golpeRadio" plays a sound, which keeps the impact in sync with
        // the art.
        if (frame.eventInfo.Equals("golpeRadio"))
		{
			SoundReference.Play("golpe radio");
		}
    }
	
	public void CristalesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Unhooking both delegates means a later Play on this sprite cannot run the reveal a
        // second time.
        mCristales.animationCompleteDelegate = null;
		mCristales.animationEventDelegate = null;
        mCristales.renderer.enabled = false;
        mRadioObj.SetStatus(true);
        mRadioObj.SetVisibility(true);
        mCristalRotoVentanaSuelo.renderer.enabled = true;
    }
    #endregion

    public void Callback(tk2dAnimatedSprite sprite, int id)
    {
        mSprite.animationCompleteDelegate = null;
        mSprite.renderer.enabled = false;
        CharacterController2D.GetCharacter().SetStatus (true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);		
		// The closing phrase only starts once the main sprite has finished and the character is
		// visible again.
		StartCoroutine("PhraseStart");
    }
	
	private IEnumerator PhraseStart()
	{        
		// Waits one frame after the character is re-enabled before talk mode is set, then 0.1 s
		// more before the phrase appears.
		yield return null;
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL);
        yield return new WaitForSeconds(0.1f);
        AudioSource audioSourcePhrase = null;
        DialogAction.ShowPhrase(mDialogID, true, true, ref audioSourcePhrase, PhraseCallback, true, false);
	}	
	
	public void PhraseCallback()
	{
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.NORMAL);
		// Input, cursor and inventory are unlocked before mvCallback, so the next step in the
		// sequence starts with control restored.
		InputManager.FreeLock();
		Cursor.SetInstanceLockedStatus(true, false);
		Inventory.SetInstanceLockedStatus(true, false);
		mvCallback();
	}
}
