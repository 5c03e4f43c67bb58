/*
 * Plays a one-time scripted sequence when SaltoMessageReception is called. It locks input, hides
 * the character behind a tk2d sprite while three prop sprites animate, and starts two coroutines
 * that slide mEscalera and mMaceta to their targets. The GameData variable kExecutedVariable keeps
 * the sequence from running again. When the character clip ends, the character is shown again and
 * persisted event mAutoEventID runs, and its callback unlocks the camera and pops the input lock.
 */
using UnityEngine;
using System.Collections;

public class Salto : MonoBehaviour
{
	public const string kExecutedVariable = "SaltoExecuted";
	public CharacterController2D mRandal;
	public tk2dAnimatedSprite mRandalTk2D;
	public tk2dAnimatedSprite mEscalera;
	public tk2dAnimatedSprite mBarra;
	public tk2dAnimatedSprite mMaceta;
	
	public AudioClip mRandalGroundSound;
	public AudioClip mAudioclip;
	
	public InteractiveZone mEscombros;
	public PupilControl mVagabondPupils;
	
	public Transform mRandalEyes;

	public Vector2 mEscaleraTarget = new Vector2( 2.2f, 17.12f);
	public float mEscaleraWaitTime = 1.667f;
	public float mEscaleraMovementTime = 0.2500f;
	
	public Vector2 mMacetaTarget = new Vector2( 2.1810f, 16.5145f);
	public float mMacetaWaitTime = 1.667f;
	public float mMacetaMovementTime = 0.4167f;
	
	
	
	public int mAutoEventID = 70170;
	
	public Vector3 mRandalAnimPosition = Vector3.zero;
	public static Vector3 kRandalPosition = new Vector3(-25.6f, 65.8f, 0.0f);
	public Vector3 mRandalHighPosition = new Vector3( 139f, 320f, -13f);
	
	public void SaltoMessageReception()
	{
		StartCoroutine( "TimedExecution");
	}
	
