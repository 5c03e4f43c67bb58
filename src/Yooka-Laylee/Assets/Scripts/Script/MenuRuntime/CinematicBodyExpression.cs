/*
 * Drives a character's face for cinematic speech. An audio clip plays through the mouth control
 * while a keyframed custom animation is chosen or given and stepped frame by frame in a coroutine.
 * That coroutine also starts an eyebrow clip, eyelid moves and a sprite clip. Talk picks the
 * longest animation shorter than the clip, and Play takes an index. Both stop any running playback
 * first and store the callback that runs when the frames are done. The virtual keyframe methods
 * pass init, set, extend and shrink to every transform of one animation, and
 * AddAnimation/RemoveAnimation rebuild the array.
 */
using UnityEngine;
using System.Collections;

public class CinematicBodyExpression : MonoBehaviour {

	[System.Serializable]
	public class CustomAnimation
	{
		/// <summary>
		/// Measured from the first transform only, at this animation's frame rate; an animation
		/// with no transforms counts as zero long.
		/// </summary>
		public float Length
		{
			get 
			{ 
				if(mAnimatedTransforms == null || mAnimatedTransforms.Length == 0) return 0; 
				return mAnimatedTransforms[0].GetLength(mFPS);
			}
		}
		
		public SingleAnimation[] mAnimatedTransforms;
		public int mFPS = 12;
		
		public string mName = string.Empty;
		public string mSpriteAnimationName = string.Empty;
		public string mEyebrowsAnim = string.Empty;
		/// <summary>
		/// A component of -1 leaves that lid alone; x drives the top lid and y the bottom lid, both
		/// as normalised eyelid amounts.
		/// </summary>
		public Vector2 mEyelidsTarget = new Vector2(-1, -1);
		public tk2dAnimatedSprite mSprite;
	}
	
	
	public CustomAnimation[] mCustomAnimations;
	
	public MouthControl mMouth;
	public EyebrowControl mEyebrows;
	public EyelidControl mEyelids;
	
	public AudioClip audioClip;
	
	Keyframing.KeyableCallback mvCallback;
	
	public void Talk (AudioClip clip, Keyframing.KeyableCallback callback = null) 
	{
		mvCallback = callback;
		mMouth.PlaySound(clip, null);
		
		// Example: a 3 s clip with animations of 1 s, 2.5 s and 4 s picks index 1. Animations as
		// long as the clip or longer are skipped, and on equal lengths the first wins. If none
		// fit, the sound still plays but no animation or callback runs.
		int largest = -1;
		float longest = float.MinValue;
		for(int i = 0; i < mCustomAnimations.Length; ++i)
		{
			if(mCustomAnimations[i].Length >= clip.length) continue;
			if(mCustomAnimations[i].Length <= longest) continue;
			
			largest = i;
			longest = mCustomAnimations[i].Length;
		}
		
		if(largest == -1) return;
		
		// Stops an earlier PlayCoroutine so two of them never drive the same transforms.
		StopAllCoroutines();
		StartCoroutine("PlayCoroutine", largest);
	}
	public void Play (AudioClip clip, int animationIndex, Keyframing.KeyableCallback callback = null) 
	{
		mvCallback = callback;
		mMouth.PlaySound(clip, null);
		
		StopAllCoroutines();
		StartCoroutine("PlayCoroutine", animationIndex);
	}
	
	IEnumerator PlayCoroutine (int animationNumber)
	{
		
		float startTime = Time.time;
		float fps = mCustomAnimations[animationNumber].mFPS;
		float invFPS = 1f / fps;
		int i = 0;
		
		int nTransforms = mCustomAnimations[animationNumber].mAnimatedTransforms.Length;
		// The keyframe count comes from the first transform and is taken to hold for all of them.
		int keyframes = mCustomAnimations[animationNumber].mAnimatedTransforms[0].GetNumberOfKeyframes();
		if(mCustomAnimations[animationNumber].mEyebrowsAnim != string.Empty) mEyebrows.Play(mCustomAnimations[animationNumber].mEyebrowsAnim);
		if(mCustomAnimations[animationNumber].mEyelidsTarget.x != -1) mEyelids.MoveTopEyelid(mCustomAnimations[animationNumber].mEyelidsTarget.x, 0);
		if(mCustomAnimations[animationNumber].mEyelidsTarget.y != -1) mEyelids.MoveBottomEyelid(mCustomAnimations[animationNumber].mEyelidsTarget.y, 0);
		// mSprite must be assigned for every animation that is played.
		mCustomAnimations[animationNumber].mSprite.Play(mCustomAnimations[animationNumber].mSpriteAnimationName);
			
		while(i < keyframes - 1)
		{
			// i is the frame index from elapsed time, and timeStep is the time since the start of
			// frame i - 1. At 12 fps and 0.25 s elapsed, i = 3 and timeStep = 0.25 - 2/12 ≈ 0.083.
			// On a slow frame i can skip indices.
			float timeStep = Time.time - startTime - (i - 1) * invFPS;
			for(int j = 0; j < nTransforms; ++j)
			{
				mCustomAnimations[animationNumber].mAnimatedTransforms[j].PlayFrame(i, timeStep);
			}
			yield return null;
			// The loop ends once the index reaches keyframes - 1; only then is the stored callback
			// called.
			i = (int)Mathf.Floor((Time.time - startTime) * fps);
		}

		if(mvCallback != null)
		{
			mvCallback();
		}
	}
	
