/*
 * Runs a scripted sequence when the player enters the trigger after the flag TravisEmparanoiado_4
 * is set. Input is pushed and the current path is cancelled. One of two zone pairs is swapped to
 * an alternate version, and event mEventNumber is executed. When it finishes, the player is walked
 * to mDestination. FinishWalk then restores the swapped zones and pops the input pushed at the
 * start.
 */
using UnityEngine;

public class TravisTrigger : MonoBehaviour {
    public int mEventNumber = 701903;
    public Vector3 mDestination = Vector3.zero;

    void OnTriggerEnter(Collider other) {
        // The tag comparison ignores case.
        if(other.tag.ToLower() != "player") {
            return;
        }

        if(!GameData.IsSetVariable("TravisEmparanoiado_4")) {
            return;
        }

        InputManager.Push(1);
        CharacterController2D.GetCharacter().CancelPath();

        // The active state of Travis_43 selects the pair. FinishWalk reverses the same choice by
        // checking Travis_4S.
        if (IZonesManager.GetIZonesManager().GetZone("Travis_43").GetStatus()) {
            IZonesManager.SetZoneVisibility("Travis_4S", true);
            IZonesManager.SetZoneStatus("Travis_4S", true);
            IZonesManager.SetZoneVisibility("Travis_43", false);
            IZonesManager.SetZoneStatus("Travis_43", false);
        } else {
            IZonesManager.SetZoneVisibility("Travis_4", true);
            IZonesManager.SetZoneStatus("Travis_4", true);
            IZonesManager.SetZoneVisibility("Travis_42", false);
            IZonesManager.SetZoneStatus("Travis_42", false);
        }

        Persistence.GetEvent(mEventNumber).ExecuteActions(IEvent.EventMode.NORMAL, FinishEventCallback, null);
    }
    public void FinishEventCallback(bool cancelled) {
        // The cancelled flag is ignored, so the walk always follows the event.
        CharacterController2D.GetCharacter().ForceDestination(mDestination, false, false, FinishWalk);
    }
    public void FinishWalk(bool cancelled) {
        if (IZonesManager.GetIZonesManager().GetZone("Travis_4S").GetStatus()) {
            IZonesManager.SetZoneVisibility("Travis_4S", false);
            IZonesManager.SetZoneStatus("Travis_4S", false);
            IZonesManager.SetZoneVisibility("Travis_43", true);
            IZonesManager.SetZoneStatus("Travis_43", true);
        } else {
            IZonesManager.SetZoneVisibility("Travis_4", false);
            IZonesManager.SetZoneStatus("Travis_4", false);
            IZonesManager.SetZoneVisibility("Travis_42", true);
            IZonesManager.SetZoneStatus("Travis_42", true);
        }

        // Balances the InputManager.Push in OnTriggerEnter.
        InputManager.Pop();
    }

    void OnDrawGizmosSelected() {
        Gizmos.DrawWireSphere(mDestination, 50);
    }
}
