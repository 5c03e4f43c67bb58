/*
 * Runs a scripted moment. It locks actions and walks the player to mDestination, then a coroutine
 * plays a timed chain of phrases with a camera shake and a cinematic pan. Afterwards it restores
 * the camera, pops the lock and fires the stored callback. Each wait uses the y value that
 * ShowPhrase returns, taken as seconds.
 */
using UnityEngine;
using System.Collections;

public class CuartaPared : MonoBehaviour
{
	public	Vector3		mDestination = Vector3.zero;
	private MultiplexedAnimation.Callback mvCallback;
	
	void OnDrawGizmosSelected ()
	{
		// Draws the walk target in the editor as a wire sphere of radius 50 when the object is
		// selected.
		Gizmos.DrawWireSphere(mDestination, 50);
	}

	public void Run4aPared(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		InputManager.Push(InputManager.LOCK_ACTION);
		CharacterController2D.GetCharacter().ForceDestination(mDestination, false, true, DestinationCallback);
	}
	
	public void DestinationCallback(bool cancelled)
	{
		StartCoroutine("RunCoroutine");
	}
	
	private IEnumerator RunCoroutine()
	{
		CharacterController2D.GetCharacter().SwitchToTalk();
		CharacterController2D.GetCharacter().PupilsFollow(Camera2D.sInstance.name);
		yield return new WaitForSeconds(0.1f);
		
		AudioSource phraseSource = null;
		Vector2 phraseData = DialogAction.ShowPhrase(1171151, true, false, ref phraseSource, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseData.y);
		yield return new WaitForSeconds(0.5f);
		
		phraseData = DialogAction.ShowPhrase(1171152, true, false, ref phraseSource, null, false, true, true);
		Camera2D.sInstance.SwitchToCinematic();
		yield return new WaitForSeconds(phraseData.y);
		
		phraseData = DialogAction.ShowPhrase(1176927, true, false, ref phraseSource, null, false, true, true);
		yield return new WaitForSeconds(0.25f);
		
		CinematicCamera.sInstance.Shake(0.9f, 15, 2.5f);
		yield return new WaitForSeconds(0.9f);
		
		float	returnPhraseDuration = DialogAction.GetPhraseLength(1171153);
		Vector3	camPosition = Camera2D.GetPosition();
		// The pan covers the rest of the current phrase plus the next phrase's length. For a 3 s
		// phrase and a 2 s follow-up it lasts 2.1 + 2 = 4.1 s, since 0.9 s already passed during
		// the shake.
		CinematicCamera.sInstance.MoveWithEasing(camPosition+new Vector3(750,0,0), returnPhraseDuration + (phraseData.y - 0.9f), Vector2.zero, 0.1f, 1.5f, null);
		yield return new WaitForSeconds(phraseData.y - 0.9f);
		
		phraseData = DialogAction.ShowPhrase(1171153, true, false, ref phraseSource, null, false, true, true, false, 0.1f, true);
		yield return new WaitForSeconds(phraseData.y);
		yield return null;
		
		phraseData = DialogAction.ShowPhrase(1171154, true, false, ref phraseSource, null, false, true, true, false, 0.1f, true);
		// Runs alongside the last phrase: it eases back to the saved position over 4 s, then
		// switches to the normal camera.
		StartCoroutine("RestoreCamera", camPosition);
		yield return new WaitForSeconds(phraseData.y);
		yield return null;
		
		CharacterController2D.GetCharacter().SwitchToTalk();
		yield return new WaitForSeconds(0.2f);
		
		InputManager.Pop();
		mvCallback();
	}
	
	private IEnumerator RestoreCamera(Vector3 camPosition)
	{
		CinematicCamera.sInstance.MoveWithEasing(camPosition, 4.0f, Vector2.zero, 0.1f, 0.1f, null);
		yield return new WaitForSeconds(4.0f);
		Camera2D.sInstance.SwitchToCamera2D();
	}
}
