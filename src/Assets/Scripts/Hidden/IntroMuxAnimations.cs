/*
 * Plays a named sound and invokes the callback at once, without waiting for the sound to finish.
 */
using UnityEngine;

public class IntroMuxAnimations : MonoBehaviour 
{
	public void SonidoVomitoMatt(MessageInfo.MessageParameters parameters)
	{
		SoundReference.Play("vomitoMattCalle");
		
		if(parameters.mCallback != null)
		{
			parameters.mCallback();
		}
	}

}
