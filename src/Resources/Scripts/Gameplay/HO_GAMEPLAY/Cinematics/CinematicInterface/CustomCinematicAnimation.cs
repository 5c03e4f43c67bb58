/*
 * Animates a body transform, a head transform and, optionally, eyelids from parallel per-frame
 * keyframe arrays using Unity coroutines. PlayKeyframes packs the keyframes, an optional tk2d
 * sprite, a direction flag and a callback into one parameter object. It then starts one of three
 * coroutines by name: a ping-pong loop when mLoop is set, a pass timed by the sprite's clip clock
 * when a sprite is given, or a pass timed by Time.time at mFPS otherwise. Startup must run first,
 * because every coroutine reads the body parts it stores.
 */
using UnityEngine;
using System.Collections;

public class CustomCinematicAnimation : MonoBehaviour
{
	public delegate void EndCallback();

	/// <summary>
	/// Keyframe rate for the passes not timed by a sprite: the no-sprite and loop coroutines derive
	/// their frame index as floor(elapsed seconds * 12), so keyframe 12 is reached one second after
	/// the start.
	/// </summary>
	public const float mFPS = 12f;

	/// <summary>
	/// Set by Startup and read by every keyframe coroutine, which needs its body and, when eyelids
	/// are active, its eyelid control to be assigned.
	/// </summary>
	protected CinematicInterface.BodyParts mBodyParts;
	protected CinematicInterface.PlayParameters mParameters;
	protected EndCallback mvCallback = null;

	/// <summary>
	/// Read only when PlayKeyframes is called to choose the coroutine, so changing it mid-pass does
	/// not affect a pass already running.
	/// </summary>
	public bool mLoop = false;

	public virtual void Startup(CinematicInterface.BodyParts bodyParts)
	{
		mBodyParts = bodyParts;
	}

	public virtual void Play( CinematicInterface.PlayParameters parameters, EndCallback endCallback)
	{
		mParameters = parameters;
		mvCallback = endCallback;
	}

	/// <summary>
	/// In the base class this only forgets the end callback; it does not stop coroutines already
	/// started by PlayKeyframes.
	/// </summary>
	public virtual void Stop() 
	{
		mvCallback = null;
	}

    /// <summary>
    /// Empty hook in the base class; together with GetKeyframeData, which returns null here,
    /// callers reading keyframe data must handle null unless an override supplies it.
    /// </summary>
    public virtual void SetKeyframeData(CinematicInterface.KeyframeData data)
    {
    }

    public virtual CinematicInterface.KeyframeData GetKeyframeData()
    {
        return null;
    }

    /// <summary>
    /// The coroutines are started by string name, which limits them to this single parameter object
    /// and means renaming any of the three coroutine methods breaks the lookup without a compile
    /// error.
    /// </summary>
    public void PlayKeyframes(CinematicInterface.KeyframeData kd, tk2dAnimatedSprite sprite, bool reversed, EndCallback callback = null)
    {
        CinematicInterface.CoroutineKeyframeParameter data = new CinematicInterface.CoroutineKeyframeParameter();
        data.mKeyframes = kd;
        data.mSprite = sprite;
        data.mPlayReversed = reversed;
        data.mCallback = callback;

        // Looping takes precedence over the sprite check, so the loop coroutine runs even when a
        // sprite is passed and never reads it.
        if (mLoop)
            StartCoroutine("KeyframesLoopCoroutine", data);
        else
        {
            // A null sprite selects the clock-driven coroutine, because the basic coroutine reads
            // the sprite's clip time and fps every frame.
            if (sprite == null)
                StartCoroutine("KeyframesNoSpriteCoroutine", data);
            else
                StartCoroutine("KeyframesBasicCoroutine", data);
        }
    }
    
