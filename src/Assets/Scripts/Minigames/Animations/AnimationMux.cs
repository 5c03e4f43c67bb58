/*
 * Maps string codes to configured animation entries and plays them. The most recently awoken
 * instance becomes the static target of StaticPlay, which forwards to Play. Play searches
 * mAnimationConfigs for the first entry whose mCode matches, builds the MultiplexedAnimation
 * subclass chosen by that entry's mode, and runs it with the entry's parameters and transform. The
 * caller's callback is wrapped in an AnimationMuxCallback, so on completion the wrapper
 * unregisters itself before calling the caller.
 */
using UnityEngine;

public class AnimationMux : MonoBehaviour 
{
    /// <summary>
    /// Play searches these in order, so when two entries share a code only the first is ever
    /// played.
    /// </summary>
    public AnimationConfig[] mAnimationConfigs;

    /// <summary>
    /// Set in Awake and not cleared anywhere here; with several instances, the last one to wake
    /// receives every StaticPlay.
    /// </summary>
    protected static AnimationMux sInstance=null;
    public static void StaticPlay(string code,AnimationMux.Callback callback=null)
    {
        // Without an instance the request is dropped after a log message and the callback is never
        // called.
        if(sInstance==null)
        {
            Debug.Log("Error playing. No mux present");
            return;
        }
        sInstance.Play(code,callback);
    }
        
    void Awake()
    {        
        sInstance = this;
    }

	/// <summary>
	/// Uses an exact, case-sensitive string match; for example, code "door" with entries "intro"
	/// and "door" plays the second entry and stops searching.
	/// </summary>
	public void Play(string code,AnimationMux.Callback callback=null)
    {
        for(int i = 0; i < mAnimationConfigs.Length;i++)
        {
            if(mAnimationConfigs[i].mCode==code)
            {
                Play(mAnimationConfigs[i],code,callback);                
                return;
            }
        }        
        // An unknown code only logs an error and the callback is never called, so a caller waiting
        // on it keeps waiting.
        Debug.LogError(code+" NOT FOUND!!! Check animation mux");
    }       

    protected void Play(AnimationConfig config,string code,AnimationMux.Callback callback)
    {
        // The wrapper registers itself in AnimationMuxCallback's static list as it is built; its
        // AnimationCallback removes it and then calls the caller's callback.
        AnimationMuxCallback amux = new AnimationMuxCallback(code,callback);        
        // Each case creates a fresh handler for this play only, so no handler state carries
        // between plays; when the callback fires is up to that handler (MuxAchievement fires it at
        // once).
        switch(config.mMode)
        {
            case AnimationConfig.Mode.CinematicInterface   :MuxCinematicInterface c1 = new MuxCinematicInterface();
                                                            c1.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.Keyable              :MuxKeyable c2 = new MuxKeyable();
                                                            c2.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.PuppetAnimation      :MuxPuppetAnimation c3 = new MuxPuppetAnimation();
                                                            c3.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.RandalCinematic      :MuxRandalCinematic c4 = new MuxRandalCinematic();
                                                            c4.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.AnimationClass       :MuxAnimationClass c5 = new MuxAnimationClass();
                                                            c5.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.CinematicTheater     :MuxTheater c6 = new MuxTheater();
                                                            c6.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxPickup            :MuxPickup c7 = new MuxPickup();
                                                            c7.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxSound             :MuxSound c8 = new MuxSound();
                                                            c8.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxWait              :MuxWait c9 = new MuxWait();
                                                            c9.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxMacro             :MuxMacro c10 = new MuxMacro();
                                                            c10.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxBook              :MuxBook c11 = new MuxBook();
                                                            c11.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.MuxAchievement       :MuxAchievement c12 = new MuxAchievement();
                                                            c12.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
            case AnimationConfig.Mode.Default              :MuxDefaultAnimation c13 = new MuxDefaultAnimation();
                                                            c13.Execute(config.mParameters,config.mTransform,new MultiplexedAnimation.Callback(amux.AnimationCallback)); break;
        }
    }

    public void EndCallback()
    {        
    }

    /// <summary>
    /// Takes no arguments, so a caller learns only that its animation ended, not which code ended.
    /// </summary>
    public delegate void Callback();
}
