/*
 * Scripted steps for an event sequence. Each public handler taking MessageParameters keeps the
 * callback, plays an animation on one of four tk2d sprites, and hooks complete and frame-event
 * delegates that play sounds, run player pickups and switch named zones' visibility and status.
 * Some completions chain into an animation on another sprite before calling back, and
 * DevolverRadio also waits for the player's pickup. All steps except RunDarthVaderRepairsTheRadio
 * share mCallbackRadio, so only one can run at a time, and ApagarLaser restores the camera that
 * EncenderLaser moved, so it must follow it.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

public class DarthVaderRepairing : MonoBehaviour {
    /// <summary>
    /// Id of the event run by RunDarthVaderRepairsTheRadio when both of its variables are set.
    /// </summary>
    public int mAllRepairingPartsGivenEvent;

    /// <summary>
    /// Used only by RunDarthVaderRepairsTheRadio; the other steps use mCallbackRadio.
    /// </summary>
    private MultiplexedAnimation.Callback mCallback;
    private MultiplexedAnimation.Callback mCallbackRadio;
    public tk2dAnimatedSprite mCogerRadioSprite;
    public tk2dAnimatedSprite mSithSprite;
    public tk2dAnimatedSprite mVerdeSprite;
    public tk2dAnimatedSprite mRojoSprite;

    /// <summary>
    /// Set by RadioPickupFinished; RandalCogeRadio waits on it, so the callback comes after both
    /// the animation and the pickup.
    /// </summary>
    private bool mPickupFinished;

    /// <summary>
    /// Camera2D position saved by EncenderLaser before the cinematic move, and eased back to by
    /// DelayedCameraRestore.
    /// </summary>
    private Vector3 mvLastCameraPosition = Vector3.zero;

    public void RunDarthVaderRepairsTheRadio(MessageInfo.MessageParameters parameters)
    {
        bool SoldadorEntregado = GameData.IsSetVariable("SoldadorEntregadoVader_4");
        bool DestornilladorEntregado = GameData.IsSetVariable("DestornilladorEntregadoVader_4");

        mCallback = parameters.mCallback;
        // With both variables set, a further variable is set and the step finishes only when the
        // event ends; otherwise it finishes at once.
        if (SoldadorEntregado && DestornilladorEntregado)
        {
            
            GameData.SetVariable("VaderNecesitaPilas_4");
            Persistence.GetEvent(mAllRepairingPartsGivenEvent).ExecuteActions(IEvent.EventMode.NORMAL, AllRepairingPartsGivenEventCallback, null);
        }
        else
        {
            mCallback();
            mCallback = null;
        }

    }

    public void AllRepairingPartsGivenEventCallback(bool canceled)
    {
        mCallback();
        mCallback = null;
    }

    public void CogerRadio(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        mCogerRadioSprite.renderer.enabled = true;
        mCogerRadioSprite.animationCompleteDelegate = CogerComplete;
        mCogerRadioSprite.animationEventDelegate = CogerKeyFrame;
        // Play with no name plays the sprite's default clip.
        mCogerRadioSprite.Play();
        IZonesManager.SetZoneVisibility("Darth Vader_4", false);
        IZonesManager.SetZoneStatus("Darth Vader_4", false);
    }

    public void CogerKeyFrame(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
        // The puppet is switched off so the pickup animation can play; DarRadioCallback switches
        // it back on.
        if (frame.eventInfo.Equals("RandalEntregaRadio"))
        {
            SoundReference.Play("Coger", null);
            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, DarRadioCallback, null);
        }
        else if (frame.eventInfo.Equals("sonidoArreglar"))
        {
        SoundReference.Play("VADER TRABAJANDO", null);
        }
        
    }

    public void DarRadioCallback()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);

    }

    /// <summary>
    /// Hides the sprite, then shows and enables another zone in place of the one CogerRadio turned
    /// off, and calls back.
    /// </summary>
    public void CogerComplete(tk2dAnimatedSprite sprite, int id)
    {
        mCogerRadioSprite.renderer.enabled = false;
        mCogerRadioSprite.animationCompleteDelegate = null;
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", true);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", true);
        mCallbackRadio();
        mCallbackRadio = null;
    }

    public void ArreglaRadioBucle(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        mCogerRadioSprite.renderer.enabled = true;
        // The event delegate is not changed here, so whatever an earlier step left on this sprite
        // still receives its frame events.
        mCogerRadioSprite.animationCompleteDelegate = ArreglarComplete;
        mCogerRadioSprite.Play("VaderArreglarRadioBucle");
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", false);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", false);
        
        // Int Range excludes 3000: 0..999 plays the first sound, 2001..2999 the second, and
        // 1000..2000 the third, which gives 1000, 999 and 1001 values out of 3000.
        int random = Random.Range(0, 3000);
        if(random < 1000)
        {
            SoundReference.Play("VADER TRABAJANDO", null);
        }
        else if (random > 2000)
        {
            SoundReference.Play("VADER TRABAJA 2", null);
        }
        else
        {
            SoundReference.Play("VADER TRABAJA 3", null);
        }
    }

    public void ArreglarComplete(tk2dAnimatedSprite sprite, int id)
    {
        mCogerRadioSprite.renderer.enabled = false;
        mCogerRadioSprite.animationCompleteDelegate = null;
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", true);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", true);
        mCallbackRadio();
        mCallbackRadio = null;
    }

    public void DarSableCutre(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        mSithSprite.renderer.enabled = true;
        mSithSprite.animationCompleteDelegate = GestoCogerComplete;
        mSithSprite.animationEventDelegate = GestoCogerEvent;
        mSithSprite.Play("VaderGestoCoger");
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", false);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", false);
    }

    /// <summary>
    /// Chains into the next animation on mVerdeSprite; the callback waits for CogeVerdeComplete.
    /// </summary>
    public void GestoCogerComplete(tk2dAnimatedSprite sprite, int id)
    {
        mSithSprite.renderer.enabled = false;
        mSithSprite.animationCompleteDelegate = null;
        IZonesManager.SetZoneStatus("Darth Vader_Verde4", true);
        IZonesManager.SetZoneVisibility("Darth Vader_Verde4", true);
        mVerdeSprite.animationCompleteDelegate = CogeVerdeComplete;
        mVerdeSprite.Play("VaderVerde");
    }

    public void GestoCogerEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) 
    {
        if (frame.eventInfo == "verdeDar")
        {
            // Cleared first so that the pickup starts only once per play.
            mSithSprite.animationEventDelegate = null;

            CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, PickupCallback, null);
        }
    }
    public void PickupCallback()
    {
        SoundReference.Play("Coger", null);
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
    }


    public void CogeVerdeComplete(tk2dAnimatedSprite sprite, int id)
    {
        // Starts the sound that ReventarEspada stops, switches to the loop animation with no
        // complete delegate, then hands control back.
        SoundReference.Play("Sable mover", null);
        mVerdeSprite.animationCompleteDelegate = null;
        mVerdeSprite.Play("VaderVerdeBucle");
        mCallbackRadio();
        mCallbackRadio = null;
    }

    public void ReventarEspada(MessageInfo.MessageParameters parameters)
    {
        // Stops the sound started in CogeVerdeComplete before the next animation.
        SoundReference.Stop("Sable mover");
        mCallbackRadio = parameters.mCallback;
        mVerdeSprite.animationCompleteDelegate = RevientaEspadaComplete;
        mVerdeSprite.animationEventDelegate = RevientaEspadaEvento;
        mVerdeSprite.Play("VaderReventarVerde");
    }

    public void RevientaEspadaEvento(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "reventarSuelo")
        {
            SoundReference.Play("sable rompe", null);
        }
        else if (frame.eventInfo == "sableRotoAparece")
        {
            // The pieces zone appears at this frame, before the animation ends.
            IZonesManager.SetZoneStatus("trozos_sableLaser4", true);
            IZonesManager.SetZoneVisibility("trozos_sableLaser4", true);
        }
    }

    public void RevientaEspadaComplete(tk2dAnimatedSprite sprite, int id)
    {
        // Swaps the zone shown during the animation for the resting one and shows the broken piece
        // zone, then calls back.
        mVerdeSprite.animationCompleteDelegate = null;
        IZonesManager.SetZoneStatus("Darth Vader_Verde4", false);
        IZonesManager.SetZoneVisibility("Darth Vader_Verde4", false);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", true);
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", true);
        IZonesManager.SetZoneStatus("SableLuzRoto_4", true);
        IZonesManager.SetZoneVisibility("SableLuzRoto_4", true);
        mCallbackRadio();
        mCallbackRadio = null;
    }

    public void EncenderLaser(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        mSithSprite.renderer.enabled = true;
        mSithSprite.animationCompleteDelegate = GestoCogerComplete2;
        mSithSprite.animationEventDelegate = RandalGivesLaser;
        mSithSprite.Play("VaderGestoCoger");
        IZonesManager.SetZoneVisibility("Darth Vader_Radio4", false);
        IZonesManager.SetZoneStatus("Darth Vader_Radio4", false);

        //Camera
        Camera2D.sInstance.SwitchToCinematic();
        // The camera is switched to cinematic and zoomed at once before its position is saved and
        // set.
        CinematicCamera.sInstance.Zoom(171, 0, null);
        // Saved before SetPosition moves the camera, so DelayedCameraRestore can ease back to this
        // point.
        mvLastCameraPosition = Camera2D.sInstance.transform.position;
        CinematicCamera.sInstance.SetPosition(new Vector3(9.43056f, 64.7f, -10f));
        
        
    }

    public void RandalGivesLaser(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "verdeDar")
        {
            // Pickup without a callback; the puppet switched off in EncenderLaser comes back on in
            // GestoCogerComplete2.
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, null, null);
        }
    }

    /// <summary>
    /// Clears both sith delegates, hides that sprite and starts VaderRojo on mRojoSprite; the
    /// callback waits for CogeRojoComplete.
    /// </summary>
    public void GestoCogerComplete2(tk2dAnimatedSprite sprite, int id)
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        mSithSprite.animationCompleteDelegate = null;
        mSithSprite.animationEventDelegate = null;
        mSithSprite.renderer.enabled = false;
        mSithSprite.animationCompleteDelegate = null;
        IZonesManager.SetZoneStatus("Darth Vader_Rojo4", true);
        IZonesManager.SetZoneVisibility("Darth Vader_Rojo4", true);
        mRojoSprite.animationCompleteDelegate = CogeRojoComplete;
        mRojoSprite.animationEventDelegate = CogeRojoEvent;
        mRojoSprite.Play("VaderRojo");
    }

    public void CogeRojoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "enciendeLaser")
        {
            SoundReference.Play("Laser enciende", null);
        }
        else if (frame.eventInfo == "laserBucle")
        {
            // The looping laser sound, stopped by ApagarLaser.
            SoundReference.Play("Laser", null);
        }
    }

    public void CogeRojoComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRojoSprite.animationCompleteDelegate = null;
        // Played with no complete delegate, so its end calls nothing.
        mRojoSprite.Play("VaderRojo2");
        // The field is cleared before the call, so a handler started from the callback can store
        // its own callback without it being wiped afterwards.
        var callback = mCallbackRadio;
        mCallbackRadio = null;
        callback();
    }

    public void ApagarLaser(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        SoundReference.Play("Laser apaga", null);
        SoundReference.Stop("Laser");
        mRojoSprite.animationCompleteDelegate = null;
        mSithSprite.animationEventDelegate = null;
        mRojoSprite.Play("VaderRojo3");

        //Camara
        StartCoroutine("DelayedCameraRestore");

    }

    /// <summary>
    /// After one second, eases the zoom and the position back together; only the zoom's completion
    /// ends the step, through ApagarComplete.
    /// </summary>
    IEnumerator DelayedCameraRestore()
    {
        yield return new WaitForSeconds(1.0f);

        CinematicCamera.sInstance.ZoomEasing(384, 1, 0.1f, 0.5f, ApagarComplete);
        CinematicCamera.sInstance.MoveWithEasing(mvLastCameraPosition, 1, Vector2.zero, 0.1f, 0.5f, null);
    }

    public void ApagarComplete()
    {
        // Returns to the 2D camera before the event resumes.
        Camera2D.sInstance.SwitchToCamera2D();
        var callback = mCallbackRadio;
        mCallbackRadio = null;
        callback();
    }

    public void DevolverRadio(MessageInfo.MessageParameters parameters)
    {
        mCallbackRadio = parameters.mCallback;
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
        mRojoSprite.animationCompleteDelegate = DevolverComplete;
        mRojoSprite.animationEventDelegate = DevolverEvent;
        mRojoSprite.Play("VaderRojo4");
    }

    public void DevolverEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "CogerRadio")
        {
            // Reset before the pickup so that a flag left from an earlier run cannot end the wait
            // early.
            mPickupFinished = false;
            CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP, RadioPickupFinished, null);
            // Cleared so the pickup starts once.
            mRojoSprite.animationEventDelegate = null;
        }
    }

    public void DevolverComplete(tk2dAnimatedSprite sprite, int id)
    {
        IZonesManager.SetZoneStatus("Darth Vader_Rojo4", false);
        IZonesManager.SetZoneVisibility("Darth Vader_Rojo4", false);
        IZonesManager.SetZoneVisibility("Darth Vader_RojoFin4", true);
        IZonesManager.SetZoneStatus("Darth Vader_RojoFin4", true);
        mRojoSprite.animationCompleteDelegate = null;

        // The callback waits in RandalCogeRadio, since the pickup may end after the animation.
        StartCoroutine("RandalCogeRadio");
    }

    public void RadioPickupFinished()
    {
        mPickupFinished = true;
    }

    private IEnumerator RandalCogeRadio()
    {
        // Wait for pickup to complete
        while (mPickupFinished == false)
            yield return null;

        // Wait some extra time for the item to be picked and banned.
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        // A short pause after the puppet comes back, before control returns to the event.
        yield return new WaitForSeconds(0.1f);

        // Return control back to event
        var callback = mCallbackRadio;
        mCallbackRadio = null;
        callback();
    }
}