    /// <summary>
    /// Plays one pass synchronised to the sprite's clip clock, running while the sprite reports
    /// Playing. Each frame it derives the current keyframe from the clip time and blends every
    /// channel linearly toward the next keyframe by excess. When the loop ends, it snaps every
    /// channel to the end keyframe so the final pose is exact.
    /// </summary>
    public IEnumerator KeyframesBasicCoroutine(CinematicInterface.CoroutineKeyframeParameter data)
    {
        // Empty or missing head keyframes end the pass before any transform is touched; the other
        // arrays are then indexed at the same positions, so they must be at least as long.
        if (data.mKeyframes.headPositionKeyframes == null || data.mKeyframes.headPositionKeyframes.Length == 0)
            yield break;

        int leftFrame = 0;
        float excess = 0f;
        float timeStep = 1f / data.mSprite.ClipFps;
        // The head defaults to this component's own transform when the body parts carry no head
        // controller.
        Transform headTransform = transform;

        if (mBodyParts.mHeadController != null)
            headTransform = mBodyParts.mHeadController.transform;

        // Only x and y are overwritten below, so the head keeps its starting local z for the whole
        // pass.
        Vector3 tmpPosition = headTransform.localPosition;
        // A negative x in the first eyelid keyframe turns off eyelid animation for the whole pass;
        // the array still needs at least one entry because it is read here.
        bool eyelidsActive = data.mKeyframes.eyelidsKeyframes[0].x >= 0f;

        if (!data.mPlayReversed)
        {
            while (data.mSprite.Playing)
            {
                // Casting to int floors the non-negative clip time, e.g. 0.25 s at 12 fps gives
                // frame 3.
                leftFrame = (int)(data.mSprite.ClipTimeSeconds * data.mSprite.ClipFps);

                // Stopping at the second-to-last keyframe keeps leftFrame + 1 inside the arrays.
                if (leftFrame >= data.mKeyframes.headPositionKeyframes.Length - 1)
                    break;
                excess = (data.mSprite.ClipTimeSeconds - leftFrame * timeStep) * timeStep;

                if (eyelidsActive)
                {
                    mBodyParts.mEyelidControl.SetTopEyelid(
                        data.mKeyframes.eyelidsKeyframes[leftFrame].x +
                        (data.mKeyframes.eyelidsKeyframes[leftFrame + 1].x - data.mKeyframes.eyelidsKeyframes[leftFrame].x) * excess);
                    mBodyParts.mEyelidControl.SetBottomEyelid(
                        data.mKeyframes.eyelidsKeyframes[leftFrame].y +
                        (data.mKeyframes.eyelidsKeyframes[leftFrame + 1].y - data.mKeyframes.eyelidsKeyframes[leftFrame].y) * excess);
                }

                // Only the world-space z angle is replaced; x and y are taken from the current
                // rotation each frame.
                Vector3 euler = mBodyParts.mBody.rotation.eulerAngles;
                euler.z = data.mKeyframes.bodyRotationKeyframes[leftFrame] +
                        (data.mKeyframes.bodyRotationKeyframes[leftFrame + 1] - data.mKeyframes.bodyRotationKeyframes[leftFrame]) * excess;
                mBodyParts.mBody.rotation = Quaternion.Euler(euler);

                euler = headTransform.rotation.eulerAngles;
                euler.z = data.mKeyframes.headRotationKeyframes[leftFrame] +
                    (data.mKeyframes.headRotationKeyframes[leftFrame + 1] - data.mKeyframes.headRotationKeyframes[leftFrame]) * excess;
                headTransform.rotation = Quaternion.Euler(euler);

                tmpPosition.x = data.mKeyframes.headPositionKeyframes[leftFrame].x +
                        (data.mKeyframes.headPositionKeyframes[leftFrame + 1].x - data.mKeyframes.headPositionKeyframes[leftFrame].x) * excess;
                tmpPosition.y = data.mKeyframes.headPositionKeyframes[leftFrame].y +
                        (data.mKeyframes.headPositionKeyframes[leftFrame + 1].y - data.mKeyframes.headPositionKeyframes[leftFrame].y) * excess;
                headTransform.localPosition = tmpPosition;

                yield return null;
            }

            // The snap happens whether the loop ended because the sprite stopped or because the
            // last keyframe pair was reached, so the pose always finishes on the last keyframe.
            if (eyelidsActive)
            {
                mBodyParts.mEyelidControl.SetTopEyelid(data.mKeyframes.eyelidsKeyframes[data.mKeyframes.eyelidsKeyframes.Length - 1].x);
                mBodyParts.mEyelidControl.SetBottomEyelid(data.mKeyframes.eyelidsKeyframes[data.mKeyframes.eyelidsKeyframes.Length - 1].y);
            }

            Vector3 bodyEuler = mBodyParts.mBody.rotation.eulerAngles;
            bodyEuler.z = data.mKeyframes.bodyRotationKeyframes[data.mKeyframes.bodyRotationKeyframes.Length - 1];
            mBodyParts.mBody.rotation = Quaternion.Euler(bodyEuler);

            Vector3 headEuler = headTransform.rotation.eulerAngles;
            headEuler.z = data.mKeyframes.headRotationKeyframes[data.mKeyframes.headRotationKeyframes.Length - 1];
            headTransform.rotation = Quaternion.Euler(headEuler);

            tmpPosition.x = data.mKeyframes.headPositionKeyframes[data.mKeyframes.headPositionKeyframes.Length - 1].x;
            tmpPosition.y = data.mKeyframes.headPositionKeyframes[data.mKeyframes.headPositionKeyframes.Length - 1].y;
            headTransform.localPosition = tmpPosition;
        }
        else
        {
            while (data.mSprite.Playing)
            {
                // Counts down from the last eyelid keyframe as clip time grows, so the pass walks
                // the arrays backward.
                leftFrame = data.mKeyframes.eyelidsKeyframes.Length - 1 - (int)(data.mSprite.ClipTimeSeconds * data.mSprite.ClipFps);

                // Breaking below 1 keeps leftFrame - 1 at index 0 or above.
                if (leftFrame < 1)
                    break;
                excess = (data.mSprite.ClipTimeSeconds - leftFrame * timeStep) * timeStep;

                if (eyelidsActive)
                {
                    mBodyParts.mEyelidControl.SetTopEyelid(
                        data.mKeyframes.eyelidsKeyframes[leftFrame].x +
                        (data.mKeyframes.eyelidsKeyframes[leftFrame - 1].x - data.mKeyframes.eyelidsKeyframes[leftFrame].x) * excess);
                    mBodyParts.mEyelidControl.SetBottomEyelid(
                        data.mKeyframes.eyelidsKeyframes[leftFrame].y +
                        (data.mKeyframes.eyelidsKeyframes[leftFrame - 1].y - data.mKeyframes.eyelidsKeyframes[leftFrame].y) * excess);
                }

                Vector3 euler = mBodyParts.mBody.rotation.eulerAngles;
                euler.z = data.mKeyframes.bodyRotationKeyframes[leftFrame] +
                        (data.mKeyframes.bodyRotationKeyframes[leftFrame - 1] - data.mKeyframes.bodyRotationKeyframes[leftFrame]) * excess;
                mBodyParts.mBody.rotation = Quaternion.Euler(euler);

                euler = headTransform.rotation.eulerAngles;
                euler.z = data.mKeyframes.headRotationKeyframes[leftFrame] +
                    (data.mKeyframes.headRotationKeyframes[leftFrame - 1] - data.mKeyframes.headRotationKeyframes[leftFrame]) * excess;
                headTransform.rotation = Quaternion.Euler(euler);

                tmpPosition.x = data.mKeyframes.headPositionKeyframes[leftFrame].x +
                        (data.mKeyframes.headPositionKeyframes[leftFrame - 1].x - data.mKeyframes.headPositionKeyframes[leftFrame].x) * excess;
                tmpPosition.y = data.mKeyframes.headPositionKeyframes[leftFrame].y +
                        (data.mKeyframes.headPositionKeyframes[leftFrame - 1].y - data.mKeyframes.headPositionKeyframes[leftFrame].y) * excess;
                headTransform.localPosition = tmpPosition;

                yield return null;
            }

            // A reversed pass ends on the first keyframe of every channel.
            if (eyelidsActive)
            {
                mBodyParts.mEyelidControl.SetTopEyelid(data.mKeyframes.eyelidsKeyframes[0].x);
                mBodyParts.mEyelidControl.SetBottomEyelid(data.mKeyframes.eyelidsKeyframes[0].y);
            }

            Vector3 bodyEuler = mBodyParts.mBody.rotation.eulerAngles;
            bodyEuler.z = data.mKeyframes.bodyRotationKeyframes[0];
            mBodyParts.mBody.rotation = Quaternion.Euler(bodyEuler);

            Vector3 headEuler = headTransform.rotation.eulerAngles;
            headEuler.z = data.mKeyframes.headRotationKeyframes[0];
            headTransform.rotation = Quaternion.Euler(headEuler);

            tmpPosition.x = data.mKeyframes.headPositionKeyframes[0].x;
            tmpPosition.y = data.mKeyframes.headPositionKeyframes[0].y;
            headTransform.localPosition = tmpPosition;
        }
    }

