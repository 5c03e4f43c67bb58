using System.Collections.Generic;
using System.IO;
using System.Threading;
using RuletaData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		// The program started afresh on a data folder (a new one when null): the configuration is read again from it. A
		// level's scene content is placed by content at each load.
		public static List<string> Start(string scene, string data = null, string config = null, System.Action<string> content = null)
		{
			World.Start(data);
			if (config != null)
				File.WriteAllText(ConfigFile(), config);
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Host.LevelScene.Content = content;
			Host.Program.Start(scene);
			return lines;
		}

		// Host commands, ';' between them; at '|' the menu's camera moves, which takes 1 s of real time.
		public static void Play(string commands)
		{
			string[] parts = commands.Split('|');
			for (int i = 0; i < parts.Length; i++)
			{
				if (i > 0)
				{
					Thread.Sleep(1050);
					Engine.Frame();
				}
				Host.Program.Run(new StringReader(parts[i].Replace(';', '\n')));
			}
		}

		public static string ConfigFile()
		{
			return CommonIO.GetConfigPath() + "config.cfg";
		}

		static void HasAll(IEnumerable<string> lines, params string[] expected)
		{
			foreach (string line in expected)
				Assert.Contains(line, lines);
		}

		// Job 1: the first run writes the defaults (current resolution in full screen, the system's language, subtitles,
		// wheel-scrolled inventory, hotspot aid), Esc skips the intro videos to the logo and on to the code wheel. Behind it,
		// the first run's cursor choice, confirmed, is kept and leads to the main menu.
		[Fact]
		public void FirstRunBootsWithDefaultsAndTheCursorChoiceLeadsToTheMenu()
		{
			List<string> boot = Start(null);
			Play("wait 1;key Escape;wait 15");
			HasAll(boot, "scene: Intro", "video: Cyderix", "scene: Ruleta");
			Assert.DoesNotContain("video: Logo", boot);
			HasAll(File.ReadAllLines(ConfigFile()), "Resolution;1280 720", "Fullscreen;1", "textLanguage;en", "audioLanguage;en",
				"DeactivateSubtitles;0", "ScrollInventory;1", "AIDEnabled;1");

			List<string> choice = Start("CursorMenu", Engine.DataPath);
			Play("click 840 360;wait 0.5;click 540 160;wait 1");
			HasAll(choice, "text: Choose your cursor", "text: Play with the modern cursor?", "scene: MenuTest");
			Assert.Contains("CasualCursorActive;1", File.ReadAllLines(ConfigFile()));
		}

		// Job 2 rests on the printed wheel's rule: the character's, the bubble's and the window's offsets pick the code, and
		// only that number, typed with its leading zeros, passes. (The wheel itself refusing a code: HostTests.)
		[Theory]
		[InlineData(1, 2, 1, "0032", true)]
		[InlineData(2, 0, 0, "0021", true)]
		[InlineData(2, 0, 0, "0011", false)]
		[InlineData(0, 0, 0, "11_", false)]
		public void CodeWheelAsksForTheCodeItsQuestionPointsTo(int character, int bubble, int slot, string typed, bool passes)
		{
			World.Start();
			RuletaCode[] codes = new RuletaCode[3];
			CharacterRuleta[] characters = new CharacterRuleta[3];
			SlotRuleta[] slots = new SlotRuleta[3];
			BubbleRuleta[] bubbles = new BubbleRuleta[3];
			for (int i = 0; i < 3; i++)
			{
				codes[i] = new RuletaCode { mCodes = new int[] { 10 * i + 11, 10 * i + 12, 10 * i + 13 } };
				characters[i] = new CharacterRuleta { mName = 1124 + i, mOffset = i };
				bubbles[i] = new BubbleRuleta { mName = 1127 + i };
				slots[i] = new SlotRuleta { mName = ((char)('A' + i)).ToString(), mOffset = i, mPosition = i };
			}
			RuletaConfig config = RuletaLogic.GetConfiguration(codes, characters, slots, bubbles, character, bubble, slot);
			Assert.Equal(passes, RuletaLogic.Check(typed, config.mCode));
			Assert.Equal(MenuInternationalization.GetPhrase(1124 + character), config.mCharacter);
		}

		// Job 3: the main menu in the configured language with its version, the credits left with Esc, the two controls
		// pages and their close button, and quit confirmed.
		[Fact]
		public void MainMenuShowsItsPagesInTheChosenLanguageAndQuits()
		{
			List<string> lines = Start("MenuTest", null, "textLanguage;es\n");
			Play("wait 3;click 640 320;wait 2");
			HasAll(lines, "text: Nueva partida", "text: Partidas guardadas", "text: Opciones", "text: 1.0", "sound: credits intro");
			Assert.False(MenuController.GetInstance().enabled);
			Play("key Escape;wait 1;click 640 80;wait 0.5");
			Assert.True(MenuController.GetInstance().enabled);
			Assert.Equal("Controls", MenuController.GetPosition());
			Renderer gamepad = GameObject.Find("Gamepad").renderer;
			Assert.True(GameObject.Find("MouseKeyboard").renderer.enabled && !gamepad.enabled);
			Play("click 1120 360;wait 0.5");
			Assert.True(gamepad.enabled && !GameObject.Find("MouseKeyboard").renderer.enabled);
			Play("click 1120 640;wait 0.5;click 640 240;wait 0.5;click 540 160;wait 0.5");
			HasAll(lines, "menu: Controls", "menu: Main", "text: ¿Seguro que quieres salir?");
			Assert.True(Engine.QuitRequested);
		}

		// Issue 17: a first start behind the boot (no text language in the config) has the menus in English.
		[Fact]
		public void AFreshStartAtTheMenuIsInEnglish()
		{
			List<string> lines = Start("MenuTest");
			Play("wait 3");
			HasAll(lines, "text: New game", "text: English");
		}

		// Job 4: Esc in a level shows the menu over the paused game, Continue goes back to it; P pauses and P again goes on.
		[Fact]
		public void EscShowsTheMenuInALevelAndPPauses()
		{
			List<string> lines = Start("opening");
			Play("wait 3;key Escape;wait 2");
			Assert.True(MenuController.IsActive());
			Assert.Equal(0f, Time.timeScale);
			Play("click 640 560;wait 1");
			Assert.False(MenuController.IsActive());
			Assert.Equal(1f, Time.timeScale);
			Play("key P;wait 1");
			Assert.True(GameManager.sInstance.IsPaused());
			Play("key P;wait 1");
			Assert.False(GameManager.sInstance.IsPaused());
			HasAll(lines, "text: Continue", "text: PAUSE", "text: Press P to go on");
		}

		// Job 5: every option of the options page, kept in config.cfg when the page is left: the music slider halfway, the
		// voices silent, the four check boxes turned, Spanish text and voices, the modern control scheme, and 1920x1080 from
		// the list of resolutions, kept (the screen is then that size: the host's coordinates scale by 1.5).
		[Fact]
		public void OptionsAreKeptInTheConfiguration()
		{
			List<string> lines = Start("MenuTest", null, "textLanguage;en\naudioLanguage;en\n");
			Play("wait 3;click 640 160|click 640 620;click 440 560;click 200 430;click 480 430;click 760 430;click 1040 430;"
				+ "click 840 220;click 840 150;click 740 80;click 640 290;wait 0.5;click 640 560;click 540 220;wait 0.5;click 810 240;wait 0.5;click 1680 120|wait 0.5");
			HasAll(lines, "text: Español", "text: Opciones", "text: ¿Mantener esta resolución?");
			Assert.Equal(1920, Screen.width);
			HasAll(File.ReadAllLines(ConfigFile()), "VolMusic;0.5", "VolVoice;0", "Fullscreen;1", "ScrollInventory;0", "AIDEnabled;0",
				"DeactivateSubtitles;1", "Resolution;1920 1080", "textLanguage;es", "audioLanguage;es", "CasualCursorActive;1", "ControlMode;2");
		}

		// The configuration is read back at the next start: the resolution and window mode applied before the intro, the
		// language kept, the options page showing the kept values; a broken resolution falls back to the screen's own, and a
		// blank line (as a hand edit may leave) is passed over.
		[Fact]
		public void ConfigurationIsReadBackAtTheNextStart()
		{
			string kept = "Resolution;1920 1080\nFullscreen;0\ntextLanguage;es\naudioLanguage;en\nVolFX;0.25\nScrollInventory;0\nAIDEnabled;1\nDeactivateSubtitles;0\n";
			Start(null, null, kept);
			Play("wait 1");
			Assert.Equal(1920, Screen.width);
			Assert.False(Screen.fullScreen);

			List<string> lines = Start("MenuTest", Engine.DataPath);
			Play("wait 3");
			HasAll(lines, "text: Nueva partida", "text: Español", "text: English");
			SliderButton fx = GameObject.Find("FXVolume").GetComponent<SliderButton>();
			Assert.Equal(fx.mStartPoint.x + 0.25f * (fx.mEndPoint.x - fx.mStartPoint.x), fx.transform.position.x, 2);
			Assert.False(GameObject.Find("ScrollMenu").GetComponent<CheckboxButton>().mOverridenRenderer.enabled);
			Assert.True(GameObject.Find("IZonesAid").GetComponent<CheckboxButton>().mOverridenRenderer.enabled);

			Start("Startup", Engine.DataPath, "Resolution;wide\n\nFullscreen;0\n");
			Play("wait 1");
			Assert.Equal(1280, Screen.width);
			Assert.Contains("Resolution;1280 720", File.ReadAllLines(ConfigFile()));
		}

		// Cancelled confirmations change nothing: a new game and quit from a level, erasing or loading a saved game, keeping a
		// new resolution (the screen goes back, and so does the resolution shown, nothing is kept).
		[Fact]
		public void CancelledConfirmationsChangeNothing()
		{
			List<string> lines = Start("opening");
			Play("wait 3;key Escape;wait 2;click 640 400|click 280 520;click 440 260;wait 0.5;click 640 100|click 640 560;wait 3");
			GameData.SetVariable("unsaved");
			Play("key Escape;wait 2;click 640 480;wait 0.5;click 740 160;wait 0.5;click 640 240;wait 0.5;click 740 160;wait 0.5;click 640 400|"
				+ "click 280 520;click 840 260;wait 0.5;click 740 160;wait 0.5;click 640 260;wait 0.5;click 740 160;wait 2;click 640 100|"
				+ "click 640 160|click 840 360;click 1040 360;wait 0.5;click 1110 240;wait 0.5");
			HasAll(lines, "text: Start a new game? Unsaved progress will be lost.", "text: Do you really want to quit?",
				"text: Erase this saved game?", "text: Load this game? Unsaved progress will be lost.", "text: Keep this resolution?");
			Assert.Single(lines, "scene: opening");
			Assert.False(Engine.QuitRequested);
			Assert.True(GameData.IsSetVariable("unsaved"));
			Assert.Single(SaveGameManager.GetSavegameList());
			Assert.Equal(1280, Screen.width);
			Assert.Equal("1280x720", GameObject.Find("Resolution").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("Options", MenuController.GetPosition());
			Assert.DoesNotContain("Resolution;1920 1080", File.ReadAllLines(ConfigFile()));
		}
	}
}
