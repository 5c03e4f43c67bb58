/*
 * A character whose head turns toward the player before speaking. When the player is at or left of
 * mLeftLimit and the head faces right, the turn animation plays first. Its event frame enables the
 * left-facing renderers, and its completion flips mIsLookingLeft and then starts the deferred
 * speech. Turning back works the same way, but the left-facing renderers are disabled as soon as
 * it starts. While the body is inactive, lines play on mStandingAudioSource instead. SpinLock
 * stops any turning.
 */
using UnityEngine;
using System;

public class NedNPC : NPC {
    public float mLeftLimit;
    public tk2dAnimatedSprite mHeadSprite;
    public bool mIsLookingLeft = false;
    public Renderer [] mEnabledOnLeft;
    public string mHeadAjustmentAnimation = String.Empty;
    public AudioSource mStandingAudioSource;
    /// <summary>
    /// The clip and expression held while the head-turn animation plays, then passed to base.Speak
    /// on completion.
    /// </summary>
    AudioClip mvClip;
    FacialExpression.Expressions mvExpression;
    bool mvSpinLock = false;

    public override void Startup() {
        base.Startup();
        SetupRenderers( mIsLookingLeft );
    }

    public override void SetRenderers( bool visible ) {
        if( mNPCIdleControl == null ) {
            base.SetRenderers( visible );
        } else {
            MeshRenderer [] mrs     = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < mrs.Length; i++) {
                mrs[i].enabled      = visible;
            }
            // Showing the character again restores the left-facing parts to match the current head
            // direction.
            if( visible ) {
                SetupRenderers( mIsLookingLeft );
            }
        }
        mpRenderersStatus = visible;
    }

    public override BodyExpression Speak( AudioClip clip, FacialExpression.Expressions expression ) {
        // With the body hidden, the line plays on the standing source and no turn happens. The
        // body expression is still returned to the caller.
        if( mvBodyExpression.gameObject.activeSelf == false ) {
            if( mStandingAudioSource != null ) {
                mStandingAudioSource.clip = clip;
                mStandingAudioSource.Play();
            }
            return mvBodyExpression;
        }

        if( mvSpinLock == false  &&  mHeadSprite != null ) {
        if( mIsLookingLeft == false  ) {
            if( CharacterController2D.sInstance.transform.position.x <= mLeftLimit ) {
                mvClip = clip;
                mvExpression = expression;
                mHeadSprite.animationEventDelegate = AnimationEventCallback;
                mHeadSprite.animationCompleteDelegate = AnimationCompleteCallback;
                mHeadSprite.Play( mHeadAjustmentAnimation );
                // Returns before speech starts. The caller gets the body expression while the head
                // turns, and speech begins in AnimationCompleteCallback.
                return mvBodyExpression;
            }
        }
        if( mIsLookingLeft == true  ) {
            if( CharacterController2D.sInstance.transform.position.x > mLeftLimit ) {
                // The left-facing parts are hidden immediately, before the turn back plays.
                SetupRenderers( false );
                mvClip = clip;
                mvExpression = expression;
                mHeadSprite.animationCompleteDelegate = AnimationCompleteCallback;
                mHeadSprite.Play( mHeadAjustmentAnimation + "Inv" );
                return mvBodyExpression;
            }
        }
        }
        return base.Speak( clip, expression );
    }

    public override void CancelSpeak() {
        if( mStandingAudioSource != null ) {
            mStandingAudioSource.Stop();
        }
        base.CancelSpeak();
    }


    public void AnimationEventCallback( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id ) {
        // The delegate is cleared after the first event, so any later event frames do not toggle
        // renderers again.
        mHeadSprite.animationEventDelegate = null;
        SetupRenderers( true );
    }

    public void AnimationCompleteCallback( tk2dAnimatedSprite sprite, int id ) {
        // The head direction is flipped only once the turn finishes. The return value of the
        // deferred base.Speak is discarded.
        mIsLookingLeft = !mIsLookingLeft;
        mHeadSprite.animationCompleteDelegate = null;
        base.Speak( mvClip, mvExpression );
    }

    void SetupRenderers( bool status ) {
        if( mEnabledOnLeft == null  ||  mEnabledOnLeft.Length == 0 ) {
            return;
        }
        for (int i = 0; i < mEnabledOnLeft.Length; i++) {
            if( mEnabledOnLeft[i] == null ) {
                continue;
            }
            mEnabledOnLeft[i].enabled = status;
        }
    }

    /// <summary>
    /// Turns the head back to face right without speaking. The caller's callback replaces
    /// AnimationCompleteCallback, so mIsLookingLeft is not flipped again and it stays false.
    /// </summary>
    public void RestoreHead( tk2dAnimatedSprite.AnimationCompleteDelegate callback = null ) {
        SetupRenderers( false );
        if( mHeadSprite != null ) {
            mHeadSprite.Play( mHeadAjustmentAnimation + "Inv" );
            mHeadSprite.animationCompleteDelegate = callback;
        }
        mIsLookingLeft = false;
    }

    public void SpinLock( bool status ) {
        mvSpinLock = status;
    }

    void OnDrawGizmosSelected() {
        // Draws mLeftLimit as a vertical line, then the same markers as the base character.
        Vector3 start = new Vector3( mLeftLimit, 1000, 0 );
        Vector3 end = new Vector3( mLeftLimit, -1000, 0 );
        Gizmos.DrawLine( start, end );

        Vector3 pos = mTalkPosition;
        pos.z = this.transform.position.z;
        Gizmos.DrawWireSphere(pos, mTalkPosition.z);

        Gizmos.color = Color.red;
        pos = this.transform.position;
        if( Camera.main != null ) {
            pos.y += mCharacterHeight * Camera.main.orthographicSize * this.transform.localScale.y;
        } else {
            pos.y += mCharacterHeight * this.transform.localScale.y;
        }
        Gizmos.DrawWireSphere( pos, 40.0f);

        pos = mGoToLookPosition;
        pos.z = this.transform.position.z;
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(pos, mGoToLookPosition.z);

        pos = mGoToPickPosition;
        pos.z = this.transform.position.z;
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(pos, mGoToPickPosition.z);

        Gizmos.color = Color.blue;
        pos = mObjectCenter;
        pos.z = this.transform.position.z;
        Gizmos.DrawWireCube( pos, new Vector3( 30.0f, 30.0f, 30.0f ) );
    }
}
