/*
 * Runs the scripted cutscenes of a rooftop scene. Each entry point (the Run methods, Vortice and
 * EntraVortice) stores the message's completion callback in mvCallback, wires tk2d frame-event and
 * completion delegates, and plays a clip whose frame events trigger named sounds. When the clip
 * completes, a handler swaps which NPCs or IZonesManager zones are visible and active, then
 * invokes the stored callback so the caller's sequence can continue. All sequences share one
 * callback slot, so they must run one at a time; starting another replaces the pending callback.
 */
using UnityEngine;

public class RandalAzoteaChpater7Animations : MonoBehaviour
{
	public tk2dAnimatedSprite mSallyTranformation = null;
	public InteractiveZone mSallyNPC = null;
	public InteractiveZone mEvilSallyNPC = null;
	public InteractiveZone mMattNPC = null;
	public InteractiveZone mPickableCastorOil = null;
	public InteractiveZone mHellRaiderCastorOil = null;
	public float mFadeOutTime = 0.0f;
	public float mFadeInTime = 0.0f;
	public tk2dAnimatedSprite mRicinoAnimation = null;
	public tk2dAnimatedSprite mComidosAnimation = null;
	public tk2dAnimatedSprite mVortexAnimation = null;
	public tk2dAnimatedSprite mRandalVortexAnimation = null;
	public tk2dAnimatedSprite mConcentrarseAnimation = null;

	public string mSallyEntersAnimationName = string.Empty;
	public string mSallyExitsAnimationName = string.Empty;
	public string mSallyTransformsAnimationName = string.Empty;

	/// <summary>
	/// Shared by every sequence: the entry point writes it and the matching end handler calls it
	/// without a null check, so an end handler must only fire after its entry point has run.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback = null;

