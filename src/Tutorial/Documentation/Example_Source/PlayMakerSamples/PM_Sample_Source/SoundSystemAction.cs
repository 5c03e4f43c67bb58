/*
 * Scripted action that drives audio. It can play one-shot sounds on a scene audio source or
 * through SoundReference, start or stop music, unlock or advance the music system, fade out, or
 * replace the AudioSetup track list with one clip. Execute dispatches on mMode: SOUND, MUSIC,
 * STOPSOUND and STOPMUSIC honor mEndWaitSeconds, a waited SOUND by name ends from the audio
 * callback, and UNLOCK, NEXT, FADEOUT and ALTER_TRACKS finish at once. SkipExecute gives each mode
 * a quick end state, and OnAbort uses it for every skip mode except CLICK.
 */
using UnityEngine;

[System.Serializable]
public class SoundSystemAction : IAction
{
    public enum Mode { SOUND, MUSIC, STOPSOUND, STOPMUSIC, UNLOCK, NEXT, FADEOUT, ALTER_TRACKS};

    public Mode mMode;
    /// <summary>
    /// An index into ReferenceKeeper's scene elements; any value of -1 or below means no scene
    /// source, so sounds go through SoundReference by clip name.
    /// </summary>
    public int mAudioSourceRef = -1;
    public string mAudioClipRef = string.Empty;

    public SoundSystemAction(){}
    public SoundSystemAction(int source,Mode mode)
    {
        mMode = mode;
        mAudioSourceRef = source;
    }
    /// <summary>
    /// -1 gives SOUND and -2 gives STOPSOUND; any other value leaves the default SOUND (the first
    /// enum value) and is used as a scene source index.
    /// </summary>
    public SoundSystemAction(int source,string clip)
    {
        if(source==-1)
        {
            mMode = Mode.SOUND;            
        }
        else if(source==-2)
        {
            mMode = Mode.STOPSOUND;            
        }        
        mAudioSourceRef = source;
        mAudioClipRef = clip;
    }
    /// <summary>
    /// Music by clip name; MusicMode looks the name up through SoundReference.GetSound.
    /// </summary>
    public SoundSystemAction(string name)
    {
        mMode = Mode.MUSIC;       
        mAudioClipRef = name;
    }

    public SoundSystemAction(Mode mode)
    {
        mMode = mode;
    }

    public SoundSystemAction(Mode mode,string clip)
    {
        mMode = mode;        
        mAudioClipRef = clip;
    }

    /// <summary>
    /// true gives MUSIC with the empty default clip name, and false gives STOPMUSIC.
    /// </summary>
    public SoundSystemAction(bool playMusic)
    {
        if(playMusic==true)
        {
            mMode = Mode.MUSIC;            
        }
        else
        {
            mMode = Mode.STOPMUSIC;        
        }
    }

    /// <summary>
    /// Builds through the mode constructor so none of the mode-picking constructors run, then
    /// copies both refs and lets BaseClone copy the base fields.
    /// </summary>
    public override IAction Clone()
    {
        SoundSystemAction action = new SoundSystemAction(mMode);
        action.mAudioClipRef = mAudioClipRef;
        action.mAudioSourceRef = mAudioSourceRef;
		IAction action_src = action;
        BaseClone(ref action_src);		
        return action;
    }

