/*
 * Writes a fixed set of configuration values on wake, then steps through press screens on mouse
 * clicks. With mThird set, a click opens "MenuTest". Otherwise the first click swaps mFirst for
 * mSecond and the next loads the following build-index scene. CustomUpdate fades this renderer's
 * material in, holds it for mVisibleTime, fades it out and loads the next scene. Escape or a click
 * skips straight there.
 */
using UnityEngine;
using System.Collections;

public class PressMessage : MonoBehaviour {

	//structure
	public GameObject mFirst;
	public GameObject mSecond;
	public GameObject mThird = null;

	//config
	public  float mFadeTime    = 1;
	public  float mVisibleTime = 15;

	void Awake()
	{
		GameConfiguration config = GameConfiguration.GetInstance();
		GameConfiguration.SetString("textLanguage", "es");
		GameConfiguration.SetString("audioLanguage", "es");
		GameConfiguration.SetBool("CasualCursorActive", true);
		GameConfiguration.SetInt("ControlMode", (int)ControlsRadioButton.ButtonMode.Modern);
		GameConfiguration.SetInt("AIDEnabled", 1);
		GameConfiguration.SetInt("ScrollInventory", 1);
		// Every wake of this object reapplies these six settings, replacing any values set before.
		GameConfiguration.WriteConfig();
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			if (mThird != null)
			{
				Application.LoadLevel("MenuTest");
			}
			else if (mFirst.activeSelf) 
			{
				//show second
				mFirst.SetActive(false);
				mSecond.SetActive(true);
			} else 
			{
				Application.LoadLevel(Application.loadedLevel + 1);
			}
		}
	}

	//This is too complicated... should use animation instead
	IEnumerator CustomUpdate()
	{
		float startTime = Time.time;
		// Speed is the reciprocal of the fade time: mFadeTime 2 gives 0.5 alpha per second, so
		// each fade lasts two seconds.
		float speed = 1f/mFadeTime;

		Color tmpColor = renderer.material.color;
		tmpColor.a = 0.0f;
		renderer.sharedMaterial.color = tmpColor;

		while (tmpColor.a<1.0f)
		{
			yield return null;
		
			tmpColor.a = (Time.time-startTime)*speed;
			renderer.sharedMaterial.color = tmpColor;

			if ((Input.GetKeyDown(KeyCode.Escape)) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel+1);
				yield break;
			}
		}

		tmpColor.a = 1.0f;
		renderer.sharedMaterial.color = tmpColor;

		startTime = Time.time;

		while ((Time.time-startTime)<mVisibleTime)
		{
			yield return null;

			if ((Input.GetKeyDown(KeyCode.Escape)) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel+1);
				yield break;
			}
		}

		startTime = Time.time;
		while (tmpColor.a>0.0f)
		{
			yield return null;
			
			tmpColor.a = 1.0f-((Time.time-startTime)*speed);
			renderer.sharedMaterial.color = tmpColor;

			if ((Input.GetKeyDown(KeyCode.Escape)) || Input.GetMouseButtonDown(0))
			{
				Application.LoadLevel(Application.loadedLevel+1);
				yield break;
			}
		}

		tmpColor.a = 0.0f;
		renderer.sharedMaterial.color = tmpColor;

		Application.LoadLevel(Application.loadedLevel+1);
	}

}