	IEnumerator TimedExecution()
	{
		// Waits until GameData exists so the executed flag can be read.
		while( GameData.sInstance == null)
		{
			yield return null;
		} 
		
		if( GameData.IsSetVariable( kExecutedVariable))
		{
			yield break;
		}
		
		// Balanced by InputManager.Pop in Callback, which runs only after the event started in
		// RandalEndCallback finishes.
		InputManager.Push( InputManager.LOCK_ACTION);
		
		Renderer[] renderers = mEscombros.GetComponentsInChildren<Renderer>();
		for( int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = false;
		
		// Set before the next yield, so a second message that arrives during the sequence finds it
		// set and exits.
		GameData.SetVariable( kExecutedVariable);
		
		mRandal.SetRendererStatus( false);
		
		// Moves the hidden character so that RandalEndCallback shows it again at
		// mRandalAnimPosition.
		mRandal.SetPosition( mRandalAnimPosition);
	
		mRandalTk2D.renderer.enabled = true;
		mEscalera.renderer.enabled = true;
		mBarra.renderer.enabled = true;
		mMaceta.renderer.enabled = true;
		
		SecondaryCamera.sInstance.FadeIn( 0.1f);
		SecondaryCamera.SetLock( true);
		
		yield return new WaitForSeconds(0.42f);
		
		mRandalTk2D.animationCompleteDelegate = RandalEndCallback;
		mRandalTk2D.animationEventDelegate = RandalEventCallback;
		
		mRandalTk2D.Play();
		mEscalera.Play();
		mBarra.Play();
		mMaceta.Play();
		
		mVagabondPupils.NewSpeaker( mRandalEyes);
		
		StartCoroutine( "MoveEscalera");
		StartCoroutine( "MoveMaceta");
		
		
	}
	
	/// <summary>
	/// Every frame event other than "sustoSonido" plays mRandalGroundSound, with the sprite's audio
	/// volume multiplied by the FX volume.
	/// </summary>
	public void RandalEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "sustoSonido")
		{
			SoundReference.Play("susto");
		}
		else
		{
		mRandalTk2D.audio.volume = mRandalTk2D.audio.volume * SoundReference.GetVolume( SoundReference.SourceType.FX);
		mRandalTk2D.audio.PlayOneShot( mRandalGroundSound);
		}
	}
	
	public void RandalEndCallback( tk2dAnimatedSprite sprite, int id)
	{
		mRandalTk2D.renderer.enabled = false;
		mRandal.SetRendererStatus( true);
		
		// Hands control to the persisted event. Callback runs when that event finishes and unlocks
		// camera and input whatever bool it receives.
		Persistence.GetEvent( mAutoEventID).ExecuteActions( IEvent.EventMode.NORMAL, Callback, null);
	}
	
	public void Callback( bool aborted)
	{
		SecondaryCamera.SetLock( false);

		InputManager.Pop();
	}
	
	
	IEnumerator MoveEscalera()
	{
		Vector2 escaleraSpeed;
		// Sets a constant velocity from the current position to the target: start x 0, target x
		// 2.2 and a time of 0.25 s give 8.8 units per second.
		escaleraSpeed.x = ( mEscaleraTarget.x - mEscalera.transform.position.x) / mEscaleraMovementTime;
		escaleraSpeed.y = ( mEscaleraTarget.y - mEscalera.transform.position.y) / mEscaleraMovementTime;
		
		Vector3 escaleraPosition = mEscalera.transform.position;
		Vector3 escaleraStartPosition = mEscalera.transform.position;
		
		// The wait is split in half so that mAudioclip plays at the midpoint; movement begins
		// after the full mEscaleraWaitTime.
		yield return new WaitForSeconds( mEscaleraWaitTime *0.50f);
		
		audio.volume = audio.volume * SoundReference.GetVolume( SoundReference.SourceType.FX);
		audio.PlayOneShot( mAudioclip);
		
		yield return new WaitForSeconds( mEscaleraWaitTime *0.50f);
		
		
		float startTime = Time.time;
		// Position is computed from elapsed time rather than added up frame by frame, so the frame
		// rate does not change the path.
		while( Time.time - startTime < mEscaleraMovementTime)
		{
			escaleraPosition.x = escaleraStartPosition.x + escaleraSpeed.x * (Time.time - startTime); 
			escaleraPosition.y = escaleraStartPosition.y + escaleraSpeed.y * (Time.time - startTime);
			
			mEscalera.transform.position = escaleraPosition;
			
		    yield return null;			
		}
		
		// Snaps to the exact target because the last frame inside the loop stops short of it.
		escaleraPosition.x = mEscaleraTarget.x;
		escaleraPosition.y = mEscaleraTarget.y;
		
		mEscalera.transform.position = escaleraPosition;
	}
	
	IEnumerator MoveMaceta()
	{
		Vector2 macetaSped;
		macetaSped.x = ( mMacetaTarget.x - mMaceta.transform.position.x) / mMacetaMovementTime;
		macetaSped.y = ( mMacetaTarget.y - mMaceta.transform.position.y) / mMacetaMovementTime;
		
		Vector3 macetaPosition = mMaceta.transform.position;
		Vector3 macetaStartPosition = mMaceta.transform.position;
		
		// Waits mEscaleraWaitTime, so mMaceta starts moving at the same moment as mEscalera.
		yield return new WaitForSeconds( mEscaleraWaitTime);
		
		float startTime = Time.time;
		while( Time.time - startTime < mMacetaMovementTime)
		{
			macetaPosition.x = macetaStartPosition.x + macetaSped.x * (Time.time - startTime); 
			macetaPosition.y = macetaStartPosition.y + macetaSped.y * (Time.time - startTime);
			
			mMaceta.transform.position = macetaPosition;
			
		    yield return null;			
		}
		
		macetaPosition.x = mMacetaTarget.x;
		macetaPosition.y = mMacetaTarget.y;
		
		mMaceta.transform.position = macetaPosition;
	}
}
