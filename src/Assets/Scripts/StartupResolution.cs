/*
 * Applies the saved screen resolution and fullscreen flag at launch, storing the desktop
 * resolution in fullscreen when either setting is missing or unreadable, then loads the next scene
 * after a short delay. The resolution is kept as one "width height" string under
 * ResolutionChoser's key, and the flag under FullscreenCBAction's key. The configuration is
 * written only when a default was stored.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class StartupResolution : MonoBehaviour
{
	void Start()
	{
		GameConfiguration.GetInstance();
		
		bool applyingConfigurationFirstTime = false;
		try
		{
			if( false == GameConfiguration.Contains( ResolutionChoser.GetString() ) )
			{
				Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
				GameConfiguration.SetString( ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height );
				GameConfiguration.SetBool( FullscreenCBAction.GetString(), true );
				applyingConfigurationFirstTime = true;
			}
			else
			{
				String resolution 		= GameConfiguration.GetString( ResolutionChoser.GetString() );
				// A value that does not split into two integers, such as "1280x720", is replaced
				// with the current desktop resolution.
				String[] resolutionWH	= resolution.Split( new char[] { ' ' } );
				Int32 W					= 0;
				Int32 H					= 0;
				
				bool changeResolution 	= false;
				if( resolutionWH.Length == 2 &&
					Int32.TryParse( resolutionWH[0], out W ) &&  
					Int32.TryParse( resolutionWH[1], out H ) )
				{
					changeResolution = true;
				}
				else
				{
					GameConfiguration.SetString( ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height );
					applyingConfigurationFirstTime = true;
				}
				
				// A missing fullscreen key defaults to fullscreen, still using the parsed
				// resolution when there is one.
				if( false == GameConfiguration.Contains( FullscreenCBAction.GetString() ) )
				{
					if( changeResolution )
					{
						Screen.SetResolution( W, H, true );
					}
					else
					{
						Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
					}
					GameConfiguration.SetBool( FullscreenCBAction.GetString(), true );
					applyingConfigurationFirstTime = true;
				}
				else
				{
					bool fullscreen = GameConfiguration.GetBool( FullscreenCBAction.GetString() );
					if( changeResolution )
					{
						Screen.SetResolution( W, H, fullscreen );
					}
					else
					{
						Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, fullscreen );
					}
				}
			}
		}
		catch( System.IO.IOException e )
		{
			Debug.Log( "There was a problem with I/O: " + e.Message );
		}
		catch( Exception e )
		{
			Screen.SetResolution( Screen.currentResolution.width, Screen.currentResolution.height, true );
			GameConfiguration.SetString( ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height );
			GameConfiguration.SetBool( FullscreenCBAction.GetString(), true );
			applyingConfigurationFirstTime = true;
			
			Debug.Log( "There was a problem setting resolution: " + e.Message );
		}
		
		if( true == applyingConfigurationFirstTime )
		{
			GameConfiguration.WriteConfig();
		}
		
		StartCoroutine( "Wait" );
		
		InputManager.GetInstance();
	}
	
	
	IEnumerator  Wait()
	{
		// WaitForSeconds follows scaled time, so timeScale is reset to 1 first, because at 0 the
		// wait would never end. After the wait, the scene after this one in build order loads.
		Time.timeScale = 1.0f;	
		yield return new WaitForSeconds( 0.5f );
		Application.LoadLevel( Application.loadedLevel + 1 );
	}
	
}
