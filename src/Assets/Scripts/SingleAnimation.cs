/*
 * A serializable track of keyframes applied to one transform. Init creates or extends the key
 * array from the transform's current pose. Interpolate fills the keys in between linearly.
 * PlayFrame blends a key toward the next one, while SetKeyFrame applies a single key exactly.
 * Rotation is stored and blended as Euler angles.
 */
using UnityEngine;
using System;

[Serializable]
public class SingleAnimation {
    public Keyframing.CustomKeyFrame[]  mKeyframes;        
    public Transform                    mTransform; // the affected transform

    /// <summary>
    /// Reads frame + 1, so frame must be below Length - 1, and timeStep is the 0 to 1 blend.
    /// Positions (0,0,0) and (2,0,0) at 0.25 give (0.5,0,0). Euler angles blend per component, so
    /// 350 to 10 at 0.5 gives 180.
    /// </summary>
    public void PlayFrame(int frame,  float timeStep) {
        // Update the transform acording to the next one
        mTransform.localPosition     = mKeyframes[frame].mPosition + (mKeyframes[frame+1].mPosition - mKeyframes[frame].mPosition)*timeStep;
        mTransform.localRotation     = Quaternion.Euler(mKeyframes[frame].mRotation + (mKeyframes[frame+1].mRotation - mKeyframes[frame].mRotation)*timeStep);
        mTransform.localScale        = mKeyframes[frame].mScale + (mKeyframes[frame+1].mScale - mKeyframes[frame].mScale)*timeStep;
    }

    /// <summary>
    /// Calculate the mids keyframes from begin to end
    /// </summary>
    /// <param name="begin">start keyframe, will calculate from begin+1 to end-1</param>
    /// <param name="end">end keyframe, will calculate from begin+1 to end-1</param>
    public void Interpolate(int begin, int end) {
        // Needs at least one key between begin and end. With begin 0 at position 0 and end 4 at
        // position 8, keys 1 to 3 become 2, 4 and 6.
        if(begin < 0 || end >= mKeyframes.Length || begin >= end-1) { return; }

        Vector3 addPos   = mKeyframes[end].mPosition - mKeyframes[begin].mPosition;
        Vector3 addRot   = mKeyframes[end].mRotation - mKeyframes[begin].mRotation;
        Vector3 addScale = mKeyframes[end].mScale    - mKeyframes[begin].mScale;

        for(int i=begin+1; i < end; ++i) {
            float percentage = (float)(i-begin)/(end-begin);
            mKeyframes[i].mPosition = mKeyframes[begin].mPosition + addPos*percentage;
            mKeyframes[i].mRotation = mKeyframes[begin].mRotation + addRot*percentage;
            mKeyframes[i].mScale    = mKeyframes[begin].mScale    + addScale*percentage;
        }
    }

    /// <summary>
    /// Length in seconds: 30 keys at 15 FPS gives 2.0; a null or empty array gives 0.
    /// </summary>
    public float GetLength(int FPS) {
        if(mKeyframes == null || mKeyframes.Length == 0) { return 0.0f; }
        return (float)mKeyframes.Length/FPS;
    }

    /// <summary>
    /// Returns true only when it built a new array from the transform's current pose. An existing
    /// array is kept, extended if shorter and never shrunk, and false is returned.
    /// </summary>
    public virtual bool Init(int numberOfFrames) {
        if(mKeyframes != null && mKeyframes.Length > 0) {
            if(numberOfFrames > mKeyframes.Length) {
                ExtendKeyFrames(numberOfFrames);
            }
            return false;
        }

        mKeyframes = new Keyframing.CustomKeyFrame[numberOfFrames];
        for(int i=0; i<numberOfFrames; ++i) {
            mKeyframes[i] = new Keyframing.CustomKeyFrame();
            mKeyframes[i].mPosition = mTransform.localPosition;
            mKeyframes[i].mRotation = mTransform.localRotation.eulerAngles;
            mKeyframes[i].mScale    = mTransform.localScale;
        }
        return true;
    }

    /// <summary>
    /// A null array or an out-of-range index leaves the transform unchanged.
    /// </summary>
    public virtual void SetKeyFrame(int i) {
        if(mKeyframes == null || i>=mKeyframes.Length || i<0) { return; }
        mTransform.localPosition     = mKeyframes[i].mPosition;
        mTransform.localRotation     = Quaternion.Euler(mKeyframes[i].mRotation);
        mTransform.localScale        = mKeyframes[i].mScale;
    }

    public virtual int GetNumberOfKeyframes() {
        if(mKeyframes == null) { return 0; }
        return mKeyframes.Length;
    }

    /// <summary>
    /// New keys copy the last old key, so the array must be non-empty. ShrinkKeyFrames is the path
    /// for smaller sizes.
    /// </summary>
    public virtual void ExtendKeyFrames(int total) {
        if(total == mKeyframes.Length) { return; }

        // Backup current keyframes
        Keyframing.CustomKeyFrame[] tmpKeyframes = mKeyframes;

        // resize current keyframes
        mKeyframes = new Keyframing.CustomKeyFrame[total];

        // Copy old keyframes
        for(int i = 0; i < tmpKeyframes.Length; ++i) {
            mKeyframes[i] = tmpKeyframes[i];
        }

        // Add blank keyframes
        for(int i = tmpKeyframes.Length; i < mKeyframes.Length; ++i) {
            mKeyframes[i] = new Keyframing.CustomKeyFrame();
            mKeyframes[i].mPosition = tmpKeyframes[tmpKeyframes.Length-1].mPosition;
            mKeyframes[i].mRotation = tmpKeyframes[tmpKeyframes.Length-1].mRotation;
            mKeyframes[i].mScale    = tmpKeyframes[tmpKeyframes.Length-1].mScale;
        }
    }

    /// <summary>
    /// Sizes at or above the current length go to ExtendKeyFrames; otherwise only the first newSize
    /// keys are kept.
    /// </summary>
    public virtual void ShrinkKeyFrames(int newSize) {
        if(newSize >= mKeyframes.Length) { ExtendKeyFrames(newSize); return;}

        // Backup current keyframes
        Keyframing.CustomKeyFrame[] tmpKeyframes = mKeyframes;

        // resize current keyframes
        mKeyframes = new Keyframing.CustomKeyFrame[newSize];

        // Copy old keyframes
        for(int i = 0; i < mKeyframes.Length; ++i) {
            mKeyframes[i] = tmpKeyframes[i];
        }
    }
}
