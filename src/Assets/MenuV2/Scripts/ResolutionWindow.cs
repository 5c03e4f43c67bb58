/*
 * Builds a resolution picker from the display modes whose aspect ratio falls in the same band as
 * the current mode, with one button per mode. Awake fills the list, wires each button to send
 * "ChooseResolution" back to this object, and hides the window. ShowUp moves the window into view
 * and highlights the current size. A button click only records the choice. AcceptResolution
 * applies it with Screen.SetResolution and opens a confirmation dialog, and ConfirmationCallback
 * either reverts to the size captured in ShowUp or stores the new one in the game configuration.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResolutionWindow : MonoBehaviour 
{
	/// <summary>
	/// Button slots are matched to the filtered list by index; Awake deactivates any slot past the
	/// end of the list.
	/// </summary>
	public RegularButton[] mBaseButton;
	public float mButtonHeight = 10.0f;
	public ResolutionWindow parentWindow;
	public Vector3 mPosition = Vector3.zero;
	public string mPositionName = string.Empty;
	public ConfirmationWindow mConfirmationDialog;

	private Vector3 mvPreviousPosition;
	private string mvPreviousPositionName = string.Empty;
	private List<tk2dTextMesh> mvTextList = new List<tk2dTextMesh>();
	private List<Resolution> mvAvailableResolutions = new List<Resolution>();
	
	/// <summary>
	/// Starts as Screen.currentResolution and is overwritten by ChooseResolution; AcceptResolution
	/// compares it with mLastResolution.
	/// </summary>
	private Resolution mChosenResolution;
	/// <summary>
	/// Window size captured in ShowUp, used both to skip an unchanged resolution and to revert when
	/// the dialog is declined.
	/// </summary>
	private Vector2 mLastResolution;

	private float mvAspectRatio;

	/// <summary>
	/// Applies the same aspect-ratio filter as Awake but touches no buttons, and it appends to
	/// mvAvailableResolutions without clearing it, so each call adds the matches again.
	/// </summary>
	public void GetResolutions()
	{
		Resolution[] resolutions = Screen.resolutions;
		mChosenResolution = Screen.currentResolution;
		mvAspectRatio = (float)mChosenResolution.width / (float)mChosenResolution.height;
	
		float ratio = 0.0f;

		// Walks Screen.resolutions from the last entry to the first, so the filtered list is in
		// reverse array order.
		for ( int index = resolutions.Length - 1 ; index >= 0 ; index-- )
		{
			ratio = (float)resolutions[ index ].width / (float)resolutions[ index ].height;

			// Apart from the exact-match case, a mode is kept when it and the current mode fall in
			// the same band: 1.7–1.8, 1.6–1.7, 1.5–1.6 or 1.3–1.4. Example: a current 1920x1080
			// gives about 1.778, so 1280x720 (1.778) is kept and 1280x800 (1.6) is not; a current
			// ratio outside every band, such as 1280x1024 (1.25), keeps nothing.
			if ( ratio == mvAspectRatio && mvAspectRatio == 1.775 )
			{
				mvAvailableResolutions.Add( resolutions[ index ] );
			}
			else
				if ( mvAspectRatio >= 1.7 && mvAspectRatio < 1.8 &&
				     ratio >= 1.7 && ratio < 1.8 )
				{
					mvAvailableResolutions.Add( resolutions[ index ] );
				}
				else
					if ( mvAspectRatio >= 1.6 && mvAspectRatio < 1.7 &&
					    ratio >= 1.6 && ratio < 1.7 )
					{
						mvAvailableResolutions.Add( resolutions[ index ] );
					}
					else
						if ( mvAspectRatio >= 1.5 && mvAspectRatio < 1.6 &&
						    ratio >= 1.5 && ratio < 1.6 )
						{
							mvAvailableResolutions.Add( resolutions[ index ] );
						}
						else
							if ( mvAspectRatio >= 1.3 && mvAspectRatio < 1.4 &&
							    ratio >= 1.3 && ratio < 1.4 )
							{
								mvAvailableResolutions.Add( resolutions[ index ] );
							}
		}
	}


	void Awake () 
	{
		Resolution[] resolutions = Screen.resolutions;
		mChosenResolution = Screen.currentResolution;
		mvAspectRatio = (float)mChosenResolution.width / (float)mChosenResolution.height;
		float ratio = 0.0f;
		
		for ( int index = resolutions.Length - 1 ; index >= 0 ; index-- )
		{
			ratio = (float)resolutions[ index ].width / (float)resolutions[ index ].height;

			if ( ratio == mvAspectRatio && mvAspectRatio == 1.775 )
			{
				mvAvailableResolutions.Add( resolutions[ index ] );
			}
				else
					if ( mvAspectRatio >= 1.7 && mvAspectRatio < 1.8 &&
				    ratio >= 1.7 && ratio < 1.8 )
					{
						mvAvailableResolutions.Add( resolutions[ index ] );
					}
					else
					if ( mvAspectRatio >= 1.6 && mvAspectRatio < 1.7 &&
				    ratio >= 1.6 && ratio < 1.7 )
					{
						mvAvailableResolutions.Add( resolutions[ index ] );
					}
					else
					if ( mvAspectRatio >= 1.5 && mvAspectRatio < 1.6 &&
				    ratio >= 1.5 && ratio < 1.6 )
					{
						mvAvailableResolutions.Add( resolutions[ index ] );
					}
					else
							if ( mvAspectRatio >= 1.3 && mvAspectRatio < 1.4 &&
							    ratio >= 1.3 && ratio < 1.4 )
							{
								mvAvailableResolutions.Add( resolutions[ index ] );
							}
		}

		// Stored so the Hide call at the end of Awake puts the window back at the same position
		// rather than an unset one.
		mvPreviousPosition = transform.position;

		for ( int index = 0 ; index < mBaseButton.Length ; index++ )
		{
			if ( index < mvAvailableResolutions.Count )
			{
				mBaseButton[ index ].mTargetTransform = transform;
				mBaseButton[ index ].mMessageString = "ChooseResolution";
				// Encoded as "width height" with a single space; ChooseResolution splits on that
				// space, so both sides must use the same format.
				mBaseButton[ index ].mMessageData = mvAvailableResolutions[ index ].width + " " + mvAvailableResolutions[ index ].height;
				mBaseButton[ index ].mAffectedPosition = mPositionName;
				tk2dTextMesh textMesh = mBaseButton[ index ].GetComponent<tk2dTextMesh>();
				// The label uses "WxH", the same form ShowUp builds from Screen.width and
				// Screen.height to find the button to highlight.
				textMesh.text = mvAvailableResolutions[ index ].width + "x" +mvAvailableResolutions[ index ].height;
				textMesh.Commit();
				mvTextList.Add( textMesh );
			}
			else
			{
				mBaseButton[ index ].gameObject.SetActive( false );
			}
		}

		// Renderers start disabled; the window only appears after ShowUp.
		Hide();
	}

	public void ShowUp()
	{
		mLastResolution.x = Screen.width;
		mLastResolution.y = Screen.height;

		mvPreviousPosition = transform.position;
		transform.position = mPosition;

		// The previous menu position name is kept so CancelResolution and AcceptResolution can
		// return to it.
		mvPreviousPositionName = MenuController.GetPosition();
		MenuController.SetInstancePosition( mPositionName );

		Renderer[] renderers = GetComponentsInChildren<Renderer>();

		for ( int index = 0 ; index < renderers.Length ; index++ )
		{
			renderers[ index ].enabled = true;
		}

		string resolution = Screen.width + "x" + Screen.height;

		// Only a label whose text exactly equals the current window size turns blue; if the
		// current size was filtered out, every label stays white.
		for ( int index = 0 ; index < mvTextList.Count ; index++ )
		{
			if ( resolution == mvTextList[ index ].text )
			{
				mvTextList[ index ].color = Color.blue;
			}
			else
				{
					mvTextList[ index ].color = Color.white;
				}

			mvTextList[ index ].Commit();
		}
	}

	public void Hide()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		for ( int index = 0 ; index < renderers.Length ; index++ )
		{
			renderers[ index ].enabled = false;
		}

		// Puts the window back where ShowUp found it.
		transform.position = mvPreviousPosition;
	}

	public void ChooseResolution( RegularButton.MessageData data )
	{
		string[] resolutionParameters = data.mData.Split( ' ' );
		// int.Parse throws if the message data is not two integers separated by a space.
		mChosenResolution.width = int.Parse( resolutionParameters[ 0 ] );
		mChosenResolution.height = int.Parse( resolutionParameters[ 1 ] );

		// The resolution is already recorded when the sender has no text mesh; only the highlight
		// is skipped.
		tk2dTextMesh textMesh = data.mT.GetComponent<tk2dTextMesh>();

		if ( textMesh == null )
		{
			return ;
		}

		for ( int index = 0 ; index < mvTextList.Count ; index++ )
		{
			mvTextList[ index ].color = Color.white;
			mvTextList[ index ].Commit();
		}

		textMesh.color = Color.blue;
		textMesh.Commit();
	}

	public void CancelResolution()
	{
		MenuController.SetInstancePosition( mvPreviousPositionName );
		Hide();
	}
	
	public void AcceptResolution()
	{
		MenuController.SetInstancePosition( mvPreviousPositionName );

		// An unchanged choice skips both SetResolution and the dialog, so ConfirmationCallback
		// does not run and nothing is written to the configuration.
		if ( mChosenResolution.width != (int)mLastResolution.x ||
		    mChosenResolution.height != (int)mLastResolution.y )
		{
			// The new size takes effect before the dialog opens; if the player declines,
			// ConfirmationCallback undoes it.
			Screen.SetResolution( mChosenResolution.width , mChosenResolution.height , Screen.fullScreen );
			mConfirmationDialog.SetActive( MenuInternationalization.GetPhrase( 1027 ) , ConfirmationCallback );
		}
		Hide();
	}

	public void ConfirmationCallback( bool result )
	{
		if ( result == false )
		{
			// Reverts to the size captured in ShowUp, keeping the current fullscreen state.
			Screen.SetResolution( (int)mLastResolution.x , (int)mLastResolution.y , Screen.fullScreen );
		}
		else
		{
			if ( Inventory.GetInstance() != null )
			{
				Inventory.GetInstance().SetRects();
			}

			// Saved as "width height", the same space-separated form that ChooseResolution parses.
			GameConfiguration.SetString( ResolutionChoser.GetString() , mChosenResolution.width + " " + mChosenResolution.height );
		}
	}
}
