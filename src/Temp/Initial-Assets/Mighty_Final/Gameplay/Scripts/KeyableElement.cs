/*
 * Animates a transform from keyframes: each CustomKeyFrame holds a local position, Euler rotation
 * and scale, and the playback coroutines blend between frames at mFPS per second. When a playback
 * ends it snaps to the final frame and fires the stored callback. mKeyframes is the active track
 * that playback and the unnamed editing helpers use. mAnimationKF is a list of named tracks, and
 * the name-based methods put a track's array reference into mKeyframes. Each Play call stops
 * running coroutines first, so a replaced callback never fires. Init and the Extend, Shrink and
 * Add methods resize or add tracks, padding with the last frame or the current transform.
 */
using UnityEngine;
using System.Collections;
using Keyframing;

[System.Serializable]
public class KeyableElement : MonoBehaviour
{
	public CustomAnimationKF	mKeyframes;
	public CustomAnimationKF[]	mAnimationKF; // Array of animations control. Index 0 Should always be mKeyframes
	public float				mFPS = 12.0f;
	
	/// <summary>
	/// Fired once when a playback coroutine reaches its last frame; each Play call that gets past
	/// its checks overwrites it.
	/// </summary>
	private KeyableCallback		mvCallback;
	
	private bool				mvIsPlaying = false;

	public bool IsPlaying
    {
		get { return mvIsPlaying;}
	}
	
	public virtual void	Play (KeyableCallback callback = null)
	{
		// With an empty active track, track 0 of mAnimationKF is used instead. With no tracks or
		// an empty track 0, nothing plays and the callback is not stored.
		if (mKeyframes.mCKF.Length == 0) 
		{
			if ( mAnimationKF != null && mAnimationKF.Length > 0)
			{
				if ( mAnimationKF[0].mCKF == null || mAnimationKF[0].mCKF.Length == 0)
				{
					return;
				}
				
				// Assigns the array reference, so later edits through mKeyframes also change track
				// 0's frames.
				mKeyframes.mCKF = mAnimationKF[0].mCKF;	
			}
			else
			{
				return;
			}
		}
		
		// Stopping before starting keeps two coroutines from writing the transform at once.
		mvIsPlaying = false;
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayCoroutine");
	}
	public virtual void	Play (string animationName, KeyableCallback callback)
	{
		CustomKeyFrame[] ckf = GetAnimation(animationName);
		if(ckf == null || ckf.Length == 0) 
		{
			return;
		}
		
		// Shares the named track's array rather than copying it.
		mKeyframes.mCKF = ckf;
		
		mvIsPlaying = false;
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayCoroutine");
	}
	public virtual void	Play (CustomKeyFrame[] ckf, KeyableCallback callback)
	{
		if(ckf == null || ckf.Length == 0) 
		{
			return;
		}
		
		mKeyframes.mCKF = ckf;
		
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayCoroutine");
	}
	
	public virtual void	PlayReversed (KeyableCallback callback = null)
	{
		if (mKeyframes.mCKF.Length == 0) 
		{
			return;
		}
		
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayReversedCoroutine");
	}
	public virtual void	PlayReversed (string animationName, KeyableCallback callback)
	{
		// The active track is replaced before the check, so an unknown name leaves mKeyframes.mCKF
		// null and nothing plays.
		mKeyframes.mCKF = GetAnimation(animationName);
		if (mKeyframes == null || mKeyframes.mCKF == null || mKeyframes.mCKF.Length == 0) 
		{
			return;
		}
		
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayReversedCoroutine");
	}
	public virtual void	PlayReversed (CustomKeyFrame[] ckf, KeyableCallback callback)
	{
		if(ckf == null || ckf.Length == 0) 
		{
			return;
		}
		
		mKeyframes.mCKF = ckf;		
		
		StopAllCoroutines();
		mvCallback = callback;
		StartCoroutine("PlayReversedCoroutine");
	}

