/*
 * Walks a character along a route of waypoints, out and back, while playing walk clips, scaling
 * the character and playing footstep sounds. GoToilet plays an intro clip, and its completion
 * handler Inicio switches to the walking sprite and starts the forward coroutine, which calls the
 * stored callback at the last waypoint. ReturnFromToilet walks the same route backwards with the
 * sprite mirrored, then plays a closing clip whose completion handler calls the callback. Both
 * trips share mvCallback, so the trip started last decides which callback fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandalGoingToilet:MonoBehaviour
{
    /// <summary>
    /// Segment i runs between mRoute[i] and mRoute[i+1] in both directions and uses mSpeeds[i] and
    /// the clip at index i, so those arrays need at least mRoute.Length-1 entries; mScales is
    /// indexed by waypoint and needs mRoute.Length entries.
    /// </summary>
    public Vector3[] mRoute;
    public float[] mSpeeds;
    public float[] mAccelerations;
    public string[] mAnimations;
    public string[] mAnimationsInv; 
    public float[] mScales;

    public tk2dAnimatedSprite mSprite;
    public tk2dAnimatedSprite mSpriteInicio;
    public tk2dAnimatedSprite mSpriteFinal;

    private MultiplexedAnimation.Callback mvCallback;


    public void GoToilet(MultiplexedAnimation.Callback callback)
    {
        mvCallback = callback;

        mSpriteInicio.animationCompleteDelegate = Inicio;
        mSpriteInicio.renderer.enabled = true;
        mSpriteInicio.Play();
    }

    public void Inicio(tk2dAnimatedSprite sprite, int id)
    {
        // Detaches itself so that a later playback of the intro clip does not start a second walk.
        mSpriteInicio.animationCompleteDelegate = null;
        mSpriteInicio.renderer.enabled = false;
        mSprite.renderer.enabled = true;
        mSprite.animationEventDelegate = StepListener;

        StartCoroutine("GoToiletCoroutine");
    }
    private IEnumerator GoToiletCoroutine()
    {
        int index = 1;
        int iteration = 0;
        ObjectMovement om = null;
        ObjectScale os = null;
        float scaleSpeedEquivalent = 0;

        transform.position = mRoute[0];

        while ( index < mRoute.Length ) 
        {
            mSprite.Play( mAnimations[iteration] );

            om = new ObjectMovement(transform,mRoute[index],mSpeeds[iteration],0,true);
            // This divides the change in scale by the segment's travel time so the scale ends with
            // the move; e.g. a scale from 1 to 0.5 over a distance of 4 at speed 2 takes 2
            // seconds, which gives 0.25 per second.
            scaleSpeedEquivalent = (Mathf.Abs(mScales[index]-transform.localScale.x) / (Vector3.Distance(mRoute[index],transform.position) / mSpeeds[iteration]));
            os = new ObjectScale(transform,mScales[index],scaleSpeedEquivalent,0);


            // Movement and scale advance once per frame until UpdateWithZ reports arrival.
            while(om.UpdateWithZ())
            {
                os.Update();
                yield return null;
            }

            ++index;
            ++iteration;
        }

        mSprite.Stop();
        mSprite.renderer.enabled = false;

        // Hands control back to the callback stored by GoToilet once the last waypoint is reached.
        mvCallback();
    }


    public void StepListener(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        // A frame event tagged "left" plays "step", and any other event tag plays "stepB".
        if(frame.eventInfo == "left")
        {
            SoundReference.Play("step",null);
        }
        else
        {
            SoundReference.Play("stepB",null);
        }
    }

    public void ReturnFromToilet(MultiplexedAnimation.Callback callback)
    {
        mvCallback = callback;

        mSprite.renderer.enabled = true;
        mSprite.animationEventDelegate = StepListener;

        StartCoroutine("ReturnFromToiletCoroutine");
    }
    private IEnumerator ReturnFromToiletCoroutine()
    {
        // The walk starts at the last waypoint and heads to the second-last one, so segment
        // indices run from Length-2 down to 0.
        int index = mRoute.Length-2;
        int iteration = mRoute.Length-2;
        ObjectMovement om = null;
        ObjectScale os = null;
        float scaleSpeedEquivalent = 0;

        // Mirrors the sprite for the walk back; the second FlipX after the loop restores the
        // orientation for the next trip.
        mSprite.FlipX();
        transform.position = mRoute[mRoute.Length-1];

        while ( index >= 0 ) 
        {
            mSprite.Play( mAnimationsInv[iteration] );

            om = new ObjectMovement(transform,mRoute[index],mSpeeds[iteration],0,true);
            scaleSpeedEquivalent = (Mathf.Abs(mScales[index]-transform.localScale.x) / (Vector3.Distance(mRoute[index],transform.position) / mSpeeds[iteration]));
            os = new ObjectScale(transform,mScales[index],scaleSpeedEquivalent,0);


            while(om.UpdateWithZ())
            {
                os.Update();
                yield return null;
            }

            --index;
            --iteration;
        }

        mSprite.FlipX();

        mSprite.Stop();
        mSprite.renderer.enabled = false;

        // The callback for the return trip waits until this closing clip completes, in Final.
        mSpriteFinal.animationCompleteDelegate = Final;
        mSpriteFinal.renderer.enabled = true;
        mSpriteFinal.Play();
    }
    public void Final(tk2dAnimatedSprite sprite, int id)
    {
        mSpriteFinal.animationCompleteDelegate = null;
        mSpriteFinal.renderer.enabled = false;

        mvCallback();
    }
}