    /// <summary>
    /// Plays one pass timed by Time.time at mFPS instead of a sprite. The keyframe index is
    /// recomputed from elapsed time after each yield, so a long frame can skip several keyframes
    /// instead of stepping one at a time. The final pose is snapped to the end keyframe once the
    /// index reaches the last one.
    /// </summary>
    public IEnumerator KeyframesNoSpriteCoroutine(CinematicInterface.CoroutineKeyframeParameter data)
    {
        if (data.mKeyframes.headPositionKeyframes == null || data.mKeyframes.headPositionKeyframes.Length == 0)
            yield break;

        // All timing in this pass is measured from this moment, so the index depends on elapsed
        // time, not on the number of frames rendered.
        float startTime = Time.time;
        float invFPS = 1f / mFPS;
        Transform headTransform = transform;
        int i = 0;

        if (mBodyParts.mHeadController != null)
            headTransform = mBodyParts.mHeadController.transform;

        Vector3 tmpPosition = headTransform.localPosition;
        bool eyelidsActive = data.mKeyframes.eyelidsKeyframes[0].x >= 0f;

        if (!data.mPlayReversed)
        {
            // The check runs before any indexing, so i + 1 never exceeds the last keyframe even
            // after a jump.
            while (i < data.mKeyframes.headPositionKeyframes.Length - 1)
            {
                float timeStep = Time.time - startTime - (i - 1) * invFPS;

                if (eyelidsActive)
                {
                    mBodyParts.mEyelidControl.SetTopEyelid(
                        data.mKeyframes.eyelidsKeyframes[i].x +
                        (data.mKeyframes.eyelidsKeyframes[i + 1].x - data.mKeyframes.eyelidsKeyframes[i].x) * timeStep);
                    mBodyParts.mEyelidControl.SetBottomEyelid(
                        data.mKeyframes.eyelidsKeyframes[i].y +
                        (data.mKeyframes.eyelidsKeyframes[i + 1].y - data.mKeyframes.eyelidsKeyframes[i].y) * timeStep);
                }

                Vector3 euler = mBodyParts.mBody.rotation.eulerAngles;
                euler.z = data.mKeyframes.bodyRotationKeyframes[i] +
                        (data.mKeyframes.bodyRotationKeyframes[i + 1] - data.mKeyframes.bodyRotationKeyframes[i]) * timeStep;
                mBodyParts.mBody.rotation = Quaternion.Euler(euler);

                euler = headTransform.rotation.eulerAngles;
                euler.z = data.mKeyframes.headRotationKeyframes[i] +
                        (data.mKeyframes.headRotationKeyframes[i + 1] - data.mKeyframes.headRotationKeyframes[i]) * timeStep;
                headTransform.rotation = Quaternion.Euler(euler);

                tmpPosition.x = data.mKeyframes.headPositionKeyframes[i].x +
                        (data.mKeyframes.headPositionKeyframes[i + 1].x - data.mKeyframes.headPositionKeyframes[i].x) * timeStep;
                tmpPosition.y = data.mKeyframes.headPositionKeyframes[i].y +
                        (data.mKeyframes.headPositionKeyframes[i + 1].y - data.mKeyframes.headPositionKeyframes[i].y) * timeStep;
                headTransform.localPosition = tmpPosition;

                yield return null;

                // Recomputed from elapsed time, e.g. 0.5 s at 12 fps gives i = 6; with 13
                // keyframes the loop exits once 1 s has passed.
                i = (int)Mathf.Floor((Time.time - startTime) * mFPS);
            }

            // The loop exits before drawing the last keyframe, so it is applied here explicitly.
            if (eyelidsActive)
            {
                mBodyParts.mEyelidControl.SetTopEyelid(data.mKeyframes.eyelidsKeyframes[data.mKeyframes.eyelidsKeyframes.Length - 1].x);
                mBodyParts.mEyelidControl.SetBottomEyelid(data.mKeyframes.eyelidsKeyframes[data.mKeyframes.eyelidsKeyframes.Length - 1].y);
            }

            Vector3 bodyEuler = mBodyParts.mBody.rotation.eulerAngles;
            bodyEuler.z = data.mKeyframes.bodyRotationKeyframes[data.mKeyframes.bodyRotationKeyframes.Length - 1];
            mBodyParts.mBody.rotation = Quaternion.Euler(bodyEuler);

            Vector3 headEuler = headTransform.rotation.eulerAngles;
            headEuler.z = data.mKeyframes.headRotationKeyframes[data.mKeyframes.headRotationKeyframes.Length - 1];
            headTransform.rotation = Quaternion.Euler(headEuler);

            tmpPosition.x = data.mKeyframes.headPositionKeyframes[data.mKeyframes.headPositionKeyframes.Length - 1].x;
            tmpPosition.y = data.mKeyframes.headPositionKeyframes[data.mKeyframes.headPositionKeyframes.Length - 1].y;
            headTransform.localPosition = tmpPosition;
        }
        else
        {
            while (i < data.mKeyframes.headPositionKeyframes.Length - 1)
            {
                float timeStep = Time.time - startTime - (i - 1) * invFPS;
                // Mirrors the forward index: i = 0 maps to the last keyframe, and the loop
                // condition keeps reversedFrame at 1 or above so reversedFrame - 1 stays valid.
                int reversedFrame = (data.mKeyframes.headPositionKeyframes.Length - 1) - i;

                if (eyelidsActive)
                {
                    mBodyParts.mEyelidControl.SetTopEyelid(
                        data.mKeyframes.eyelidsKeyframes[reversedFrame].x +
                        (data.mKeyframes.eyelidsKeyframes[reversedFrame - 1].x - data.mKeyframes.eyelidsKeyframes[reversedFrame].x) * timeStep);
                    mBodyParts.mEyelidControl.SetBottomEyelid(
                        data.mKeyframes.eyelidsKeyframes[reversedFrame].y +
                        (data.mKeyframes.eyelidsKeyframes[reversedFrame - 1].y - data.mKeyframes.eyelidsKeyframes[reversedFrame].y) * timeStep);
                }

                Vector3 euler = mBodyParts.mBody.rotation.eulerAngles;
                euler.z = data.mKeyframes.bodyRotationKeyframes[reversedFrame] +
                        (data.mKeyframes.bodyRotationKeyframes[reversedFrame - 1] - data.mKeyframes.bodyRotationKeyframes[reversedFrame]) * timeStep;
                mBodyParts.mBody.rotation = Quaternion.Euler(euler);

                euler = headTransform.rotation.eulerAngles;
                euler.z = data.mKeyframes.headRotationKeyframes[reversedFrame] +
                        (data.mKeyframes.headRotationKeyframes[reversedFrame - 1] - data.mKeyframes.headRotationKeyframes[reversedFrame]) * timeStep;
                headTransform.rotation = Quaternion.Euler(euler);

                tmpPosition.x = data.mKeyframes.headPositionKeyframes[reversedFrame].x +
                        (data.mKeyframes.headPositionKeyframes[reversedFrame - 1].x - data.mKeyframes.headPositionKeyframes[reversedFrame].x) * timeStep;
                tmpPosition.y = data.mKeyframes.headPositionKeyframes[reversedFrame].y +
                        (data.mKeyframes.headPositionKeyframes[reversedFrame - 1].y - data.mKeyframes.headPositionKeyframes[reversedFrame].y) * timeStep;
                headTransform.localPosition = tmpPosition;

                yield return null;

                i = (int)Mathf.Floor((Time.time - startTime) * mFPS);
            }

            // A reversed pass ends on keyframe 0.
            if (eyelidsActive)
            {
                mBodyParts.mEyelidControl.SetTopEyelid(data.mKeyframes.eyelidsKeyframes[0].x);
                mBodyParts.mEyelidControl.SetBottomEyelid(data.mKeyframes.eyelidsKeyframes[0].y);
            }

            Vector3 bodyEuler = mBodyParts.mBody.rotation.eulerAngles;
            bodyEuler.z = data.mKeyframes.bodyRotationKeyframes[0];
            mBodyParts.mBody.rotation = Quaternion.Euler(bodyEuler);

            Vector3 headEuler = headTransform.rotation.eulerAngles;
            headEuler.z = data.mKeyframes.headRotationKeyframes[0];
            headTransform.rotation = Quaternion.Euler(headEuler);

            tmpPosition.x = data.mKeyframes.headPositionKeyframes[0].x;
            tmpPosition.y = data.mKeyframes.headPositionKeyframes[0].y;
            headTransform.localPosition = tmpPosition;
        }
    }



