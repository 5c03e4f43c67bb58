using System;
using System.Collections;
using UnityEngine;

// Token: 0x020003F8 RID: 1016
public class WagonVideo : MonoBehaviour
{
	// Token: 0x0400230B RID: 8971
	public string mVideoName = "vagon";

	// Token: 0x0400230C RID: 8972
	public float mTextStart = 2f;

	// Token: 0x0400230D RID: 8973
	public float mTextEnd = 14f;

	// Token: 0x0400230E RID: 8974
	private WagonVideo.LoadLevelCallback mvCallback;

	// Token: 0x0400230F RID: 8975
	private string[] mChunks;

	// Token: 0x04002310 RID: 8976
	private float[] mChunkTimes;

	// Token: 0x04002311 RID: 8977
	private int mChunkIndex;

	// Token: 0x04002312 RID: 8978
	public int mGroupAStart = 110046876;

	// Token: 0x04002313 RID: 8979
	public int mGroupAEnd = 110046893;

	// Token: 0x04002314 RID: 8980
	public int mPhraseToAvoidUntilChapter3 = 110046878;

	// Token: 0x04002315 RID: 8981
	public int mGroupBStart = 110046894;

	// Token: 0x04002316 RID: 8982
	public int mGroupBEnd = 110046915;

	// Token: 0x04002317 RID: 8983
	public tk2dTextMesh mText;

	// Token: 0x0200088B RID: 2187
	public delegate void LoadLevelCallback();

	// Token: 0x06003B79 RID: 15225 RVA: 0x001B94F7 File Offset: 0x001B78F7
	private void Awake()
	{
		base.enabled = false;
	}

	// Token: 0x06003B7A RID: 15226 RVA: 0x001B9500 File Offset: 0x001B7900
	private void Update()
	{
		if (InputManager.IsLeftButtonPressed(InputManager.LOCK_TOTAL))
		{
			base.StopAllCoroutines();
			base.StartCoroutine("Skip");
		}
	}

	// Token: 0x06003B7B RID: 15227 RVA: 0x001B9524 File Offset: 0x001B7924
	private IEnumerator Skip()
	{
		base.enabled = false;
		base.StartCoroutine("FadeText", new Vector2(0f, 0f));
		WagonVideo.LoadLevelCallback callback = this.mvCallback;
		this.mvCallback = null;
		SecondaryCamera.sInstance.FadeOut(0.5f, null);
		yield return new WaitForSeconds(0.5f);
		InputManager.Pop();
		callback();
		yield break;
	}

	// Token: 0x06003B7C RID: 15228 RVA: 0x001B953F File Offset: 0x001B793F
	public void RunWagonAnimation(WagonVideo.LoadLevelCallback callback)
	{
		base.enabled = true;
		this.mvCallback = callback;
		InputManager.Push(InputManager.LOCK_ACTION);
		base.StartCoroutine("DelayedText");
	}

