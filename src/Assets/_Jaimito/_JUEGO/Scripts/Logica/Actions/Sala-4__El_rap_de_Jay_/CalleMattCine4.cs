/*
 * Runs two mirror-image sequences around the mMurrayPlaca sprite animation, each started by a
 * message that carries a completion callback. Giving plays MurrayPlacaDar, and a frame event in
 * that clip triggers the player character's pick-up. Receiving plays one of two clips, and a
 * coroutine times the same pick-up. Each sequence disables the zone for Murray's current state at
 * the start and enables the zone for the new state when the clip ends. At that point it also
 * toggles the DoorMetro2_4 zone and the bloqueoPlacaMurray variable, then fires the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

public class CalleMattCine4 : MonoBehaviour
{
  public tk2dAnimatedSprite mMurrayPlaca;

  /// <summary>
  /// Callback of the sequence in progress. It is set by each entry point, then invoked and cleared
  /// by that sequence's completion handler, so a second sequence started before the first ends
  /// would overwrite it.
  /// </summary>
  private MultiplexedAnimation.Callback mCallback;

  /// <summary>
  /// Set by the receive sequence and read again when its clip ends, to choose which Murray zone to
  /// enable.
  /// </summary>
  private bool mvChangingToFake;

  public void MurrayDaPlacaRandal_4(MessageInfo.MessageParameters parameters)
  {
    mCallback = parameters.mCallback;
    IZonesManager.SetZoneVisibility("Murray_Convencion_4", false);
    IZonesManager.SetZoneStatus("Murray_Convencion_4", false);
    mMurrayPlaca.renderer.enabled = true;
    // Both delegates are reassigned on every call because the receive sequence replaces the
    // completion delegate with PlacaRecibirFinished.
    mMurrayPlaca.animationCompleteDelegate = PlacaFinished;
    mMurrayPlaca.animationEventDelegate = PlacaEvent;
    mMurrayPlaca.Play("MurrayPlacaDar");
  }

  public void PlacaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
  {
    // The pick-up is synchronised to the StartPickupGet frame event. FastPuppetSwitch(false)
    // precedes it here, and PlacaFinished switches back with true.
    if (frame.eventInfo == "StartPickupGet")
    {
      CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
      CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, FinishPickupRandal, null);
    }
  }

  public void PlacaFinished(tk2dAnimatedSprite sprite, int id)
  {
    CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
    IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", true);
    IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", true);
    mMurrayPlaca.renderer.enabled = false;

    IZonesManager.SetZoneStatus("DoorMetro2_4", false);
    GameData.SetVariable("bloqueoPlacaMurray");

    // Invoked once and then cleared, so a later animation end cannot call the caller a second
    // time.
    mCallback();
    mCallback = null;
  }

  public void FinishPickupRandal()
  {
    SoundReference.Play("Coger", null);
  }

  public void MurrayRecibePlacaRandal_4(MessageInfo.MessageParameters parameters)
  {
    mCallback = parameters.mCallback;
    CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
    // In this sequence the pick-up is timed by the DelayedPickup coroutine, 0.49 s after the
    // start, rather than by a frame event. Only the completion delegate is set here.
    StartCoroutine("DelayedPickup");
    IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", false);
    IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", false);
    mMurrayPlaca.renderer.enabled = true;
    mMurrayPlaca.animationCompleteDelegate = PlacaRecibirFinished;

    mvChangingToFake = false;
    // Parameter "1" selects the fake variant. Null parameters, an empty array or any other value
    // leave it false; for example, ["0"] plays MurrayPlacaRecibir.
    if (parameters.mParameters != null && parameters.mParameters.Length > 0)
    {
      mvChangingToFake = parameters.mParameters[0] == "1";
    }

    if(mvChangingToFake)
    {
      mMurrayPlaca.Play("MurrayPlacaRecibirBroma");
    }
    else
    {
      mMurrayPlaca.Play("MurrayPlacaRecibir");
    }
  }

  IEnumerator DelayedPickup()
  {
    yield return new WaitForSeconds(0.49f);
    CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, FinishPickupRandal, null);
  }

  public void PlacaRecibirFinished(tk2dAnimatedSprite sprite, int id)
  {
    IZonesManager.SetZoneVisibility("Murray_ConvencionSinPlaca4", false);
    IZonesManager.SetZoneStatus("Murray_ConvencionSinPlaca4", false);

    // The fake variant enables Murray_ConvencionPlacaFalsa4 and keeps Murray_Convencion_4 off. The
    // normal variant restores Murray_Convencion_4, the zone that the give sequence disabled.
    if(mvChangingToFake)
    {
      IZonesManager.SetZoneVisibility("Murray_ConvencionPlacaFalsa4", true);
      IZonesManager.SetZoneStatus("Murray_ConvencionPlacaFalsa4", true);
      IZonesManager.SetZoneVisibility("Murray_Convencion_4", false);
      IZonesManager.SetZoneStatus("Murray_Convencion_4", false);
    }
    else
    {
      IZonesManager.SetZoneVisibility("Murray_Convencion_4", true);
      IZonesManager.SetZoneStatus("Murray_Convencion_4", true);
    }    
    mMurrayPlaca.renderer.enabled = false;

    IZonesManager.SetZoneStatus("DoorMetro2_4", true);
    GameData.UnsetVariable("bloqueoPlacaMurray");

    mCallback();
    mCallback = null;
  }
}
