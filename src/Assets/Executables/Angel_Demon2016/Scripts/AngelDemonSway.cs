/*
 * Moves its own transform around a looping path: x follows a cosine at half the frequency and y a
 * sine, both scaled by mAmplitude, around the position where the sway starts. Each frame the
 * transform only closes part of the gap to that target, so it trails the curve smoothly. Start
 * caches the transform and begins swaying unless mStartOnWakeUp is off. StopSway halts the motion,
 * and its meetPoint overload starts EndSway, which only waits one frame.
 */
using UnityEngine;
using System.Collections;

public class AngelDemonSway : MonoBehaviour
{
    public delegate void     EndSwayCallback();
    public float         mSinPhase = 0.0f;
    public float         mCosPhase = Mathf.PI * 1.5f;
    public float         mAmplitude = 30.0f;
    public float         mFreq = 1.0f;
    public bool          mStartOnWakeUp = true;
    private Transform    mvTransform;
    
    private void         Start()
    {
        this.mvTransform = this.transform;
        
        if (!this.mStartOnWakeUp)
            return;
        this.StartSway();
    }
    
    public void             StartSway()
    {
        // Stopping first keeps a single Sway running; calling again restarts the path around
        // wherever the transform stands then.
        this.StopAllCoroutines();
        this.StartCoroutine("Sway");
    }
    
    private IEnumerator     Sway()
    {
        // one frame delay to avoid editor flickering
        yield return null;
        
        float startTime = Time.time;
        float elapsedTime = 0.0f;
        
        Vector3 position = this.mvTransform.position;
        // At time zero with the default cosine phase of 1.5π the cosine is about 0, so x stays
        // where it was.
        position.x = this.mvTransform.position.x + Mathf.Cos(elapsedTime * this.mFreq * 0.5f + this.mCosPhase) * this.mAmplitude;
        position.y = this.mvTransform.position.y + Mathf.Sin(elapsedTime * this.mFreq + this.mSinPhase);
        this.mvTransform.position = position;
        
        yield return null;
        
        // This position, taken after the first offset frame, is the centre the loop is built
        // around.
        Vector3 startPosition = this.mvTransform.position;
        
        elapsedTime = 0.0f;
        Vector3 targetPosition = this.mvTransform.position;
        while (true)
        {
            elapsedTime = Time.time - startTime;
            
            // Half the frequency on x: with mFreq 1, y repeats every 2π ≈ 6.28 s and x every 4π ≈
            // 12.57 s, so the path is a 1:2 loop.
            targetPosition.x = startPosition.x + Mathf.Cos(elapsedTime * this.mFreq * 0.5f + this.mCosPhase) * this.mAmplitude;
            targetPosition.y = startPosition.y + Mathf.Sin(elapsedTime * this.mFreq + this.mSinPhase) * this.mAmplitude;
            
            // Moves 2·deltaTime of the remaining gap, about 3.3% per frame at 60 fps.
            position.x = this.mvTransform.position.x + (targetPosition.x - this.mvTransform.position.x) * Time.deltaTime * 2.0f;
            position.y = this.mvTransform.position.y + (targetPosition.y - this.mvTransform.position.y) * Time.deltaTime * 2.0f;
            
            this.mvTransform.position = position;
            
            yield return null;
        }
    }
    
    public void             StopSway(Vector3 meetPoint, EndSwayCallback callback = null)
    {
        this.StopAllCoroutines();
        this.StartCoroutine("EndSway", meetPoint);
    }
    
    public void             StopSway()
    {
        this.StopAllCoroutines();
    }
    
    private IEnumerator     EndSway(Vector3 meetPoint)
    {
        yield return null;
    }
}
