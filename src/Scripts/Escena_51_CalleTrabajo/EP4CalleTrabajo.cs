/*
 * Runs three message-driven cutscenes: the player character hitting the ball machine, showing a
 * badge and putting it away. In the hit sequence, the "bolaSaltar" frame starts the ball
 * animation. AnimationComplete counts both clips' completions and calls back after the second.
 * Showing the badge leaves the player hidden and the badge sprite visible; putting it away plays
 * the reverse clip, then hides the badge and shows the player again.
 */
using UnityEngine;

public class EP4CalleTrabajo : MonoBehaviour {

	public string mBolaID = "BolaMaquina_4";
	public tk2dAnimatedSprite mRandalSprite;
	public tk2dAnimatedSprite mBolaSprite;
	public tk2dAnimatedSprite mRandalPlaca;
	public string mRandalPlacaAnim = string.Empty;
	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Number of completed clips in the hit sequence; the callback fires when it reaches 2.
	/// </summary>
	private int mvFinishedAnimations;
	
	public void RandalGolpeaMaquinaDeBolas(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalSprite.renderer.enabled = true;
		mRandalSprite.Play();
		mRandalSprite.animationEventDelegate = RandalEvents;
		mRandalSprite.animationCompleteDelegate = AnimationComplete;
	}
	
	public void RandalEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if(frame.eventInfo == "bolaSaltar") {
			SoundReference.Play ("Patada");
			mBolaSprite.renderer.enabled = true;
			mBolaSprite.Play();
			// The ball uses the same handlers, so its own "bolaGolpe" frame plays the falling
			// sound and its end is counted too.
			mBolaSprite.animationCompleteDelegate = AnimationComplete; 
			mBolaSprite.animationEventDelegate = RandalEvents;
		} else if(frame.eventInfo == "bolaGolpe") {
			SoundReference.Play ("Bola cae"); 
		}
	}

	public void AnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		mvFinishedAnimations ++;
		// The sprite reference tells the player clip from the ball clip.
		if(sprite == mRandalSprite)
		{

			mRandalSprite.renderer.enabled = false;
			mRandalSprite.animationEventDelegate = null;
			mRandalSprite.animationCompleteDelegate = null;
			CharacterController2D.GetCharacter().SetVisiblity(true);
			// The player reappears at a fixed spot facing front-left.
			CharacterController2D.GetCharacter().SetPosition(new Vector3(94.79445f, -170.88f, 0f));
			CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
			CharacterController2D.GetCharacter().SetStatus(true);
		}
		else
		{
			mBolaSprite.animationCompleteDelegate = null;
			mBolaSprite.renderer.enabled = false;
			// When the ball clip ends, the sprite is replaced by the interactive zone mBolaID.
			IZonesManager.SetZoneStatus(mBolaID,true);
			IZonesManager.SetZoneVisibility(mBolaID,true);
		}
		// Fires only when the count is exactly 2, i.e. after both the player and ball clips,
		// whichever ends last.
		if(mvFinishedAnimations == 2)
		{
			mvCallback();
			mvCallback = null;
		}
	}

	public void RandalEnsenyaPlacaLadron(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalPlaca.renderer.enabled = true;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		mRandalPlaca.Play(mRandalPlacaAnim);
		mRandalPlaca.animationCompleteDelegate = PlacaAnimationComplete;
	}

	/// <summary>
	/// Leaves the badge sprite visible and the player hidden, so RandalGuardaPlaca continues from
	/// this state.
	/// </summary>
	public void PlacaAnimationComplete(tk2dAnimatedSprite sprite, int id)
	{
		mvCallback();
		mvCallback = null;
	}

	public void RandalGuardaPlaca(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalPlaca.renderer.enabled = true;
		CharacterController2D.GetCharacter().SetVisiblity(false);
		// The reverse clip name is mRandalPlacaAnim plus "Inv".
		mRandalPlaca.Play(mRandalPlacaAnim+"Inv");
		mRandalPlaca.animationCompleteDelegate = PlacaAnimationInvComplete;
	}
	
	public void PlacaAnimationInvComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandalPlaca.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
		mvCallback = null;
	}

}
