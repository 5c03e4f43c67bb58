using UnityEngine;
using System.Collections;

public class CallejonCinematics : MonoBehaviour 
{
	// Public properties

	public Transform mTransform;
	public float mSpeed;
	public float mSustoSeconds;
	public Vector3 mDestination = Vector3.zero;
	public float mAccel = 1.0f;
	public tk2dAnimatedSprite mRandalSusto;
	public tk2dAnimatedSprite mRodSprite;
	public tk2dAnimatedSprite mRandalCaeSprite;
	
	
	// Private properties
	
	bool mvSustoExecuted;
	bool mvSustoAnimComplete;
	MultiplexedAnimation.Callback mvCallback;
	bool mvExecutionControl;
	
	
	// Animations
	
	public void MostrarVagabundo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("VagabundoMove");
	}
	
	
	IEnumerator VagabundoMove()
	{
		Vector3 startPosition = mTransform.position;
		Vector3 direction = mDestination - startPosition;
		direction.z = 0f;
		direction.Normalize();
		
		Vector3 tmpDirection = direction;
		float startTime = Time.time;
		float elapsedTime = 0f;
		
		// The loop runs until the direction to the destination points against the start direction,
		// meaning the target has been passed. The final position can therefore lie slightly beyond
		// mDestination.
		while (Vector3.Dot(direction, tmpDirection) >= 0)
		{			
			// Distance follows speed times t plus half accel times t squared. Example: speed 100
			// and accel 1 at t = 2 gives 202 units along the direction.
			mTransform.position = startPosition + mSpeed * elapsedTime * direction + mAccel * elapsedTime * elapsedTime * 0.5f * direction;
			yield return null;			
			tmpDirection = mDestination - mTransform.position;			
			tmpDirection.z = 0f;
			tmpDirection.Normalize();			
			elapsedTime = Time.time - startTime;						
			
			// The fright triggers at most once per component and only while the object is still
			// moving. The callback below also waits for its animation, so the fright must start
			// before the move ends.
			if (!mvSustoExecuted && elapsedTime >= mSustoSeconds)
			{
				mvSustoExecuted = true;				
				CharacterController2D.GetCharacter().SetVisiblity(false);
				mRandalSusto.renderer.enabled = true;				
				mRandalSusto.animationCompleteDelegate = SustoComplete;
				SoundReference.Play("Randal susto");
				mRandalSusto.Play();			
			}
		}
		
		// The vagrant's interaction zone is moved to where the walk actually stopped.
		IZonesManager.GetIZonesManager().GetZone("Vagabundo_callejonBar_2").SetPosition(mTransform.position);
		
		while (!mvSustoAnimComplete)
			yield return null;
						
		mvCallback();
		mvCallback = null;
	}
	
	
	public void SustoComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mRandalSusto.renderer.enabled = false;
		mvSustoAnimComplete = true;
	}


	public void DarBigote(MessageInfo.MessageParameters parameters)
	{		
		mvCallback = parameters.mCallback;
		
		IZonesManager.SetZoneVisibility("Rod_7", false);
		IZonesManager.SetZoneStatus("Rod_7", false);
		mRodSprite.renderer.enabled = true;		
		mRodSprite.animationCompleteDelegate = BigoteEnd;
		mRodSprite.animationEventDelegate = BigoteEvent;
		mRodSprite.Play();
	}


	public void BigoteEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "cogerBigote")
		{
			// On the grab frame the puppet is switched out and a pickup starts. Object 847 is
			// added to the inventory, and the pickup sound is delayed by half a second.
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP, PickupCallback);
			StartCoroutine("SoundCogerDelay");
			Inventory.GetInstance().CarryObject(847);
		}
		else if (frame.eventInfo == "sacaBigote")
			SoundReference.Play("RodSacaBigote");
	}
	
	
	IEnumerator SoundCogerDelay()
	{
		yield return new WaitForSeconds(0.5f);
		SoundReference.Play("Coger");		
	}
	
	
	public void PickupCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);

		// PickupCallback and BigoteEnd both reach this check. The first to arrive sets
		// mvExecutionControl and the second calls back, so the sequence waits for both the pickup
		// and Rod's animation.
		if (mvExecutionControl)
			mvCallback();
		else
			mvExecutionControl = true;
	}


	public void BigoteEnd(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("Rod_7", true);
		IZonesManager.SetZoneStatus("Rod_7", true);
		mRodSprite.renderer.enabled = false;
		
		if (mvExecutionControl)
        	mvCallback();
		else
			mvExecutionControl = true;			
	}

	
	public void RandalCaer(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalCaeSprite.renderer.enabled = true;				
		mRandalCaeSprite.animationEventDelegate = RandalCaidoEvent;		
		mRandalCaeSprite.animationCompleteDelegate = RandalCaido;
		mRandalCaeSprite.Play();

		SoundReference.Play("RandalCae");
	}
	
	
	public void RandalCaidoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo == "RandalCaeSuelo")
			SoundReference.Play("RandalTocaSuelo");
	}
	
	
	/// <summary>
	/// The character's renderer is restored and the fall sprite hidden before the sequence resumes.
	/// </summary>
	public void RandalCaido(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalCaeSprite.renderer.enabled = false;		
		mvCallback();		
	}
}
