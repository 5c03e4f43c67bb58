using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class CameraTests
	{
		readonly ITestOutputHelper mOut;
		public CameraTests(ITestOutputHelper o) { mOut = o; }

		[Fact]
		public void Scratch2()
		{
			List<string> lines = ActionTests.StartLevel("cameras", "", level => {
				GameObject.Find("Main Camera").GetComponent<Camera2D>().mBounds = new Vector2(-2000f, 2000f);
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new CameraAction(true) { mNextActions = new IAction[] {
				new CameraAction(new Vector3(300f, 50f, 0f), 1f, 0.25f, 0.25f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
				new CameraAction(300f, 0.5f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
				new CameraAction(false, 0.5f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
				new CameraAction(true, 0.5f) { mWaitForActionEnd = true } } } } } } } } } } });
			Transform cam = Camera2D.sInstance.transform;
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, a => ended = !a);
			for (int i = 0; i < 12; i++) { Engine.Run(0.25f); mOut.WriteLine(Time.time + " cam " + cam.position + " ortho " + Camera2D.sInstance.camera.orthographicSize + " fade " + SecondaryCamera.sInstance.mvFadeMaterial.color.a + " cin " + CinematicCamera.IsEnabled() + " ended " + ended); }
			CinematicCamera.sInstance.Shake(0.9f, 15f, 2.5f);
			for (int i = 0; i < 5; i++) { Engine.Run(0.25f); mOut.WriteLine(Time.time + " cam " + cam.position); }
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WagonScratch(bool skip)
		{
			WagonVideo wagon = null;
			List<string> lines = ActionTests.StartLevel("metro", "", level => {
				System.Text.StringBuilder rides = new System.Text.StringBuilder("<textos>");
				for (int id = 110046876; id <= 110046915; id++)
					rides.Append("<frase><id>" + id + "</id><codigo>M</codigo><personaje></personaje><texto>Ride " + id + "</texto></frase>");
				Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1004", new TextAsset(rides + "</textos>"));
				ActionTests.Place<VideoPlayer>("Videos", Vector3.zero, v => {
					v.gameObject.AddComponent<Camera>();
					v.gameObject.AddComponent<AudioListener>();
					v.mVideos = new VideoPlayer.VideoSetup[] { new VideoPlayer.VideoSetup { mName = "vagon", mVideo = new MovieTexture { name = "vagon.ogv" }, mAudio = new AudioClip { name = "vagon.wav" } } };
				});
				wagon = ActionTests.Place<WagonVideo>("Metro", Vector3.zero, w => w.mText = new GameObject("RideText").AddComponent<tk2dTextMesh>());
			});
			Engine.Output = l => { lines.Add(l); mOut.WriteLine(Time.time + " " + l); };
			float start = Time.time, end = -1f;
			wagon.RunWagonAnimation(() => end = Time.time);
			Engine.Run(0.5f);
			if (skip)
			{
				Input.SetMouseButton(0, true);
				mOut.WriteLine("pressed0 " + InputManager.IsLeftButtonPressed(0) + " enabled " + wagon.enabled + " lock " + InputManager.LockNr());
				Engine.Frame();
				mOut.WriteLine("pressed1 " + InputManager.IsLeftButtonPressed(0) + " enabled " + wagon.enabled + " gm " + GameManager.sInstance.enabled + " im " + InputManager.sInstance.GetType() + " down " + Input.GetMouseButton(0));
				Input.SetMouseButton(0, false);
				Engine.Frame();
				mOut.WriteLine("pressed2 " + InputManager.IsLeftButtonPressed(0) + " enabled " + wagon.enabled);
			}
			for (int i = 0; i < 8; i++) { Engine.Run(0.5f); mOut.WriteLine(Time.time + " end " + (end - start) + " playing " + VideoPlayer.IsPlaying() + " fade " + SecondaryCamera.sInstance.mvFadeMaterial.color.a); }
		}

		[Fact]
		public void Scratch()
		{
			List<string> lines = ActionTests.StartLevel("cameras", "", level => {
				GameObject.Find("Main Camera").GetComponent<Camera2D>().mBounds = new Vector2(-2000f, 2000f);
			});
			foreach (string l in lines) mOut.WriteLine(l);
			Transform cam = Camera2D.sInstance.transform;
			mOut.WriteLine("cam " + cam.position + " randal " + CharacterController2D.GetCharacter().transform.position + " ortho " + Camera2D.sInstance.camera.orthographicSize);
			Input.SetMousePosition(new Vector3(1250f, 200f, 0f));
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			for (int i = 0; i < 14; i++) { Engine.Run(1f); mOut.WriteLine("cam " + cam.position + " randal " + CharacterController2D.GetCharacter().transform.position); }
		}
	}
}
