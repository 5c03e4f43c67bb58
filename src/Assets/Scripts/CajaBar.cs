/*
 * Runs a hide-in-a-box sequence. EnterBox plays the enter animation, hides the player character
 * and makes this object the cursor event listener, so clicks and item drops reach NotifyEvent and
 * NotifyDropEvent; BoxControl exits on a click over empty space. Exiting chains two animations
 * through completion delegates, then ExitBFinished restores the character and fires the stored
 * callbacks. Dropping item 426 on "travisCoin_4" with "TravisEmparanoiado_4" set runs a coin chain
 * (CoinHit, WaitForCoin, MoveCoin, WaitForTravis, FinishCoroutine) that ends in ExitBox.
 */
using System.Collections;
using UnityEngine;

public class CajaBar : CursorEventListener
{
	public tk2dAnimatedSprite mSmallBox;
	public tk2dAnimatedSprite mRandalBox;
	public tk2dAnimatedSprite mArmSprite;
	public TravisDistanceControl mTDC;
	public NPC mTravisNPC;
	public tk2dSprite mTravisCoinSprite;
	
	MultiplexedAnimation.Callback mvCallback;
	bool mvDropping = false;
	bool mvOverCoin = false;
	public Vector3 mCoinDestination = Vector3.zero;
	Transform mvCoinTransform;
	bool mvTravisFinished = false;
	public int mLastTalkEvent = 703902;
	
	OnEndCallback mExitBoxCallback;
	
	//Entrar en caja
	public override bool NotifyEvent(InteractiveZone zone, IEvent.EventMode mode)
	{
		base.NotifyEvent(zone, mode);
		// Stops BoxControl so it cannot start a second exit while this one runs.
		StopAllCoroutines();
		ExitBox(IsOutNormalEventCallback);
		// Taken after ExitBox starts and released in IsOutNormalEventCallback, once the exit
		// animations have finished.
		InputManager.SuperLock("Exit");
		return true; 
	}
	
	public void IsOutNormalEventCallback()
	{
		InputManager.FreeSuperLock("Exit");
		if (mpLastZone == null)
			return;
		// Replays the click that arrived while the player was in the box, now that the character
		// is visible again.
		mpLastZone.LeftClickDown(mpLastMode);
	}
	
