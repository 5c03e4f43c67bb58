/*
 * Holds one serialized animation entry (mode, lookup code, parameter string, target transform) and
 * a completion wrapper. The wrapper keeps itself in a static list until its AnimationCallback
 * runs, which removes it by its stored index and then calls the wrapped callback.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimationConfig 
{
    public enum Mode{Default,AnimationClass,Keyable,CinematicInterface,RandalCinematic,PuppetAnimation,CinematicTheater,MuxPickup,MuxSound,MuxWait,MuxMacro,MuxBook,MuxAchievement};
    
    public AnimationConfig.Mode mMode;
    public string mCode = string.Empty;
    public string mParameters = string.Empty;
    public Transform mTransform;
}

public class AnimationMuxCallback
{
    public string mCode;
    public AnimationMux.Callback mCallback;
    public int mPosition = -1;

    public AnimationMuxCallback(string code,AnimationMux.Callback callback)
    {
        WW.debug.log(1,"*** AnimationMux: " + code + " ++++++++++++++++",3);
        // The position is the list index at registration time; RemoveAt shifts later entries down,
        // so after an earlier removal this index refers to a different slot.
        mPosition = Register(this);
    
        mCode = code;
        mCallback = callback;
    }

    protected static List<AnimationMuxCallback> sCallbacks = new List<AnimationMuxCallback>();
    public static int Register(AnimationMuxCallback callback)
    {
        sCallbacks.Add(callback);
        return sCallbacks.Count-1;
    }
    public static void Remove(int index)
    {
        // An index at or past the end is ignored instead of throwing.
        if(sCallbacks.Count<=index)
            return;
        sCallbacks.RemoveAt(index);
    }
    public static void RemoveAll()
    {
        sCallbacks.Clear();
    }
    
    public void AnimationCallback()
    {        
        WW.debug.log(1,"---  AnimationMux Callback " + mCode + " ------------------",3);
        Remove(mPosition);
        if(mCallback==null)
        return;
        
        mCallback();
        mCallback = null;
    }
}