	/// <summary>
	/// Returns false when there are no animations or the index is past the end; otherwise every
	/// transform gets the new frame count.
	/// </summary>
	public virtual bool Init(int animationNumber, int numberOfFrames)
	{
		if(mCustomAnimations == null || mCustomAnimations.Length == 0 || animationNumber >= mCustomAnimations.Length)
		{
			return false;
		}
		for(int i = 0; i < mCustomAnimations[animationNumber].mAnimatedTransforms.Length; ++i)
		{
			mCustomAnimations[animationNumber].mAnimatedTransforms[i].Init(numberOfFrames);
		}
		return true;
	}
	
	public virtual void SetKeyFrame(int animationNumber, int keyframeIndex)
	{
		
		if(mCustomAnimations == null || mCustomAnimations.Length == 0 || animationNumber >= mCustomAnimations.Length || mCustomAnimations[animationNumber].mAnimatedTransforms == null)
		{
			return;
		}
		
		
		for(int i = 0; i < mCustomAnimations[animationNumber].mAnimatedTransforms.Length; ++i)
		{
			mCustomAnimations[animationNumber].mAnimatedTransforms[i].SetKeyFrame(keyframeIndex);
		}
	}
	
	public virtual int GetNumberOfKeyframes(int animationNumber)
	{
		if(mCustomAnimations == null || mCustomAnimations.Length == 0 || animationNumber >= mCustomAnimations.Length)
		{
			return 0;
		}
		
		// Also returns 0 when the first animation has no transforms, whatever animation was asked
		// for.
		if(mCustomAnimations[0].mAnimatedTransforms == null || mCustomAnimations[0].mAnimatedTransforms.Length == 0 || mCustomAnimations[animationNumber].mAnimatedTransforms == null)
		{
			return 0;
		}
	
		
		return mCustomAnimations[animationNumber].mAnimatedTransforms[0].GetNumberOfKeyframes();
	}
	
	
	public virtual void ExtendKeyFrames(int animationNumber, int total)
	{
		if(mCustomAnimations == null || mCustomAnimations.Length == 0 || animationNumber >= mCustomAnimations.Length || mCustomAnimations[animationNumber].mAnimatedTransforms == null)
		{
			return;
		}
		for(int i = 0; i < mCustomAnimations[animationNumber].mAnimatedTransforms.Length; ++i)
		{
			mCustomAnimations[animationNumber].mAnimatedTransforms[i].ExtendKeyFrames(total);
		}
	}
	
	public virtual void ShrinkKeyFrames(int animationNumber, int newSize)
	{
		if(mCustomAnimations == null || mCustomAnimations.Length == 0 || animationNumber >= mCustomAnimations.Length || mCustomAnimations[animationNumber].mAnimatedTransforms == null)
		{
			return;
		}
		for(int i = 0; i < mCustomAnimations[animationNumber].mAnimatedTransforms.Length; ++i)
		{
			mCustomAnimations[animationNumber].mAnimatedTransforms[i].ShrinkKeyFrames(newSize);
		}
	}
	
	public void AddAnimation(CustomAnimation ca)
	{
		// Copies into a new array one longer; mCustomAnimations must not be null.
		CustomAnimation[] newArray = new CustomAnimation[mCustomAnimations.Length + 1];
		for(int i = 0; i < mCustomAnimations.Length; ++i)
		{
			newArray[i] = mCustomAnimations[i];
		}
		newArray[mCustomAnimations.Length] = ca;
		mCustomAnimations = newArray;
	}
	
	public void RemoveAnimation(int index)
	{
		// Builds an array one shorter, keeping the order of the remaining entries.
		CustomAnimation[] newArray = new CustomAnimation[mCustomAnimations.Length - 1];
		int j = 0;
		for(int i = 0; i < mCustomAnimations.Length; ++i)
		{
			if(i != index)
			{
				newArray[j] = mCustomAnimations[i];
				++j;
			}	
		}
		mCustomAnimations = newArray;
	}
}
