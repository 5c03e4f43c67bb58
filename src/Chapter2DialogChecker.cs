/*
 * Switches chapter 2 dialog-tree options on and off according to GameData flags whose names, like
 * the tree and option ids, are set in the inspector. Both methods finish at once and call their
 * callback.
 */
using UnityEngine;

public class Chapter2DialogChecker : MonoBehaviour
{
    public string mCocktailObtainedVariableName = string.Empty;
    public string mLiquorShotsCompletedVariableName = string.Empty;
    public string mTrashDroppedVariableName = string.Empty;

    public int mDialogTreeID = 0;
    public int mDialogTreeRootOption = 0;
    public int mDialogTreeObtainCocktailOption = 0;
    public int mDialogTreeLiquorShotsOption = 0;

    MultiplexedAnimation.Callback mvCallback = null;

    /// <summary>
    /// The liquor-shots option is turned on while its completion flag is unset; otherwise it is
    /// left as it is.
    /// </summary>
    public void RunCheckMaiTaiObtained(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        if (!GameData.IsSetVariable(mLiquorShotsCompletedVariableName))
        {
            DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeLiquorShotsOption, true);
        }

        mvCallback();
    }

    public void RunCheckEnableDialogRootOption(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;

        // Only after the trash is dropped, and only while the cocktail or the shots are still
        // unfinished, are both sub-options hidden and the root option shown.
        if (GameData.IsSetVariable(mTrashDroppedVariableName))
        {
            if (!GameData.IsSetVariable(mCocktailObtainedVariableName) ||
                !GameData.IsSetVariable(mLiquorShotsCompletedVariableName))
            {
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeLiquorShotsOption, false);
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeObtainCocktailOption, false);
                DialogManager.SetDialogOptionActiveStatus(mDialogTreeID, mDialogTreeRootOption, true);
            }
        }

        mvCallback();
    }
}
