/*
 * Runs game-level commands chosen by mMode. These are changing level, advancing the Monday
 * counter, autosaving, bumping an event's execution count, setting or unsetting a variable,
 * sending a message to a scene object, starting drop mode, and showing a note level. mString
 * carries each mode's argument: a level name, an event ID in text, a variable name, an
 * "Object/Method/args" path, an object ID or the note text. mPlayDoorSound doubles as the
 * disappear flag in drop mode. Most modes finish at once or after mEndWaitSeconds. SEND_MESSAGE
 * waits for the receiver to call LevelActionCallback. CHANGE and NOTE with the wait flag pass the
 * first child to GameData.ChangeLevel instead of calling OnFinish.
 */
using UnityEngine;

[System.Serializable]
public class LevelAction : IAction
{
	// Constructors
    public LevelAction(){}

	public LevelAction(string stringValue, bool boolean, Mode mode)
	{
		mMode = mode;
        mString = stringValue;
        mPlayDoorSound = boolean;
	}

    public LevelAction(string stringValue, bool boolean, Vector2 fadeOverride)
    {
        mMode = Mode.CHANGE;
        mString = stringValue;
        mPlayDoorSound = boolean;
        mFadeOverride = fadeOverride;
    }

	/// <summary>
	/// The disappear flag is stored in mPlayDoorSound, and mString holds the object ID.
	/// </summary>
	public LevelAction(string objectId, bool disappear)
	{
		mMode = Mode.ENTER_DROP_MODE;
		mString = objectId;
		mPlayDoorSound = disappear;
    }

	public LevelAction(Mode mode)
	{
		mMode = mode;
	}

	public LevelAction(string parameters)
	{
		mMode = Mode.SEND_MESSAGE;
        mString = parameters;
	}

	/// <summary>
	/// The number is stored as text. For example, EVENT_INCREMENT with 12 stores "12", which
	/// EventIncrementMode parses back with int.Parse.
	/// </summary>
	public LevelAction(Mode mode, int integer)
	{
		mMode = mode;
        mString = integer.ToString();
    }

    // Methods
    public override IAction Clone()
    {
        LevelAction action = new LevelAction();
        action.mMode = this.mMode;
        action.mString = this.mString;
        action.mPlayDoorSound = this.mPlayDoorSound;
        action.mFadeOverride = this.mFadeOverride;

        IAction temp = action;
        BaseClone(ref temp);

        return action;
    }

    // Effect methods:
    public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
    {
        base.Execute(eventMode, parentEventID, zone);

        switch (mMode)
        {
            case Mode.CHANGE:
                {
                    ChangeMode();
                    break;
                }
            case Mode.MONDAY:
                {
                    MondayMode();
                    break;
                }
            case Mode.AUTOSAVE:
                {
                    AutosaveMode();
                    break;
                }
            case Mode.EVENT_INCREMENT:
                {
                    EventIncrementMode();
                    break;
                }
            case Mode.VARIABLE_SET:
                {
                    VariableMode();
                    break;
                }
            case Mode.VARIABLE_UNSET:
                {
                    VariableUnsetMode();
                    break;
                }
            case Mode.SEND_MESSAGE:
                {
                    SendMessageMode();
                    break;
                }
            case Mode.ENTER_DROP_MODE:
				{
					DropModeStart();
					break;
				}
            case Mode.NOTE:
                {
                    NoteMode();
                    break;
                }
        }
    }

    /// <summary>
    /// With the wait flag and at least one child, only mNextActions[0] and the wait seconds go to
    /// ChangeLevel, and OnFinish is not called here. Otherwise the level changes with no follow-up
    /// and the action finishes at once.
    /// </summary>
    private void ChangeMode()
    {
        if (mWaitForActionEnd && mNextActions != null && mNextActions.Length > 0)
            GameData.ChangeLevel(mString, mPlayDoorSound, mNextActions[0], mEndWaitSeconds, mFadeOverride);
        else
        {
            GameData.ChangeLevel(mString, mPlayDoorSound, null, 0, mFadeOverride);
            OnFinish();
        }
    }

