/*
 * Loops a conversation. RunMelLadron acknowledges its message at once, places mLadron, and starts
 * a coroutine. The coroutine shows phrases mConversationStart through mConversationEnd in order,
 * waits for each to end via Unlock, pauses a random time, and starts over. CancelPending stops the
 * loop, silences the current audio and mouth animation, and hides the last text before calling
 * back.
 */
using UnityEngine;
using System.Collections;

public class MelLadronLoop : MonoBehaviour
{
	public int mConversationStart = 1151084;
	public int mConversationEnd = 1151091;

	/// <summary>
	/// Seconds, with x the minimum and y the maximum, passed to Random.Range between conversation
	/// rounds.
	/// </summary>
	public Vector2 mRandomWaitRange = new Vector2(2.0f, 4.0f);
	public Transform mLadron;

	public Vector3 mLadronPosition = new Vector3(81.5f, -52.0f, 524.0f);

	// Private
	private int mvCurrentPhrase;
	private AudioSource mvAudioSource;
	private bool mvLock;

	// Control
	private int mvLastTextUI = -1;

	public void RunMelLadron(MessageInfo.MessageParameters parameters)
	{
		parameters.mCallback();
		mvCurrentPhrase = mConversationStart;
		StartCoroutine("MelLadronCoroutine");
		if (mLadron != null)
		{
			mLadron.position = mLadronPosition;
		}
	}

	public void CancelPending(MessageInfo.MessageParameters parameters)
	{
		StopAllCoroutines();

		// If no phrase has started yet there is nothing to stop, so it only calls back.
		if ( mvAudioSource == null )
		{
			parameters.mCallback();
			return;
		}

		mvAudioSource.Stop();
		if( mvAudioSource.GetComponentInChildren<MouthControl>() != null )
		{	
			mvAudioSource.GetComponentInChildren<MouthControl>().Cancel();
		}

		TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false, false);
		mvAudioSource = null;
		mvLastTextUI = -1;
		parameters.mCallback();
	}

	IEnumerator MelLadronCoroutine()
	{
		Vector2 phraseParams = Vector2.zero;

		while (true)
		{
			// The range is inclusive: 1151084 to 1151091 gives 8 phrases per round.
			while (mvCurrentPhrase <= mConversationEnd)
			{
				// The previous phrase's text and audio are cleared before the next one starts.
				if ( mvLastTextUI != -1 )
				{
					TextUI.sInstance.SetStatusSingle(false, mvLastTextUI, false, false);
					mvLastTextUI = -1;
				}

				if( mvAudioSource != null )
				{
					mvAudioSource.Stop();
				}

				// Skip says yes
				mvLock = true;
				phraseParams = DialogAction.ShowPhrase(mvCurrentPhrase,
													   true,
													   true,
													   ref mvAudioSource,
													   Unlock,
													   false,
													   false,
													   false,
													   true,
													   0.1f,
													   false);
				mvLastTextUI = (int)phraseParams.x;
				while (mvLock) yield return null;
				mvCurrentPhrase++;
			}
		
			yield return new WaitForSeconds(Random.Range(mRandomWaitRange.x, mRandomWaitRange.y));
			mvCurrentPhrase = mConversationStart;
		}
	}

	public void Unlock()
	{
		mvLock = false;
	}
}
