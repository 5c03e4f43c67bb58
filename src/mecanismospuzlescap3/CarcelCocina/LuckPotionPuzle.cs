/*
 * Counts ingredient additions in a saved key and changes which pot zone is active at set counts.
 * The first addition swaps pot 1 for pot 2. The fourth swaps pot 2 for pot 3, plays a sound and
 * runs a persistence event; when that event ends, a variable is set and the caller resumes. Every
 * other count only stores the new number.
 */
using UnityEngine;

public class LuckPotionPuzle : MonoBehaviour
{
	public int mPotionIsReadyEventID;
	public InteractiveZone mPot1;
	public InteractiveZone mPot2;
	public InteractiveZone mPot3;
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunCheckLuckPotionIngredients(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		int luckPotionComponentsCount = 0;
		// With no saved key, the count starts at 0, so the first call stores 1. Counts 2 and 3
		// fall through to the final else.
		if (SaveGameManager.ContainsKey("luckPotionComponentsCount")) luckPotionComponentsCount = SaveGameManager.GetInt("luckPotionComponentsCount", -1);
		luckPotionComponentsCount++;
		SaveGameManager.SetInt("luckPotionComponentsCount", luckPotionComponentsCount);
		if (luckPotionComponentsCount == 1)
		{
			mPot1.SetVisibility(false);
			mPot1.SetStatus(false);
			mPot2.SetVisibility(true);
			mPot2.SetStatus(true);
			EndExecution();
		}
		else if (luckPotionComponentsCount == 4)
		{
			mPot2.SetVisibility(false);
			mPot2.SetStatus(false);
			mPot3.SetVisibility(true);
			mPot3.SetStatus(true);
            SoundReference.Play("SopaDeLaSuerteLista");
			// The caller resumes only when this event's actions end, through
			// LuckPotionIngredientsEnventEndCallback. The canceled flag is not read.
			Persistence.GetEvent(mPotionIsReadyEventID).ExecuteActions(IEvent.EventMode.NORMAL, LuckPotionIngredientsEnventEndCallback, null);
		}
		else
		{
			EndExecution();
		}
	}
	
	public void LuckPotionIngredientsEnventEndCallback(bool canceled)
	{
		GameData.SetVariable("PocionSuertePreparada_5");
		EndExecution();
	}
	
	/// <summary>
	/// Shared exit used by every branch.
	/// </summary>
	private void EndExecution()
	{
		mvCallback();
	}
}
