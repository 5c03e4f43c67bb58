/*
 * Walks an NPC out of a corridor. SalirPasillo stores the message callback and starts a coroutine.
 * The coroutine swaps the NPC for a walking sprite, moves it toward mEndPoint with ObjectMovement
 * each frame while scaling it, then hides the sprite and invokes the callback. The NPC zone is not
 * shown again afterwards.
 */
using UnityEngine;
using System.Collections;

public class MurraySalePasillo : MonoBehaviour
{
    public Vector3                          mEndPoint                           = new Vector3();
    public float                            mSpeed                              = 0.0f;
    public float                            mAcceleration                       = 0.0f;
    public float                            mScaleSpeed                         = 0.0f;
    public NPC                              mMurray                             = null;
    public tk2dAnimatedSprite               mWalkSprite                         = null;
    private MultiplexedAnimation.Callback   mvCallback                          = null;

    public void SalirPasillo( MessageInfo.MessageParameters parameters )
    {
        mvCallback                                                              = parameters.mCallback;

        // The coroutine is started by name, so SalirPasilloCoroutine must keep this exact name.
        StartCoroutine( "SalirPasilloCoroutine" );
    }

    private IEnumerator SalirPasilloCoroutine()
    {
        mMurray.SetStatus( false );
        mMurray.SetVisibility( false );
        mWalkSprite.renderer.enabled                                            = true;

        ObjectMovement                      om                                  = new ObjectMovement( mWalkSprite.transform, mEndPoint, mSpeed, mAcceleration, false );
        float                               startTime                           = Time.time;
        float                               tmpScale                            = mWalkSprite.transform.localScale.x;
        float                               startScale                          = mWalkSprite.transform.localScale.x;

        mWalkSprite.Play();

        SoundReference.Play( "PasosMurray" );

        // The loop yields once per frame and continues for as long as om.Update() returns true.
        // The footstep sound plays for exactly that span.
        while( om.Update() )
        {
            // Scale grows linearly with elapsed time, not per frame. With startScale 1 and
            // mScaleSpeed 0.5, the scale after 2 s is 1 + 2 × 0.5 = 2; a negative mScaleSpeed
            // shrinks the sprite. X and Y both take this value, and Z is set to 1.
            tmpScale                                                            = startScale + (Time.time - startTime) * mScaleSpeed;
            mWalkSprite.transform.localScale                                    = new Vector3( tmpScale, tmpScale, 1 );

            yield return null;
        }

        SoundReference.Stop( "PasosMurray" );

        mWalkSprite.renderer.enabled                                            = false;

        mvCallback.Invoke();
    }

    private void OnDrawGizmosSelected()
    {
        // Editor aid: a wire sphere of radius 50 marks mEndPoint, plus a line from the NPC when
        // mMurray is assigned.
        Gizmos.DrawWireSphere( mEndPoint, 50.0f );

        if( mMurray == null )
        {
            return;
        }

        Gizmos.DrawLine( mMurray.transform.position, mEndPoint );
    }
}
