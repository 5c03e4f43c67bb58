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