    private void MondayMode()
    {
        GameData.IncreaseMondayNumber();

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    /// <summary>
    /// Finishes at once whatever mEndWaitSeconds is.
    /// </summary>
    private void AutosaveMode()
    {
        SaveGameManager.GetInstance().AutoSave();
        OnFinish();
    }

    private void EventIncrementMode()
    {
        // mString must parse as an integer, and the event returned is used without a null check.
        Persistence.GetEvent(int.Parse(mString)).IncrementExecution();

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void VariableMode()
    {
        GameData.SetVariable(mString);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void VariableUnsetMode()
    {
        GameData.UnsetVariable(mString);

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    private void SendMessageMode()
    {
        SendMessage(0);
    }

    /// <summary>
    /// For "Door/Open/a/b", the method "Open" is sent to the object named "Door" with the arguments
    /// "0", "a", "b" (the first is the skipping value). Fewer than two parts, or no such object,
    /// finishes at once. Otherwise the action ends only when the receiver calls
    /// LevelActionCallback. DontRequireReceiver means a missing method raises no error.
    /// </summary>
    private void SendMessage(int skippingValue)
    {
        string[] split = mString.Split('/');

        if (split.Length < 2)
        {
            OnFinish();
            return;
        }

        GameObject go = GameObject.Find(split[0]);

        if (go == null)
        {
            OnFinish();
            return;
        }

        go.SendMessage(split[1], GetMessageParameters(split, skippingValue), SendMessageOptions.DontRequireReceiver);
    }

    public void LevelActionCallback()
    {
        OnFinish();
    }

    private MessageInfo.MessageParameters GetMessageParameters(string[] split, int skippingValue)
    {
        MessageInfo.MessageParameters parameters;
        // The array length is split.Length - 1: one slot for the skipping value plus each part
        // after the method name. A 4-part split gives 3 arguments.
        string[] args = new string[1 + (split.Length - 2)];

        args[0] = skippingValue.ToString();
        int j = 2;
        for (int i = 1; j < split.Length; j++, i++)
        {
            args[i] = split[j];
        }

        // Passes LevelActionCallback so the receiving script can end this action when it is done.
        parameters = new MessageInfo.MessageParameters(args, LevelActionCallback);

        return parameters;
    }


	/// <summary>
	/// With the wait flag, OnFinish is passed to the drop controller as its callback. Otherwise the
	/// action finishes right after drop mode starts.
	/// </summary>
	private void DropModeStart()
	{
		if(mWaitForActionEnd == true)
		{
			DropModeController.StartDrop(mString, OnFinish);
		}
		else
		{
			DropModeController.StartDrop(mString, null);
			OnFinish();
		}
	}

    public static string kPendingNoteVariable = "PendingNote";
    public static string kNoteLevel = "nota";
    /// <summary>
    /// Saves the note text under kPendingNoteVariable, then loads the kNoteLevel level. The
    /// follow-up and finish rules are the same as in ChangeMode.
    /// </summary>
    private void NoteMode()
    {
        SaveGameManager.SetString(kPendingNoteVariable, mString);

        if (mWaitForActionEnd && mNextActions != null && mNextActions.Length > 0)
            GameData.ChangeLevel(kNoteLevel, false, mNextActions[0], mEndWaitSeconds, mFadeOverride);
        else
        {
            GameData.ChangeLevel(kNoteLevel, false, null, 0, mFadeOverride);
            OnFinish();
        }
    }

    /// <summary>
    /// Repeats each mode's effect with no delayed end. SEND_MESSAGE sends skipping value 1 so the
    /// receiver can tell it is being skipped. NOTE reuses NoteMode, so the note and level change
    /// happen as in a normal run.
    /// </summary>
    public override void SkipExecute()
    {
        base.SkipExecute();

        switch (mMode)
        {
            case Mode.CHANGE:
                {
                    if (mWaitForActionEnd && mNextActions != null && mNextActions.Length > 0)
                        GameData.ChangeLevel(mString, mPlayDoorSound, mNextActions[0], mEndWaitSeconds, mFadeOverride);
                    else
                        GameData.ChangeLevel(mString, mPlayDoorSound, null, 0, mFadeOverride);
                    break;
                }
            case Mode.MONDAY:
                {
                    GameData.IncreaseMondayNumber();
                    break;
                }
            case Mode.AUTOSAVE:
                {
                    SaveGameManager.GetInstance().AutoSave();
                    break;
                }
            case Mode.EVENT_INCREMENT:
                {
                    Persistence.GetEvent(int.Parse(mString)).IncrementExecution();
                    break;
                }
            case Mode.VARIABLE_SET:
                {
                    GameData.SetVariable(mString);
                    break;
                }
            case Mode.VARIABLE_UNSET:
                {
                    GameData.UnsetVariable(mString);
                    break;
                }
            case Mode.SEND_MESSAGE:
                {
                    SendMessage(1);
                    break;
                }
            case Mode.ENTER_DROP_MODE:
                {   // No skipping needed
                    break;
                }
            case Mode.NOTE:
                {
                    NoteMode();
                    break;
                }
        }
    }

    /// <summary>
    /// A CLICK skip leaves the action running. Other skips replay the effect, then unregister the
    /// action and abort its children.
    /// </summary>
    public override void OnAbort(IAction.SkipMode mode)
    {
        if (mode == IAction.SkipMode.CLICK)
            return;

        SkipExecute();
        base.OnAbort(mode);
    }

    // Debug methods:
    public override string GetDescription()
    {
		// For CHANGE with the wait flag and mString "level2", this gives "CHANGE Wait level2". An
		// empty mString adds nothing.
		string debug_text = string.Empty;

		debug_text = mMode.ToString();
		debug_text += " " + base.GetDescription();
		if(mString.Length > 0) debug_text += " " + mString;

		return debug_text;
    }

    // Persistence methods:
    public override void WriteToXml()
    {
        Persistence instance = Persistence.GetInstance();
        instance.StartElement("LevelAction");

        base.WriteToXml();
        instance.WriteString("mMode", (int)mMode);
        // mString is stored under the key "mLevel" whatever the mode.
        instance.WriteString("mLevel", mString);
        instance.WriteString("mPlayDoorSound", mPlayDoorSound ? "1" : "0");
        // The default (-1, -1) means no fade override and is written as an empty string.
        if (mFadeOverride.x != -1f || mFadeOverride.y != -1f)
            instance.WriteString("mFadeOverride", mFadeOverride);
        else
            instance.WriteString("mFadeOverride", string.Empty);

        instance.EndElement();
    }


    public enum Mode { CHANGE, MONDAY, AUTOSAVE, EVENT_INCREMENT, VARIABLE_SET, VARIABLE_UNSET, SEND_MESSAGE, ENTER_DROP_MODE, NOTE };

    public bool mPlayDoorSound = false;
    /// <summary>
    /// Actions built with the parameterless constructor default to MONDAY.
    /// </summary>
    public Mode mMode = Mode.MONDAY;
    public string mString = string.Empty;
    /// <summary>
    /// (-1, -1) means no override. ReadFromXml restores this value when the saved field is missing
    /// or short.
    /// </summary>
    public Vector2 mFadeOverride = new Vector2(-1, -1);
    /// <summary>
    /// Reads the mode and mString. mPlayDoorSound and mFadeOverride are optional: each is read only
    /// when the reader's current element has that name, so data without them keeps false and (-1,
    /// -1).
    /// </summary>
    public static LevelAction ReadFromXml()
    {
        LevelAction action = new LevelAction();
        Persistence instance = Persistence.GetInstance();

        action.mMode = (Mode)int.Parse(instance.ReadElementValue("mMode"));
        action.mString = instance.ReadElementValue("mLevel");
        action.mFadeOverride = new Vector2(-1, -1);
        instance.ReadNext();
        instance.ReadNext();
        if (instance.ReadElementName() == "mPlayDoorSound")
        {
            string val = instance.ReadElementValue("mPlayDoorSound");
            if (val != null && val.Length > 0)
                action.mPlayDoorSound = val == "1" ? true : false;

            instance.ReadNext();
            instance.ReadNext();
            if (instance.ReadElementName() == "mFadeOverride")
            {
                string val2 = instance.ReadElementValue("mFadeOverride");
                // The value written for "no override" is empty, so a value of three characters or
                // fewer leaves the default. A written vector is longer than that.
                if (val2.Length > 3)
                    action.mFadeOverride = Helpers.ParseVector2(val2);
                else
                    action.mFadeOverride = new Vector2(-1, -1);

                instance.ReadNext();
                instance.ReadNext();
            }
        }

        return action;
    }
}
