/*
 * Counts luck potion ingredients in save data, adding one on each run. When the count reaches
 * exactly 4 it deactivates one option in each of two dialog trees, and it returns control to the
 * sequencer on every run.
 */
using UnityEngine;

public class LuckPotionIngredientsCheck : MonoBehaviour
{
	public int mDialogTree1ID;
	public int mDialogTree2ID;
	
	public int mDialogTree1OptionID;
	public int mDialogTree2OptionID;
	
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunCheckLuckPotionIngredients(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		// With no saved key the count starts at 0, so the first call stores 1. Example: the fourth
		// call stores 4 and disables the options. A fifth call stores 5 and does not repeat it.
		int ingredientesObtenidos = 0;
		if(SaveGameManager.ContainsKey("luckPotionIngredientsCount"))
		{
			ingredientesObtenidos = SaveGameManager.GetInt("luckPotionIngredientsCount", -1);
		}
		
		ingredientesObtenidos += 1;
		SaveGameManager.SetInt("luckPotionIngredientsCount", ingredientesObtenidos);
		
		if(ingredientesObtenidos == 4)
		{
			DisableEventOptions();
		}
		
		mvCallback();
	}
	
	private void DisableEventOptions()
	{
		DialogManager.SetDialogOptionActiveStatus(mDialogTree1ID, mDialogTree1OptionID, false);
		DialogManager.SetDialogOptionActiveStatus(mDialogTree2ID, mDialogTree2OptionID, false);
	}
}
