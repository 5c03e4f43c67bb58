/*
 * Starts every element with Callback as its completion handler and counts the completions. The
 * caller's callback fires once all elements have reported. Play resets the counter each time.
 */
using UnityEngine;

using Keyframing;

public class KeyableController : MonoBehaviour 
{
	public KeyableElement[]			mElements;
	
	private int 					mvFinishedCounter;
	private Keyframing.KeyableCallback			mvCallback;
	
	public void	Play(Keyframing.KeyableCallback callback = null)
	{
		mvFinishedCounter	= 0;
		mvCallback			= callback;
		
		for(int i = mElements.Length - 1; i >= 0; --i)
		{
			mElements[i].Play(Callback);
		}
	}
	
	public void	Callback()
	{
		mvFinishedCounter++;
		
		if(mvFinishedCounter == mElements.Length && mvCallback != null)
		{
			mvCallback();
		}
	}
}
