/*
 * Drives a character rig from the keyboard. C and V make mBodyExpression speak clipA or clipB
 * while mSecondaryArms waves for the clip's length. Keys 1 and 2 toggle eyebrow clips between
 * forward and "Inv" playback. Keys 3 and 4 ease the head's z rotation toward mTargetRotation or
 * toward zero. The checks form an else-if chain, so at most one key is handled per frame.
 */
using UnityEngine;
using System.Collections;

public class RodController : MonoBehaviour
{
	public BodyExpression mBodyExpression;
	public AudioClip clipA;
	public AudioClip clipB;

	public tk2dAnimatedSprite mSecondaryArms;
	public tk2dAnimatedSprite mEyebrows;

	public Transform mHeadTransform;

	private bool mvFirstIsPlayed = false;
	private bool mvSecondIsPlayed = false;

	public float firstRandomMin = 2;
	public float firstRandomMax = 7;

	public float secondRandomMin = 2;
	public float secondRandomMax = 6;
	
	public string anim = "Arm";
	public string animInv = "ArmInv";

	public string mEyebrowAnim1 = "Eyebrow";
	public string mEyebrowAnim2 = "Eyebrow2";

	public float mRotationSpeed = 3f;
	public float mTargetRotation = 3;

	void Awake()
	{
		// This object must be the child of an object with an NPC component; otherwise GetComponent
		// returns null and the call throws.
		transform.parent.GetComponent<NPC>().Startup();
	}

	void Update()
	{
		// Habla A
		if( Input.GetKeyDown( KeyCode.C ) )
		{
			StartCoroutine( "ArmsPlay", clipA.length );
			mBodyExpression.Speak( clipA, FacialExpression.Expressions.NEUTRO );
		}
		// HablaB
		else if( Input.GetKeyDown( KeyCode.V ) )
		{
			mBodyExpression.GetComponentInChildren<EyelidControl>().MoveTopEyelid( 0.0f, 30.0f );
			StartCoroutine( "ArmsPlay", clipB.length );
			mBodyExpression.Speak( clipB, FacialExpression.Expressions.SORPRESA );
		}
		// Expression primary
		else if( Input.GetKeyDown( KeyCode.Alpha1 ) )
		{
			// Records which way the eyebrow clip last played, so each press plays the opposite
			// direction.
			if( !mvFirstIsPlayed )
			{
				mEyebrows.Play( mEyebrowAnim1 );
			}
			else
			{
				mEyebrows.Play( mEyebrowAnim1 + "Inv" );
			}
			mvFirstIsPlayed = !mvFirstIsPlayed;
		}
		// Expression secondary
		else if( Input.GetKeyDown( KeyCode.Alpha2 ) )
		{	
			if( !mvSecondIsPlayed )
			{
				mEyebrows.Play( mEyebrowAnim2 );
			}
			else
			{
				mEyebrows.Play( mEyebrowAnim2 + "Inv" );
			}
			mvSecondIsPlayed = !mvSecondIsPlayed;
		}
		// Rotate start
		else if( Input.GetKeyDown( KeyCode.Alpha3 ) )
		{	
			// StopAllCoroutines also stops a running ArmsPlay, not only the other rotation
			// coroutine.
			StopAllCoroutines();
			StartCoroutine( "StartRotation" );
		}
		// Rotate end
		else if( Input.GetKeyDown( KeyCode.Alpha4 ) )
		{
			StopAllCoroutines();
			StartCoroutine( "EndRotation" );
		}
	}

	IEnumerator ArmsPlay( float length )
	{
		float startTime = Time.time;
		float elapsedTime = Time.time - startTime;
		
		while( elapsedTime < length )
		{	
			// Check if we have enough time to use the arm animation.
			if( ( mSecondaryArms.GetClipByName( anim ).frames.Length / 6f ) < (length - elapsedTime) )
				mSecondaryArms.Play( anim );
			else
				break;
			
			// Wait
			yield return new WaitForSeconds( Random.Range( firstRandomMin, firstRandomMax ) );
			mSecondaryArms.Play( animInv );
			yield return new WaitForSeconds( Random.Range( secondRandomMin, secondRandomMax ) );

			elapsedTime = Time.time - startTime; 
		}
	}

	IEnumerator StartRotation()
	{
		Vector3 rotation = mHeadTransform.rotation.eulerAngles;
		while( rotation.z < mTargetRotation )
		{
			rotation.z = Mathf.Lerp( rotation.z, mTargetRotation, mRotationSpeed * Time.deltaTime );
			mHeadTransform.rotation = Quaternion.Euler( rotation );
			yield return null;
		}
	}

	IEnumerator EndRotation()
	{
		Vector3 rotation = mHeadTransform.rotation.eulerAngles;
		while( rotation.z < mTargetRotation )
		{
			rotation.z = Mathf.Lerp( rotation.z, 0.0f, mRotationSpeed * Time.deltaTime );
			mHeadTransform.rotation = Quaternion.Euler( rotation );
			yield return null;
		}
		rotation.z = 0.0f;
		mHeadTransform.rotation = Quaternion.Euler( rotation );
	}
}
