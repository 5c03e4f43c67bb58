/*
 * Gives static access to the scene's VolumeManager, found on first request and then cached, and
 * holds per-category lists of AudioTag sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeManager : MonoBehaviour
{
    protected static VolumeManager sInstance = null;

    protected List<AudioTag> 	mFXSources 	  = null;
    protected List<AudioTag> 	mAmbientSources = null;
    protected List<AudioTag> 	mMusicSources = null;
    protected List<AudioTag> 	mVoiceSources = null;

    public static VolumeManager GetInstance()
    {
        // FindObjectOfType runs only while the cache is empty; if no VolumeManager exists the
        // result stays null and the search repeats on the next call.
        if (sInstance == null)
        {
            sInstance = FindObjectOfType(typeof(VolumeManager)) as VolumeManager;
        }

        return sInstance;
    }

    public static float Register(AudioTag source, AudioTag.SourceType type)
    {
        switch(type)
        {
            case AudioTag.SourceType.AMBIENT: break;
            case AudioTag.SourceType.FX: break;
            case AudioTag.SourceType.MUSIC: break;
            case AudioTag.SourceType.VOICE: break;
        }

        return 0.0f;
    }
}
