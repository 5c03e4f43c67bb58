/*
 * Makes a character repeat a phrase on a timer once mBootVariable is set, or hold the "Oreja" pose
 * if the player already has object mObjectID. Once mEndVariable is set, nothing starts on later
 * loads. GoToWonderMatic walks the player to a fixed spot while another phrase plays. It completes
 * only after both the walk and the phrase with its pose change have finished, and PhraseCallback
 * sets mEndVariable along the way.
 */
using System.Collections;
using UnityEngine;

public class WonderMaticTalk : MonoBehaviour
{
	
	public BodyExpression mBodyExpression;
	public float mRandomMin = 1.0f;
	public float mRandomMax = 5.0f;
	public int mPhraseCode = 110881;
	public float bootDelay = 2.0f;
	public string mBootVariable = "89_marconi_desbloqueado_0";
	public string mEndVariable = "wonder_matic_trigger_executed";
	public int mObjectID = 104;
	private bool mvLock;
	private MultiplexedAnimation.Callback mvCallback;
	private bool mvRandalReachedDestination;
	private bool mvPhraseEnded;

	private void Awake()
	{
		StartCoroutine("StartupCoroutine");
	}
	
	private IEnumerator StartupCoroutine()
	{
		while(GameData.sInstance == null)
		{
			yield return null;
		}
		yield return null;
		// A set end variable means the scene already finished, so no pose or talk loop starts.
		if(GameData.IsSetVariable(mEndVariable))
		{
			yield break;
		}
		if(GameData.IsSetVariable(mBootVariable))
		{
			if(Inventory.sInstance.GotObject(mObjectID))
			{
				if(!GameData.IsSetVariable(mEndVariable))
				{
					StartCoroutine("SetPose");
				}
			}
			else
			{
				StartCoroutine("RunCoroutine", bootDelay);
			}
		}
	}

	private IEnumerator SetPose()
	{
		yield return null;
		while(GameData.GetInstance() == null)
		{
			yield return null;
		}
		mBodyExpression.LockAutoPose(true);
		mBodyExpression.PlayCustomPose("Oreja", Unlock);
	}

	/// <summary>
	/// Starts two branches at once, the walk and the phrase; each sets its own flag and calls
	/// FinishedBranch.
	/// </summary>
	public void GoToWonderMatic(MessageInfo.MessageParameters parameters)
	{
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(1089.06f, -39.0f, 0), false, false, ReachedDestination);
		mvCallback = parameters.mCallback;
		AudioSource audioSource = null;
		DialogAction.ShowPhrase(1106652, true, false, ref audioSource, PhraseCallback, false, true, true, false, 0.1f, true);
	}

	public void ReachedDestination(bool cancelled)
	{
		mvRandalReachedDestination = true;
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		FinishedBranch();
	}

	public void PhraseCallback()
	{

		mBodyExpression.PlayCustomPose("Base", FinishedEliminarPose);
		GameData.SetVariable(mEndVariable);
	}

	public void FinishedEliminarPose()
	{
		SoundReference.Play("ColgarTelefono");
		mvPhraseEnded = true;
		FinishedBranch();
	}

	/// <summary>
	/// Only the call that finds both flags set passes the guard; the callback is then cleared so it
	/// is not invoked again.
	/// </summary>
	public void FinishedBranch()
	{
		if(!mvRandalReachedDestination || !mvPhraseEnded)
		{
			return;
		}
		mvCallback();
		mvCallback = null;
	}

	public void StartTalk(float delay=0.0f)
	{
		StartCoroutine("RunCoroutine", delay);
	}

	public void Unlock()
	{
		mvLock = false;
	}

	/// <summary>
	/// mvLock is set before the pose so the wait below holds until the pose's Unlock callback
	/// arrives.
	/// </summary>
	IEnumerator RunCoroutine(float startDelay)
	{
		yield return null;
		mvLock = true;
		mBodyExpression.PlayCustomPose("Oreja", Unlock);
		mBodyExpression.LockAutoPose(true);
		while(mvLock)
		{
			yield return null;
		}
		if(startDelay != 0.0f)
		{
			yield return new WaitForSeconds(startDelay);
		}	
		while(true)
		{
			// Waits until the camera x reaches 440.9012, checking every 2 seconds.
			while(Camera2D.sInstance.transform.position.x < 440.9012f)
			{
				yield return new WaitForSeconds(2.0f);
			}
			AudioSource audioSource = null;
			Vector2 parameters = DialogAction.ShowPhrase(mPhraseCode, true, false, ref audioSource, null, false, false, false, true, 0.1f, true);
			// Waits for the phrase duration in parameters.y, then hides the text whose id is
			// parameters.x.
			yield return new WaitForSeconds(parameters.y);
			TextUI.sInstance.SetStatusSingle(false, (int)parameters.x, true, true);
			// Random pause between mRandomMin and mRandomMax seconds, 1 to 5 by default.
			yield return new WaitForSeconds(Random.Range(mRandomMin, mRandomMax));
		}
	}
}
