/*
 * Moves this object upward toward a target height and slows it near the top, then reports arrival
 * through a callback. Startup must run first, and only once, because each call lowers mTop by 384
 * and recomputes the speed. Run then enables Update, starts both clouds and schedules the rat's
 * entrance.
 */
using UnityEngine;

public class CallejonBarCamera : MonoBehaviour 
{
	// Callback
	
	public delegate void Callback ();
	
	
	// Editor settings
	
	public float mBaseTime = 10f;
	public float mTime = 10f;
	public float mTop = 100f;
	public float mSpeedReduce = 0.5f;
	public float mSpeedReduceDistance = 100f;
	public BackgroundMovement mNubeDerecha;
	public BackgroundMovement mNubeIzquierda;	
	public tk2dAnimatedSprite mRata;
	
	// Private
	
	float mvSpeed = 10f;	
	Callback mvCallback;
	

	public void Startup()
	{
		enabled = false;
		mTop = mTop - 384f;
		// Speed is chosen so the climb would take mTime seconds. Example: mTop 100 becomes -284;
		// starting at y -500 with mTime 10 gives 21.6 units per second.
		mvSpeed = (mTop - transform.position.y) / mTime;		
		mNubeDerecha.Setup(mBaseTime, mTime);
		mNubeIzquierda.Setup(mBaseTime, mTime);
	}
	
	
	public void Run(Callback callback)
	{
		mvCallback = callback;
		enabled = true;
		mNubeDerecha.Run();
		mNubeIzquierda.Run();
		StartCoroutine("RatDelayedStart");
	}

	
	// Coroutines
	
	System.Collections.IEnumerator RatDelayedStart()
	{
		yield return new WaitForSeconds(4f);
		mRata.renderer.enabled = true;			
		mRata.Play();
		SoundReference.Play("RataIntro");
	}
		
	
	// Unity
	
	void Update()
	{			
		Vector3 position = transform.position;
		
		position.y += Time.deltaTime * mvSpeed;
		if (position.y > mTop)
			position.y = mTop;
		
		// Within mSpeedReduceDistance of the top, speed drops by mSpeedReduce per second; Finish
		// fires once it goes negative.
		if (mTop - position.y < mSpeedReduceDistance)
		{
			mvSpeed -= Time.deltaTime * mSpeedReduce;		
			if (mvSpeed < 0f)
			{
				enabled = false;
				Finish();
			}
		}
		
		transform.position = position;		
	}

	
	void Finish()
	{
		mvCallback();
	}
	
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(-3000f, mTop, 0f), new Vector3(3000f, mTop, 0f));
	}
}
