/*
 * Sorts the controller's direction angle into eight movement sectors and tests whether the
 * movement vector is close to zero. The animation states use these tests to choose walk and idle
 * clips.
 */
using UnityEngine;

public class AnimationConditionCheck
{
	/// <summary>
	/// The bounds split the angle into sectors: right is 350 or more or 10 or less, up-right is
	/// above 10 and below 70, back is 70 to 110, up-left is above 110 up to 170, left is 170 to
	/// 190, down-left is above 190 and below 250, front is 250 to 290, and down-right is above 290
	/// and below 350. Every value, even one outside 0 to 360, falls in exactly one sector; 80, for
	/// example, is back.
	/// </summary>
	public const float kA = 10f;
	public const float kB = 70f;
	public const float kC = 110f;
	public const float kD = 170f;
	public const float kE = 190f;
	public const float kF = 250f;
	public const float kG = 290f;
	public const float kH = 350.0f;
	
	public Controller2D mController;

	public AnimationConditionCheck(CharacterAnimationManager cam)
	{
		// Keeps the controller reference, so the manager's mController must already be set when
		// this runs.
		mController = cam.mController;
	}

	public bool IsMovingLeft()
	{
		return mController.mDirectionAngle >= kD && mController.mDirectionAngle <= kE;
	}	
	
	public bool IsMovingRight()
	{ 
		return mController.mDirectionAngle >= kH || mController.mDirectionAngle <= kA;
	}
	
	public bool IsMovingBack()
	{
		return mController.mDirectionAngle >= kB && mController.mDirectionAngle <= kC;
	}
	
	public bool IsMovingFront()
	{
		return mController.mDirectionAngle >= kF && mController.mDirectionAngle <= kG;
	}

	public bool IsMovingDiagonalUL()
	{
		return mController.mDirectionAngle > kC && mController.mDirectionAngle <= kD;
	}
	
	public bool IsMovingDiagonalUR()
	{
		return mController.mDirectionAngle > kA && mController.mDirectionAngle < kB;
	}

	public bool IsMovingDiagonalDL()
	{
		return mController.mDirectionAngle > kE && mController.mDirectionAngle < kF;
	}
	
	public bool IsMovingDiagonalDR()
	{
		return mController.mDirectionAngle > kG && mController.mDirectionAngle < kH;
	}

	public bool NotMoving()
	{
		// Counts as still when both components are below 0.01 in magnitude.
		return Mathf.Abs(mController.mMovementDirection.y) < 0.01f && Mathf.Abs(mController.mMovementDirection.x) < 0.01f;
	}  
}
