/*
 * Provides the base for menu buttons. It keeps click callbacks that Execute runs in order, and it
 * can show an optional localized label selected by mTextID, where -1 means no label. LinkButton
 * overrides Execute to open mURL instead of running callbacks.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class LinkButton : MenuButton
{
	public string mURL = string.Empty;
	
	public override void Execute()
	{
		Application.OpenURL(mURL);
	}
}

public class MenuButton : MonoBehaviour
{
	public delegate void ClickCallback();
	public string mAffectedPosition;
	public ClickCallback[] mCallbacks;
	public int mTextID = -1;

	/// <summary>
	/// The array is rebuilt one element longer on each call, and adding the same callback twice
	/// makes it run twice.
	/// </summary>
	public virtual void AddCallback(ClickCallback callback)
	{
		System.Collections.Generic.List<ClickCallback> nl = mCallbacks != null
			? new System.Collections.Generic.List<ClickCallback>(mCallbacks)
			: new System.Collections.Generic.List<ClickCallback>();
		nl.Add(callback);
		mCallbacks = nl.ToArray();
	}

	public virtual void Startup()
	{
		if (mTextID == -1)
			return;

		UpdateLabel();
	}

	public virtual void Execute()
	{
		if (mCallbacks == null)
			return;

		for (int i = 0; i < mCallbacks.Length; i++)
			mCallbacks[i]();
	}

	public virtual void HoverStart()
	{
	}

	public virtual void HoverEnd()
	{
	}

	public virtual void UpdateLabel()
	{
		if (mTextID == -1)
			return;

		// Looks on this object first, then its children, and gives up silently if neither has a
		// text mesh.
		tk2dTextMesh mTextMesh = GetComponent<tk2dTextMesh>();
		if (mTextMesh == null)
			mTextMesh = GetComponentInChildren<tk2dTextMesh>();
		if (mTextMesh == null)
			return;

		mTextMesh.text = MenuInternationalization.GetPhrase(mTextID);
		mTextMesh.Commit();
	}
}
