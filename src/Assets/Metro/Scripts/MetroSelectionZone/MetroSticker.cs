/*
 * A clickable sprite on the metro map whose hit area is the mVertices polygon. It forwards hovers
 * and clicks to its MetroDestination and, while hovered, swaps to a sprite whose name has an "H"
 * suffix. Its visibility comes from a saved flag or from the destination's default.
 */
using UnityEngine;

public class MetroSticker : MonoBehaviour 
{
	public const string kPrefix = "Sticker_Vis_";
	public int mID = -1;
	public Vector3[] mVertices;
	public bool mIsVisible;

	private MetroDestination mDestination;
	private Material mvBaseMaterial;
	private tk2dAnimatedSprite mSprite;
	private string mSpriteName = string.Empty;

	/// <summary>
	/// Saves the flag even when no sticker with that mID is loaded; only the first match is
	/// updated.
	/// </summary>
	public static void SetVisibility( int index, bool visibility )
	{
		SaveGameManager.SetBool( kPrefix + index , visibility );
		MetroSticker[] stickers = FindObjectsOfType( typeof( MetroSticker ) ) as MetroSticker[];
		
		if ( stickers.Length == 0 )
		{
			return ;
		}
		
		for ( int index2 = 0 ; index2 < stickers.Length ; index2++ )
		{
			if ( stickers[ index2 ].mID == index )
			{
				stickers[ index2 ].SetVisibility( visibility );
				return ;
			}
		}
	}
	
	public void Startup( MetroDestination destination )
	{
		mvBaseMaterial = renderer.material;
		mDestination = destination;
		// A saved value under kPrefix plus mID takes precedence over the destination's mIsVisible,
		// and the renderer follows the result.
		mIsVisible = renderer.enabled = SaveGameManager.ContainsKey( kPrefix + mID ) ? SaveGameManager.GetBool( kPrefix + mID ) : destination.mIsVisible;
		mSprite = GetComponent<tk2dAnimatedSprite>();
		// The sprite showing at Startup becomes the base name for the hover variant.
		mSpriteName = mSprite.CurrentSprite.name;
	}

	public void CustomUpdate( Vector3 worldPosition )
	{
		// Hidden stickers neither hit-test nor reset their sprite.
		if ( mIsVisible == false )
		{
			return ;
		}

		// Resets to the base sprite every frame; the destination reapplies the hover sprite
		// afterwards if any sticker was hit.
		mSprite.SetSprite( mSpriteName );

		if ( PolygonHelper.PointInsidePolygon( worldPosition , mVertices ) )
		{
			mDestination.MouseOver();

			if ( InputManager.IsLeftButtonPressed( 5 ) )
			{
				mDestination.MouseDown();
			}
		}
	}

	public void MouseOver( Material alternativeMaterial )
	{
		mSprite.SetSprite( mSpriteName + "H" );
	}

	private void OnDrawGizmosSelected()
	{
		if ( mVertices == null ||
		    mVertices.Length == 0 )
		{
			return ;
		}
		
		for ( int index = 0; index < mVertices.Length - 1 ; index++ )
		{
			Debug.DrawLine( mVertices[ index ] , mVertices[ index + 1 ] );
		}
		
		Debug.DrawLine( mVertices[ mVertices.Length -1 ] , mVertices[ 0 ] );
	}

	public void SetVisibility( bool visibility )
	{
		mIsVisible = visibility;
		renderer.enabled = mIsVisible;
	}
}
