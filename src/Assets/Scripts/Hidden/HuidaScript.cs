/*
 * Locks input and plays the "Huida" video with a language-specific sound. When the video ends, it
 * unlocks input and calls the stored message callback.
 */
using UnityEngine;

public class HuidaScript : MonoBehaviour 
{
	
	private MultiplexedAnimation.Callback	mvCallback;
	
	
	public void VideoHuida(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push(InputManager.LOCK_ACTION);
		mvCallback = parameters.mCallback;
		VideoPlayer.PlayVideo("Huida", VideoFinished, 0, true);
		
		// Anade sonido
		SoundReference.Play(LanguageManager.SGetAudioLanguageString()+"_audio");
	}
	
	public void VideoFinished()
	{
		InputManager.Pop();
		mvCallback();
	}
}
