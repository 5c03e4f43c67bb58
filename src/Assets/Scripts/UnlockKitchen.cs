/*
 * Handles a message by unsetting the kitchen-unavailable variable and setting the can-help
 * variable. It then calls the callback at once, so both flags have changed before the caller
 * continues.
 */
using UnityEngine;

public class UnlockKitchen : MonoBehaviour
{
	public string mKitchenNotAvailableVariableName = System.String.Empty;
	public string mRandalCanHelpKitchenVariableName = System.String.Empty;
	
	MultiplexedAnimation.Callback mvCallback;
	
	////////////////////////////////////////////////
	//////// RandalHelpsWithKitchen Scripts ////////
	////////////////////////////////////////////////
	
	public void RunUnlockKitchenRandalHelps( MessageInfo.MessageParameters parameters )
	{
		mvCallback = parameters.mCallback;
		GameData.UnsetVariable( mKitchenNotAvailableVariableName );
		GameData.SetVariable( mRandalCanHelpKitchenVariableName );
		mvCallback();
	}	
}
