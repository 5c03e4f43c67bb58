/*
 * Opens the explosives book and passes the caller's callback straight through, ignoring parameters
 * and transform.
 */
using UnityEngine;

public class MuxBook : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		ExplosivesBook.Open(callback);
	}
}
