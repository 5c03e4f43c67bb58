/*
 * Picks up one remaining item when triggered: if any of ten item zones is still active, a
 * coroutine has the character speak, play a pick-up animation and carry that item, otherwise the
 * caller's callback runs at once. RunPickUpLeftShowcaseItem stores the callback and decides; the
 * coroutine spaces its steps with timed waits, then gives the item ID paired with the first active
 * zone to the inventory and disables and hides that zone. On both paths the callback is invoked if
 * present and then cleared.
 */
using UnityEngine;
using System.Collections;

public class HALBrokenTrigger : MonoBehaviour {
	/// <summary>
	/// Continuation supplied by the caller; it is null-checked before both invocations in this
	/// class.
	/// </summary>
	public MultiplexedAnimation.Callback mCallback;
	
	public void RunPickUpLeftShowcaseItem(MessageInfo.MessageParameters parameters) {
		mCallback = parameters.mCallback;
		
		// The zone list and its order match the if/else chain in the coroutine; a zone checked
		// here but absent there would start the sequence without giving any item.
		if(IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("periodico").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("martillo").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("matarratas").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("perritoCaliente").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").GetStatus() ||
			IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").GetStatus()||
			IZonesManager.GetIZonesManager().GetZone("exintorComics_3").GetStatus()||
			IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").GetStatus()||
			IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").GetStatus()) {
			
			// Started by name, so StopCoroutine with the same name or StopAllCoroutines on this
			// component can end it.
			StartCoroutine("PickUpLeftShowcaseItemCoroutine");
		} else {
			if(mCallback != null) {
				mCallback.Invoke();
			}
			
			mCallback = null;	
		}
	}
	
	IEnumerator PickUpLeftShowcaseItemCoroutine() {
		AudioSource audioSource = null;
		
		CharacterController2D.GetCharacter().SwitchToTalk();
		yield return new WaitForSeconds(0.1f);
		
		
		Vector2 phraseInfo = DialogAction.ShowPhrase(2264409L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		
		// phraseInfo.y is used as the wait time, so the pick-up begins only after the phrase has
		// had that long to play.
		yield return new WaitForSeconds(phraseInfo.y);
		
		CharacterController2D.GetCharacter().SwitchToTalk();
		yield return new WaitForSeconds(0.1f);
		
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP);
		
		// The item sound and inventory change come 0.5 s after the pick-up animation starts.
		yield return new WaitForSeconds(0.5f);
		
		SoundReference.Play("Coger");
		
		// Only the first active zone in this order is taken; if periodico and martillo are both
		// active, only item 108 is carried and martillo stays active for a later run.
		if(IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").GetStatus()) {
			Inventory.GetInstance().CarryObject(205);

			IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("catalogoSuperHotChick").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("periodico").GetStatus()) {
			Inventory.GetInstance().CarryObject(108);

			IZonesManager.GetIZonesManager().GetZone("periodico").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("periodico").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("martillo").GetStatus()) {
			Inventory.GetInstance().CarryObject(112);
			
			IZonesManager.GetIZonesManager().GetZone("martillo").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("martillo").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("matarratas").GetStatus()) {
			Inventory.GetInstance().CarryObject(284);

			IZonesManager.GetIZonesManager().GetZone("matarratas").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("matarratas").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("perritoCaliente").GetStatus()) {
			Inventory.GetInstance().CarryObject(191);

			IZonesManager.GetIZonesManager().GetZone("perritoCaliente").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("perritoCaliente").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").GetStatus()) {
			Inventory.GetInstance().CarryObject(288);

			IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("rotuladorRecargado").SetVisibility(false);
		} else if(IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").GetStatus()) {
			Inventory.GetInstance().CarryObject(113);
			
			IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("rotuladorSeco").SetVisibility(false);
		}
		else if(IZonesManager.GetIZonesManager().GetZone("exintorComics_3").GetStatus()) {
			Inventory.GetInstance().CarryObject(179);
			
			IZonesManager.GetIZonesManager().GetZone("exintorComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("exintorComics_3").SetVisibility(false);
		}
		else if(IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").GetStatus()) {
			Inventory.GetInstance().CarryObject(106);
			
			IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("mandoDistanciaComics_3").SetVisibility(false);
		}
		else if(IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").GetStatus()) {
			Inventory.GetInstance().CarryObject(177);
			
			IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").SetStatus(false);
			IZonesManager.GetIZonesManager().GetZone("radioRotaComics_3").SetVisibility(false);
		}
		
		// One frame passes after the inventory change before the callback runs.
		yield return null;
		
		if(mCallback != null) {
			mCallback.Invoke();
		}
		
		mCallback = null;	
	}
}
