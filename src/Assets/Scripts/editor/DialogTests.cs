/// <summary>
/// Builds a sample Dialog with three options whose ids equal their array index; each is active, not
/// deleted, never chosen and carries one event of value 1. GetDialogOption does not store its
/// string argument. sTimesExecuted is not read or written by these methods.
/// </summary>
public class DialogTests {
    public static int sTimesExecuted = 0;

    public static Dialog GetDialog() {
        string[] options = new string[3]{"I am rubber, you are glue...", "Not.", "I'm shakin'! I'm shakin'!"};
        DialogOption[] dialogOptions = new DialogOption[options.Length];

        for(int i = 0; i < dialogOptions.Length; ++i) {
            dialogOptions[i] = GetDialogOption(i, options[i]);
        }

        Dialog dialog = new Dialog(0, dialogOptions, false, -1);
        
        return dialog;
    }

    public static DialogOption GetDialogOption(int id, string str) {
        DialogOption dialogOption = new DialogOption();
        dialogOption.mID = id;
        dialogOption.mIsActive = true;
        dialogOption.mIsDeleted = false;
        dialogOption.mTimesChosen = 0;
        dialogOption.mEvents = new int[1];
        dialogOption.mEvents[0] = 1;

        return dialogOption;
    }
}
