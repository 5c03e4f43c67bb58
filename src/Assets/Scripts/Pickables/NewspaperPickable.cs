/*
 * A pickup that honours its hide and disable flags and passes mMonday to the inventory's newspaper
 * store. It plays the configured pickup sound, or Coger when the clip name is empty. It does not
 * call the base GetPickedUp.
 */
using UnityEngine;


public class NewspaperPickable : Pickable {
    public int mMonday;
    
    
    public override void GetPickedUp() {
        if (mDisappearsOnPickUp) {
            IZonesManager.SetZoneVisibility(mID, false);
        }
        if (mDisablesOnPickUp) {
            IZonesManager.SetZoneStatus(mID, false);
        }
        Inventory.GetInstance().CarryNewsPaper( mMonday );

        if( mPickUpAudioClip.Length == 0 ) {
            SoundReference.Play( "Coger" );
        } else {
            SoundReference.Play( mPickUpAudioClip );
        }
    }
} // class
