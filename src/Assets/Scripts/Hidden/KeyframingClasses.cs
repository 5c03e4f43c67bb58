/*
 * Serializable data for keyframed animation: a named clip holding keyframes of rotation, position
 * and scale vectors, plus a parameterless callback delegate.
 */
using UnityEngine;

namespace Keyframing 
{
	public delegate void KeyableCallback();
	
	[System.Serializable]
	public class CustomAnimationKF
	{
		public string mAnimation = string.Empty;
		public CustomKeyFrame[] mCKF = new CustomKeyFrame[0];
	}
	
	
	[System.Serializable]
	public class CustomKeyFrame
	{
		public Vector3	mRotation;	
		public Vector3 	mPosition;
		public Vector3 	mScale;
		
	}
}
