/*
 * Represents one map destination that owns a set of MetroSticker hotspots and, when clicked,
 * either loads its level or shows a blocking phrase. Startup works out whether it is blocked and
 * visible from the inspector values, a saved block flag and a list of game-variable conditions,
 * then starts its stickers. Each frame the controller calls CustomUpdate, which lets the stickers
 * hit-test the mouse and call back MouseOver or MouseDown. A hover enlarges the destination and
 * switches every sticker to its hover sprite. A blocked click locks the controller's mouse and
 * pushes input until a phrase callback releases both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MetroDestination : MonoBehaviour 
{
	/// <summary>
	/// Save keys are this prefix followed by mID.
	/// </summary>
	public const string kPrefix = "MetroDest_Block_";
	public const string kVisPrefix = "MetroDest_Visible_";
	public int mID = -1;
	public string mDestinationLevel = string.Empty;
	public bool mIsBlocked;
	public bool mIsVisible = true;
	public int[] mBlockPhrases;
	public int mCustomBlockPhrase = -1;
	public Material mAlternativeMaterial;
	public VariableConfiguration[] mVariables;
	public int mMetroDestinationText = -1;
	public string mPreviousLevelNoAnimation = string.Empty;

	[System.Serializable]
	public class VariableConfiguration
	{
		public bool mNegated;
		public string mName = string.Empty;
		public int mPhraseId;
		public bool mAffectBlock;
		public bool mBlocks;
		public bool mAffectVisibility;
		public bool mVisibility;
	}

	private MetroSticker[] mvStickers;

	private int mvCurrentBlockPhrase;

	private bool mvIsMouseOverStickers;
	
	public static string[] kAndPattern = {" && "};
	public static string[] kOrPattern = {" || "};


	/// <summary>
	/// Saves the flag even when no destination with that mID is loaded, so it applies at the next
	/// Startup; only the first match is updated.
	/// </summary>
	public static void SetBlockValue( int index, bool block )
	{
		SaveGameManager.SetBool( kPrefix + index , block );
		MetroDestination[] destinations = FindObjectsOfType( typeof( MetroDestination ) ) as MetroDestination[];
		
		if ( destinations.Length == 0 )
		{
			return ;
		}

		for ( int index2 = 0 ; index2 < destinations.Length ; index2++ )
		{
			if ( destinations[ index2 ].mID == index )
			{
				destinations[ index2 ].SetBlock( block );
				return ;
			}
		}
	}

	public void Startup()
	{
		mvStickers = GetComponentsInChildren<MetroSticker>();

		// A saved value overrides the inspector's mIsBlocked; the variable conditions are applied
		// after it and can override it again.
		if ( SaveGameManager.ContainsKey( kPrefix + mID ) )
		{
			mIsBlocked = SaveGameManager.GetBool( kPrefix + mID );
		}

		// Visibility must be resolved before the stickers start, since MetroSticker.Startup reads
		// mIsVisible when nothing is saved for that sticker.
		CheckVariables( ref mIsBlocked , ref mIsVisible );

		for ( int index = 0 ; index < mvStickers.Length ; index++ )
		{
			mvStickers[ index ].Startup( this );
		}
	}

	protected void CheckVariables( ref bool block , ref bool visibility )
	{
		if ( mVariables == null )
		{
			return ;
		}

		// Entries are applied in order, so a later matching entry overrides an earlier one; an
		// entry with mAffectBlock set never changes visibility.
		for ( int index = 0 ; index < mVariables.Length ; index++ )
		{
			if ( CheckVariable( mVariables[ index ] ) == true )
			{
				if ( mVariables[ index ].mAffectBlock == true )
				{
					if ( mVariables[ index ].mBlocks == true )
					{
						mCustomBlockPhrase = mVariables[ index ].mPhraseId;
					}

					block = mVariables[ index ].mBlocks;
				}
				else
					if ( mVariables[ index ].mAffectVisibility == true )
					{
						visibility = mVariables[ index ].mVisibility;
					}
			}
		}
	}

	protected bool CheckVariable( VariableConfiguration variable )
	{
		bool booleanResult = false;

		// No precedence is applied: a name containing "&&" is split only on " && " with the
		// surrounding spaces, so "A && B || C" tests "A" and "B || C" as two separate names.
		// Example: "A && !B" is true when A is set and B is not.
		if ( variable.mName.Contains( "&&" ) == true )
		{
			string[] parts = variable.mName.Split( kAndPattern , System.StringSplitOptions.None );
			booleanResult = true;

			for ( int index = parts.Length - 1 ; index >= 0 ; index-- )
			{
				booleanResult &= CheckVariableName( parts[ index ] );
			}
		}
		else
			if ( variable.mName.Contains( "||" ) == true )
			{
				string[] parts = variable.mName.Split( kOrPattern , System.StringSplitOptions.None );
				booleanResult = false;
				
				for ( int index = parts.Length - 1 ; index >= 0 ; index-- )
				{
					booleanResult |= CheckVariableName( parts[ index ] );
				}
			}
			else
			{
				booleanResult = CheckVariableName( variable.mName );
			}

		// mNegated inverts the combined result, after any && or || step.
		if ( variable.mNegated == true )
		{
			booleanResult = !booleanResult;
		}

		return booleanResult;
	}

	protected bool CheckVariableName( string variableName )
	{
		// Any name containing "!" has its first character dropped and the result inverted, so "!A"
		// is true when A is not set.
		if ( variableName.Contains( "!" ) )
		{
			return !GameData.IsSetVariable( variableName.Substring(1) );
		}

		return GameData.IsSetVariable( variableName );
	}

	public bool CustomUpdate( Vector3 worldPosition )
	{
		// Scale and the hover flag are reset each frame; a sticker hit sets them again through
		// MouseOver.
		transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
		mvIsMouseOverStickers = false;

		for ( int index = 0 ; index < mvStickers.Length ; index++ )
		{
			mvStickers[ index ].CustomUpdate( worldPosition );
		}

		if ( mvIsMouseOverStickers == true )
		{
			// Hit-testing has just reset every sticker to its base sprite, so all of them now
			// switch to the hover sprite together.
			for ( int index = 0 ; index < mvStickers.Length ; index++ )
			{
				mvStickers[ index ].MouseOver( mAlternativeMaterial );
			}

			if ( mMetroDestinationText > -1 )
			{
				Cursor.SetText( HoverTextReader.GetHoverPhrase( mMetroDestinationText ) );
			}
			return true;
		}

		return false;
	}

	public void MouseOver()
	{
		transform.localScale = new Vector3( 1.1f , 1.1f , 1.0f );
		mvIsMouseOverStickers = true;
	}

	public void MouseDown()
	{
		if ( mIsBlocked == false )
		{
			SaveGameManager.SetString( "last_sticker" , name );

			// The wagon animation is skipped when the last level appears in
			// mPreviousLevelNoAnimation or in the destination name itself.
			if ( mPreviousLevelNoAnimation.Length > 0 &&
				mPreviousLevelNoAnimation.Contains( GameData.GetInstance().mLastLevel ) )
			{
				MetroController.sInstance.LoadLevel( mDestinationLevel , false );
			}
			else
			{
				MetroController.sInstance.LoadLevel( mDestinationLevel , !mDestinationLevel.Contains( GameData.GetInstance().mLastLevel ) );
			}
		}
		else
		{
			// With no block phrases a blocked click does nothing, even when mCustomBlockPhrase is
			// set.
			if ( mBlockPhrases == null ||
				mBlockPhrases.Length == 0 )
			{
				return ;
			}

			Debug.Log( "TODO: add audio support (with time)" );
			// The lock and the pushed input stay in place until the phrase callback runs.
			MetroController.SetMouseLock( true );
			InputManager.Push( 1 );

			if ( mCustomBlockPhrase > -1 )
			{
				DialogAction.ShowForegroundPhrase( mCustomBlockPhrase, PhraseCallback1, false );
			}
			else
			{
				DialogAction.ShowForegroundPhrase( mBlockPhrases[ mvCurrentBlockPhrase ] , PhraseCallback2, false );
			}
		}
	}

	public void PhraseCallback1()
	{
		MetroController.SetMouseLock( false );
		InputManager.Pop();
	}

	public void PhraseCallback2()
	{
		MetroController.SetMouseLock( false );
		// Cycles through the phrases: with three, successive clicks show 0, 1, 2, then 0 again.
		mvCurrentBlockPhrase = ( mvCurrentBlockPhrase + 1 ) % mBlockPhrases.Length;
		InputManager.Pop();
	}
	
	/// <summary>
	/// parameters.x is the text index passed to SetStatusSingle, and parameters.y is the delay in
	/// seconds before hiding that text and unlocking the mouse.
	/// </summary>
	private IEnumerator DelayedVoicoverHide( Vector2 parameters )
	{
		yield return new WaitForSeconds( parameters.y );
		TextUI.sInstance.SetStatusSingle( false , (int)parameters.x , true , true );
		MetroController.SetMouseLock( false );
	}

	public void SetBlock( bool block )
	{
		mIsBlocked = block;
	}
}
