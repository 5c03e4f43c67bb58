/*
 * Starts or stops the sprite's animation on a message and invokes the message callback at once,
 * without waiting for the clip.
 */
using UnityEngine;

public class TrituradoraScript : MonoBehaviour {
	
	public tk2dAnimatedSprite mSprite;
	
	public void ArrancaTrituradora(MessageInfo.MessageParameters parameters)
	{
		mSprite.Play();
		parameters.mCallback();
	}
	
	public void ParaTrituradora(MessageInfo.MessageParameters parameters)
	{
		mSprite.Stop();
		parameters.mCallback();
	}
}
