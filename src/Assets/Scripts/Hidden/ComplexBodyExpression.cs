/*
 * Drives one character built from separate head, mouth, pupil, eyelid, eyebrow and arm
 * controllers, and starts each of them in Awake. PlayAnimation finds a named entry and starts the
 * arm, mouth and eyebrow clips it names. When the entry has head-position keyframes, it also
 * starts a coroutine. Each frame, that coroutine reads the arm sprite's clip time and interpolates
 * eyelids, body rotation, head rotation and head position between neighbouring keyframes. The arm
 * clip is therefore the clock for every keyframed part. The setup methods grow, replace or shrink
 * the animation array by copying it into a new one.
 */
using UnityEngine;
using System.Collections;

public class ComplexBodyExpression : MonoBehaviour 
{

	public HeadController			mHeadController;
	public MouthControl				mMouthControl;
	public PupilControl				mPupilControl;
	public EyelidControl			mEyelidControl;
	public EyebrowControl			mEyebrowControl;
	public ArmsControl				mArmsControl;
	public Transform				mBody;
	
	/// <summary>
	/// GetAnimation falls back to element 0 when no name matches, so this array must hold at least
	/// one entry.
	/// </summary>
	public Animations[]				mAnimations;
	
	public AudioSource				mAudioSource;
	
	/// <summary>
	/// One named animation. An empty clip string means that part is left alone. Each keyframe array
	/// holds one value per arm clip frame, with eyelid x for the top lid and y for the bottom. The
	/// coroutine indexes every array with bounds taken from headPositionKeyframes, so the others
	/// must be at least that long.
	/// </summary>
	[System.Serializable]
	public class Animations
	{
		public string				name 				= "anim";
		public string				armsAnim			= string.Empty;
		public string				mouthAnim			= string.Empty;
		public string				eyebrowsAnim		= string.Empty;
		
		public Vector2[]			eyelidsKeyframes;
		public float[]				bodyRotationKeyframes;
		
		public float[]				headRotationKeyframes;
		public Vector2[]			headPositionKeyframes;
	}
	
	
	#region Public Methods
	public void	PlayAnimation(string name,
							  tk2dAnimatedSprite.AnimationEventDelegate eventDelegate,
							  tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		Animations	anim = GetAnimation(name);
		
		// Only the arm controller receives the event and completion delegates, so callers are
		// notified only when the entry names an arm clip.
		if(anim.armsAnim != string.Empty)
			mArmsControl.Play(anim.armsAnim, eventDelegate, completeDelegate);
		
		if(anim.mouthAnim != string.Empty)
			mMouthControl.PlayAnimation(anim.mouthAnim);
		
		if(anim.eyebrowsAnim != string.Empty)
			mEyebrowControl.Play(anim.eyebrowsAnim);
		
		// The coroutine samples the arm sprite's playback, so these keyframes advance only while
		// an arm clip is playing.
		if(anim.headPositionKeyframes != null && anim.headPositionKeyframes.Length > 0)
			StartCoroutine("AnimationCoroutine", anim);
	}
	
	public void	PlayAnimation(string name,
							  AudioClip audio,
							  tk2dAnimatedSprite.AnimationEventDelegate eventDelegate,
							  tk2dAnimatedSprite.AnimationCompleteDelegate completeDelegate)
	{
		// Behaves like the plain overload, then hands the clip to the mouth controller.
		PlayAnimation(name, eventDelegate, completeDelegate);
		mMouthControl.PlaySound(audio);
	}
	
