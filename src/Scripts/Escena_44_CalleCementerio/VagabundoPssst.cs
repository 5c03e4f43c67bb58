/*
 * Makes a character whisper a phrase at random intervals while the camera is on the configured
 * side of mMaxCameraPosition. Startup waits for GameData and quits for good if mVariable_2 is
 * already set. Execution then loops forever. SetLock pauses the whispering, as the phone cutscene
 * does while it runs.
 */
using System.Collections;
using UnityEngine;

public class VagabundoPssst : MonoBehaviour
{
	public bool mLeftLimit;
	public string mVariable = "conversacion_vagabundo_2_end";
	public Vector2 mInitRandomRange = new Vector2(2f, 4f);
	public Vector2 mRandomRange = new Vector2(5f, 8f);
	public int mPhraseId = 2102682;
	public float mMaxCameraPosition = 2000f;
	public string mVariable_2 = "170_DesbloqueoBarVagabundo";
	private bool mvLocked;

	private void Awake()
	{
		StartCoroutine("Startup");
	}

	private IEnumerator Startup()
	{
		// GameData may not exist yet on Awake, so the check waits frame by frame.
		while(GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		if(GameData.IsSetVariable(mVariable_2))
		{
			yield break;
		}
		StartCoroutine("Execution");
	}
	
	private IEnumerator Execution()
	{
		yield return new WaitForSeconds(Random.Range(mInitRandomRange.x,mInitRandomRange.y));
		AudioSource audioSource = null;
		Camera cam = GameObject.FindGameObjectWithTag("MainCamera").camera;
		while (true)
		{
			// With mLeftLimit set, the phrase plays only when the camera x is at or beyond
			// mMaxCameraPosition; without it, only at or below. When blocked or locked, the check
			// runs again every 2 seconds.
			if(mvLocked || (mLeftLimit && (cam.transform.position.x < mMaxCameraPosition)) ||
			   (!mLeftLimit && (cam.transform.position.x > mMaxCameraPosition)))
			{
				yield return new WaitForSeconds(2.0f);
				continue;
			}

			Vector2 dialogData = DialogAction.ShowPhrase(mPhraseId, true, false, ref audioSource, null, false, false, true,
			                                            false, 0.1f, true);
			// dialogData.y is used as the phrase's duration, followed by a random pause, e.g. 5 to
			// 8 seconds with the default mRandomRange.
			yield return new WaitForSeconds(dialogData.y);
			yield return new WaitForSeconds(Random.Range(mRandomRange.x,mRandomRange.y));
		}
	}

	public void SetLock(bool status)
	{
		mvLocked = status;
	}

	/// <summary>
	/// Editor aid: draws a line at the threshold, then yellow and red lines half a view width to
	/// its right and left, marking the camera's edges when it is centred on the threshold.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		if(Camera.main == null)
		{
			return;
		}
		Vector3 p1 = new Vector3(mMaxCameraPosition, 1000,  0f);
		Vector3 p2 = new Vector3(mMaxCameraPosition, -1000,  0f);
		Gizmos.DrawLine(p1, p2);
		
		Gizmos.color = Color.yellow;
		p1.x += Camera.main.orthographicSize * Camera.main.aspect;
		p2.x = p1.x;
		Gizmos.DrawLine(p1, p2);
		
		Gizmos.color = Color.red;
		p1.x -= 2 * Camera.main.orthographicSize * Camera.main.aspect;
		p2.x = p1.x;
		Gizmos.DrawLine(p1, p2);
	}
}
