/*
 * Drives a creature that comes out of a sewer, hides and re-emerges as the player moves, and a
 * scripted hammer-throw sequence that knocks it out. RunKoalaController plays the emerge clip and
 * sets a saved flag. DelayedAwake checks that flag, so reloading the scene brings the creature
 * back. After it emerges, CheckDistance polls the player's distance every frame, with mpIsAnimated
 * keeping a new clip from starting while one is still playing. ThrowHammer stops that loop and
 * starts a chain of animations and phrases, each started from the previous one's callback, with
 * mTmpPhraseInfo and mTmpAudioSource carried along the chain. The chain ends with Callback3144374,
 * which enables the knocked-out and hammer zones.
 */
using UnityEngine;
using System.Collections;

public class KoalaController : MonoBehaviour
{
	#region data members
	public tk2dAnimatedSprite mKoalaSprite;
	public InteractiveZone mIZone;	
	/// <summary>
	/// Hide radius. It is set in world units and squared in Awake so it can be compared with
	/// SqrMagnitude.
	/// </summary>
	public float mRadius = 200;
	/// <summary>
	/// Reappear radius, also squared. A value above mRadius leaves a gap between the two radii
	/// where nothing changes state.
	/// </summary>
	public float mRadius2 = 200;
	public Vector3 mPosition = Vector3.zero;
	public tk2dAnimatedSprite mRandal, mObreroMartillo;
	public InteractiveZone mKoalaKOZone, mMartilloZone;
	public NPC mRandalNPC;
	public Transform mRandalEyesTarget;	
	public NPC mObreroNPC;
	public tk2dAnimatedSprite mBobPainting;
	
	protected MessageInfo.MessageParameters mpParams;
	/// <summary>
	/// True while a hide or emerge clip is playing. CheckDistance starts nothing new until
	/// AnimationComplete clears it.
	/// </summary>
	protected bool mpIsAnimated;
    #endregion members
	
	#region methods
	void Awake()
	{
		// Squaring is done once here. With 200, the limit becomes 40000, so a player 150 units
		// away (22500) is inside it.
		mRadius *= mRadius;
		mRadius2 *= mRadius2;
		StartCoroutine("DelayedAwake");
	}
	
	private IEnumerator DelayedAwake()
	{
		// The 0.1 s delay lets other components finish their setup before the saved flag is read
		// and acted on.
		yield return new WaitForSeconds(0.1f);
		if (GameData.IsSetVariable("KoalaCloacaActivo"))
		{
			// Empty parameters mean SalirComplete finds no callback and skips straight to the
			// distance loop.
			RunKoalaController(new MessageInfo.MessageParameters(null, null));
		}	
	}

    public void RunKoalaController(MessageInfo.MessageParameters parameters)
	{	
		mpParams = parameters;
		mIZone.SetVisibility(true);
		mKoalaSprite.animationCompleteDelegate = SalirComplete;
		mKoalaSprite.Play("KoalaSalirCloaca");
		mKoalaSprite.animationEventDelegate = KoalaEvents;     
		// The flag persists the emerged state so DelayedAwake can restore it on the next load.
		GameData.SetVariable("KoalaCloacaActivo");
	}

