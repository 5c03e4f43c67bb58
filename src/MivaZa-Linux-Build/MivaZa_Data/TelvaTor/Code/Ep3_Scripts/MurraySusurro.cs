/*
 * Walks the whisper sprite along one of three scripted routes chosen by an integer mode, then
 * invokes the stored callback. Mode 0 walks backwards to mDestination and plays the whisper clip,
 * mode 1 turns and walks forward to mSecondDestination, and mode 2 walks backwards to
 * mThirdDestination and plays a stop clip. In every walk each frame's step is multiplied by the
 * current scale, and the scale is read from the scene's ScaleSystem at the new position, so the
 * sprite moves slower and looks smaller where that scale is low.
 */
using UnityEngine;
using System.Collections;

public class MurraySusurro: MonoBehaviour
{
	
	public tk2dAnimatedSprite mMurraySusurro;
	
	public Vector3 mDestination = new Vector3(-259.7907f,-373.3171f,106.653f);
	
	public Vector3 mSecondDestination = new Vector3(-602.1176f,-1163.638f,106.653f);
	
	public Vector3 mThirdDestination = new Vector3(453.0f,-207.0f,106.0f);
	
	public float mTargetScale = 0.6055213f;
	
	public float mScaleCorrectionFactor = 0.5f;
	
	public float mScaleSpeed = 1.0f;
	
	public float mSpeed = 10.0f;
	
	public string mWalkForward = "MurrayAndaF";
	
	public Vector3 mForwardOffset = Vector3.zero;
	
	public string mWalkBackwards = "MurrayAndaE";
	
	public Vector3 mBackwardsOffset = Vector3.zero;
	
	public string mTurn = "MurrayVuelta";
	
	public string mWhispers = "MurraySusurro";
	
	public string mStopBackwards = "MurrayParaEspaldas";
	
	protected MultiplexedAnimation.Callback mpCallback;
	
	public void Run(MessageInfo.MessageParameters parameters)
	{
		mpCallback = parameters.mCallback;
		
		// Without a first parameter the coroutine does not start and the callback is not invoked;
		// int.Parse throws on text that is not an integer.
		if(parameters.mParameters != null && parameters.mParameters.Length > 0 && parameters.mParameters[0] != null)
		{
			StartCoroutine("RunCoroutine", int.Parse(parameters.mParameters[0]));
		}
	}
	
	IEnumerator RunCoroutine(int mode)
	{		
		// Applied before the mode is checked, so all three walks start from the offset position.
		transform.position += mBackwardsOffset;
		
		Vector3 position = transform.position;
		
		// Mode 0 target; the offset is taken off again when the walk ends.
		Vector3 offsettedDestination = mDestination + mBackwardsOffset;
		
		float scale = transform.localScale.x;
		
		ScaleSystem ss = FindObjectOfType(typeof(ScaleSystem)) as ScaleSystem;
		
		Vector3 direction = (offsettedDestination - position).normalized;
		
		float currentDistance = 0.0f;
		float lastDistance = float.MaxValue;
		
		if(mode == 0)
		{	
			SoundReference.Play("pasosMurray");
			mMurraySusurro.Play(mWalkBackwards);
			currentDistance = (position - offsettedDestination).sqrMagnitude;
				
			// Ends within sqrt(0.1) units of the target or once the distance stops shrinking. Step
			// size follows scale: mSpeed 10, scale 0.6 and a 0.02 s frame move 0.12 units.
			while(currentDistance > 0.1f && currentDistance < lastDistance)
			{
				position += direction * mSpeed * scale * Time.deltaTime;
				transform.position = position;
		        scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
		        transform.localScale = new Vector3(scale, scale, 1.0f);
		        yield return null;
		        lastDistance = currentDistance;
		        
		        
		        currentDistance = (position - offsettedDestination).sqrMagnitude;			
			}
			
			SoundReference.Stop("pasosMurray");
			// Equals mDestination, cancelling the backwards offset added at the start.
			transform.position = offsettedDestination - mBackwardsOffset;
			SoundReference.Play("SUSURRO");
			mMurraySusurro.Play(mWhispers);
			
			while(mMurraySusurro.Playing)
				yield return null;
		}
		else if(mode == 1)
		{
			offsettedDestination = mSecondDestination + mForwardOffset;
			direction = (offsettedDestination - position).normalized;
			
			mMurraySusurro.Play(mTurn);
			while(mMurraySusurro.Playing)
				yield return null;
			
			SoundReference.Play("pasosMurray");
			mMurraySusurro.Play(mWalkForward);
			
			currentDistance = (position - offsettedDestination).sqrMagnitude;
				
			while(currentDistance > 0.1f && currentDistance < lastDistance)
			{
				position += direction.normalized * mSpeed * scale * Time.deltaTime;
				transform.position = position;
		        scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
		        transform.localScale = new Vector3(scale, scale, 1.0f);
		        yield return null;
		        lastDistance = currentDistance;
		        
		        
		        currentDistance = (position - offsettedDestination).sqrMagnitude;			
			}
			
			SoundReference.Stop("pasosMurray");
			// Unlike mode 0, the forward offset stays in the final position.
			transform.position = offsettedDestination;
			
		}
		else if(mode == 2)
		{
			SoundReference.Play("pasosMurray");
			mMurraySusurro.Play(mWalkBackwards);
			// No offset is added to this target.
			offsettedDestination = mThirdDestination;
			direction = (offsettedDestination - position).normalized;
			currentDistance = (position - offsettedDestination).sqrMagnitude;
				
			while(currentDistance > 0.1f && currentDistance < lastDistance)
			{
				position += direction * mSpeed * scale * Time.deltaTime;
				transform.position = position;
		        scale = ss.GetScaleAt(position) * mScaleCorrectionFactor;
		        transform.localScale = new Vector3(scale, scale, 1.0f);
		        yield return null;
		        lastDistance = currentDistance;
		        
		        currentDistance = (position - offsettedDestination).sqrMagnitude;			
			}
			
			SoundReference.Stop("pasosMurray");
			mMurraySusurro.Play(mStopBackwards);
			transform.position = offsettedDestination;
			while(mMurraySusurro.Playing)
					yield return null;
		}
		
		// Any other mode value comes straight here and waits one frame before the callback.
		yield return null;
		
		if(mpCallback != null)
				mpCallback.Invoke();
	}
}
