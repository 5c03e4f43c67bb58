using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LogData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InputTests
	{
		// Reads the input once a frame as the scene scripts do (BoxController, NoteController, GameManager...)
		// and notes every move, click and line skip it sees.
		class SceneReader : MonoBehaviour
		{
			public List<string> mSeen = new List<string>();
			Vector2 mvLast;

			void Update()
			{
				InputManager.UpdateInput();
				Vector2 at = InputManager.GetMousePosition();
				bool pressed = InputManager.IsLeftButtonPressed(0), released = InputManager.IsLeftButtonReleased(0), right = InputManager.IsRightButtonPressed(0);
				bool skip = InputManager.IsSkipPhrasePressed(0);
				if (at != mvLast || pressed || released || right || skip)
					mSeen.Add(Time.frameCount + " " + at + " " + pressed + released + right + skip);
				mvLast = at;
			}
		}

		// A session over two scenes: each starts its input manager as BoxController, NoteController and MetroController do.
		static void Session(System.Action nextScene)
		{
			Engine.Run(1f);
			Input.SetMousePosition(new Vector3(100f, 200f, 0f));
			Engine.Run(1f);
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Frame();
			Input.SetKey(KeyCode.Comma, true);
			Engine.Frame();
			Input.SetKey(KeyCode.Comma, false);
			Engine.Frame();
			nextScene();
			Input.SetMousePosition(new Vector3(640f, 100f, 0f));
			Engine.Run(1f);
			Input.SetMouseButton(1, true);
			Engine.Frame();
			Input.SetMouseButton(1, false);
			Engine.Run(0.5f);
		}

		// What the game sends on quit, caught by a listener standing in for the (empty) NetworkLogServer.
		static string QuitAndReceive(IPAddress address)
		{
			TcpListener server = new TcpListener(address, 25100);
			server.Start();
			try
			{
				GameData.Quit();
				if (!server.Pending())
					return null;
				using (TcpClient client = server.AcceptTcpClient())
					return new StreamReader(client.GetStream()).ReadToEnd();
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ASessionIsRecordedSentToTheLogServerAndReplayed()
		{
			World.Start();
			GameConfiguration.GetInstance();
			// In the normal mode the scenes start the recorder.
			int handOn = 0;
			System.Action startScene = () => {
				Assert.True(InputManager.IsDebugInstance() && !InputManager.IsDebugReaderInstance());
				new InputMgrLogger(true);
				handOn = Time.frameCount;
			};
			startScene();
			SceneReader recorded = new GameObject("Scene").AddComponent<SceneReader>();
			Session(startScene);
			int frames = Time.frameCount;
			string log = QuitAndReceive(IPAddress.Loopback);
			Assert.NotNull(log);

			// The server keeps the log; the next run names it in the config and the scenes replay it.
			string data = World.Start();
			GameConfiguration.GetInstance();
			Directory.CreateDirectory(Path.Combine(data, "inputLog"));
			File.WriteAllText(Path.Combine(data, "inputLog", "session.log"), log);
			GameConfiguration.SetString(InputMgrPlayer.kLogFileString, "session.log");
			Assert.True(InputManager.IsDebugInstance() && InputManager.IsDebugReaderInstance());
			new InputMgrPlayer(null);
			SceneReader replayed = new GameObject("Scene").AddComponent<SceneReader>();
			while (Time.frameCount < handOn)
				Engine.Frame();
			Assert.True(InputManager.IsDebugInstance() && InputManager.IsDebugReaderInstance());
			new InputMgrPlayer(null);
			while (Time.frameCount < frames)
				Engine.Frame();

			Assert.Equal(6, recorded.mSeen.Count);
			Assert.Equal(recorded.mSeen, replayed.mSeen);
		}

		// The server's address is a setting; when no server answers the log is written to a file instead.
		[Fact]
		public void TheLogGoesToTheSetServerOrElseToAFile()
		{
			string data = World.Start();
			GameConfiguration.GetInstance();
			GameConfiguration.SetString(NetworkLogClient.kServerIPString, "127.0.0.2");
			new InputMgrLogger(false);
			new GameObject("Scene").AddComponent<SceneReader>();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Frame();

			string sent = QuitAndReceive(IPAddress.Parse("127.0.0.2"));
			Assert.NotNull(sent);
			GameData.Quit();
			string[] files = Directory.GetFiles(Path.Combine(data, "inputLog"), "InputLog_*.log");
			Assert.Equal(sent.Split('\n'), File.ReadAllLines(Assert.Single(files)));
		}

		// A log written then read gives back its steps and the screen it was taken on; a short line is an empty step.
		[Fact]
		public void ALogFileReadsBackAsWritten()
		{
			string data = World.Start();
			List<LoggedStep> steps = new List<LoggedStep> {
				new LoggedStep(0.1f, new Vector3(1.5f, 2.25f, 0f), new bool[] { true, true, false }, false, true, false),
				new LoggedStep(2.7f, new Vector3(640f, 360f, 0f), new bool[] { false, false, true }, true, false, true) };
			Screen.SetResolution(1024, 768, true);
			InputLogIO.WriteDown(steps, true);
			File.AppendAllText(Path.Combine(data, "inputLog", "InputLog__auto.log"), "3.5 1\n");
			Screen.SetResolution(1280, 720, false);

			List<LoggedStep> read = InputLogIO.ReadFile("InputLog__auto.log");
			Assert.Equal(steps.Select(s => s.GetString()).Append("0 0 0 0 0 0 0 0 0"), read.Select(s => s.GetString()));
			Assert.True(Screen.width == 1024 && Screen.height == 768 && Screen.fullScreen);
		}

		[Fact]
		public void TheLockStack()
		{
			World.Start();
			new InputManager();
			Input.SetMouseButton(0, true);

			// A lock lets through its own level and tighter ones (lower numbers).
			InputManager.Push(InputManager.LOCK_DIALOG);
			InputManager.UpdateInput();
			Assert.True(InputManager.IsLeftButtonPressed(InputManager.LOCK_DIALOG));
			Assert.False(InputManager.IsLeftButtonPressed(InputManager.LOCK_OPEN_INVENTORY));

			// Lock only tightens; a free of a looser lock than the current one is ignored; a pop gives the previous lock back.
			Assert.False(InputManager.Lock(InputManager.LOCK_OPEN_INVENTORY));
			Assert.True(InputManager.Lock(InputManager.LOCK_ACTION));
			Assert.True(InputManager.IsLocked(InputManager.LOCK_GUI));
			InputManager.FreeLock(InputManager.LOCK_DIALOG);
			Assert.Equal(InputManager.LOCK_ACTION, InputManager.LockNr());
			InputManager.FreeLock(InputManager.LOCK_ACTION);
			Assert.Equal(InputManager.LOCK_DIALOG, InputManager.LockNr());
			InputManager.Pop();
			Assert.False(InputManager.IsLocked(int.MaxValue));

			// A super lock holds everything until freed by its own name; cleaning empties the stack.
			InputManager.SuperLock("video");
			InputManager.FreeSuperLock("menu");
			Assert.True(InputManager.IsLocked(InputManager.LOCK_TOTAL));
			InputManager.FreeSuperLock("video");
			InputManager.Push(InputManager.LOCK_GUI);
			InputManager.Push(InputManager.LOCK_TOTAL);
			InputManager.CleanInputLocks();
			Assert.Equal(-1, InputManager.LockNr());
		}

		// The game's kind on a PC: the left stick moves the cursor within the screen, A clicks; the mouse takes over
		// when it moves, and the pad takes back, bringing an off-screen cursor to the middle.
		[Fact]
		public void TheGamepadDrivesTheCursor()
		{
			World.Start();
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			InputManager.GetInstance();
			new GameObject("Scene").AddComponent<SceneReader>();
			float step = 520f * (1280f / 800f) / 30f;

			Input.SetAxis("L_XAxis_1", -1f);
			Engine.Frame();
			Assert.Equal(Vector2.zero, InputManager.GetMousePosition());
			Input.SetAxis("L_XAxis_1", 1f);
			Input.SetAxis("L_YAxis_1", -1f);
			Engine.Frame();
			Assert.Equal(step, InputManager.GetMousePosition().x, 3);
			Assert.Equal(step, InputManager.GetMousePosition().y, 3);

			Input.SetAxis("L_XAxis_1", 0f);
			Input.SetAxis("L_YAxis_1", 0f);
			Input.SetMousePosition(new Vector3(2000f, 100f, 0f));
			Engine.Frame();
			Assert.Equal(new Vector2(2000f, 100f), InputManager.GetMousePosition());

			Input.SetButton("A_1", true);
			Engine.Frame();
			Assert.Equal(new Vector2(640f, 360f), InputManager.GetMousePosition());
			Assert.True(InputManager.IsLeftButtonPressed(0));
		}

		// The touch kind: the first touch is the pointer, a swipe up a quarter of the screen is the inventory key,
		// a touch that ends skips a line.
		[Fact]
		public void TouchesDriveThePointerTheInventorySwipeAndTheSkip()
		{
			World.Start();
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			InputManager.GetInstance(InputManager.InputType.TOUCHSCREEN);
			new GameObject("Scene").AddComponent<SceneReader>();

			Input.SetTouches(new Touch { position = new Vector2(100f, 100f), phase = TouchPhase.Began });
			Engine.Frame();
			Assert.Equal(new Vector2(100f, 100f), InputManager.GetMousePosition());
			Assert.False(InputManager.IsSkipPhrasePressed(0));
			Input.SetTouches(new Touch { position = new Vector2(100f, 300f), phase = TouchPhase.Moved });
			Engine.Frame();
			Assert.False(InputManager.GetKeyDown(0, KeyCode.I));
			Input.SetTouches(new Touch { position = new Vector2(100f, 300f), phase = TouchPhase.Moved });
			Engine.Frame();
			Assert.True(InputManager.GetKeyDown(0, KeyCode.I));
			Input.SetTouches(new Touch { position = new Vector2(100f, 300f), phase = TouchPhase.Ended });
			Engine.Frame();
			Assert.True(InputManager.IsSkipPhrasePressed(0));
		}

		// The developer's path-finding test: an object with a TestController walks the navmesh path to each click.
		[Fact]
		public void ThePathFindingTestWalksToTheClick()
		{
			World.Start();
			GameObject walker = null;
			Host.LevelScene.Content = level => {
				walker = new GameObject("PathTest");
				walker.transform.position = new Vector3(-400f, -250f, 0f);
				walker.AddComponent<TestController>();
			};
			Application.LoadLevel("opening");
			Engine.Run(3f);
			Input.SetMousePosition(new Vector3(900f, 200f, 0f));
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Vector3 target = Camera2D.sInstance.GetRealWorldClick(Vector3.zero);
			Engine.Run(10f);

			Assert.True(Vector2.Distance(walker.transform.position, target) < 5f);
		}
	}
}
