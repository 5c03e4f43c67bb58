/*
 * Condition bound to one dialog from DialogManager, with the test chosen by mMode. DIALOG_TIMES
 * compares how often one option was chosen against a threshold. DIALOG_OPTIONS_CHOSEN requires a
 * set of options all chosen. NO_DIALOG_OPTIONS_ACTIVE requires no active option other than one.
 * mIntOptions packs option indices and the threshold differently per mode, and it is persisted as
 * space-separated text.
 */
using System;
using UnityEngine;

public class DialogCondition : Condition
{
    public DialogCondition.ConditionMode mMode;
    /// <summary>
    /// Index passed to DialogManager.GetDialog; it is -1 until set.
    /// </summary>
    public int mDialog = -1;
    /// <summary>
    /// In DIALOG_TIMES, [0] is the option index and [1] the threshold. In DIALOG_OPTIONS_CHOSEN the
    /// whole array goes to AllChosen. In NO_DIALOG_OPTIONS_ACTIVE, [0] is the option exempted.
    /// </summary>
    public int[] mIntOptions;
    /// <summary>
    /// Read only by DIALOG_TIMES: true tests strictly greater than the threshold, false tests
    /// strictly less than it.
    /// </summary>
    public bool mBoolean;

    public DialogCondition()
    {
    }

    #region Enumerations
    public enum ConditionMode
    {
        DIALOG_TIMES, DIALOG_OPTIONS_CHOSEN, NO_DIALOG_OPTIONS_ACTIVE
    };
    #endregion
    #region Functions
    public override Condition Clone()
    {
        DialogCondition lClone = new DialogCondition();
        lClone.mMode = mMode;
        lClone.mDialog = mDialog;
        // A null array stays null in the clone. Otherwise the elements go into a new array, so the
        // clone and the original do not share it.
        if (mIntOptions != null)
        {
            lClone.mIntOptions = new int[mIntOptions.Length];
            for (int i = 0; i < mIntOptions.Length; i++)
            {
                lClone.mIntOptions[i] = mIntOptions[i];
            }
        }
        lClone.mBoolean = mBoolean;
        return lClone;
    }

    public override bool CheckCondition(IEvent.EventMode eventMode)
    {
        bool lCondition = false;
        switch (mMode)
        {
            case ConditionMode.DIALOG_TIMES:
                lCondition = DialogTimes();
                break;
            case ConditionMode.DIALOG_OPTIONS_CHOSEN:
                lCondition = OptionsChosen();
                break;
            case ConditionMode.NO_DIALOG_OPTIONS_ACTIVE:
                lCondition = NoDialogOptions();
                break;
        }
        return lCondition;
    }

    protected bool DialogTimes()
    {
        // Needs at least two entries in mIntOptions. For example, {2, 3} with mBoolean true passes
        // once option 2 has been chosen 4 or more times; a count of exactly 3 fails in both
        // directions.
        DialogOption lOption = DialogManager.GetInstance().GetDialog(mDialog).mOptions[mIntOptions[0]];
        bool lCondition = false;
        if (mBoolean)
        {
            lCondition = (lOption.mTimesChosen > mIntOptions[1]);
        }
        else
        {
            lCondition = (lOption.mTimesChosen < mIntOptions[1]);
        }
        return lCondition;
    }

    protected bool OptionsChosen()
    {
        Dialog lDialog = DialogManager.GetInstance().GetDialog(mDialog);
        return lDialog.AllChosen(mIntOptions);
    }

    protected bool NoDialogOptions()
    {
        Dialog lDialog = DialogManager.GetInstance().GetDialog(mDialog);
        return lDialog.NoActiveOptionsExcept(mIntOptions[0]);
    }

    public override void WriteToXml()
    {
        Persistence lPersistence = Persistence.GetInstance();
        lPersistence.StartElement("DialogCondition");
        base.WriteToXml();
        lPersistence.WriteString("mMode", (int)mMode);
        lPersistence.WriteString("mDialog", mDialog);
        // Joins the options with single spaces, so {1, 4, 7} is written as "1 4 7"; a null or
        // empty array writes an empty string.
        String lOptions = String.Empty;
        if (mIntOptions != null &&
            mIntOptions.Length > 0)
        {
            lOptions = mIntOptions[0].ToString();
            for (int i = 1; i < mIntOptions.Length; i++)
            {
                lOptions += " " + mIntOptions[i];
            }
        }
        lPersistence.WriteString("mIntOptions", lOptions);
        lPersistence.WriteString("mBoolean", mBoolean);
        lPersistence.EndElement();
    }

    public static new DialogCondition ReadFromXml()
    {
        DialogCondition lCondition = new DialogCondition();
        Persistence lPersistence = Persistence.GetInstance();
        // Values are read in the same order WriteToXml writes them.
        lCondition.mMode = (ConditionMode)(int.Parse(lPersistence.ReadElementValue("mMode")));
        lCondition.mDialog = (int.Parse(lPersistence.ReadElementValue("mDialog")));
        // An empty value leaves mIntOptions null. Otherwise each space-separated token must parse
        // as an int, or int.Parse throws.
        String lOptions = lPersistence.ReadElementValue("mIntOptions");
        if (lOptions != null &&
            lOptions.Length > 0)
        {
            String[] lSeparate = lOptions.Split(' ');
            lCondition.mIntOptions = new int[lSeparate.Length];
            for (int i = 0; i < lSeparate.Length; i++)
            {
                lCondition.mIntOptions[i] = int.Parse(lSeparate[i]);
            }
        }
        // Only the exact text "0" reads as false; any other value reads as true.
        lCondition.mBoolean = (lPersistence.ReadElementValue("mBoolean") == "0" ? false : true);
        return lCondition;
    }

    public override string GetDescription()
    {
        // The enum concatenates as its name, giving for example "D:DIALOG_TIMES".
        return "D:" + mMode;
    }
    #endregion
}
