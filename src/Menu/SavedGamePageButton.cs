/*
 * Pages the saved-game grid one line of slots per click, keeping the page in a static value that
 * SavedGameButton reads.
 */
using UnityEngine;

public class SavedGamePageButton : MenuButton 
{
	public bool mMoveUp = false;
	public static int sCurrentPage = 0;
	
	public static void ResetPage()
	{
		sCurrentPage = 0;
	}
	
	public static void SetPage(int page)
	{
		sCurrentPage = page;
	}
	
	public static int GetPage()
	{
		return sCurrentPage;
	}
	
	// Use this for initialization
	public override void  Startup ()
	{

	}	
	
	public override void Execute ()
	{
		int nextPage = sCurrentPage;
		
		SavedGameButton.ClearSelection();
		
		if (mMoveUp)
		{
			nextPage++;
		}
		else
		{
			nextPage--;
		}

		// The page changes only when UpdateButtons accepts the new page. Clicking before the first
		// page or past the last game leaves it unchanged.
		if (SavedGameButton.UpdateButtons(nextPage))
			sCurrentPage = nextPage;
	}
}
