/*
 * Splits a pipe-separated parameter string into a text and up to two space-separated vectors, then
 * plays them on the transform's CharacterCinematicInterface and relays completion through the
 * stored callback. Without that component the callback fires immediately. MessageParameters
 * bundles split arguments with a completion callback for SendMessage receivers.
 */
using UnityEngine;
using MessageInfo;

public class MuxCinematicInterface : MultiplexedAnimation
{
	protected MultiplexedAnimation.Callback mpCallback = null;
	
	public override void Execute(string parameters, Transform t, MultiplexedAnimation.Callback callback = null)
	{
		CharacterCinematicInterface cinematicInterface = t.GetComponent<CharacterCinematicInterface>();
		mpCallback = callback;
		
		if(cinematicInterface == null) {
			if(callback != null) {
				callback();
			}
			return;
		}
		
		// Example: "door|1 2 3|4 5 6" gives text "door", vector1 (1,2,3) and vector2 (4,5,6); each
		// vector part needs three space-separated numbers.
		string[] textInfo = parameters.Split(new char[] { '|' });
		
		CinematicInterface.PlayParameters p = new CinematicInterface.PlayParameters();
		if(textInfo.Length >= 1) {
			p.text = textInfo[0];
			if(textInfo.Length >= 2) {
				string[] pos1 = textInfo[1].Split(new char[] { ' ' });
				p.vector1 = new Vector3(float.Parse(pos1[0]), float.Parse(pos1[1]), float.Parse(pos1[2]));
				if(textInfo.Length > 2) {
					string[] pos2 = textInfo[2].Split(new char[] { ' ' });
					p.vector2 = new Vector3(float.Parse(pos2[0]), float.Parse(pos2[1]), float.Parse(pos2[2]));
				}
			}
		}
		
		cinematicInterface.Play(textInfo[0], p,
			new CustomCinematicAnimation.EndCallback(EndCallback)); 
	}	
	
	public void EndCallback()
	{
		if(mpCallback == null) {
			return;
		}
		mpCallback();
	}
}

namespace MessageInfo
{
	public struct MessageParameters 
	{  
		public string[] mParameters;
		public MultiplexedAnimation.Callback mCallback;
	
		public MessageParameters(string[] parameters, MultiplexedAnimation.Callback callback)
		{
			mParameters = parameters;
			mCallback = callback;
		}
	}
}