	// Buscar Moneda
	public override bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject)
	{
		base.NotifyDropEvent(zone, inventoryObject);
		StopAllCoroutines();
		InputManager.SuperLock("Exit");

		if (zone.mID == "travisCoin_4" && inventoryObject.mID == 426)
		{
			if (GameData.IsSetVariable("TravisEmparanoiado_4"))
			{
				// IsOutDropCallback is stored in mvCallback and only runs from ExitBFinished,
				// after the whole coin chain has finished.
				CoinHit(new MessageInfo.MessageParameters(null, IsOutDropCallback));
			}
			else
			{
				// The box is not left on this branch; RandalDentroSinDespisteCallback later
				// resumes the in-box state.
				AnimationMux.StaticPlay("RandalDentroSinDespiste", RandalDentroSinDespisteCallback);
			}
		}
		else
		{
			ExitBox(IsOutDropEventCallback);	
		}
		
		return true;
	} 
	
	public void RandalDentroSinDespisteCallback()
	{
		// Hides the character again and restarts BoxControl, which the StopAllCoroutines call
		// above stopped.
		CharacterController2D.GetCharacter().SetVisiblity(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		InputManager.FreeSuperLock("Exit");
		
		StartCoroutine("BoxControl");
	}
	
	public void IsOutDropCallback()
	{
		// Runs after the player has left the box at the end of the coin chain; it grants item 449
		// and releases the lock taken in NotifyDropEvent.
		GameData.SetVariable("MonedaConseguida_4");
		Inventory.GetInstance().CarryObject(449);
		InputManager.FreeSuperLock("Exit");
	}
	 
	public void IsOutDropEventCallback()
	{
		InputManager.FreeSuperLock("Exit");
		if (mpLastZone == null)
			return;
		// CoinHit disables "travisCoin_4", so later drops on it go to "travisFakeCoin_4" instead.
		if (mpLastZone.mID == "travisCoin_4" && !mpLastZone.GetStatus())
		{
			mpLastZone = IZonesManager.GetIZonesManager().GetZone("travisFakeCoin_4");
		}
		mpLastZone.DropInventoryObject(mpLastInventoryObject, mpLastInventoryObject.GetInventoryIndex());		
	}
	
	//Entrando en caja
	public void EnterBox(MessageInfo.MessageParameters parameters)
	{
		InputManager.SuperLock("EnterTheBox");
		// The caller's callback runs right away, not when the enter animation ends.
		parameters.mCallback();
		GameData.SetVariable("InBox");
		mRandalBox.renderer.enabled = true;
		IZonesManager.SetZoneVisibility("CajaCalleBarParche_4", false);
		
		CharacterController2D.GetCharacter().SetVisiblity(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		
		mRandalBox.animationCompleteDelegate = EnterFinished;
		mRandalBox.animationEventDelegate = EnterEvent;
		mRandalBox.Play("CajaEsconderseSaltoEntrar");
		// Depth is set to 920 while entering; ExitAFinished sets it to 899 for the second exit
		// stage.
		mRandalBox.transform.position = new Vector3(mRandalBox.transform.position.x, 
													mRandalBox.transform.position.y, 
													920);
		// The small box falls only while "staticBoxGround_4" is hidden, and BoxFallFinished shows
		// that zone, so the fall plays once.
		if (!IZonesManager.GetIZonesManager().GetZone("staticBoxGround_4").mVisibility)
		{
			mSmallBox.renderer.enabled = true;
			mSmallBox.animationCompleteDelegate = BoxFallFinished;
			mSmallBox.Play();
		}
	}

	public void EnterEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "entraCaja")
		{
		 	SoundReference.Play("Caja carton entrar");
		}
		else if (frame.eventInfo.Equals("salto"))
		{
			SoundReference.Play("SaltoCajaRandal");
		}
	}
	
	public void EnterFinished(tk2dAnimatedSprite sprite, int id)
	{
		InputManager.FreeSuperLock("EnterTheBox");
		// Paired with the InputManager.Pop in ExitBox.
		InputManager.Push(InputManager.LOCK_IZONE_STATIC_CONV);
		Cursor.SetCursorEventListener(this);
		StartCoroutine("BoxControl");
	}
		
	public void BoxFallFinished(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("staticBoxGround_4", true);
	}
	
	IEnumerator BoxControl()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();

			// Only a left click over no interactive zone, outside drop mode and with the inventory
			// closed, leaves the box; clicks on zones go through NotifyEvent instead.
			if (!Inventory.GetInstance().IsInDropMode() &&
				IZonesManager.GetLastInteractiveZoneUnderMouse() == null &&
				InputManager.IsLeftButtonPressed(1) &&
				!Inventory.IsOpen())
			{
				ExitBox();
			 	yield break;
			}
		}
	}
	
	//Recibiendo golpe
	public void CoinHit(MessageInfo.MessageParameters parameters)
	{
		// Kept until ExitBFinished, which runs it once the exit animations have played.
		mvCallback = parameters.mCallback;
		StopAllCoroutines();
		mvOverCoin = true;
		Cursor.SetVisibility(false, false);
		
		mRandalBox.animationCompleteDelegate = CajaImanFinished;
		mRandalBox.Play("CajaImanSacarMano");
		
		// Disabling this zone is what IsOutDropEventCallback checks to redirect later drops.
		IZonesManager.SetZoneVisibility("travisCoin_4", false);
		IZonesManager.SetZoneStatus("travisCoin_4", false);
		
		mTDC.enabled = false;
		
		// MoveCoin moves this parent transform, not the sprite itself.
		mvCoinTransform = mTravisCoinSprite.transform.parent;
	}
				
	public void CajaImanFinished(tk2dAnimatedSprite sprite, int id)
	{
		mRandalBox.animationCompleteDelegate = null;
		mRandalBox.Play("CajaImanManoBucle");
		StartCoroutine("WaitForCoin");
	}
	
	IEnumerator WaitForCoin()
	{
		while (true)
		{
			// Polls every frame until mArmSprite has played clip "TravisMonedaBrazo" for more than
			// 0.75 seconds.
			if (mArmSprite.CurrentClip != null &&
				mArmSprite.CurrentClip.name == "TravisMonedaBrazo" &&
				mArmSprite.ClipTimeSeconds > 0.75f)
				break;
			
			yield return null;
		}
		
		mTravisNPC.StopRandom();
		mArmSprite.Play("TravisMonedaBrazoSinMoneda");
		mTravisCoinSprite.renderer.enabled = true;
		// MoveCoin runs alongside the rest of this coroutine; WaitForTravis later waits on
		// mvTravisFinished set below.
		StartCoroutine("MoveCoin");
		
		while (mArmSprite.IsPlaying("TravisMonedaBrazoSinMoneda"))
		{
			yield return null;
		}
		
		IZonesManager.SetZoneVisibility("Travis_42", false);
		IZonesManager.SetZoneStatus("Travis_42", false);
		IZonesManager.SetZoneVisibility("Travis_43", true);
		IZonesManager.SetZoneStatus("Travis_43", true);
		mvTravisFinished = true;
	}
	
	IEnumerator MoveCoin()
	{
		Cursor.SetVisibility(false, false);
	
		// Keeps the coin's own z so that only x and y head for mCoinDestination.
		mCoinDestination.z = mvCoinTransform.position.z;
		
		ObjectMovement om  = new ObjectMovement(mvCoinTransform, mCoinDestination, 750, 700, false);
		while (om.Update())
		{
			yield return null;
		}
		
		SoundReference.Play("CogerMoneda");
		mTravisCoinSprite.renderer.enabled = false;
		mRandalBox.animationCompleteDelegate = Finishing;
		mRandalBox.Play("CajaImanSacarManoInv");
	}
	
	public void Finishing(tk2dAnimatedSprite sprite, int id)
	{
		mRandalBox.renderer.enabled = false;
		// Both branches must end: this hand retraction and the arm clip watched by WaitForCoin.
		StartCoroutine("WaitForTravis");
	}
	
	IEnumerator WaitForTravis()
	{
		while (!mvTravisFinished)
		{
			yield return null;
		}
		
		IZonesManager.SetZoneVisibility("Travis_43", false);
		IZonesManager.SetZoneStatus("Travis_43", false);
		IZonesManager.SetZoneVisibility("Travis_4S", true);
		IZonesManager.SetZoneStatus("Travis_4S", true);
		
		// Travis te paga
		Persistence.GetEvent(mLastTalkEvent).ExecuteActions(IEvent.EventMode.NORMAL, FinishedLastTalkEvent);
	}
	
	public void FinishedLastTalkEvent(bool cancelled)
	{
		StartCoroutine("FinishCoroutine");	
	}
	
	IEnumerator FinishCoroutine()
	{
		IZonesManager.SetZoneVisibility("Travis_43", true);
		IZonesManager.SetZoneStatus("Travis_43", true);
		IZonesManager.SetZoneVisibility("Travis_4S", false);
		IZonesManager.SetZoneStatus("Travis_4S", false);
		
		// After three seconds the box is left; ExitBFinished then runs the stored
		// IsOutDropCallback.
		yield return new WaitForSeconds(3);
		mRandalBox.animationCompleteDelegate = null;
		ExitBox();
	}
	
	//Saliendo de caja
	public void ExitBox(OnEndCallback callback = null)
	{
		// Holds one pending callback; a new ExitBox call replaces an earlier one.
		mExitBoxCallback = callback;
		Cursor.RemoveCursorEventListener();
		// Undoes the Push from EnterFinished.
		InputManager.Pop();
		GameData.UnsetVariable("InBox");
		Inventory.GetInstance().SetDropCallbacks(null,null);
		// The character stays hidden through both exit animations until ExitBFinished.
		CharacterController2D.GetCharacter ().SetVisiblity (false);
		CharacterController2D.GetCharacter ().SetStatus (false);
		mRandalBox.renderer.enabled = true;
		mRandalBox.animationCompleteDelegate = ExitAFinished;
		mRandalBox.Play("CajaEsconderseSaltoSalir1");
		SoundReference.Play("Caja carton salir");
	}
		
	public void ExitAFinished(tk2dAnimatedSprite sprite, int id)
	{
		mRandalBox.animationCompleteDelegate = ExitBFinished;
		mRandalBox.Play("CajaEsconderseSaltoSalir2");
		mRandalBox.transform.position = new Vector3(mRandalBox.transform.position.x, 
													mRandalBox.transform.position.y, 
													899);
	}
		
	public void ExitBFinished(tk2dAnimatedSprite sprite, int id)
	{
		mRandalBox.renderer.enabled = false;
		mSmallBox.renderer.enabled = false;
		// The character always reappears at (163, -139.6371, 0), wherever the box was entered.
		CharacterController2D.GetCharacter().SetPosition(new Vector3(163,-139.6371f,0));
		CharacterController2D.GetCharacter().SetVisiblity(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		Cursor.SetVisibility(true,true);

		// mvCallback runs before mExitBoxCallback; each is cleared so it fires once.
		if (mvCallback != null)
		{
			mvCallback();
			mvCallback = null;			
		}
		if (mExitBoxCallback != null)
		{
			mExitBoxCallback();
			mExitBoxCallback = null;			
		}

	}
	
	void OnDrawGizmosSelected()
	{
		// Editor-only aid: a wire sphere of radius 30 marks the coin target when this object is
		// selected.
		Gizmos.DrawWireSphere(mCoinDestination, 30); 
	}
}
