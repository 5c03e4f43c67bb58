/*
 * Runs a timed pick-up: it locks GUI input, calls FastPuppetSwitch(false) and PickUp, plays the
 * Coger sound, then carries objects 121 and 122 in turn and hides the Bombona_CalleMatt zone. It
 * then frees the lock, unsets debe_visitar_matt, switches the puppet back and calls the stored
 * callback. The callback is kept in a field because the coroutine finishes several seconds later.
 */
using UnityEngine;

public class ObtenerBombona : MonoBehaviour {

    private MultiplexedAnimation.Callback mvCallback;

    public void RunObtenerBombona(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        InputManager.Lock(InputManager.LOCK_GUI);
        StartCoroutine("TimedExecution");
    }

    private System.Collections.IEnumerator TimedExecution()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);

        CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP,null,null);
        yield return new WaitForSeconds(0.5f);
        SoundReference.Play("Coger");
        yield return new WaitForSeconds(0.3f);
        Inventory.GetInstance().CarryObject(121,null);
        IZonesManager.SetZoneVisibility("Bombona_CalleMatt",false);

        yield return new WaitForSeconds(2f);
        Inventory.GetInstance().CarryObject(122,null);
        yield return new WaitForSeconds(1.8f);
        // Reached about 4.6 s after the start (0.5 + 0.3 + 2 + 1.8 s of waits).
        InputManager.FreeLock();
        GameData.UnsetVariable("debe_visitar_matt");
        CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
        yield return null;
         mvCallback();
    }


}
