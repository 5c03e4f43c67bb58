/*
 * Moves a transform holding both pupils so the eyes look at whoever is speaking, and offers
 * scripted eye motions. As a SpeakingEntityListener it gets NewSpeaker and StopSpeak broadcasts
 * that start or stop coroutines. All motions are measured from the local position recorded at
 * Startup. Most entry points stop every running coroutine before starting their own; MoveCircle
 * runs alongside whatever is active. mvIsLocked, mManualControl and mFixedTarget decide which
 * calls take effect, and the left and right pupil children can carry extra offsets that
 * RestorePosition zeroes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PupilControl : SpeakingEntityListener {
    public struct SwayParameters {
        public float    speed;
        public float    amplitude;
        public Vector4  offset;
    }

    /// <summary>
    /// Maximum pupil travel, scaled by mScaleReferenceTransform.localScale.x wherever it is used.
    /// </summary>
    public float        mRadius = 1.0f;            
    public float        mSpeed = 1.0f;
    public float        mRestoreTime = 0.5f;
    public Transform    mOwnTransform;
    public Transform 	mScaleReferenceTransform;
    /// <summary>
    /// Added to the world position once in Startup, after the rest position is recorded, so it does
    /// not move the rest point.
    /// </summary>
    public Vector3      mSetStartOffset = Vector3.zero;

    public bool         mManualControl;
    public bool         mFixedTarget = false;

    public Transform 	mTarget;        
    public Transform    mPupilLeft;
    public Transform    mPupilRight;
    /// <summary>
    /// Fractions of the radius that bound the vertical offset in FollowTarget; the default allows
    /// -0.3 to 0.3 times the radius.
    /// </summary>
    public Vector2      mPupilYLimits = new Vector2(-0.3f, 0.3f);

    public Vector2      mSwayMinMax = new Vector2(1.0f, 3.0f);
    /// <summary>
    /// Multipliers on how far horizontal and vertical distance to the target push the pupils.
    /// </summary>
    public Vector2      mDistanceInfluence = new Vector2(0.5f, 0.2f);

    // private variables
    private Transform	mvTransform;
    /// <summary>
    /// Rest point that FollowTarget, MoveTo and RestorePosition measure from.
    /// </summary>
    private Vector3     mvOriginalLocalPosition = Vector3.zero;
    /// <summary>
    /// When set, MoveTo mirrors the x of its direction.
    /// </summary>
    private bool        mvFlipped = false;
    /// <summary>
    /// Set by SetPositionLeft and SetPositionRight so RestorePosition knows which pupil child to
    /// zero.
    /// </summary>
    private bool mLeftExtra = false;
    private bool mRightExtra = false;
    private bool mvIsLocked = false;  // Lock to stop any movement

    public void SetYMaxLimit(float max) {
        mPupilYLimits.y = max;
    }

    public void SetYMinLimit(float min) {
        mPupilYLimits.x = min;
    }

    public override void Startup() {
        // The rest point is captured before mSetStartOffset is applied.
        mvOriginalLocalPosition = transform.localPosition;
        mvTransform = transform;
        mvTransform.position = mvTransform.position + mSetStartOffset;

        // A fixed target set in the inspector starts being followed immediately.
        if(mFixedTarget == true) { FixedTarget(mFixedTarget, mTarget); }
    }

    /// <summary>
    /// Ignored when locked, manual, fixed, inactive, or when the speaker's eye is this one. A null
    /// speaker stops the current motion and leaves the pupils where they are.
    /// </summary>
    public override void NewSpeaker (CharacterInterface ci) {
        // First do all the parameters checks
        if(mvIsLocked || mManualControl || (ci != null && ci.GetEyeTransform() == mOwnTransform) || mFixedTarget == true || gameObject.activeInHierarchy == false) { return; }
        StopAllCoroutines();

        // Get the new target        
        if(ci == null) {return; }
        mTarget = ci.GetEyeTransform();

        // Start following the new target
        StartCoroutine("FollowTarget");
    }

    /// <summary>
    /// Same gating as the CharacterInterface overload, with the transform itself used as the
    /// target.
    /// </summary>
    public override void NewSpeaker (Transform t) {
        // First do all the parameters checks
        if(mvIsLocked || mManualControl || t == mOwnTransform || mFixedTarget == true || gameObject.activeInHierarchy == false) { return; }
        StopAllCoroutines();

        // Get the new target        
        if(t == null) { return; }
        mTarget = t;

        // Start following the new target
        StartCoroutine("FollowTarget");
    }

    /// <summary>
    /// Acts only when ci is null; any non-null speaker returns early. It then returns the pupils to
    /// rest.
    /// </summary>
    public override void StopSpeak (CharacterInterface ci) {
        // First do all the parameters checks
        if(mvIsLocked || mManualControl || mFixedTarget == true || ci != null) { return; }

        // Unity's overloaded equality reports a destroyed component as null, so a broadcast
        // reaching a destroyed listener stops here.
        if(this == null) { return; }

        StopAllCoroutines();
        if(gameObject.activeInHierarchy == false) { return; }
        StartCoroutine("RestorePosition");
    }

    // Follow the target position
    private IEnumerator FollowTarget() {
        // The first yield delays following by one frame.
        yield return null;
        while(true) {
            // The radius is recomputed every frame, so scale changes apply while following.
            float radius = mRadius * mScaleReferenceTransform.localScale.x;

            // World vector from the rest point to the target; distances are taken before
            // normalizing.
            Vector3 directionToTarget = mTarget.position - mvTransform.parent.TransformPoint(mvOriginalLocalPosition);
            float xDistance = Mathf.Abs(directionToTarget.x);
            float yDistance = Mathf.Abs(directionToTarget.y);
            
            directionToTarget.Normalize();

            // The normalized direction is converted to parent space, scaled by distance and
            // influence, then clamped. Example with an unrotated parent, radius 1 and the target
            // at (4, 2): x = 0.894 * 4 * 0.5 = 1.79, clamped to 1; y = 0.447 * 2 * 0.2 = 0.18,
            // within ±0.3.
            directionToTarget = mvTransform.parent.InverseTransformDirection(directionToTarget);
            directionToTarget.x = Mathf.Clamp(directionToTarget.x * xDistance * mDistanceInfluence.x, -radius, radius);
            directionToTarget.y = Mathf.Clamp(directionToTarget.y * yDistance * mDistanceInfluence.y, radius*mPupilYLimits.x, radius*mPupilYLimits.y);
            // Zeroing z keeps the rest point's depth.
            directionToTarget.z = 0.0f;

            mvTransform.localPosition = mvOriginalLocalPosition + directionToTarget;

            yield return null;
        }
    }
    
    /// <summary>
    /// destination gives the direction, and its components also scale the final offset in
    /// MoveToCoroutine.
    /// </summary>
    public void MoveTo(Vector2 destination) {
        if(mvIsLocked) { return; }
        
        StopAllCoroutines();
        StartCoroutine("MoveToCoroutine", destination);
    }    
    
    /// <summary>
    /// Steps along the normalized direction at mSpeed per second until leaving the radius circle,
    /// then snaps onto it with each axis scaled by |destination|. With radius 1, (1, 0) ends at
    /// rest + (1, 0); (0.5, 0.5) ends at about (0.354, 0.354).
    /// </summary>
    private IEnumerator MoveToCoroutine(Vector2 destination) {
        Vector3 direction = new Vector3(destination.x, destination.y, 0.0f);
        direction.Normalize();

        if(mvFlipped) { direction.x = -direction.x; }

        float radius = mRadius * mScaleReferenceTransform.localScale.x;
        float radius2 = radius*radius;

        while(true) {
            mvTransform.localPosition = mvTransform.localPosition + direction * Time.deltaTime * mSpeed;
            // Compares squared lengths against radius squared, avoiding a square root.
            if(Vector3.SqrMagnitude(mvTransform.localPosition - mvOriginalLocalPosition) > radius2) {
                Vector3 endDirection = (mvTransform.localPosition - mvOriginalLocalPosition).normalized*radius;
                endDirection.x *= Mathf.Abs(destination.x);
                endDirection.y *= Mathf.Abs(destination.y);
                endDirection.z = 0.0f;
                
                mvTransform.localPosition = mvOriginalLocalPosition + endDirection;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// w is the angular speed in degrees per second and angle is the sweep in degrees; other
    /// coroutines are not stopped.
    /// </summary>
    public void MoveCircle(float w, float angle) {
        StartCoroutine("MoveCircleCoroutine", new Vector2(w, angle));
    }

    private IEnumerator MoveCircleCoroutine(Vector2 p) {
        // Radius and angle are measured from the local origin, not from the rest point; the angle
        // is mapped into 0 to 360.
        float radius = new Vector2(transform.localPosition.x, transform.localPosition.y).magnitude;
        float currentAngle = Mathf.Atan2(transform.localPosition.y, transform.localPosition.x)*Mathf.Rad2Deg;
        if(currentAngle < 0.0f) { currentAngle = 360.0f + currentAngle; }
        float targetAngle = currentAngle + p.y;

        Vector3 tmpPosition;

        // For a negative sweep the speed is negated so the angle decreases. Example: current 90,
        // sweep -45, w 90 gives a target of 45, reached in about 0.5 s. The last frame's step can
        // pass the target.
        if(p.y < 0.0f) {
            p.x = -p.x;
            while (targetAngle-currentAngle < 0.0f) {
                tmpPosition = transform.localPosition;
                currentAngle += Time.deltaTime * p.x;
                tmpPosition.x = radius * Mathf.Cos(currentAngle*Mathf.Deg2Rad);
                tmpPosition.y = radius * Mathf.Sin(currentAngle*Mathf.Deg2Rad);

                transform.localPosition = tmpPosition;
                yield return null;
            }
        } else {
            while (targetAngle-currentAngle > 0.0f) {
                tmpPosition = transform.localPosition;
                currentAngle += Time.deltaTime * p.x;
                tmpPosition.x = radius * Mathf.Cos(currentAngle*Mathf.Deg2Rad);
                tmpPosition.y = radius * Mathf.Sin(currentAngle*Mathf.Deg2Rad);

                transform.localPosition = tmpPosition;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Snaps the group to rest and adds the offset to the left pupil; repeated calls accumulate.
    /// </summary>
    public void SetPositionLeft(Vector2 destination) {
        transform.localPosition = mvOriginalLocalPosition;
        mPupilLeft.localPosition += new Vector3(destination.x, destination.y, 0.0f);
        mLeftExtra = true;
    }

    public void SetPositionRight(Vector2 destination) {
        transform.localPosition = mvOriginalLocalPosition;
        mPupilRight.localPosition += new Vector3(destination.x, destination.y, 0.0f);
        mRightExtra = true;
    }

    /// <summary>
    /// After one frame, pupil children flagged by SetPosition are zeroed and the group returns to
    /// rest.
    /// </summary>
    private IEnumerator RestorePosition() {
        yield return null;
        if(mLeftExtra) {
            mPupilLeft.localPosition = Vector3.zero;
            mLeftExtra = false;
        }
        if(mRightExtra) {
            mPupilRight.localPosition = Vector3.zero;
            mRightExtra = false;
        }
        mvTransform.localPosition = mvOriginalLocalPosition;
    }

    /// <summary>
    /// Toggles mirroring, negates the current z and copies that z into the rest point, so later
    /// motions keep the flipped depth; for example, z 0.2 becomes -0.2 in both.
    /// </summary>
    public void Flip() {
        mvFlipped = !mvFlipped;

        Vector3 position  = transform.localPosition;
        position.z *= -1.0f;
        transform.localPosition = position;

        mvOriginalLocalPosition = new Vector3(mvOriginalLocalPosition.x, mvOriginalLocalPosition.y, position.z);
    }

    /// <summary>
    /// mFixedTarget is cleared before StopSpeak(null) because StopSpeak returns early while it is
    /// true; that call returns the pupils to rest unless manual control is on.
    /// </summary>
    public void FixedTarget(bool fixIt, Transform target) {
        if(mvIsLocked) { return; }

        StopAllCoroutines();
        if(!fixIt || target == null) {
            mFixedTarget = false;
            StopSpeak(null);
            mTarget = null;
            return;
        }

        mFixedTarget = true;
        mTarget = target;
        StartCoroutine("FollowTarget");
    }

    public void SetRenderStatus(bool status) {
        mPupilLeft.renderer.enabled = status;
        mPupilRight.renderer.enabled = status;
    }

    /// <summary>
    /// swayLock is applied after coroutines are stopped, so every later call, including
    /// SwayMode(false), is ignored until SetLock(false).
    /// </summary>
    public void SwayMode(bool start, float speed = 1.0f, float amplitude = 1.0f, Vector4 offset = new Vector4(), bool swayLock = false) {
        if(mvIsLocked) { return; }

        StopAllCoroutines();

        if(!start) { StartCoroutine("RestorePosition"); return; }

        if(swayLock) { SetLock(swayLock); }

        SwayParameters parameters;
        parameters.amplitude = amplitude;
        parameters.speed = speed;
        parameters.offset = offset;
        
        StartCoroutine("Sway", parameters);
    }
    
    public void SetLock(bool status) {
        mvIsLocked = status;
    }

    /// <summary>
    /// The offset is applied once (xy to the left pupil, zw to the right). The pupils then move in
    /// opposite x directions by amplitude * 2 per half-cycle, pausing a random mSwayMinMax time
    /// between halves. With amplitude 1 and speed 1, each half takes about 2 s.
    /// </summary>
    private IEnumerator Sway(SwayParameters parameters) {
        float moved = 0;
        float step = 0;
        
        mPupilLeft.localPosition += new Vector3(parameters.offset.x, parameters.offset.y, 0.0f);
        mPupilRight.localPosition += new Vector3(parameters.offset.z, parameters.offset.w, 0.0f);

        while(true) {
            //Move left to right
            while(moved < parameters.amplitude*2.0f) {
                step = parameters.speed*Time.deltaTime;
                mPupilLeft.localPosition -= new Vector3(step, 0.0f, 0.0f); 
                mPupilRight.localPosition += new Vector3(step, 0.0f, 0.0f);
                moved += step;
                yield return null;
            }
            moved = 0.0f;
            yield return new WaitForSeconds(UnityEngine.Random.Range(mSwayMinMax.x, mSwayMinMax.y));

            // Move right to left
            while(moved < parameters.amplitude*2.0f) {
                step = parameters.speed*Time.deltaTime;
                mPupilLeft.localPosition += new Vector3(step, 0.0f, 0.0f); 
                mPupilRight.localPosition -= new Vector3(step, 0.0f, 0.0f);
                moved += step;     
                yield return null;           
            }
            moved = 0.0f;
            yield return new WaitForSeconds(UnityEngine.Random.Range(mSwayMinMax.x, mSwayMinMax.y));
        }
    }

    /// <summary>
    /// Shows the effective travel radius around the transform in the editor.
    /// </summary>
    void OnDrawGizmosSelected() {
		Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.3f);
        if(mScaleReferenceTransform != null) {
            Gizmos.DrawSphere (transform.position, mRadius * mScaleReferenceTransform.transform.localScale.x);    
        }
	}
}