	IEnumerator PlayCoroutine()
	{
		mvIsPlaying = true;
		
		CustomKeyFrame[] keyframes = mKeyframes.mCKF;
		float startTime = Time.time;
		
		float invFPS = 1.0f/mFPS;
		int i=0;
		
		// Frame 0 is applied at once, so the object starts there even when the loop body never
		// runs, as with a single keyframe.
		transform.localPosition = keyframes[0].mPosition;
		transform.localRotation = Quaternion.Euler( keyframes[0].mRotation );
		transform.localScale = keyframes[0].mScale;
		
		while (i<(keyframes.Length-1))
		{
			float timeStep = Time.time - startTime - ((i-1) * invFPS);
			
			transform.localPosition = keyframes[i].mPosition + ((keyframes[i+1].mPosition - keyframes[i].mPosition) * timeStep );
			transform.localRotation = Quaternion.Euler( keyframes[i].mRotation + (( keyframes[i+1].mRotation - keyframes[i].mRotation) * timeStep) );
			transform.localScale = keyframes[i].mScale + ((keyframes[i+1].mScale - keyframes[i].mScale) * timeStep);
			
			yield return null;
			
			// The frame index comes from elapsed time: at mFPS 12 and 0.25 s elapsed, i = floor(3)
			// = 3. A slow frame can therefore skip indices, and the loop ends once i reaches the
			// last index.
			i = (int)Mathf.Floor((Time.time - startTime) * mFPS);
		}
		
		// Ends exactly on the last keyframe whatever the final blend produced, then fires the
		// callback before clearing the playing flag.
		transform.localPosition = keyframes[keyframes.Length-1].mPosition;
		transform.localRotation = Quaternion.Euler( keyframes[keyframes.Length-1].mRotation );
		transform.localScale = keyframes[keyframes.Length-1].mScale;
		
		if (mvCallback != null) mvCallback();
		mvIsPlaying = false;
	}

	IEnumerator PlayReversedCoroutine()
	{
		mvIsPlaying = true;
		
		CustomKeyFrame[] keyframes = mKeyframes.mCKF;
		float startTime = Time.time;
		
		float invFPS = 1.0f/mFPS;
		int i=0;
		
		transform.localPosition = keyframes[keyframes.Length-1].mPosition;
		transform.localRotation = Quaternion.Euler( keyframes[keyframes.Length-1].mRotation );
		transform.localScale = keyframes[keyframes.Length-1].mScale;
		
		while (i<(keyframes.Length-1))
		{
			float timeStep = Time.time - startTime - ((i-1) * invFPS);
			
			// Counts down from the last index and blends toward the previous frame. With 5
			// keyframes, i = 0 blends frame 4 toward 3, and i = 3 blends frame 1 toward 0.
			int reversedFrame = keyframes.Length - 1 - i;
			
			
			transform.localPosition = keyframes[reversedFrame].mPosition + ((keyframes[reversedFrame - 1].mPosition - keyframes[reversedFrame].mPosition) * timeStep );
			transform.localRotation = Quaternion.Euler( keyframes[reversedFrame].mRotation + (( keyframes[reversedFrame - 1].mRotation - keyframes[reversedFrame].mRotation) * timeStep) );
			transform.localScale = keyframes[reversedFrame].mScale + ((keyframes[reversedFrame - 1].mScale - keyframes[reversedFrame].mScale) * timeStep);
			
			yield return null;
			
			i = (int)Mathf.Floor((Time.time - startTime) * mFPS);
		}
		
		transform.localPosition = keyframes[0].mPosition;
		transform.localRotation = Quaternion.Euler( keyframes[0].mRotation );
		transform.localScale = keyframes[0].mScale;
		
		if (mvCallback != null) mvCallback();
		mvIsPlaying = false;
	}

	public virtual CustomKeyFrame[] GetAnimation(string name)
	{
		if ( mAnimationKF == null || mAnimationKF.Length == 0 )
		{
			return null;
		}
		
		for ( int i = 0; i < mAnimationKF.Length;i ++)
		{
			// Names are compared with ==, so the first track whose name matches exactly, with
			// case, wins.
			if ( mAnimationKF[i].mAnimation == name)
			{
				return mAnimationKF[i].mCKF;
			}	
		}
		
		return null;
	}
	
	public virtual void	SetAnimation(string name, CustomKeyFrame[] ckfs)
	{
		int index = GetAnimationIndex(name);
		if (index < 0)
		{
			return;
		}
		
		mAnimationKF[index].mCKF = ckfs;
		
	}


