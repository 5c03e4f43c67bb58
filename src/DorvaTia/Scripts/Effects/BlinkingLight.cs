/*
 * Flickers all child renderers with an energy model ticked every 30 ms. Energy charges while the
 * light is off; the light switches on with a random extra charge once it reaches mCapacity, then
 * drains at a random unload speed until it falls below capacity.
 */
using System.Collections;
using UnityEngine;

public class BlinkingLight : MonoBehaviour
{
    private float mCurrentEnergy;

    public float mIntensity = 0.1f;
    public float mCapacity = 1f;
    public Vector2 mUnloadRange = Vector2.zero;
    public Vector2 mDurationRange = Vector2.zero;

    private Renderer[] mRenderers;
    private float mUnloadSpeed;
	
	void Start () 
    {
        mRenderers = GetComponentsInChildren<Renderer>();
        SetVisibility(false);
        SoundReference.Play("Zumbido");
        StartCoroutine("CustomUpdate");
	}

    IEnumerator CustomUpdate()
    {
        while(true)
        {
            if (mCurrentEnergy >= mCapacity)
            {
                // Example: intensity 0.1 and capacity 1 add 0.003 per tick, so the first lighting
                // takes 334 ticks, about 10 s. The light goes out less than one drain step below
                // capacity, so later relights are quicker. A zero unload speed keeps it lit.
                mCurrentEnergy -= (30.0f/1000.0f) * mUnloadSpeed;
                if (mCurrentEnergy < mCapacity)
                {
                    SoundReference.Play("Blink");
                    SetVisibility(false);
                }
            }
            else 
            {
                mCurrentEnergy += (30.0f/1000.0f) * mIntensity;
                if (mCurrentEnergy >= mCapacity)
                {
                    SoundReference.Play("Blink");
                    SetVisibility(true);
                    mCurrentEnergy += mIntensity * Random.Range(mDurationRange.x, mDurationRange.y);
                    mUnloadSpeed = Random.Range(mUnloadRange.x, mUnloadRange.y);
                }
            }

            yield return new WaitForSeconds(30.0f/1000.0f);
        }
    }

    public void SetVisibility(bool visibility)
    {
        for(int i = 0; i < mRenderers.Length; i++)
            mRenderers[i].enabled = visibility;
    }
}
