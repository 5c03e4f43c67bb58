/*
 * Plays a garland pickup clip in place of the hidden player character. A frame event swaps the
 * garland zones for the patched version and plays a sound. When the clip ends, the handlers are
 * cleared, the player is restored and the stored callback is invoked.
 */
using UnityEngine;

public class RecogerGuirnaldasAnimation:MonoBehaviour {

	public tk2dAnimatedSprite mRandalRecogerGuirnaldas;
	public string mRandalRecogerGuirnaldasAnimationName = string.Empty;
	public InteractiveZone mGuirnaldas;
	public InteractiveZone mGuirnaldasB;
	public InteractiveZone mGuirnaldasParche;

	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunPickupGarlands( MessageInfo.MessageParameters parameters ) {
		mvCallback = parameters.mCallback;

        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        mRandalRecogerGuirnaldas.animationCompleteDelegate = PickupGarlandsAnimationEndCallback;
        mRandalRecogerGuirnaldas.animationEventDelegate = PickupGarlandsAnimationEventCallback;

		mRandalRecogerGuirnaldas.renderer.enabled = true;
        mRandalRecogerGuirnaldas.Play(mRandalRecogerGuirnaldasAnimationName);
	}

	public void PickupGarlandsAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Only frames tagged "recogerGuirnaldas" change the scene; other events are ignored.
		if(frame.eventInfo.Equals("recogerGuirnaldas"))
		{
			// The main zone is disabled and hidden, B is only disabled, and the patch zone is
			// enabled and shown.
			mGuirnaldas.SetStatus(false);
			mGuirnaldas.SetVisibility(false);
			mGuirnaldasB.SetStatus(false);
			mGuirnaldasParche.SetStatus(true);
            mGuirnaldasParche.SetVisibility(true);
            
			SoundReference.Play("Coger", null);
		}
	}

    public void PickupGarlandsAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // Clears both handlers so later playbacks of this sprite do not repeat the swap or the
        // callback.
        mRandalRecogerGuirnaldas.animationCompleteDelegate = null;
        mRandalRecogerGuirnaldas.animationEventDelegate = null;
		mRandalRecogerGuirnaldas.renderer.enabled = false;

        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);

        mvCallback();
    }
}
