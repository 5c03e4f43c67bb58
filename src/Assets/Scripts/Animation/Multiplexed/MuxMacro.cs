/*
 * Runs a space-separated list of animation commands through AnimationMux one after another,
 * starting each when the previous one reports completion. After the last one it fires the caller's
 * callback once.
 */
using UnityEngine;

public class MuxMacro : MultiplexedAnimation 
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	private int mvIndex;
	private string[] mvPendingActions = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		if(parameters.Length == 0) {
			if(callback != null) {
				callback();
			}
			return;
		}
		mvPendingActions = parameters.Split(new char[] { ' ' });
		mvIndex = 0;
		AnimationMux.StaticPlay(mvPendingActions[0], 
				new AnimationMux.Callback(EndCallback));
	}
	
	public void EndCallback()
	{
		mvIndex++;
		if(mvIndex < mvPendingActions.Length) {
			AnimationMux.StaticPlay(mvPendingActions[mvIndex], 
					new AnimationMux.Callback(EndCallback));
		}
		else if(mpCallback != null) {
			// Clearing the field before invoking stops a later stray completion from firing the
			// caller's callback twice.
			MultiplexedAnimation.Callback callback = mpCallback;
			mpCallback = null;
			callback();
		}
	}
}
