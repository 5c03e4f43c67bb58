/*
 * Sends the first space-separated word to the transform as a SendMessage method name. The
 * remaining words and the caller's callback go with it in MessageParameters, so the receiver can
 * signal completion.
 */
using UnityEngine;
using MessageInfo;

public class MuxDefaultAnimation : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		string[] splittedParameters = parameters.Split(new char[] { ' ' });
		string[] parametersWithoutCommand = null;
		
		// A single word leaves the argument array null; "Open 1 2" sends Open with {"1","2"}.
		if(splittedParameters.Length > 1) {
			parametersWithoutCommand = new string[splittedParameters.Length - 1];
			int parIdx = 1;
			int i = 0;
			while(parIdx < splittedParameters.Length) {
				parametersWithoutCommand[i] = splittedParameters[parIdx];
				parIdx++;
				i++;
			}
		}
		
		MessageParameters messageParameters = new MessageParameters(parametersWithoutCommand, callback);  
		t.SendMessage (splittedParameters[0], 
					  messageParameters, 
					  SendMessageOptions.DontRequireReceiver);
	}
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}