	public void PlayPose(string name, float time)
	{	
		
	}
	
	
	private IEnumerator AnimationCoroutine(Animations anim)
	{
		tk2dAnimatedSprite sprite	= mArmsControl.GetComponent<tk2dAnimatedSprite>();
		int leftFrame				= 0;
		float excess				= 0f;
		
		// Seconds per frame: for example, a 10 fps clip gives 0.1.
		float timeStep			= 1f / sprite.ClipFps;
		
		Transform headTransform		= mHeadController.transform;
		// The z of the head's local position is kept from here, and only x and y are overwritten
		// each frame.
		Vector3 tmpPosition			= headTransform.localPosition;
		Quaternion tmpRotation;
		
		while(sprite.Playing)
		{
			// At 0.25 seconds and 10 fps, leftFrame is 2, and the next line gives excess (0.25 -
			// 0.2) / 0.1 = 0.5, which is halfway between keyframes 2 and 3.
			leftFrame	= (int)(sprite.ClipTimeSeconds * sprite.ClipFps);
			
			// Stops before leftFrame + 1 would pass the last index; the last keyframe is applied
			// exactly after the loop.
			if(leftFrame >= (anim.headPositionKeyframes.Length - 1))
				break;
			
			excess		= ((sprite.ClipTimeSeconds - leftFrame * timeStep) / timeStep);
			
			
			// Eyelids
			mEyelidControl.SetTopEyelid(anim.eyelidsKeyframes[leftFrame].x + (anim.eyelidsKeyframes[leftFrame + 1].x - anim.eyelidsKeyframes[leftFrame].x) * excess);
			mEyelidControl.SetBottomEyelid(anim.eyelidsKeyframes[leftFrame].y + (anim.eyelidsKeyframes[leftFrame + 1].y - anim.eyelidsKeyframes[leftFrame].y) * excess);
			
			// Body rotation
			tmpRotation				= mBody.rotation;
			// The keyframe value goes straight into the quaternion's z component, not into an
			// angle in degrees, and x, y and w keep their current values.
			tmpRotation.z			= anim.bodyRotationKeyframes[leftFrame] + (anim.bodyRotationKeyframes[leftFrame + 1] - anim.bodyRotationKeyframes[leftFrame]) * excess;
			mBody.rotation			= tmpRotation;
			
			// Head rotation
			tmpRotation				= headTransform.rotation;
			tmpRotation.z			= anim.headRotationKeyframes[leftFrame] + (anim.headRotationKeyframes[leftFrame + 1] - anim.headRotationKeyframes[leftFrame]) * excess;
			headTransform.rotation	= tmpRotation;
			
			// Head position
			tmpPosition.x			= anim.headPositionKeyframes[leftFrame].x + (anim.headPositionKeyframes[leftFrame + 1].x - anim.headPositionKeyframes[leftFrame].x) * excess; 
			tmpPosition.y			= anim.headPositionKeyframes[leftFrame].y + (anim.headPositionKeyframes[leftFrame + 1].y - anim.headPositionKeyframes[leftFrame].y) * excess;
			headTransform.localPosition = tmpPosition;
			
			
			yield return null;
		}
		
		// Apply last frame (note: all arrays should have the same size)
		mEyelidControl.SetTopEyelid(anim.eyelidsKeyframes[anim.eyelidsKeyframes.Length - 1].x);
		mEyelidControl.SetBottomEyelid(anim.eyelidsKeyframes[anim.eyelidsKeyframes.Length - 1].y);
		
		tmpRotation				= mBody.rotation;
		tmpRotation.z			= anim.bodyRotationKeyframes[anim.bodyRotationKeyframes.Length - 1];
		mBody.rotation			= tmpRotation;
		
		tmpRotation				= headTransform.rotation;
		tmpRotation.z			= anim.headRotationKeyframes[anim.headRotationKeyframes.Length - 1];
		headTransform.rotation	= tmpRotation;
		
		tmpPosition.x			= anim.headPositionKeyframes[anim.headPositionKeyframes.Length - 1].x; 
		tmpPosition.y			= anim.headPositionKeyframes[anim.headPositionKeyframes.Length - 1].y;
		headTransform.localPosition = tmpPosition;
	}
	
	public void	MoveEyelids(Vector2 target, float speed)
	{
		mEyelidControl.MoveTopEyelid(target.x, speed);
		mEyelidControl.MoveBottomEyelid(target.y, speed);
	}
	
	public void	SetPupilsTarget(Transform target)
	{
		mPupilControl.FixedTarget(true, target);
	}
	
	public void PlayEyebrowAnim(string anim)
	{
		mEyebrowControl.Play(anim);
	}
	
	public void	MouthAnim(string anim)
	{
		mMouthControl.PlayAnimation(anim);
	}
	#endregion
	
	
	#region Setup methods
	public Animations	GetAnimation(string name)
	{
		// Searches from the end, so a later entry with a duplicate name wins.
		for(int i = mAnimations.Length - 1; i >= 0; --i)
		{
			if(mAnimations[i].name == name) 
				return mAnimations[i];
		}
		
		return mAnimations[0];
	}
	
	public void			AddAnimation(Animations animation)
	{
		// A null or empty array is replaced by a one-element array. Otherwise the old entries are
		// copied into an array one longer and the new entry goes last.
		if(mAnimations == null	|| mAnimations.Length == 0)
		{
			mAnimations = new Animations[1] { animation };
			return;
		}
			
		Animations[] tmp	= mAnimations;
		mAnimations			= new Animations[mAnimations.Length + 1];
		
		for(int i = 0; i < tmp.Length; ++i)
			mAnimations[i]	= tmp[i];
		
		mAnimations[mAnimations.Length - 1]	= animation;
	}
	
	/// <summary>
	/// The index must lie inside the array.
	/// </summary>
	public void			ReplaceAnimation(Animations animation, int index)
	{
		mAnimations[index]	= animation;
	}
	
	public void			RemoveAnimation(int index)
	{
		// Indices out of range are ignored. Entries before the index are copied as they are, and
		// entries after it shift left by one.
		if(index < 0 || index >= mAnimations.Length)
			return;
		
		Animations[] tmp	= mAnimations;
		mAnimations			= new Animations[mAnimations.Length - 1];
		
		for(int i = 0; i < index; ++i)
			mAnimations[i]	= tmp[i];
		
		for(int i = index + 1; i < tmp.Length; ++i)
			mAnimations[i - 1]	= tmp[i];
	}
	#endregion
	
	
	#region MonoBehaviour methods
	void		Awake()
	{
		// Takes the AudioSource component on this GameObject.
		mAudioSource	= audio;
		
		// Each sub-controller is started here in Awake, before any Start method runs.
		mHeadController.Startup();
		mMouthControl.Startup();
		mPupilControl.Startup();
		mEyelidControl.Startup();
		mEyebrowControl.Startup();
		mArmsControl.Startup();
	}
	#endregion
	
}
