using UnityEngine;

public class MurrayConventionEntryChecker : MonoBehaviour
{
	public int mEntryEventID;
	public int mSecondaryEventID;
	public int mSecondaryEventTree;
	public string mFirstEventDoneVariableName = string.Empty;
	
	private MultiplexedAnimation.Callback mvCallback;

	public void RunMurrayConventionEntryConversationCheck(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		if(!GameData.IsSetVariable(mFirstEventDoneVariableName))
		{
			Persistence.GetEvent(mEntryEventID).ExecuteActions(IEvent.EventMode.NORMAL,EndEventCallback);
		}
		else
		{
            Persistence.GetEvent(mSecondaryEventID).ExecuteActions(IEvent.EventMode.NORMAL, SecondaryEventEndCallback);
		}
		
	}

	private void EndEventCallback(bool canceled)
	{
		GameData.SetVariable(mFirstEventDoneVariableName);
		mvCallback();
	}

	private void SecondaryEventEndCallback(bool canceled)
	{
		//Particularizacion para la conver  del Perro. Cuando se finaliza el evento, ponemos a Randal en la puerta, enseñando las bombonas (luego lanza el dialogo)
		CharacterController2D.GetCharacter().FastPuppetSwitch(true,IEvent.EventMode.NORMAL,null);
		DialogManager.ShowDialog(mSecondaryEventTree,true,DialognCallback);
	}

	private void DialognCallback(int selectedOption)
	{
		//se ha acabado el dialogo, acaba la conver del matt
		mvCallback();
	}
}
