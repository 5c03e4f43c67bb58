/*
 * Waits the number of seconds in the first word through GameData's delayed callback, then fires
 * the caller's callback. An unparsable number fires it immediately.
 */
using UnityEngine;

public class MuxWait : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		string[] pars = parameters.Split(new char[] {' '});
		
		float delay = 0.0f;
		
		if(!float.TryParse(pars[0], out delay)) {
			if(callback != null) {
				callback();
			}
			return;
		}

		GameData.AddDelayedCallback( 
			new GameData.DelayedCallback(DelayEnd), delay);
	}
	
	public void DelayEnd()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}