	/// <summary>
	/// The animated sprite is visible only while the entrance clip plays; on completion the
	/// interactive Sally NPC takes its place.
	/// </summary>
	public void RunSallyEntersScene(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mSallyTranformation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(SallyEntersSceneAnimationEventCallback);
		mSallyTranformation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SallyEntersSceneAnimationEndCallback);
		mSallyTranformation.renderer.enabled = true;
		// The footstep sound keeps playing until the clip's "finPasos" frame event stops it.
		SoundReference.Play("Pasos");
		mSallyTranformation.Play(mSallyEntersAnimationName);
	}

	/// <summary>
	/// Event strings other than "finPasos" are ignored. This event delegate stays assigned after
	/// the clip ends until another Run method replaces it.
	/// </summary>
	public void SallyEntersSceneAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("finPasos"))
		{
			SoundReference.Stop("Pasos");
		}
	}

	private void SallyEntersSceneAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the delegate means a later Play on this sprite cannot re-enter this handler
		// unless a new delegate is assigned.
		mSallyTranformation.animationCompleteDelegate = null;
		mSallyTranformation.renderer.enabled = false;
		mSallyNPC.SetVisibility(true);
		mSallyNPC.SetStatus(true);
		mvCallback();
	}

	public void RunSallyChangesToEvilForm(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// The normal NPC is hidden and disabled first, so only the transforming sprite is on
		// screen.
		mSallyNPC.SetVisibility(false);
		mSallyNPC.SetStatus(false);
		mSallyTranformation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(SallyChangesToEvilFormEventCallback);
		mSallyTranformation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SallyChangesToEvilFormEndCallback);
		mSallyTranformation.renderer.enabled = true;
		// The sound system is paused before the evil-form music starts.
		SoundSystem.GetInstance().Pause();
		SoundReference.Play("MusicaSallyMala");
		mSallyTranformation.Play(mSallyTransformsAnimationName);
	}

	/// <summary>
	/// Two frame events play separate sounds; "enfado" is checked first, and any other event string
	/// is ignored.
	/// </summary>
	public void SallyChangesToEvilFormEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("enfado"))
		{
			SoundReference.Play("SallyEnfado");
		}
		else if (frame.eventInfo.Equals("transformacion"))
		{
			SoundReference.Play("SallyTransformacion");
		}
	}

	private void SallyChangesToEvilFormEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mSallyTranformation.animationCompleteDelegate = null;
		mSallyTranformation.renderer.enabled = false;
		mEvilSallyNPC.SetVisibility(true);
		mEvilSallyNPC.SetStatus(true);
		mvCallback();
	}

	public void RunSallyExitsScene(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mEvilSallyNPC.SetVisibility(false);
		mEvilSallyNPC.SetStatus(false);
		mSallyTranformation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(SallyExitsSceneEventCallback);
		mSallyTranformation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SallyExitsSceneEndCallback);
		mSallyTranformation.renderer.enabled = true;
		mSallyTranformation.Play(mSallyExitsAnimationName);
	}

	public void SallyExitsSceneEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("alas"))
		{
			SoundReference.Play("Alas");
		}
	}

	private void SallyExitsSceneEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The wings sound is stopped here because no frame event in this clip stops it.
		SoundReference.Stop("Alas");
		mSallyTranformation.animationCompleteDelegate = null;
		mSallyTranformation.renderer.enabled = false;
		mvCallback();
	}

	/// <summary>
	/// Fades out first; FadeOutCallback rebuilds the scene while the screen is dark, and
	/// CompleteEatAnimation later calls the stored callback.
	/// </summary>
	public void RunRidersEatMatt(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		SecondaryCamera.sInstance.FadeOut(mFadeOutTime, new SecondaryCamera.EndActionCallback(FadeOutCallback));
	}

	public void FadeOutCallback()
	{
		mMattNPC.SetStatus(false);
		mMattNPC.SetVisibility(false);

		// The player is moved to fixed scene coordinates while the screen is faded.
		CharacterController2D.GetCharacter().SetPosition(new Vector3(-190.0921f, -231.4f, 0.0f));
		// ChangeRandal runs over the next frames while this method continues.
		StartCoroutine("ChangeRandal");

		// Hides the three rider zones and both hunger zones, so only the eating animation shows
		// the riders.
		SetRidersVisibility(false, false);
		IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
		IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);

		mComidosAnimation.gameObject.SetActive(true);
		// The completion delegate is set before Play so the end of the clip is caught.
		mComidosAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteEatAnimation);

		// The plain skeleton zone is swapped for the version with flesh.
		IZonesManager.SetZoneVisibility("Murray - esqueleto_EsqueletoAzotea7", false);
		IZonesManager.SetZoneStatus("Murray - esqueleto_EsqueletoAzotea7", false);

		IZonesManager.SetZoneVisibility("Murray - esqueleto_EsqueletoConCarneAzotea7", true);
		IZonesManager.SetZoneStatus("Murray - esqueleto_EsqueletoConCarneAzotea7", true);

		// No fade-in callback is passed, so nothing here waits for the fade to end.
		SecondaryCamera.sInstance.FadeIn(mFadeInTime, null);

		SoundReference.Play("ComerMatt");
		mComidosAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ComidosAnimatioEventCallback);

		mComidosAnimation.Play();
	}

	/// <summary>
	/// Both event strings play the same sound.
	/// </summary>
	public void ComidosAnimatioEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("lanzanRestos1"))
		{
			SoundReference.Play("LanzarRestosMatt");
		}
		else if (frame.eventInfo.Equals("lanzanRestos2"))
		{
			SoundReference.Play("LanzarRestosMatt");
		}
	}

	/// <summary>
	/// Switches the puppet off, waits one frame, sets the talk direction, waits 0.1 s, then
	/// switches the puppet back on.
	/// </summary>
	System.Collections.IEnumerator ChangeRandal()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		yield return null;
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
	}

	public void CompleteEatAnimation(tk2dAnimatedSprite sprite, int id)
	{
		// Trace: (true, false) shows the hunger zone with oil and hides the one without; the next
		// four lines reverse that. The net result matches SetRidersVisibility(true, true).
		SetRidersVisibility(true, false);
		IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
		IZonesManager.SetZoneStatus("Hambre_Azotea7", false);
		IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
		IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);
		mComidosAnimation.gameObject.SetActive(false);

		mvCallback();
	}

	/// <summary>
	/// Hides every rider, plays the castor oil clip with impact sounds, then puts the oil on the
	/// floor as a pickable item.
	/// </summary>
	public void RunCastorOilDropsToFloor(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// With status false, affectSecondHunger has no effect: all rider and hunger zones are
		// hidden.
		SetRidersVisibility(false);

		mRicinoAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventRicino);
		mRicinoAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteRicino);
		mRicinoAnimation.gameObject.SetActive(true);
		mRicinoAnimation.Play();
	}

	/// <summary>
	/// The three floor-impact events all play the same sound.
	/// </summary>
	public void EventRicino(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("golpe"))
		{
			SoundReference.Play("GolpeHambre");
		}
		else if (frame.eventInfo.Equals("aceiteCae"))
		{
			SoundReference.Play("AceiteCae");
		}
		else if (frame.eventInfo.Equals("golpeSuelo"))
		{
			SoundReference.Play("AceiteGolpeSuelo");
		}
		else if (frame.eventInfo.Equals("golpeSuelo2"))
		{
			SoundReference.Play("AceiteGolpeSuelo");
		}
		else if (frame.eventInfo.Equals("golpeSuelo3"))
		{
			SoundReference.Play("AceiteGolpeSuelo");
		}
	}

	public void CompleteRicino(tk2dAnimatedSprite sprite, int id)
	{
		// As in CompleteEatAnimation, the lines after this call leave the hunger zone without oil
		// active and the one with oil inactive.
		SetRidersVisibility(true);
		IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
		IZonesManager.SetZoneStatus("Hambre_Azotea7", false);
		IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
		IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);
		mRicinoAnimation.gameObject.SetActive(false);

		// The pickable oil is enabled and the rider-held oil zone is disabled, so only one oil
		// object is interactive.
		mPickableCastorOil.SetVisibility(true);
		mPickableCastorOil.SetStatus(true);
		mHellRaiderCastorOil.SetVisibility(false);
		mHellRaiderCastorOil.SetStatus(false);

		mvCallback();
	}

	/// <summary>
	/// The stored callback fires when the portal-opening clip completes (VortexFirst), not when the
	/// concentration clip ends.
	/// </summary>
	public void Vortice(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mConcentrarseAnimation.gameObject.SetActive(true);
		// With status false, the second argument is ignored; all rider and hunger zones are hidden
		// during the clip.
		SetRidersVisibility(false, true);
		mConcentrarseAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(ConcentrarEnd);
		mConcentrarseAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(ConcentrarEvents);

		SoundReference.Play("Invocar");
		SoundReference.Play("ConcentracionJinetes");
		mConcentrarseAnimation.Play();
	}
	public void ConcentrarEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// The vortex is chained from a frame event, so it starts while the concentration clip is
		// still playing.
		if (frame.eventInfo == "finInvocacion")
		{
			mVortexAnimation.renderer.enabled = true;
			SoundReference.Stop("Invocar");
			mVortexAnimation.Play("PortalAbrir");
			SoundReference.Play("PortalAbrir");
			mVortexAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(VortexFirst);
		}
	}

	public void ConcentrarEnd(tk2dAnimatedSprite sprite, int id)
	{
		// Restores the riders with the hunger zone without oil. This handler does not call
		// mvCallback.
		SetRidersVisibility(true, true);
		mConcentrarseAnimation.gameObject.SetActive(false);
	}

	public void VortexFirst(tk2dAnimatedSprite sprite, int id)
	{
		// The delegate is cleared before the next clip plays, so the end of that clip does not
		// re-enter this handler.
		mVortexAnimation.animationCompleteDelegate = null;
		mVortexAnimation.Play("PortalBucle");
		SoundReference.Play("Portal");
		mvCallback();
		// This is the only handler that resets the shared callback after calling it.
		mvCallback = null;
	}

	public void EntraVortice(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// Nav mesh polygon 4 is enabled before the forced walk is ordered.
		NavMeshStructure.SetPolygonStatus(4, true);

		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		// When the walk ends, ForceDestination is given RandalAtStairs to call.
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(152.23f, -84.0f, 0.0f), false, false, RandalAtStairs);
	}

	/// <summary>
	/// The cancelled flag is not checked; the switch coroutine starts either way.
	/// </summary>
	public void RandalAtStairs(bool cancelled)
	{
		StartCoroutine("SwitchCoroutine");
	}

	/// <summary>
	/// After 0.1 s, disables the player character and hides its renderer, then plays a sprite clip
	/// of it climbing and entering the portal.
	/// </summary>
	System.Collections.IEnumerator SwitchCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalVortexAnimation.renderer.enabled = true;
		mRandalVortexAnimation.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RandalVortexEvent);
		mRandalVortexAnimation.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalVortexFinished);
		mRandalVortexAnimation.Play();
	}

	public void RandalVortexEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("escaleras"))
		{
			SoundReference.Play("RandalSubeEscaleras");
		}
		else if (frame.eventInfo.Equals("finEscaleras"))
		{
			SoundReference.Stop("RandalSubeEscaleras");
		}
		else if (frame.eventInfo.Equals("saltoRandal"))
		{
			SoundReference.Play("SaltoRandalPortal");
		}
		else if (frame.eventInfo.Equals("atraviesaPortal"))
		{
			SoundReference.Play("RandalAtraviesaPortal");
		}
		else if (frame.eventInfo.Equals("chispaPortal"))
		{
			SoundReference.Play("ChispaFinalPortal");
		}
	}
	public void RandalVortexFinished(tk2dAnimatedSprite sprite, int id)
	{
		mRandalVortexAnimation.animationCompleteDelegate = null;
		mRandalVortexAnimation.renderer.enabled = false;
		// Once the clip ends, the character is pushed 1000 units along z; its renderer and status
		// stay off.
		CharacterController2D.GetCharacter().transform.position += new Vector3(0.0f, 0.0f, 1000.0f);
		mvCallback();
	}

	/// <summary>
	/// The three rider zones only ever have their visibility changed. The hunger zones have both
	/// visibility and status set. With status false, every rider and hunger zone is hidden. With
	/// status true, affectSecondHunger chooses which hunger variant is active: true shows the
	/// variant without oil, false shows the variant with oil.
	/// </summary>
	public void SetRidersVisibility(bool status, bool affectSecondHunger = false)
	{
		IZonesManager.SetZoneVisibility("Guerra_Azotea7", status);
		IZonesManager.SetZoneVisibility("Peste_Azotea7", status);
		IZonesManager.SetZoneVisibility("Muerte_Azotea7", status);

		if (!status)
		{
			IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
			IZonesManager.SetZoneStatus("Hambre_Azotea7", false);
			IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
			IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);
		}
		else if (affectSecondHunger)
		{
			IZonesManager.SetZoneVisibility("Hambre_Azotea7", false);
			IZonesManager.SetZoneStatus("Hambre_Azotea7", false);
			IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", true);
			IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", true);
		}
		else
		{
			IZonesManager.SetZoneVisibility("Hambre_Azotea7", true);
			IZonesManager.SetZoneStatus("Hambre_Azotea7", true);
			IZonesManager.SetZoneVisibility("Hambre_SinAceiteAzotea7", false);
			IZonesManager.SetZoneStatus("Hambre_SinAceiteAzotea7", false);
		}
	}
}
