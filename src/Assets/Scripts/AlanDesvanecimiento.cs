/*
 * Runs two cutscene steps that each keep the caller's callback until a tk2d animation completes.
 * The fainting step swaps the Robert zones, plays Alan's collapse and, when it ends, sets
 * "AlanTumbado", replaces the fainting zone with the knocked-out one and starts the KO loop.
 * DoctorEvent reads that same flag to decide whether to run an extra event. The phone step hides
 * every Robert zone while the phone sprite plays, then reveals "Robert_Movil_3". The two steps
 * keep separate callback fields, so one does not overwrite the other's pending callback.
 */
using UnityEngine;
public class AlanDesvanecimiento : MonoBehaviour {
  public tk2dAnimatedSprite AlanSeDesvanece;
  public tk2dAnimatedSprite AlanKOAnimation;
  public InteractiveZone AlanDesvanecimientoIZone;
  public InteractiveZone AlanKO;
  public tk2dAnimatedSprite RobertSacaMovil;
  /// <summary>
  /// Pending callback of the fainting step; it is cleared after it is invoked.
  /// </summary>
  private MultiplexedAnimation.Callback mCallback;
  /// <summary>
  /// Pending callback of the phone step, kept apart from mCallback.
  /// </summary>
  private MultiplexedAnimation.Callback mvCallback;

  public void RunAlanSeDesvanece (MessageInfo.MessageParameters parameters){
    mCallback = parameters.mCallback;
    // Only "Robert_3_2" stays visible and active among the three Robert zones during and after the
    // collapse.
    IZonesManager.SetZoneVisibility ("Robert_3", false);
    IZonesManager.SetZoneStatus ("Robert_3", false);

    IZonesManager.SetZoneVisibility ("Robert_Movil_3", false);
    IZonesManager.SetZoneStatus ("Robert_Movil_3", false);

    IZonesManager.SetZoneVisibility ("Robert_3_2", true);
    IZonesManager.SetZoneStatus ("Robert_3_2", true);

    AlanSeDesvanece.animationCompleteDelegate = CompleteDelegateAlanSeDesvanece;
    AlanSeDesvanece.Play("AlanPierdeConocimiento");
    SoundReference.Play ("DesvanecimientoAlan");
  }

  /// <summary>
  /// The delegate is detached first so that a later Play on this sprite does not run this step
  /// again. The flag is set before the callback so the next step, including DoctorEvent, already
  /// sees Alan lying down.
  /// </summary>
  public void CompleteDelegateAlanSeDesvanece(tk2dAnimatedSprite sprite, int id){
    AlanSeDesvanece.animationCompleteDelegate = null;
    GameData.SetVariable ("AlanTumbado");
    AlanDesvanecimientoIZone.SetStatus (false);
    AlanDesvanecimientoIZone.SetVisibility (false);
    AlanKO.SetStatus (true);
    AlanKO.SetVisibility (true);
    AlanKOAnimation.Play ();
    mCallback.Invoke ();
    mCallback = null;
  }

  public void DoctorEvent (MessageInfo.MessageParameters parameters){
    // The callback is invoked on both paths; only when "AlanTumbado" is set does the fixed event
    // run afterwards.
    if(!GameData.IsSetVariable ("AlanTumbado")){
      parameters.mCallback.Invoke ();
      return;
    }
    parameters.mCallback.Invoke ();
    Persistence.GetEvent (701329).ExecuteActions (IEvent.EventMode.NORMAL, null, null);
  }

  public void AlanSacaMovil(MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    // All three Robert zones are hidden while the RobertSacaMovil sprite stands in for them.
    IZonesManager.SetZoneVisibility ("Robert_3_2", false);
    IZonesManager.SetZoneStatus ("Robert_3_2", false);

    IZonesManager.SetZoneVisibility ("Robert_Movil_3", false);
    IZonesManager.SetZoneStatus ("Robert_Movil_3", false);

    IZonesManager.SetZoneVisibility ("Robert_3", false);
    IZonesManager.SetZoneStatus ("Robert_3", false);

    RobertSacaMovil.renderer.enabled = true;
    RobertSacaMovil.Play ();
    RobertSacaMovil.animationCompleteDelegate = AlanSacaMovilComplete;
  }

  /// <summary>
  /// Hides the temporary sprite and shows "Robert_Movil_3" before control returns to the caller.
  /// </summary>
  public void AlanSacaMovilComplete(tk2dAnimatedSprite sprite, int id){
    RobertSacaMovil.renderer.enabled = false;
    IZonesManager.SetZoneVisibility ("Robert_Movil_3", true);
    IZonesManager.SetZoneStatus ("Robert_Movil_3", true);
    mvCallback.Invoke ();
  }

  public void Test (MessageInfo.MessageParameters parameters) {
    Debug.Log ("asdf");
  }
}
