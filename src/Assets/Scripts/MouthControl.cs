/*
 * Lip-syncs a tk2d mouth sprite to the audio on the same object. PlaySound starts a clip and
 * enables the component. Each Update averages the spectrum between frqLow and frqHigh, smooths it,
 * and while it stays above volumeThreshold swaps to a random mouth at most once per
 * mMinTimeBetweenMouths, closing the mouth in quiet stretches. When the clip ends it closes the
 * mouth, fires the one-shot callback and disables itself. Startup must run first to allocate the
 * spectrum buffer and find the sprite.
 */
using UnityEngine;

public class MouthControl : MonoBehaviour {
    public delegate void EndCallback();

    protected float[] freqData;
    protected EndCallback mvCallback = null;

    public GameObject   mouth;
    public float        volume          = 40;
    public float        volumeThreshold;        
    public float        frqLow          = 200f;
    public float        frqHigh         = 800f; //Bandwidth    
    public float        mMinTimeBetweenMouths = 0.25f;
    public float        mFastStopMinTime      = 0.1f;    
    public string[]     mAnimations = null;
    /// <summary>
    /// When the expression is CONTENTO, this array is read with the same index as mAnimations, so
    /// it needs at least as many entries.
    /// </summary>
    public string[]     mHappyAnimations = null;        
    /// <summary>
    /// Index into mAnimations used as the resting, closed mouth.
    /// </summary>
    public int          mClosedMouth;
    public FacialExpression.Expressions mStartExpression = FacialExpression.Expressions.NEUTRO;

    protected tk2dAnimatedSprite    mSprite;
    protected FacialExpression.Expressions mvExpression = FacialExpression.Expressions.NEUTRO;
    protected bool                  mvStopped            = false;
    protected float                 mvLastMouthUpdate;
    protected int                   mvCurrentMouth = 0;
    protected bool                  mpLostFocus    = false;
    protected bool                  mpWasPlaying   = false;

    protected float     mVolume          = 1.0f;
    /// <summary>
    /// Length of the moving-average window; the filter array itself is allocated on the first
    /// sample.
    /// </summary>
    protected int       sizeFilter       = 5;
    protected float[]   filter;
    protected float     filterSum;
    protected int       posFilter;
    protected int       qSamples         = 0;

    /// <summary>
    /// Number of spectrum bins; fMax is the frequency mapped to bin index nSamples.
    /// </summary>
    protected int       nSamples         = 256;
    protected float     fMax             = 24000;
    
    /// <summary>
    /// A frequency maps to bin floor(f * nSamples / fMax). With the defaults, 200 Hz maps to
    /// floor(2.13) = 2 and 800 Hz to floor(8.53) = 8, so bins 2 to 8 are summed and divided by 7.
    /// </summary>
    public float BandVol(float fLow, float fHigh) {       
        // Clamping fHigh to at least fLow keeps n2 >= n1, so the divisor is at least 1.
        fLow = Mathf.Clamp(fLow, 20.0f, fMax);    
        fHigh = Mathf.Clamp(fHigh, fLow, fMax);
        
        // Fills freqData from channel 0; the buffer must already be sized to nSamples by Startup.
        audio.GetSpectrumData(freqData,0,FFTWindow.BlackmanHarris);     
        int n1 = (int)Mathf.Floor (fLow * nSamples / fMax);
        int n2 = (int)Mathf.Floor (fHigh * nSamples / fMax);
     
        float sum = 0;
        for (int i = n1; i <= n2; i++)
            sum += freqData[i];            
        
        return sum/(n2-n1+1);
    }
    
    public void Startup() {
        // Without animation names the component disables itself and allocates nothing.
        if(mAnimations == null) {
            Debug.Log("Error. Add animations");
            enabled = false;
            return;
        }

        freqData = new float[nSamples];
        mSprite = mouth.GetComponent<tk2dAnimatedSprite>();
        mVolume = audio.volume;
    }

    /// <summary>
    /// An out-of-range index is logged and the current sprite is left unchanged.
    /// </summary>
    public virtual void SetMouthSprite(int animIndex) {
        if(animIndex < 0 || animIndex >= mAnimations.Length) {
            Debug.LogError("Mouth index ("+animIndex+") is not correct at "+transform.root.name);
            return;
        }

        if(mvExpression == FacialExpression.Expressions.CONTENTO) { mSprite.SetSprite(mHappyAnimations[animIndex]); }
        else { mSprite.SetSprite(mAnimations[animIndex]); }
    }

    public void SetExpression(FacialExpression.Expressions expression) {
        // Ignored when the expression is unchanged or before Startup has found the sprite;
        // otherwise the current mouth is redrawn from the matching set.
        if(expression == mvExpression || mSprite == null) { return; }
        mvExpression = expression;
        SetMouthSprite(mvCurrentMouth);
    }

    public virtual void SetSprite(string sprite) {
        if(mSprite == null) { return; }
        mSprite.SetSprite(sprite);
    }
    
