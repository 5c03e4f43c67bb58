/*
 * Plays a neighbour opening and then closing her door, with each step driven by a message that
 * carries a callback. Opening hides the static door, plays the door and neighbour clips, turns the
 * player after 0.8 s and may set a game variable. When the clip completes, the neighbour's zone
 * takes over and the callback runs. Closing reverses this and restores the static door. Both steps
 * store their callback in mvCallback, so only one can be pending at a time.
 */
using UnityEngine;
using System.Collections;
using Keyframing;

public class RellanoMattCinematicas : MonoBehaviour {
	
	public tk2dAnimatedSprite mVecina;
	public tk2dAnimatedSprite mAnimacionPuerta;
	public tk2dSprite mPuerta;
	
	public string mMadreRepelenteString = "Madre Repelente_2";
	
	/// <summary>
	/// Set only when mSetVariableOnOpen is true.
	/// </summary>
	public string mVariableOnOpen = string.Empty;
	public bool mSetVariableOnOpen;
	
	MultiplexedAnimation.Callback mvCallback;
	
	public void VecinaSeAsoma (MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		mPuerta.renderer.enabled = false;
		mAnimacionPuerta.renderer.enabled = true;
		mVecina.renderer.enabled = true;
		mAnimacionPuerta.Play("MadreOdiosaPuertaAbrir");
		mVecina.Play("MadreOdiosaPuertaAsomar");
		
		SoundReference.Play("PuertaAbrir");
		
		mVecina.animationCompleteDelegate = VecinaAbreComplete;
		
		StartCoroutine("RandalLookTo");
		if(mSetVariableOnOpen){
			GameData.SetVariable(mVariableOnOpen);
		}
	}
	
	IEnumerator RandalLookTo() {
		yield return new WaitForSeconds(0.8f);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT);
	}
	
	public void VecinaAbreComplete(tk2dAnimatedSprite sprite, int id) {
		IZonesManager.SetZoneVisibility(mMadreRepelenteString, true);
		IZonesManager.SetZoneStatus(mMadreRepelenteString, true);
		// The zone replaces the neighbour sprite. The door animation stays visible until
		// VecinaCierraComplete.
		mVecina.renderer.enabled = false;
		mvCallback();
	}
	
	public void VecinaCierra (MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		
		// The zone is turned off first, so the reversed clips alone show the door closing.
		IZonesManager.SetZoneVisibility(mMadreRepelenteString, false);
		IZonesManager.SetZoneStatus(mMadreRepelenteString, false);
		
		mAnimacionPuerta.renderer.enabled = true;
		mVecina.renderer.enabled = true;
		mAnimacionPuerta.Play("MadreOdiosaPuertaAbrirInv");
		mVecina.Play("MadreOdiosaPuertaAsomarInv");
		
		SoundReference.Play("PuertaCerrar");
		
		mVecina.animationCompleteDelegate = VecinaCierraComplete;
	}
	
	public void VecinaCierraComplete(tk2dAnimatedSprite sprite, int id) {
		mAnimacionPuerta.renderer.enabled = false;
		// Puts the static door back in place of its animation.
		mPuerta.renderer.enabled = true;
		mVecina.renderer.enabled = false;
		mvCallback();
	}
}
