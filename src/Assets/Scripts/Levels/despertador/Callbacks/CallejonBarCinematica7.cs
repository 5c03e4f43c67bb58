/*
 * Handlers for one cinematic sequence: each takes the sequence's MessageParameters, starts a Matt
 * or Randal animation or video, and calls back when it ends. InitCallejon hides every Matt sprite
 * except the vomit puppet and disables the player. It then opens dialog 126500, whose end advances
 * the Monday counter and reloads "despertador". mvCallback is shared by MattIncorporarse,
 * MattArranca and the wallet chain. mvCallback2 is set by MattVuelve or Explosion and fired by the
 * "soltarFrase2" frame event or by the end of the "DevolverB" video.
 */
using UnityEngine;
using System.Collections;

public class CallejonBarCinematica7 : MonoBehaviour
{
	
	public tk2dAnimatedSprite mMattBrocha;
	public tk2dAnimatedSprite mMattGiro;
	public CharacterCinematicInterface mMattTalkPuppet;
	public CharacterCinematicInterface mMattVomitPuppet;
	
	public NPC mRandalSpeakRootBack;
	
	public tk2dAnimatedSprite mMattCarteraBrocha;
	
	public int m2DaysPhraseID = 70410881;
	public float mFadeLength = 0.6f;

	public tk2dTextMesh mText;
	public float mTextDuration = 4f;
	public float mTextStartTime = 1.1f;
	public float mTextFadeSpeed = 2f; 
	public float mAfterTextTime = 0.8f;	
	public tk2dAnimatedSprite mMattVuelve;
	public tk2dAnimatedSprite mRandalFinal;
	MultiplexedAnimation.Callback mvCallback;
	MultiplexedAnimation.Callback mvCallback2;

	public void InitCallejon(MessageInfo.MessageParameters parameters)
	{
		// The callback runs before the coroutine, so the sequence moves on without waiting for
		// this setup.
		parameters.mCallback();		
		StartCoroutine("InitCallejonCoroutine");
	}
	
	
	IEnumerator InitCallejonCoroutine()
	{		
		yield return null;
		
		mMattBrocha.gameObject.SetActive(false);
		mMattGiro.gameObject.SetActive(false);
		mMattTalkPuppet.gameObject.SetActive(false);
		mMattVomitPuppet.gameObject.SetActive(true);
		
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		yield return new WaitForSeconds(0.8f);
		
		// The dialog and inventory lock need GameData, so this polls each frame until it exists.
		while (GameData.GetInstance() == null)
			yield return null;
		
		Inventory.SetCustomLock("Callejon");
		DialogManager.ShowDialog(126500, true, FinalCallback);
		
	}

	public void FinalCallback(int selected)
	{		
		GameData.IncreaseMondayNumber();
		GameData.ChangeLevel("despertador", false); 		
	}



	public void MattIncorporarse(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		mMattVomitPuppet.gameObject.SetActive(false);
		mMattGiro.gameObject.SetActive(true);
		mMattGiro.renderer.enabled = true;
		// MattIncorporarseEnd swaps the turn sprite for the talking puppet and then releases
		// mvCallback.
		mMattGiro.animationCompleteDelegate = MattIncorporarseEnd;				
		mMattGiro.Play();		
	}

	public void MattIncorporarseEnd(tk2dAnimatedSprite sprite, int id)
	{
		mMattGiro.renderer.enabled = false;		
		mMattGiro.gameObject.SetActive(false);
		mMattTalkPuppet.gameObject.SetActive(true);
		mMattTalkPuppet.mBodyParts.SetRenderStatus(true);
		mvCallback();
	}


	public void MattArranca(MessageInfo.MessageParameters parameters)
	{		
		mvCallback = parameters.mCallback;
		mMattBrocha.Play();
		StartCoroutine("MattMovement");
	}


