using UnityEngine;

/// <summary>
/// Holds events that need to be executed when a certain level is loaded
/// </summary>
public class LoadEventsHolder : MonoBehaviour {

	// Hold the id's of all events on this level
	public int[] mEventIDs;
	
	public void OnLevelLoad() 
	{
		if(mEventIDs == null) return;
		
		foreach(int i in mEventIDs)
		{
			// get the event from the persistence and call execute
			IEvent evt = Persistence.GetEvent(i);
			if(evt.ExecuteActions(IEvent.EventMode.NORMAL, null)) return;
		}
	}
}
