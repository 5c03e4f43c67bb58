/*
 * Enables and shows the mPee zone when the named GameData variable is set and the zone is off,
 * then always calls the supplied callback.
 */
using UnityEngine;
 
public class PeeCheck : MonoBehaviour
{
	public InteractiveZone mPee;
	public string mPeeDoneVariableName = string.Empty;

	private MultiplexedAnimation.Callback mvCallback;

	public void RunPeeCheck(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if (GameData.IsSetVariable(mPeeDoneVariableName))
		{
			if (!mPee.mStatus)
			{
				mPee.SetStatus(true);
				mPee.SetVisibility(true);
			}
		}
		mvCallback();
	}
}
