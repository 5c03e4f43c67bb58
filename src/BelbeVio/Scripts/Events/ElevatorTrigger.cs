/*
 * Forwards a Player-tagged collider's entry to the elevator controller only when its y lies on
 * this trigger's own side of mVerticalCenter.
 */
using UnityEngine;

public class ElevatorTrigger : MonoBehaviour
{
	public enum Position
	{
		Top,
		Bottom
	}

	public float mVerticalCenter;
	public Position mPosition;
	public CalleMattElevator mElevatorController;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag != "Player")
		{
			return;
		}

        // E.g. with mVerticalCenter 100, a Top trigger fires at y 120 but not at 80, and y exactly
        // 100 never fires.
        if ((other.transform.position.y > mVerticalCenter && mPosition == Position.Top) ||
		    (other.transform.position.y < mVerticalCenter && mPosition == Position.Bottom))
		{
			mElevatorController.RandalEntersTrigger(mPosition);
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(-10000.0f,mVerticalCenter,0.0f),new Vector3(10000.0f,mVerticalCenter,0.0f));	
	}
}
