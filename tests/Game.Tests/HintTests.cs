using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Issue 10, job 18, and issue 7's test: the hint book in the inventory, read from "pistas_<lang>" by HintReader.
	public class HintTests
	{
		static void FirstLevel()
		{
			World.Start();
			Application.LoadLevel("opening");
			Engine.Frame();
			Engine.Run(3f);
		}

		static void Click(Component c)
		{
			Input.SetMousePosition(SecondaryCamera.sInstance.camera.WorldToScreenPoint(c.transform.position));
			Engine.Frame();
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(1.5f);
		}

		// The book's hints tab, three questions and yeses to opt in, then the day's first mission with no hint shown and the
		// labelled button; each click on it reveals the next hint, kept in the saved state, until all are shown and it goes.
		[Fact]
		public void HintBookOptInReadAndReveal()
		{
			FirstLevel();
			Input.SetKey(KeyCode.I, true);
			Engine.Frame();
			Input.SetKey(KeyCode.I, false);
			Engine.Run(2f);
			HintsSystem hints = Inventory.GetInstance().mHintSystem;
			Click(Inventory.GetInstance().mHintsButton);
			for (int i = 0; i < 3; i++)
			{
				Assert.NotEmpty(hints.mConfirmationWindow.mText.text);
				Click(hints.mConfirmationWindow.buttons[0]);
			}
			Assert.True(GameData.IsSetVariable(HintsSystem.kHintsActive));
			Assert.Equal("The first Monday", hints.mMission.text);
			Assert.Equal("Get out of the flat.", hints.mMissionDesc.text);
			Assert.Equal("", hints.mHintsText.text);
			Assert.Equal("Next hint", hints.mButtonCollider.GetComponentInChildren<tk2dTextMesh>().text);
			Assert.NotEmpty(hints.mCatsText.GetComponent<tk2dTextMesh>().text);

			Click(hints.mButtonCollider);
			Assert.Equal("Have a look around the room.", hints.mHintsText.text);
			Assert.Equal(1, HintConfig.GetUnlockLevel(0, 1));
			Click(hints.mButtonCollider);
			Assert.Equal("Have a look around the room.\nThe door is the way out.", hints.mHintsText.text);
			Assert.False(hints.mButtonCollider.renderer.enabled);
		}

		// A table of several days and missions: the Monday's missions only, each with its own hints; the unlock level
		// read back from the saved state; a mission is done once its HINT_<day>_<mission> variable is set.
		[Fact]
		public void HintTableGivesTheDaysMissions()
		{
			FirstLevel();
			Resources.Register("pistas_" + GameConfiguration.GetString("textLanguage"), new TextAsset(
				"0\t1\tMorning\nWake up.\nThe alarm.\n0\t2\tStreet\nGo out.\nThe door.\nThe stairs.\n1\t1\tTuesday\nLater.\nNot today.\n"));
			HintReader.sHints = HintReader.sCurrentHints = null;
			HintConfig[] day = HintReader.GetHints();
			Assert.Equal(new string[] { "Morning", "Street" }, new string[] { day[0].mHeader, day[1].mHeader });
			Assert.Equal(new string[] { "The door.", "The stairs." }, day[1].mHints);
			Assert.Equal(3, HintReader.sHints.Length);

			day[1].IncrementHintLevel();
			HintReader.sHints = HintReader.sCurrentHints = null;
			day = HintReader.GetHints();
			Assert.Equal("The door.", day[1].GetActiveHints());
			Assert.False(day[1].AllHintsActive() || HintConfig.GetStatus(0, 2));
			GameData.SetVariable(HintsSystem.kDonePrefix + "_0_2");
			Assert.True(HintConfig.GetStatus(0, 2));
		}

		// On the next Monday the book gives that day's missions, and from then on it keeps the page last read.
		[Fact]
		public void NextMondayKeepsTheLastPageRead()
		{
			FirstLevel();
			Resources.Register("pistas_" + GameConfiguration.GetString("textLanguage"), new TextAsset(
				"0\t1\tMorning\nWake up.\nThe alarm.\n1\t1\tTuesday\nWork.\nThe bus.\n1\t2\tEvening\nHome.\nThe keys.\n"));
			HintReader.sHints = HintReader.sCurrentHints = null;
			HintReader.GetHints();
			GameData.IncreaseMondayNumber();
			Assert.Equal("Tuesday", HintReader.GetHints()[0].mHeader);

			SaveGameManager.SetInt(HintsSystem.kLastHint, 1);
			Assert.Equal("Evening", HintReader.GetHints()[1].mHeader);
			Assert.Equal(1, SaveGameManager.GetInt(HintsSystem.kLastHint, 0));
		}
	}
}
