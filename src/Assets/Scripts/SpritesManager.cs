/*
 * Starts every Sprite found in the scene, in reverse order of the lookup, and keeps references to
 * the Character and BackgroundImage among them. The type checks are exact, so subclasses of either
 * type are not picked.
 */
using UnityEngine;
using System;

public class SpritesManager
{
	public Sprite[] mSprites;
    public Character mCharacter;
    public BackgroundImage mBackground;
    public Camera2D mCamera;

	public SpritesManager() 
	{
		mSprites = UnityEngine.Object.FindObjectsOfType( typeof( Sprite ) ) as Sprite[];
		for( int i = mSprites.Length-1; i >=0 ; --i )
		{
			mSprites[ i ].Startup();
			if( mSprites[ i ].GetType() == typeof( Character ) )
			{
				mCharacter = ( Character )mSprites[ i ];
			}
			else if( mSprites[ i ].GetType() == typeof( BackgroundImage ) )
			{
				mBackground = ( BackgroundImage )mSprites[ i ];
			}
		}
	}

	public void RenderUpdate() 
	{
	}
}
