using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CameraTests
	{
		static Camera2D RoomCamera()
		{
			return GameObject.Find("Main Camera").GetComponent<Camera2D>();
		}

		static void Click(Vector3 screen)
		{
			Input.SetMousePosition(screen);
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
		}

		// Job 21: the level file's camera actions switch to the cinematic camera, move it with easing, zoom, fade out and in,
		// the same when the event runs again; then the cinematic camera shakes.
		[Fact]
		public void EventDrivesTheCinematicCamera()
		{
			ActionTests.StartLevel("cameras", "", level => RoomCamera().mBounds = new Vector2(-2000f, 2000f),
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new CameraAction(true) { mNextActions = new IAction[] {
					new CameraAction(new Vector3(300f, 50f, 0f), 1f, 0.25f, 0.25f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
					new CameraAction(300f, 0.5f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
					new CameraAction(false, 0.5f) { mWaitForActionEnd = true, mNextActions = new IAction[] {
					new CameraAction(true, 0.5f) { mWaitForActionEnd = true } } } } } } } } } } });
			Camera camera = Camera2D.sInstance.camera;
			Material fade = SecondaryCamera.sInstance.mvFadeMaterial;
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(0.75f);
			Assert.True(CinematicCamera.IsEnabled());
			Assert.InRange(camera.transform.position.x, -300f, 250f);
			Engine.Run(1.7f);
			Assert.Equal(new Vector3(300f, 50f, -100f), camera.transform.position);
			Assert.Equal(Camera2D.sInstance.mBaseOrthoSize / Camera2D.sInstance.mDesignOrtographicSize * 300f, camera.orthographicSize, 2);
			Assert.True(fade.color.a > 0.5f);
			Engine.Run(1f);
			Assert.True(ended);
			Assert.Equal(0f, fade.color.a);

			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(3.5f);
			Assert.Equal(Camera2D.sInstance.mBaseOrthoSize / Camera2D.sInstance.mDesignOrtographicSize * 300f, camera.orthographicSize, 2);

			CinematicCamera.sInstance.Shake(0.9f, 15f, 2.5f);
			Engine.Run(0.2f);
			Assert.NotEqual(50f, camera.transform.position.y);
			Assert.InRange(camera.transform.position.y, 47.5f, 52.5f);
		}

		// The cinematic camera moves and zooms at once (two branches of an event): both reach their end, and so does the event.
		[Fact]
		public void CinematicCameraMovesAndZoomsAtOnce()
		{
			ActionTests.StartLevel("movezoom", "", level => RoomCamera().mBounds = new Vector2(-2000f, 2000f),
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new CameraAction(true) { mNextActions = new IAction[] {
					new CameraAction(300f, 0.5f) { mWaitForActionEnd = true },
					new CameraAction(new Vector3(300f, 50f, 0f), 1f, 0f, 0f) { mWaitForActionEnd = true } } } } });
			Camera camera = Camera2D.sInstance.camera;
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = !aborted);
			Engine.Run(1.5f);

			Assert.True(ended);
			Assert.Equal(new Vector3(300f, 50f, -100f), camera.transform.position);
			Assert.Equal(Camera2D.GetOrthoConvertRatio() * 300f, camera.orthographicSize, 2);
		}

		// A scene skip applies the camera actions that it skips: the book shows again, the zoom goes back to the room's size,
		// the camera goes to the end of its move.
		[Fact]
		public void SceneSkipAppliesTheSkippedCameraActions()
		{
			ActionTests.StartLevel("skipcamera", "", null,
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { ActionTests.Chain(
					new CameraAction(true),
					new CameraAction(true, CameraAction.Mode.INVENTORY_DISABLE),
					new CameraAction(300f, 5f) { mWaitForActionEnd = true },
					new CameraAction(-1f, 0.5f) { mWaitForActionEnd = true },
					new CameraAction(new Vector3(300f, 50f, 0f), 1f, 0.25f, 0.25f) { mWaitForActionEnd = true },
					new CameraAction(false, CameraAction.Mode.INVENTORY_DISABLE),
					new ControlAction(ControlAction.Mode.SKIP_SCENE_END)) } });
			Camera camera = Camera2D.sInstance.camera;
			float baseSize = camera.orthographicSize;
			Renderer book = Inventory.GetInstance().renderer;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
			Engine.Run(1f);
			Assert.False(book.enabled);
			Assert.NotEqual(baseSize, camera.orthographicSize);
			new GameObject("Removal").AddComponent<ActionRemoval>();
			Engine.Frame();

			Assert.True(book.enabled);
			Assert.Equal(baseSize, camera.orthographicSize);
			Assert.Equal(new Vector3(300f, 50f, -100f), camera.transform.position);
		}

		// The room's camera, plain or scrolling and zooming, follows Randal when he walks away from its middle:
		// sideways, and for the scrolling one also up, in a room round the origin or far from it.
		[Theory]
		[InlineData(false, 0f)]
		[InlineData(true, 0f)]
		[InlineData(true, -3000f)]
		public void CameraFollowsThePlayer(bool scrollZoom, float room)
		{
			ActionTests.StartLevel("room", "", level => {
				Camera2D camera = RoomCamera();
				if (scrollZoom)
				{
					UnityEngine.Object.DestroyImmediate(camera);
					ScrollZoomCamera scroll = GameObject.Find("Main Camera").AddComponent<ScrollZoomCamera>();
					scroll.mVerticalBounds = new Vector2(room - 1500f, room + 1500f);
					scroll.mZoomLimits = new Vector2(300f, 500f);
					scroll.mZoomLimitPositions = new Vector2(room - 200f, room + 200f);
					camera = scroll;
				}
				camera.mBounds = new Vector2(room - 2000f, room + 2000f);
				// the floor, the click plane and the spawn point of the host's room, moved by room in x and y
				NavMeshStructure navMesh = (NavMeshStructure)UnityEngine.Object.FindObjectOfType(typeof(NavMeshStructure));
				navMesh.mPolygons = null;
				navMesh.AddPolygon(new Vector3[] { new Vector3(room - 915f, room - 384f, 0f), new Vector3(room + 915f, room - 384f, 0f),
					new Vector3(room + 915f, room + 384f, 0f), new Vector3(room - 915f, room + 384f, 0f) });
				navMesh.mPolygons[0].mLinkedPolygons = new NavMeshPolygonLink[0];
				GameObject.Find("RaycastPlane").transform.position = new Vector3(room, room, 0f);
				GameObject.Find("GameManager").GetComponent<SpawnPointData>().mSpawnPoints[0].mSpawnPoint = new Vector3(room - 400f, room - 250f, 0f);
			});
			Transform camera = Camera2D.sInstance.transform;
			Vector3 start = camera.position;
			Click(new Vector3(1250f, 700f, 0f));
			Engine.Run(12f);
			Assert.True(camera.position.x > start.x + 250f);
			Assert.Equal(scrollZoom, camera.position.y > start.y + 250f);
		}

		// The player crossing a goal trigger sends the camera to its goal; leaving a side zoom trigger on its far side
		// zooms in, leaving it back resets the zoom.
		[Fact]
		public void ZoomAndGoalTriggersMoveTheCamera()
		{
			CameraGoalTrigger goal = null;
			CameraZoomTrigger zoom = null;
			ActionTests.StartLevel("triggers", "", level => {
				RoomCamera().mBounds = new Vector2(-2000f, 2000f);
				goal = ActionTests.Place<CameraGoalTrigger>("Goal", Vector3.zero, g => { Trigger(g); g.mGoalMode = CameraGoalTrigger.GoalMode.ABSOLUTE; g.mMode = CameraGoalTrigger.SidesMode.BOTH; g.mGoal = 600f; });
				zoom = ActionTests.Place<CameraZoomTrigger>("Zoom", new Vector3(800f, 0f, 0f), z => { Trigger(z); z.mMode = CameraZoomTrigger.SidesMode.RIGHT; z.mGoal = 300f; z.mSpeed = 1f; z.mAcceleration = 0.5f; });
			});
			Transform randal = CharacterController2D.GetCharacter().transform;
			Camera camera = Camera2D.sInstance.camera;
			float baseSize = camera.orthographicSize;
			Action<Component, float, float> cross = (trigger, from, to) => {
				foreach (float x in new float[] { from, trigger.transform.position.x + (from - trigger.transform.position.x) * 0.3f, to })
				{
					randal.position = new Vector3(x, -250f, 0f);
					Engine.Frame();
				}
				Engine.Run(3f);
			};
			cross(goal, -150f, 150f);
			Assert.InRange(camera.transform.position.x, 598f, 600f);
			cross(zoom, 700f, 900f);
			Assert.Equal(300f, camera.orthographicSize);
			cross(zoom, 900f, 700f);
			Assert.Equal(baseSize, camera.orthographicSize);
		}

		// A trigger box 100 wide over the room's height.
		static void Trigger(Component trigger)
		{
			BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(100f, 2000f, 1f);
			box.isTrigger = true;
		}

		// A video asked for while another plays ends the one before and plays for its own length.
		[Fact]
		public void VideoTakesThePlaceOfThePlayingOne()
		{
			ActionTests.StartLevel("videos", "", level => ActionTests.Place<VideoPlayer>("Videos", Vector3.zero, v => {
				v.gameObject.AddComponent<Camera>();
				v.mVideos = new VideoPlayer.VideoSetup[] {
					new VideoPlayer.VideoSetup { mName = "first", mVideo = new MovieTexture { name = "first.ogv" }, mAudio = new AudioClip { name = "first.wav" } },
					new VideoPlayer.VideoSetup { mName = "second", mVideo = new MovieTexture { name = "second.ogv" }, mAudio = new AudioClip { name = "second.wav" } } };
			}));
			float start = Time.time, firstEnd = -1f, secondEnd = -1f;
			VideoPlayer.PlayVideo("first", () => firstEnd = Time.time);
			Engine.Run(0.5f);
			VideoPlayer.PlayVideo("second", () => secondEnd = Time.time);
			Engine.Run(0.7f);
			Assert.True(VideoPlayer.IsPlaying());
			Engine.Run(1f);

			Assert.InRange(firstEnd - start, 0.45f, 0.55f);
			Assert.InRange(secondEnd - start, 1.45f, 1.55f);
		}

		// The metro ride: the wagon video plays with a line of the ride's phrases and ends with its callback;
		// a click skips it, fading out at once.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WagonVideoPlaysTheRide(bool skip)
		{
			WagonVideo wagon = null;
			List<string> lines = ActionTests.StartLevel("metro", "", level => {
				StringBuilder rides = new StringBuilder("<textos>");
				for (int id = 110046876; id <= 110046915; id++)
					rides.Append("<frase><id>" + id + "</id><codigo>M</codigo><personaje></personaje><texto>Ride " + id + "</texto></frase>");
				Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1004", new TextAsset(rides + "</textos>"));
				ActionTests.Place<VideoPlayer>("Videos", Vector3.zero, v => {
					v.gameObject.AddComponent<Camera>();
					v.mVideos = new VideoPlayer.VideoSetup[] { new VideoPlayer.VideoSetup { mName = "vagon", mVideo = new MovieTexture { name = "vagon.ogv" }, mAudio = new AudioClip { name = "vagon.wav" } } };
				});
				wagon = ActionTests.Place<WagonVideo>("Metro", Vector3.zero, w => w.mText = new GameObject("RideText").AddComponent<tk2dTextMesh>());
			});
			float start = Time.time, end = -1f;
			wagon.RunWagonAnimation(() => end = Time.time);
			Engine.Run(0.5f);
			if (skip)
				Click(new Vector3(640f, 360f, 0f));
			Engine.Run(3f);

			Assert.Contains("video: vagon.ogv", lines);
			Assert.False(VideoPlayer.IsPlaying());
			if (skip)
			{
				Assert.InRange(end - start, 1f, 1.5f);
				Assert.Equal(1f, SecondaryCamera.sInstance.mvFadeMaterial.color.a);
			}
			else
			{
				Assert.InRange(end - start, 2.2f, 2.5f);
				Assert.Contains(lines, l => l.StartsWith("text: Ride 1100468") || l.StartsWith("text: Ride 1100469"));
			}
		}
	}
}
