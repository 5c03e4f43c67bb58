/// <summary>
/// Runs the events listed in mEventsID when an object tagged Player enters, stopping at the first
/// one whose conditions pass and whose actions report success. Only such a success starts the
/// mMinTimeBetweenExecutions cooldown and, with mOneShot set, disables the trigger for good.
/// </summary>
public class EventTrigger : UnityEngine.MonoBehaviour {
	public int[] mEventsID;
	public bool mOneShot;
	public bool mCancelPreviousActions;
	private bool mExecuted;
	private float mLastTime;
	public float mMinTimeBetweenExecutions = 0.2f;
	private void OnTriggerEnter(UnityEngine.Collider other)
	{
		if (other.tag != "Player" || (mOneShot && mExecuted) || UnityEngine.Time.time - mLastTime < mMinTimeBetweenExecutions)
		{
			return;
		}
		bool executed = false;
		for (int i = 0; i < mEventsID.Length && !executed; i++)
		{
			IEvent iEvent = Persistence.GetEvent(mEventsID[i]);
			if (iEvent.CheckConditions(IEvent.EventMode.NORMAL))
			{
				if (mCancelPreviousActions)
				{
					ActionManager.GetActionManager().CancelDestinationActions();
				}
				executed = iEvent.ExecuteActions(IEvent.EventMode.NORMAL);
			}
		}
		if (executed)
		{
			mLastTime = UnityEngine.Time.time;
			mExecuted = true;
		}
	}
}
