/*
 * Plays a one-off cutscene in which the glove zone and the player are hidden while the animated
 * sprite plays. A sound fires on the sprite's tagged frame. When the clip completes, the player is
 * restored and the callback taken from the message parameters is invoked.
 */
using UnityEngine;

public class CinematicAnimations_5 : MonoBehaviour {
	
	//Animación cuando Randal coge el guante en la casa del casting
	public tk2dAnimatedSprite mRandalCatchesGloveAnimatedSprite;
	public InteractiveZone mGlove;
	
	MultiplexedAnimation.Callback mvCallback;
	
	public string mRandalCatchesGloveAnimationName = string.Empty;

	public void RunRandalCatchesGlove(MessageInfo.MessageParameters parameters)
	{
		// The callback is stored because it runs only later, from the completion handler, not when
		// this method returns.
		mvCallback = parameters.mCallback;
		
		mGlove.SetStatus(false);
		mGlove.SetVisibility(false);
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalCatchesGloveAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalCatchesGloveAnimationEndCallback);
		mRandalCatchesGloveAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(Events);
		mRandalCatchesGloveAnimatedSprite.renderer.enabled = true;
		mRandalCatchesGloveAnimatedSprite.Play(mRandalCatchesGloveAnimationName);
	}
	
	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "sonidoGuante")
		{
			SoundReference.Play("Guante");
		}
	}
	
	void RandalCatchesGloveAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the delegate keeps a later completion of this sprite from restoring the player
		// and firing the callback a second time.
		mRandalCatchesGloveAnimatedSprite.animationCompleteDelegate = null;
		mRandalCatchesGloveAnimatedSprite.renderer.enabled = false;
		
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		
		// Control goes back to the caller only once the sprite is hidden and the player is visible
		// and active again.
		mvCallback();
	}
}
