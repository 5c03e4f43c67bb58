/*
 * Plays the named sound and tells the caller once when playback calls back. A second word of any
 * value instead stops that sound and returns at once.
 */
using UnityEngine;

public class MuxSound : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		string[] pars = parameters.Split(new char[] {' '});
		
		if(pars.Length > 1) {
			SoundReference.Stop(pars[0]);
			if(callback != null) {
				callback();
			}
			return;
		}
		SoundReference.Play(pars[0], new SoundReference.AudioCallback(EndCallback));
	}
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		MultiplexedAnimation.Callback callback = mpCallback;
		mpCallback = null;
		callback();
	}
}
