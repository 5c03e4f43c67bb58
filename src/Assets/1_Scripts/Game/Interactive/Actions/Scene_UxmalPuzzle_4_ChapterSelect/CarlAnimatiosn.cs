/*
 * Picks one of two persistent events depending on whether the game variable
 * "LibroExplosivosLeido_6" is set, and runs it in NORMAL mode. When that event's action branch
 * finishes, the stored message callback is invoked, whether or not the branch was canceled.
 */
using UnityEngine;

public class CarlAnimatiosn : MonoBehaviour
{
	public int mBookNotReadEventID;

	public int mBookReadEventID;

	/// <summary>
	/// Kept until either event callback fires, because ExecuteActions reports completion
	/// asynchronously through the branch-finish delegate.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	public void RunWormCheck(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if (GameData.IsSetVariable("LibroExplosivosLeido_6"))
		{
			Persistence.GetEvent(mBookReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(BookReadEventCallback), null);
		}
		else
		{
			Persistence.GetEvent(mBookNotReadEventID).ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(BookNotReadEventCallback), null);
		}
	}

	public void BookReadEventCallback(bool canceled)
	{
		mvCallback();
	}

	public void BookNotReadEventCallback(bool canceled)
	{
		mvCallback();
	}
}
