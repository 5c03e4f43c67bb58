/*
 * Plays a sprite animation with three sound effects at once and, when the clip completes, invokes
 * the callback given to PlayAnimationClass so the cinematic sequence continues.
 */
using UnityEngine;

public class BotellazoPrimerPlano : AnimationClass
{
	public tk2dAnimatedSprite mAnimation;
	public CharacterCinematicControl.Callback mpCallback;
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{		
		mpCallback = callback;
		mAnimation.Play ();
		SoundReference.Play ("BotellazoCabeza");
		SoundReference.Play ("BotellazoCristalesRotos");
		SoundReference.Play ("GemidoMurray");
		mAnimation.animationCompleteDelegate = BotellazoFinalizado; 
	}
	public void BotellazoFinalizado(tk2dAnimatedSprite sprite, int clipId)
	{
		mpCallback();
	}
}
