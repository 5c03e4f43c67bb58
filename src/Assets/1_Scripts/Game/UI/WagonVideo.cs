/*
 * Plays a video with a random caption over it, then hands control back through a callback.
 * RunWagonAnimation locks input, enables Update so that a left click can skip, and starts
 * DelayedText. DelayedText plays the video, disables the main camera and, after mTextStart, shows
 * a phrase from group A or B, split into timed chunks when it must be cut. Either Skip or the
 * video's EndMethod ends the sequence. Skip clears mvCallback before its delay, so a later
 * EndMethod neither calls it again nor pops input a second time.
 */
using System;
using System.Collections;
using UnityEngine;

public class WagonVideo : MonoBehaviour
{
	public string mVideoName = "vagon";

	public float mTextStart = 2f;

	public float mTextEnd = 14f;

	private WagonVideo.LoadLevelCallback mvCallback;

	private string[] mChunks;

	private float[] mChunkTimes;

	private int mChunkIndex;

	/// <summary>
	/// Random.Range picks ids from Start up to End minus one, while GetNext can also return End
	/// itself.
	/// </summary>
	public int mGroupAStart = 110046876;

	public int mGroupAEnd = 110046893;

	/// <summary>
	/// A group-A id that GetValidPhrase rejects and re-picks while GameData.GetMondayNumber() is
	/// below 3.
	/// </summary>
	public int mPhraseToAvoidUntilChapter3 = 110046878;

	public int mGroupBStart = 110046894;

	public int mGroupBEnd = 110046915;

	public tk2dTextMesh mText;

	public delegate void LoadLevelCallback();

	private void Awake()
	{
		// Starts disabled so Update polls for the skip click only between RunWagonAnimation and
		// Skip.
		base.enabled = false;
	}

	private void Update()
	{
		if (InputManager.IsLeftButtonPressed(InputManager.LOCK_TOTAL))
		{
			// Stopping all coroutines also halts DelayedText and any chunk or fade in progress,
			// leaving Skip's fade-out as the only one running.
			base.StopAllCoroutines();
			base.StartCoroutine("Skip");
		}
	}

	private IEnumerator Skip()
	{
		base.enabled = false;
		// Here p.y is 0 and the component was just disabled, so FadeText fades at 2 per second,
		// emptying full alpha in 0.5 s to match the camera fade.
		base.StartCoroutine("FadeText", new Vector2(0f, 0f));
		WagonVideo.LoadLevelCallback callback = this.mvCallback;
		this.mvCallback = null;
		SecondaryCamera.sInstance.FadeOut(0.5f, null);
		yield return new WaitForSeconds(0.5f);
		InputManager.Pop();
		callback();
	}

	public void RunWagonAnimation(WagonVideo.LoadLevelCallback callback)
	{
		base.enabled = true;
		this.mvCallback = callback;
		InputManager.Push(InputManager.LOCK_ACTION);
		base.StartCoroutine("DelayedText");
	}

	private IEnumerator DelayedText()
	{
		SecondaryCamera.sInstance.FadeOut(0.2f, null);
		yield return new WaitForSeconds(0.25f);
		SecondaryCamera.sInstance.FadeIn(0.05f, null);
		VideoPlayer.PlayVideo(this.mVideoName, new VideoPlayer.VideoCallback(this.EndMethod), 1f, true);
		float videoDuration = VideoPlayer.GetVideoLength(this.mVideoName, 8f);
		GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
		mainCam.camera.enabled = false;
		yield return new WaitForSeconds(this.mTextStart);
		string phraseId = XMLTextReader.GetPhrase(this.GetRandomPhrase()).mText;
		if (DialogAction.MustBeCut(phraseId))
		{
			DialogAction.CutPhrases(phraseId, videoDuration, ref this.mChunks, ref this.mChunkTimes);
			this.RatioCorrection(this.mText, this.mText.GetMeshDimensionsForString(this.mChunks[0]));
			this.mText.text = this.mChunks[0];
			this.mChunkIndex = 1;
			this.mText.Commit();
			base.StartCoroutine("FadeChunks");
		}
		else
		{
			this.RatioCorrection(this.mText, this.mText.GetMeshDimensionsForString(phraseId));
			this.mText.text = phraseId;
			this.mText.Commit();
			base.StartCoroutine("FadeText", new Vector2(1f, -1f));
		}
		// With the defaults the caption stays up for 14 - 2 = 12 s. HideText then stops all
		// coroutines, including FadeChunks, so any remaining chunks are dropped.
		yield return new WaitForSeconds(this.mTextEnd - this.mTextStart);
		this.HideText();
	}

