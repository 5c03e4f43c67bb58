/*
 * A singleton that owns the loaded dialogs by ID and drives the on-screen choice. ShowDialog
 * either ends at once with -1, runs the dialog's no-options event, or pushes the dialog and its
 * callback onto matching stacks and has TextUI show the visible option strings. TextUI reports the
 * chosen visible index to PickOptionCallback. That method records the index and the matching array
 * index, then has the top dialog run the option with EndDialog as its finish callback. EndDialog
 * pops both stacks and hands the last visible index to the caller's callback, so a dialog opened
 * from inside an option's event sits above the one that opened it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogManager
{
    public static DialogManager sInstance = null;
    private TextUI mvTextUI;
    private Dictionary<int, Dialog> mvDialogs;
    /// <summary>
    /// The two stacks are pushed and popped together, so the top callback always belongs to the top
    /// dialog.
    /// </summary>
    private Stack<DialogManager.EndDialogCallback> mvCurrentCallbacks = new Stack<DialogManager.EndDialogCallback>();
    private Stack<Dialog> mvCurrentDialogs = new Stack<Dialog>();
    private bool mIsActive;
    /// <summary>
    /// The visible index of the last pick, passed to end-of-dialog callbacks.
    /// </summary>
    private int mvLastOption;
    private bool mvLastDialogBottomBorder;

    /// <summary>
    /// The array index of the last pick, exposed through GetLastAbsoluteIndex.
    /// </summary>
    protected int mvLastAbsoluteOption;

    public DialogManager()
	{
		// Every construction replaces the shared instance.
		DialogManager.sInstance = this;
        this.mvTextUI = TextUI.sInstance;
        this.mvDialogs = new Dictionary<int, Dialog>();
    }

    public static DialogManager GetInstance()
    {
        if (DialogManager.sInstance == null)
        {
            DialogManager.sInstance = new DialogManager();
        }
        return DialogManager.sInstance;
    }

    public static int GetLastAbsoluteIndex()
    {
        if (DialogManager.sInstance == null)
        {
            return 0;
        }
        return DialogManager.sInstance.mvLastAbsoluteOption;
    }
    /// <summary>
    /// A later dialog with the same ID replaces an earlier one.
    /// </summary>
    public void Startup(Dialog[] dialogs)
    {
        if (dialogs == null)
        {
            return;
        }
        for (int i = 0; i < dialogs.Length; i++)
        {
            this.mvDialogs[dialogs[i].mID] = dialogs[i];
        }
    }
    /// <summary>
    /// An unknown ID, or all options inactive with no no-options event, ends at once with -1. All
    /// options inactive with such an event runs that event instead. Otherwise the dialog is shown.
    /// </summary>
    public static void ShowDialog(int id, bool lowerBorder, DialogManager.EndDialogCallback callback = null)
    {
        if (!DialogManager.sInstance.mvDialogs.ContainsKey(id))
        {
            if (callback != null)
            {
                callback(-1);
            }
        }
        else if (DialogManager.sInstance.mvDialogs[id].NoActiveOptions())
        {
            if (DialogManager.sInstance.mvDialogs[id].mNoOptionsEvent < 0)
            {
                if (callback != null)
                {
                    callback(-1);
                }
            }
            else
            {
                DialogManager.sInstance.mvDialogs[id].NoOptionsExecuteEvent(callback);
            }
        }
        else
        {
            DialogManager.sInstance.mIsActive = true;
            DialogManager.sInstance.mvCurrentDialogs.Push(DialogManager.sInstance.mvDialogs[id]);
            DialogManager.sInstance.mvCurrentCallbacks.Push(callback);
            DialogManager.sInstance.mvTextUI.ShowDialogOptions(DialogManager.sInstance.mvCurrentDialogs.Peek().GetCurrentStrings(), lowerBorder, new TextUI.DialogSelectionCallback(DialogManager.sInstance.PickOptionCallback));
            DialogManager.sInstance.mvLastDialogBottomBorder = lowerBorder;
        }
    }
    public static bool LastDialogWasBottom()
    {
        if (DialogManager.sInstance == null)
        {
            return true;
        }
        return DialogManager.sInstance.mvLastDialogBottomBorder;
    }

    public static void HideDialog()
    {
        if (DialogManager.sInstance == null)
        {
            return;
        }
        DialogManager.sInstance.EndDialog(true);
    }

    public static bool IsDialogActive()
    {
        return DialogManager.sInstance != null && DialogManager.sInstance.mIsActive;
    }

    public Dialog GetDialog(int id)
    {
        return this.mvDialogs[id];
    }

    /// <summary>
    /// For a dialog that is not loaded, the change goes straight to the save and is queued as
    /// pending if that dialog was never set up.
    /// </summary>
    public static void SetDialogOptionActiveStatus(int dialog, int option, bool status)
    {
        if (!DialogManager.sInstance.mvDialogs.ContainsKey(dialog))
        {
            Dialog.WriteActiveStatus(dialog, option, status);
        }
        else
        {
            DialogManager.sInstance.mvDialogs[dialog].SetOptionActiveStatus(option, status);
        }
    }

    public static void SetRemoveDialogOptionStatus(int dialog, int option, bool status)
    {
        if (!DialogManager.sInstance.mvDialogs.ContainsKey(dialog))
        {
            Dialog.WriteRemoveStatus(dialog, option, status);
        }
        else
        {
            DialogManager.sInstance.mvDialogs[dialog].SetOptionRemoveStatus(option, status);
        }
    }
    public void PickOptionCallback(int option)
    {
        this.mvLastOption = option;
        // Converts the visible pick to an array index before the option runs and its event can
        // change option visibility.
        this.mvLastAbsoluteOption = this.mvCurrentDialogs.Peek().GetAbsoluteSelectedIndex(option);
        this.mvCurrentDialogs.Peek().ChoseOption(option, new IEvent.ActionBranchFinishCallback(this.EndDialog));
    }

    /// <summary>
    /// Called both when an option's branch finishes and from HideDialog. An empty stack is only
    /// logged.
    /// </summary>
    protected void EndDialog(bool aborted)
    {
        this.mIsActive = false;
        if (this.mvCurrentDialogs.Count != 0)
        {
            this.mvCurrentDialogs.Pop();
        }
        else
        {
            Debug.Log("***** CHECK STACK ******");
        }
        if (this.mvCurrentCallbacks.Count != 0)
        {
            DialogManager.EndDialogCallback callback = this.mvCurrentCallbacks.Pop();
            if (callback != null)
            {
                callback(this.mvLastOption);
            }
        }
        else
        {
            Debug.Log("***** CHECK STACK ******");
        }
    }
    public delegate void EndDialogCallback(int intValue);
}
