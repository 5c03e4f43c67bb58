/*
 * Handles pawn shop messages. RandalPickUp turns off the puppet mode, plays a pickup, and after
 * 0.5 s switches back and runs the stored callback. GetMoney sets a hint variable, changes level,
 * then calls back.
 */
using UnityEngine;
using System.Collections;

public class PawnShopCinematics : MonoBehaviour
{
	MultiplexedAnimation.Callback mvCallback;

	// Accessed by messages
	public void RandalPickUp(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);
		// The callback is held until SwitchBack, so the message waits for the pickup.
		StartCoroutine("SwitchBack");
	}

	IEnumerator SwitchBack()
	{
		yield return new WaitForSeconds(0.5f);
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);

		yield return null; // wait for a frame, so someone can actually wait on this callback
		
		mvCallback();
		mvCallback = null;
	}

	public void GetMoney(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_1_4");
		GameData.ChangeLevel("entregaDinero", false, null, 0f, new Vector2(-0f, 0f));
		parameters.mCallback();
	}
}
