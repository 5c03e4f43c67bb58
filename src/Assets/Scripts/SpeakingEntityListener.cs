using UnityEngine;
using System.Collections.Generic;

/*
    SpeakingEntityListener as a core component for entities that react to the speaking character.
    There are a few scripts deriving from this one that make the entity react directly to the character.
    Check the PupilControl as the best example of derivation.
*/
public class SpeakingEntityListener : MonoBehaviour {
    // Static methods for helping sending information to the instances of this class
    public static List<SpeakingEntityListener>  sListeners = new List<SpeakingEntityListener>();
    public static CharacterInterface            mLastSpeaker = null;
    
    public static void RegisterEntities() {
    }

    public static void RemoveListeners() { sListeners = new List<SpeakingEntityListener>(); }

    public static void SNewSpeaker(CharacterInterface ci) {
        if(sListeners == null) { return; }

        mLastSpeaker = ci;
        for( int i = sListeners.Count-1; i >= 0; --i) { 
            if(sListeners[i] != null && sListeners[i].gameObject.activeSelf) { sListeners[i].NewSpeaker(ci); }
        }
    }

    public static void SNewSpeaker(Transform t) {
        if(sListeners == null) { return; }
        for( int i = sListeners.Count-1; i >= 0; --i) { 
            if(sListeners[i] != null && sListeners[i].gameObject.activeSelf) { sListeners[i].NewSpeaker(t); }
        }
    }

    public static void SStopSpeak(CharacterInterface ci) {        
        if(sListeners == null) { return; }
        for( int i = sListeners.Count-1; i >= 0; --i) {
            sListeners[i].StopSpeak(ci);
        }
    }
    
    // Instance methods of this class
    void Awake() { // Register the instance and run its startup
        if(sListeners == null || (sListeners.Count > 0 && sListeners[0] == null)) { sListeners = new List<SpeakingEntityListener>(); }
        sListeners.Add(this); 
        Startup();
    }

    public virtual void Startup() { }

    // Base virtual methods to be override by derived classes
    public virtual void NewSpeaker(CharacterInterface ci) { }
    public virtual void NewSpeaker( Transform t ) { }
    public virtual void StopSpeak(CharacterInterface ci) { }        
}