	protected void HideText()
	{
		base.StopAllCoroutines();
		base.StartCoroutine("FadeText", new Vector2(0f, 0.5f));
	}

	public void RatioCorrection(tk2dTextMesh textMesh, Vector2 dimensions)
	{
		float currentRatio = (float)Screen.width / (float)Screen.height;
		// Screens within 0.01 of the 2.383838 ratio keep the text as laid out; all others move it
		// up and rescale it.
		if (Mathf.Abs(currentRatio - 2.383838f) < 0.01f)
		{
			return;
		}
		// Example: with a design size of 100 and an aspect of 16/9, maxDimension is 238.38,
		// maxRatioDimension is 134.09, and the text rises by (134.09 - 100) / 2 ≈ 17.05.
		float maxDimension = Camera2D.sInstance.mDesignOrtographicSize * 2.383838f;
		float maxRatioDimension = maxDimension * (1f / Camera2D.sInstance.camera.aspect);
		textMesh.transform.position += new Vector3(0f, (maxRatioDimension - Camera2D.sInstance.mDesignOrtographicSize) * 0.5f, 0f);
		float displayedHeightRatio = SecondaryCamera.sInstance.camera.orthographicSize * SecondaryCamera.sInstance.camera.aspect;
		float localScaleValue = textMesh.transform.localScale.x * (displayedHeightRatio / maxDimension);
		textMesh.transform.localScale = new Vector3(localScaleValue, localScaleValue, 1f);
	}

	protected int GetRandomPhrase()
	{
		int groupPercentage = UnityEngine.Random.Range(0, 100);
		// Range(0, 100) yields 0 to 99. Group A gets 6–59 and 76–99, which is 78 of the 100
		// values; group B gets the other 22.
		if (groupPercentage > 5 && (groupPercentage < 60 || groupPercentage > 75))
		{
			return this.GetValidPhrase(true);
		}
		return this.GetValidPhrase(false);
	}

	protected int GetValidPhrase(bool groupA)
	{
		int[] usedPhrases = this.GetUsedPhrases(groupA);
		int newId = 0;
		if (groupA)
		{
			newId = UnityEngine.Random.Range(this.mGroupAStart, this.mGroupAEnd);
		}
		else
		{
			newId = UnityEngine.Random.Range(this.mGroupBStart, this.mGroupBEnd);
		}
		// When the pick is in the saved recent list, GetNext searches upward for an unused id and
		// wraps to the group start.
		for (int i = 0; i < usedPhrases.Length; i++)
		{
			if (newId == usedPhrases[i])
			{
				newId = this.GetNext(groupA, i, newId, usedPhrases);
				break;
			}
		}
		// The recursive call reloads the same saved list; both calls save the final id, so the
		// stored string comes out the same.
		if (groupA && this.mPhraseToAvoidUntilChapter3 == newId && GameData.GetMondayNumber() < 3)
		{
			newId = this.GetValidPhrase(groupA);
		}
		this.SaveUsedPhrases(groupA, newId, usedPhrases);
		return newId;
	}

	protected int GetNext(bool groupA, int index, int avoidValue, int[] phrases)
	{
		int minRange = (!groupA) ? this.mGroupBStart : this.mGroupAStart;
		int maxRange = (!groupA) ? this.mGroupBEnd : this.mGroupAEnd;
		// The upward search includes maxRange. If every candidate is in phrases, avoidValue comes
		// back unchanged.
		for (int i = avoidValue + 1; i <= maxRange; i++)
		{
			if (!this.PhrasesContains(i, phrases))
			{
				return i;
			}
		}
		for (int i = minRange; i < avoidValue; i++)
		{
			if (!this.PhrasesContains(i, phrases))
			{
				return i;
			}
		}
		return avoidValue;
	}

