/*
 * Looks up a component by the type name in parameters, casts it to AnimationClass and plays it.
 * The stored callback is forwarded when the class finishes. Without that component the callback
 * fires at once.
 */
using UnityEngine;

public class MuxAnimationClass : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		Component c = t.GetComponent(parameters);
		AnimationClass animClass = null;
		
		if( c != null) {
			animClass = (AnimationClass)c;
		}
		
		if(animClass == null) {
			if(callback != null) {
				callback();
			}
			return;
		}
		
		animClass.PlayAnimationClass(new CharacterCinematicControl.Callback(EndCallback));
	}
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}