    public override void Execute(IEvent.EventMode eventMode,int parentEventID,InteractiveZone zone=null)
    {
        base.Execute(eventMode,parentEventID,zone);

        switch(mMode)
        {
           case Mode.SOUND:         SoundMode();            break;
           case Mode.MUSIC: 		MusicMode();		    break;
           case Mode.STOPSOUND:     StopSoundMode();        break;
           case Mode.STOPMUSIC:     StopMusicMode();        break;
           // These four modes finish at once and ignore mEndWaitSeconds.
           case Mode.UNLOCK:        SoundSystem.sInstance.Unlock();
                                    OnFinish();             break;
           case Mode.NEXT:          SoundSystem.sInstance.Unlock();
                                    SoundSystem.sInstance.Next();
                                    OnFinish();             break;
           case Mode.FADEOUT:       SoundSystem.sInstance.FadeOut();
                                    OnFinish();             break;
           // Replaces the track list of the first AudioSetup found with a one-clip array; an
           // unknown clip or a missing AudioSetup changes nothing but still finishes.
           case Mode.ALTER_TRACKS:  AudioClip clip = SoundReference.GetSound(mAudioClipRef);
                                    if(clip!=null)
                                    {
                                        Object obj = Object.FindObjectOfType(typeof(AudioSetup));
                                        if(obj!=null)
                                        {
                                            AudioSetup au = (AudioSetup)obj;
                                            au.mTracks = new AudioClip[1];
                                            au.mTracks[0] = clip;
                                        }
                                    }
                                    OnFinish();             break;
        }
    }

