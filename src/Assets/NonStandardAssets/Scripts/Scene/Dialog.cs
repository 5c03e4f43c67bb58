using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Dialog
{
    public int mID;
    public DialogOption[] mOptions;
    public bool mAutoLockInput = true;
    public int mNoOptionsEvent = -1;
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
        this.OptionsStartupSetup(0, 0, string.Empty);
    }

    protected static Dialog.CharacterDialogID[] sCharacters = null;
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
    protected static void ReadCharacters()
    {
        UnityEngine.Object @object = Resources.Load("charactersID", typeof(TextAsset));
        Dialog.sCharacters = new Dialog.CharacterDialogID[0];
        if (@object == null)
        {
            return;
        }
        string[] array = ((TextAsset)@object).text.Split(new char[]
        {
            '\n'
        });
        string[] array2 = null;
        int num = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i].Length >= 3)
            {
                num++;
            }
        }
        Dialog.sCharacters = new CharacterDialogID[num];
        char[] separator = new char[]
        {
            ' '
        };
        int num2 = 0;
        int num3 = 0;
        while (num2 < array.Length)
        {
            if (array[num2].Length >= 3)
            {
                array2 = array[num2].Split(separator, 2);
                if (array2.Length >= 2)
                {
                    if (array2[1].LastIndexOf("\r") > 0)
                    {
                        array2[1] = array2[1].Substring(0, array2[1].Length - 1);
                    }
                    Dialog.sCharacters[num3] = default(Dialog.CharacterDialogID);
                    Dialog.sCharacters[num3].mID = int.Parse(array2[0]);
                    Dialog.sCharacters[num3].mName = array2[1];
                    num3++;
                }
            }
            num2++;
        }
    }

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

    public static string[] GetStrings()
    {
        string[] array = new string[Dialog.kCharacters.Length];
        for (int i = 0; i < Dialog.kCharacters.Length; i++)
        {
            array[i] = Dialog.kCharacters[i].mName;
        }
        return array;
    }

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

    protected void OptionsStartupSetup(int deleted, int active, string executions)
    {
        if (!Dialog.IsInitialized(this.mID))
        {
            this.InitMasks(ref deleted, ref active, ref executions);
            Dialog.WriteRemoveStatus(this.mID, deleted);
            Dialog.WriteActiveStatus(this.mID, active);
            Dialog.WriteExecutionNumber(this.mID, executions);
        }
        else
        {
            int num = Dialog.ReadActiveStatus(this.mID);
            int num2 = Dialog.ReadRemoveStatus(this.mID);
            string text = Dialog.ReadExecutionNumber(this.mID);
            for (int i = 0; i < this.mOptions.Length; i++)
            {
                this.mOptions[i].mIsActive = ((1 << i & num) != 0);
                this.mOptions[i].mIsDeleted = ((1 << i & num2) != 0);
                if (text.Length <= i)
                {
                    this.mOptions[i].mTimesChosen = 0;
                }
                else
                {
                    this.mOptions[i].mTimesChosen = int.Parse(text.Substring(i, 1));
                }
            }
            if (text.Length < this.mOptions.Length)
            {
                int missing = this.mOptions.Length - text.Length;
                for (int j = 0; j < missing; j++)
                {
                    text += "0";
                }
                Dialog.WriteExecutionNumber(this.mID, text);
            }
        }
    }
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
                        string[] array = this.mOptions[i].mPhrase.Split(new char[]
                        {
                            DialogAction.kPhraseChunkEndDelimiter
                        });
                        for (int j = 0; j < array.Length - 1; j++)
                        {
                            string[] array2 = array[j].Split(DialogAction.kPhraseChunkDelimiter, StringSplitOptions.None);
                            if (array2.Length > 0)
                            {
                                text += array2[0];
                            }
                        }
                        text += array[array.Length - 1];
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

    public int GetAbsoluteSelectedIndex(int selected)
    {
        int num = -1;
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (!this.mOptions[i].mIsDeleted)
            {
                if (this.mOptions[i].mIsActive)
                {
                    num++;
                    if (num == selected)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    public void ChoseOption(int number, IEvent.ActionBranchFinishCallback callback)
    {
        int num = 0;
        int num2 = -1;
        number++;
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (this.mOptions[i].mIsActive)
            {
                if (!this.mOptions[i].mIsDeleted)
                {
                    num++;
                    if (num == number)
                    {
                        num2 = i;
                        break;
                    }
                }
            }
        }
        if (num2 > -1)
        {
            this.mOptions[num2].Chose(this.mID, callback);
            try
            {
                char[] array = Dialog.ReadExecutionNumber(this.mID).ToCharArray();
                char c = Mathf.Clamp(this.mOptions[num2].mTimesChosen, 0, 9).ToString()[0];
                array[num2] = c;
                Dialog.WriteExecutionNumber(this.mID, new string(array));
            }
            catch (Exception)
            {
            }
        }
        else if (callback != null)
        {
            callback(false);
        }
    }

    public void NoOptionsExecuteEvent(DialogManager.EndDialogCallback callback)
    {
        IEvent @event = Persistence.GetEvent(this.mNoOptionsEvent);
        if (@event == null)
        {
            if (callback != null)
            {
                callback(-1);
            }
        }
        else
        {
            this.mvCallback = callback;
            @event.ExecuteActions(IEvent.EventMode.NORMAL, new IEvent.ActionBranchFinishCallback(this.Callback), null);
        }
    }

    public void Callback(bool aborted)
    {
        if (this.mvCallback != null)
        {
            this.mvCallback(-1);
        }
    }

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

    public static int ReadRemoveStatus(int id)
    {
        return SaveGameManager.GetInt("DIALOG_" + id + "_DEL", -1);
    }

    public static void WriteRemoveStatus(int id, int option, bool status)
    {
        int num = Dialog.ReadRemoveStatus(id);
        int num2 = 1 << option;
        if (status)
        {
            num |= num2;
        }
        else
        {
            num2 = ~num2;
            num &= num2;
        }
        Dialog.WriteRemoveStatus(id, num);
    }

    public static void WriteRemoveStatus(int id, int mask)
    {
        SaveGameManager.SetInt("DIALOG_" + id + "_DEL", mask);
    }

    public static int ReadActiveStatus(int id)
    {
        return SaveGameManager.GetInt("DIALOG_" + id + "_ACT", -1);
    }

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


    protected static int CalculateMask(int option, bool status, int currentMask)
    {
        int num = 1 << option;
        int result = currentMask;
        if (status)
        {
            result = (currentMask | num);
        }
        else
        {
            num = ~num;
            result = (currentMask & num);
        }
        return result;
    }


    protected static string CalculatePendingString(int option, bool status, string currentPending)
    {
        string text = currentPending;
        if (text.Length == 0)
        {
            text = option.ToString() + "_" + ((!status) ? "0" : "1");
        }
        else
        {
            string text2 = text;
            text = text2 + " " + option.ToString() + "_" + ((!status) ? "0" : "1");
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

    public bool AllChosen(int[] options)
    {
        bool flag = true;
        for (int i = options.Length - 1; i >= 0 && flag; i--)
        {
            flag &= (this.mOptions[options[i]].mTimesChosen > 0);
        }
        return flag;
    }

    public bool NoActiveOptions()
    {
        bool flag = true;
        for (int i = this.mOptions.Length - 1; i >= 0 && flag; i--)
        {
            flag &= (!this.mOptions[i].mIsActive);
        }
        return flag;
    }

    public bool NoActiveOptionsExcept(int id)
    {
        bool flag = true;
        for (int i = this.mOptions.Length - 1; i >= 0 && flag; i--)
        {
            if (id != i)
            {
                flag &= (!this.mOptions[i].mIsActive);
            }
        }
        return flag;
    }
    private void InitMasks(ref int deleted, ref int active, ref string executionString)
    {
        char[] array = new char[this.mOptions.Length];
        for (int i = 0; i < this.mOptions.Length; i++)
        {
            if (this.mOptions[i].mIsActive)
            {
                active |= 1 << (i & 31);
            }
            if (this.mOptions[i].mIsDeleted)
            {
                deleted |= 1 << (i & 31);
            }
            array[i] = Mathf.Clamp(this.mOptions[i].mTimesChosen, 0, 9).ToString()[0];
        }
        executionString = new string(array);
    }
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
        string attribute = instance.GetAttribute("n");
        if (attribute != string.Empty && attribute != "0")
        {
            int num = int.Parse(attribute);
            instance.ReadNext();
            dialog.mOptions = new DialogOption[num];
            for (int i = 0; i < num; i++)
            {
                dialog.mOptions[i] = DialogOption.ReadFromXml();
            }
            Dialog.UpdatePending(dialog);
            dialog.OptionsStartupSetup(0, 0, string.Empty);
        }
        return dialog;
    }

    public static void UpdatePending(Dialog d)
    {
        string text = Dialog.ReadPendingStatus(d.mID);
        if (text != null)
        {
            if (text.Length != 0)
            {
                string[] array = text.Split(new char[]
                {
                    ' '
                });
                string[] array2 = null;
                for (int i = 0; i < array.Length; i++)
                {
                    array2 = array[i].Split(new char[]
                    {
                        '_'
                    });
                    int num = int.Parse(array2[0]);
                    bool flag = array2[1] == "1";
                    if (d.mOptions.Length > num)
                    {
                        d.mOptions[num].mIsActive = flag;
                    }
                }
                Dialog.ErasePending(d.mID);
                return;
            }
        }
    }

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

    public struct CharacterDialogID
    {
        public int mID;
        public string mName;
    }
}
