/*
 * Starts a puppet animation on the transform's NPC and relays completion to the caller once.
 * Without an NPC the callback fires immediately.
 */
using UnityEngine;

public class MuxPuppetAnimation : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		mpCallback = callback;
		NPC npc = t.GetComponent<NPC>();
		
		if(npc == null) {
			if(callback != null) {
				callback();
			}
			return;
		}
		
		string[] pars = parameters.Split (new char[] { ' ' });
		string[] parsWithoutCommand = null;
		
		if(pars.Length > 1) {
			parsWithoutCommand = new string[pars.Length - 1];
			int parIdx = 1;
			int i = 0;
			while(parIdx < pars.Length) {
				parsWithoutCommand[i] = pars[parIdx];
				parIdx++;
				i++;
			}
		}
		
		// With fewer than two arguments, the whole parameter string, command word included, is
		// passed as the animation name.
		if(parsWithoutCommand == null || parsWithoutCommand.Length < 2) {
			npc.StartPupetAnimation(parameters, new BodyExpression.CustomPoseCallback(EndCallback));
		}
		else {
			float x, y;		
			// Form "name a b x y": a and b become booleans by equality with "true", and x y form a
			// target position; for example "wave true false 1 2" gives (1,2).
			if(parsWithoutCommand.Length == 4 &&
				float.TryParse(parsWithoutCommand[2], out x) && 
				float.TryParse(parsWithoutCommand[3], out y)) { 
					npc.StartPupetAnimation(pars[0], 
						parsWithoutCommand[0] == "true",
						parsWithoutCommand[1] == "true",
						new Vector2(x, y),
						new BodyExpression.CustomPoseCallback(EndCallback));
			}
			else {
				// Without a parsable position, float.MaxValue in both components is passed in its
				// place.
				npc.StartPupetAnimation(pars[0], 
						parsWithoutCommand[0] == "true",
						parsWithoutCommand[1] == "true",
						new Vector2(float.MaxValue, float.MaxValue),
						new BodyExpression.CustomPoseCallback(EndCallback));	
			}
		}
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
