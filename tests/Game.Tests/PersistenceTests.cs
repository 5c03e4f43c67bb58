using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PersistenceTests
	{
		// A level's events and dialogs, written by their own WriteToXml (several condition and action kinds).
		static string WriteLevel()
		{
			Persistence level = Persistence.GetInstance("TestLevel", false);
			LevelAction set = new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "door_open" };
			Persistence.AddEvent(new IEvent { mID = 7,
				mConditions = new Condition[] {
					new EventCondition { mMode = EventCondition.ConditionMode.ONE_SHOT, mTimes = 2 },
					new DialogCondition { mDialog = 3, mIntOptions = new int[] { 0, 2 }, mBoolean = true },
					new InventoryCondition { mObjectID = "12" },
					new LevelCondition { mLevelName = "Callejon", mMonday = 1 },
					new InteractionModeCondition { mMode = 3 } },
				mSimultaneousActions = new IAction[] {
					new DialogAction(1000001, "R_1", true, true) { mEndWaitSeconds = 0.5f, mNextActions = new IAction[] { set } },
					new ControlAction { mMode = ControlAction.Mode.START_EVENT, mParameter = "8" } } });
			Persistence.AddEvent(new IEvent { mID = 8,
				mSimultaneousActions = new IAction[] {
					new CharacterAction(CharacterAction.Mode.SWITCH_TO_TALK) { mInt = 4, mString = "door", mBoolean = true, mPositions = new Vector3[] { new Vector3(1, 2, 3), new Vector3(-4.5f, 0, 1) } },
					new LevelAction { mMode = LevelAction.Mode.CHANGE, mString = "Calle", mPlayDoorSound = true, mFadeOverride = new Vector2(0.5f, 1) } } });
			Persistence.AddEvent(new IEvent { mID = 9 });
			level.mDialogs = new Dialog[] { new Dialog { mID = 3, mAutoLockInput = false, mNoOptionsEvent = 8, mOptions = new DialogOption[] {
				new DialogOption { mPhraseID = 1000002, mPhraseCode = "R_2", mIsActive = true, mCanSkip = true, mDontPlayOwnPhrase = true, mEvents = new int[] { 9 } },
				new DialogOption { mPhraseID = 1000003 } } } };
			string written = level.WriteAll();
			Resources.Register("events/TestLevel", new TextAsset(written));
			return written;
		}

		static Persistence ReadLevel()
		{
			Persistence level = Persistence.GetInstance("TestLevel", false);
			level.ReadAll();
			return level;
		}

		[Fact]
		public void LevelReadsBackAsWritten()
		{
			World.Start();
			string written = WriteLevel();

			Assert.Equal(written, ReadLevel().WriteAll());
		}

		// Issue 4: an event read from the level's file says its line (TextUI shows the text of its id from the
		// level's text table), then sets its variable.
		[Fact]
		public void EventSaysItsLineThenSetsItsVariable()
		{
			World.Start();
			Persistence.GetInstance("opening", false);
			LevelAction set = new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "awake" };
			Persistence.AddEvent(new IEvent { mID = 1, mSimultaneousActions = new IAction[] {
				new DialogAction(-101001, "0_1_1_1", true, true) { mNextActions = new IAction[] { set } } } });
			Resources.Register("events/opening", new TextAsset(Persistence.GetInstance().WriteAll()));
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			Application.LoadLevel("opening");
			Engine.Run(5f);
			Input.SetMousePosition(new Vector3(640f, 360f, 0f));
			Engine.Frame();

			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL);
			Engine.Frame();
			Assert.Contains("text: Monday again. Nothing good ever starts on a Monday.", lines.ConvertAll(l => l.Replace("\n", " ")));
			Assert.False(GameData.IsSetVariable("awake"));
			Engine.Run(DialogAction.GetPhraseLength(-101001) + 0.5f);
			Assert.True(GameData.IsSetVariable("awake"));
		}

		// Job 14: an option activated before its dialog's level is read waits as pending; options chosen,
		// removed and switched off in the level are kept in the saved state and come back when it is read again.
		[Fact]
		public void DialogOptionStateIsKept()
		{
			World.Start();
			WriteLevel();
			new DialogManager();
			DialogManager.SetDialogOptionActiveStatus(3, 1, true);

			Dialog dialog = ReadLevel().mDialogs[0];
			Assert.True(dialog.mOptions[1].mIsActive);
			DialogManager.GetInstance().Startup(new Dialog[] { dialog });
			dialog.ChoseOption(0, null);
			DialogManager.SetRemoveDialogOptionStatus(3, 0, true);
			DialogManager.SetDialogOptionActiveStatus(3, 1, false);

			dialog = ReadLevel().mDialogs[0];
			Assert.Equal(new object[] { 1, true, false }, new object[] { dialog.mOptions[0].mTimesChosen, dialog.mOptions[0].mIsDeleted, dialog.mOptions[1].mIsActive });
		}

		// A phrase in chunks "text{seconds}...": the last chunk gets the rest of the line's length.
		[Fact]
		public void PhraseChunks()
		{
			string[] chunks = null;
			float[] times = null;
			DialogAction.CutPhrases("Hello{1.5}there{2}friend", 10f, ref chunks, ref times);

			Assert.True(DialogAction.MustBeCut("Hello{1.5}there"));
			Assert.False(DialogAction.MustBeCut("Hello there"));
			Assert.Equal(new string[] { "Hello", "there", "friend" }, chunks);
			Assert.Equal(new float[] { 1.5f, 2f, 6.5f }, times);
		}
	}
}