	// Token: 0x06003B7D RID: 15229 RVA: 0x001B9560 File Offset: 0x001B7960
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
		yield return new WaitForSeconds(this.mTextEnd - this.mTextStart);
		this.HideText();
		yield break;
	}

	// Token: 0x06003B7E RID: 15230 RVA: 0x001B957B File Offset: 0x001B797B
	protected void HideText()
	{
		base.StopAllCoroutines();
		base.StartCoroutine("FadeText", new Vector2(0f, 0.5f));
	}

	// Token: 0x06003B7F RID: 15231 RVA: 0x001B95A4 File Offset: 0x001B79A4
	public void RatioCorrection(tk2dTextMesh textMesh, Vector2 dimensions)
	{
		float currentRatio = (float)Screen.width / (float)Screen.height;
		if (Mathf.Abs(currentRatio - 2.383838f) < 0.01f)
		{
			return;
		}
		float maxDimension = Camera2D.sInstance.mDesignOrtographicSize * 2.383838f;
		float maxRatioDimension = maxDimension * (1f / Camera2D.sInstance.camera.aspect);
		Vector3 vector = textMesh.transform.position + new Vector3(0f, (maxRatioDimension - Camera2D.sInstance.mDesignOrtographicSize) * 0.5f, 0f);
		textMesh.transform.position = vector;
		float displayedHeightRatio = SecondaryCamera.sInstance.camera.orthographicSize * SecondaryCamera.sInstance.camera.aspect;
		float localScaleValue = textMesh.transform.localScale.x * (displayedHeightRatio / maxDimension);
		textMesh.transform.localScale = new Vector3(localScaleValue, localScaleValue, 1f);
	}

	// Token: 0x06003B80 RID: 15232 RVA: 0x001B96B0 File Offset: 0x001B7AB0
	protected int GetRandomPhrase()
	{
		int groupPercentage = UnityEngine.Random.Range(0, 100);
		if (groupPercentage > 5 && (groupPercentage < 60 || groupPercentage > 75))
		{
			return this.GetValidPhrase(true);
		}
		return this.GetValidPhrase(false);
	}

	// Token: 0x06003B81 RID: 15233 RVA: 0x001B96E8 File Offset: 0x001B7AE8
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
		for (int i = 0; i < usedPhrases.Length; i++)
		{
			if (newId == usedPhrases[i])
			{
				newId = this.GetNext(groupA, i, newId, usedPhrases);
				break;
			}
		}
		if (groupA && this.mPhraseToAvoidUntilChapter3 == newId && GameData.GetMondayNumber() < 3)
		{
			newId = this.GetValidPhrase(groupA);
		}
		this.SaveUsedPhrases(groupA, newId, usedPhrases);
		return newId;
	}

	// Token: 0x06003B82 RID: 15234 RVA: 0x001B9784 File Offset: 0x001B7B84
	protected int GetNext(bool groupA, int index, int avoidValue, int[] phrases)
	{
		int minRange = (!groupA) ? this.mGroupBStart : this.mGroupAStart;
		int maxRange = (!groupA) ? this.mGroupBEnd : this.mGroupAEnd;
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

	// Token: 0x06003B83 RID: 15235 RVA: 0x001B97F0 File Offset: 0x001B7BF0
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

	// Token: 0x06003B84 RID: 15236 RVA: 0x001B9820 File Offset: 0x001B7C20
	protected int[] GetUsedPhrases(bool groupA)
	{
		string groupKey = this.GetGroupString(groupA);
		if (!SaveGameManager.ContainsKey(groupKey))
		{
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

	// Token: 0x06003B85 RID: 15237 RVA: 0x001B989C File Offset: 0x001B7C9C
	protected string GetGroupString(bool groupA)
	{
		return (!groupA) ? "GroupBPhrases" : "GroupAPhrases";
	}

	// Token: 0x06003B86 RID: 15238 RVA: 0x001B98B8 File Offset: 0x001B7CB8
	protected void SaveUsedPhrases(bool groupA, int newValue, int[] usedOnes)
	{
		string stringToSave = string.Empty;
		if (usedOnes.Length == 0)
		{
			stringToSave = newValue.ToString();
		}
		else
		{
			for (int i = ((usedOnes.Length - 2 <= 0) ? 0 : (usedOnes.Length - 2)); i < usedOnes.Length; i++)
			{
				stringToSave = stringToSave + usedOnes[i] + " ";
			}
			stringToSave += newValue;
		}
		SaveGameManager.SetString(this.GetGroupString(groupA), stringToSave);
	}

	// Token: 0x06003B87 RID: 15239 RVA: 0x001B9944 File Offset: 0x001B7D44
	private IEnumerator FadeChunks()
	{
		base.StartCoroutine("FadeText", new Vector2(1f, -1f));
		yield return new WaitForSeconds(this.mChunkTimes[0]);
		while (this.mChunkIndex < this.mChunks.Length)
		{
			base.StartCoroutine("FadeText", new Vector2(0f, 3f));
			yield return new WaitForSeconds(0.34482756f);
			this.mText.text = this.mChunks[this.mChunkIndex];
			this.mText.Commit();
			base.StartCoroutine("FadeText", new Vector2(1f, -1f));
			if (this.mChunkIndex >= this.mChunkTimes.Length)
			{
				break;
			}
			yield return new WaitForSeconds(this.mChunkTimes[this.mChunkIndex]);
			this.mChunkIndex++;
		}
		yield break;
	}

	// Token: 0x06003B88 RID: 15240 RVA: 0x001B9960 File Offset: 0x001B7D60
	private IEnumerator FadeText(Vector2 p)
	{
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
		yield break;
	}

	// Token: 0x06003B89 RID: 15241 RVA: 0x001B997B File Offset: 0x001B7D7B
	public void EndMethod()
	{
		if (this.mvCallback != null)
		{
			this.mvCallback();
			InputManager.Pop();
		}
	}
}
