/*
 * Plays a keyframed animation on the transform's KeyableElement, optionally reversed, and relays
 * the stored callback when it finishes. Without the element the callback fires immediately.
 */
using UnityEngine;

public class MuxKeyable : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		KeyableElement keyable = t.GetComponent<KeyableElement>();
		
		if(keyable == null) {
			if(callback != null) {
				callback();
			}
			return;
		}
		
		// A non-empty string not starting with '1' is read as "name [1]", where a second word "1"
		// plays that named animation reversed. Exactly "1" reverses the default animation;
		// anything else, empty included, plays the default forward.
		if(parameters.Length > 0 && parameters[0] != '1') {
			string[] pars = parameters.Split(new char[] { ' ' });
			
			if(pars.Length > 1 && pars[1] == "1") {
				keyable.PlayReversed(pars[0], 
					new Keyframing.KeyableCallback(EndCallback));
			}
			else {
				keyable.Play(pars[0], new Keyframing.KeyableCallback(EndCallback));
			}
		}
		else if(parameters == "1") {
			keyable.PlayReversed(new Keyframing.KeyableCallback(EndCallback));
		}
		else {
			keyable.Play(new Keyframing.KeyableCallback(EndCallback));
		}
		
		mpCallback = callback;
	}
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}