	public void KoalaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "golpeKoala")
		{
			SoundReference.Play("GOLPE KOALA");
		}
		else if (frame.eventInfo == "GritoKoala")
		{
			SoundReference.Play("GritoKoala");
		}
		else if (frame.eventInfo.Equals("caeMartillo"))
		{
			SoundReference.Play("CaeMartilloSuelo");
		}
	}

	public void SalirComplete(tk2dAnimatedSprite sprite, int id)
	{
		mKoalaSprite.animationCompleteDelegate = null;
		mKoalaSprite.animationEventDelegate = KoalaLamerAnimationEventCallback;
		mKoalaSprite.Play("KoalaLamer");
		mIZone.SetStatus(true);

        // The null check covers the restore path from DelayedAwake. Resetting afterwards makes
        // sure the caller's callback runs only once.
        if (mpParams.mCallback != null)
        {
            mpParams.mCallback();
            mpParams = new MessageInfo.MessageParameters(null, null);
        }

        StartCoroutine("CheckDistance");
    }
	
	public void KoalaLamerAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
    {
        if (frame.eventInfo.Equals("lame"))
		{
			SoundReference.Play("KOALA CHUPA");
		}
    }

    private IEnumerator CheckDistance()
    {
        // Nothing sets active to false, so the loop runs until StopAllCoroutines in ThrowHammer
        // ends it.
        bool active = true;
        bool hidden = false;
        Transform randalTransform = CharacterController2D.GetCharacter().transform;
        float distanceSquared = 0;

        while(active)
        {
            distanceSquared = Vector3.SqrMagnitude(randalTransform.position - mPosition);
            if (!mpIsAnimated)
            {
                // The creature hides when the player comes inside mRadius and reappears only once
                // they are at least mRadius2 away. With both at 200, a player at exactly 200 units
                // makes it reappear.
                if (!hidden && distanceSquared < mRadius)
                {
                    mKoalaSprite.animationCompleteDelegate = AnimationComplete;
                    mpIsAnimated = true;
                    mKoalaSprite.Play("KoalaEsconderse");
                    hidden = true;
					// The interactive zone is switched off while hidden. AnimationComplete turns
					// it back on only after the emerge clip ends.
					mIZone.SetStatus(false);
                }
                else if (hidden && distanceSquared >= mRadius2)
                {
                    mKoalaSprite.animationCompleteDelegate = AnimationComplete;
                    // The renderer must be re-enabled here because the end of the hide clip turned
                    // it off.
                    mKoalaSprite.renderer.enabled = true;
                    mpIsAnimated = true;
                    mKoalaSprite.Play("KoalaSalirCloaca");
                    hidden = false;
                }
            }
            yield return null;
        }
    }
    
	public void AnimationComplete(tk2dAnimatedSprite sprite, int id)
    {

		// The clip name decides the follow-up. After hiding, the sprite is made invisible; after
		// emerging, the idle "KoalaLamer" loop resumes and the zone becomes usable again.
		if (sprite.CurrentClip.name == "KoalaEsconderse")
		{
			mKoalaSprite.renderer.enabled = false;	
		} 
		else if (sprite.CurrentClip.name == "KoalaSalirCloaca")
		{
			mKoalaSprite.Play("KoalaLamer");
			mIZone.SetStatus(true);
		}
		
        // Clearing this flag lets CheckDistance react again on the next frame.
        mpIsAnimated = false;
        mKoalaSprite.animationCompleteDelegate = null;
    }

    public void ThrowHammer(MessageInfo.MessageParameters parameters)
    {		
		// Unsetting the flag stops DelayedAwake from bringing the creature back on a later load.
		GameData.UnsetVariable("KoalaCloacaActivo");
		mKoalaSprite.animationCompleteDelegate = null;
		// Stops CheckDistance so a hide or emerge clip cannot override the scripted sequence.
		StopAllCoroutines();
        mpParams = parameters;
		mRandal.renderer.enabled = true;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandal.animationEventDelegate = Events;
        mRandal.animationCompleteDelegate = CompleteRandal;
        mRandal.Play();
    }

	public void Events(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
    {
		if (frame.eventInfo == "PausaMartilloRobado")
        {
        }
		else if (frame.eventInfo == "RandalDubitativo")
        {
			SoundReference.Play("RandalMartilloEnAlto");
        }
    }

    public void CompleteRandal(tk2dAnimatedSprite sprite, int id)
    {
        mRandal.renderer.enabled = false;

        mRandalNPC.SetVisibility(true);
        mRandalNPC.SetStatus(true);

        // The NPC's pupils follow the target by its object name.
        mRandalNPC.PupilsFollow(mRandalEyesTarget.name);
       
		// The returned Vector2 is stored so Callback3144370 can pass its x, as an int, to
		// SetStatusSingle.
		mTmpPhraseInfo = DialogAction.ShowPhrase(3144370, true, true, ref mTmpAudioSource, Callback3144370);    
    }

	// Randal rememora el robo de su martillo
	private Vector2 mTmpPhraseInfo;
	private AudioSource mTmpAudioSource;
	
	public void Callback3144370() 
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mTmpPhraseInfo.x, true, true);
		// The next phrase waits until the "ChangeToNPC" multiplexed animation reports back.
		AnimationMux.StaticPlay("ChangeToNPC", ChangeNPCCallback);
	}
	
	public void ChangeNPCCallback()
	{
		mTmpPhraseInfo = DialogAction.ShowPhrase(3144371, true, true, ref mTmpAudioSource, Callback3144371);
	}
	
	public void Callback3144371()
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mTmpPhraseInfo.x, true, true);
		StartCoroutine("Talk2"); 
	}
	
	private IEnumerator Talk2()
    {
        // Randal martillo arriba
        mRandal.renderer.enabled = true;

        mRandalNPC.SetVisibility(false);
        mRandalNPC.SetStatus(false);

        mObreroMartillo.renderer.enabled = true;

        // Bob deja de pintar
        mBobPainting.Stop();
        mBobPainting.animationEventDelegate = null;
        mObreroNPC.SetVisibility(false);

        mObreroMartillo.animationEventDelegate = ObreroMartilloAnimationEventCallback;
        mObreroMartillo.Play();

        // After 1.88 s a second Randal clip plays. Its completion delegate is cleared first so
        // CompleteRandal does not run again.
        yield return new WaitForSeconds(1.88f);

        mRandal.animationCompleteDelegate = null;
        mRandal.Play("KoalaAmagoMartillazoB");
    }

	public void ObreroMartilloAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo.Equals("RobaMartillo"))
        {
            SoundReference.Play("ObreroRobaMartillo");
        } 
		else if (frame.eventInfo.Equals("ObreroLanzarMartillo"))
        {
            SoundReference.Play("B LANZA MARTILLO");
			// The knockout clip starts at the throw frame. EndAllAnimations, on its completion,
			// continues the phrase chain.
			mKoalaSprite.animationEventDelegate = KoalaEvents;
            mKoalaSprite.animationCompleteDelegate = EndAllAnimations;
            mKoalaSprite.Play("KoalaKO");
        } 	
	}
	
	public void EndAllAnimations(tk2dAnimatedSprite sprite, int id)
    {   
        mRandal.renderer.enabled = false;
        CharacterController2D.GetCharacter().SetRendererStatus(true);
		// The player character is shown again and puppet-switched back to normal mode while the
		// closing phrases play.
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);

        // Obrero recoge martillo		
        mObreroMartillo.renderer.enabled = false;
        mObreroNPC.SetVisibility(true);

        mTmpPhraseInfo = DialogAction.ShowPhrase(3144372, true, true, ref mTmpAudioSource, Callback3144372);  
    }
	
	public void Callback3144372()
	{
		// The player's pupils turn to the worker before the next phrase.
		CharacterController2D.GetCharacter().PupilsFollow(mObreroNPC.GetEyeTransform().name);
		TextUI.sInstance.SetStatusSingle(false, (int)mTmpPhraseInfo.x, true, true);
		mTmpPhraseInfo = DialogAction.ShowPhrase(3144373, true, true, ref mTmpAudioSource, Callback3144373);	
	}
	
	public void Callback3144373()
	{
		TextUI.sInstance.SetStatusSingle(false, (int)mTmpPhraseInfo.x, true, true);
		mTmpPhraseInfo = DialogAction.ShowPhrase(3144374, true, true, ref mTmpAudioSource, Callback3144374);
	}
	
	public void Callback3144374()
	{
		// Closing step: it restarts the painting loop, hands control back through mpParams, then
		// swaps the creature's zone for the knocked-out and hammer zones.
		AnimationMux.StaticPlay("ChangeToAnim");
		mBobPainting.animationEventDelegate = BobPaintingAnimationEventCallback;
        mBobPainting.Play();	
		
		TextUI.sInstance.SetStatusSingle(false, (int)mTmpPhraseInfo.x, true, true);
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		
		// mpParams was filled in ThrowHammer. Resetting it afterwards keeps a second call from
		// reaching the same callback.
		mpParams.mCallback();
		mpParams = new MessageInfo.MessageParameters(null, null);

        mKoalaSprite.animationCompleteDelegate = null;
        mObreroMartillo.animationEventDelegate = null;
        mRandal.animationEventDelegate = null;
        mIZone.SetStatus(false);
        mIZone.SetVisibility(false);
		
        mKoalaKOZone.SetStatus(true);
		mKoalaKOZone.SetVisibility(true);
		
		// The knocked-out zone's own sprite is started so it shows the new state.
		mKoalaKOZone.GetComponent<tk2dAnimatedSprite>().Play();
		
		mMartilloZone.SetStatus(true);
		mMartilloZone.SetVisibility(true);
	}

	public void BobPaintingAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		// Each of the six tags plays the same sound, once for each tagged frame of the painting
		// clip.
		if (frame.eventInfo.Equals("pinta"))
        {
            SoundReference.Play("BobPinta");
        } 
		else if (frame.eventInfo.Equals("pinta2"))
        {
 			SoundReference.Play("BobPinta");
        } 
		else if (frame.eventInfo.Equals("pinta3"))
        {
           SoundReference.Play("BobPinta");
        } 
		else if (frame.eventInfo.Equals("pinta4"))
        {
            SoundReference.Play("BobPinta");
        } 
		else if (frame.eventInfo.Equals("pinta5"))
        {
           SoundReference.Play("BobPinta");		
        } 
		else if (frame.eventInfo.Equals("pinta6"))
        {
           SoundReference.Play("BobPinta");
		}
	}
	
    void OnDrawGizmosSelected()
    {
        // In play mode these spheres use the radii after Awake has squared them.
        Gizmos.DrawWireSphere(mPosition, mRadius);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(mPosition, mRadius2);
    }
	#endregion methods
}
