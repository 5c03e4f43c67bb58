/*
 * Lights the stove under whichever pot zone is active and replaces it with its heated form. Cold
 * becomes hot, cold with stock cubes becomes hot with soup, and contaminated becomes toxic. The
 * first two cases freeze the player in puppet mode and show the mKonamiCodePhrase phrase;
 * EndPhraseCallback releases the player and resumes the caller. The contaminated case goes through
 * EnableToxicZone instead. That method runs a persistence event whose end handler swaps Bruno's
 * peeling sprite for a coughing one, opens navmesh polygons and resumes the caller. With no pot
 * active, the caller resumes at once.
 */
using UnityEngine;

public class MakeSoup : MonoBehaviour
{
	public InteractiveZone mColdPot;
	public InteractiveZone mColdPotWithStockCubes;
	public InteractiveZone mHotPot;
	public InteractiveZone mHotPotWithSoup;
	public InteractiveZone mContaminatedPot;
	public InteractiveZone mToxicPot;
	public InteractiveZone mPotFire;
	public InteractiveZone mPotLitFire;
	public InteractiveZone mTurnOnFireButton;
	public int mPotTurnsToToxicEventID;
	public string mToxicEnabledVariableName = string.Empty;
	public int mKonamiCodePhrase;
	/// <summary>
	/// Navmesh polygon indexes switched on once the toxic event ends.
	/// </summary>
	public int[] mNavmeshZonesToEnableIndexes;
	public tk2dAnimatedSprite mBrunoAnimation;
	public tk2dAnimatedSprite mBrunoPelandoPatatasAnimation;
	private MultiplexedAnimation.Callback mvCallback;
	
	public void RunTurnOnPotsFire(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// The checks run in order, and the first active pot zone decides the branch.
		if (mColdPot.GetStatus())
		{
            // The one-try achievement depends on "JailKitchenHeaterFail", which FogonMecanismo
            // sets on an explicit reset. Unlike the two branches below, this branch does not check
            // Achievement18OK first.
            if (!GameData.IsSetVariable("JailKitchenHeaterFail"))
            {
                GameData.SetVariable("Achievement18OK");
                SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_18_COOCKING_MECHANISM_ONE_TRY);
            }
		    SoundReference.Play("FogonEncendido");
		    SoundReference.Play("AguaHirviendo");
			mColdPot.SetVisibility(false);
			mColdPot.SetStatus(false);
			mHotPot.SetVisibility(true);
			mHotPot.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);
			// The player stays in puppet mode and disabled until EndPhraseCallback reverses both.
			CharacterController2D.GetCharacter().FastPuppetSwitch(true);
			CharacterController2D.GetCharacter().SetStatus(false);
			// The audio source returned through ref is not used here.
			AudioSource aSource = null;
			DialogAction.ShowPhrase(mKonamiCodePhrase, false, false, ref aSource, EndPhraseCallback);
			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);
		}
		else if (mColdPotWithStockCubes.GetStatus())
		{
            if (!GameData.IsSetVariable("JailKitchenHeaterFail") && !GameData.IsSetVariable("Achievement18OK"))
            {
                GameData.SetVariable("Achievement18OK");
                SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_18_COOCKING_MECHANISM_ONE_TRY);
            }
		    SoundReference.Play("FogonEncendido");
            SoundReference.Play("AguaHirviendo");
            mColdPotWithStockCubes.SetVisibility(false);
			mColdPotWithStockCubes.SetStatus(false);
			mHotPotWithSoup.SetVisibility(true);
			mHotPotWithSoup.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);
			CharacterController2D.GetCharacter().FastPuppetSwitch(true);
			CharacterController2D.GetCharacter().SetStatus(false);
			AudioSource aSource = null;
			DialogAction.ShowPhrase(mKonamiCodePhrase, false, false, ref aSource, EndPhraseCallback);
			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);
		}
		else if (mContaminatedPot.GetStatus())
		{
            if (!GameData.IsSetVariable("JailKitchenHeaterFail") && !GameData.IsSetVariable("Achievement18OK"))
            {
                GameData.SetVariable("Achievement18OK");
                SteamManager.UnlockAchievement((int)SteamManager.Achievement.ACH_18_COOCKING_MECHANISM_ONE_TRY);
            }
		    SoundReference.Play("FogonEncendido");
		    SoundReference.Play("AguaHirviendo");
			mContaminatedPot.SetVisibility(false);
			mContaminatedPot.SetStatus(false);
			mToxicPot.SetVisibility(true);
			mToxicPot.SetStatus(true);
			mPotFire.SetVisibility(false);
			mPotFire.SetStatus(false);
			mPotLitFire.SetVisibility(true);
			mPotLitFire.SetStatus(true);
			mTurnOnFireButton.SetVisibility(false);
			mTurnOnFireButton.SetStatus(false);
			// No phrase is shown in this branch. The caller resumes from
			// EnableToxicZoneEventEndCallback.
			EnableToxicZone();
			IZonesManager.SetZoneVisibility("humo_olla_cocinacarcel_6", true);
		}
		else
		{
			// With no matching pot, no zones change and the caller resumes immediately.
			mvCallback();
		}
	}
	
	private void EndPhraseCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().SetStatus(true);
		mvCallback();
	}

	public void RunEnableToxicZone(MessageInfo.MessageParameters parameters)
	{
		// Entry point for turning the pot toxic without lighting the stove; it resumes through the
		// same event end handler.
		mvCallback = parameters.mCallback;
		
		EnableToxicZone();
	}
	
	private void EnableToxicZone()
	{
		GameData.SetVariable(mToxicEnabledVariableName);
		Persistence.GetEvent(mPotTurnsToToxicEventID).ExecuteActions(IEvent.EventMode.NORMAL, EnableToxicZoneEventEndCallback, null);
        SoundReference.Play("ReaccionToxica");
		IZonesManager.SetZoneVisibility("HumoToxico_cocinacarcel", true);
		// Unity's SendMessage calls a method named "AnimateTransparency" on the components of that
		// zone's GameObject.
		IZonesManager.GetIZonesManager().GetZone("HumoToxico_cocinacarcel").transform.SendMessage("AnimateTransparency");
	}
	
	private void EnableToxicZoneEventEndCallback(bool canceled)
	{
		// The peeling sprite is stopped and its zone hidden before the coughing zone and sprite
		// are shown.
		mBrunoPelandoPatatasAnimation.Stop();
		IZonesManager.SetZoneVisibility("Bruno - cocinero_Cocina6", false);
		IZonesManager.SetZoneVisibility("BrunoToser_Cocina", true);
		mBrunoAnimation.renderer.enabled = true;
		mBrunoAnimation.animationEventDelegate = BrunoAnimationEvents;
		mBrunoAnimation.Play();
		// Each listed index is enabled; an empty array enables none.
		for (int i = 0; i < mNavmeshZonesToEnableIndexes.Length; i++)
		{
			NavMeshStructure.SetPolygonStatus(mNavmeshZonesToEnableIndexes[i], true);
		}
		mvCallback();
	}
	
	/// <summary>
	/// Maps the coughing frame events to sounds, matching the mapping in StartingSoundsChecker.
	/// </summary>
	public void BrunoAnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "toser1") 
		{
			SoundReference.Play("BrunoTos1");
		}
		else if (frame.eventInfo == "toser2") 
		{
			SoundReference.Play("BrunoTos2");
		}
		else if (frame.eventInfo == "toser3") 
		{
			SoundReference.Play("BrunoTos3");
		}
	}
}
