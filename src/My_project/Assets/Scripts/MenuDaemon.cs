/*
 * Persists across scene loads and, while the menu is not showing, polls every frame for the menu
 * button to open it. Opening waits for the end of the frame and copies the screen into a reused
 * texture. It instantiates the "Menu" resource if no MenuController is registered and waits until
 * one registers. It then hands that controller the screenshot, fades in and calls
 * MenuController.ShowMenuAt. MenuExit reverses this: it fades the secondary camera in, destroys
 * the screenshots and the menu root, and after 0.5 s unloads unused assets and pops the input
 * state.
 */
using UnityEngine;
using System.Collections;

public class MenuDaemon : MonoBehaviour
{
	// The menu's camera positions that ShowMenuAt opens on (MenuController.mCameraPositions)
	public enum Menu { LEVEL = 2 }

	protected bool mpLock = false;
	protected Texture2D mpLastScreenshot;

	/// <summary>
	///  SINGLETON 
	/// </summary>
	protected static MenuDaemon sInstance = null;
	
	public static MenuDaemon GetInstance()
	{
		return sInstance;
	}
	
	public static void SetLock(bool status)
	{
		if(sInstance == null)
			return;
		
		sInstance.mpLock = status;
	}
	
	
	public static void ShowMenuAt(int index)
	{
		if(sInstance == null)
			return;
		
		sInstance.StartCoroutine("LoadMenuCoroutine", index);
	}

	private IEnumerator LoadMenuCoroutine(int index)
	{
		yield return new WaitForEndOfFrame();

		// The texture is recreated only when it is missing or the screen size has changed.
		if (mpLastScreenshot == null || mpLastScreenshot.width != Screen.width || mpLastScreenshot.height != Screen.height) 
		{
			mpLastScreenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		}

		// Reading after WaitForEndOfFrame copies the finished game frame before the menu is
		// spawned.
		mpLastScreenshot.ReadPixels(new Rect(0,0, Screen.width, Screen.height), 0, 0);
		mpLastScreenshot.Apply();
		
		yield return null;
		
		if (MenuController.GetInstance() == null) 
		{
			Instantiate(Resources.Load("Menu"));
		}
		
		while(MenuController.GetInstance() == null) 
		{
			yield return null;
		}
		
		MenuController.SetScreenshoot(mpLastScreenshot);
		MenuController.GetInstance().Fade (true, 0.5f);
		MenuController.ShowMenuAt(index);
	}

	public static bool IsValidLevel()
	{
		return 	Application.loadedLevelName != "nota" && 
			   !Application.loadedLevelName.Contains ("cartelMetro") && 
			   Application.loadedLevelName != "cajaDeTrastos" && 
			   Application.loadedLevelName != "entregaDinero" &&
			   Application.loadedLevelName != "casaEmpenyosAngelDemonio";
	}

	public static void MenuExit()
	{
		if(sInstance == null)
			return;
		
		sInstance.StartCoroutine("MenuExitCoroutine");
	}
	
	private IEnumerator MenuExitCoroutine()
	{
		SecondaryCamera.sInstance.FadeIn (0.5f);
		
		MenuController.GetInstance().DestroyScreenshots();
		
		Destroy (MenuController.GetInstance().transform.root.gameObject);
		
		
		yield return new WaitForSeconds(0.5f);
		Resources.UnloadUnusedAssets();

		InputManager.Pop();
	}

	/// <summary>
	///END SINGLETON
	/// </summary>
	void Awake()
	{
		if(GetInstance() != null && GetInstance().transform.root != this)
			return;
		
		sInstance = this;
		
		GameConfiguration.GetInstance();
        // Kept alive across level loads so that ReEnableCheck keeps polling in every scene.
        DontDestroyOnLoad(gameObject);
		
        StartCoroutine("ReEnableCheck");
	}

    /// <summary>
    ///  Cheks to reenable the menu
    /// </summary>
    private IEnumerator ReEnableCheck()
    {
        bool inputLocked = false;

        while (true)
        {
            // While the menu camera is on, the menu handles its own input and this poll only
            // waits.
            if (MenuController.IsActive())
            {
                yield return null;
                continue;
            }

            inputLocked = InputManager.IsLocked(int.MaxValue);

            if (InputManager.IsMenuButtonPressed() && !mpLock && !inputLocked
               && !GameManager.sInstance.IsPaused() && IsValidLevel())
            {
                // A press that arrives while the flag from MenuController.EscapeContinueFromMenu
                // is up is consumed: the flag is cleared and polling pauses for 0.5 s instead of
                // reopening the menu.
                if (MenuController.IsEscapeProcess())
                {
                    MenuController.SetEscapeProcess(false);
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }

                ShowMenuAt(0);
            }

            yield return null;
        }
    }
}
