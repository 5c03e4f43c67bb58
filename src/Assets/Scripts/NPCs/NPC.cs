/*
 * Runs a clickable scene character. Startup finds the renderer, collider, ScaleSystem and
 * BodyExpression, reads saved state, and sets depth and scale from the character's height on
 * screen. It can also start the RandomIdle coroutine. Speech and puppet poses go through
 * BodyExpression when one exists, otherwise through the object's own AudioSource. Both set
 * mvLockRandom so RandomIdle starts no pose of its own in the meantime. mvLockRandom is cleared by
 * UnlockTimed, StartRandom, or by OwnCallback when a pose was flagged to unlock on finish.
 * mvFullLock is set from outside and blocks random poses on its own.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class NPC : InteractiveZone, CharacterInterface
{
    //___________________________________________
    protected       float               mvMinY;
    protected       ScaleSystem         mScaleSystem; 


    //////////////////////////////////////////////////////////////////////////
    //
    //                      1. ATTRIBUTES
    //
    //////////////////////////////////////////////////////////////////////////
    public          bool                mDontScale              = false;
    public  Color mTextUIColor = Color.yellow;
    public  Transform mEyeTransform;
    public  float mCharacterHeight          = 1.2f;
    public CharacterAnimationManager.LookDirection mLookDirection = CharacterAnimationManager.LookDirection.FRONT_LEFT;
    public  bool mSetLookingDirection = false;

    public  bool mPlayRandomIdle = false;
    public  string [] mRandomAnimations;
    public  string [] mRandomAnimationsInv;
    public  float mRandomHeadRotation = 0.0f;
    public  float mRandomHeadRotationInv = 0.0f;
    public  Transform mHead;
    /// <summary>
    /// RandomIdle starts a pose only when an even roll from 0 to mMaxRandom-1 falls above
    /// mHigherThanRandom or below mLowerThanRandom. With the defaults 50, 30 and 100, that is 15
    /// even values from 0 to 28 plus 24 from 52 to 98, so 39 in 100 per check.
    /// </summary>
    public  int mHigherThanRandom = 50;
    public  int mLowerThanRandom = 30;
    public  int mMaxRandom = 100;
    /// <summary>
    /// Seconds between RandomIdle rolls. mRandomBackMin and mRandomBackMax bound the random wait
    /// before the return pose plays.
    /// </summary>
    public  float mUpdateRandomRate = 2.0f;
    public  float mRandomBackMin = 1.0f;
    public  float mRandomBackMax = 6.0f;

    public bool mDisableOnLoad = false;
    public NPCIdleControl mNPCIdleControl;

    protected BodyExpression mvBodyExpression;

    /// <summary>
    /// Blocks RandomIdle from starting a pose while speech or a puppet animation runs. mvFullLock
    /// blocks it too, but only SetFullLock and StartRandom change mvFullLock.
    /// </summary>
    protected bool mvLockRandom = false;
    protected bool mvFullLock = false;
    /// <summary>
    /// Tells OwnCallback to release the auto-pose lock and mvLockRandom when the current pose ends.
    /// </summary>
    protected bool mvUnlockWhenBodyPoseFinished = false;
    protected BodyExpression.CustomPoseCallback mpCallback = null;

    public  string          mSoundToPlay                    = string.Empty;

    protected bool mpRenderersStatus = true;

    /// <summary>
    /// The AudioSource volume captured at Startup. Speak multiplies it by the voice volume so
    /// repeated calls don't compound the scaling.
    /// </summary>
    protected float mvStartVolume = 1.0f;

    protected MouthControl mpMouthControl;




    public override void    Startup()
    {
        // The own volume must be captured before anything changes it.
        if(this.audio != null) {
            mvStartVolume = audio.volume;
        }

        mvRenderer              = renderer;
        // Falls back to the parent's renderer, then to any child MeshRenderer, for characters
        // whose mesh sits apart from this component.
        if (mvRenderer == null  &&  this.transform.parent != null) mvRenderer = this.transform.parent.renderer;
        if (mvRenderer == null) mvRenderer = this.gameObject.GetComponentInChildren<MeshRenderer>();
        mvCollider              = collider;
        if (mvCollider == null) mvCollider                        = GetComponentInChildren<Collider>();
        mScaleSystem = (ScaleSystem)FindObjectOfType(typeof(ScaleSystem));
        mSprite                 = GetComponentInChildren<tk2dAnimatedSprite>();

        // Saved state is read before visibility is applied, so SetVisibility uses the persisted
        // mVisibility.
        ReadPersistenceString();

        if( mNPCIdleControl != null ) {
            mNPCIdleControl.Startup();
        }

        if( mvRenderer != null ) {
            SetVisibility( mVisibility );
        }

        Camera cam              = FindObjectOfType(typeof(Camera)) as Camera;
        // Uses the position of the first Camera found but the orthographicSize of Camera.main. For
        // example, a camera at y 0 with size 384 gives mvMinY -384.
        mvMinY                  = cam.transform.position.y - Camera.main.orthographicSize;
        UpdateZAndScale();

        if( mEyeTransform == null ) {
            mEyeTransform           = this.transform;
        }

        mvBodyExpression = GetComponentInChildren<BodyExpression>();
        if( mvBodyExpression ) { 
            mvBodyExpression.Startup();
            if( mSetLookingDirection ) {
                mvBodyExpression.SetDirection( mLookDirection );
            }
        }
        if( mPlayRandomIdle ) {
            // The coroutine is started by name so StopRandom can stop it by the same name.
            StartCoroutine( "RandomIdle" );
        }
        gameObject.SendMessage("CinematicAnimationClassStartup", SendMessageOptions.DontRequireReceiver );
        
        if( mDisableOnLoad ) {
            StartCoroutine( "DisableOnLoad" );
        }

        // The looping sound starts only if the zone is already enabled. Later changes go through
        // SetStatus.
        if( GetStatus() == true  &&  !String.IsNullOrEmpty( mSoundToPlay ) ) {
            SoundReference.Play( mSoundToPlay );
        }

        if( mShowAid ) {
            LoadAid();
        }

        mpMouthControl = GetComponentInChildren<MouthControl>();
    }

    public override void SetRenderers( bool visible ) {
        // With an idle controller, every child MeshRenderer is toggled directly instead of going
        // through the base behaviour. mpRenderersStatus records the requested state either way.
        if( mNPCIdleControl == null ) {
            base.SetRenderers( visible );
        } else {
            MeshRenderer [] mrs     = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < mrs.Length; i++) {
                mrs[i].enabled      = visible;
            }
        }

        mpRenderersStatus = visible;
    }

    System.Collections.IEnumerator DisableOnLoad() {
        // Waiting one frame lets the rest of Startup, and anything else this frame, run on an
        // active object before it is deactivated.
        yield return null;
        this.gameObject.SetActive(false);
    }

    public override bool    LeftClickDown( IEvent.EventMode eventMode = IEvent.EventMode.NORMAL ) {
        // Runs the zone's events in order and stops at the first one whose actions report that
        // something happened. Missing events are logged and skipped. An empty mEventsID returns
        // false.
        int nEvents             = mEventsID.Length;
        int crtEvent            = 0;
        bool someActionTaken    = false;
        
        while (crtEvent < nEvents  &&  !someActionTaken) {
            IEvent _event       = Persistence.GetEvent(mEventsID[crtEvent]);
            if (_event == null) {
                Debug.LogError("Event " + mEventsID[crtEvent] + " not found.");
                ++crtEvent;
                continue;
            }

            someActionTaken     = _event.ExecuteActions( eventMode, this );
            ++crtEvent;
        }
        return                  someActionTaken;
    }

    public override void    SetPosition(Vector3 position) {
        base.SetPosition( position );
        // Every move recomputes depth and scale, so a character stays sorted and sized for its new
        // height.
        UpdateZAndScale();
    }


    //////////////////////////////////////////////////////////////////////////
    public void                 UpdateZAndScale() {
        if (mDontScale) {
            return;
        }
        float tempZ             = Mathf.Abs(mvMinY - transform.position.y) * GameManager.sInstance.mZYRelation;
        transform.position      = new Vector3(transform.position.x, transform.position.y, tempZ);
        float scale             = mScaleSystem.GetScaleAt(transform.position);
        // A scale of -1 means ScaleSystem has no value here. The z just set stays, and the current
        // scale is kept.
        if( scale == -1 ) {
            return;
        }
        // Only x and y are scaled. The local z scale is kept.
        transform.localScale    = new Vector3(scale, scale, transform.localScale.z);
    } // method
    /// <summary>
    /// Gives the point above the character's head for speech UI. The height factor is multiplied by
    /// the design orthographic size and the current y scale, so 1.2 × 384 × 1 would place it 460.8
    /// units above the pivot.
    /// </summary>
    public Vector3 GetTopPosition() {
        Vector3 result = transform.position;
        result.y += mCharacterHeight * Camera2D.sInstance.mDesignOrtographicSize * transform.localScale.y;
        return result;
    }



    public override void SetStatus( bool enable ) {
        base.SetStatus( enable );
        // With no configured sound, only the base status change happens.
        if( String.IsNullOrEmpty( mSoundToPlay ) == true ) {
            return;
        }
        if( enable ) {
            SoundReference.Play( mSoundToPlay );
        } else {
            SoundReference.Stop( mSoundToPlay );
        }
    }

    /// <summary>
    /// Without a BodyExpression, the clip plays on the object's AudioSource at the voice volume and
    /// null is returned. Otherwise mvLockRandom stays set until the clip length plus 1.5 to 4.5
    /// seconds has passed. For example, a 3-second clip and a roll of 2 unlock after 5 seconds.
    /// </summary>
    public virtual BodyExpression Speak( AudioClip clip, FacialExpression.Expressions expression ) {
        if( mvBodyExpression == null ) {
            if( audio != null ) {
                audio.volume = mvStartVolume * SoundReference.GetVolume( SoundReference.SourceType.VOICE );
                audio.clip = clip;
                audio.Play();
            }
            return null;
        }
        mvBodyExpression.Speak( clip, expression );
        mvLockRandom = true;
        StartCoroutine( "UnlockTimed", clip.length + UnityEngine.Random.Range( 1.5f, 4.5f )  );
        if( mHead != null ) {
            Vector3 rot = mHead.localRotation.eulerAngles;
            // If the head still holds the random-idle tilt, it is switched to the return tilt so
            // speech does not start in the tilted pose.
            if( rot.z == mRandomHeadRotation ) {
                rot.z = mRandomHeadRotationInv;
                mHead.localRotation = Quaternion.Euler( rot );
            }
        }
        return mvBodyExpression;
    }


    public virtual void CancelSpeak() {
        if( mvBodyExpression == null ) {
            if( audio != null ) {
                audio.Stop();
            }
            return;
        }
        mvBodyExpression.Cancel();
    }


    System.Collections.IEnumerator UnlockTimed( float time ) {
        yield return new WaitForSeconds( time );
        mvLockRandom = false;
    }


    /// <summary>
    /// A code of the form AnimationClass_X plays the component named by the second part split on
    /// '_'. For example, AnimationClass_Wave_2 looks up Wave. If no such component exists, the
    /// whole code is played as a custom pose. This overload never sets the unlock flag, so
    /// mvLockRandom stays set after the pose ends.
    /// </summary>
    public virtual void StartPupetAnimation( string animationCode, BodyExpression.CustomPoseCallback callback = null ) {
        mpCallback = callback;
        mvLockRandom = true;
        mvUnlockWhenBodyPoseFinished = false;
        if( animationCode.Contains( "AnimationClass_" ) ) {
            string animClass = animationCode.Split('_')[1];
            AnimationClass classRef = (AnimationClass) GetComponent( animClass );
            if( classRef != null ) {
                classRef.PlayAnimationClass( this.OwnCallback );
                return;
            }
        }
        mvBodyExpression.PlayCustomPose( animationCode, OwnCallback );
    }
    public virtual void StartPupetAnimation( string animationCode, bool lockAutoPose, bool unlockAutoPoseWhenFinish, Vector2 target, BodyExpression.CustomPoseCallback callback = null ) {
        mpCallback = callback;
        mvLockRandom = true;
        mvUnlockWhenBodyPoseFinished = unlockAutoPoseWhenFinish;
        if( animationCode.Contains( "AnimationClass_" ) ) {
            string animClass = animationCode.Split('_')[1];
            AnimationClass classRef = (AnimationClass) GetComponent( animClass );
            if( classRef != null ) {
                classRef.PlayAnimationClass( this.OwnCallback );
                return;
            }
        }
        // Locking the auto pose keeps BodyExpression from changing pose on its own. It is released
        // in OwnCallback only when unlockAutoPoseWhenFinish was true.
        if( lockAutoPose ) {
            mvLockRandom = true;
            mvBodyExpression.LockAutoPose( lockAutoPose );
        }
        mvBodyExpression.PlayCustomPose( animationCode, OwnCallback );
        // A target of (float.MaxValue, float.MaxValue) means leave the pupils where they are.
        if( target != new Vector2( float.MaxValue, float.MaxValue ) ) {
            mvBodyExpression.GetPupils().MoveTo( target );
        }
    }

    /// <summary>
    /// Shared finish handler for puppet and random poses. The unlock flag is read before the
    /// caller's callback runs, and mpCallback is cleared before invoking it. This way a callback
    /// that starts a new animation keeps its own callback and flags. mvLockRandom is released only
    /// after the callback, and only when unlocking was requested.
    /// </summary>
    protected void OwnCallback() {
        bool unlockPose = mvUnlockWhenBodyPoseFinished;
        if( unlockPose ) {
            mvUnlockWhenBodyPoseFinished = false;
            mvBodyExpression.LockAutoPose( false );
        }
        BodyExpression.CustomPoseCallback cb = mpCallback;
        mpCallback = null;
        if( cb != null ) {
            cb();
        }
        if( unlockPose ) {
            mvLockRandom = false;
        }
    }


    public virtual void PupilsFollow( string name ) {
        PupilControl pupils =   GetComponentInChildren<PupilControl>();
        if( pupils == null ) {
            return;
        }
        // A null name, like a name that is not found, makes the pupils stop following.
        if( name == null ) {
            pupils.StopSpeak( this );
            return;
        }

        GameObject go = GameObject.Find( name );
        if( go != null ) {
            pupils.NewSpeaker( go.transform );
        } else {
            pupils.StopSpeak( this );
        }
    }

    /// <summary>
    /// No-op when the character has no PupilControl or no object has that name.
    /// </summary>
    public virtual void FixedTarget( string name, bool fixIt ) {
        PupilControl pupils = GetComponentInChildren<PupilControl>();
        if (pupils == null ) {
            return;
        }
        
        GameObject go = GameObject.Find( name );
        if (go == null ) {
            return;
        }
        pupils.FixedTarget( fixIt, go.transform );
    } // method
    public virtual void    FixedTarget(Transform target, bool fixIt)               {
        PupilControl pupils     =   GetComponentInChildren<PupilControl>();
        if (pupils == null) {
            return;
        }
        if (target == null) { 
            return;
        }
        pupils.FixedTarget(fixIt, target.transform);
    } // method


    /// <summary>
    /// Exits at once unless both the forward and the return pose lists have entries. After a
    /// 2-second start delay it rolls every mUpdateRandomRate seconds. A chosen pose is skipped and
    /// retried the next frame while the body is inactive or either AudioSource is playing. The
    /// retry uses continue, so it skips the usual wait.
    /// </summary>
    System.Collections.IEnumerator RandomIdle() {
        if( mRandomAnimations == null || mRandomAnimations.Length == 0 ||
            mRandomAnimationsInv == null || mRandomAnimationsInv.Length == 0 ) {
            yield break;
        }

        yield return new WaitForSeconds( 2.0f );
        while( true ) {
            if( mvLockRandom == false  &&  mvFullLock == false ) {
                int number = UnityEngine.Random.Range( 0, mMaxRandom );
    
                if( number % 2 == 0 ) {
                    if( number > mHigherThanRandom  ||  number < mLowerThanRandom ) {
                        bool playedReturn = false;
                        mvLockRandom = true;
                        if (mvBodyExpression.gameObject.activeSelf == false ||
                            mpMouthControl != null && mpMouthControl.audio.isPlaying ||
                            this.audio != null && this.audio.isPlaying ) {
                            mvLockRandom = false;
                            yield return null;
                            continue;
                        }
                        // OwnCallback clears mvLockRandom when this pose finishes, which lets the
                        // return-pose loop below go on.
                        mvUnlockWhenBodyPoseFinished = true;
                        int randomNumber = UnityEngine.Random.Range( 0, mRandomAnimations.Length );
                        mvBodyExpression.PlayCustomPose( mRandomAnimations[ randomNumber ], OwnCallback );
    
    
                        if( mHead != null ) {
                            Vector3 rotation = mHead.localRotation.eulerAngles;
                            rotation.z = mRandomHeadRotation;
                            mHead.localRotation = Quaternion.Euler( rotation );
                        }
    
                        //generate the while to play the back animation;
                        while( playedReturn == false ) {
                            if( mpCallback != null ) {
                                break;
                            }
                            if( mvLockRandom == false  &&  mvFullLock == false ) {
                                yield return new WaitForSeconds( UnityEngine.Random.Range( mRandomBackMin, mRandomBackMax ) );
                                if( mvLockRandom ||  mvFullLock ) {
                                    break;
                                }
                                if (mvBodyExpression.gameObject.activeSelf == false ||
                                    mpMouthControl != null && mpMouthControl.audio.isPlaying ||
                                    this.audio != null && this.audio.isPlaying ) {    
                                    yield return null;
                                    continue;
                                }
                                mvUnlockWhenBodyPoseFinished = true;
                                playedReturn = true;
                                randomNumber = UnityEngine.Random.Range( 0, mRandomAnimationsInv.Length );
                                mvBodyExpression.PlayCustomPose( mRandomAnimationsInv[ randomNumber ], OwnCallback );
                            }
                            yield return null;
                        }
                    }
                }
            }
            yield return new WaitForSeconds( mUpdateRandomRate );
        } //while
    } // method

    
    public void        SetFullLock( bool status ) {
        mvFullLock = status;
    }

    public void        StopRandom() {
        StopCoroutine( "RandomIdle" );
    } // method

    /// <summary>
    /// force starts the loop even when mPlayRandomIdle is off. Both locks are cleared so the new
    /// loop can act straight away.
    /// </summary>
    public void        StartRandom( bool force ) {
        if( mPlayRandomIdle  == false   &&  force  == false ) {
            return;
        }
        StartCoroutine( "RandomIdle" );
        mvLockRandom = mvFullLock = false;
    } // method


    /// <summary>
    /// Stores the flag and updates the zone registry. The idle controller, when present, handles
    /// the renderers itself.
    /// </summary>
    public override void    SetVisibility(bool visible) {
        mVisibility                     =   visible;
        SetZoneVisibility(mID, visible);

        if( mNPCIdleControl != null ) {
            mNPCIdleControl.SetVisibility( visible );
        } else {
            MeshRenderer [] mrs     = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < mrs.Length; i++) {
                mrs[i].enabled      = visible;
            }
        }
    } // method

    public void SetLookDirection( CharacterAnimationManager.LookDirection lookDirection ) {
        if( mvBodyExpression == null  ) {
            return;
        }
        mvBodyExpression.SetDirection( lookDirection );
    }


    public Color GetTextColor() {
        return mTextUIColor;
    }
    public Transform GetEyeTransform() {
        if( mEyeTransform == null ) {
            return this.transform;
        }
        return mEyeTransform;
    }
    /// <summary>
    /// Prefers the mouth's AudioSource, since speech through BodyExpression plays there, and falls
    /// back to the object's own source.
    /// </summary>
    public AudioSource GetAudioSource() {
        if( mvBodyExpression == null ) {
            return audio;
        }
        MouthControl mouth = mvBodyExpression.GetMouth();
        if( mouth == null  ||  mouth.audio == null ) {
            return audio;
        }
        return mouth.audio;
    }

    void OnDrawGizmosSelected() {
        // The z of each stored position is used as the gizmo radius. The position is drawn at the
        // character's own depth.
        Vector3 pos = mTalkPosition;
        pos.z = this.transform.position.z;
        Gizmos.DrawWireSphere(pos, mTalkPosition.z);

        Gizmos.color = Color.red;
        pos = this.transform.position;
        // Outside play mode Camera.main may be missing, so the head marker then uses the raw
        // height factor.
        if( Camera.main != null ) {
            pos.y += mCharacterHeight * Camera.main.orthographicSize * this.transform.localScale.y;
        } else {
            pos.y += mCharacterHeight  * this.transform.localScale.y;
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



    //CharacterInterface implementation
    public string           GetName()
    {
        // Returns the part of mID before the first '_'. For example, Guard_2 gives Guard, and an
        // ID with no '_' is returned whole.
        string [] parts     =   mID.Split('_');
        return  parts[0];
    } // method

    #region NPCIdleControl
    /// <summary>
    /// Characters without an idle controller are always ready. GetReadyToTalk and TalkEventFinished
    /// switch the controller off and back on around a dialogue.
    /// </summary>
    public bool ReadyToTalk() {
        if( mNPCIdleControl == null ) {
            return true;
        }
        return mNPCIdleControl.IsReady(); 
    } // method

    public void GetReadyToTalk() {
        if( mNPCIdleControl == null ) {
            return;
        }
        mNPCIdleControl.SwitchOff(); 
    } // method

    public void TalkEventFinished() {
        if( mNPCIdleControl == null ) {
            return;
        }
        mNPCIdleControl.SwitchOn(); 
    } // method
    #endregion
} // class
