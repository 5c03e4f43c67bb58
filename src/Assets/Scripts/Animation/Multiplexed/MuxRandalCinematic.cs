/*
 * Plays a named cinematic on the transform's CharacterController2D, where an optional second word
 * "1" triggers its event. Completion is forwarded to the stored callback.
 */
using UnityEngine;

public class MuxRandalCinematic : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		CharacterController2D character = t.GetComponent<CharacterController2D>();
		
		string[] pars = parameters.Split (new char[] { ' ' });
		if(pars.Length < 1) {
			if(callback != null) {
				callback();
			}
			return;
		}
		
		bool triggerEvent = false;
		
		if(pars.Length > 1) {
			// Any second word other than "1" leaves the event untriggered.
			triggerEvent = pars[1] == "1";
		}
		
		character.PlayCinematic(pars[0], triggerEvent, new CharacterCinematicControl.Callback(EndCallback));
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
