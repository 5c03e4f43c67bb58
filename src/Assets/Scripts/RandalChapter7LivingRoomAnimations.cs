using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RandalChapter7LivingRoomAnimations : MonoBehaviour {
  public InteractiveZone mLaMuerteNPC;
  public InteractiveZone mMattNPC;
  public InteractiveZone mMattJar;
  public tk2dAnimatedSprite mRandalAbrePuerta;
  public tk2dAnimatedSprite mMuertePuerta;
  public tk2dAnimatedSprite mMattPuerta;
  public tk2dAnimatedSprite mRandalVentana;
  public tk2dSprite mMuerteParche;
  public string mMusicaActivaVariableName = string.Empty;
  public string mBebidaMattVariableName = string.Empty;
  public string mLevelToChangeAfterMattIsConvinced = string.Empty;
  public Vector3 mRandalDestination = Vector3.zero;
  public Vector3 mRandal2ndDestination = new Vector3 (57.61472f, -12.48f);
  public int mGiveDrinkToMattWindowOpenedEndEventID;
  public int mGiveDrinkToMattWindowNotOpenedEndEventID;
  public int mOpenWindowMattHasDrinkEndEventID;
  public int mOpenWindowMattDoesNotHaveDrinkEndEventID;
  /// <summary>
  /// Only one step can be pending at a time; each entry point overwrites it.
  /// </summary>
  private MultiplexedAnimation.Callback mvCallback;

  public void GoToDoor (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;

    CharacterController2D.GetCharacter ().FastPuppetSwitch (false, IEvent.EventMode.NORMAL, null);
    // Control returns only after the forced walk to mRandalDestination ends.
    CharacterController2D.GetCharacter ().ForceDestination (mRandalDestination, false, false, GoToDoorCallback);
  }

  public void GoToDoorCallback (bool cancel) {
    mvCallback.Invoke();
  }

  /// <summary>
  /// The player renderer is hidden while mRandalAbrePuerta plays in its place. The patch sprite
  /// turned on here is hidden again only in MuerteIsOut.
  /// </summary>
  public void AbrirPuerta (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;

    CharacterController2D.GetCharacter ().FastPuppetSwitch (false, IEvent.EventMode.NORMAL, null);
    mRandalAbrePuerta.renderer.enabled = true;
    mRandalAbrePuerta.Play ();
    mRandalAbrePuerta.animationCompleteDelegate = DoorIsOpen;
    mRandalAbrePuerta.animationEventDelegate = DoorEvent;

    CharacterController2D.GetCharacter ().SetRendererStatus (false);
    mMuerteParche.renderer.enabled = true;
  }

  /// <summary>
  /// Reacts to named frame events of the door clip: one reveals the door zone and the others play
  /// sounds.
  /// </summary>
  public void DoorEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
    if (frame.eventInfo == "puerta") {
      IZonesManager.SetZoneVisibility("puerta_randal_noche_7", true);
    } else if (frame.eventInfo == "abrir") {
      SoundReference.Play ("AbrirPuerta");
    } else if (frame.eventInfo == "susto") {
      SoundReference.Play ("SustoRandal");
    }
  }

  /// <summary>
  /// Moves the hidden player to mRandal2ndDestination before showing it again, so the player
  /// appears where the door animation leaves off.
  /// </summary>
  public void DoorIsOpen (tk2dAnimatedSprite sprite, int id)
  {
    CharacterController2D.GetCharacter ().SetPosition (mRandal2ndDestination);
    CharacterController2D.GetCharacter ().SetRendererStatus (true);
    IZonesManager.SetZoneStatus ("Muerte_Salon7", true);
    IZonesManager.SetZoneVisibility ("Muerte_Salon7", true);
    mRandalAbrePuerta.renderer.enabled = false;
    CharacterController2D.GetCharacter ().SetTalkDirection (Controller2D.TalkDirection.FRONT_RIGHT, false);

    StartCoroutine ("WaitForDirection");
  }
  /// <summary>
  /// Waits 0.1 s after the talk direction is set before switching puppet mode, enabling La Muerte
  /// and resuming the caller.
  /// </summary>
  IEnumerator WaitForDirection() {
    yield return new WaitForSeconds (0.1f);
    CharacterController2D.GetCharacter ().FastPuppetSwitch (true, IEvent.EventMode.NORMAL, null);
    mLaMuerteNPC.SetStatus (true);
    mLaMuerteNPC.SetVisibility (true);
    mvCallback.Invoke();
  }

  /// <summary>
  /// Only restores the La Muerte NPC; the step's callback comes from MattInRoom when Matt's own
  /// clip ends.
  /// </summary>
  public void MuerteFinishedAnimation (tk2dAnimatedSprite sprite, int id)
  {
    mMuertePuerta.renderer.enabled = false;
    mLaMuerteNPC.SetStatus (true);
    mLaMuerteNPC.SetVisibility (true);
  }

  public void MuerteEventsAnimation (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
  {
    // "MattEntra" starts Matt's entry clip partway through La Muerte's clip, so the two animations
    // overlap.
    if (frame.eventInfo == "MattEntra") {
      mMattPuerta.renderer.enabled = true;
      mMattPuerta.animationCompleteDelegate = MattInRoom;
      SoundReference.Play ("Pasos");
      mMattPuerta.Play ();
    } else if (frame.eventInfo == "MattSofa") {
      // Only the z coordinate changes, to a fixed depth; x and y are kept.
      mMattPuerta.transform.position = new Vector3(mMattPuerta.transform.position.x, mMattPuerta.transform.position.y, 417.7509f);
    } else if (frame.eventInfo == "empujon") {
      SoundReference.Play ("EmpujonMuerte");
    } else if (frame.eventInfo == "pasos"){
      SoundReference.Play ("Pasos");
    } else if (frame.eventInfo == "finPasos"){
      SoundReference.Stop ("Pasos");
    } else if (frame.eventInfo == "seSienta"){
      SoundReference.Play ("MattSeSienta");
    } else if (frame.eventInfo == "dejaTaza"){
      SoundReference.Play ("TazaMattSofa");
    }
  }

  /// <summary>
  /// Completes RunMattEntersLivingRoom. It also stops the "Pasos" loop in case no "finPasos" frame
  /// stopped it.
  /// </summary>
  public void MattInRoom (tk2dAnimatedSprite sprite, int id) {
    mMattNPC.SetVisibility (true);
    mMattNPC.SetStatus (true);
    mMattPuerta.renderer.enabled = false;
    SoundReference.Stop ("Pasos");
    mvCallback.Invoke();
  }

  public void RunMattEntersLivingRoom (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    mLaMuerteNPC.SetStatus (false);
    mLaMuerteNPC.SetVisibility (false);

    // The NPC is hidden while the sprite plays; MuerteFinishedAnimation turns it back on.
    mMuertePuerta.renderer.enabled = true;
    mMuertePuerta.animationCompleteDelegate = MuerteFinishedAnimation;
    mMuertePuerta.animationEventDelegate = MuerteEventsAnimation;
    mMuertePuerta.Play();
  }

  public void RunDeathGetsOutLivingRoom (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    mLaMuerteNPC.SetVisibility (false);
    mLaMuerteNPC.SetStatus (false);

    mMuertePuerta.renderer.enabled = true;
    // Both delegates are replaced here, so the entry clip's handlers no longer run for the exit
    // clip.
    mMuertePuerta.animationEventDelegate = MuerteIsOutEvents;
    mMuertePuerta.animationCompleteDelegate = MuerteIsOut;
    mMuertePuerta.Play("MuerteSalida");

    IZonesManager.SetZoneVisibility ("puerta_randal_noche_7", false);
  }

  public void MuerteIsOutEvents (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
  {
    if (frame.eventInfo == "puertaCerrar") {
      SoundReference.Play ("CerrarPuerta");
    }
  }

  /// <summary>
  /// Hides the patch sprite turned on in AbrirPuerta along with La Muerte's sprite.
  /// </summary>
  public void MuerteIsOut (tk2dAnimatedSprite sprite, int id){
    mMuerteParche.renderer.enabled = false;
    mMuertePuerta.renderer.enabled = false;
    mvCallback.Invoke();
  }

  public void RunMattDropsJar (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    mMattNPC.SetVisibility (false);
    mMattNPC.SetStatus (false);

    mMattPuerta.renderer.enabled = true;
    mMattPuerta.animationCompleteDelegate = MattSofa;
    // Reuses La Muerte's frame-event handler for Matt's sprite, so the "MattSofa", sound and step
    // events apply to this clip.
    mMattPuerta.animationEventDelegate = MuerteEventsAnimation;
    mMattPuerta.Play("MuerteEmpujaMattPaseoMatt");
  }

  /// <summary>
  /// Swaps the animation for the jar and the sofa zone, which become the interactive objects
  /// afterwards.
  /// </summary>
  public void MattSofa (tk2dAnimatedSprite sprite, int id)
  {
    mMattJar.SetVisibility (true);
    mMattJar.SetStatus (true);
    IZonesManager.SetZoneStatus ("Matt_SofaSalon7", true);
    IZonesManager.SetZoneVisibility ("Matt_SofaSalon7", true);
    mMattPuerta.renderer.enabled = false;
    mvCallback.Invoke();
  }

  public void RunGiveDrinkToMattEndEvent (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    // Giving the drink leads to the terrace only if the window variable named by
    // mMusicaActivaVariableName is already set; otherwise the step simply returns.
    if (GameData.IsSetVariable (mMusicaActivaVariableName)) {
      Persistence.GetEvent (mGiveDrinkToMattWindowOpenedEndEventID).ExecuteActions (IEvent.EventMode.NORMAL, GiveDrinkToMattWindowOpenedEndEventCallback, null);
    } else {
      Persistence.GetEvent (mGiveDrinkToMattWindowNotOpenedEndEventID).ExecuteActions (IEvent.EventMode.NORMAL, GiveDrinkToMattWindowNotOpenedEndEventCallback, null);
    }
  }

  public void RunOpenWindowMattEndEvent (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    // Mirror of the drink check: opening the window leads to the terrace only if the drink
    // variable is already set.
    if (GameData.IsSetVariable (mBebidaMattVariableName)) {
      Persistence.GetEvent (mOpenWindowMattHasDrinkEndEventID).ExecuteActions (IEvent.EventMode.NORMAL, OpenWindowMattHasDrinkEndEventCallback, null);
    } else {
      Persistence.GetEvent (mOpenWindowMattDoesNotHaveDrinkEndEventID).ExecuteActions (IEvent.EventMode.NORMAL, OpenWindowMattDoesNotHaveDrinkEndEventCallback, null);
    }
  }

  private void GiveDrinkToMattWindowOpenedEndEventCallback (bool canceled) {
    MattGoesTerrace ();
  }

  private void GiveDrinkToMattWindowNotOpenedEndEventCallback (bool canceled) {
    mvCallback.Invoke();
  }

  private void OpenWindowMattHasDrinkEndEventCallback (bool canceled) {
    MattGoesTerrace ();
  }

  private void OpenWindowMattDoesNotHaveDrinkEndEventCallback (bool canceled) {
    mvCallback.Invoke();
  }

  /// <summary>
  /// The callback is invoked before ChangeLevel, so the pending step is released before the level
  /// switches.
  /// </summary>
  private void MattGoesTerrace () {
    GameData.SetVariable ("MattAzotea_7");
    mvCallback.Invoke();
    GameData.ChangeLevel (mLevelToChangeAfterMattIsConvinced, false, null, 0.0f, new Vector2(-1, -1));
  }

  public void AbrirVentana (MessageInfo.MessageParameters parameters){
    mvCallback = parameters.mCallback;
    // The player is hidden while mRandalVentana plays in its place; VentanaAbierta shows it again.
    CharacterController2D.GetCharacter ().SetRendererStatus (false);
    mRandalVentana.renderer.enabled = true;
    mRandalVentana.animationCompleteDelegate = VentanaAbierta;
    mRandalVentana.animationEventDelegate = VentanaEvents;
    mRandalVentana.Play ();
  }

  public void VentanaAbierta (tk2dAnimatedSprite sprite, int id){
    mRandalVentana.renderer.enabled = false;
    IZonesManager.SetZoneVisibility ("ventanaAbierta_SalonRandal_7", true);
    CharacterController2D.GetCharacter ().SetRendererStatus (true);
    mvCallback.Invoke();
  }

  public void VentanaEvents (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr){
    if (frame.eventInfo == "rojo"){
      SoundReference.Play ("PaqueteComidaVentanaSuelo");
      // The sound system is paused before the chorus is played.
      SoundSystem.GetInstance ().Pause ();
      SoundReference.Play ("CoroApocalipsis");
      IZonesManager.SetZoneVisibility ("rojo_ventana_salon_7", true);
    }
    else if (frame.eventInfo == "abrirVentana"){
      SoundReference.Play ("AbrirVentana");
    }
    else if (frame.eventInfo == "botellaSuelo"){
      SoundReference.Play ("BotellaVentanaSuelo");
    }
  }
}
