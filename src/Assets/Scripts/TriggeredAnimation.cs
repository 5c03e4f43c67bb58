/*
 * Plays a texture flip-book on this object's material when Play is called, and every instance adds
 * itself to the static sAvailableAnimations list in Start. The coroutine shows the loading
 * animation, waits one second, then picks each frame from elapsed time, wrapping with modulo; at
 * 12 fps, 0.5 s in gives frame 6. With mPlayOnce it stops after Length / mFrameRate seconds, so 24
 * frames take 2 s; otherwise it keeps looping.
 */
using System.Collections;
using UnityEngine;

public class TriggeredAnimation : MonoBehaviour
{
    public Texture2D[] mFrames;

    public bool mPlayOnce = true;
    public float mFrameRate = 12.0f;
   
    private bool mvIsPlaying = false;

    public static System.Collections.ArrayList sAvailableAnimations = null;

    // Use this for initialization
    void Start()
    {
        if (TriggeredAnimation.sAvailableAnimations == null)
        {
            TriggeredAnimation.sAvailableAnimations = new System.Collections.ArrayList();
        }

        TriggeredAnimation.sAvailableAnimations.Add(this);
    }

    public void Play()
    {
        if (this.mvIsPlaying == false)
        {
            this.StartCoroutine("PlayAnimation");
        }
    }

    private IEnumerator PlayAnimation()
    {
        Loading.ShowLoadAnimation(true);

        yield return new WaitForSeconds(1.0f);

        this.mvIsPlaying = true;

        int currentFrame = 0;
        float initialTime = Time.time;

        while (currentFrame < this.mFrames.Length)
        {
            this.renderer.material.mainTexture = mFrames[currentFrame];
            currentFrame = (int)((Time.time - initialTime) * this.mFrameRate);
            currentFrame %= mFrames.Length;

            yield return null;

            if (this.mPlayOnce == true && Time.time - initialTime >= (this.mFrames.Length / this.mFrameRate))
            {
                yield break;
            }
        }

        this.mvIsPlaying = false;

        yield break;
    }
 }