	public virtual bool	Init (int numberOfFrames)
	{
		// An existing non-empty track is kept and only padded up to numberOfFrames, and false is
		// returned. An empty or missing track list is seeded with this track.
		if(mKeyframes != null && mKeyframes.mCKF.Length > 0) 
		{
			if(numberOfFrames > mKeyframes.mCKF.Length)
			{
				ExtendKeyFrames(numberOfFrames);
			}
			
			if ( mAnimationKF == null || mAnimationKF.Length == 0)
			{
				mAnimationKF = new CustomAnimationKF[1];
				mAnimationKF[0] =  mKeyframes;	
			}

			return false;
		}
		
		// Otherwise every frame starts as a copy of the current local transform, this track
		// becomes the only entry of mAnimationKF, and true is returned.
		this.mKeyframes.mCKF = new CustomKeyFrame[numberOfFrames];
		
		for(int i=0;i<numberOfFrames;i++)
		{
			this.mKeyframes.mCKF[i] = new CustomKeyFrame();
			this.mKeyframes.mCKF[i].mPosition	= this.transform.localPosition;
			this.mKeyframes.mCKF[i].mRotation	= this.transform.localRotation.eulerAngles;
			this.mKeyframes.mCKF[i].mScale		= this.transform.localScale;
		}
			
		mAnimationKF = new CustomAnimationKF[1];
		mAnimationKF[0] =  mKeyframes;
		
		return true;
	}
	
	public virtual void	SetKeyFrame (int i)
	{
		if (mKeyframes == null || i >= mKeyframes.mCKF.Length || i < 0 ) 
		{
			return;
		}
		
		transform.localPosition = mKeyframes.mCKF[i].mPosition;
		transform.localRotation = Quaternion.Euler( mKeyframes.mCKF[i].mRotation );
		transform.localScale = mKeyframes.mCKF[i].mScale;
	}
	
	public virtual int	GetNumberOfKeyframes () 
	{
		if(this.mKeyframes == null) 
		{
			return 0;
		}
		
		return this.mKeyframes.mCKF.Length;
	}
	
	public virtual void	ExtendKeyFrames (int total)
	{
		if(this.mKeyframes.mCKF.Length == total)
		{
			return;
		}
		
		// New slots repeat the old last frame; extending 3 frames to 5 copies frame 2 into slots 3
		// and 4.
		CustomKeyFrame[] mOldFrames = this.mKeyframes.mCKF;
		this.mKeyframes.mCKF = new CustomKeyFrame[total];
		
		for(int i=0;i<mOldFrames.Length;i++)
		{
			this.mKeyframes.mCKF[i] = mOldFrames[i];
		}
		
		for(int i=mOldFrames.Length;i<this.mKeyframes.mCKF.Length;i++)
		{
			this.mKeyframes.mCKF[i] = new CustomKeyFrame();
			this.mKeyframes.mCKF[i].mPosition	= mOldFrames[ mOldFrames.Length - 1].mPosition;
			this.mKeyframes.mCKF[i].mRotation	= mOldFrames[ mOldFrames.Length - 1].mRotation;
			this.mKeyframes.mCKF[i].mScale		= mOldFrames[ mOldFrames.Length - 1].mScale;
		}
	}
	
	public virtual void ShrinkKeyFrames (int newSize)
	{
		// A size at least the current length goes to ExtendKeyFrames, which returns at once when
		// the lengths are equal.
		if(newSize >= this.mKeyframes.mCKF.Length)
		{
			ExtendKeyFrames(newSize);
			return;
		}
		
		// Keeps the first newSize frames and drops the rest.
		CustomKeyFrame[] mOldFrames = this.mKeyframes.mCKF;
		this.mKeyframes.mCKF = new CustomKeyFrame[newSize];
		
		for(int i=0;i<this.mKeyframes.mCKF.Length;i++)
		{
			this.mKeyframes.mCKF[i] = mOldFrames[i];
		}
	}
	
	
	#region AnimationArray Methods
	public virtual void	SetKeyFrame (int i, string animationName)
	{
		int index = GetAnimationIndex(animationName);
		if ( index < 0 || mAnimationKF[index] == null || i >= mAnimationKF[index].mCKF.Length || i < 0 ) 
		{
			return;
		}
		
		transform.localPosition = mAnimationKF[index].mCKF[i].mPosition;
		transform.localRotation = Quaternion.Euler( mAnimationKF[index].mCKF[i].mRotation );
		transform.localScale = mAnimationKF[index].mCKF[i].mScale;
		
	}
	
	public virtual int	GetNumberOfKeyframes (string animationName) 
	{
		int index = GetAnimationIndex(animationName);
		if(mAnimationKF[index] == null) 
		{
			return 0;
		}
		
		return mAnimationKF[index].mCKF.Length;
	}
	
