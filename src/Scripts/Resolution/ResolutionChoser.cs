/*
 * Offers screen resolutions whose aspect ratio matches the current one and lets the player apply
 * and confirm a choice. LoadResolutions builds the list and its "WxH" labels. Startup selects the
 * current window size. Move records the chosen entry and reveals the apply button. ApplyResolution
 * switches the screen and opens a confirmation dialog, whose callback either reverts to
 * mLastResolution or keeps the new size and stores it in GameConfiguration.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class ResolutionChoser : LeftRightButton
{
	private Resolution mChosenResolution;
	private Resolution mLastResolution;
	public RegularButton mApplyResolution;
	public ConfirmationWindow mConfirmationDialog;

	private List<Resolution> mvAvailableResolutions = new List<Resolution>();

	/// <summary>
	/// Key under which the accepted resolution is stored as "width height".
	/// </summary>
	public static string GetString()
	{
		return "Resolution";
	}

	public void LoadResolutions()
	{
        Resolution[] allResolutions = Screen.resolutions;
		mLastResolution = Screen.currentResolution;

		// A resolution is kept only when it falls in the same ratio band as the current one. For
		// example, 1920x1080 gives about 1.778 (band 1.7–1.8), so 1280x720 is kept while 1280x800
		// (1.6) is not. Ratios outside every band, such as 1.25, yield an empty list.
		float snv = (float)mLastResolution.width / mLastResolution.height;
		float tnv;
		// Walking backwards leaves the list in the reverse of Screen.resolutions order.
		for (int i = allResolutions.Length - 1; i >= 0; i--)
		{
			tnv = (float)allResolutions[i].width / allResolutions[i].height;
			if (tnv == snv && snv == 1.775)
			{
				mvAvailableResolutions.Add(allResolutions[i]);
				Debug.LogError("Valid resolution " + mvAvailableResolutions.Count + ": " + allResolutions[i]);
			}
			else if (snv >= 1.7 && snv < 1.8 && tnv >= 1.7 && tnv < 1.8)
			{
				mvAvailableResolutions.Add(allResolutions[i]);
				Debug.LogError("Valid resolution " + mvAvailableResolutions.Count + ": " + allResolutions[i]);
			}
			else if (snv >= 1.6 && snv < 1.7 && tnv >= 1.6 && tnv < 1.7)
			{
				mvAvailableResolutions.Add(allResolutions[i]);
				Debug.LogError("Valid resolution " + mvAvailableResolutions.Count + ": " + allResolutions[i]);
			}
			else if (snv >= 1.5 && snv < 1.6 && tnv >= 1.5 && tnv < 1.6)
			{
				mvAvailableResolutions.Add(allResolutions[i]);
				Debug.LogError("Valid resolution " + mvAvailableResolutions.Count + ": " + allResolutions[i]);
			}
			else if (snv >= 1.3 && snv < 1.4 && tnv >= 1.3 && tnv < 1.4)
			{
				mvAvailableResolutions.Add(allResolutions[i]);
				Debug.LogError("Valid resolution " + mvAvailableResolutions.Count + ": " + allResolutions[i]);
			}
		}
		// Option labels share indices with mvAvailableResolutions, which Move depends on.
		mOptionsList = new string[mvAvailableResolutions.Count];
		for (int i = 0; i < mvAvailableResolutions.Count; i++)
		{
			mOptionsList[i] = mvAvailableResolutions[i].width + "x" + mvAvailableResolutions[i].height;
		}
	}

	public override void Startup()
	{
		base.Startup();

		LoadResolutions();
		mButtonMode = ButtonMode.Controller;
		
		mApplyResolution.SetVisible(false);
		// The current window size is matched against the option labels by its "WxH" text.
		SetValue(Screen.width + "x" + Screen.height);
	}

	public override void Move(bool left)
	{
		int previousIndex = mvCurrentIndex;
		base.Move(left);
		// The choice is recorded only when the index really changed and lies inside the list, so
		// mChosenResolution keeps its default until the first such move.
		if (previousIndex != mvCurrentIndex && mvCurrentIndex < mvAvailableResolutions.Count && mvCurrentIndex >= 0)
		{
			mChosenResolution = mvAvailableResolutions[mvCurrentIndex];
			mApplyResolution.SetVisible(true);
		}
	}

	public void ApplyResolution()
	{
		Debug.LogError("Chosen resolution: " + mChosenResolution + " | Last resolution: " + mLastResolution);
		// Applying a size equal to the last accepted one does nothing.
		if (mChosenResolution.width != mLastResolution.width || mChosenResolution.height != mLastResolution.height)
		{
			Debug.LogError("Changing resolution");
			Screen.SetResolution(mChosenResolution.width, mChosenResolution.height, Screen.fullScreen);

			mConfirmationDialog.SetActive(MenuInternationalization.GetPhrase(1027), ConfirmationCallback);
		}
	}

	public void ConfirmationCallback(bool result)
	{
		// Declining restores the previous size on screen and in the selector, and hides the apply
		// button again.
		if (!result)
		{
			Screen.SetResolution(mLastResolution.width, mLastResolution.height, Screen.fullScreen);
			SetValue(mLastResolution.width + "x" + mLastResolution.height);
			mApplyResolution.SetVisible(false);
		}
		else
		{
			// Other camera dependent UI positioning
			if (Inventory.GetInstance() != null)
				Inventory.GetInstance().SetRects();
			// The accepted size becomes the baseline for later comparisons and reverts.
			mLastResolution = mChosenResolution;
			GameConfiguration.SetString(GetString(), mChosenResolution.width + " " + mChosenResolution.height);
		}
	}
}
