/*
 * Plays a jump clip in Randal's place: it hides his renderer, moves him to a fixed landing point
 * and updates his depth and scale. A landing sound plays on each frame event, and his renderer
 * returns when the clip completes, after which the sequencer callback is invoked.
 */
using UnityEngine;

public class CallejonMattSalto : MonoBehaviour
{
	public tk2dAnimatedSprite mSaltoSprite;
	private MultiplexedAnimation.Callback mvCallback;
	
	public void Saltar(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mSaltoSprite.renderer.enabled = true;
		CharacterController2D.GetCharacter().transform.position = new Vector3(-192, -133, 0);
		CharacterController2D.GetCharacter().UpdateZAndScale();
		mSaltoSprite.Play();
		mSaltoSprite.animationCompleteDelegate = CompletedAnimation;
		mSaltoSprite.animationEventDelegate = SaltoEvent;
	}

	/// <summary>
	/// Plays the sound on every frame event, whatever its eventInfo says.
	/// </summary>
	public void SaltoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		SoundReference.Play("TocarSuelo");
	}
	
	public void CompletedAnimation(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mSaltoSprite.renderer.enabled = false;
		mvCallback();
	}
}