	public virtual void	ExtendKeyFrames (int total, string animationName)
	{
		int index = GetAnimationIndex(animationName);
		if(total == mAnimationKF[index].mCKF.Length)
		{
			return;
		}
		
		CustomKeyFrame[] mOldFrames = mAnimationKF[index].mCKF;
		mAnimationKF[index].mCKF = new CustomKeyFrame[total];
		
		for(int i=0;i<mOldFrames.Length;i++)
		{
			mAnimationKF[index].mCKF[i] = mOldFrames[i];
		}
		
		for(int i=mOldFrames.Length;i<mAnimationKF[index].mCKF.Length;i++)
		{
			mAnimationKF[index].mCKF[i] = new CustomKeyFrame();
			mAnimationKF[index].mCKF[i].mPosition	= mOldFrames[ mOldFrames.Length - 1].mPosition;
			mAnimationKF[index].mCKF[i].mRotation	= mOldFrames[ mOldFrames.Length - 1].mRotation;
			mAnimationKF[index].mCKF[i].mScale		= mOldFrames[ mOldFrames.Length - 1].mScale;
		}
	}
	
	public virtual void ShrinkKeyFrames (int newSize, string animationName)
	{
		int index = GetAnimationIndex(animationName);
		if(newSize >= mAnimationKF[index].mCKF.Length)
		{
			ExtendKeyFrames(newSize, animationName);
			return;
		}
		
		CustomKeyFrame[] mOldFrames = mAnimationKF[index].mCKF;
		mAnimationKF[index].mCKF = new CustomKeyFrame[newSize];
		
		for(int i=0;i<mAnimationKF[index].mCKF.Length;i++)
		{
			mAnimationKF[index].mCKF[i] = mOldFrames[i];
		}
	}
	
	public virtual void AddAnimation (string animationName)
	{
		// With no track list, the new track gets one frame from the current transform and also
		// becomes the active track.
		if ( mAnimationKF == null )
		{
			mAnimationKF = new CustomAnimationKF[1];
			
			mAnimationKF[0] = new CustomAnimationKF();
			mAnimationKF[0].mAnimation = animationName;
			mAnimationKF[0].mCKF = new CustomKeyFrame[1];
			mAnimationKF[0].mCKF[0] = new CustomKeyFrame();
			mAnimationKF[0].mCKF[0].mPosition	= this.transform.localPosition;
			mAnimationKF[0].mCKF[0].mRotation	= this.transform.localRotation.eulerAngles;
			mAnimationKF[0].mCKF[0].mScale		= this.transform.localScale;
			
			mKeyframes = mAnimationKF[0];
			return;
		}
		
		CustomKeyFrame newKey =	new CustomKeyFrame();
		newKey.mPosition	= this.transform.localPosition;
		newKey.mRotation	= this.transform.localRotation.eulerAngles;
		newKey.mScale		= this.transform.localScale;
			
		// Otherwise the new track's single frame is appended and the active track stays unchanged.
		AddAnimationArraysElement( animationName, newKey);
	}
	
	/// <summary>
	/// Returns the first index whose name matches, or -1 for an empty list or no match;
	/// SetAnimation and the named SetKeyFrame do nothing on -1.
	/// </summary>
	public virtual int GetAnimationIndex(string name)
	{
		if ( mAnimationKF == null || mAnimationKF.Length == 0 )
		{
			return -1;
		}
		
		for ( int i = 0; i < mAnimationKF.Length;i ++)
		{
			if ( mAnimationKF[i].mAnimation == name)
			{
				return i;
			}	
		}
		
		return -1;
	}
	
	public virtual void AddAnimationArraysElement(string animationName , CustomKeyFrame ckf)
	{
		// The list grows by one on each call, with references copied into a new array;
		// mAnimationKF must be non-null here, which AddAnimation ensures before calling.
		CustomAnimationKF[] temp = mAnimationKF;
		mAnimationKF = new CustomAnimationKF[mAnimationKF.Length + 1];
		
		for(int i = 0; i < temp.Length;i++)
		{
			mAnimationKF[i] = temp[i];	
		}
		
		mAnimationKF[mAnimationKF.Length - 1] = new CustomAnimationKF();
		mAnimationKF[mAnimationKF.Length - 1].mCKF = new CustomKeyFrame[1];
		mAnimationKF[mAnimationKF.Length - 1].mCKF[0] = ckf;
		mAnimationKF[mAnimationKF.Length - 1].mAnimation = animationName;
	}
	#endregion
}
