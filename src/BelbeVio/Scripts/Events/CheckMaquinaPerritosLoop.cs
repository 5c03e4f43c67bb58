/*
 * Plays the MaquinaPerritosLoop sound only while MaquinaPerritosOn_1 is set, then calls the
 * message callback in either case.
 */
using UnityEngine;

public class CheckMaquinaPerritosLoop : MonoBehaviour
{
	private MultiplexedAnimation.Callback mvCallback;

	public void RunCheckMaquinaPerritosLoopSound(MessageInfo.MessageParameters parameters)
	{
		if(GameData.IsSetVariable("MaquinaPerritosOn_1")) 
		{ 
			SoundReference.Play("MaquinaPerritosLoop");
		}
			
		parameters.mCallback();
	}
}
