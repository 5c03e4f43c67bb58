/*
 * Unity component whose handlers each set one hint variable through GameData.SetVariable and then
 * invoke the callback carried in the message parameters, so the sender can carry on.
 */
using UnityEngine;

public class SetHints : MonoBehaviour
{
	private MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Every handler here needs parameters and its mCallback to be non-null, or the call throws.
	/// </summary>
	public void SetHint2_1(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_2_1");
		// The variable is set before the callback runs, so code continued by the callback already
		// sees it set.
		parameters.mCallback.Invoke();
	}
	public void SetHint4_3(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_4_3");
		parameters.mCallback.Invoke();
	}
	public void SetHint4_4(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_4_4");
		parameters.mCallback.Invoke();
	}
	public void SetHint5_2(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_5_2");
		parameters.mCallback.Invoke();
	}
	public void SetHint5_4(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_5_4");
		parameters.mCallback.Invoke();
	}
	public void SetHint6_2(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_6_2");
		parameters.mCallback.Invoke();
	}
	public void SetHint6_6(MessageInfo.MessageParameters parameters)
	{
		GameData.SetVariable("HINT_6_6");
		parameters.mCallback.Invoke();
	}
}
