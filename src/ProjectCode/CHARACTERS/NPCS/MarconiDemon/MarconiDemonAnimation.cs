/*
 * Plays a two-stage cinematic between a demon and an angel. ShowAngel and ShowDemon play an
 * explosion sprite: its frame event moves the character into place and starts its sway and looping
 * wing sound, and its completion calls back the message sender. PlayAnimationClass swaps the
 * demon's body and head renderers for one cinematic sprite. A "startAngel" frame event then starts
 * the angel's clips, which chain through completion delegates: attack, shoulder, talk with a
 * second angel, and inverse. After the angel's round, a second demon attack runs, and its return
 * path shows three closing phrases before changing level. Handlers null the delegates they used so
 * that a later clip on the same sprite does not re-enter an earlier step.
 */
using UnityEngine;
using System.Collections;

/**************************************
 * Script to play the cinematic beheaviour of the marconi demon
 
 * Constants: @CinematicAnimation      animation of the demon
 *            @CinematicAnimationInverse  animation of the reset cycle form the demon
 *            @AngelCinematicAnimation animation of the arm of the angel leaving
 *            @AngelCinematicAnimationLoop animation of the arm of the angel in loop
 *            @AngelCinematicAnimationInverse animation of the reset cycle of the angel to stay still
 
 * - required var mCuerpo: tk2dAnimatedSprite
      body of the Marconi demon
 * - required var mHead: Transform
      head of the demon
 * - required var mCinematicSprite: tk2dAnimatedSprite
      the cinematic animation
 * - required var mRandalPupils: PupilControl
      randal pupils
 * - required var mEyes: Transform
      randal eyes
 * - required var mAngelCinematicSprite: tk2dAnimatedSprite
      the angel cinematic animation
 * - required var mAngel: Transform
      the angel
 * - required var mAngelPupils: PupilControl
      angel pupils

 **************************************/

public class MarconiDemonAnimation : AnimationClass
{
	//constants

	public string mCinematicAnimation="DemonioAtaque";
	public string mCinematicAnimationInverse="DemonioReset";
	public string mAngelCinematicAnimation="AngelAtaque";
	public string mAngelCinematicAnimationShoulder="AngelAtaque1";
	public string mAngelCinematicAnimationLoop="AngelAtaque2";
	public string mAngelCinematicAnimationInverse="AngelAtaque3";
	
	/// <summary>
	/// AngelZOffset adds this to the angel cinematic sprite's z on event int 1 and subtracts it on
	/// event int 2. With the default 40, z 229.95 goes to 269.95 and back.
	/// </summary>
	public float mZOffsetBehindHead = 40f;

	public float mAngelZ = 229.9519f;
	/// <summary>
	/// Applied to the demon's own z when its explosion frame event fires.
	/// </summary>
	public float mDemonZ = 259.2233f;

	//attributes

	public tk2dAnimatedSprite mCuerpo;
	public Transform mHead;
	public tk2dAnimatedSprite mCinematicSprite;
	public PupilControl mRandalPupils;
	public Transform mEyes;
	public tk2dAnimatedSprite mAngelCinematicSprite;
	public Transform mAngel;
	public PupilControl mAngelPupils;
	public int[] mPhrases;
	public AngelDemonSway mAngelSway;
	public NPC mAngel2; // Marconi version

	public KeyableElement mKeyable;
	public KeyableElement mEyesKeyable;
	
	public tk2dAnimatedSprite mExplosionAngel;
	public tk2dAnimatedSprite mExplosionDemonio;
	
	public AudioSource mDemonioAudioSource;
	public AudioSource mAngelAudioSource;
	public AudioSource mSwoshAudioSource;

	/// <summary>
	/// Positions captured in Awake. The first angel's parent is moved away from its saved position
	/// until its explosion event or AngelCoroutine restores it.
	/// </summary>
	private Vector3 mAngelOriginalPosition = Vector3.zero;
	private Vector3 mAngel2OriginalPosition = Vector3.zero;
	/// <summary>
	/// Recorded in AngelTalk before the second angel starts swaying. AngelRecover shifts the first
	/// angel by however far the second one has moved since then.
	/// </summary>
	private Vector3 mAngel2TransitionPosition = Vector3.zero;

