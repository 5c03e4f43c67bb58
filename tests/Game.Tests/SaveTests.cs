using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests
	{
		// A level whose inventory holds that many items, the ones given carried in the book's slot 5 + their index.
		static List<string> StartLevel(int items, params int[] carried)
		{
			List<string> lines = MenuTests.Start("opening", null, null, level => {
				Inventory inventory = (Inventory)UnityEngine.Object.FindObjectOfType(typeof(Inventory));
				for (int i = 0; i < items; i++)
				{
					tk2dSprite sprite = new GameObject("Item" + i).AddComponent<tk2dSprite>();
					sprite.transform.parent = inventory.transform;
					inventory.AddObject(new InventoryObject { mID = 10 + i, mTransform = sprite.transform, mEventsID = new int[0],
						mBGFrameIndex = Array.IndexOf(carried, i) >= 0 ? 5 + i : -1 });
				}
			});
			MenuTests.Play("wait 3");
			return lines;
		}

		static void SetState(int monday, string variable, int zone)
		{
			GameData.SetMondayNumber(monday);
			GameData.SetVariable(variable);
			SaveGameManager.SetInt("zone_door", zone);
		}

		static string SavePath(string name)
		{
			return CommonIO.GetSaveGamePath() + name;
		}

		// Issue 5: a game saved through SaveGameManager is listed with its Monday, date and a 360 pixels wide thumbnail, and
		// GameData.LoadGame brings back its level, Monday, inventory, variables and states; in a level with no inventory
		// items too.
		[Theory]
		[InlineData(3, new int[] { 0, 2 }, "5 -1 7")]
		[InlineData(0, new int[0], "")]
		public void SavedGameLoadsBackAsSaved(int items, int[] carried, string inventory)
		{
			List<string> lines = StartLevel(items, carried);
			SetState(3, "door_open", 2);
			SaveGameManager.SaveGame("slot");

			SavedGameButton.SaveGameButtonInfo info = Assert.Single(SaveGameManager.GetSavegameList());
			Assert.Equal("slot", info.mName);
			Assert.Equal(3, info.mMonday);
			Assert.True(Math.Abs((DateTime.Now - info.mDate).TotalMinutes) < 2);
			Assert.Equal(360, SaveGameManager.GetSaveGameScreenShots()[0].width);

			GameData.UnsetVariable("door_open");
			SetState(4, "later", 9);
			if (items > 0)
				GameData.CarryObject(1, 6);
			Assert.True(GameData.sInstance.LoadGame("slot"));
			MenuTests.Play("wait 3");

			Assert.Equal(2, lines.FindAll(l => l == "scene: opening").Count);
			Assert.Equal(3, GameData.GetMondayNumber());
			Assert.Equal(inventory, GameData.sInstance.GetCarriedObjectsString());
			Assert.True(GameData.IsSetVariable("door_open"));
			Assert.False(GameData.IsSetVariable("later"));
			Assert.Equal(2, SaveGameManager.GetInt("zone_door"));
		}

		// Issue 5: erasing a saved game takes its files and its place in the list, and leaves the others.
		[Fact]
		public void ErasedGameLeavesTheList()
		{
			StartLevel(0);
			SaveGameManager.SaveGame("first");
			SaveGameManager.SaveGame("second");
			SaveGameManager.EraseGame("first");
			Assert.Equal("second", Assert.Single(SaveGameManager.GetSavegameList()).mName);
			Assert.False(File.Exists(SavePath("first.xml")) || File.Exists(SavePath("first.png")));
			Assert.True(File.Exists(SavePath("second.xml")) && File.Exists(SavePath("second.png")));
			Assert.Null(SaveGameManager.LoadGame("first"));
		}

		// Job 6: from the in-game menu, save into an empty slot (listed with its Monday and date below four earlier games),
		// turn the page to it, load it (the menu closes and opens again on Esc), and erase an earlier game, confirmed; at the
		// next start, load a game from the main menu (its menu goes, Esc brings the in-game one).
		[Fact]
		public void SaveListLoadAndEraseFromTheMenu()
		{
			List<string> lines = StartLevel(0);
			GameData.SetMondayNumber(2);
			for (int i = 1; i <= 4; i++)
				SaveGameManager.SaveGame("earlier" + i);
			SetState(3, "door_open", 2);
			MenuTests.Play("key Escape;wait 2;click 640 400|click 280 380;click 440 260;wait 0.5;click 1120 450;wait 0.5");
			SavedGameButton.SaveGameButtonInfo[] list = SaveGameManager.GetSavegameList();
			Assert.Equal(5, list.Length);
			Assert.Equal(5, SaveGameManager.GetSaveGameScreenShots().Length);
			Assert.Equal(list[4].mName, SavedGameButton.sButtonList[0].mSavedGameName);
			Assert.Equal(2, lines.FindAll(l => l == "text: Monday 3\n" + list[4].mDate.ToString("dd-MM-yy H:mm")).Count);

			SetState(4, "later", 9);
			MenuTests.Play("click 280 520;click 640 260;wait 4");
			Assert.Equal(3, GameData.GetMondayNumber());
			Assert.False(GameData.IsSetVariable("later"));
			Assert.False(MenuController.IsActive());
			MenuTests.Play("key Escape;wait 2");
			Assert.True(MenuController.IsActive());

			MenuTests.Play("click 640 400|click 280 520;click 840 260;wait 0.5;click 540 160;wait 0.5");
			Assert.Contains("text: Erase this saved game?", lines);
			Assert.Equal(4, SaveGameManager.GetSavegameList().Length);
			Assert.False(File.Exists(SavePath("earlier1.xml")));

			lines = MenuTests.Start("MenuTest", Engine.DataPath);
			MenuTests.Play("wait 3;click 640 400|click 280 520;click 640 260;wait 4");
			Assert.False(MenuController.IsActive());
			MenuTests.Play("key Escape;wait 2");
			Assert.True(MenuController.IsActive());
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// Job 6: a level's AUTOSAVE action writes the autosave, which stays out of the list, and GameData.LoadAutoSave brings
		// the game back to it.
		[Fact]
		public void AutosaveIsWrittenByTheLevelAndLoadedBack()
		{
			StartLevel(3, 1);
			SetState(5, "door_open", 2);
			new LevelAction { mMode = LevelAction.Mode.AUTOSAVE }.Execute(IEvent.EventMode.NORMAL, -1);
			Assert.True(File.Exists(CommonIO.GetAutoSaveGamePath() + "autosave.xml"));
			Assert.Empty(SaveGameManager.GetSavegameList());

			SetState(6, "later", 9);
			Assert.True(GameData.sInstance.LoadAutoSave());
			MenuTests.Play("wait 3");
			Assert.Equal(5, GameData.GetMondayNumber());
			Assert.Equal(2, SaveGameManager.GetInt("zone_door"));
			Assert.Equal("-1 6 -1", GameData.sInstance.GetCarriedObjectsString());
		}

		// A saved game that can't be read is refused: loading it from the menu leaves the level as it was and gives the menu
		// back; one listed but gone from the disk is refused as well, and from the main menu, which gives its menu back with
		// no game started.
		[Fact]
		public void UnreadableSaveIsRefused()
		{
			List<string> lines = StartLevel(0);
			MenuTests.Play("key Escape;wait 2;click 640 400|click 280 520;click 440 260;wait 0.5");
			string name = Assert.Single(SaveGameManager.GetSavegameList()).mName;
			File.WriteAllText(SavePath(name + ".xml"), "not a saved game");
			GameData.SetVariable("unsaved");
			MenuTests.Play("click 280 520;click 640 260;wait 3");
			Assert.Single(lines, "scene: opening");
			Assert.True(GameData.IsSetVariable("unsaved"));
			Assert.True(MenuController.GetInstance().enabled);

			File.Delete(SavePath(name + ".xml"));
			Assert.False(GameData.sInstance.LoadGame(name));

			lines = MenuTests.Start("MenuTest", Engine.DataPath);
			MenuTests.Play("wait 3;click 640 400|click 280 520;click 640 260;wait 3");
			Assert.True(MenuController.GetInstance().enabled);
			Assert.True(GameData.sInstance == null);
		}
	}
}