	protected bool PhrasesContains(int idValue, int[] phrases)
	{
		for (int i = 0; i < phrases.Length; i++)
		{
			if (phrases[i] == idValue)
			{
				return true;
			}
		}
		return false;
	}

	protected int[] GetUsedPhrases(bool groupA)
	{
		string groupKey = this.GetGroupString(groupA);
		if (!SaveGameManager.ContainsKey(groupKey))
		{
			// A missing key means no history, so the first pick in a group is never redirected.
			return new int[0];
		}
		string usedString = SaveGameManager.GetString(groupKey);
		string[] stringIds = usedString.Split(new char[]
		{
			' '
		});
		int[] uintIds = new int[stringIds.Length];
		for (int i = 0; i < uintIds.Length; i++)
		{
			uintIds[i] = int.Parse(stringIds[i]);
		}
		return uintIds;
	}

	protected string GetGroupString(bool groupA)
	{
		return (!groupA) ? "GroupBPhrases" : "GroupAPhrases";
	}

	protected void SaveUsedPhrases(bool groupA, int newValue, int[] usedOnes)
	{
		string stringToSave = string.Empty;
		if (usedOnes.Length == 0)
		{
			stringToSave = newValue.ToString();
		}
		else
		{
			// Only the last two stored ids are kept, plus the new one. For example, "5 6 7" with a
			// new 8 becomes "6 7 8", so each group remembers three phrases.
			for (int i = ((usedOnes.Length - 2 <= 0) ? 0 : (usedOnes.Length - 2)); i < usedOnes.Length; i++)
			{
				stringToSave = stringToSave + usedOnes[i] + " ";
			}
			stringToSave += newValue;
		}
		SaveGameManager.SetString(this.GetGroupString(groupA), stringToSave);
	}

	private IEnumerator FadeChunks()
	{
		base.StartCoroutine("FadeText", new Vector2(1f, -1f));
		yield return new WaitForSeconds(this.mChunkTimes[0]);
		while (this.mChunkIndex < this.mChunks.Length)
		{
			base.StartCoroutine("FadeText", new Vector2(0f, 3f));
			// Fading out at 3 per second takes about 0.33 s from full alpha, just under this wait,
			// before the next chunk is swapped in.
			yield return new WaitForSeconds(0.34482756f);
			this.mText.text = this.mChunks[this.mChunkIndex];
			this.mText.Commit();
			base.StartCoroutine("FadeText", new Vector2(1f, -1f));
			// Stops when this chunk has no time entry; the last chunk stays on screen until
			// HideText.
			if (this.mChunkIndex >= this.mChunkTimes.Length)
			{
				break;
			}
			yield return new WaitForSeconds(this.mChunkTimes[this.mChunkIndex]);
			this.mChunkIndex++;
		}
	}

	private IEnumerator FadeText(Vector2 p)
	{
		// A p.x of 1 selects a fade-in at 0.5 alpha per second, starting from the current alpha.
		// Anything else fades out, at p.y when that is positive.
		bool fadeIn = p.x == 1.0;
		Color color = this.mText.renderer.material.color;
		if (fadeIn)
		{
			while (color.a < 1f)
			{
				color.a += Time.deltaTime * 0.5f;
				if (color.a > 1f)
				{
					color.a = 1f;
				}
				this.mText.renderer.material.color = color;
				yield return null;
			}
		}
		else
		{
			float speed = base.enabled ? 0.5f : 2f;
			if (p.y > 0f)
			{
				speed = p.y;
			}
			while (color.a > 0f)
			{
				color.a -= Time.deltaTime * speed;
				if (color.a < 0f)
				{
					color.a = 0f;
				}
				this.mText.renderer.material.color = color;
				yield return null;
			}
		}
	}

	public void EndMethod()
	{
		// After a skip mvCallback is already null, so this does nothing.
		if (this.mvCallback != null)
		{
			this.mvCallback();
			InputManager.Pop();
		}
	}
}
