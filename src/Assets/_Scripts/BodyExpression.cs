using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BodyExpression : MonoBehaviour
{
	// Data passed to the deactivation coroutine.
	public struct CoroutineStruct
	{
		// Callback function to call after.
		public ActivationCompleteCallback mCallback;
		
		// If true, deactivation happens without waiting.
		public bool mFastSwitch;
		
		// Checks for a null delegate before calling.
		public void Execute()
		{
			if(mCallback != null)
				mCallback();
		}
	}
	
	// Declaration of the automated body poses.
	[System.Serializable]
	public class BodyPoseTransition
	{
		// Index of the next pose to be executed.
		public int mNextPose = 0;
		
		// Animation of the transition.
		public string mAnimation;
		
		// If false, the transition is not chosen while speaking and the mouth follows its keyframes.
		public bool mIsTalking = true;
		
		// Bit mask of the expressions this transition is valid for.
		public int mExpressionMask = 15;
		
		// The length in seconds of the transition animation.
		public float mLength = 1.0f;
		
		// Head animation rotations.
		public float[] mHeadRotationKeyframes;
		
		// Head animation positions.
		public Vector2[] mHeadPositionKeyframes;
		
		// Mouth state along the transition, what keyframe it will use.
		public string[] mMouthKeyframes;
		
		// Eyelids targets after being executed.
		public Vector2 mEyelidsTargets;
		
		// Eyebrows animation.
		public string mEyeBrowAnimation;
		
		// Animation to trigger after this one is finished.
		public string mPlayAnimWhenFinished = string.Empty;
	}
	
	// Declaration of the body poses.
	[System.Serializable]
	public class BodyPose
	{
		// Pose name as an identifier.
		public string mName;
		
		// All the possible transitions after a pose.
		public BodyPoseTransition[] mNextPoses = null;
	}
	
	// Structure to include all the configuration of an animation curve with keyframes.
	[System.Serializable]
	public struct KeyableConfig
	{
		// Array of keyframes to interpolate betwen.
		public Keyframing.CustomKeyFrame[] mKeyframes;
		
		// Keyable element to use.
		public KeyableElement mKeyableElement;
	}
	
	// Pause per expression to wait until deactivation is completed.
	public const float kWaitForDeactivate = 0.8f;
	
	// Public reference to arms transforms.
	public Transform mArms = null;
	
	// All the poses in the expression.
	public BodyPose[] mPoses = null;

	// Transform reference to the head.
	public Transform mHead = null;
	
	// Each time "Speaking" is called, this specifies a base amount of more poses will be added to play.
	public float mBaseRandomAddedPoseTime = 0.1f;

	// These are added per pose, not for the full amount of speaking.
	public Vector2 mAddedPoseTimeRange = new Vector2(0.3f, 0.6f);
	
	// When a pose will be played, the time left must be greater than the length of it's animation plus this margin.
	public float mPoseValidityMarginTime = 1.0f;
	
	public string mSetAnimationOnCancel = string.Empty;

	private List<ArmsAnimationEventCallback> mvAnimationEventCallbacks = new List<ArmsAnimationEventCallback>();

	// Reference to the facial expression transform.
	private FacialExpression mvFacialExpression = null;

	// Current active pose, for transitions.
	private BodyPose mvCurrentPose = null;

	// A queue of transitions to execute in sequence.
	private Queue<int> mvTransitionQueue = null;

	// The time left of the clip speak, used for timings of new poses to avoid exceding time.
	private float mvFreeLength = 0.0f;

	// Counter to avoid repetitive idle animations
	private int mvLastAcceptedRandom = -1;
	
	// Script to control the character's arms.
	private ArmsControl mvArmsControl  = null;
	
	// Current head position, to apply animations.
	private Vector3 mvHeadLocalPosition = Vector3.zero;
	
	// Current head rotation, to apply animations.
	private Quaternion mvHeadRotation = Quaternion.identity;
	
	// Current transition reference for the current timed animations.
	private BodyPoseTransition mvCurrentTransition = null;

	// Callback to custom animations.
	private CustomPoseCallback mvCallback = null;
	
	// Animation mode disables current animation controller to allow custom animations and return to default.
	private bool mvAnimationMode = false;

	// Animation pending for return.
	private string mvPendingAnimRestore = string.Empty;
		
	// Eyebrow expression controller.
	private EyebrowControl mEyebrows = null;

    private bool mvAutoPoseLocked = false;

    public void LockAutoPose(bool status)
    {
        mvAutoPoseLocked = status;
    }

	// Retrieves the facial expression transform.
	public void Startup()
	{
		mvFacialExpression = GetComponentInChildren<FacialExpression>();
		if(mvFacialExpression != null)
			mvFacialExpression.Startup();
		
		mvCurrentPose = mPoses[0];
		
		mvArmsControl = mArms.GetComponent<ArmsControl>();
		mvArmsControl.Startup();
		mvArmsControl.SetOnCancelAnimation(mSetAnimationOnCancel);
		
		mvHeadLocalPosition = mHead.localPosition;
		mvHeadRotation = mHead.localRotation;
		
		mEyebrows = GetComponentInChildren<EyebrowControl>();
	}
	
	// If it deactivates, the bodies are completely hidden, not rendered, also it reacts with a different facial expression.
	public void SetActive(bool enable, ActivationCompleteCallback callback, bool fast = false)
	{
		if(!enable)
		{
			CoroutineStruct cs = new CoroutineStruct();
			cs.mCallback = callback;
			cs.mFastSwitch = fast;
			
			if(!gameObject.activeSelf)
			{
				callback();
			}
			else
			{
				StartCoroutine("DeactivateCoroutine", cs);
			}
		}
		else
		{
			gameObject.SetActive(true);
			
			if(callback != null)
				callback();
		}
	}
	
	// This coroutine just waits for some time, then commands back to the monobehavior to deactivate. 
	IEnumerator DeactivateCoroutine(CoroutineStruct callback)
	{
		// Eyelids
		GetComponentInChildren<PupilControl>().MoveTo(new Vector2(-0.85f, 0.0f));
		GetComponentInChildren<EyelidControl>().MoveTopEyelid(0.9f, 150.0f);
		mEyebrows.SetExpression(FacialExpression.Expressions.ENFADO);
		
		// Assuming only the front mode can dissapear
		if(mAreArmsFlipped && !callback.mFastSwitch)
		{
			yield return new WaitForSeconds(kWaitForDeactivate);
		}
		
		gameObject.SetActive(false);
		callback.Execute();
	}

	// Use this function to communicate what is to be said at this pose, along with the expression.
	// It updates the expression, provides lipsync data for the mouth, and then adds alltransition poses 
	//   until timeout or maximum amount (popping of old).
	// Last, it computes internally the sequence of poses for the animations to be played.
	public void Speak(AudioClip clip, FacialExpression.Expressions expression)
	{
		// Visual expression first.
		mvFacialExpression.SetExpression(expression);
		
		// Mouth control and playing of audio.
		mvFacialExpression.SendMouthAudio(clip);
		
		if(mvAutoPoseLocked)
        {
			return;
		}

		// Extra randomization of arms and body.
		QueueRandomize(clip.length, expression);

		// Stop current update of arms
		StopAllCoroutines();
		
		// Play the animations if the controller requires us to do so.
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine("PlayQueue");
		}
		else if(mvCallback != null)
		{
			mvCallback();
			mvCallback = null;
		}
	}
	
	// This is a recursive function that searches a valid sequence of animations and idles to play that doesn't exceed the length of the speak.
	public void QueueRandomizeRecursive(float clipLength, FacialExpression.Expressions expression, float remainingTime, int lastPose)
	{
		// Compute current added pose time.
		float addedTime = Random.Range(mAddedPoseTimeRange.x, mAddedPoseTimeRange.y);
		
		if(remainingTime < (clipLength * (mBaseRandomAddedPoseTime + addedTime)))
		{
			if(lastPose != 0)
			{
				// Manual return to idle if curernt pose is not the defaul.
				mvTransitionQueue.Enqueue(0);
				if(mPoses[lastPose].mNextPoses[0].mNextPose != 0)
				{
					mvTransitionQueue.Enqueue(0);
				}
			}
			mvFreeLength = remainingTime;
			return;
		}
		
		// Choose a random pose from the valid ones to play and lipsync to be added to the current sequence.
		int choice = Random.Range(0, mPoses[lastPose].mNextPoses.Length);
		int counter = 0;
		while(mPoses[lastPose].mNextPoses[choice].mLength * 2.0f + mPoseValidityMarginTime > remainingTime
		   || !CheckMask(mPoses[lastPose].mNextPoses[choice].mExpressionMask, expression)
		   || (mvLastAcceptedRandom == mPoses[lastPose].mNextPoses[choice].mNextPose && mPoses[lastPose].mNextPoses.Length > 1)
		   || !mPoses[lastPose].mNextPoses[choice].mIsTalking
		     )
		{
			if(++counter >= mPoses[lastPose].mNextPoses.Length) 
			{
				break;
			}
			choice = (choice + 1) % mPoses[lastPose].mNextPoses.Length;
		}
		
		if(counter >= mPoses[lastPose].mNextPoses.Length)
		{
			if(lastPose != 0)
			{
				// Manual return to idle if curernt pose is not the defaul.
				mvTransitionQueue.Enqueue(0);
				if(mPoses[lastPose].mNextPoses[0].mNextPose != 0)
				{
					mvTransitionQueue.Enqueue(0);
				}
			}
			mvFreeLength = remainingTime;
			return;
		}
		
		// Decrease remaining time by the chosen pose.
		remainingTime -= (mPoses[lastPose].mNextPoses[choice].mLength * 2) + mPoseValidityMarginTime;
		
		mvTransitionQueue.Enqueue(choice);
		
		// Loop for next pose transitions if a valid pose is chosen.
		int nextPose = mPoses[lastPose].mNextPoses[choice].mNextPose;
		if(mPoses[lastPose].mNextPoses[choice].mNextPose != 0)
		{
			mvLastAcceptedRandom = mPoses[lastPose].mNextPoses[choice].mNextPose;
		}
		
		QueueRandomizeRecursive(clipLength, expression, remainingTime, nextPose);
	}
	
	// Randomizer delegate function, it calls the recursive internal function, deletes previously computed randoms and builds a sequence.
	public void QueueRandomize(float clipLength, FacialExpression.Expressions expression)
	{
		// Delete previous queue.
		mvTransitionQueue = new Queue<int>();
		if(mPoses.Length == 0 || mPoses[0].mNextPoses.Length == 0)
			return;
		
		// Initial call for pose zero, which is the doing nothing pose.
		QueueRandomizeRecursive(clipLength, expression, clipLength - 1.0f, 0);
	}
	
	// Cancels any animation and pending expression or movements relative to the last speak function.
	public void Cancel()
	{
		StopAllCoroutines();
		
		if(mvAutoPoseLocked)
        {
			return;
		}

		if(mPoses.Length > 0 && mPoses[0].mNextPoses.Length > 0)
		{
			mvArmsControl.Cancel(mPoses[0].mNextPoses[0].mAnimation);
			AnimationCompleteDelegate(null, 0);
		}
		
		mvFacialExpression.Cancel();
		
		if(!string.IsNullOrEmpty(mvPendingAnimRestore))
		{
			mArms.GetComponent<tk2dAnimatedSprite>().Play(mvPendingAnimRestore);
			
			mvPendingAnimRestore = string.Empty;
		}
		else if(!string.IsNullOrEmpty(mSetAnimationOnCancel))
		{
			mArms.GetComponent<tk2dAnimatedSprite>().Play(mSetAnimationOnCancel);
		}

	}

	// Deal with an internal queue of transitions to play, and set up that are defined in the poses.
	IEnumerator PlayQueue()
	{
		if(mPoses.Length == 0 || mPoses[0].mNextPoses.Length == 0)
			yield break;
		
		if (mvTransitionQueue.Count == 0)
		{
			// No transitions queued
			mvArmsControl.Cancel(mPoses[0].mNextPoses[0].mAnimation);
			mHead.localPosition = mvHeadLocalPosition;
			mHead.localRotation = mvHeadRotation;
			yield break;
		}
		float remainingTime = mvFreeLength;

		mvAnimationMode = false;
		mvCurrentPose = mPoses[0];
		
		mvArmsControl.SetAnimationCompleteDelegate(null);
		mvCurrentTransition = mvCurrentPose.mNextPoses[mvTransitionQueue.Dequeue()];
		
		// Initial pause
		float waitTime = Random.Range(0.1f, remainingTime * 0.3f);
		remainingTime -= waitTime;
		yield return new WaitForSeconds(waitTime);
		
		mvCurrentPose = mPoses[mvCurrentTransition.mNextPose];
		
		mvFacialExpression.SetEyeLids(mvCurrentTransition.mEyelidsTargets);
		mvArmsControl.Play(mvCurrentTransition.mAnimation, AnimationEventDelegate, null);
		if(mvCurrentTransition.mEyeBrowAnimation.Length > 0)
		{
			mEyebrows.Play(mvCurrentTransition.mEyeBrowAnimation);
		}
		yield return new WaitForSeconds(mvCurrentTransition.mLength);
		
		// Poses in the middle of the sequence
		while(mvTransitionQueue.Count > 1)
		{
			mvCurrentTransition = mvCurrentPose.mNextPoses[mvTransitionQueue.Dequeue()];
			
			if(remainingTime >= 1.0f)
			{
				waitTime = Random.Range(1.0f, remainingTime * 0.5f);
				remainingTime -= waitTime;
				yield return new WaitForSeconds(waitTime);
			}
			
			mvCurrentPose = mPoses[mvCurrentTransition.mNextPose];
			mvFacialExpression.SetEyeLids(mvCurrentTransition.mEyelidsTargets);
			mvArmsControl.Play(mvCurrentTransition.mAnimation, AnimationEventDelegate, null);
			if(mvCurrentTransition.mEyeBrowAnimation.Length > 0)
			{
				mEyebrows.Play(mvCurrentTransition.mEyeBrowAnimation);
			}
			yield return new WaitForSeconds(mvCurrentTransition.mLength);
		}
		
		// Last pose
		mvCurrentTransition = mvCurrentPose.mNextPoses[mvTransitionQueue.Dequeue()];
		if(remainingTime >= 0.5f)
		{
			waitTime = Random.Range(0.5f, remainingTime - mvCurrentTransition.mLength);
			remainingTime -= waitTime;
			yield return new WaitForSeconds(waitTime);
		}
		
		mvFacialExpression.SetEyeLids(mvCurrentTransition.mEyelidsTargets);
		mvArmsControl.Play(mvCurrentTransition.mAnimation, AnimationEventDelegate, AnimationCompleteDelegate);
		if(mvCurrentTransition.mEyeBrowAnimation.Length > 0)
		{
			mEyebrows.Play(mvCurrentTransition.mEyeBrowAnimation);
		}
		mvCurrentPose = mPoses[mvCurrentTransition.mNextPose];
		
		// If there is a state machine pending, push it.
		if(!string.IsNullOrEmpty(mvCurrentTransition.mPlayAnimWhenFinished)) // At end of speak pose trigger event
		{
			mvPendingAnimRestore = mvCurrentTransition.mPlayAnimWhenFinished;
		}
		
		yield return new WaitForSeconds(mvCurrentTransition.mLength);
		
		if(!string.IsNullOrEmpty(mvPendingAnimRestore))
		{
			mvPendingAnimRestore = string.Empty;
			
			tk2dAnimatedSprite sprite = mArms.GetComponent<tk2dAnimatedSprite>();
			sprite.Play(mvCurrentTransition.mPlayAnimWhenFinished);
		}
	}
	
	public void AddPose(BodyPose pose)
	{
		if(mPoses == null)
		{
			mPoses = new BodyPose[1];
			mPoses[0] = pose;
			return;
		}
		
		BodyPose[] poses = mPoses;
		mPoses = new BodyPose[mPoses.Length + 1];
		
		for(int i = 0; i < poses.Length; i++)
		{
			mPoses[i] = poses[i];
		}
		
		mPoses[mPoses.Length - 1] = pose;
	}
	
	public void RemovePose(int index)
	{
		if(mPoses == null || mPoses.Length < 1)
			return;
		
		if(mPoses.Length == 1)
		{
			mPoses = new BodyPose[0];
			return;
		}
		
		BodyPose[] poses = mPoses;
		mPoses = new BodyPose[mPoses.Length - 1];
		
		int j = 0;
		for(int i = 0; i < poses.Length; i++)
		{
			if(i == index)
				continue;
			
			mPoses[j] = poses[i];
			j++;
		}

		for(int i = 0; i < mPoses.Length; i++)
		{
			if(mPoses[i].mNextPoses == null) continue;
			
			List<BodyPoseTransition> transitions = new List<BodyPoseTransition>(mPoses[i].mNextPoses);
			
			for(int j2 = 0; j2 < transitions.Count; j2++)
			{
				if(transitions[j2].mNextPose > index)
				{
					transitions[j2].mNextPose--;
				}
				else if(transitions[j2].mNextPose == index)
				{
					transitions.RemoveAt(j2);
					j2--;
				}

				mPoses[i].mNextPoses = transitions.ToArray();
			}
		}
	}
	
	public void AddEventCallback(ArmsAnimationEventCallback aaec)
	{
		mvAnimationEventCallbacks.Add(aaec);
	}

	// Delegate function to set up new states on animation triggers, to sync with animations.
	public void AnimationEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame animFrame, int frameNum)
	{
		// Notify of animation events.
		if(animFrame.eventInfo.ToLower().Contains("sound"))
		{
			string[] data = animFrame.eventInfo.Split(new char[] {' '});
			if(data.Length == 2)
			{
				SoundReference.Play(data[1]);
			}
		}
		
		if(mvAnimationEventCallbacks != null && mvAnimationEventCallbacks.Count > 0)
		{
			for(int i = mvAnimationEventCallbacks.Count - 1; i >= 0; i--)
			{
				mvAnimationEventCallbacks[i](animFrame.eventInfo);
			}
		}
		
		if(mvCurrentTransition == null
		   || mvCurrentTransition.mHeadPositionKeyframes == null
		   || mvCurrentTransition.mHeadPositionKeyframes.Length < 1)
		   return;
		
		if(frameNum >= mvCurrentTransition.mHeadPositionKeyframes.Length)
			return;
		
		mHead.localPosition = new Vector3(mvCurrentTransition.mHeadPositionKeyframes[frameNum].x,
		                                  mvCurrentTransition.mHeadPositionKeyframes[frameNum].y,
		                                  mHead.localPosition.z);

		Vector3 euler = mHead.localRotation.eulerAngles;
		euler.z = mvCurrentTransition.mHeadRotationKeyframes[frameNum];
		mHead.localRotation = Quaternion.Euler(euler);
		
		if(!mvCurrentTransition.mIsTalking)
		{
			mvFacialExpression.SetMouthSprite(mvCurrentTransition.mMouthKeyframes[frameNum]);
		}
	}
	
	// Delegate function to update animations on the last transition (idle).
	void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		if(!string.IsNullOrEmpty(mvPendingAnimRestore))
		{
			mvPendingAnimRestore = string.Empty;
			
			tk2dAnimatedSprite s = mArms.GetComponent<tk2dAnimatedSprite>();
			s.Play(mvCurrentTransition.mPlayAnimWhenFinished);
		}
		
		if(mvCallback != null)
		{
			CustomPoseCallback cpc = mvCallback;
			mvCallback = null;
			cpc();
		}
		
		if(mvCurrentTransition == null
		   || mvCurrentTransition.mHeadPositionKeyframes == null
		   || mvCurrentTransition.mHeadPositionKeyframes.Length < 1)
		{
			mvAnimationMode = false;
			return;
		}
		
		if(!mvAnimationMode)
		{
			mHead.localPosition = mvHeadLocalPosition;
			mHead.localRotation = mvHeadRotation;
		}
		
		mvAnimationMode = false;
		mvArmsControl.SetAnimationCompleteDelegate(null);
	}
	
	// Internal function check combination between a mask and an expression.
	bool CheckMask(int mask, FacialExpression.Expressions expression)
	{
		return ((mask & (1 << (int)(expression))) != 0);
	}
	
	public bool mAreArmsFlipped = true;
	public void SetDirection(CharacterAnimationManager.LookDirection direction)
	{
		switch(direction)
		{
		case CharacterAnimationManager.LookDirection.BACK_LEFT:
			if(!mAreArmsFlipped)
			{
				Quaternion rotation = transform.parent.rotation;
				rotation.y = 180.0f;
				transform.parent.rotation = rotation;
				
				mvHeadLocalPosition.z *= -1.0f;
				
				mvArmsControl.Flip();
				
				mAreArmsFlipped = true;
				mvFacialExpression.Flip();
			}
			break;
		case CharacterAnimationManager.LookDirection.BACK_RIGHT:
			if(mAreArmsFlipped)
			{
				Quaternion rotation = transform.parent.rotation;
				rotation.y = 0.0f;
				transform.parent.rotation = rotation;
				
				mvHeadLocalPosition.z *= -1.0f;
				mvHeadRotation.y = 0.0f;
				
				mvArmsControl.Flip();
				

				mAreArmsFlipped = false;
				mvFacialExpression.Flip();
			}
			break;
		case CharacterAnimationManager.LookDirection.FRONT_LEFT:
			if(mAreArmsFlipped)
			{
				Quaternion rotation = transform.parent.rotation;
				rotation.y = 180.0f;
				transform.parent.rotation = rotation;
				
				mvHeadLocalPosition.z *= -1.0f;
				
				mvArmsControl.Flip();
				
				mAreArmsFlipped = false;
				mvFacialExpression.Flip();
			}
			break;
		case CharacterAnimationManager.LookDirection.FRONT_RIGHT:
			if(!mAreArmsFlipped)
			{
				Quaternion rotation = transform.parent.rotation;
				rotation.y = 0.0f;
				transform.parent.rotation = rotation;
				
				mvHeadLocalPosition.z *= -1.0f;
				mvHeadRotation.y = 0.0f;
				
				mvArmsControl.Flip();
				
				
				mAreArmsFlipped = true;
				mvFacialExpression.Flip();
			}
			break;
		}
	}

	public delegate void CustomPoseCallback();
	
	public void PlayCustomPose(string poseName, CustomPoseCallback c)
	{
		for(int i = 0; i < mPoses.Length; i++)
		{
			if(mPoses[i].mName == poseName)
			{
				mvCurrentTransition = mPoses[i].mNextPoses[0];
				break;
			}
		}
		
		if(mvCurrentTransition == null)
		{
			Debug.Log("'" + poseName + "' does not exist in poses");
			return;
		}
		
		mvAnimationMode = true;
		mvCallback = c;
		
		mvFacialExpression.SetEyeLids(mvCurrentTransition.mEyelidsTargets);
		mvArmsControl.Play(mvCurrentTransition.mAnimation, AnimationEventDelegate, AnimationCompleteDelegate);
		if(mvCurrentTransition.mEyeBrowAnimation.Length > 0)
		{
			mEyebrows.Play(mvCurrentTransition.mEyeBrowAnimation);
		}
		mvCurrentPose = mPoses[mvCurrentTransition.mNextPose];
		
		// If there is a state machine pending, push it.
		if(!string.IsNullOrEmpty(mvCurrentTransition.mPlayAnimWhenFinished)) // At end of speak pose trigger event
		{
			mvPendingAnimRestore = mvCurrentTransition.mPlayAnimWhenFinished;
		}
	}
	
	public MouthControl GetMouth()
	{
		if(mvFacialExpression == null)
			return null;
		
		if(mvFacialExpression.mMouth == null)
			return null;
		
		return mvFacialExpression.mMouth;
	}
	
	public PupilControl GetPupils()
	{
		if(mvFacialExpression == null)
			return null;
		
		return mvFacialExpression.GetPupilControl();
	}
	
	public void DebugPlay(BodyPoseTransition transition)
	{
		mvCurrentTransition = transition;
		
		mvFacialExpression.SetEyeLids(transition.mEyelidsTargets);
		mvArmsControl.Play(transition.mAnimation, AnimationEventDelegate, null);
		if(transition.mEyeBrowAnimation.Length > 0)
		{
			mEyebrows.Play(transition.mEyeBrowAnimation);
		}
	}
	
	public delegate void ArmsAnimationEventCallback(string eventInfo);
	
	public delegate void ActivationCompleteCallback();
}