    void Update () {        
        // Paused time or lost focus freezes the mouth without sampling audio.
        if(Time.timeScale == 0.0f || mpLostFocus) { return; }        

        if(mSprite == null) { enabled = false; return; }        

        // Because && short-circuits, the moving average is fed only on frames where audio is
        // playing.
        if(audio.isPlaying && MovingAverage(BandVol(frqLow,frqHigh))>volumeThreshold) {
            // Rate limit: with 0.25, a loud frame 0.1 s after the last change keeps the current
            // mouth.
            if(Time.time - mvLastMouthUpdate < mMinTimeBetweenMouths) { return; }
            mvStopped = false;
            mvLastMouthUpdate = Time.time;
            SetMouthSprite(GetNextRandomMouth());
        } else {
            // mvStopped makes the close happen once per quiet stretch, and only after at least
            // mFastStopMinTime since the last mouth change.
            if(!mvStopped && Time.time - mvLastMouthUpdate >= mFastStopMinTime) {
                mvCurrentMouth = mClosedMouth;
                SetMouthSprite(mvCurrentMouth);
                mvStopped = true;
            }
        }

        // The callback is cleared right after it is called, so a clip end fires it once before the
        // component turns itself off.
        if(!audio.isPlaying) { 
            SetMouthSprite(mClosedMouth); 
            if (mvCallback != null) { 
                mvCallback(); 
                mvCallback = null;
            }
            enabled = false; 
            return; 
        }

    }
    
    /// <summary>
    /// Waits until the source plays again, then clears the lost-focus flag so Update resumes.
    /// </summary>
    System.Collections.IEnumerator RestoreFocus() {
        while(!audio.isPlaying) { yield return null; }
        mpLostFocus = false;
    }


    /// <summary>
    /// Same rate-limited random mouth step as Update but driven by the caller without audio
    /// analysis; EndFake closes the mouth.
    /// </summary>
    public void FakeUpdate() {
        if(Time.time - mvLastMouthUpdate < mMinTimeBetweenMouths) { return; }
        mvStopped = false;
        mvLastMouthUpdate = Time.time;
        SetMouthSprite(GetNextRandomMouth());
    }

    public void EndFake() { SetMouthSprite(mClosedMouth); }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so the draw is 0 to Length-2. A draw equal
    /// to the current mouth moves to the next index modulo Length; for example, with Length 4,
    /// current 2 and draw 2, the result is 3. The result is also stored as the current mouth.
    /// </summary>
    protected int GetNextRandomMouth() {
        int retValue = UnityEngine.Random.Range(0, mAnimations.Length - 1);
        if(retValue == mvCurrentMouth) { retValue = (mvCurrentMouth + 1) % mAnimations.Length; }
        mvCurrentMouth = retValue; 
        return retValue;
    }

    /// <summary>
    /// Ring buffer of sizeFilter samples. filterSum adds the new sample and subtracts the one it
    /// overwrites, and qSamples counts filled slots, so early averages divide only by the samples
    /// stored. For example, 0.5 then 0.3 returns 0.5 and then 0.8 / 2 = 0.4.
    /// </summary>
    public float MovingAverage(float sample) {
        // qSamples is zero only before the first sample, so the buffer is created once.
        if(qSamples == 0) { filter = new float[sizeFilter]; }
        
        filterSum += (sample - filter[posFilter]);
        filter[posFilter++] = sample;
        if (posFilter > qSamples) { qSamples = posFilter; }
        posFilter = posFilter % sizeFilter;
     
        return filterSum / qSamples;
    }

    public void PlaySound(AudioClip clip, EndCallback callback = null) {
        enabled = true;
        audio.clip = clip;
        // Volume is read from SoundReference for voice sources on every play.
        audio.volume = SoundReference.GetVolume(SoundReference.SourceType.VOICE);
        audio.time = 0.0f;
        audio.Play();
        // The callback is replaced even when null, which drops any earlier pending one.
        mvCallback = callback;
    }

    /// <summary>
    /// Disabling first stops Update from closing the mouth and firing the callback; the mouth is
    /// closed here instead when a sprite exists.
    /// </summary>
    public virtual void Cancel() {
        enabled = false;
        audio.Stop();
        if(mSprite == null) { return; }
        SetMouthSprite(mClosedMouth);
    }

    public void Flip() {
        Vector3 position  = transform.localPosition;
        position.z *= -1.0f;
        transform.localPosition = position;
    }

    public void SetRenderStatus(bool status) { renderer.enabled = status; }

    /// <summary>
    /// Disabling the component keeps Update from overwriting the animation frames with lip-sync
    /// sprites.
    /// </summary>
    public void PlayAnimation(string animation, tk2dAnimatedSprite.AnimationCompleteDelegate callback = null) {
        enabled = false;
        mSprite.animationCompleteDelegate = callback;
        mSprite.Play(animation);
    }

    public void StopAnimation() { mSprite.Stop(); }
} // MouthControl