	/// <summary>
	/// Plays the keyframes back and forth indefinitely at mFPS, bouncing at each end. The index
	/// runs from 1 up to length - 2 and back. At each bounce the start time is reset, so the index
	/// counts from that moment. Eyelids are not animated here, and the method never exits on its
	/// own; it runs until the coroutine is stopped or its GameObject is deactivated or destroyed.
	/// </summary>
	public IEnumerator KeyframesLoopCoroutine(CinematicInterface.CoroutineKeyframeParameter data)
	{
		if( data.mKeyframes.headPositionKeyframes == null || data.mKeyframes.headPositionKeyframes.Length == 0)
			yield break;
		
		Transform headTransform = transform;
		
		float startTime = Time.time;
		float invFPS = 1f / mFPS;
		
		if( mBodyParts.mHeadController != null )
			headTransform = mBodyParts.mHeadController.transform;
		
		Vector3 tmpPosition = headTransform.localPosition;
		
		//================================================
		// Animation direction: 1 = forward, -1 = backward
		int direction = 1;

		// At least three head keyframes are needed: with fewer, the first bounce indexes outside
		// the arrays.
		int length = data.mKeyframes.headPositionKeyframes.Length;
		
		int i = 0;
		
		// Only yield return null returns control to Unity, once per rendered frame.
		while(true)
		{
			
			//=======================================
			// Calculates the distance between current and next frame
			float timeStep = (Time.time - startTime) - (i - 1) * invFPS;
			
			//========================================
			// Lets reverse the animation if needed
			if( i >= length - 1)
			{
				// Reaching the last pair switches to backward playback, starting one keyframe in
				// from the end and blending toward the previous one.
				direction = -1;
				
				i = length-2;
				
				// Restarting the clock makes the backward index below start counting from length -
				// 2.
				startTime = Time.time;
			}
			else if( i < 1)
			{
				// The first iteration also lands here, because i starts at 0, so forward play
				// begins at keyframe 1 with a fresh start time.
				direction = 1;
				i = 1;
				
				startTime = Time.time;
			}
			
			// Logs the keyframe index every frame while the loop runs.
			Debug.Log(i);
			
			// Blending uses i + direction, so the target keyframe is the next one going forward or
			// the previous one going backward.
			Vector3 euler = mBodyParts.mBody.rotation.eulerAngles;
			euler.z = data.mKeyframes.bodyRotationKeyframes[i] + 
				(data.mKeyframes.bodyRotationKeyframes[i + direction] - data.mKeyframes.bodyRotationKeyframes[i]) * timeStep;
			mBodyParts.mBody.rotation = Quaternion.Euler(euler);

            Debug.Log(euler);
			
			euler = headTransform.rotation.eulerAngles;
			euler.z = data.mKeyframes.headRotationKeyframes[i] + 
				(data.mKeyframes.headRotationKeyframes[i + direction] - data.mKeyframes.headRotationKeyframes[i]) * timeStep;
			headTransform.rotation = Quaternion.Euler(euler);
			
			tmpPosition.x = data.mKeyframes.headPositionKeyframes[i].x + 
				(data.mKeyframes.headPositionKeyframes[i + direction].x - data.mKeyframes.headPositionKeyframes[i].x) * timeStep;
			tmpPosition.y = data.mKeyframes.headPositionKeyframes[i].y + 
				(data.mKeyframes.headPositionKeyframes[i + direction].y - data.mKeyframes.headPositionKeyframes[i].y) * timeStep;
			headTransform.localPosition = tmpPosition;
			
			//=======================================
			// Wait one frame
			yield return null;
			
			// Backward index after a bounce, e.g. length 5 and 0.2 s elapsed at 12 fps gives 3 -
			// floor(2.4) = 1; once it drops below 1 the check above turns playback forward again.
			if (direction < 0)
				i = (length - 2) - (int) Mathf.Floor((Time.time - startTime) * mFPS);
			else
			{
				// The +1 matches the forward bounce, which starts at keyframe 1, e.g. 0.2 s after
				// it the index is floor(2.4) + 1 = 3.
				i = (int) Mathf.Floor((Time.time - startTime) * mFPS) + 1;
			}
		}
	}
}
