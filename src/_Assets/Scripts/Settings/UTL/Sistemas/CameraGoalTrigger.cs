/*
 * Trigger volume that redirects Camera2D when a CharacterController2D crosses it. Entry records
 * which side of the trigger's x the player came from, and exit compares it with the side left
 * from. Crossing left to right acts for RIGHT or BOTH, and right to left for LEFT or BOTH.
 * ABSOLUTE sends mGoal; RELATIVE shifts the camera's x by mGoal in the crossing direction.
 */
using UnityEngine;

public class CameraGoalTrigger : MonoBehaviour {

	public enum GoalMode
	{
		RELATIVE = 0,
		ABSOLUTE
	}

	public enum SidesMode
	{
		LEFT = 0,
		RIGHT,
		BOTH
	}

	public GoalMode mGoalMode;
	public SidesMode mMode;

	public float mGoal = 300;
	public float mSpeed = 3;

	private bool mvEntranceSideWasLeft = true;

	void OnTriggerEnter(Collider c)
	{
		CharacterController2D player = c.GetComponent<CharacterController2D>();

		if (player == null)
		{
			return;
		}

		mvEntranceSideWasLeft = (c.transform.position.x<transform.position.x);
	}

	void OnTriggerExit(Collider c)
	{
		CharacterController2D player = c.GetComponent<CharacterController2D>();
		
		if (player == null)
		{
			return;
		}

		// Leaving on the entry side is no crossing and changes nothing.
		bool exitSideIsLeft = (c.transform.position.x<transform.position.x);

		if ((mvEntranceSideWasLeft) && (!exitSideIsLeft))
		{
			if ((mMode == SidesMode.BOTH) || (mMode == SidesMode.RIGHT))
			{
				if (mGoalMode == GoalMode.ABSOLUTE)
				{
					Camera2D.sInstance.ForceGoal(mGoal, mSpeed);
				}else if(mGoalMode == GoalMode.RELATIVE)
				{
					Camera2D.sInstance.ForceGoal(Camera2D.sInstance.transform.position.x+mGoal, mSpeed);
				}
			}

		}else if ((!mvEntranceSideWasLeft) && (exitSideIsLeft))
		{
			if ((mMode == SidesMode.BOTH) || (mMode == SidesMode.LEFT))
			{
				if (mGoalMode == GoalMode.ABSOLUTE)
				{
					Camera2D.sInstance.ForceGoal(mGoal, mSpeed);
				}else if(mGoalMode == GoalMode.RELATIVE)
				{
					Camera2D.sInstance.ForceGoal(Camera2D.sInstance.transform.position.x-mGoal, mSpeed);
				}
			}
			
		}
	}
}