	IEnumerator MattMovement()
	{
		mMattTalkPuppet.mBodyParts.SetRenderStatus(false);
		mMattBrocha.gameObject.SetActive(true);
		mMattBrocha.renderer.enabled = true;
		float time = mMattBrocha.GetComponent<MoveObject>().Move(null);
		mMattBrocha.GetComponent<tk2dAnimatedSprite>().Play();
		mMattCarteraBrocha.Play();
		SoundReference.Play("pasosMatt");
		// The wallet falls at 76% of the walk's duration. Example: a 5 second move drops it after
		// 3.8 seconds.
		yield return new WaitForSeconds(time * 0.76f);
		mMattCarteraBrocha.animationCompleteDelegate = CarteraCaeCallback;		
		mMattCarteraBrocha.Play("CarteraCae");
		// Unparenting leaves the wallet where it fell instead of moving on with Matt.
		mMattCarteraBrocha.transform.parent = null;
	}


	public void CarteraCaeCallback(tk2dAnimatedSprite sprite, int id)
	{
		VideoPlayer.PlayVideo("DevolverA", CarteraCaidaVideoFin);
	}


	/// <summary>
	/// Runs when the "DevolverA" video ends. It swaps to the return and final Randal sprites and
	/// pushes Randal's speaking root 1500 units along z.
	/// </summary>
	public void CarteraCaidaVideoFin()
	{
		mMattBrocha.renderer.enabled = false;
		mMattVuelve.renderer.enabled = true;
		mRandalFinal.renderer.enabled = true;
		mMattCarteraBrocha.renderer.enabled = false;
		mRandalSpeakRootBack.transform.position += new Vector3(0f, 0f, 1500f);
		mMattVuelve.animationEventDelegate = MattPaseilloEvents;
		mMattVuelve.Play("MattPaseillo");	
		// The sequence resumes as the return walk starts, not when it ends; later steps are driven
		// by the walk's frame events.
		mvCallback();
	}

	public void MattPaseilloEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int i)
	{
		if(frame.eventInfo == "pasosInicio")		
		{
			SoundReference.Play("pasosMatt");
		}
		
		if(frame.eventInfo == "RandalGiro")
		{			
			mRandalFinal.Play("RandalGiro");
		}
		
		if(frame.eventInfo == "soltarFrase2")
		{
			SoundReference.Stop("pasosMatt");
			// mvCallback2 must already be set by MattVuelve or Explosion before this frame is
			// reached.
			mvCallback2();
		}
		
		if(frame.eventInfo == "RandalGestoCartera")
		{
			mRandalFinal.Play("RandalGestoCartera");
		}		
	}



	/// <summary>
	/// Shows phrase textID over a faded screen. After mTextStartTime it fades the text in, holds it
	/// for mTextDuration, fades it out, waits mAfterTextTime and fades the screen back.
	/// </summary>
	IEnumerator TextFadeCoroutine(int textID)
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);
		
		if (ph == null)
			Debug.Log("Phrase not found");
		
		mText.text = ph.mText;
		
		Material m = mText.renderer.material;
		Color c = Color.white;
		c.a = 0f;
		m.color = c;
		
		mText.Commit();
		
		mText.renderer.enabled = true;
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength);
		
		yield return new WaitForSeconds(mTextStartTime);
				
		while (c.a < 1f)
		{
			// Alpha rises mTextFadeSpeed per second. At 2, each fade lasts about 0.5 seconds, and
			// the value is then clamped to exactly 1 or 0.
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 1f;
		m.color = c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		while (c.a > 0f)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 0f;
		m.color = c;
		
		mText.renderer.enabled = false;

		yield return new WaitForSeconds(mAfterTextTime);
		
		SecondaryCamera.sInstance.FadeIn(mFadeLength);
		
		// Waits mFadeLength minus 0.5; with 0.6 that is 0.1 seconds.
		yield return new WaitForSeconds(mFadeLength - 0.5f);
	}



	public void MattVuelve(MessageInfo.MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
	}


	public void Explosion(MessageInfo.MessageParameters parameters)
	{
		// The screen fades out quickly before "DevolverB" plays, and the stored callback fires
		// when the video ends.
		SecondaryCamera.sInstance.FadeOut(0.1f);
		mvCallback2 = parameters.mCallback;
		VideoPlayer.PlayVideo("DevolverB", ExplosionCallback);
	}



	public void ExplosionCallback()
	{
		mvCallback2();
	}






}
