/*
 * Runs a phone-call scene. It starts with an opening phrase and a ringing phone, then a
 * full-screen animation, a run of phone phrases, a reverse animation and a closing phrase.
 * StartMobile locks input, cursor and inventory and starts FirstCoroutine. Each coroutine or
 * animation callback starts the next: FirstCoroutine, then EndAnimationCallback, SecondCoroutine,
 * EndInvAnimationCallback and ThirdCoroutine. The phrases block on mvLock, which the Unlock
 * callback clears when a phrase finishes. ThirdCoroutine releases every lock, clears a save flag
 * and invokes the stored callback.
 */
using UnityEngine;
using System.Collections;

public class RandalMovilCalleTrabajo : MonoBehaviour
{
    #region members
    public string mAnimationName = "RandalMovil";
	
    /// <summary>
    /// The first phrase is mStartPhraseID. Phone phrases begin at mStartPhonePhraseID and run for
    /// mNumPhrases consecutive IDs across SecondCoroutine and ThirdCoroutine.
    /// </summary>
    public int mStartPhraseID = 114943;
	public int mStartPhonePhraseID = 114944;    
    public int mNumPhrases = 13;

    public tk2dAnimatedSprite mAnimation;
    public Transform mArmPupped;
    public AudioSource mTelephoneAudioSource;

	public Vector3 mTargetRandalPosition = new Vector3(441.3296f, -89.2086f, 475.3399f);
	
	/// <summary>
	/// Set to true before each phrase and cleared by Unlock, so the coroutines can wait on it frame
	/// by frame.
	/// </summary>
	private bool mvLock;
	private MultiplexedAnimation.Callback mvCallback;
    #endregion

    #region methods
    public void Awake()
    {
        StartCoroutine("AwakeCoroutine");
    }
    private IEnumerator AwakeCoroutine()
    {
        // Hiding has to wait until IZonesManager.sInstance exists, so this polls once per frame
        // until it does.
        while (IZonesManager.sInstance == null)
        {
            yield return null;
        }

        SetVisibility(false, false);
    }
	
    public void StartMobile(MessageInfo.MessageParameters parameters)
    {   
		mvCallback = parameters.mCallback;
		InputManager.Lock(InputManager.LOCK_DIALOG);
		Cursor.SetInstanceStatus(false);
		Inventory.SetInstanceLockedStatus(false, true);
        
		IZonesManager.SetZoneVisibility("murray_jadea_metro1", false);
        IZonesManager.SetZoneStatus("murray_jadea_metro1", false);
		
		StartCoroutine("FirstCoroutine");
    }
	
	private void Unlock()
	{
		mvLock = false;
	}
	
	private IEnumerator StartPhone(float phoneWait)
	{
		// The ring starts two seconds before the time passed in. For example, 5 gives a 3 s wait,
		// and any value of 2 or less gives no wait.
		yield return new WaitForSeconds(phoneWait - 2.0f);
		mTelephoneAudioSource.clip = SoundReference.GetSound("telefono");
		mTelephoneAudioSource.loop = true;
        mTelephoneAudioSource.Play();
	} 
	
    private IEnumerator FirstCoroutine()
    {   		
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);
		yield return new WaitForSeconds(0.2f);
		InputManager.Lock(InputManager.LOCK_DIALOG);
		InputManager.Push(InputManager.LOCK_ACTION);

		AudioSource audioSourcePhrase = null;

		mvLock = true;

        Vector2 parameters = DialogAction.ShowPhrase(mStartPhraseID, true, false, ref audioSourcePhrase, Unlock, false);
		// The y of the Vector2 returned by ShowPhrase sets when the ringing begins.
		StartCoroutine("StartPhone", parameters.y); 			
		
		while(mvLock)
			yield return null;
		
