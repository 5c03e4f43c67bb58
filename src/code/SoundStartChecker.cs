/*
 * Starts ambient sounds for whichever NPC zones report an active status, then invokes the message
 * callback so the animation sequence continues.
 */
using UnityEngine;

public class SoundStartChecker : MonoBehaviour {

	public InteractiveZone mSleazySmokingNPC;
	public InteractiveZone mSleazyEatingBubbleGumNPC;
	public InteractiveZone mGachasDudeEatingNPC;
	MultiplexedAnimation.Callback mvCallback; // Callback para multiplexar animaciones

//===============================================================================================

	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters) {

		// Smoking wins: chewing gum plays only when the smoking zone's status is false.
		if (mSleazySmokingNPC.GetStatus()) {
			SoundReference.Play("Fumar");
		} else if (mSleazyEatingBubbleGumNPC.GetStatus()) {
			SoundReference.Play("MasticarChicle");
		}

		// Checked on its own, so this can play alongside either sound above.
		if (mGachasDudeEatingNPC.GetStatus()) {
			SoundReference.Play("MasticarComida");
		}

		// Invoked whatever the statuses were.
		parameters.mCallback.Invoke(); // Acabamos de multiplexar la animación
	}

//===============================================================================================
}
