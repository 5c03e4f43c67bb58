/*
 * Starts the painting animation on Awake and plays the painting sound on its frame events. The
 * message handlers stop or restart the animation and call back at once, without waiting for any
 * animation.
 */
using UnityEngine;

public class BobPintandoController : MonoBehaviour
{
	public tk2dAnimatedSprite mBobPainting;

	private void Awake()
	{
		StartBobPainting();
	}

	public void BobPaintingAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		// Each of the six events "pinta" to "pinta6" plays the same sound; any other event text
		// does nothing.
		if (frame.eventInfo.Equals("pinta"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta2"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta3"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta4"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta5"))
		{
			SoundReference.Play("BobPinta");
		}
		else if (frame.eventInfo.Equals("pinta6"))
		{
			SoundReference.Play("BobPinta");
		}
			
	}

	public void RunStopBobPainting(MessageInfo.MessageParameters parameters)
	{
		StopBobPainting();
		parameters.mCallback();
	}
	
	public void RunStartBobPainting(MessageInfo.MessageParameters parameters)
	{
		StartBobPainting();
		parameters.mCallback();
	}

	private void StartBobPainting()
	{
		mBobPainting.animationEventDelegate = BobPaintingAnimationEventCallback;
		mBobPainting.Play();
	}

	private void StopBobPainting()
	{
		mBobPainting.Stop();
		// Clearing the event delegate keeps any further frame events from playing the sound while
		// stopped.
		mBobPainting.animationEventDelegate = null;
	}

}
