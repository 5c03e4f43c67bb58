/*
 * Plays a movie through the static VideoPlayer after mDelay, unless mLock is set. It picks a
 * narration clip for the audio language and mMovieIt for Italian text. With mGamescomAudioSource
 * assigned, mClip plays on that source and the player gets no clip; otherwise the player plays
 * mClip. mLanguageAudioSource plays alongside in both cases. If a level change or message target
 * is set, ChangeLevel becomes the completion callback.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tocar video sempre que se carrega o level onde este script vança.
/// Permite escolher isto :
/// 	- Posso querer mandar uma mensagem para parar o som do menu e tocar o trailer ?
/// 	- Posso querer mudar level no fim do trailer ? (sim, por exemplo para ecra html)	
/// 
/// </summary>
public class PlayVideoOnAwake : MonoBehaviour {

	[System.Serializable]
	public class LanguageAudioAlternative
	{
		public string mLanguage; //short name for language (en)
		public AudioClip mAudio; //alternative for mLanguageAudioSource.clip
	}


	//Inputs
	public MovieTexture mMovie;
	public MovieTexture mMovieIt;
	public AudioClip	mClip;

	//audio
	public AudioSource mGamescomAudioSource;
	public AudioSource mLanguageAudioSource;
	public LanguageAudioAlternative[] mAlternatives = null;
	public bool mLock = false;

	//configuration
	public float mDelay = 1.0f;
	public bool mHideCursor = true;

	//Behaviours after video
	public bool mOnFinishChangeLevel = false;
	public Transform mSendMessageOnFinish = null;
	public string mMessage = "Finished";
	public float mEndDelay = 0;

	//NEW
	public float mVolumeCompensation = 1.0f;
	public bool mStartFromVisibleCursor = true;
	public bool mAffectCursor = true;


	void Awake()
	{
		if (mLock){
			return;
		}

		if (!mAffectCursor){
			// Cursor handling happens here only when mAffectCursor is false; the false last
			// argument then stops VideoPlayer from hiding it.
			Screen.showCursor = !mHideCursor;
		}

		StartCoroutine("DelayedStart");

	}

	IEnumerator DelayedStart()
	{
		yield return new WaitForSeconds(mDelay);
		ClipLanguageSetup();

		if (!mAffectCursor)
		{
			Screen.showCursor = mStartFromVisibleCursor;
		}
		string lang = GameConfiguration.GetString("textLanguage");

		if (lang == "it"){
			mMovie = mMovieIt;
		}


		//hack for IE
		if (mGamescomAudioSource != null){
	
			// Volume is the FX volume times mVolumeCompensation; FX 0.8 with compensation 1.25
			// gives 1.0.
			mGamescomAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mGamescomAudioSource.clip = mClip;
			mGamescomAudioSource.Play();
			
			mLanguageAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mLanguageAudioSource.Play();

			if ((mOnFinishChangeLevel) || (mSendMessageOnFinish != null))
			{
				if (!mAffectCursor)
				{
					VideoPlayer.PlayVideo(mMovie, null, ChangeLevel, 0, false);
				}else
				{
					VideoPlayer.PlayVideo(mMovie, null, ChangeLevel, 0);
				}
			}else
			{
				if (!mAffectCursor)
				{
					VideoPlayer.PlayVideo(mMovie, null, null, 0, false);
				}else
				{
					VideoPlayer.PlayVideo(mMovie, null, null, 0);
				}
			}

		} else {
		
			if ((mOnFinishChangeLevel) || (mSendMessageOnFinish != null))
			{
				if (!mAffectCursor)
				{
					VideoPlayer.PlayVideo(mMovie, mClip, ChangeLevel, 0, false);
				}else
				{
					VideoPlayer.PlayVideo(mMovie, mClip, ChangeLevel, 0);
				}
			}else
			{
				if (!mAffectCursor)
				{
					VideoPlayer.PlayVideo(mMovie, mClip, null, 0, false);
				}else
				{
					VideoPlayer.PlayVideo(mMovie, mClip, null, 0);
				}
			}
			
			//force volume
			mLanguageAudioSource.volume = mVolumeCompensation * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mLanguageAudioSource.Play();

		}

		yield return null;

	}

	protected void ClipLanguageSetup()
	{
		// With no alternatives, the clip already on mLanguageAudioSource is kept.
		if ((mAlternatives == null) || (mAlternatives.Length < 1))
		{
			return;
		}

		//initialize as english
		for (int i = 0; i < mAlternatives.Length; ++i)
		{
			// This loop has no break, so the last "en" entry becomes the fallback; the language
			// loop below stops at the first match.
			if (mAlternatives[i].mLanguage == "en")
			{
				mLanguageAudioSource.clip = mAlternatives[i].mAudio;
			}		
		}

		string language = GameConfiguration.GetString("audioLanguage");
		for (int i = 0; i < mAlternatives.Length; ++i)
		{
			if (language == mAlternatives[i].mLanguage)
			{
				mLanguageAudioSource.clip = mAlternatives[i].mAudio;
				break;
			}		
		}		
	}

	public void ChangeLevel()
	{
		if (mEndDelay > 0)
		{
			// DelayedEnd repeats the same choice after waiting mEndDelay seconds.
			StartCoroutine("DelayedEnd");
			return;
		}


		if (mOnFinishChangeLevel)
		{
			Application.LoadLevel(Application.loadedLevel+1);
		}else
		{
			// On the callback path from DelayedStart, this branch runs only when
			// mSendMessageOnFinish was set.
			mSendMessageOnFinish.SendMessage(mMessage);
		}	
	}

	IEnumerator DelayedEnd()
	{
		yield return new WaitForSeconds(mEndDelay);

		if (mOnFinishChangeLevel)
		{
			Application.LoadLevel(Application.loadedLevel+1);
		}else
		{
			mSendMessageOnFinish.SendMessage(mMessage);
		}
	}
}
