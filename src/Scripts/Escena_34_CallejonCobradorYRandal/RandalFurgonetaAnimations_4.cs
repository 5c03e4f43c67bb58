/*
 * Runs three scripted cutscenes on the van: melting its lock, placing a magnet and opening the
 * door. Each Run method stores the caller's callback, wires the tk2d completion and frame-event
 * delegates, hides and disables the player character, and plays a sprite animation that stands in
 * for it. Frame events swap interactive zones from one state to the next, such as the intact lock
 * to the melted lock. Each end handler restores the player and calls the stored callback. All
 * three sequences share mvCallback, so starting one before another finishes replaces the earlier
 * callback.
 */
using UnityEngine;

public class RandalFurgonetaAnimations_4 : MonoBehaviour
{
	public tk2dAnimatedSprite mAnimationRandalFundePuerta;
	public tk2dAnimatedSprite mAnimationChispas;
	public tk2dSprite mLaser;
	public InteractiveZone mCerraduraFurgoneta;
	public InteractiveZone mCerraduraFurgonetaFundida;
	public tk2dAnimatedSprite mAnimationRandalPoneIman;
	public InteractiveZone mIman;
	public tk2dAnimatedSprite mAnimationRandalAbrePuerta;
	public InteractiveZone mPuertaEntreabierta;
	public InteractiveZone mImanCoger;
	public InteractiveZone mCerraduraFurgonetaFundidaPuertaAbierta;
	public InteractiveZone mPuertaCerrada;
	public InteractiveZone mPuertaCerradaFundida;
	public InteractiveZone mEsponja;
	public InteractiveZone mCajaHerramientas;
	public InteractiveZone mTiradorFurgoneta;
	public string mRandalFundePuertaAnimationName = string.Empty;
	public string mChispasAnimationName = string.Empty;
	public string mRandalPoneImanAnimationName = string.Empty;
	public string mRandalAbrePuertaAnimationName = string.Empty;
	public Vector3 mNewRandalPositionAfterOpenningDoor;
	/// <summary>
	/// Callback from the most recent Run call, invoked by the matching end-animation handler to
	/// hand control back to the message that started the sequence.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunRandalMeltsKeyLock(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The sequence starts only when every listed reference and clip name is set; otherwise the
		// method returns with nothing played.
		if (mAnimationRandalFundePuerta != null && mAnimationChispas != null && !string.IsNullOrEmpty(mRandalFundePuertaAnimationName) && !string.IsNullOrEmpty(mChispasAnimationName) && mCerraduraFurgoneta != null && mCerraduraFurgonetaFundida != null)
		{
			// Delegates are set before Play so that the first frame event and the completion reach
			// this class's handlers.
			mAnimationRandalFundePuerta.animationCompleteDelegate = RandalMeltsEndAnimationCallback;
			mAnimationRandalFundePuerta.animationEventDelegate = RandalMeltsKeyFrameEventCallback;
			mAnimationChispas.animationCompleteDelegate = ChispasEndAnimationCallback;
			mAnimationChispas.animationEventDelegate = ChispasKeyFrameEventCallback;
			// The player character is disabled and hidden while the cutscene sprite replaces it;
			// RandalMeltsEndAnimationCallback turns both back on.
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			mAnimationRandalFundePuerta.renderer.enabled = true;
			mAnimationRandalFundePuerta.Play(mRandalFundePuertaAnimationName);
		}
	}

	/// <summary>
	/// Only hides the spark sprite; the stored callback belongs to the main melt animation, so it
	/// is not called here.
	/// </summary>
	public void ChispasEndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationChispas.renderer.enabled = false;
	}

	public void ChispasKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The "FinLaser" frame of the spark clip is where the melt takes effect: sound and laser
		// stop, the intact lock, handle and closed-door zones are hidden and disabled, and the
		// melted lock and melted closed-door zones are shown and enabled.
		if (frame.eventInfo == "FinLaser")
		{
			SoundReference.Stop("QuemarCerradura");
			mLaser.renderer.enabled = false;
			mCerraduraFurgoneta.SetVisibility(false);
			mCerraduraFurgoneta.SetStatus(false);
			mTiradorFurgoneta.SetVisibility(false);
			mTiradorFurgoneta.SetStatus(false);
			mCerraduraFurgonetaFundida.SetVisibility(true);
			mCerraduraFurgonetaFundida.SetStatus(true);
			mPuertaCerrada.SetStatus(false);
			mPuertaCerrada.SetVisibility(false);
			mPuertaCerradaFundida.SetStatus(true);
			mPuertaCerradaFundida.SetVisibility(true);
		}
	}

	public void RandalMeltsKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The "chispas" frame of the main animation starts the spark clip and the laser, so the
		// laser's end is timed by the spark clip's own "FinLaser" event rather than by this
		// animation.
		if (frame.eventInfo == "chispas")
		{
			SoundReference.Play("QuemarCerradura");
			mAnimationChispas.renderer.enabled = true;
			mLaser.renderer.enabled = true;
			mAnimationChispas.Play(mChispasAnimationName);
		}
	}

	/// <summary>
	/// The player is restored before the callback runs, so the next scripted step sees the player
	/// active and visible.
	/// </summary>
	public void RandalMeltsEndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationRandalFundePuerta.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}

	public void RunRandalPutsMagnet(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Same guard pattern as the melt: without the sprite, clip name or magnet zone, nothing
		// plays.
		if (mAnimationRandalPoneIman != null && !string.IsNullOrEmpty(mRandalPoneImanAnimationName) && mIman != null)
		{
			mAnimationRandalPoneIman.animationCompleteDelegate = RandalPutsMagnetEndAnimationCallback;
			mAnimationRandalPoneIman.animationEventDelegate = RandalPutsMagnetKeyFrameEventCallback;
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			mAnimationRandalPoneIman.renderer.enabled = true;
			mAnimationRandalPoneIman.Play(mRandalPoneImanAnimationName);
		}
	}

	public void RandalPutsMagnetKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The magnet zone becomes visible and interactive at the "activarIman" frame, the moment
		// the animation places it.
		if (frame.eventInfo == "activarIman")
		{
			SoundReference.Play("poner iman");
			mIman.SetVisibility(true);
			mIman.SetStatus(true);
		}
	}

	public void RandalPutsMagnetEndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationRandalPoneIman.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}

	public void RunRandalOpensDoor(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The guard also checks the zones that the frame events and end handler of this sequence
		// use later.
		if (mAnimationRandalAbrePuerta != null && !string.IsNullOrEmpty(mRandalAbrePuertaAnimationName) && mIman != null && mImanCoger != null && mCerraduraFurgonetaFundida != null && mCerraduraFurgonetaFundidaPuertaAbierta != null)
		{
			mAnimationRandalAbrePuerta.animationCompleteDelegate = RandalOpensDoorEndAnimationCallback;
			mAnimationRandalAbrePuerta.animationEventDelegate = RandalOpensDoorKeyFrameEventCallback;
			CharacterController2D.GetCharacter().SetStatus(false);
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			mAnimationRandalAbrePuerta.renderer.enabled = true;
			mAnimationRandalAbrePuerta.Play(mRandalAbrePuertaAnimationName);
		}
	}

	public void RandalOpensDoorKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Door opening moves through three frame events in order: "desactivarIman" removes the
		// magnet and melted lock and reveals the sponge and toolbox, "puertaEntreabierta" replaces
		// the melted closed door with the half-open door and plays its sound, and "puertaAbierta"
		// hides the half-open door.
		if (frame.eventInfo == "desactivarIman")
		{
			mIman.SetVisibility(false);
			mIman.SetStatus(false);
			mCerraduraFurgonetaFundida.SetVisibility(false);
			mCerraduraFurgonetaFundida.SetStatus(false);
			mEsponja.SetStatus(true);
			mEsponja.SetVisibility(true);
			mCajaHerramientas.SetVisibility(true);
			mCajaHerramientas.SetStatus(true);
		}
		else if (frame.eventInfo == "puertaEntreabierta")
		{
			SoundReference.Play("PUERTA FURGON");
			mPuertaEntreabierta.SetVisibility(true);
			mPuertaEntreabierta.SetStatus(true);
			mPuertaCerradaFundida.SetVisibility(false);
			mPuertaCerradaFundida.SetStatus(false);
		}
		else if (frame.eventInfo == "puertaAbierta")
		{
			mPuertaEntreabierta.SetVisibility(false);
			mPuertaEntreabierta.SetStatus(false);
		}
	}

	/// <summary>
	/// Enables the zones for the open-door state and the magnet pickup, then moves the player to
	/// mNewRandalPositionAfterOpenningDoor before re-enabling it, so it reappears where the
	/// animation leaves it.
	/// </summary>
	public void RandalOpensDoorEndAnimationCallback(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationRandalAbrePuerta.renderer.enabled = false;
		mCerraduraFurgonetaFundidaPuertaAbierta.SetVisibility(true);
		mCerraduraFurgonetaFundidaPuertaAbierta.SetStatus(true);
		mImanCoger.SetVisibility(true);
		mImanCoger.SetStatus(true);
		CharacterController2D.GetCharacter().SetPosition(mNewRandalPositionAfterOpenningDoor);
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mvCallback();
	}
}