	private Vector3 mStartPosition;
	/// <summary>
	/// Counts finished angel rounds. Only round 0 shows the mPhrases[0] dialog that leads to
	/// AngelRecover. AngelEnd increments it.
	/// </summary>
	private int mAngelExecutionNr;
	/// <summary>
	/// Set by ShowAngel or ShowDemon, invoked once when the explosion finishes, then nulled. A
	/// second Show call before that overwrites it.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallbak;

	/// <summary>
	/// LastPhrases sets it before each phrase, and Unlock clears it when the phrase ends.
	/// </summary>
	public bool mvLock = false;

	public string mNextLevel = "casaEmpenyos";

    public void ShowAngel(MessageInfo.MessageParameters parameters)
    {
		// The sender's callback is held until AngelExplosionFinish, so the message sequence waits
		// for the whole explosion.
		mvCallbak = parameters.mCallback;
		
		mExplosionAngel.renderer.enabled = true;
		// The event delegate fires on the clip's event frame and the complete delegate fires when
		// the clip ends. Both are nulled inside their own handlers.
		mExplosionAngel.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AngelExplosionEvent);
		mExplosionAngel.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AngelExplosionFinish);
		mExplosionAngel.Play();
		SoundReference.SoundConfigs configs = SoundReference.GetConfig("AngelExplosion");
		mExplosionAngel.audio.volume = configs.Volume;
		mExplosionAngel.audio.PlayOneShot(SoundReference.GetSound("AngelExplosion"));
    }
	
	/**********************************
	* Location of the event telling the angel to come to the screen
	**********************************/
	
	public void AngelExplosionEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Undoes the z push from Awake. The event delegate is nulled so later event frames of the
		// same clip do not repeat this.
		mAngel.parent.position = mAngelOriginalPosition;
		mAngelSway.StartSway();
		mExplosionAngel.animationEventDelegate = null;
		
		mAngelAudioSource.loop = true;
		SoundReference.SoundConfigs configs = SoundReference.GetConfig("alas2");
		mAngelAudioSource.volume = configs.Volume;
		mAngelAudioSource.clip = SoundReference.GetSound("alas2");
		mAngelAudioSource.Play();
	}
	
	/**********************************
	* Set the exploding particles visibility
	* Location of the function invoked when the particle explosion finishes
	**********************************/
	
	public void AngelExplosionFinish(tk2dAnimatedSprite sprite, int id)
	{
		mExplosionAngel.renderer.enabled = false;

		mExplosionAngel.animationCompleteDelegate = null;
		// The angel waits 0.2 s before calling back, while the demon's finish calls back
		// immediately.
		StartCoroutine("DelayedAngel");
	}

	IEnumerator DelayedAngel()
	{
		yield return new WaitForSeconds(0.2f);
		mvCallbak();
		mvCallbak = null;
	}


    public void ShowDemon(MessageInfo.MessageParameters parameters)
    {
		mvCallbak = parameters.mCallback;
		
		mExplosionDemonio.renderer.enabled = true;
		mExplosionDemonio.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(DemonExplosionEvent);
		mExplosionDemonio.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(DemonExplosionFinish);
		mExplosionDemonio.Play();
		SoundReference.SoundConfigs configs = SoundReference.GetConfig("DemonioExplosion");
		mExplosionDemonio.audio.volume = configs.Volume;
		mExplosionDemonio.audio.PlayOneShot(SoundReference.GetSound("DemonioExplosion"));
    }
	
	/**********************************
	* Location of the event telling the demon to come to the screen
	**********************************/
	
	public void DemonExplosionEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Only z changes, so the demon keeps its x and y while moving to mDemonZ depth.
		transform.position = new Vector3(transform.position.x, transform.position.y, mDemonZ);
		gameObject.GetComponent<AngelDemonSway>().StartSway();
		mExplosionDemonio.animationEventDelegate = null;
		
		mDemonioAudioSource.loop = true;
		mDemonioAudioSource.clip = SoundReference.GetSound("alas1");
		SoundReference.SoundConfigs configs = SoundReference.GetConfig("alas1");
		mDemonioAudioSource.volume = configs.Volume;
		mDemonioAudioSource.Play();
	}
	
	/**********************************
	* Set the exploding particles visibility
	* Location of the function invoked when the particle explosion finishes
	**********************************/
	
	public void DemonExplosionFinish(tk2dAnimatedSprite sprite, int id)
	{
		mExplosionDemonio.renderer.enabled = false;

		mExplosionDemonio.animationCompleteDelegate = null;
		
		// The callback runs in the same frame the explosion ends.
		mvCallbak();
		mvCallbak = null;
	}
	
	IEnumerator DelayedDemon()
	{
		yield return new WaitForSeconds(0.2f);
		mvCallbak();
		mvCallbak = null;
	}
	
	
	/**********************************
	* Function an awake to adjust the sprite renderers
	**********************************/
	
	void Awake()
	{
		mStartPosition = transform.position;
		// The stored start keeps x and y but uses mAngelZ for depth.
		mStartPosition.z = mAngelZ;
		mAngelOriginalPosition = mAngel.parent.position;
		// Moves the angel's parent 300 units along z, away from the position just saved.
		mAngel.parent.position -= new Vector3(0,0,300);
		mAngel2OriginalPosition = mAngel2.transform.position;
		StartCoroutine("DelayedRendererAdjust");
	}
	
	IEnumerator DelayedRendererAdjust()
	{
		// Reparenting waits one frame. The demon sprite then follows this object and the angel
		// sprite follows the sway object.
		yield return null;

		mCinematicSprite.transform.parent = transform;
		mAngelCinematicSprite.transform.parent = mAngelSway.transform;
	}
	
	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback)
	{
		base.PlayAnimationClass(callback);
		
		// Hides mCuerpo and every MeshRenderer under mHead and shows the cinematic sprite in their
		// place.
		SwitchVisibility(true);
		mCinematicSprite.Play(mCinematicAnimation);
		mCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AttackDone);
		mCinematicSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AngelStartEvent);
		// Randal's pupils lock onto mEyesKeyable's transform, which then plays its keyed motion
		// with no callback.
		mRandalPupils.FixedTarget(true, mEyesKeyable.transform);
		mEyesKeyable.Play(null);
	}
	
	public void AngelStartEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Event strings other than these two are ignored, so other event frames in the clip do
		// nothing here.
		if(frame.eventInfo == "startAngel")
		{
			SwitchAngelVisibility(true);
			mAngelCinematicSprite.Play(mAngelCinematicAnimation);
			mAngelCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AngelFirstAnimation);
			mAngelCinematicSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AngelZOffset);
			// Sway stops so the cinematic sprite, parented under the sway object, plays without
			// moving.
			mAngelSway.StopSway();
		}
		else if(frame.eventInfo == "swosh")
		{
			mSwoshAudioSource.PlayOneShot( SoundReference.GetSound("swosh") );
		}
	}
	
	public void AngelZOffset(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		Vector3 newPos = mAngelCinematicSprite.transform.position;
		
		// Any other eventInt leaves the position unchanged. Int 1 puts the arm behind the head and
		// int 2 brings it back.
		if(frame.eventInt == 1)
		{
			newPos.z += mZOffsetBehindHead;
			mAngelCinematicSprite.transform.position = newPos;
		}
		else if(frame.eventInt == 2)
		{
			newPos.z -= mZOffsetBehindHead;
			mAngelCinematicSprite.transform.position = newPos;
		}
	}
	
	public void AngelFirstAnimation(tk2dAnimatedSprite sprite, int id)
	{
		// Cleared so the shoulder clip started by AngelCoroutine can use its own completion
		// handler.
		mAngelCinematicSprite.animationCompleteDelegate = null;

		StartCoroutine("AngelCoroutine");
	}
	
	IEnumerator AngelCoroutine()
	{
		// The angel sprite stays hidden for 0.6 s while both angels are reset to their saved
		// positions.
		mAngelCinematicSprite.renderer.enabled = false;
		yield return new WaitForSeconds(0.6f);
		mAngel.parent.position = mAngelOriginalPosition;
		mAngel2.transform.position = mAngel2OriginalPosition;
		mAngelSway.StopSway();
		mAngelCinematicSprite.Play(mAngelCinematicAnimationShoulder);
		mAngelCinematicSprite.renderer.enabled = true;
		
		mAngelCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AngelTalk);		
	}
	
	
	public void AngelTalk(tk2dAnimatedSprite sprite, int id)
	{
		// Deactivates the first angel's parent and activates mAngel2, so exactly one angel is
		// shown.
		SwitchAngelsVisibility(true);

		StartCoroutine("SwayAngelStart");

		// Taken before SwayAngelStart begins moving mAngel2 0.2 s later.
		mAngel2TransitionPosition = mAngel2.transform.position;

		// Only the first round builds this dialog, reading mPhrases[0]. When its phrase ends,
		// AngelRecover runs.
		if(mAngelExecutionNr == 0)
		{
			XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(mPhrases[mAngelExecutionNr]);

			DialogAction dialogAction = new DialogAction(phrase.mID,phrase.mCode,true,true);
			dialogAction.mPhraseCallback = AngelRecover;
			dialogAction.Execute(IEvent.EventMode.NORMAL, -1);
		}
	}
	
	IEnumerator SwayAngelStart()
	{
		yield return new WaitForSeconds(0.2f);
		// Adds π to mCosPhase before starting the sway.
		mAngel2.GetComponent<AngelDemonSway>().mCosPhase += Mathf.PI;
		mAngel2.GetComponent<AngelDemonSway>().StartSway();
	}
	
	
	public void AngelRecover()
	{
		// Example: if mAngel2 drifted by (0, 3, 0) since AngelTalk, the first angel's parent also
		// moves by (0, 3, 0).
		mAngel.parent.position += mAngel2.transform.position - mAngel2TransitionPosition;

		SwitchAngelsVisibility(false);

		// Re-armed so the inverse clip's z events can undo the behind-head offset.
		mAngelCinematicSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AngelZOffset);
		mAngelCinematicSprite.Play(mAngelCinematicAnimationInverse);
		mAngelCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(AngelEnd);
	}
	
	public void AngelEnd(tk2dAnimatedSprite sprite, int id)
	{
		mAngelCinematicSprite.animationCompleteDelegate = null;
		mAngelCinematicSprite.animationEventDelegate = null;
		
		// Hides the cinematic sprite and turns the first angel's mesh renderers back on. It also
		// disables the mAngel2 component.
		SwitchAngelVisibility(false);
		
		mAngelPupils.FixedTarget(true, mEyes);
		mAngelSway.StartSway();

		mAngelExecutionNr++;

		// Fixed phrase shown without a callback. The second demon attack starts 0.5 s later
		// whether or not the phrase has ended.
		XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(1152605);
		DialogAction dialogAction = new DialogAction(phrase.mID,phrase.mCode,true,true);
		dialogAction.Execute(IEvent.EventMode.NORMAL, -1);

		StartCoroutine("SecondDemonAttack");
	}

	IEnumerator SecondDemonAttack()
	{
		yield return new WaitForSeconds(0.5f);

		SwitchVisibility(true);
		mCinematicSprite.Play(mCinematicAnimation);
		// Same as PlayAnimationClass except completion goes to SecondAttackDone. AngelStartEvent
		// stays attached, so a "startAngel" frame launches the angel clips again.
		mCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(SecondAttackDone);
		mCinematicSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(AngelStartEvent);
		mRandalPupils.FixedTarget(true, mEyesKeyable.transform);
		mEyesKeyable.Play(null);
	}

	public void AttackDone(tk2dAnimatedSprite sprite, int id)
	{
		mCinematicSprite.animationCompleteDelegate = null;
		mCinematicSprite.animationEventDelegate = null;
		
		// Plays mKeyable and runs ReturnCallback when it finishes.
		mKeyable.Play(ReturnCallback);
	}

	public void ReturnCallback()
	{
		// The inverse clip plays after SwitchVisibility(false) disables its renderer. Reset clears
		// the delegates when it ends, and mKeyable rewinds to frame 0.
		mCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(Reset);
		mCinematicSprite.Play(mCinematicAnimationInverse);
		mKeyable.SetKeyFrame(0);
		
		SwitchVisibility(false);
	}

	public void SecondAttackDone(tk2dAnimatedSprite sprite, int id)
	{
		mCinematicSprite.animationCompleteDelegate = null;
		mCinematicSprite.animationEventDelegate = null;
		
		mKeyable.Play(SecondReturnCallback);	
	}
	
	public void SecondReturnCallback()
	{
		mCinematicSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(Reset);
		mCinematicSprite.Play(mCinematicAnimationInverse);
		mKeyable.SetKeyFrame(0);
		
		SwitchVisibility(false);

		// Only the second return path leads to the closing phrases and the level change.
		StartCoroutine("LastPhrases");
	}

	void Unlock()
	{
		mvLock = false;
	}

	IEnumerator LastPhrases()
	{
		yield return null;
		AudioSource audioSource = null;
		mvLock = true;
		// The same audioSource variable is passed by ref to each call. Each phrase must end,
		// through Unlock, before the next is shown.
		DialogAction.ShowPhrase(1152606, true, true, ref audioSource, Unlock, true, true, true, false, 0.1f, true);
		while(mvLock) yield return null;
		mvLock = true;
		DialogAction.ShowPhrase(1152607, true, true, ref audioSource, Unlock, true, true, true, false, 0.1f, true);
		while(mvLock) yield return null;	
		mvLock = true;
		DialogAction.ShowPhrase(1152608, true, true, ref audioSource, Unlock, true, true, true, false, 0.1f, true);
		while(mvLock) yield return null;

		// Runs only after all three phrases have finished.
		GameData.ChangeLevel(mNextLevel, false, null, 0f);
	}

	public void Reset(tk2dAnimatedSprite sprite, int id)
	{
		mCinematicSprite.animationCompleteDelegate = null;
		mCinematicSprite.animationEventDelegate = null;
	}

	void SwitchVisibility(bool cinematicVisible)
	{
		// True shows the cinematic sprite and hides the body and head meshes, and false does the
		// reverse.
		mCinematicSprite.renderer.enabled = cinematicVisible;
		mCuerpo.renderer.enabled = !cinematicVisible;
		MeshRenderer[] renderers = mHead.GetComponentsInChildren<MeshRenderer>();
		bool cinematicVisibleInverse = !cinematicVisible;
		
		// Turn off all the renderers for the NPC
		for(int rendererNr = 0; rendererNr < renderers.Length; rendererNr++)
        {
			renderers[rendererNr].enabled = cinematicVisibleInverse;
		}
	}
	
	void SwitchAngelVisibility(bool cinematicVisible)
	{
		mAngelCinematicSprite.renderer.enabled = cinematicVisible;
		MeshRenderer[] renderers = mAngel.GetComponentsInChildren<MeshRenderer>();
		bool cinematicVisibleInverse = !cinematicVisible;
		
		// Turn off all the renderers for the NPC
		for(int rendererNr = 0; rendererNr < renderers.Length; rendererNr++)
        {
			renderers[rendererNr].enabled = cinematicVisibleInverse;
		}
		
		// Disabled in both directions, whichever way visibility is switched.
		mAngel2.enabled = false;
	}

	void SwitchAngelsVisibility(bool activateSecondAngel)
	{
		// The two angel objects are always set to opposite active states.
		mAngel.parent.gameObject.SetActive(!activateSecondAngel);
		mAngel2.gameObject.SetActive(activateSecondAngel);
	}

}
