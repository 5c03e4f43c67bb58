/*
 * Swaps the NPC in mMurrayPuppet for an animated sprite and walks this object in two accelerating
 * legs, first to mDestination0 and then to mDestination, scaling it toward each leg's target scale
 * on the way. The second leg starts from wherever the first one stopped. After a stop clip
 * finishes, the coroutine shows mMurrayPuppet2, hides the sprite and invokes the callback that Run
 * stored.
 */
using UnityEngine;
using System.Collections;

public class MurrayCalleMatt : MonoBehaviour
{
	public tk2dAnimatedSprite mMurraySprite;
	
	public GameObject mMurrayPuppet;
	
	public GameObject mMurrayPuppet2;
	
	public Vector3 mDestination0 = new Vector3(-259.7907f,-373.3171f,106.653f);
	
	public Vector3 mDestination = new Vector3(-259.7907f,-373.3171f,106.653f);
	
	public float mTargetScale0 = 0.6055213f;
	public float mTargetScale = 0.6055213f;
	
	public float mSpeed0 = 15.0f;
	public float mSpeed = 10.0f;
		
	public float mAccel = 1.0f;
	
	public string mWalkForward = "MurrayAndaF";
	
	public string mWalkBackwards = "MurrayAndaE";
	
	public string mTurn = "MurrayVuelta";
	
	/// <summary>
	/// Set by Run and invoked at the very end of RunCoroutine.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	
	public void Run(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		StartCoroutine("RunCoroutine");
	}
	
	IEnumerator RunCoroutine()
	{
		mMurrayPuppet.GetComponent<NPC>().SetStatus(false);
		mMurrayPuppet.GetComponent<NPC>().SetVisibility(false);
		mMurrayPuppet.SetActive(false);
		mMurraySprite.renderer.enabled = true;
		
		mMurraySprite.Play(mWalkForward);
		SoundReference.Play("PasosMurray");
		
		Vector3 position = transform.position;
		float startScale = transform.localScale.x;
		float scale = transform.localScale.x;
		
		Vector3 direction = (mDestination0 - position).normalized;
		float startTime = Time.time;
		float distance = (mDestination0 - position).magnitude;
		// Leg duration from distance = v*t + a*t*t/2: with mSpeed0 15, mAccel 1 and distance 100
		// it is -15 + sqrt(425), about 5.62 s, which spreads the scale change over the leg.
		float totalTime = Mathf.Abs((-mSpeed0 + Mathf.Sqrt( mSpeed0 * mSpeed0 - 2.0f * mAccel * -distance))/mAccel);
		float lastSpeed = mSpeed0;
		
		float currentDistance = (position - mDestination0).sqrMagnitude;
        float lastDistance = float.MaxValue;
        // Stops within sqrt(5), about 2.24 units, or on the first frame the distance grows, which
        // catches an overshoot.
        while (currentDistance > 5.0f && currentDistance < lastDistance)
        {
            float newSpeed = lastSpeed + mAccel * Time.deltaTime;
            // Moves by the mean of the frame's start and end speeds, so travel matches the
            // accelerated motion.
            position += direction * (( lastSpeed + newSpeed ) * 0.5f) * Time.deltaTime;
            lastSpeed = newSpeed;

            transform.position = position;
            // Mathf.Lerp clamps its factor, so the scale holds at mTargetScale0 once totalTime has
            // passed.
            scale = Mathf.Lerp(startScale, mTargetScale0, ( Time.time - startTime ) /totalTime);
            transform.localScale = new Vector3(scale, scale, 1.0f);
            yield return null;
            lastDistance = currentDistance;
            currentDistance = (position - mDestination0).sqrMagnitude;
        }
        
        
        
        direction = (mDestination - position).normalized;
		startScale = transform.localScale.x;
		scale = transform.localScale.x;
		
		direction = (mDestination - position).normalized;
		startTime = Time.time;
		distance = (mDestination - position).magnitude;
		totalTime = Mathf.Abs((-mSpeed + Mathf.Sqrt( mSpeed * mSpeed - 2.0f * mAccel * -distance))/mAccel);
		lastSpeed = mSpeed;
		
		currentDistance = (position - mDestination).sqrMagnitude;
        lastDistance = float.MaxValue;
        // Tighter stop radius than the first leg: sqrt(0.1), about 0.32 units.
        while (currentDistance > 0.1f && currentDistance < lastDistance)
        {
            float newSpeed = lastSpeed + mAccel * Time.deltaTime;
            position += direction * (( lastSpeed + newSpeed ) * 0.5f) * Time.deltaTime;
            lastSpeed = newSpeed;

            transform.position = position;
            scale = Mathf.Lerp(startScale, mTargetScale, ( Time.time - startTime ) /totalTime);
            transform.localScale = new Vector3(scale, scale, 1.0f);
            yield return null;
            lastDistance = currentDistance;
            currentDistance = (position - mDestination).sqrMagnitude;
        }
        
        // Snaps to the exact end point, since the loop can stop short of it or past it.
        transform.position = mDestination;
        
		mMurraySprite.Play("Parar");
		SoundReference.Stop("PasosMurray");
		
		// The second puppet is shown only after the stop clip ends.
		while(mMurraySprite.Playing)
			yield return null;
		
		mMurrayPuppet2.GetComponent<NPC>().SetStatus(true);
		mMurrayPuppet2.GetComponent<NPC>().SetVisibility(true);
		
		mMurraySprite.renderer.enabled = false;
		mvCallback();
	}
}