    private void SoundMode()
    {
        ReferenceKeeper refKeeper = ReferenceKeeper.GetInstance();
        // A scene source plays a one-shot at FX volume and never waits for the clip to end;
        // without one, the clip plays by name and may wait for its end.
        if(mAudioSourceRef>-1)
        {
            AudioSource source = refKeeper.GetSceneElement(mAudioSourceRef).audio;
            AudioClip clip = SoundReference.GetSound(mAudioClipRef);                        
            source.PlayOneShot(clip, SoundReference.GetVolume(SoundReference.SourceType.FX));            
        }
        else 
        {
            // Returning here means OnFinish comes only from AudioCallbackSoundMode, never from the
            // delay branch below.
            if(mWaitForActionEnd)
            {
                SoundReference.Play(mAudioClipRef,new SoundReference.AudioCallback(AudioCallbackSoundMode));
                return;
            }
            else
            {                
                SoundReference.Play(mAudioClipRef);
            }
        }

        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
        }
        else
        {
            OnFinish();
        }
    }

    public void AudioCallbackSoundMode()
    {
        OnFinish();
    }
    
    private void MusicMode()
    {  
        // A null name, which ReadFromXml produces from the stored text "null", calls PlayMusic
        // with no argument; any other value, empty included, is looked up first.
        if(mAudioClipRef==null)
        {
            SoundSystem.sInstance.PlayMusic();         
        }
        else
        {
            SoundSystem.sInstance.PlayMusic(SoundReference.GetSound(mAudioClipRef));
        }
        
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
        }
        else
        {
            OnFinish();
        }
    }

    private void StopSoundMode()
    {
        ReferenceKeeper refKeeper = ReferenceKeeper.GetInstance();
        // With no scene source, including the -2 set by the (source, clip) constructor, the clip
        // is stopped by name.
        if(mAudioSourceRef>-1)
        {
            AudioSource source = refKeeper.GetSceneElement(mAudioSourceRef).audio;
            source.Stop();                      
        }
        else
        {
            SoundReference.Stop(mAudioClipRef);
        }
        
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
        }
        else
        {
            OnFinish();
        }
    }
    
    private void StopMusicMode()
    {   
        SoundSystem.sInstance.StopMusic();
        if(mEndWaitSeconds>0)
        {
            GameData.sInstance.RegisterDelayedActionEnd(this,mEndWaitSeconds);        
        }
        else
        {
            OnFinish();
        }
    }
    
    /// <summary>
    /// Reaches a quick end state without finishing the action: sound modes stop their source, the
    /// music modes stop music, and FADEOUT stops the system's AudioSource outright instead of
    /// fading.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();
        
        switch(mMode)
        {
            // With no scene source, the named clip is stopped instead.
            case Mode.SOUND:     if(mAudioSourceRef<=-1)
                                 {
                                     SoundReference.Stop(mAudioClipRef);
                                     break;
                                 }
                                 ReferenceKeeper refKeeper = ReferenceKeeper.GetInstance();
                                 AudioSource source = refKeeper.GetSceneElement(mAudioSourceRef).audio;
                                 source.Stop();
                                 break;
            case Mode.MUSIC:     SoundSystem.sInstance.StopMusic();
                                 break;
            // Without a scene source, this mode does nothing on skip.
            case Mode.STOPSOUND: if(mAudioSourceRef<=-1)
                                     break;
                                 ReferenceKeeper refKeeper2 = ReferenceKeeper.GetInstance();
                                 AudioSource source2 = refKeeper2.GetSceneElement(mAudioSourceRef).audio;
                                 source2.Stop();                                 
                                 break;
            case Mode.STOPMUSIC: SoundSystem.sInstance.StopMusic();                                
                                 break;            
           case Mode.UNLOCK:     SoundSystem.sInstance.Unlock();
                                 break;
           // Unlike NEXT in Execute, no Unlock call comes before Next here.
           case Mode.NEXT:       SoundSystem.sInstance.Next();                                 
                                 break;
           case Mode.FADEOUT:    SoundSystem.sInstance.audio.Stop();
                                 break;
           case Mode.ALTER_TRACKS:AudioClip clip = SoundReference.GetSound(mAudioClipRef);
                                 if(clip!=null)
                                 {
                                     Object obj = Object.FindObjectOfType(typeof(AudioSetup));
                                     if(obj!=null)
                                     {
                                         AudioSetup au = (AudioSetup)obj;
                                         au.mTracks = new AudioClip[1];
                                         au.mTracks[0] = clip;
                                     }
                                 }
                                 break;
        }            
    }    
    
    /// <summary>
    /// CLICK skips return at once; other skip modes apply SkipExecute before the base abort
    /// handling.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if(mode==IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

    /// <summary>
    /// Adds the scene element's name when a source is set and resolves, then the clip name when it
    /// is not null; MUSIC with clip "theme" and source -1 gives "MUSIC &lt;base&gt; theme". Any
    /// exception is logged, and the text built so far is returned.
    /// </summary>
    public override string GetDescription()
    {
        ReferenceKeeper refKeeper = ReferenceKeeper.GetInstance();
        string description = string.Empty;
        description = mMode.ToString();                
        description += " " + base.GetDescription();
        try 
        {
			
			// The keeper and the element are tested with Unity's object truth check, so a missing
			// keeper or element adds no name.
			if(refKeeper && mAudioSourceRef!=-1 && refKeeper.GetSceneElement(mAudioSourceRef))
			{
				description+=" "+refKeeper.GetSceneElement(mAudioSourceRef).name;
			}
			if(mAudioClipRef!=null)
			{
				description+=" "+mAudioClipRef;
			}
        }
        catch(System.Exception e)
        {
            Debug.Log("Problem with reference keeper in SoundSystemAction! -> "+e.ToString());
        }
        
        return description;
    }

    public override void WriteToXml()
    {
        Persistence p = Persistence.GetInstance();
        p.StartElement("SoundSystemAction");
        base.WriteToXml();
        p.WriteString("mMode", (int)mMode);        
        p.WriteString("mAudioSourceRef",mAudioSourceRef);
        // Null and empty clip names are both written as the text "null", so after ReadFromXml both
        // come back as null.
        if(mAudioClipRef==null || mAudioClipRef.Length==0)
        p.WriteString("mAudioClipRef","null");
        else
        p.WriteString("mAudioClipRef",mAudioClipRef);
        p.EndElement();
    }
    /// <summary>
    /// Reads in write order; int.Parse throws on non-numeric text, and a stored "null" clip becomes
    /// a real null, which MusicMode handles by calling PlayMusic with no argument.
    /// </summary>
    public static SoundSystemAction ReadFromXml()
    {
        SoundSystemAction action = new SoundSystemAction();
        Persistence p = Persistence.GetInstance();        
        action.mMode = (Mode)int.Parse(p.ReadElementValue("mMode"));
        action.mAudioSourceRef = int.Parse(p.ReadElementValue("mAudioSourceRef"));
        action.mAudioClipRef = p.ReadElementValue("mAudioClipRef");
        if(action.mAudioClipRef=="null")
        action.mAudioClipRef = null;
        return action;
    }
}
