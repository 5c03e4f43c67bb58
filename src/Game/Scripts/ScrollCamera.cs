/*
 * Horizontal follow camera with a dead zone and inertia. Each UpdateCamera picks a forced goal, a
 * catch-up step while following, or the idle step, then clamps x to mBounds, with x as minimum and
 * y as maximum. The idle step starts following once the target leaves the mvTmpDistanceToMove zone
 * in the direction the character moves; catch-up ends when the character stops or reverses,
 * turning the average speed of the follow into inertia that decays while idle.
 */
using UnityEngine;

public class ScrollCamera : Camera2D
{
    /// <summary>
    /// Camera speed in units per second left over after a follow; its sign is the direction.
    /// </summary>
    protected float mpInertia;
    protected float mpStartMovementPosition;
    protected float mpStartMovementTime;

    public float mIntertiaReducer = 80.0f;
    public float mBaseLowSpringiness = 30.0f;
    public float mBaseHighSpringiness = 60.0f;

    public float mOffsetCatchUp = 50.0f;

    public override void UpdateCamera()
    {
        if (mTarget == null) return;

        Vector3 tmpCameraPosition = mpTransform.position;

        if (mpForceGoal)
        {
            tmpCameraPosition = GetForcedGoal();
        }
        else if (mpIsFollowing)
        {
            tmpCameraPosition = GetCatchUpPosition();
        }
        else
        {
            tmpCameraPosition = GetNormalPosition();          
        }

        //Limit by bounds
        if (tmpCameraPosition.x < mBounds.x)
        {
            tmpCameraPosition.x = mBounds.x;
        }
        else if (tmpCameraPosition.x > mBounds.y)
        {
            tmpCameraPosition.x = mBounds.y;
        }

        mpTransform.position = tmpCameraPosition;
    }

    protected Vector3 GetCatchUpPosition()
    {
        float direction = CharacterController2D.GetCharacter().mMovementDirection.x;		

        // Following ends when the offset is zero, the character stops, or it turns against the
        // direction that started the follow.
        if (mpOffset == 0.0f || direction == 0.0f || (direction > 0.0f && mpLastDirectionWasLeft) || (direction < 0.0f && !mpLastDirectionWasLeft))
        {
			// Average speed since the follow began becomes inertia. A reversal uses the high base
			// decay, otherwise the low one, scaled up above mIntertiaReducer: inertia 160 with
			// reducer 80 and low base 30 gives 60.
			mpInertia = (mpTransform.position.x - mpStartMovementPosition) / (Time.time - mpStartMovementTime);

            if ((direction > 0.0f && mpLastDirectionWasLeft) || (direction < 0.0f && !mpLastDirectionWasLeft))
            {
				if (Mathf.Abs(mpInertia) > mIntertiaReducer)
                {
					mStopSpringiness = mBaseHighSpringiness * (Mathf.Abs(mpInertia) / mIntertiaReducer);
                }
                else mStopSpringiness = mBaseHighSpringiness;
            }
            else
            {
				if (Mathf.Abs(mpInertia) > mIntertiaReducer)
                {
					mStopSpringiness = mBaseLowSpringiness * (Mathf.Abs(mpInertia) / mIntertiaReducer);
                }
                else mStopSpringiness = mBaseLowSpringiness;
            }

            //Stop following
            mpOffset = 0.0f;
            mpIsFollowing = false;
            return mpTransform.position;
        }

        Vector3 tmpCameraPosition = mpTransform.position;
        // Eases x toward the target minus the offset by a fraction deltaTime·mSpringiness of the
        // gap each frame.
        tmpCameraPosition.x = mpTransform.position.x + ((mTarget.position.x - mpOffset - mpTransform.position.x) * (Time.deltaTime * mSpringiness));

        //Move offset
        if (mpOffset > 0.0f)
        {
            // The offset shrinks toward zero at mOffsetCatchUp per second, e.g. 10 becomes 9 over
            // a 0.02 second frame at 50, so the goal slides onto the target; crossing zero sets it
            // to 0.01.
            mpOffset -= (Time.deltaTime * mOffsetCatchUp);
            if (mpOffset < 0.0f)
            {
                mpOffset = 0.01f;
            }
        }
        else
        {
            mpOffset += (Time.deltaTime * mOffsetCatchUp);
            if (mpOffset > 0.0f)
            {
                mpOffset = 0.01f;
            }
        }

        return tmpCameraPosition;
    }

    protected Vector3 GetNormalPosition()
    {
        Vector3 tmpPosition = mpTransform.position;

        if (mTarget.position.x > (mvTmpDistanceToMove + mpTransform.position.x) && CharacterController2D.GetCharacter().mMovementDirection.x > 0.0f)
        {
            mpLastDirectionWasLeft = false;

            mpIsFollowing = true;
            mpOffset = mTarget.position.x - mpTransform.position.x;
            mpStartMovementPosition = mpTransform.position.x;
            mpStartMovementTime = Time.time;

            tmpPosition = GetCatchUpPosition();
        }
        else if (mTarget.position.x < (mpTransform.position.x - mvTmpDistanceToMove) && CharacterController2D.GetCharacter().mMovementDirection.x < 0.0f)
        {
            mpLastDirectionWasLeft = true;

            mpIsFollowing = true;
            mpOffset = mTarget.position.x - mpTransform.position.x;
            mpStartMovementPosition = mpTransform.position.x;
            mpStartMovementTime = Time.time;

            tmpPosition = GetCatchUpPosition();
        }
        else
        {
            //Inertia
			if (mpInertia > 0.0f)
            {
                // Inertia moves the camera and decays by mStopSpringiness per second, clamped at
                // zero so it cannot change sign.
                tmpPosition.x = mpTransform.position.x + (mpInertia * Time.deltaTime);
                mpInertia -= mStopSpringiness * Time.deltaTime;
                if (mpInertia <= 0.0f)
                {
                    mpInertia = 0.0f;
                }
            }
			else if (mpInertia < 0.0f)
            {
                tmpPosition.x = mpTransform.position.x + (mpInertia * Time.deltaTime);
                mpInertia += mStopSpringiness * Time.deltaTime;
                if (mpInertia >= 0.0f)
                {
					mpInertia = 0.0f;
                }
            }
        }

        return tmpPosition;
    }

    public override void Stabilize()
    {
        // Clears following and inertia so the camera does not drift after being stabilized.
        base.Stabilize();
        mpIsFollowing = false;
        mpInertia = 0.0f;
    }
}
