/*
 * Runs the parameter string as a CinematicsTheater script and forwards the script's completion to
 * the caller's callback.
 */
using UnityEngine;

public class MuxTheater : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		CinematicsTheater.RunScript(parameters, new CinematicsTheater.Callback(EndCallback));
	}
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}
