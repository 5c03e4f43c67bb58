/*
 * Runs two message-driven cutscenes on tk2d sprites. DarCatalogo plays mRandalSprite, and its
 * "darCatalogo" frame event starts mPhilSprite's first clip. DarPaquete plays mPhilSprite's second
 * clip, and its "empujarPaquete" event moves mPaquete toward mDestination in a coroutine. Each
 * cutscene hides and disables an interactive zone while the sprites play. When mPhilSprite's clip
 * completes, the zone named mPhil2Name is enabled again. The stored message callback runs only
 * from those completion handlers, so the caller waits for the final clip.
 */
using UnityEngine;
using System.Collections;

public class Ep3TrabajoAnimaciones : MonoBehaviour {

	public string mPhilAnim1 = "CatalogoPhil";
	public string mPhilAnim2 = "CatalogoPhilPaquete";
	public string mPhilName = "Phil Emerson";
	public string mPhil2Name = "Phil Emerson_Hotchick3";
	public Vector3 mDestination = Vector3.zero;
	public float mPaqueteSpeed = 10.0f;
	public float mPaqueteAccel = 10.0f;

	public tk2dAnimatedSprite mRandalSprite = null;
	public tk2dAnimatedSprite mPhilSprite = null;
	public Transform mPaquete = null;

	/// <summary>
	/// Holds the continuation from the message that started the current cutscene; each call to
	/// DarCatalogo or DarPaquete overwrites it.
	/// </summary>
	MultiplexedAnimation.Callback mvCallback;

	public void DarCatalogo( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetVisiblity( false );
		mRandalSprite.renderer.enabled = true;
		mPhilSprite.renderer.enabled = true;
		IZonesManager.SetZoneVisibility( mPhilName, false );
		IZonesManager.SetZoneStatus( mPhilName, false );
		mRandalSprite.Play();
		mRandalSprite.animationCompleteDelegate = RandalFinishedAnimation;
		mRandalSprite.animationEventDelegate = EventAnimation;
	}

	public void EventAnimation( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if( frame.eventInfo == "darCatalogo" )
		{
			mPhilSprite.Play( mPhilAnim1 );
			mPhilSprite.animationEventDelegate = PhilEventAnimation;
			mPhilSprite.animationCompleteDelegate = PhilCompleteAnimation;
		}
		else if( frame.eventInfo == "empujarPaquete" )
		{
			StartCoroutine( "MoverPaquete" );
		}
	}

	/// <summary>
	/// Only shows the player character again and hides this sprite; the cutscene reports completion
	/// from mPhilSprite's handler instead.
	/// </summary>
	public void RandalFinishedAnimation( tk2dAnimatedSprite sprite, int id )
	{
		CharacterController2D.GetCharacter().SetVisiblity( true );
		mRandalSprite.renderer.enabled = false;
	}

	public void PhilEventAnimation( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id )
	{
		if( frame.eventInfo == "cogeCatalogo" )
			SoundReference.Play( "IntercambioRevista" );
	}

	public void PhilCompleteAnimation( tk2dAnimatedSprite sprite, int id )
	{
		mPhilSprite.renderer.enabled = false;
		IZonesManager.SetZoneVisibility( mPhil2Name, true );
		IZonesManager.SetZoneStatus( mPhil2Name, true );
		// Detached before the callback runs, so later clips on mPhilSprite don't reach this
		// handler unless it is attached again.
		mPhilSprite.animationCompleteDelegate = null;
		mvCallback();
	}

	public void DarPaquete( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		IZonesManager.SetZoneVisibility( mPhil2Name, false );
		IZonesManager.SetZoneStatus( mPhil2Name, false );
		mPhilSprite.renderer.enabled = true;
		mPhilSprite.Play( mPhilAnim2 );
		mPhilSprite.animationEventDelegate = EventAnimation;
		mPhilSprite.animationCompleteDelegate = PhilComplete2Animation;
	}
	
	public void PhilComplete2Animation( tk2dAnimatedSprite sprite, int id )
	{
		mPhilSprite.renderer.enabled = false;
		IZonesManager.SetZoneVisibility( mPhil2Name, true );
		IZonesManager.SetZoneStatus( mPhil2Name, true );
		mvCallback();
	}

	IEnumerator MoverPaquete()
	{
		ObjectMovement om = new ObjectMovement( mPaquete, mDestination, mPaqueteSpeed, mPaqueteAccel );
		// ObjectMovement.Update is polled once per frame, and the coroutine ends when it returns
		// false.
		while( om.Update() )
			yield return null;
		om = null;
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere( mDestination, 50.0f );
	}
}
