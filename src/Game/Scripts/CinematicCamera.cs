/*
 * Scripted camera for cutscenes: after Startup and SetEnabled, callers drive zoom, movement, shake
 * and follow targets through its public methods. Each timed action packs its arguments into a
 * ZoomParameters or MoveParameters struct and starts a coroutine by name, so the matching
 * StopCoroutine calls can cancel an earlier run of the same kind. The coroutines write
 * mpCamera.orthographicSize or mpTransform.position every frame, then invoke the optional
 * callback. SwitchToCamera2D stops all coroutines and clears mEnabled, after which the zoom, move,
 * position and follow calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class CinematicCamera : BaseCamera
{
    public delegate void EndActionCallback();

    /// <summary>
    /// Gate checked first by the zoom, move, position and follow methods.
    /// </summary>
    protected bool mEnabled;

    public Transform mTarget;
    public Vector2 mTargetOffset = Vector2.zero;
    public float mTargetFollowTime = -1.0f;
    public static CinematicCamera sInstance = null;

    /// <summary>
    /// The base Startup runs first with a null argument, so the bounds assigned after it win.
    /// mBaseOrthoSize is the size the RestoreZoom methods return to.
    /// </summary>
    public void Startup(Vector2 bounds, bool goToCharacterPositionOnStartup)
    {
        Startup(null, goToCharacterPositionOnStartup);

        mBounds = bounds;

        sInstance = this;

        mBaseOrthoSize = camera.orthographicSize;
    }

    public override void UpdateCamera()
    {
        if (mTarget == null || !mEnabled) return;
    }

    public void SwitchToCamera2D()
    {
        // Cancels any running zoom, move or shake; their callbacks do not run.
        StopAllCoroutines();
        mEnabled = false;
    }

    public void SetEnabled()
    {
        mEnabled = true;
    }

    public static bool IsEnabled()
    {
        if (sInstance == null) return false;
        return sInstance.mEnabled;
    }

    #region Zoom

    public void Zoom(float targetValue, float time, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        ZoomParameters vars = new ZoomParameters();
        vars.mTime = time;
        vars.mValue = targetValue;
        vars.mCallback = callback;

        // StopCoroutine with a string only stops coroutines started by that same string, so both
        // zoom kinds are stopped to keep two from writing the size together.
        StopCoroutine("TimedZoom");
        StopCoroutine("TimedZoomEasing");
        StartCoroutine("TimedZoom", vars);
    }

    public void RestoreZoom(float time, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        ZoomParameters vars = new ZoomParameters();
        vars.mTime = time;
        vars.mValue = mBaseOrthoSize;
        vars.mCallback = callback;

        StopCoroutine("TimedZoom");
        StopCoroutine("TimedZoomEasing");
        StartCoroutine("TimedZoom", vars);
    }

    /// <summary>
    /// Linear zoom: from 5 to 3 over 2 seconds the speed is -1 per second, giving 4.5 after 0.5
    /// seconds. The last loop frame can fall short, so the size is snapped to the target
    /// afterwards; a non-positive time snaps at once.
    /// </summary>
    IEnumerator TimedZoom(ZoomParameters parameters)
    {
        if (parameters.mTime > 0.0f)
        {
            float startTime = Time.time;
            float speed = (parameters.mValue - mpCamera.orthographicSize) / parameters.mTime;
            float previousZoom = mpCamera.orthographicSize;

            while ((Time.time - startTime) < parameters.mTime)
            {
                mpCamera.orthographicSize = (previousZoom + (speed * (Time.time - startTime)));
                yield return null;
            }
        }

        mpCamera.orthographicSize = parameters.mValue;

        if (parameters.mCallback != null) parameters.mCallback();
    }

    /// <summary>
    /// With no easing at either end this falls back to the linear Zoom.
    /// </summary>
    public void ZoomEasing(float targetValue, float time, float easeIn, float easeOut, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        if (easeIn == 0.0f && easeOut == 0.0f)
        {
            Zoom(targetValue, time, callback);
            return;
        }

        ZoomParameters vars = new ZoomParameters();
        vars.mTime = time;
        vars.mValue = targetValue;
        vars.mCallback = callback;
        vars.mEasingTimeIn = easeIn;
        vars.mEasingTimeOut = easeOut;

        StartCoroutine("TimedZoomEasing", vars);
    }

    public void RestoreZoomEasing(float time, float easeIn, float easeOut, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        if (easeIn == 0.0f && easeOut == 0.0f)
        {
            RestoreZoom(time, callback);
            return;
        }

        ZoomParameters vars = new ZoomParameters();
        vars.mTime = time;
        vars.mValue = mBaseOrthoSize; ;
        vars.mCallback = callback;
        vars.mEasingTimeIn = easeIn;
        vars.mEasingTimeOut = easeOut;

        StartCoroutine("TimedZoomEasing", vars);
    }

    /// <summary>
    /// Camera2D.Interpolate gets the three phase lengths, the start and target sizes and the
    /// elapsed time; the zoom runs for easeIn + time + easeOut seconds before snapping to the
    /// target.
    /// </summary>
    IEnumerator TimedZoomEasing(ZoomParameters parameters)
    {
        float startTime = Time.time;
        float previousZoom = mpCamera.orthographicSize;
        float totalTime = parameters.mEasingTimeIn + parameters.mTime + parameters.mEasingTimeOut;

        while ((Time.time - startTime) < totalTime)
        {
            mpCamera.orthographicSize = Camera2D.Interpolate(parameters.mEasingTimeIn, parameters.mTime, parameters.mEasingTimeOut, previousZoom, parameters.mValue, (Time.time - startTime));
            yield return null;
        }

        mpCamera.orthographicSize = parameters.mValue;
        if (parameters.mCallback != null) parameters.mCallback();
    }

    #endregion

    #region Position

    public void SetPosition(Vector3 position)
    {
        if (!mEnabled) return;

        // Stopping every coroutine keeps a running move or shake from overwriting this position on
        // the next frame.
        StopAllCoroutines();

        mpTransform.position = position;
    }

    public void Move(Vector3 end, float time, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        StopCoroutine("TimedMove");
        StopCoroutine("TimedMoveWithEasing");

        MoveParameters vars = new MoveParameters();
        vars.mTargetPosition = end;
        vars.mTargetPosition.z = mpTransform.position.z;
        vars.mTime = time;
        vars.mCallback = callback;

        StartCoroutine("TimedMove", vars);
    }

    /// <summary>
    /// From (0,0) to (3,4) over 2 seconds: distance 5, speed 2.5, so at 1 second the camera is at
    /// (1.5,2); z is kept because Move copied the current z into the target.
    /// </summary>
    IEnumerator TimedMove(MoveParameters parameters)
    {

        if (parameters.mTime > 0.0f)
        {
            float startTime = Time.time;
            Vector3 startPosition = mpTransform.position;
            Vector3 direction = (parameters.mTargetPosition - startPosition).normalized;
            float speed = Vector3.Distance(parameters.mTargetPosition, startPosition) / parameters.mTime;

            while ((Time.time - startTime) < parameters.mTime)
            {
                mpTransform.position = startPosition + speed * direction * (Time.time - startTime);
                yield return null;
            }
        }

        mpTransform.position = parameters.mTargetPosition;
        if (parameters.mCallback != null) parameters.mCallback();
    }

    /// <summary>
    /// Passed as the single object argument of a coroutine started by name; mBounds, easeIn and
    /// easeOut are read only by TimedMoveWithEasing.
    /// </summary>
    public struct MoveParameters
    {
        public float mTime;
        public Vector3 mTargetPosition;
        public Vector2 mBounds;
        public float easeIn;
        public float easeOut;
        public CinematicCamera.EndActionCallback mCallback;
    }

    public struct ZoomParameters
    {
        public float mTime;
        public float mValue;
        public float mEasingTimeIn;
        public float mEasingTimeOut;
        public CinematicCamera.EndActionCallback mCallback;
    }

    /// <summary>
    /// yBounds is read as (lower y, upper y), and Vector2.zero turns the check off.
    /// </summary>
    public void MoveWithEasing(Vector3 end, float time, Vector2 yBounds, float easeIn, float easeOut, EndActionCallback callback = null)
    {
        if (!mEnabled) return;

        StopCoroutine("TimedMove");
        StopCoroutine("TimedMoveWithEasing");

        if (easeIn == 0.0f && easeOut == 0.0f)
        {
            Move(end, time, callback);

            return;
        }

        MoveParameters vars = new MoveParameters();
        vars.mTargetPosition = end;
        vars.mTargetPosition.z = mpTransform.position.z;
        vars.mTime = time;
        vars.mBounds = yBounds;
        vars.mCallback = callback;
        vars.easeIn = easeIn;
        vars.easeOut = easeOut;

        StartCoroutine("TimedMoveWithEasing", vars);
    }

    IEnumerator TimedMoveWithEasing(MoveParameters parameters)
    {
        if (parameters.mTime > 0.0f)
        {
            float startTime = Time.time;
            Vector3 startPosition = mpTransform.position;
            Vector3 direction = (parameters.mTargetPosition - startPosition).normalized;
            Vector3 position = mpTransform.position;
            float totalTime = parameters.mTime + parameters.easeIn + parameters.easeOut;

            while ((Time.time - startTime) < totalTime)
            {
                position = new Vector3(
                    Camera2D.Interpolate(parameters.easeIn, parameters.mTime, parameters.easeOut, startPosition.x, parameters.mTargetPosition.x, (Time.time - startTime)),
                    Camera2D.Interpolate(parameters.easeIn, parameters.mTime, parameters.easeOut, startPosition.y, parameters.mTargetPosition.y, (Time.time - startTime)),
                    mpTransform.position.z);

                if (parameters.mBounds != Vector2.zero)
                {
                    // With bounds (0,10) an upward move stops in the frame where y would exceed
                    // 10, before that y is applied; the callback still runs after the break.
                    if ((direction.y > 0.0f && position.y > parameters.mBounds.y) || (direction.y < 0.0f && position.y < parameters.mBounds.x))
                    {
                        break;
                    }
                }

                mpTransform.position = position;

                yield return null;
            }
        }

        if (parameters.mCallback != null) parameters.mCallback();
    }
    #endregion

    public void Follow(Transform target, float time = -1.0f, Vector3 offset = default(Vector3))
    {
        if (!mEnabled) return;

        mTarget = target;
        mTargetOffset = offset;
        mTargetFollowTime = time;
    }

    /// <summary>
    /// Ignores mEnabled; the values are packed into a Vector3 because a coroutine started by name
    /// takes one argument.
    /// </summary>
    public void Shake(float vibrationLength, float w, float A)
    {
        Vector3 parameters = new Vector3(vibrationLength, w, A);

        StartCoroutine("ShakeCoroutine", parameters);
    }
	
    /// <summary>
    /// Offsets y by sin(w·t)·A for vibrationLength seconds, with w in radians per second; t is
    /// sampled after each yield, so the first frame adds no offset.
    /// </summary>
    IEnumerator ShakeCoroutine(Vector3 parameters)
    {
        Vector3 position = mpTransform.position;
        float baseY = position.y;

        float startTime = Time.time;
        float elapsedTime = 0.0f;
        while (elapsedTime < parameters.x)
        {
            position.y = baseY + (Mathf.Sin(parameters.y * elapsedTime) * parameters.z);
            mpTransform.position = position;

            yield return null;

            elapsedTime = Time.time - startTime;
        }
    }

    /// <summary>
    /// Clears only the target; the stored offset and follow time stay as they were.
    /// </summary>
    public void StopFollow()
    {
        mTarget = null;
    }
}
