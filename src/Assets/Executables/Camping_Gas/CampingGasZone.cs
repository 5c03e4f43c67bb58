/*
 * Handles a camping stove that the player lights by dropping item 283, and the objects placed on
 * its stand. Lighting only happens once "loopMelLadron_2" is set: the character walks to the
 * stove, DestinationCallBack locks input, and RunPickUp lights it, sets "LitCampingGas", swaps the
 * canister zones, turns a placed water bottle or corn into the boiling or popcorn version, and
 * frees input. Stand drops arrive as messages whose completion callback is kept in mvCallback and
 * called immediately, when the cocktail phrase ends or when the popcorn animation ends.
 * DelayedSound reads "name_seconds" strings.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class CampingGasZone : InteractiveZone
{
    
    public tk2dAnimatedSprite mHirviendo;
    
    public tk2dAnimatedSprite mPopcorn;
    public int mMakePopCornPhraseID;
    
    public int mPutCocktailPhraseID;
    public int mPutCocktailLitCampGasPhraseID;
    
    public InteractiveZone mGasCanister;
    public InteractiveZone mGasCanisterLit;
    
    /// <summary>
    /// Completion callback from the latest stand message. It is read by CocktailPhraseEndCallback
    /// and PopCornAnimationEndCallback, and RunPickUp clears it before its own popcorn run.
    /// </summary>
    private MultiplexedAnimation.Callback mvCallback;
    
    public override void Startup()
    {
        base.Startup();
        
        // When the scene loads with the stove already lit, the fire sound restarts and the visuals
        // are restored after a short delay.
        if (GameData.IsSetVariable("LitCampingGas"))
        {
            SoundReference.Play("fuego");
            
            StartCoroutine("WaitForIzones");
        }
    }
    
    private IEnumerator WaitForIzones()
    {
        //Wait a bit for IZonesManager:Awake ocurr.
        yield return new WaitForSeconds(0.2f);
        
        // A visible popcorn sprite is set straight to the frame "palomitas0040" rather than
        // replaying its animation.
        if (mPopcorn.renderer.enabled)
        {
            mPopcorn.SetSprite("palomitas0040");
        }
        
        // GetZone can return null here, so it is checked before mVisibility is read.
        if (IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2") != null
            && IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2").mVisibility)
        {
            SoundReference.Play("Burbujas agua hirviendo");
        }
    }
    
    public override bool DropInventoryObject(InventoryObject inventoryObject, int objectIndex)
    {
        bool dragDropResult = false;
        
        // Item 283 is always consumed here and reports true, even when it is refused. There are
        // three cases: before "loopMelLadron_2" a "not available" phrase plays, if the stove is
        // unlit the character walks over to light it, and if it is already lit a "not correct"
        // phrase plays.
        if (inventoryObject.mID == 283)
        {
            dragDropResult = true;
            
            if (!GameData.IsSetVariable("loopMelLadron_2"))
            {
                StartCoroutine("RunPhraseNotAvailableForUse");
            }
            else if (!GameData.IsSetVariable("LitCampingGas"))
            {
                // DestinationCallBack runs when the walk to (-500, -194) ends, whether it arrived
                // or was cancelled.
                CharacterController2D.GetCharacter().ForceDestination(new Vector3(-500.0f, -194.0f, 0.0f), true, true, DestinationCallBack);
            }
            else
            {
                StartCoroutine("RunPhraseNotUseCorrect");
            }
        }
        else
        {
            dragDropResult = base.DropInventoryObject(inventoryObject, objectIndex);
        }
        
        return dragDropResult;
    }
    
    public void DestinationCallBack(bool cancelled)
    {
        // A cancelled walk leaves input unlocked and the stove unlit.
        if (cancelled) return;
        
        // This lock is released only by the FreeLock at the end of RunPickUp.
        InputManager.Lock(InputManager.LOCK_ACTION);
        CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);
        
        StartCoroutine("RunPickUp");
    }
    
    public void CampingGasStandDropObjectTrigger(MessageInfo.MessageParameters parameters)
    {
        // Stored first so that the phrase and popcorn callbacks, which run later, can complete
        // this message. mParameters[1] names the object placed.
        this.mvCallback = parameters.mCallback;
        
        if (GameData.IsSetVariable("LitCampingGas"))
        {
            if (parameters.mParameters[1] == "BottleFilledWithWater")
            {
                // The string "Burbujas agua hirviendo_0.1" splits at '_' inside DelayedSound into
                // a sound name and a delay, so that sound plays 0.1 s later.
                StartCoroutine("DelayedSound", "Burbujas agua hirviendo_0.1");
                
                Inventory.sInstance.DropObject(259);
                
                IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2").SetStatus(true);
                IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2").SetVisibility(true);
                this.mHirviendo.Play();

                // The bottle completes the message at once. Corn waits for the popcorn animation,
                // and the cocktail waits for its phrase to end.
                parameters.mCallback();
            }
            else if (parameters.mParameters[1] == "CornRests")
            {
                StartCoroutine("DelayedSound", "Palomitas_0.1");
                
                Inventory.sInstance.DropObject(206);
                
                // mvCallback is left for PopCornAnimationEndCallback to call once the popcorn
                // animation finishes.
                this.StartCoroutine("PalomitasDelay");
            }
            else if (parameters.mParameters[1] == "Cocktail")
            {
                // The character is disabled and switched to its puppet for the phrase.
                // CocktailPhraseEndCallback reverses both.
                CharacterController2D.GetCharacter().SetStatus(false);
                CharacterController2D.GetCharacter().FastPuppetSwitch(true);
                
                AudioSource dummy = new AudioSource();
                Vector2 phraseData = DialogAction.ShowPhrase(this.mPutCocktailLitCampGasPhraseID,
                                                             false,
                                                             false,
                                                             ref dummy,
                                                             CocktailPhraseEndCallback,
                                                             true,
                                                             true);
            }
        }
        else
        {
            // While the stove is unlit, objects are only placed through their plain zones.
            // RunPickUp later checks those zones to decide what to heat.
            if (parameters.mParameters[1] == "BottleFilledWithWater")
            {
                Inventory.sInstance.DropObject(259);
                
                IZonesManager.GetIZonesManager().GetZone("botellaLlena_2").SetStatus(true);
                IZonesManager.GetIZonesManager().GetZone("botellaLlena_2").SetVisibility(true);
                
                parameters.mCallback();
            }
            else if (parameters.mParameters[1] == "CornRests")
            {
                
                Inventory.sInstance.DropObject(206);
                
                IZonesManager.GetIZonesManager().GetZone("bolRestosMaiz_2").SetStatus(true);    
                IZonesManager.GetIZonesManager().GetZone("bolRestosMaiz_2").SetVisibility(true);
                
                parameters.mCallback();
            }
            else if (parameters.mParameters[1] == "Cocktail")
            {
                CharacterController2D.GetCharacter().SetStatus(false);
                CharacterController2D.GetCharacter().FastPuppetSwitch(true);
                
                AudioSource dummy = new AudioSource();
                Vector2 phraseData = DialogAction.ShowPhrase(this.mPutCocktailPhraseID,
                                                             false,
                                                             false,
                                                             ref dummy,
                                                             CocktailPhraseEndCallback,
                                                             true,
                                                             true);
            }
        }
        
    }
    
    public void CocktailPhraseEndCallback()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        // The character is restored before the stored message is completed.
        CharacterController2D.GetCharacter().SetStatus(true);	
        
        this.mvCallback();
    }
    
    /// <summary>
    /// Replaces the corn-rests zone with the popcorn bowl and plays the popcorn animation. After 1
    /// s, while that animation still runs, it shows the popcorn phrase in puppet mode. The
    /// animation end and the phrase end are handled by separate callbacks.
    /// </summary>
    private IEnumerator PalomitasDelay()
    {
        IZonesManager.GetIZonesManager().GetZone("bolRestosMaiz_2").SetStatus(false);
        IZonesManager.GetIZonesManager().GetZone("bolRestosMaiz_2").SetVisibility(false);             
        
        IZonesManager.GetIZonesManager().GetZone("bolPalomitas_2").SetStatus(true);
        IZonesManager.GetIZonesManager().GetZone("bolPalomitas_2").SetVisibility(true);
        
        this.mPopcorn.animationCompleteDelegate = this.PopCornAnimationEndCallback;
        this.mPopcorn.Play();
        
        yield return new WaitForSeconds(1.0f);
        
        CharacterController2D.GetCharacter().FastPuppetSwitch(true);
        AudioSource dummy = new AudioSource(); 
        Vector2 phraseData = DialogAction.ShowPhrase(this.mMakePopCornPhraseID,
                                                     false,
                                                     false,
                                                     ref dummy,
                                                     this.MakePopCornPhraseEndCallback,
                                                     true,
                                                     true);


    }
    
    public void MakePopCornPhraseEndCallback()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
    }
    
    private void PopCornAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
        // The delegate is cleared so that a later Play of this sprite does not call back again.
        this.mPopcorn.animationCompleteDelegate = null;
        
        // The null check covers popcorn started by RunPickUp, which clears mvCallback first.
        if (this.mvCallback != null)
            this.mvCallback();
    }
    
    /// <summary>
    /// Plays the match sound, then lights the stove after 0.5 s. The bottle check comes before the
    /// corn check, so if both have been placed only the bottle is heated.
    /// </summary>
    private IEnumerator RunPickUp()
    {
        SoundReference.Play("CERILLA enciende");
        
        yield return new WaitForSeconds(0.5f);
        
        IZonesManager.SetZoneVisibility("fuego_empenyos2", true);
        SoundReference.Play("fuego");
        GameData.SetVariable("LitCampingGas");
        
        mGasCanister.SetStatus(false);
        mGasCanister.SetVisibility(false);
        mGasCanisterLit.SetStatus(true);
        mGasCanisterLit.SetVisibility(true);
        
        if (IZonesManager.GetIZonesManager().GetZone("botellaLlena_2").mStatus)
        {
            StartCoroutine("DelayedSound", "Burbujas agua hirviendo_0.1"); 
            
            IZonesManager.GetIZonesManager().GetZone("botellaLlena_2").SetStatus(false);
            IZonesManager.GetIZonesManager().GetZone("botellaLlena_2").SetVisibility(false);
            
            IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2").SetStatus(true);
            IZonesManager.GetIZonesManager().GetZone("botellaLlenaHirviendo_2").SetVisibility(true);
            
            this.mHirviendo.Play();
        }
        else if (IZonesManager.GetIZonesManager().GetZone("bolRestosMaiz_2").mStatus)
        {
            StartCoroutine("DelayedSound", "Palomitas_0.1");
            
            // Corn waits 1 s more before popping, then 0.2 s after PalomitasDelay starts, so input
            // stays locked through the start of the popcorn.
            yield return new WaitForSeconds(1.0f);
            
            // No event waits for this popcorn: the one that put the corn here was called back then.
            this.mvCallback = null;
            this.StartCoroutine("PalomitasDelay");
            
            yield return new WaitForSeconds(0.2f);
        }
        
        yield return null;
        
        // Releases the lock taken in DestinationCallBack.
        InputManager.FreeLock();
    }
    
    private IEnumerator DelayedSound(string sound_time)
    {
        // The format is "name_seconds". Only split[0] and split[1] are used, so a name containing
        // '_' would leave split[1] not a number.
        string[] split = sound_time.Split('_');
        
        // The invariant culture makes "0.1" parse as 0.1 whatever the device locale.
        yield return new WaitForSeconds(float.Parse(split[1], CultureInfo.InvariantCulture));
        
        SoundReference.Play(split[0]);
    }
    
    /// <summary>
    /// Puts the character in talk mode, waits 0.1 s, shows the phrase, waits for its duration
    /// (phraseInfo.y), then switches talk mode again. RunPhraseNotAvailableForUse follows the same
    /// steps with another phrase.
    /// </summary>
    private IEnumerator RunPhraseNotUseCorrect()
    {
        AudioSource channel = null;
        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
        yield return new WaitForSeconds(0.1f);
        Vector2 phraseInfo = DialogAction.ShowPhrase(910032834, true, true, ref channel, null);
        yield return new WaitForSeconds(phraseInfo.y);
        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
        yield return new WaitForSeconds(0.1f);
    }
    
    private IEnumerator RunPhraseNotAvailableForUse()
    {
        AudioSource channel = null;
        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
        yield return new WaitForSeconds(0.1f);
        Vector2 phraseInfo = DialogAction.ShowPhrase(2154420, true, true, ref channel, null);
        yield return new WaitForSeconds(phraseInfo.y);

        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK, null, null);
        yield return new WaitForSeconds(0.1f);
    }
}
