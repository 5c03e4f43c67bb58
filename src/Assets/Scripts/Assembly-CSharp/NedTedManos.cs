/*
 * Plays a two-character greeting cinematic in stages chained by coroutines and sprite callbacks.
 * SayExactlyDude speaks the first phrase, waits for its length and asks NedNPC to restore the
 * head, and that callback starts Ned's and Ted's clips together. An event frame on Ned's clip
 * starts SayYes, which speaks two phrases and sets mvFinishedYes once both should be done. When
 * Ned's clip completes, WaitForYes polls that flag before the reverse clips play. The caller's
 * callback runs when Ned's reverse clip finishes, after the Ned object is restored and the spin
 * lock is released.
 */
using UnityEngine;
using System.Collections;

public class NedTedManos : AnimationClass
{
	//----------------------------------------------
	// PUBLIC MEMBERS
	//----------------------------------------------
	public string mTedAnimationName = "TedSaludo";
	public string mNedAnimationName = "NedSaludo";
	public tk2dAnimatedSprite mTedArms = null;
	public tk2dAnimatedSprite mTedOriginalArms = null;
	public tk2dAnimatedSprite mNedSprite = null;
	public GameObject mNedGameObject = null;
	public float mTimeToCompleteFirstAnimation = 4.0f;
	public FacialExpression mTedFace;
	public CharacterCinematicControl.Callback mpCallback;

	public int mPhrase0;
	public int mPhrase1;
	public int mPhrase2;

	/// <summary>
	/// Filled in SayExactlyDude; its y component serves as the phrase duration in seconds, and
	/// SecondCoroutine reuses it.
	/// </summary>
	private Vector2 mvPhraseData = Vector2.zero;
	private bool mvFinishedYes = false;

	//----------------------------------------------
	// INITIALIZATION
	//----------------------------------------------
	public void CinematicAnimationClassStartup()
	{

	}

	//----------------------------------------------
	// EXECUTION
	//----------------------------------------------
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null) 
	{
		this.mpCallback = callback;
		this.StartCoroutine("SayExactlyDude");
	}

	private IEnumerator SayExactlyDude()
	{
		// Play speak
		AudioSource source = null;
		this.mvPhraseData = DialogAction.ShowPhrase(this.mPhrase0, true, true, ref source);
		yield return new WaitForSeconds (this.mvPhraseData.y);

		this.GetComponent<NedNPC>().RestoreHead(RestoreHeadCallback);
	}

	public void RestoreHeadCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.StartCoroutine ("SecondCoroutine");
	}

	private IEnumerator SecondCoroutine()
	{
		// Ned play
		this.mNedGameObject.SetActive (false);
		this.mNedSprite.gameObject.SetActive (true);
		this.mNedSprite.Play (this.mNedAnimationName);
		this.mNedSprite.animationEventDelegate = Events;
		this.mNedSprite.animationCompleteDelegate = Completed;

		// Ted play
		this.mTedOriginalArms.gameObject.SetActive (false);
		this.mTedArms.gameObject.SetActive (true);
		this.mTedArms.animationEventDelegate = this.EventsTed;
		this.mTedArms.Play (this.mTedAnimationName);

		// Waits the first phrase's duration less 0.3 s, so a 2.8 s phrase gives 2.5 s before the
		// spin lock is set.
		yield return new WaitForSeconds((mvPhraseData.y-0.3f));
		this.GetComponent<NedNPC>().SpinLock(true);
	}

	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		// Only event ints 0 and 1 are handled; any other value on Ned's clip is ignored.
		if (frame.eventInt == 0)
		{
			// Ted sees Ned
			this.mTedFace.SetExpression(FacialExpression.Expressions.CONTENTO);
			StartCoroutine("SayYes");
		}
		else if(frame.eventInt == 1)
		{
			this.mTedFace.SetExpression(FacialExpression.Expressions.NEUTRO);
			this.mTedFace.SetMouthSprite("BlancoBoca");
		}
	}

	public void EventsTed(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("choqueManosTed"))
		{
			SoundReference.Play("CHOQUE Y ARRASTRE DE MANOS");
		}
	}

	private IEnumerator SayYes()
	{
		AudioSource source = null;
		yield return new WaitForSeconds(0.3f);

		Vector2 phraseData = DialogAction.ShowPhrase(this.mPhrase1, true, true, ref source);
		Vector2 phraseData2 = DialogAction.ShowPhrase(this.mPhrase2, true, true, ref source);
		// Both phrases start together, so the wait is the longer of the two: 1.2 s and 2.0 s give
		// 2.0 s.
		yield return new WaitForSeconds(Mathf.Max(phraseData.y, phraseData2.y));

		this.mvFinishedYes = true;
	}

	public void Completed(tk2dAnimatedSprite sprite, int clipId) 
	{
		this.StartCoroutine("WaitForYes");
	}

	private IEnumerator WaitForYes()
	{
		// Polls once per frame, so the reverse clips start only after SayYes finishes, however
		// early Ned's clip completed.
		while (this.mvFinishedYes == false)
		{
			yield return null;
		}

		this.mNedSprite.animationCompleteDelegate = NedSitsCallback;
		// Each reverse clip is looked up by appending "Inv" to its base name.
		this.mNedSprite.Play(this.mNedAnimationName+"Inv");

		this.mTedArms.animationCompleteDelegate = TedRewindCallback;
		this.mTedArms.Play(this.mTedAnimationName+"Inv");
	}

	public void NedSitsCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mNedSprite.animationCompleteDelegate = null;
		this.mNedGameObject.SetActive(true);
		this.mNedSprite.gameObject.SetActive(false);

		this.GetComponent<NedNPC>().SpinLock(false);

		if (this.mpCallback != null)
		{
			this.mpCallback();
		}
	}

	public void TedRewindCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mTedArms.animationCompleteDelegate = null;
		this.mTedOriginalArms.gameObject.SetActive (true);
		this.mTedArms.gameObject.SetActive (false);
	}
}
