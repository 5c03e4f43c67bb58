/*
 * Runs named cinematics on a second camera that temporarily takes over rendering and audio.
 * Startup registers the first instance as a static singleton. RunScript finds the matching config,
 * looks up a component by class name on its transform, locks input under "Theater", and plays it
 * as an AnimationClass. EndCallback reverses the camera and listener switch, calls the caller back
 * once, and frees the lock.
 */
using UnityEngine;
using System;

public class CinematicsTheater : MonoBehaviour
{
    [Serializable]
    public class CinematicConfig
    {
        /// General configurations
        public Transform mTransform;
        public string mAnimationCode = string.Empty;

        /// Class configurations
        public string mAnimationClass = string.Empty;

        /// Camera configuration
        public Vector3 mPosition = Vector3.zero;

        /// Game configuration
        public bool mDisableInventory = true;
        public bool mDisableCursor = true;
    }

    /// <summary>
    /// Searched in order; the first matching mAnimationCode wins.
    /// </summary>
    public CinematicConfig[] mConfigs;

    protected static CinematicsTheater sInstance = null;

    public delegate void Callback();

    private Callback mvCallback = null;

    /// <summary>
    /// Does nothing, and never calls the callback, when no instance has started up.
    /// </summary>
    public static void RunScript(string name, Callback callback)
    {
        if (sInstance == null)
        {
            return;
        }

        sInstance.Run(name, callback);
    }

    public static CinematicsTheater GetInstance()
    {
        return sInstance;
    }

    /// <summary>
    /// The theater camera's enabled state doubles as the flag that a cinematic is running.
    /// </summary>
    public static bool IsEnabled()
    {
        return sInstance != null && sInstance.camera.enabled;
    }

    public Vector3 GetScreenPosition(Vector3 position)
    {
        return camera.WorldToScreenPoint(position);
    }

    /// <summary>
    /// Later calls are ignored; copying the orthographic size makes the theater frame the scene
    /// like the main camera.
    /// </summary>
    public void Startup(Camera mainCamera)
    {
        if (sInstance != null)
        {
            return;
        }

        sInstance = this;
        camera.orthographicSize = mainCamera.orthographicSize;
    }

    protected void Run(string name, Callback callback)
    {
        CinematicConfig cConfig = null;

        for (int i = 0; i < mConfigs.Length; i++)
        {
            if (mConfigs[i].mAnimationCode == name)
            {
                cConfig = mConfigs[i];
                break;
            }
        }

        // Unknown names and missing components return without locking input or calling back.
        if (cConfig == null)
        {
            return;
        }

        UnityEngine.Object component = cConfig.mTransform.GetComponent(cConfig.mAnimationClass);

        if (component == null)
        {
            return;
        }

        InputManager.SuperLock("Theater");

        camera.transform.localPosition = cConfig.mPosition;
        SetCameraConfigs(true);

        (component as AnimationClass).PlayAnimationClass(new CharacterCinematicControl.Callback(EndCallback));
        // Cleared after use in EndCallback, so a repeated end does not call the caller twice.
        mvCallback = callback;
    }

    public void EndCallback()
    {
        SetCameraConfigs(false);

        if (mvCallback != null)
        {
            mvCallback();
            mvCallback = null;
        }

        InputManager.FreeSuperLock("Theater");
    }

    /* Interior functions */

    public void SetCameraConfigs(bool enableTheater)
    {
        // Camera Listeners configuration
        if (Camera2D.sInstance != null)
        {
            // Only one AudioListener is left enabled at a time: the main camera's when idle, the
            // theater's while playing.
            Camera2D.sInstance.GetComponent<AudioListener>().enabled = !enableTheater;
        }

        camera.enabled = enableTheater;
        GetComponent<AudioListener>().enabled = enableTheater;
    }
}
