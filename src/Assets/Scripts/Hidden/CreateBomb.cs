/*
 * Handles adding items to a pot. Each accepted item increments a saved count under
 * "homeMadeBombComponentsCount". The carried inventory object changes from 567 to 568 when the
 * count reaches 1, and from 568 to 569 when it reaches 5. Two GameData flags stop ordinals 738/812
 * and 561 from being added twice. Every path ends in EndExecution, which pops an input state,
 * matching the push in RunPotLock, and then calls the stored callback.
 */
using UnityEngine;

public class CreateBomb: MonoBehaviour 
{
	private int mvPanInventoryObjectID 				= 567;
	private int mvIntermediateBombInventoryObjectID = 568;
	private int mvFinalBombInventoryObjectID 		= 569;
	private long mvBombCreatedPhraseID				= 6100311185;
	
	private int mvPotFrameIndex;
	
	MultiplexedAnimation.Callback	mvCallback;

	public void RunBombPreparation(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		if ((parameters.mParameters != null) && (parameters.mParameters.Length > 1))
		{
			// int.Parse throws a FormatException on a non-numeric parameter.
			int objOrdinal = int.Parse(parameters.mParameters[1]);			
			if ((objOrdinal == 738) || (objOrdinal == 812))
			{
				// si ya se ha anadido, cartel y fuera
				if(GameData.IsSetVariable("FertilizerAddedToPot"))
				{
					DialogAction.ShowForegroundPhrase(6100311108L, EndExecution);
					return;
				}
		
				GameData.SetVariable("FertilizerAddedToPot");	
				Inventory.GetInstance().DropObject(objOrdinal);
				
				if(objOrdinal == 738)
				{
					// For 738 the object swap happens before the count is incremented. A count of
					// 0 means this is the first component, and 4 means the fifth. The new object
					// keeps the old one's background frame index.
					int numBombComponents = GetNumBombComponents();
					
					if(numBombComponents == 0)
					{
						mvPotFrameIndex = Inventory.GetInstance().GetObject(mvPanInventoryObjectID).mBGFrameIndex;
						Inventory.GetInstance().DropObject(mvPanInventoryObjectID);
						Inventory.GetInstance().CarryObject(mvIntermediateBombInventoryObjectID, mvPotFrameIndex);
					}
					else if(numBombComponents == 4)
					{
						mvPotFrameIndex = Inventory.GetInstance().GetObject(mvIntermediateBombInventoryObjectID).mBGFrameIndex;
						Inventory.GetInstance().DropObject(mvIntermediateBombInventoryObjectID);
						Inventory.GetInstance().CarryObject(mvFinalBombInventoryObjectID, mvPotFrameIndex);
					}
					
					// Shows two phrases in sequence, then continues in FertilizerExecution.
					DialogAction.ShowForegroundPhrase(6100311171L, FertilizerSecondPhrase);					
				}
				else
				{
					NormalExecution();
				}
			}
			
			else if(parameters.mParameters[1] == "561")
			{
				// si ya se ha anadido, cartel y fuera
				
				if(GameData.IsSetVariable("MatchesAddedToPot"))
				{
					DialogAction.ShowForegroundPhrase(6100311108L, EndExecution);
					return;
				}
				
				GameData.SetVariable("MatchesAddedToPot");
				NormalExecution();
			}
		}
		else
		{
			NormalExecution ();
		}
	}
	
	public static int GetNumBombComponents()
	{
		int numBombComponents = 0;

		if (SaveGameManager.ContainsKey("homeMadeBombComponentsCount"))
		{
			// The -1 default is never used, because ContainsKey is checked first; a missing key
			// yields 0.
			numBombComponents = SaveGameManager.GetInt("homeMadeBombComponentsCount",-1);
		}

		return numBombComponents;
	}
	
	public void FertilizerSecondPhrase()
	{
		DialogAction.ShowForegroundPhrase(6100311107L, FertilizerExecution);
	}
	
	public void FertilizerExecution()
	{
		int numBombComponents = GetNumBombComponents();
		
		numBombComponents++;
		
		SaveGameManager.SetInt("homeMadeBombComponentsCount", numBombComponents);
		
		// mvPotFrameIndex is refreshed only when the count was 0 or 4. Otherwise it keeps the
		// value from an earlier call.
		Inventory.GetInstance().CarryObject(812, mvPotFrameIndex+1);
		
		// Only a count of 5 shows the completion phrase before ending; every other count ends at
		// once.
		if(numBombComponents == 1)
		{	
			EndExecution();
		}
		else
		if(numBombComponents == 5)
		{
			ShowPhrase();
		}
		else
		{	
			EndExecution();
		}
	}
	
	public void NormalExecution()
	{	
		int numBombComponents = GetNumBombComponents();
		
		numBombComponents++;
		
		SaveGameManager.SetInt("homeMadeBombComponentsCount", numBombComponents);
						
		// Unlike the 738 path, these swaps happen after the increment and without a frame index.
		if(numBombComponents == 1)
		{
			Inventory.GetInstance().DropObject(mvPanInventoryObjectID);
			Inventory.GetInstance().CarryObject(mvIntermediateBombInventoryObjectID);
			EndExecution();
		}
		else
		if(numBombComponents == 5)
		{
			Inventory.GetInstance().DropObject(mvIntermediateBombInventoryObjectID);
			Inventory.GetInstance().CarryObject(mvFinalBombInventoryObjectID);
			ShowPhrase();
		}
		else
		{
			EndExecution();
		}
	}

	private void EndExecution()
	{
		InputManager.Pop();
		mvCallback();
	}
	
	private void ShowPhrase()
	{
		DialogAction.ShowForegroundPhrase(mvBombCreatedPhraseID, EndExecution);
	}

	public void	RunPotLock(MessageInfo.MessageParameters parameters)
	{
		InputManager.Push(InputManager.LOCK_ACTION);
		parameters.mCallback();
	}
}
