/*
 * Places glue in the metro. The action's callback always runs first, and only when the enabling
 * variable is set does a short pick-up animation show the glue zone and record that it was placed.
 */
using UnityEngine;
using System.Collections;

public class PegamentoMetro : MonoBehaviour {
	public InteractiveZone mPegamento = null;
	public string mBettyGlueAllowedString = "PuzzlePegamentoEnabled";

	public void PonerPegamento (MessageInfo.MessageParameters parameters){
		parameters.mCallback();
		if(!GameData.IsSetVariable(mBettyGlueAllowedString)){
			// Without the variable, the input lock is released here because the coroutine never
			// runs.
			InputManager.FreeLock();
			return;
		}
		
		StartCoroutine("DropCoroutine");
	}
	
	IEnumerator DropCoroutine (){
		CharacterController2D.sInstance.PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);
		yield return new WaitForSeconds(0.2f);
		SoundReference.Play("PEGAMENTO");
		mPegamento.SetVisibility(true);
		InputManager.FreeLock();
		
		GameData.SetVariable("PegamentoPuesto");
	}
}
