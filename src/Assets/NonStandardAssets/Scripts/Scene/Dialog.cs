/*
 * Holds one branching dialog's option list and keeps each option's per-save state in
 * SaveGameManager under keys built from the dialog ID: an active bitmask (_ACT), a removed bitmask
 * (_DEL), a one-digit-per-option times-chosen string (_EXE) and a pending list (_PEN) for changes
 * made before the dialog was first set up. A dialog is built from XML or the full constructor.
 * OptionsStartupSetup then either seeds the save keys from the loaded option flags or overwrites
 * those flags from the save. At runtime the caller asks for the visible strings, maps the player's
 * visible choice back to an array index and calls ChoseOption, which runs the option and records
 * its count. Static helpers also expose a lazily loaded character table read from a text resource.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Dialog
{
    /// <summary>
    /// Every save key for this dialog is built from this ID, so changing it detaches the dialog
    /// from its saved state.
    /// </summary>
    public int mID;
    public DialogOption[] mOptions;
    public bool mAutoLockInput = true;
    /// <summary>
    /// Event run by NoOptionsExecuteEvent when no option is active; a negative value means there is
    /// none.
    /// </summary>
    public int mNoOptionsEvent = -1;
    /// <summary>
    /// Keeps the caller's callback while the no-options event runs; a second call before that event
    /// finishes replaces it.
    /// </summary>
    private DialogManager.EndDialogCallback mvCallback;

    public Dialog()
	{
	}

    public Dialog(int id, DialogOption[] options, bool lockInput, int noOptionsActiveEvent)
	{
		this.mID = id;
		this.mOptions = options;
		this.mAutoLockInput = lockInput;
		this.mNoOptionsEvent = noOptionsActiveEvent;
        // The zeros and the empty string are the starting values that InitMasks ORs the option
        // flags into; they are used only when no save entry exists yet.
        this.OptionsStartupSetup(0, 0, string.Empty);
    }

    protected static Dialog.CharacterDialogID[] sCharacters = null;
    /// <summary>
    /// Loads the table on first access; later reads return the cached array.
    /// </summary>
    public static Dialog.CharacterDialogID[] kCharacters
    {
        get
        {
            if (Dialog.sCharacters == null)
            {
                Dialog.ReadCharacters();
            }
            return Dialog.sCharacters;
        }
    }
    /// <summary>
    /// Each resource line is "id name", split at the first space so the name may contain spaces:
    /// "12 Some Name" gives mID 12 and mName "Some Name". Lines shorter than three characters are
    /// skipped.
    /// </summary>
    protected static void ReadCharacters()
    {
        UnityEngine.Object asset = Resources.Load("charactersID", typeof(TextAsset));
        // An empty array is assigned first, so a missing resource leaves a non-null empty table
        // and kCharacters does not retry the load.
        Dialog.sCharacters = new Dialog.CharacterDialogID[0];
        if (asset == null)
        {
            return;
        }
        string[] lines = ((TextAsset)asset).text.Split(new char[]
        {
            '\n'
        });
        string[] parts = null;
        int count = 0;
        // The first pass only counts usable lines so the array can be sized before it is filled.
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length >= 3)
            {
                count++;
            }
        }
        Dialog.sCharacters = new CharacterDialogID[count];
        char[] separator = new char[]
        {
            ' '
        };
        int character = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length >= 3)
            {
                parts = lines[i].Split(separator, 2);
                if (parts.Length >= 2)
                {
                    // Drops a trailing carriage return left by CR-LF line endings, so names
                    // compare exactly.
                    if (parts[1].LastIndexOf("\r") > 0)
                    {
                        parts[1] = parts[1].Substring(0, parts[1].Length - 1);
                    }
                    Dialog.sCharacters[character] = default(Dialog.CharacterDialogID);
                    // int.Parse throws if the text before the first space is not a number.
                    Dialog.sCharacters[character].mID = int.Parse(parts[0]);
                    Dialog.sCharacters[character].mName = parts[1];
                    character++;
                }
            }
        }
    }

    /// <summary>
    /// Compares case-insensitively and scans from the end, so among duplicate names the last entry
    /// wins. Returns 0 when nothing matches.
    /// </summary>
    public static int GetCharacterID(string character)
    {
        for (int i = Dialog.kCharacters.Length - 1; i >= 0; i--)
        {
            if (Dialog.kCharacters[i].mName.ToLower() == character.ToLower())
            {
                return Dialog.kCharacters[i].mID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the first entry with the given ID, or a fixed default name when there is none.
    /// </summary>
    public static string GetCharacterString(int character)
    {
        for (int i = 0; i < Dialog.kCharacters.Length; i++)
        {
            if (character == Dialog.kCharacters[i].mID)
            {
                return Dialog.kCharacters[i].mName;
            }
        }
        return "Randal";
    }

    /// <summary>
    /// Names come out in table order, so an index here is the same index that GetCharacterIDByIndex
    /// and GetCharacterArrayIndex use.
    /// </summary>
    public static string[] GetStrings()
    {
        string[] array = new string[Dialog.kCharacters.Length];
        for (int i = 0; i < Dialog.kCharacters.Length; i++)
        {
            array[i] = Dialog.kCharacters[i].mName;
        }
        return array;
    }

    /// <summary>
    /// The index is not range-checked, so a value outside the table throws.
    /// </summary>
    public static int GetCharacterIDByIndex(int index)
    {
        return Dialog.kCharacters[index].mID;
    }

    public static int GetCharacterArrayIndex(int id)
    {
        for (int i = 0; i < Dialog.kCharacters.Length; i++)
        {
            if (id == Dialog.kCharacters[i].mID)
            {
                return i;
            }
        }
        return -1;
    }

    public static int GetCharacterArrayIndex(string name)
    {
        for (int i = 0; i < Dialog.kCharacters.Length; i++)
        {
            if (name.ToLower() == Dialog.kCharacters[i].mName.ToLower())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// On first setup, InitMasks builds the masks and digit string from the option flags and writes
    /// them to the save. Afterwards, bit i of each saved mask sets option i, and character i of the
    /// execution string is parsed as its count. Example: an active mask of 5 (binary 101) over
    /// three options makes options 0 and 2 active and option 1 inactive. An int holds at most 32
    /// option bits.
    /// </summary>
    protected void OptionsStartupSetup(int deleted, int active, string executions)
    {
        // Initialisation is judged by the _ACT key alone.
        if (!Dialog.IsInitialized(this.mID))
        {
            this.InitMasks(ref deleted, ref active, ref executions);
            Dialog.WriteRemoveStatus(this.mID, deleted);
            Dialog.WriteActiveStatus(this.mID, active);
            Dialog.WriteExecutionNumber(this.mID, executions);
        }
        else
        {
            int activeMask = Dialog.ReadActiveStatus(this.mID);
            int removedMask = Dialog.ReadRemoveStatus(this.mID);
            string savedExecutions = Dialog.ReadExecutionNumber(this.mID);
            for (int i = 0; i < this.mOptions.Length; i++)
            {
                this.mOptions[i].mIsActive = ((1 << i & activeMask) != 0);
                this.mOptions[i].mIsDeleted = ((1 << i & removedMask) != 0);
                // Options past the end of the saved string start with a count of 0.
                if (savedExecutions.Length <= i)
                {
                    this.mOptions[i].mTimesChosen = 0;
                }
                else
                {
                    this.mOptions[i].mTimesChosen = int.Parse(savedExecutions.Substring(i, 1));
                }
            }
            // Pads the saved string with '0' to one digit per option so ChoseOption can write at
            // any index: "21" for four options becomes "2100".
            if (savedExecutions.Length < this.mOptions.Length)
            {
                int missing = this.mOptions.Length - savedExecutions.Length;
                for (int j = 0; j < missing; j++)
                {
                    savedExecutions += "0";
                }
                Dialog.WriteExecutionNumber(this.mID, savedExecutions);
            }
        }
    }
    /// <summary>
    /// An option is visible when it is active and not deleted. Order is kept, so position i in the
    /// result is the visible index the selection UI returns. A phrase containing the chunk
    /// delimiter is split at each chunk end delimiter. From every chunk but the last, only the text
    /// before the first chunk delimiter is kept. The last chunk is appended whole.
    /// </summary>
    public string[] GetCurrentStrings()
    {
        List<string> list = new List<string>();
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (!this.mOptions[i].mIsDeleted)
            {
                if (this.mOptions[i].mIsActive)
                {
                    if (this.mOptions[i].mPhrase.Contains(DialogAction.kPhraseChunkDelimiter[0]))
                    {
                        string text = string.Empty;
                        string[] chunks = this.mOptions[i].mPhrase.Split(new char[]
                        {
                            DialogAction.kPhraseChunkEndDelimiter
                        });
                        for (int j = 0; j < chunks.Length - 1; j++)
                        {
                            string[] parts = chunks[j].Split(DialogAction.kPhraseChunkDelimiter, StringSplitOptions.None);
                            if (parts.Length > 0)
                            {
                                text += parts[0];
                            }
                        }
                        text += chunks[chunks.Length - 1];
                        list.Add(text);
                    }
                    else
                    {
                        list.Add(this.mOptions[i].mPhrase);
                    }
                }
            }
        }
        return list.ToArray();
    }

    public XMLTextReader.Phrase GetSelectedPhrase(int selected)
    {
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (!this.mOptions[i].mIsDeleted)
            {
                if (this.mOptions[i].mIsActive)
                {
                    return XMLTextReader.GetPhrase(this.mOptions[i].mPhraseID);
                }
            }
        }
        return new XMLTextReader.Phrase();
    }

    /// <summary>
    /// Maps a visible index back to an array index using the same visibility rule as
    /// GetCurrentStrings. With options [active, deleted, active], selected 1 returns 2. Returns -1
    /// when selected is beyond the visible count.
    /// </summary>
    public int GetAbsoluteSelectedIndex(int selected)
    {
        int shown = -1;
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (!this.mOptions[i].mIsDeleted)
            {
                if (this.mOptions[i].mIsActive)
                {
                    shown++;
                    if (shown == selected)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// number is the 0-based visible index. It is incremented so that it can be compared with the
    /// 1-based running count of visible options.
    /// </summary>
    public void ChoseOption(int number, IEvent.ActionBranchFinishCallback callback)
    {
        int shown = 0;
        int chosen = -1;
        number++;
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (this.mOptions[i].mIsActive)
            {
                if (!this.mOptions[i].mIsDeleted)
                {
                    shown++;
                    if (shown == number)
                    {
                        chosen = i;
                        break;
                    }
                }
            }
        }
        if (chosen > -1)
        {
            // Chose raises mTimesChosen on the paths that run an option, so the count written
            // below already includes this choice.
            this.mOptions[chosen].Chose(this.mID, callback);
            try
            {
                char[] executions = Dialog.ReadExecutionNumber(this.mID).ToCharArray();
                // One character per option, clamped to 0-9, so an option chosen 12 times is stored
                // as '9'. Any exception here, such as an index past the end of the saved string,
                // is swallowed and the option still runs.
                executions[chosen] = Mathf.Clamp(this.mOptions[chosen].mTimesChosen, 0, 9).ToString()[0];
                Dialog.WriteExecutionNumber(this.mID, new string(executions));
            }
            catch (Exception)
            {
            }
        }
        else if (callback != null)
        {
            // No visible option matched, so the caller is told the branch finished without being
            // aborted.
            callback(false);
        }
    }

    /// <summary>
    /// If the event is not found, the callback gets -1 at once. Otherwise the callback is kept in
    /// mvCallback and reported through Callback when the event's actions finish.
    /// </summary>
    public void NoOptionsExecuteEvent(DialogManager.EndDialogCallback callback)
    {
        IEvent noOptionsEvent = Persistence.GetEvent(this.mNoOptionsEvent);
        if (noOptionsEvent == null)
        {
            if (callback != null)
            {
                callback(-1);
            }
        }
        else
        {
            this.mvCallback = callback;
            noOptionsEvent.ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.Callback), null);
        }
    }

    /// <summary>
    /// Always reports -1, whatever the value of aborted.
    /// </summary>
    public void Callback(bool aborted)
    {
        if (this.mvCallback != null)
        {
            this.mvCallback(-1);
        }
    }

    /// <summary>
    /// Writes the save first and then the in-memory flag, so both agree afterwards.
    /// </summary>
    public void SetOptionActiveStatus(int option, bool status)
    {
        Dialog.WriteActiveStatus(this.mID, option, status);
        this.mOptions[option].mIsActive = status;
    }

    public void SetOptionRemoveStatus(int option, bool status)
    {
        Dialog.WriteRemoveStatus(this.mID, option, status);
        this.mOptions[option].mIsDeleted = status;
    }

    public static bool IsInitialized(int dialogId)
    {
        return SaveGameManager.ContainsKey("DIALOG_" + dialogId + "_ACT");
    }

    /// <summary>
    /// Yields -1 when the key is missing, which reads as every bit set.
    /// </summary>
    public static int ReadRemoveStatus(int id)
    {
        return SaveGameManager.GetInt("DIALOG_" + id + "_DEL", -1);
    }

    /// <summary>
    /// Read-modify-write of one bit. With no _DEL key the read gives -1, so setting any bit keeps
    /// -1, and clearing bit 2 gives ~4.
    /// </summary>
    public static void WriteRemoveStatus(int id, int option, bool status)
    {
        int mask = Dialog.ReadRemoveStatus(id);
        int bit = 1 << option;
        if (status)
        {
            mask |= bit;
        }
        else
        {
            mask &= ~bit;
        }
        Dialog.WriteRemoveStatus(id, mask);
    }

    public static void WriteRemoveStatus(int id, int mask)
    {
        SaveGameManager.SetInt("DIALOG_" + id + "_DEL", mask);
    }

    public static int ReadActiveStatus(int id)
    {
        return SaveGameManager.GetInt("DIALOG_" + id + "_ACT", -1);
    }

    /// <summary>
    /// Returns the empty string when nothing is queued.
    /// </summary>
    public static string ReadPendingStatus(int id)
    {
        if (!SaveGameManager.ContainsKey("DIALOG_" + id + "_PEN"))
        {
            return string.Empty;
        }
        return SaveGameManager.GetString("DIALOG_" + id + "_PEN");
    }

    public static void ErasePending(int id)
    {
        SaveGameManager.RemoveKey("DIALOG_" + id + "_PEN");
    }


    /// <summary>
    /// A missing _ACT key reads as -1, meaning the dialog has not been set up yet. In that case the
    /// change is queued in the pending list, to be applied by UpdatePending when the dialog loads.
    /// Otherwise the bit is updated in the stored mask.
    /// </summary>
    public static void WriteActiveStatus(int id, int option, bool status)
    {
        int currentMask = Dialog.ReadActiveStatus(id);
        if (currentMask < 0)
        {
            string currentPending = Dialog.ReadPendingStatus(id);
            Dialog.WritePendingStatus(id, Dialog.CalculatePendingString(option, status, currentPending));
        }
        else
        {
            Dialog.WriteActiveStatus(id, CalculateMask(option, status, currentMask));
        }
    }


    /// <summary>
    /// Example: option 3 set true on mask 5 gives 13; set false on 13 gives 5 again.
    /// </summary>
    protected static int CalculateMask(int option, bool status, int currentMask)
    {
        int bit = 1 << option;
        int result = currentMask;
        if (status)
        {
            result = (currentMask | bit);
        }
        else
        {
            result = (currentMask & ~bit);
        }
        return result;
    }


    /// <summary>
    /// Entries are "option_state" joined by single spaces, for example "2_1 4_0".
    /// </summary>
    protected static string CalculatePendingString(int option, bool status, string currentPending)
    {
        string text = currentPending;
        if (text.Length == 0)
        {
            text = option.ToString() + "_" + ((!status) ? "0" : "1");
        }
        else
        {
            text += " " + option.ToString() + "_" + ((!status) ? "0" : "1");
        }
        return text;
    }

    public static void WritePendingStatus(int id, string data)
    {
        SaveGameManager.SetString("DIALOG_" + id + "_PEN", data);
    }

    public static void WriteActiveStatus(int id, int mask)
    {
        SaveGameManager.SetInt("DIALOG_" + id + "_ACT", mask);
    }

    public static string ReadExecutionNumber(int id)
    {
        return SaveGameManager.GetString("DIALOG_" + id + "_EXE");
    }

    public static void WriteExecutionNumber(int id, string executions)
    {
        SaveGameManager.SetString("DIALOG_" + id + "_EXE", executions);
    }

    /// <summary>
    /// options holds indices into mOptions. Returns true for an empty list, and the loop stops at
    /// the first option never chosen.
    /// </summary>
    public bool AllChosen(int[] options)
    {
        bool allChosen = true;
        for (int i = options.Length - 1; i >= 0 && allChosen; i--)
        {
            allChosen &= (this.mOptions[options[i]].mTimesChosen > 0);
        }
        return allChosen;
    }

    /// <summary>
    /// Looks only at the active flag; deleted options still count if they are active.
    /// </summary>
    public bool NoActiveOptions()
    {
        bool noneActive = true;
        for (int i = this.mOptions.Length - 1; i >= 0 && noneActive; i--)
        {
            noneActive &= (!this.mOptions[i].mIsActive);
        }
        return noneActive;
    }

    /// <summary>
    /// id is an option array index that is left out of the check.
    /// </summary>
    public bool NoActiveOptionsExcept(int id)
    {
        bool noneActive = true;
        for (int i = this.mOptions.Length - 1; i >= 0 && noneActive; i--)
        {
            if (id != i)
            {
                noneActive &= (!this.mOptions[i].mIsActive);
            }
        }
        return noneActive;
    }
    /// <summary>
    /// ORs bit i into active or deleted for option i on top of the values passed in. The execution
    /// string gets one digit per option, clamped to 0-9.
    /// </summary>
    private void InitMasks(ref int deleted, ref int active, ref string executionString)
    {
        char[] executions = new char[this.mOptions.Length];
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (this.mOptions[i].mIsActive)
            {
                active |= 1 << i;
            }
            if (this.mOptions[i].mIsDeleted)
            {
                deleted |= 1 << i;
            }
            executions[i] = Mathf.Clamp(this.mOptions[i].mTimesChosen, 0, 9).ToString()[0];
        }
        executionString = new string(executions);
    }
    /// <summary>
    /// Reads the elements in a fixed order: ID, autolock, an optional NoOptionsEvent, then Options
    /// with an "n" count attribute. When n is missing or "0", mOptions stays null and
    /// OptionsStartupSetup is not run.
    /// </summary>
    public static Dialog ReadFromXml()
    {
        Dialog dialog = new Dialog();
        Persistence instance = Persistence.GetInstance();
        dialog.mID = int.Parse(instance.ReadElementValue("ID"));
        instance.ReadNext();
        dialog.mAutoLockInput = instance.ReadElementValue("autolock") != "0";
        instance.ReadNext();
        instance.ReadNext();
        if (instance.mvXmlReader.Name == "NoOptionsEvent")
        {
            dialog.mNoOptionsEvent = int.Parse(instance.ReadElementValue("NoOptionsEvent"));
        }
        instance.MoveToNextElement("Options");
        string optionCount = instance.GetAttribute("n");
        if (optionCount != string.Empty && optionCount != "0")
        {
            int count = int.Parse(optionCount);
            instance.ReadNext();
            dialog.mOptions = new DialogOption[count];
            for (int i = 0; i < count; i++)
            {
                dialog.mOptions[i] = DialogOption.ReadFromXml();
            }
            // Queued changes are applied before setup, so they alter the flags that InitMasks
            // writes into the first saved masks.
            Dialog.UpdatePending(dialog);
            dialog.OptionsStartupSetup(0, 0, string.Empty);
        }
        return dialog;
    }

    /// <summary>
    /// Applies each queued "option_state" entry to the in-memory active flags and skips indices
    /// past the option count. The key is then erased so each entry is applied only once.
    /// </summary>
    public static void UpdatePending(Dialog d)
    {
        string pending = Dialog.ReadPendingStatus(d.mID);
        if (pending != null)
        {
            if (pending.Length != 0)
            {
                string[] entries = pending.Split(new char[]
                {
                    ' '
                });
                string[] parts = null;
                for (int i = 0; i < entries.Length; i++)
                {
                    parts = entries[i].Split(new char[]
                    {
                        '_'
                    });
                    int option = int.Parse(parts[0]);
                    bool active = parts[1] == "1";
                    if (d.mOptions.Length > option)
                    {
                        d.mOptions[option].mIsActive = active;
                    }
                }
                Dialog.ErasePending(d.mID);
            }
        }
    }

    /// <summary>
    /// Writes the same element order ReadFromXml expects. A null or empty option list is written as
    /// an Options element with n="0". StartIDObject may assign the ID, which is stored back and
    /// returned.
    /// </summary>
    public virtual int WriteToXml()
    {
        Persistence instance = Persistence.GetInstance();
        this.mID = instance.StartIDObject("Dialog", this.mID);
        instance.WriteString("autolock", (!this.mAutoLockInput) ? "0" : "1");
        instance.WriteString("NoOptionsEvent", this.mNoOptionsEvent.ToString());
        if (this.mOptions != null)
        {
            if (this.mOptions.Length != 0)
            {
                instance.StartElement("Options", "n", this.mOptions.Length.ToString());
                for (int i = 0; i < this.mOptions.Length; i++)
                {
                    this.mOptions[i].WriteToXml(i);
                }
                instance.EndElement();
            }
            else
            {
                instance.StartElement("Options", "n", "0");
                instance.EndElement();
            }
        }
        else
        {
            instance.StartElement("Options", "n", "0");
            instance.EndElement();
        }
        instance.EndElement();
        return this.mID;
    }

    /// <summary>
    /// One row of the character table: a numeric ID and a display name.
    /// </summary>
    public struct CharacterDialogID
    {
        public int mID;
        public string mName;
    }
}