		// If the left button is held under LOCK_ACTION, the character is puppet-switched out of
		// talk mode at once. Otherwise SwitchToTalk is called again, and the loop below waits for
		// talk mode to end.
		if (InputManager.IsLeftButtonPressed(InputManager.LOCK_ACTION))
		{
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.TALK);
		}
		else
		{
			CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);
		}
		
		while(CharacterController2D.GetCharacter().IsInTalkMode())
			yield return null;        
				
		// This pops the LOCK_ACTION pushed earlier, so the push and pop stay balanced.
		InputManager.Pop();
		InputManager.Lock(InputManager.LOCK_DIALOG);
		
		// Instantaneo 
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().CancelPath();
		// The character is turned off, hidden and moved to mTargetRandalPosition while the
		// animation stands in for it.
		CharacterController2D.GetCharacter().SetPosition(mTargetRandalPosition);

		IZonesManager.SetZoneStatus("Randal_MobilePhoneWork", true);
		IZonesManager.SetZoneVisibility("Randal_MobilePhoneWork", true);
        SetVisibility(true, false);																							  	
		
		mAnimation.Play(mAnimationName);
        mAnimation.animationCompleteDelegate = EndAnimationCallback;
		mAnimation.animationEventDelegate = AnimationEvents;
    }

	public void AnimationEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNr)
	{
		if (frame.eventInfo == "stopTelephone")
		{			
			mTelephoneAudioSource.Stop();
			SoundReference.Play("SallyLlamadaMusica");
			// The music's pan level is set to 0 right after it starts, and then the sound system
			// is paused.
			SoundReference.GetConfig("SallyLlamadaMusica").mAudioSource.panLevel = 0.0f;
			SoundSystem.GetInstance().Pause();
		}
	}
	
    public void EndAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {
        // The main animation is hidden and the arm renderers are shown for the phone phrases.
        SetVisibility(false, true);     
        StartCoroutine("SecondCoroutine");
    }

    private IEnumerator SecondCoroutine()
    {
        AudioSource audioSourcePhrase = null;
        int index = 0;
        // The do-while shows at least one phrase and stops after mNumPhrases - 1. With 13, it
        // shows 114944 to 114955.
        do
        {            
            mvLock = true;
            DialogAction.ShowPhrase(mStartPhonePhraseID, true, false, ref audioSourcePhrase, Unlock);
			// The field itself advances, so ThirdCoroutine's phrase is the next ID, 114956 with
			// the defaults.
			mStartPhonePhraseID++;
			index++;
			
            while (mvLock)
                yield return null;

            yield return new WaitForSeconds(0.1f);
        }
        while (index < mNumPhrases - 1);

        SetVisibility(true, false);        
        // The reverse clip is named by adding "Inv" to mAnimationName.
        mAnimation.Play(mAnimationName + "Inv");
        mAnimation.animationCompleteDelegate = EndInvAnimationCallback;
    }

    public void EndInvAnimationCallback(tk2dAnimatedSprite sprite, int id)
    {
        StartCoroutine("ThirdCoroutine");
    }

    private IEnumerator ThirdCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        // The zone and both renderer groups are hidden before the character returns to view.
        IZonesManager.SetZoneStatus("Randal_MobilePhoneWork", false);
        IZonesManager.SetZoneVisibility("Randal_MobilePhoneWork", false);
        SetVisibility(false,false);
        
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		yield return null;
	
		// Talk 2: Teléfono
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);
		yield return new WaitForSeconds(0.1f);

		AudioSource audioSourcePhrase = null;

		mvLock = true;
        DialogAction.ShowPhrase(mStartPhonePhraseID, true, false, ref audioSourcePhrase, Unlock);
		
		while(mvLock)
			yield return null;
		
		CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);

		InputManager.Lock(InputManager.LOCK_DIALOG);
		yield return new WaitForSeconds(0.1f);
				
        // The save flag "MetroDest_Block_3" is set to false just before control is handed back.
        SaveGameManager.SetBool("MetroDest_Block_3", false);

        Inventory.SetInstanceLockedStatus(true, false);
        Cursor.SetInstanceStatus(true);
		
		// Locks are released before mvCallback so the next step starts with input available.
		InputManager.FreeLock();
		mvCallback();
    }

    public void SetVisibility(bool animationVisibility, bool puppet)
    {
        mAnimation.renderer.enabled = animationVisibility;
        // GetComponentsInChildren includes mArmPupped's own renderer, so the whole arm is switched
        // together.
        Renderer[] renderers = mArmPupped.GetComponentsInChildren<Renderer>();
        for(int i = renderers.Length - 1; i >= 0;--i)
        {
            renderers[i].enabled = puppet;
        }
    }

    #endregion
}
