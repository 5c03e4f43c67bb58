using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterController2D : Controller2D, CharacterInterface
{
    /// <summary>
    /// Set by Setup, so it holds the most recently set-up controller and stays null until then.
    /// </summary>
    public static CharacterController2D sInstance = null;
    public static CharacterController2D GetCharacter()
    {
        return sInstance;
    }

    /// <summary>
    /// Returns how long the caller should wait for the skin change. It returns 0 with no change
    /// when either body expression already equals the target's. Otherwise it locks input and hides
    /// the current visuals, then either plays a transition clip (the explicit name wins over
    /// skin.mAnimName) or switches at once. On every path past the early return, SkinSwitch ends up
    /// running and pops the input lock pushed here.
    /// </summary>
    public float SetRandalSkin(Skin skin, string name = "", bool levelStart = false)
    {
        if (mBodyExpression == skin.mBodyExpression || mBodyExpressionBack == skin.mBodyExpressionBack)
            return 0;

        // Kept only when no clip plays, so callers still get a small positive wait.
        float delay = 0.01f;

        InputManager.Push(InputManager.LOCK_ACTION);
        SetStatus(false);
        mpTargetSkin = skin;
        // These flags remember which talk puppet was showing, so SkinSwitch can show the matching
        // puppet of the new skin.
        mpWasBExpressionActive = false;
        mpWasBExpressionBackActive = false;
        mAnimationMgr.mAnimatedSprite.renderer.enabled = false;
        mAnimationMgr.mEnabled = false;
        if (mBodyExpression.gameObject.activeSelf)
        {
            mBodyExpression.gameObject.SetActive(false);
            mpWasBExpressionActive = true;
        }
        if (mBodyExpressionBack.gameObject.activeSelf)
        {
            mBodyExpressionBack.gameObject.SetActive(false);
            mpWasBExpressionBackActive = true;
        }
        // At level start the clip is skipped even when one is named, so a restored skin appears
        // without a transition.
        if (!levelStart && (name.Length > 0 || (skin.mAnimName != null && skin.mAnimName.Length > 0)))
        {
            mCinematicControl.GetSprite().renderer.enabled = true;

            // Check direction
            if (mAnimationMgr.GetLookingDirection() == CharacterAnimationManager.LookDirection.BACK_LEFT || mAnimationMgr.GetLookingDirection() == CharacterAnimationManager.LookDirection.FRONT_LEFT)
            {
                // A left-facing look needs a negative X scale and a right-facing one a positive
                // scale; FlipX is called only when the sign disagrees.
                if (mCinematicControl.GetSprite().scale.x > 0)
                    mCinematicControl.GetSprite().FlipX();
            }
            else
                if (mCinematicControl.GetSprite().scale.x < 0)
                    mCinematicControl.GetSprite().FlipX();

            if (name.Length == 0)
            {
                mCinematicControl.GetSprite().Play(skin.mAnimName);
                tk2dSpriteAnimationClip c = mCinematicControl.GetSprite().GetClipByName(skin.mAnimName);
                // Clip length in seconds; fps is a float in tk2d, so 24 frames at 12 fps gives 2.
                delay = c.frames.Length / c.fps;
            }
            else
            {
                mCinematicControl.GetSprite().Play(name);
                tk2dSpriteAnimationClip c = mCinematicControl.GetSprite().GetClipByName(name);
                delay = c.frames.Length / c.fps;
            }
            // The swap itself waits for the clip to finish.
            mCinematicControl.GetSprite().animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SkinSwitch);
        }
        else
            SkinSwitch(null, 0);

        return delay;
    }

    /// <summary>
    /// Signature matches tk2d's AnimationCompleteDelegate, so it can be the completion handler;
    /// sprite and id are ignored.
    /// </summary>
    protected void SkinSwitch(tk2dAnimatedSprite sprite, int id)
    {
        mCinematicControl.GetSprite().renderer.enabled = false;
        mCinematicControl.GetSprite().animationCompleteDelegate = null;

        // Captured before the swap: if a puppet was active, the new puppet is shown and the new
        // animated sprite stays hidden.
        bool somethingIsActive = mpWasBExpressionActive || mpWasBExpressionBackActive;

        // Cleared so Speak returns null until a talk switch picks an expression from the new skin.
        mvCurrentBodyExpression = null;
        if (mpWasBExpressionActive)
            mpTargetSkin.mBodyExpression.gameObject.SetActive(true);
        if (mpWasBExpressionBackActive)
            mpTargetSkin.mBodyExpressionBack.gameObject.SetActive(true);

        mBodyExpression = mpTargetSkin.mBodyExpression;
        mBodyExpressionBack = mpTargetSkin.mBodyExpressionBack;
        mPupilControl = mpTargetSkin.mPupilControl;
        mEyeTransform = mpTargetSkin.mEyeTransform;

        // Carries the current state and clip name over to the new manager, so the character keeps
        // moving or standing the same way in the new skin.
        int newstate = mpTargetSkin.mAnimationMgr.GetStateEquivalent(mAnimationMgr.GetCurrentState());

        if (mAnimationMgr.mAnimatedSprite.CurrentClip != null)
            mpTargetSkin.mAnimationMgr.mAnimatedSprite.Play(mAnimationMgr.mAnimatedSprite.CurrentClip.name);
        mpTargetSkin.mAnimationMgr.SetStartState(newstate);
        mpTargetSkin.mAnimationMgr.mEnabled = true;

        // The old manager stays disabled (set in SetRandalSkin) and is no longer referenced here.
        mAnimationMgr = mpTargetSkin.mAnimationMgr;

        if (!somethingIsActive)
            mAnimationMgr.mAnimatedSprite.renderer.enabled = true;

        // Footstep events must follow the new sprite's transform, not the hidden one.
        FootstepListener fl = GetComponent<FootstepListener>();
        fl.ChangeAnimationDelegate(mAnimationMgr.mAnimatedSprite.transform);

        // Balances the InputManager.Push in SetRandalSkin.
        SetStatus(true);
        InputManager.Pop();
    }

    /// <summary>
    /// Snapshot of the current parts; mName, mAnimName and the other fields are left null.
    /// </summary>
    public Skin GetSkin()
    {
        return new Skin
        {
            mBodyExpression = mBodyExpression,
            mBodyExpressionBack = mBodyExpressionBack,
            mPupilControl = mPupilControl,
            mEyeTransform = mEyeTransform,
            mAnimationMgr = mAnimationMgr
        };
    }

    /// <summary>
    /// Order matters here: mZYRelation and mvBaseZ must be set before UpdateZAndScale, and the skin
    /// restore at the end needs mCinematicControl and the puppets already started.
    /// </summary>
    public override void Setup()
    {
        sInstance = this;

        // Speed and base Z are captured only on the first Setup, so later Setup calls do not
        // overwrite them with values changed in play.
        if (!mvSpeedInitialized)
        {
            mvOriginalSpeed = mSpeed;
            mvSpeedInitialized = true;
        }

        mAStar = new AStarNavigator();
        mTransform = transform;
        mPath = new Vector3[0];
        mAnimationMgr = new CharacterAnimationManager(mAnimatedSprite, this);

        GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // Bottom edge of the orthographic view: camera Y minus half the view height.
        mvMinY = mainCamera.transform.position.y - mainCamera.camera.orthographicSize;

        if (!mvBaseZInitialized)
        {
            mvBaseZ = transform.position.z;
            mvBaseZInitialized = true;
        }

        mZYRelation = GameManager.sInstance.mZYRelation;
        UpdateZAndScale();

        mvDestinationCallbacks = new List<ReachDestinationCallback>();

        // A fallback manager is created when the scene has none, so CheckPath calls never hit a
        // null reference.
        mvForbiddenAreasManager = (ForbiddenAreasManager)FindObjectOfType(typeof(ForbiddenAreasManager));
        if (mvForbiddenAreasManager == null)
        {
            GameObject obj = new GameObject("youShouldAddForbiddenAreaManagerSomewhere");
            mvForbiddenAreasManager = obj.AddComponent<ForbiddenAreasManager>();
        }

        // Puppets start hidden so that the animated sprite is what shows at first.
        if (mBodyExpression != null)
        {
            mBodyExpression.Startup();
            mBodyExpression.gameObject.SetActive(false);
        }
        if (mBodyExpressionBack != null)
        {
            mBodyExpressionBack.Startup();
            mBodyExpressionBack.gameObject.SetActive(false);
        }

        mCinematicControl.Startup(this);
        mvForbiddenAreasManager.Startup();

        SkinSwitch skinSwitchComponent = GetComponent<SkinSwitch>();
        if (skinSwitchComponent != null)
        {
            skinSwitchComponent.Startup(this);
            // Restores the saved skin with levelStart true, which skips the transition clip.
            if (SaveGameManager.ContainsKey("ActiveSkin") && SaveGameManager.GetString("ActiveSkin") != string.Empty)
            {
                skinSwitchComponent.SetSkin(SaveGameManager.GetString("ActiveSkin"), true);
            }
        }
        else
        {
            // Without a SkinSwitch component the saved skin name is blanked, so it is not restored
            // in this scene.
            if (SaveGameManager.ContainsKey("ActiveSkin"))
                SaveGameManager.SetString("ActiveSkin", string.Empty);
        }
    }

    /// <summary>
    /// Branch order gives a click priority over walking, but only when no non-breakable
    /// ForceDestination is running.
    /// </summary>
    public override void CustomUpdate()
    {
        if (!mEnabled)
            return;

        if (InputManager.IsLeftButtonPressed(InputManager.LOCK_CHARACTER) && !mForcedDestination)
        {
            // mvNotValidPoint is passed in, and the result is compared against it below, so a
            // click that yields that point starts no path.
            Vector3 destination = Camera2D.sInstance.GetRealWorldClick(mvNotValidPoint);

            if (IsAcceptedDestination(destination))
            {
                // The current trip is ended with true before the new path replaces it.
                ReachDestinationActions(true);
                if (destination != mvNotValidPoint)
                    GetPath(destination);
            }

            UpdateDirectionAngle();
            mAnimationMgr.UpdateAnimation();
        }
        else if (mPathIndex < mPath.Length)
        {
            float dX = mPath[mPathIndex].x - mTransform.position.x;
            float dY = mPath[mPathIndex].y - mTransform.position.y;
            Vector3 v2Direction = new Vector3(dX, dY, 0);

            v2Direction.x = (dX + mMovementDirection.x) / 2.0f;
            v2Direction.y = (dY + mMovementDirection.y) / 2.0f;

            // Overshoot test: the vector to the current node points against the travel direction
            // once the node is passed. For example, moving along (1,0) with the node at x=100 and
            // the character at x=103 gives a dot product of -3, so the index advances.
            Vector3 lastNode = mPath[mPathIndex] - transform.position;
            lastNode.z = 0;
            if (Vector3.Dot(mpPathLastDirection, lastNode) < 0)
            {
                ++mPathIndex;
                // CheckPath may rewrite the path from the new index, so the length is checked
                // again afterward.
                mvForbiddenAreasManager.CheckPath(mPathIndex, ref mPath, mTransform.position);

                if (mPathIndex < mPath.Length)
                {
                    mvPreviousDistanceSign[0] = mPath[mPathIndex].x > mTransform.position.x;
                    mvPreviousDistanceSign[1] = mPath[mPathIndex].y > mTransform.position.y;
                    v2Direction = mMovementDirection;

                    mpPathLastDirection = mPath[mPathIndex] - transform.position;
                    mpPathLastDirection.z = 0;
                    mpPathLastDirection.Normalize();
                }
                // Facing turns toward the new leg right away.
                lastNode = mpPathLastDirection;
            }

            v2Direction.Normalize();

            // Past the last node, the character snaps exactly onto its X/Y (Z kept) to remove
            // overshoot, then the arrival actions run with false.
            if (mPathIndex >= mPath.Length)
            {
                if(mPath.Length > 0)
                {
                    Vector3 newPos = mTransform.position;
                    newPos.x = mPath[mPath.Length-1].x;
                    newPos.y = mPath[mPath.Length-1].y;
                    mTransform.position = newPos;
                }

                ReachDestinationActions(false);
            }
            else
                mTransform.position += mpPathLastDirection * (Time.deltaTime * mSpeed);

            // Z and scale depend on Y, so they are recomputed after every move.
            UpdateZAndScale();
            // When standing exactly on a node, the previous facing is kept instead of being set to
            // zero.
            if(lastNode != Vector3.zero)
                mMovementDirection = lastNode.normalized;
            UpdateDirectionAngle();
            mAnimationMgr.UpdateAnimation();
        }
        else
        {
            // A zero direction tells the animation manager there is no movement.
            mMovementDirection = new Vector3(0.0f, 0.0f, 0.0f);
            UpdateDirectionAngle();
            mAnimationMgr.UpdateAnimation();
        }
    }

    /// <summary>
    /// Keeps mPath, mPathIndex, mpPathLastDirection and mvPreviousDistanceSign consistent for
    /// CustomUpdate. Index 1 is the first target, because index 0 is the start.
    /// </summary>
    private void GetPath(Vector3 destination, bool checkDistance = true)
    {
        mvLastTarget.z = 0;
        destination.z = 0;

        if (!IsAcceptedDestination(destination))
            return;

        Vector3[] newpath = mAStar.GetPath(mTransform.position, destination, checkDistance);

        // Two identical points mean the navigator found no route; the path to the last accepted
        // target is used instead.
        if (newpath.Length == 2 && newpath[0] == newpath[1])
            mPath = mAStar.GetPath(mTransform.position, mvLastTarget, checkDistance);
        else
            mPath = newpath;

        mPathIndex = 1;

        mvForbiddenAreasManager.CheckPath(mPathIndex, ref mPath, mTransform.position);

        if (mPath.Length > 1)
        {
            // A degenerate path gets a zero direction instead of normalizing a zero vector to the
            // same point.
            if (mPath.Length == 2 && mPath[0] == mPath[1])
            {
                mpPathLastDirection = Vector3.zero;
            }
            else
            {
                mpPathLastDirection = mPath[1] - transform.position;
                mpPathLastDirection.z = 0;
                mpPathLastDirection.Normalize();
            }
        }

        // Only accepted destinations update the throttle state read by IsAcceptedDestination.
        mvLastTarget = destination;
        mvLastTargetTime = Time.time;

        if (mPath.Length > 1)
        {
            mvPreviousDistanceSign[0] = mPath[1].x > mTransform.position.x;
            mvPreviousDistanceSign[1] = mPath[1].y > mTransform.position.y;
        }
    }
    /// <summary>
    /// Throttles repathing. It rejects a target whose squared 2D distance from the last one is at
    /// most the constant times the X scale, or one that comes within the minimum time of the last
    /// accepted target.
    /// </summary>
    private bool IsAcceptedDestination(Vector3 destination)
    {
        if (Helpers.Vector2SqrDistance(mvLastTarget, destination) <= kMinDistanceBetweenPathCalculations * mTransform.localScale.x)
            return false;

        if (Time.time - mvLastTargetTime <= kMinTimeBetweenPathCalculations)
            return false;

        return true;
    }

    /// <summary>
    /// stopMovement sets the index past the path, so CustomUpdate goes idle without running the
    /// arrival actions.
    /// </summary>
    public void SetAnimation(tk2dSpriteAnimationClip clip, bool stopMovement, CharacterAnimationManager.AnimationCompleteCallback callback = null)
    {
        if (stopMovement)
            mPathIndex = mPath.Length;

        mAnimationMgr.PlayAnimation(clip, callback);
    }
    public void SetAnimation(string clipName, bool stopMovement, CharacterAnimationManager.AnimationCompleteCallback callback = null, bool flip = false)
    {
        if (stopMovement)
            mPathIndex = mPath.Length;

        mAnimationMgr.PlayAnimation(clipName, callback, flip);
    }

    public void FinishAnimation()
    {
        mAnimationMgr.FinishAnimation();
    }

    /// <summary>
    /// Scripted move. An existing path already ending within tolerance 1 of the destination is
    /// kept, and only the callback is queued; any other path is ended first. The callback gets
    /// false at once when the character is already there or the route is empty or degenerate.
    /// </summary>
    public void ForceDestination(Vector3 destination, bool letPlayerBreak, bool checkDistance = true, ReachDestinationCallback callback = null)
    {
        // See if we should reset the path ...
        if (mPath != null && mPath.Length > 0)
        {
            if (mPath.Length > 0 && Helpers.Vector2Equal(mPath[mPath.Length - 1], destination, 1f))
            {
                // Ok we're already headed that way ...
                if (callback != null)
                    mvDestinationCallbacks.Add(callback);
                return;
            }
            else
            {
                ReachDestinationActions(true);
            }
        }

        if (Helpers.Vector2Equal(destination, mTransform.position, 1f))
        {
            if (callback != null)
                callback(false);
            return;
        }

        GetPath(destination, checkDistance);
        // When letPlayerBreak is false, clicks are ignored by CustomUpdate until the trip ends.
        mForcedDestination = !letPlayerBreak;

        if (callback != null)
        {
            // Restarting at index 0 makes the first step aim at the path's start point.
            mPathIndex = 0;

            if (mPath.Length == 0 || (mPath.Length == 1 && mPath[0] == transform.position) || (mPath.Length == 2 && mPath[0] == mPath[1]))
            {
                callback(false);
            }
            else
            {
                if (mvDestinationCallbacks == null)
                    mvDestinationCallbacks = new List<ReachDestinationCallback>();

                mvDestinationCallbacks.Add(callback);
            }
        }
    }

    /// <summary>
    /// Depends on the list that Setup creates; null callbacks are ignored.
    /// </summary>
    public void AddDestinationCallback(ReachDestinationCallback callback)
    {
        if (callback == null)
            return;

        mvDestinationCallbacks.Add(callback);
    }

    public void ClearDestinationCallbacks()
    {
        if (mvDestinationCallbacks == null)
            mvDestinationCallbacks = new List<ReachDestinationCallback>();

        mvDestinationCallbacks.Clear();
    }

    /// <summary>
    /// Safe to call with no character; does nothing then.
    /// </summary>
    public static void SkipCancelPath()
    {
        if (sInstance == null)
            return;

        sInstance.SkipCancelPathA();
    }

    /// <summary>
    /// Jumps to the final node and runs the arrival actions without walking.
    /// </summary>
    public void SkipCancelPathA()
    {
        if (mPath == null)
            return;

        if (mPath.Length > 0)
            SetPosition(mPath[mPath.Length - 1]);

        ReachDestinationActions();
    }

    public static bool IsVisible()
    {
        if (sInstance == null)
            return false;

        return sInstance.IsCharacterVisible();
    }

    /// <summary>
    /// Visible when any of the sprite or either puppet is shown, but never while CinematicsTheater
    /// is enabled.
    /// </summary>
    public override bool IsCharacterVisible()
    {
        return (mAnimationMgr.mAnimatedSprite.renderer.enabled || mBodyExpression.gameObject.activeSelf || mBodyExpressionBack.gameObject.activeSelf) && !CinematicsTheater.IsEnabled();
    }

    /// <summary>
    /// Walks to the spot (the player may interrupt), then TalkReadyCallback turns to the requested
    /// direction and forwards the result.
    /// </summary>
    public void SetTalkPosition(TalkDirection direction, Vector3 position, ReachDestinationCallback talkReadyCallback)
    {
        mvTalkReadyCallback = talkReadyCallback;
        mvRequestedTalkDirection = direction;

        ForceDestination(position, true, true, TalkReadyCallback);
    }
    /// <summary>
    /// On cancel the direction is left unchanged; otherwise it is applied before the caller is
    /// told.
    /// </summary>
    public void TalkReadyCallback(bool cancelled = false)
    {
        if (cancelled)
        {
            mvTalkReadyCallback(true);
            return;
        }

        SetTalkDirection(mvRequestedTalkDirection);
        mvTalkReadyCallback(false);
    }

    /// <summary>
    /// FRONT_LEFT, and any value not listed, fall back to the default event. immediate applies it
    /// now instead of on the next update.
    /// </summary>
    public void SetTalkDirection(TalkDirection direction, bool immediate = false)
    {
        CharacterAnimationManager.EventMode anim_dir = CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_LEFT;

        switch (direction)
        {
            case TalkDirection.BACK_LEFT:
                anim_dir = CharacterAnimationManager.EventMode.TALK_LOOK_BACK_LEFT;
                break;
            case TalkDirection.BACK_RIGHT:
                anim_dir = CharacterAnimationManager.EventMode.TALK_LOOK_BACK_RIGHT;
                break;
            case TalkDirection.FRONT_RIGHT:
                anim_dir = CharacterAnimationManager.EventMode.TALK_LOOK_FRONT_RIGHT;
                break;
        }

        mAnimationMgr.SendEvent(anim_dir);

        if (immediate)
            mAnimationMgr.UpdateAnimation();
    }

    /// <summary>
    /// Returns null when no puppet is selected, which is the case outside talk mode and after a
    /// skin swap.
    /// </summary>
    public BodyExpression Speak(AudioClip clip, FacialExpression.Expressions expression)
    {
        if (mvCurrentBodyExpression == null)
            return null;

        mvCurrentBodyExpression.Speak(clip, expression);
        return mvCurrentBodyExpression;
    }
    public void CancelSpeak()
    {
        if (mvCurrentBodyExpression == null)
            return;

        mvCurrentBodyExpression.Cancel();
    }

    public void SetSwitchLock(bool status)
    {
        mLockSwitch = status;
    }
    /// <summary>
    /// Does nothing but invoke the callback when switching is locked or the mode is already the
    /// requested one. Entering hides movement behind a front or back puppet chosen by look
    /// direction, and leaving deactivates it. The callback is kept for the activation and
    /// deactivation waits.
    /// </summary>
    public override void SwitchToTalk(bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null, SwitchToTalkCallback callback = null)
    {
        if (mLockSwitch || puppetMode == IsInTalkMode())
        {
            if (callback != null)
                callback();
            return;
        }

        mvSwitchToTalkCallback = callback;
        CharacterAnimationManager.LookDirection lookDirection = mAnimationMgr.GetLookingDirection();

        if (puppetMode)
        {
            lookDirection = CorrectLookDirection(lookDirection, eventMode, zone);

            mAnimationMgr.SetTalkMode(lookDirection);
            mAnimationMgr.mEnabled = false;

            if (lookDirection == CharacterAnimationManager.LookDirection.BACK_LEFT || lookDirection == CharacterAnimationManager.LookDirection.BACK_RIGHT)
                mvCurrentBodyExpression = mBodyExpressionBack;
            else
                mvCurrentBodyExpression = mBodyExpression;

            if (mvCurrentBodyExpression != null)
            {
                mvCurrentBodyExpression.SetDirection(lookDirection);
                mvCurrentBodyExpression.SetActive(true, WaitForbodyExpressionActivate);
            }
            else
            {
                Debug.Log("Douh!");
                if (callback != null)
                    callback();
            }

            // Stops both input handling and any path in progress while puppeted.
            SetStatus(false);
            CancelPath();
        }
        else
        {
            if (mvCurrentBodyExpression != null)
            {
                mvCurrentBodyExpression.SetDirection(lookDirection);
                mvCurrentBodyExpression.SetActive(false, WaitForBodyExpressionDeactivate);
            }
            else if (callback != null)
                callback();

            // A pending gaze target is dropped when leaving talk mode, so it is not applied later.
            mPendingPupilsFollow = null;
            mAnimationMgr.mEnabled = true;
        }
    }

    /// <summary>
    /// Immediate variant with no wait callbacks. The sprite's renderer state acts as the mode flag:
    /// entering requires it enabled, leaving requires it disabled, and any other case returns at
    /// once.
    /// </summary>
    public void FastPuppetSwitch(bool puppetMode, IEvent.EventMode eventMode = IEvent.EventMode.NORMAL, InteractiveZone zone = null)
    {
        if (puppetMode != mAnimationMgr.mAnimatedSprite.renderer.enabled)
            return;

        CharacterAnimationManager.LookDirection lookAround = mAnimationMgr.GetLookingDirection();

        if (puppetMode)
        {
            lookAround = CorrectLookDirection(lookAround, eventMode, zone);
            
            mAnimationMgr.SetTalkMode(lookAround);
            mAnimationMgr.mEnabled = false;

            if (lookAround == CharacterAnimationManager.LookDirection.BACK_LEFT || lookAround == CharacterAnimationManager.LookDirection.BACK_RIGHT)
                mvCurrentBodyExpression = mBodyExpressionBack;
            else
                mvCurrentBodyExpression = mBodyExpression;

            if (mvCurrentBodyExpression != null)
            {
                mvCurrentBodyExpression.SetActive(true, null, true);
                mvCurrentBodyExpression.SetDirection(lookAround);
            }
            else
            {
                Debug.Log("Douh!");
            }
            mAnimationMgr.mAnimatedSprite.renderer.enabled = false;

            SetStatus(false);
            CancelPath();

            // A gaze target queued before the switch is applied now that a puppet is showing.
            ExecutePendingPupilsFollow();
        }
        else
        {
            if (mvCurrentBodyExpression != null)
            {
                mvCurrentBodyExpression.SetActive(false, null, true);
                mvCurrentBodyExpression.SetDirection(lookAround);
            }
            else
                Debug.Log("Douh!");

            mAnimationMgr.mEnabled = true;
            mAnimationMgr.mAnimatedSprite.renderer.enabled = true;

            SetStatus(true);

            mPendingPupilsFollow = null;
        }
    }

    /// <summary>
    /// Looks up an active object by name; an unknown name is ignored.
    /// </summary>
    public void PupilsFollow(string name)
    {
        if (mPupilControl == null)
            return;

        GameObject go = GameObject.Find(name);
        if (go != null)
            mPupilControl.NewSpeaker(go.transform);
    }

    public void PupilsFollow(Transform target)
    {
        if (target != null)
            mPupilControl.NewSpeaker(target.transform);
    }

    /// <summary>
    /// Stores the target until the next puppet switch; a null target keeps any earlier pending one.
    /// </summary>
    public override void AddPendingPupilsFollow(Transform target)
    {
        if (mPupilControl == null)
            return;

        if (target != null)
            mPendingPupilsFollow = target;
    }

    protected override void ExecutePendingPupilsFollow()
    {
        if (mPendingPupilsFollow != null)
        {
            mPupilControl.NewSpeaker(mPendingPupilsFollow);
            mPendingPupilsFollow = null;
        }
    }

    public void PlayCinematic(string name, bool switchWhenFinished, CharacterCinematicControl.Callback callback = null)
    {
        mCinematicControl.Play(name, switchWhenFinished, callback);
    }

    public override void SetRendererStatus(bool status)
    {
        mAnimationMgr.mAnimatedSprite.renderer.enabled = status;
    }

    public void SetCurrentBodyExpression(bool back)
    {
        if (back)
            mvCurrentBodyExpression = mBodyExpressionBack;
        else
            mvCurrentBodyExpression = mBodyExpression;
    }

    /// <summary>
    /// The event is sent first; the callbacks wait for PickupCallbackMethod and
    /// SoundPickupCallbackMethod.
    /// </summary>
    public void PickUp(CharacterAnimationManager.EventMode mode, PickupCallback callback = null, PickupCallback soundCallback = null)
    {
        mAnimationMgr.SendEvent(mode);
        mvPickupCallback = callback;
        mvSoundPickupCallback = soundCallback;
    }

    /// <summary>
    /// Cleared before invoking, so each callback fires at most once and may safely register a new
    /// one.
    /// </summary>
    public void PickupCallbackMethod()
    {
        if (mvPickupCallback != null)
        {
            PickupCallback temp = mvPickupCallback;
            mvPickupCallback = null;
            temp();
        }
    }

    public void SoundPickupCallbackMethod()
    {
        if (mvSoundPickupCallback != null)
        {
            PickupCallback temp = mvSoundPickupCallback;
            mvSoundPickupCallback = null;
            temp();
        }
    }

    /// <summary>
    /// Builds and starts a linked action chain: InputAction(true), switch to talk, dialog line, a
    /// second switch to talk, then InputAction(false). Both switch steps wait
    /// kMinTimeBetweenPathCalculations seconds. An unknown phrase ID does nothing.
    /// </summary>
    public void SayPhrase(long phraseID, bool canSkip = true)
    {
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(phraseID);
        if (phrase == null)
            return;

        InputAction inputAction0 = new InputAction(true);
        inputAction0.mNextActions = new IAction[1];

        CharacterAction expressionAction = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
        expressionAction.mNextActions = new IAction[1];
        expressionAction.mEndWaitSeconds = kMinTimeBetweenPathCalculations;

        DialogAction dialogAction = new DialogAction(phraseID, phrase.mCode, canSkip, true);
        dialogAction.mNextActions = new IAction[1];

        CharacterAction expressionAction1 = new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK);
        expressionAction1.mNextActions = new IAction[1];
        expressionAction1.mEndWaitSeconds = kMinTimeBetweenPathCalculations;

        InputAction inputAction1 = new InputAction(false);

        inputAction0.mNextActions[0] = expressionAction;
        expressionAction.mNextActions[0] = dialogAction;
        dialogAction.mNextActions[0] = expressionAction1;
        expressionAction1.mNextActions[0] = inputAction1;

        inputAction0.Execute(IEvent.EventMode.TALK, -1, null);
    }

    public Color GetTextColor()
    {
        return Color.white;
    }

    /// <summary>
    /// Falls back to the root transform when no eye transform is assigned.
    /// </summary>
    public Transform GetEyeTransform()
    {
        if (mEyeTransform == null)
            return transform;

        return mEyeTransform;
    }

    /// <summary>
    /// In talk mode the puppet's mouth audio is used; otherwise the character's own AudioSource.
    /// </summary>
    public AudioSource GetAudioSource()
    {
        if (mvCurrentBodyExpression == null || mvCurrentBodyExpression.GetMouth() == null)
            return audio;

        return mvCurrentBodyExpression.GetMouth().audio;
    }

    /// <summary>
    /// Marks the character's height in the editor: mCharacterHeight times the camera's orthographic
    /// size times the Y scale, above the pivot.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Vector3 leftOfPosition = transform.position;
        leftOfPosition.y += mCharacterHeight * Camera.main.orthographicSize * transform.localScale.y;
        Gizmos.DrawWireSphere(leftOfPosition, 100f);

    }

    #region Character Interface methods
    public string GetName()
    {
        return "Randal";
    }
    /// <summary>
    /// Hiding moves Z to 2500; showing recomputes Z and scale from Y.
    /// </summary>
    public void SetVisiblity(bool show)
    {
        if (show)
            UpdateZAndScale();
        else
            transform.position = new Vector3(transform.position.x, transform.position.y, 2500f);
    }

    public bool ReadyToTalk()
    {
        return IsInTalkMode();
    }
    /// <summary>
    /// Uses the immediate switch, so ReadyToTalk is expected to hold right after this call.
    /// </summary>
    public void GetReadyToTalk()
    {
        FastPuppetSwitch(true);
    }

    Vector3 CharacterInterface.GetTopPosition()
    {
        return GetTopPosition();
    }

    #endregion

    #region Attributes

    /// <summary>
    /// Serializable so skins can be filled in on the component in the inspector; each one supplies
    /// the parts that SkinSwitch copies into the live fields.
    /// </summary>
    [Serializable]
    public class Skin
    {
		public string mName;
        public string mAnimName;
        public string mAnimNameInv;
		public Transform mEyeTransform;
		public PupilControl mPupilControl;
        public BodyExpression mBodyExpression;
        public BodyExpression mBodyExpressionBack;
        public tk2dAnimatedSprite mAnimationSprite;
        public CharacterAnimationManager mAnimationMgr;
    }
    /// <summary>
    /// Created in Setup.
    /// </summary>
    private AStarNavigator mAStar = null;
    private ForbiddenAreasManager mvForbiddenAreasManager = null;

    private ReachDestinationCallback mvTalkReadyCallback = null;
    private TalkDirection mvRequestedTalkDirection;

    public Transform mEyeTransform;
    public CharacterCinematicControl mCinematicControl;
    public PupilControl mPupilControl;
    public Vector2 mFeetOffset = new Vector2(0, 0);

    bool mLockSwitch = false; // to prevent issues with cinematiccontrol
	/// <summary>
	/// Set by SetRandalSkin and read by SkinSwitch; they record which puppet was showing when the
	/// swap began.
	/// </summary>
	protected bool mpWasBExpressionActive;
	protected bool mpWasBExpressionBackActive;
	/// <summary>
	/// Skin waiting to be applied while the transition clip plays.
	/// </summary>
	protected Skin mpTargetSkin;
	/// <summary>
	/// One-shot callbacks set by PickUp and cleared when fired.
	/// </summary>
	private PickupCallback mvPickupCallback = null;
    private PickupCallback mvSoundPickupCallback = null;
    #endregion
}
