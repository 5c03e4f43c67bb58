/*
 * Runs a bar cutscene as a chain of coroutines. Awake starts First, and each later stage is
 * started either by the stage before it or by a callback from a dialog, an animation or a phrase.
 * Stages advance only when a spoken phrase ends (TalkSkipEnabled) or when the shared flags
 * mAnimLock, mAnimLockRandal and mBeerLock are cleared by Unlock, UnlockRandal or
 * ServirCervezaComplete. Dialog choices are read back from GameData variables, and each variable
 * is unset once it is read. The sequence ends through FinishCoroutine: Seventh reaches it
 * normally, and Update's H+J+K shortcut reaches it through Finish(true). FinishCoroutine swaps the
 * cinematic puppets back to NPCs and returns control to the player.
 */
using System;
using System.Collections;
using UnityEngine;

public class BarIntroScript : MonoBehaviour
{
	/// <summary>
	/// Bundles a character, a phrase id, a callback and a shorten amount into one object, because
	/// the string-named StartCoroutine used throughout passes a single argument to TalkSkipEnabled.
	/// </summary>
	public class SkipCoroutineParameters
	{
		public CharacterCinematicInterface mCharacter;

		public int mPhrase;

		public MouthControl.EndCallback mCallback;

		public float mShorten;

		public SkipCoroutineParameters(CharacterCinematicInterface character, int phrase, MouthControl.EndCallback callback = null, float shorten = 0f)
		{
			mCharacter = character;
			mPhrase = phrase;
			mCallback = callback;
			mShorten = shorten;
		}
	}

	/// <summary>
	/// One-shot gate. It starts locked, and Free clears it for good. TalkSkipEnabled hands Free to
	/// ShowPhrase as the end callback and polls IsLocked until the phrase is over. The id is kept
	/// only so PrintDebug can log it.
	/// </summary>
	public class Lock
	{
		private bool mvLock = true;

		private int mvID = -1;

		public Lock(int id)
		{
			mvID = id;
		}

		public void Free()
		{
			mvLock = false;
		}

		public bool IsLocked()
		{
			return mvLock;
		}

		public void PrintDebug()
		{
			Debug.Log(mvID);
		}
	}

	public CharacterCinematicInterface mRandal;

	public CharacterCinematicInterface mMatt;

	/// <summary>
	/// Second Matt puppet. It is hidden in First, shown from the ring scene in Third until Fifth,
	/// and then swapped back for mMatt.
	/// </summary>
	public CharacterCinematicInterface mMatt2;

	public CharacterCinematicInterface mSally;

	public Transform mRingTransform;

	public Transform mRingTransform2;

	public CharacterController2D mRandalController;

	public NPC mSallyNPC;

	public NPC mMattNPC;

	public tk2dTextMesh mTextPrefab;

	public SallyComesBack mSallyComesBack;

	public NPC mSallyNPC_Standing;

	public tk2dSprite mJarrasVacias;

	public tk2dAnimatedSprite mLevantarseSprite;

	public NPC mElaineNPCSirveCerve;

	public NPC mElaineNPC;

	public tk2dAnimatedSprite mElaineArmSpriteServirCerve;

	public tk2dAnimatedSprite mElaineArmSprite;

	public tk2dSprite mTrapo;

	public tk2dSprite mJarras;

	public tk2dSprite m3aJarra;

	public Transform mElaineEyesTarget;

	public tk2dSprite mJarraVaciaMatt;

	public tk2dAnimatedSprite mRandalArms;

	public tk2dAnimatedSprite mMattArms;

	public tk2dAnimatedSprite mSallyArms;

	public tk2dAnimatedSprite mSallyStanding;

	/// <summary>
	/// Camera used only for the ring close-up. Third enables it and AfterCaroCoroutine disables it
	/// again.
	/// </summary>
	public Camera mExtraCamera;

	public Vector3 mExtraCameraPosition = Vector3.zero;

	/// <summary>
	/// Orthographic size that LateUpdate eases mExtraCamera toward during the close-up zoom.
	/// </summary>
	public float mExtraCameraZoom = 113.9f;

	public CharacterCinematicInterface mMattCloseUp;

	public Transform mMattEyebrow;

	public MouthControl mElaineMouth;

	public tk2dAnimatedSprite mMattSaleCorriendo;

	public tk2dSprite mJarraVaciaRandal;

	public tk2dSprite mJarras2;

	public SallyIntroSway mSallyIntroSwayNPC;

	public tk2dAnimatedSprite mFinalRandalDrink;

	/// <summary>
	/// Keeps ElaineMouthUpdate looping. Third sets it before starting that coroutine and clears it
	/// later to stop the loop.
	/// </summary>
	private bool mvUpdateElainesMouth;

	/// <summary>
	/// Raised before an animation or wait whose end should hold the script; cleared by Unlock.
	/// AnimLockStatus ORs it with the Randal and beer flags.
	/// </summary>
	private bool mAnimLock;

	private bool mAnimLockRandal;

	/// <summary>
	/// True while Elaine's beer-serving clip plays; ServirCervezaComplete clears it.
	/// </summary>
	private bool mBeerLock;

	/// <summary>
	/// Counts finished rounds of a repeating dialog. A round moves on once it reaches 3, and Fifth
	/// resets it to 0 for the second repeating dialog.
	/// </summary>
	private int mSelectedOptions;

	/// <summary>
	/// One flag per drinker: 0 Randal, 1 Matt, 2 Sally. Each drink method consumes its flag once,
	/// sending vector2.x = 1 to the drink animation, and then clears it.
	/// </summary>
	private bool[] mPendingFullBeer = new bool[3];

	private Vector3 mvCameraPreviousPosition = Vector3.zero;

	public float mTargetMattRotation = 1f;

	/// <summary>
	/// Degrees added to the head's z angle per second of elapsed time in RotateMattHead.
	/// </summary>
	public float mMattRotationSpeed = 0.2f;

	public Transform mMattHead;

	public float mEasingTimeIn = 0.1f;

	public float mMattTime = 2.9f;

	public float mEasingTimeOut = 0.4f;

	/// <summary>
	/// Length of the close-up zoom in seconds. With the defaults it equals ease-in 0.1 + middle 2.9
	/// + ease-out 0.4 = 3.4.
	/// </summary>
	public float mMattZoomTotalTime = 3.4f;

	private float mMattZoomStartTime;

	private float mMattPreviousZoom;

	private bool mMattZoomEnabled;

	private Vector3 mMattCamTarget = new Vector3(2635f, -559f, -1176f);

	/// <summary>
	/// Main camera position saved in Third before the cut to the ring shot; Fourth moves the camera
	/// back to it.
	/// </summary>
	private Vector3 mvMainCameraPreviousPosition;

	private float mvPreviousOrthoSize;

	/// <summary>
	/// Skip shortcut: H and J must be held while K goes down in this frame. StopAllCoroutines must
	/// run before Finish, because Finish starts FinishCoroutine and a later stop would kill it.
	/// Disabling the component keeps the shortcut from firing twice.
	/// </summary>
	private void Update()
	{
		if (!Input.GetKey(KeyCode.H) || !Input.GetKey(KeyCode.J) || !Input.GetKeyDown(KeyCode.K))
		{
			return;
		}
		StopAllCoroutines();
		Finish(true);
		enabled = false;
		GameData.StatesClean(false, true);
		SoundSystem.GetInstance().Next();
	}

	/// <summary>
	/// Clears all pending-beer flags and locks the menu. It hides and disables the player's Randal
	/// controller so only the cinematic puppets are seen, then starts the script and the short
	/// Update blackout.
	/// </summary>
	public void Awake()
	{
		mPendingFullBeer[0] = (mPendingFullBeer[1] = (mPendingFullBeer[2] = false));
		MenuDaemon.SetLock(true);
		if (SoundSystem.sInstance != null)
		{
			float time = SoundSystem.sInstance.GetComponent<AudioSource>().time;
			SoundSystem.sInstance.GetComponent<AudioSource>().time = time;
		}
		mRandalController.SetStatus(false);
		mRandalController.SetRendererStatus(false);
		Inventory.SetInstanceLockedStatus(false, true);
		StartCoroutine("First");
		StartCoroutine("WaitForInit");
	}

	/// <summary>
	/// Shows one phrase and returns only after ShowPhrase calls the Lock's Free. Callers yield on
	/// this coroutine, so each line of dialog blocks the next. Only mPhrase is read from the
	/// parameters here.
	/// </summary>
	private IEnumerator TalkSkipEnabled(SkipCoroutineParameters p)
	{
		AudioSource audioSource = null;
		Lock l = new Lock(p.mPhrase);
		DialogAction.ShowPhrase(p.mPhrase, true, true, ref audioSource, l.Free, true, true, true, false, 0.1f, true);
		while (l.IsLocked())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Turns Update and LateUpdate off for the first 0.2 s. Coroutines keep running while the
	/// component is disabled, so First is not paused.
	/// </summary>
	private IEnumerator WaitForInit()
	{
		enabled = false;
		yield return new WaitForSeconds(0.2f);
		enabled = true;
	}

	/// <summary>
	/// Frame-event handler for Elaine's PonerCerveza clip, hooked up in First. "DesapareceTrapo"
	/// hides the cloth and moves her gaze target. "ArrancaSally" shows Sally and plays her return
	/// with Unlock as the end callback, which clears mAnimLock. "Aparece3aJarra" is matched but
	/// does nothing.
	/// </summary>
	public void ServirCervezaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		switch (frame.eventInfo)
		{
		case "Aparece3aJarra":
			break;
		case "DesapareceTrapo":
			mTrapo.GetComponent<Renderer>().enabled = false;
			mElaineEyesTarget.position = new Vector3(1078f, 52f, 716f);
			break;
		case "ArrancaSally":
			mSally.gameObject.SetActive(true);
			mSally.Play("SallyComesBack", default(CinematicInterface.PlayParameters), Unlock);
			break;
		}
	}

	/// <summary>
	/// End of the serving clip. It leaves the arm on its final sprite and removes both delegates so
	/// later plays of this sprite do not re-run these handlers. It swaps which Elaine zone is
	/// visible and active, then clears mBeerLock so First's wait can end.
	/// </summary>
	public void ServirCervezaComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		mElaineArmSprite.SetSprite("000000CERVEZA LIMPIA0055");
		mElaineArmSpriteServirCerve.animationEventDelegate = null;
		mElaineArmSpriteServirCerve.animationCompleteDelegate = null;
		IZonesManager.SetZoneVisibility("Elaine_Intro_Fea", true);
		IZonesManager.SetZoneStatus("Elaine_Intro_Fea", true);
		IZonesManager.SetZoneVisibility("Elaine_Intro_FeaCerveza", false);
		IZonesManager.SetZoneStatus("Elaine_Intro_FeaCerveza", false);
		mBeerLock = false;
	}

	/// <summary>
	/// Plays Randal's drink. vector1 is (delay, 0, 1), or (delay, 0, 2) when handBellowTable is
	/// true; for example RandalDrink(false) sends (2, 0, 1). If Randal's arms are not rendered it
	/// returns before setting any lock, so callers waiting on AnimLockStatus are not held.
	/// </summary>
	public void RandalDrink(bool handBellowTable, bool lockVariable = true, float delay = 2f)
	{
		if (!mRandalArms.GetComponent<Renderer>().enabled)
		{
			return;
		}
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		// The z component chooses between the two hand positions: 2 when the hand is below the
		// table, 1 otherwise.
		p.vector1 = new Vector3(delay, 0f, (!handBellowTable) ? 1f : 2f);
		p.vector2 = Vector3.zero;
		if (mPendingFullBeer[0])
		{
			p.vector2.x = 1f;
			mPendingFullBeer[0] = false;
		}
		// With lockVariable false the animation plays without raising mAnimLockRandal, so script
		// waits do not wait for it.
		if (lockVariable)
		{
			mAnimLockRandal = true;
			mRandal.Play("RandalIntroDrink", p, UnlockRandal);
		}
		else
		{
			mRandal.Play("RandalIntroDrink", p, null);
		}
	}

	/// <summary>
	/// Plays Matt's drink with vector1 = (delay, 0, 1). showEmpty wins over a pending full beer: it
	/// sends vector2.x = 2 and leaves mPendingFullBeer[1] set for the next call.
	/// </summary>
	public void MattDrink(bool lockVariable = true, float delay = 2f, bool showEmpty = false)
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(delay, 0f, 1f);
		p.vector2 = Vector3.zero;
		if (showEmpty)
		{
			p.vector2.x = 2f;
		}
		else if (mPendingFullBeer[1])
		{
			p.vector2.x = 1f;
			mPendingFullBeer[1] = false;
		}
		if (lockVariable)
		{
			mAnimLock = true;
			mMatt.Play("MattIntroDrink", p, Unlock);
		}
		else
		{
			mMatt.Play("MattIntroDrink", p, null);
		}
	}

	/// <summary>
	/// Sally's version of the drink. It takes the same parameters and consumes index 2 of
	/// mPendingFullBeer. A locked call shares mAnimLock with Matt's drink.
	/// </summary>
	public void SallyDrink(bool lockVariable = true, float delay = 2f)
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(delay, 0f, 1f);
		p.vector2 = Vector3.zero;
		if (mPendingFullBeer[2])
		{
			p.vector2.x = 1f;
			mPendingFullBeer[2] = false;
		}
		if (lockVariable)
		{
			mAnimLock = true;
			mSally.Play("SallyIntroDrink", p, Unlock);
		}
		else
		{
			mSally.Play("SallyIntroDrink", p, null);
		}
	}

	/// <summary>
	/// Shows full mugs in Matt's and Sally's arms after the refill; Randal's mug state goes through
	/// his drink parameters instead.
	/// </summary>
	public void SetFullDrinks()
	{
		mMattArms.SetSprite("mattllena1");
		mSallyArms.SetSprite("sally llena5");
	}

	/// <summary>
	/// True while any of the three gate flags is raised; the script's while loops poll this every
	/// frame.
	/// </summary>
	public bool AnimLockStatus()
	{
		return mAnimLockRandal || mAnimLock || mBeerLock;
	}

	/// <summary>
	/// First stage. It waits for the GameData and GameManager singletons, points Randal's and
	/// Matt's eyes at each other and locks cursor and input. It then plays the opening lines, the
	/// beer refill and the first three-choice dialog, and ends by opening dialog 34, which
	/// continues in SecondDialogCallback.
	/// </summary>
	private IEnumerator First()
	{
		mSallyComesBack.SetSallyPuppetVisiblity(false);
		mElaineNPCSirveCerve.FixedTarget(mElaineEyesTarget.name, true);
		mElaineNPC.FixedTarget(mElaineEyesTarget.name, true);
		while (GameData.sInstance == null || GameManager.sInstance == null)
		{
			yield return null;
		}
		mRandal.mBodyParts.mPupilControl.NewSpeaker(mMatt.transform);
		mMatt.mBodyParts.mPupilControl.NewSpeaker(mRandal.transform);
		mMatt2.gameObject.SetActive(false);
		yield return null;
		Cursor.SetInstanceStatus(false);
		InputManager.Lock(1);
		yield return new WaitForSeconds(0.65f);
		mRandal.mBodyParts.mPupilControl.NewSpeaker(mMatt.mEyeTransform);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -1021));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -1022));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -1023));
		// Matt drinks from an empty mug while Elaine's serving clip runs. Both mAnimLock and
		// mBeerLock are raised, so the loop below waits for the drink and the serving to both
		// finish.
		MattDrink(true, 2f, true);
		mElaineArmSpriteServirCerve.animationEventDelegate = ServirCervezaEvents;
		mElaineArmSpriteServirCerve.animationCompleteDelegate = ServirCervezaComplete;
		mElaineArmSpriteServirCerve.Play("PonerCerveza");
		mBeerLock = true;
		while (AnimLockStatus())
		{
			yield return null;
		}
		// Raised here without starting an animation, so the wait before Sally's first line lasts
		// until an Unlock callback clears it.
		mAnimLock = true;
		// The refill is done: every drinker's next drink call will show a full mug once, and
		// SetFullDrinks updates Matt's and Sally's arm sprites now.
		mPendingFullBeer[0] = (mPendingFullBeer[1] = (mPendingFullBeer[2] = true));
		SetFullDrinks();
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -1024, null, 1f));
		yield return new WaitForSeconds(1f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -1025));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -1026));
		RandalDrink(false);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -1027));
		while (AnimLockStatus())
		{
			yield return null;
		}
		MattDrink(true, 2f, false);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102284));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -1028));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -1029));
		MattDrink(true, 2f, false);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102271));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102272));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102273));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102274));
		// Dialog 33 is shown with no callback. The loop polls until it sets IntroDialog0, which is
		// unset at once so the variable does not stay set afterward.
		DialogManager.ShowDialog(33, true, null);
		while (!GameData.IsSetVariable("IntroDialog0"))
		{
			yield return null;
		}
		GameData.UnsetVariable("IntroDialog0");
		// Randal's reply depends on which IntroDialog0_n variable the dialog left set.
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, GetFirstDialogPhraseId()));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102278));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102279));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102280));
		RandalDrink(false);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102281, null, 0.5f));
		MattDrink(true, 2f, false);
		yield return new WaitForSeconds(0.5f);
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102282));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102283));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102306));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10210));
		// Starts the repeating dialog. Each choice runs ProcessSecondDialogCallback, which reopens
		// this dialog until three rounds are done.
		DialogManager.ShowDialog(34, true, SecondDialogCallback);
	}

	/// <summary>
	/// Checks IntroDialog0_0, _1 and _2 in that order, unsets the first one found and returns its
	/// phrase. If none is set it falls back to the same phrase as _0.
	/// </summary>
	public int GetFirstDialogPhraseId()
	{
		if (GameData.IsSetVariable("IntroDialog0_0"))
		{
			GameData.UnsetVariable("IntroDialog0_0");
			return -102275;
		}
		if (GameData.IsSetVariable("IntroDialog0_1"))
		{
			GameData.UnsetVariable("IntroDialog0_1");
			return -102276;
		}
		if (GameData.IsSetVariable("IntroDialog0_2"))
		{
			GameData.UnsetVariable("IntroDialog0_2");
			return -102277;
		}
		return -102275;
	}

	/// <summary>
	/// val is ignored; the chosen option is read from GameData in the coroutine instead.
	/// </summary>
	public void SecondDialogCallback(int val)
	{
		StartCoroutine("ProcessSecondDialogCallback", val);
	}

	/// <summary>
	/// Plays the lines for the chosen option. Option 3, or no option variable, is counted as a
	/// round without playing any lines beyond option 0's case if GetSelectedOption returns 0. For
	/// example, the first choice takes mSelectedOptions from 0 to 1 and reopens dialog 34, and the
	/// third choice reaches 3 and starts Second.
	/// </summary>
	private IEnumerator ProcessSecondDialogCallback(int val)
	{
		switch (GetSelectedOption())
		{
		case 0:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102159));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102160));
			// Sally drinks without a lock while the next line plays, so the wait below covers only
			// Matt's locked drink.
			SallyDrink(false, 1.5f);
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102162));
			MattDrink(true, 1.5f);
			while (AnimLockStatus())
			{
				yield return null;
			}
			break;
		case 1:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102164));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102165));
			MattDrink(true, 1.5f);
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102167));
			while (AnimLockStatus())
			{
				yield return null;
			}
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102168));
			break;
		case 2:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102169));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102170));
			MattDrink(true, 1.5f);
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102171));
			while (AnimLockStatus())
			{
				yield return null;
			}
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102172));
			break;
		}
		mSelectedOptions++;
		if (mSelectedOptions < 3)
		{
			DialogManager.ShowDialog(34, true, SecondDialogCallback);
		}
		else
		{
			StartCoroutine("Second");
		}
	}

	/// <summary>
	/// Third stage of dialog before the ring scene. It ends by playing Randal's surprise animation,
	/// whose callback starts Third, so Third begins only when that animation ends.
	/// </summary>
	private IEnumerator Second()
	{
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10225));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10226));
		MattDrink(true, 1.5f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10227));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10228));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10229));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10230));
		RandalDrink(false);
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10231));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10232));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102288));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102289));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102290));
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(1.5f, 0f, 1f);
		mRandal.Play("RandalIntroSurprise", p, RandalSurpriseCallback);
	}

	public void RandalSurpriseCallback()
	{
		StartCoroutine("Third");
	}

	/// <summary>
	/// Ring scene. It fades out, swaps Matt for mMatt2 and stages the bar props and main camera. It
	/// plays Randal's approach and retreat while timed phrases run, then fades in the extra camera
	/// close-up on Matt, which hands off to CaroEnd when the ring line ends.
	/// </summary>
	private IEnumerator Third()
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(1f, 0f, 0f);
		// Talk returns the phrase length. Waiting 0.5 s less lets the eyebrow and eyelid change
		// land just before the line finishes.
		float length = mRandal.Talk(-102291, null);
		yield return new WaitForSeconds(length - 0.5f);
		mRandal.mBodyParts.mEyebrowControl.Play("CejasB");
		mRandal.mBodyParts.mEyelidControl.MoveTopEyelid(0.8f, 0f);
		yield return new WaitForSeconds(0.3f);
		mSally.mBodyParts.mEyelidControl.MoveTopEyelid(0.95f, 0f);
		yield return new WaitForSeconds(0.2f);
		mSally.mBodyParts.mPupilControl.NewSpeaker(mMatt);
		yield return new WaitForSeconds(0.1f);
		mMatt.mBodyParts.mPupilControl.NewSpeaker(mSally);
		yield return new WaitForSeconds(0.5f);
		MattDrink(true, 1f);
		while (AnimLockStatus())
		{
			yield return null;
		}
		// Sally stands up without a lock, and the scene fades out over 1 s while her animation
		// runs.
		mSally.Play("SallyIntroStandUp", p, null);
		SecondaryCamera.sInstance.FadeOut(1f, null);
		yield return new WaitForSeconds(1f);
		mElaineNPC.FixedTarget(mElaineEyesTarget.name, true);
		mSally.gameObject.SetActive(false);
		mMatt.gameObject.SetActive(false);
		mMatt2.gameObject.SetActive(true);
		mMatt2.mBodyParts.mPupilControl.NewSpeaker(mRandal);
		mRandal.mBodyParts.mArmsControl.GetComponent<tk2dAnimatedSprite>().SetSprite("brazos");
		mRandal.mBodyParts.mMouthControl.SetSprite("boca");
		mElaineNPC.StopRandom();
		mElaineArmSprite.Stop();
		mJarras.GetComponent<Renderer>().enabled = true;
		mElaineArmSprite.SetSprite("000000CERVEZA LIMPIA0001");
		mTrapo.GetComponent<Renderer>().enabled = true;
		mvUpdateElainesMouth = true;
		StartCoroutine("ElaineMouthUpdate");
		mSallyStanding.GetComponent<Renderer>().enabled = true;
		// The zoom is tuned for an aspect of 2.383838 and is scaled by 2.383838 / aspect for other
		// screens. For example, a 16:9 aspect of 1.7778 gives 264.9 × 1.3409 ≈ 355.2, a wider view
		// that keeps the same horizontal framing.
		if (Mathf.Abs(Camera2D.sInstance.GetComponent<Camera>().aspect - 2.383838f) > 0.01f)
		{
			Camera2D.sInstance.SetZoom(264.9f * (2.383838f / Camera2D.sInstance.GetComponent<Camera>().aspect));
		}
		else
		{
			Camera2D.sInstance.SetZoom(264.9f);
		}
		// Saved so Fourth can return the main camera to where it was before this cut.
		mvMainCameraPreviousPosition = Camera2D.sInstance.transform.position;
		Camera2D.sInstance.transform.position = new Vector3(951.803f, -116.82f, Camera2D.sInstance.transform.position.z);
		yield return new WaitForSeconds(0.1f);
		SecondaryCamera.sInstance.FadeIn(0.9f, null);
		mRandal.mBodyParts.mEyelidControl.SetTopEyelid(0.5f);
		yield return new WaitForSeconds(0.9f);
		mRandal.mBodyParts.mPupilControl.MoveTo(new Vector2(-1f, 0.25f));
		mRandal.mBodyParts.mEyebrowControl.Play("CejasA");
		mAnimLock = true;
		// mMatt2's ring animation holds the script through mAnimLock; Randal's eyebrow change is
		// timed 1.4 s into it.
		mMatt2.Play("MattTakeRingOut", default(CinematicInterface.PlayParameters), Unlock);
		yield return new WaitForSeconds(1.4f);
		mRandal.mBodyParts.mEyebrowControl.Play("CejasAInv");
		mRandal.mBodyParts.mEyelidControl.MoveTopEyelid(0.75f, 0f);
		while (AnimLockStatus())
		{
			yield return null;
		}
		mAnimLock = true;
		AudioSource audioSource = null;
		CinematicInterface.PlayParameters p2 = default(CinematicInterface.PlayParameters);
		p2.text = "forward";
		CharacterCinematicInterfaceManager.Play("Randal", "RandalIntroApproach", p2, Unlock);
		// These two phrases are shown without an end callback. ShowPhrase's returned y is used as
		// the phrase duration, so the script waits on the timer instead of a Lock.
		Vector2 dialogData = DialogAction.ShowPhrase(-10234L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		yield return new WaitForSeconds(dialogData.y);
		dialogData = DialogAction.ShowPhrase(-10235L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		float startTime = Time.time;
		// Waits until both the forward approach has ended and the second phrase's duration has
		// passed.
		while (AnimLockStatus() || Time.time - startTime < dialogData.y)
		{
			yield return null;
		}
		p2.text = "backward";
		mAnimLock = true;
		CharacterCinematicInterfaceManager.Play("Randal", "RandalIntroApproach", p2, Unlock);
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -10236));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10237));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -10238));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10239));
		RandalDrink(false, true, 1.2f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -10240));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10241));
		RandalDrink(false, true, 1.2f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -10242));
		while (AnimLockStatus())
		{
			yield return null;
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102292));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -102294));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102295));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt2, -102296));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102293));
		// The extra camera's size is saved before it is overwritten. The size and position are
		// stored in fields at the end of this method so AfterCaroCoroutine can put them back.
		float previousSize = mExtraCamera.orthographicSize;
		if (Mathf.Abs(Camera2D.sInstance.GetComponent<Camera>().aspect - 2.383838f) > 0.01f)
		{
			// Same aspect correction as the main camera zoom, here applied to the close-up's
			// starting size.
			mExtraCamera.orthographicSize = 177.6374f * (2.383838f / Camera2D.sInstance.GetComponent<Camera>().aspect);
		}
		else
		{
			mExtraCamera.orthographicSize = 177.6374f;
		}
		// Starts the LateUpdate zoom from this size toward mExtraCameraZoom, with time measured
		// from now.
		mMattPreviousZoom = mExtraCamera.orthographicSize;
		mMattZoomStartTime = Time.time;
		mMattZoomEnabled = true;
		Vector3 cameraPreviousPosition = mExtraCamera.transform.position;
		mExtraCamera.transform.position = mExtraCameraPosition;
		mExtraCamera.enabled = true;
		mMatt2.mBodyParts.mPupilControl.FixedTarget(true, mRingTransform);
		mMattCloseUp.gameObject.SetActive(true);
		SoundSystem.sInstance.PlayMusicOnceFade(0.1f, SoundReference.GetSound("musicaAnillo"), null);
		yield return new WaitForSeconds(1.1f);
		// The ring line's end callback is CaroEnd, which begins the next part of the scene.
		DialogAction.ShowPhrase(-102297L, true, true, ref audioSource, CaroEnd, true, true, true, false, 0.1f, true);
		mMattCloseUp.mBodyParts.mPupilControl.FixedTarget(true, mRingTransform2);
		mMattCloseUp.mBodyParts.mEyelidControl.MoveTopEyelid(0.95f, 7f);
		mMattCloseUp.mBodyParts.mEyelidControl.MoveBottomEyelid(0.55f, 8f);
		StartCoroutine("MoveEyebrow");
		yield return new WaitForSeconds(0.1f);
		StartCoroutine("RotateMattHead");
		mElaineArmSprite.Stop();
		mElaineArmSprite.SetSprite("000000CERVEZA LIMPIA0055");
		mElaineNPC.StartRandom(false);
		mTrapo.GetComponent<Renderer>().enabled = false;
		mJarras.GetComponent<Renderer>().enabled = false;
		// Stops ElaineMouthUpdate's loop, which then calls EndFake on her mouth.
		mvUpdateElainesMouth = false;
		mJarraVaciaRandal.GetComponent<Renderer>().enabled = false;
		mJarras2.GetComponent<Renderer>().enabled = true;
		mvPreviousOrthoSize = previousSize;
		mvCameraPreviousPosition = cameraPreviousPosition;
	}

	/// <summary>
	/// Called when the ring phrase ends; it starts the return from the close-up.
	/// </summary>
	public void CaroEnd()
	{
		StartCoroutine("AfterCaroCoroutine");
	}

	/// <summary>
	/// After a 1.8 s pause it restores and disables the close-up camera, shows standing Sally as an
	/// NPC looking at mMatt2 and reframes the main camera. It restarts the music at 30 s and plays
	/// Matt's surprise, whose callback MattAfterSurprise starts Fourth.
	/// </summary>
	private IEnumerator AfterCaroCoroutine()
	{
		AudioSource audioSource = null;
		yield return new WaitForSeconds(1.8f);
		mSallyStanding.GetComponent<Renderer>().enabled = false;
		mSallyNPC_Standing.SetVisibility(true);
		mSallyNPC_Standing.SetStatus(true);
		mSallyNPC_Standing.FixedTarget(mMatt2.GetEyeTransform(), true);
		mExtraCamera.orthographicSize = mvPreviousOrthoSize;
		mExtraCamera.transform.position = mvCameraPreviousPosition;
		mExtraCamera.enabled = false;
		mMatt2.gameObject.SetActive(true);
		mMattCloseUp.gameObject.SetActive(false);
		if (Mathf.Abs(Camera2D.sInstance.GetComponent<Camera>().aspect - 2.383838f) > 0.01f)
		{
			Camera2D.sInstance.SetZoom(292.98f * (2.383838f / Camera2D.sInstance.GetComponent<Camera>().aspect));
		}
		else
		{
			Camera2D.sInstance.SetZoom(292.98f);
		}
		Camera2D.sInstance.transform.position = new Vector3(918.47f, -87.83f, Camera2D.sInstance.transform.position.z);
		yield return new WaitForSeconds(0.1f);
		SoundSystem.sInstance.Play();
		SoundSystem.sInstance.GetComponent<AudioSource>().time = 30f;
		Vector2 dialogData = DialogAction.ShowPhrase(-10247L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		mRandal.mBodyParts.mMouthControl.SetSprite("bocas 01");
		mMatt2.Play("MattIntroSurprise", default(CinematicInterface.PlayParameters), MattAfterSurprise);
		yield return new WaitForSeconds(dialogData.y);
		// The phrase was shown without a callback, so its text is hidden here once its duration
		// has passed, using the id returned in dialogData.x.
		TextUI.sInstance.SetStatusSingle(false, (int)dialogData.x, false, false);
		yield return new WaitForSeconds(0.8f);
		mRandal.mBodyParts.mMouthControl.SetSprite("boca");
	}

	/// <summary>
	/// Turns Matt's head about z toward mTargetMattRotation at mMattRotationSpeed degrees per
	/// elapsed second. Angles above 180 are mapped to negatives, for example 350 to −10. The loop
	/// stops once the remaining difference changes sign, and the final line snaps to the target
	/// exactly. From −10 to a target of 1 at 0.2 °/s this takes 55 s.
	/// </summary>
	private IEnumerator RotateMattHead()
	{
		float startTime = Time.time;
		Vector3 tmpRotation = mMattHead.rotation.eulerAngles;
		if (tmpRotation.z > 180f)
		{
			tmpRotation.z = -(360f - tmpRotation.z);
		}
		float startRotation = tmpRotation.z;
		float difference = mTargetMattRotation - tmpRotation.z;
		bool direction = difference > 0f;
		while ((direction && difference > 0f) || (!direction && difference < 0f))
		{
			tmpRotation.z = startRotation + (Time.time - startTime) * mMattRotationSpeed;
			mMattHead.rotation = Quaternion.Euler(tmpRotation);
			yield return null;
			difference = mTargetMattRotation - tmpRotation.z;
		}
		tmpRotation.z = mTargetMattRotation;
		mMattHead.rotation = Quaternion.Euler(tmpRotation);
	}

	/// <summary>
	/// Drives Elaine's mouth by hand every frame. After a random 2–4 s stretch it pauses for a
	/// random 0.9–2 s with no updates, then starts a new stretch. The loop stops when
	/// mvUpdateElainesMouth is cleared.
	/// </summary>
	private IEnumerator ElaineMouthUpdate()
	{
		float timeLapseStart = Time.time;
		float timeLapse = UnityEngine.Random.Range(2f, 4f);
		while (mvUpdateElainesMouth)
		{
			mElaineMouth.FakeUpdate();
			if (Time.time - timeLapseStart > timeLapse)
			{
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.9f, 2f));
				timeLapse = UnityEngine.Random.Range(2f, 4f);
				timeLapseStart = Time.time;
			}
			yield return null;
		}
		mElaineMouth.EndFake();
	}

	/// <summary>
	/// Eases the close-up camera's orthographic size from mMattPreviousZoom to mExtraCameraZoom
	/// with Camera2D.Interpolate over mMattZoomTotalTime. When that time has passed it sets the
	/// final size and turns the zoom off. It runs only while the component is enabled.
	/// </summary>
	private void LateUpdate()
	{
		if (!mMattZoomEnabled)
		{
			return;
		}
		if (Time.time - mMattZoomStartTime < mMattZoomTotalTime)
		{
			mExtraCamera.orthographicSize = Camera2D.Interpolate(mEasingTimeIn, mMattTime, mEasingTimeOut, mMattPreviousZoom, mExtraCameraZoom, Time.time - mMattZoomStartTime);
			return;
		}
		mMattZoomEnabled = false;
		mExtraCamera.orthographicSize = mExtraCameraZoom;
	}

	/// <summary>
	/// Raises Matt's close-up eyebrow by 8 units and runs until ObjectMovement.Update returns
	/// false.
	/// </summary>
	private IEnumerator MoveEyebrow()
	{
		ObjectMovement ob = new ObjectMovement(mMattEyebrow, new Vector3(mMattEyebrow.position.x, mMattEyebrow.position.y + 8f, mMattEyebrow.position.z), 10f, 20f, false);
		while (ob.Update())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Turns off every mesh renderer under Sally and then turns back on only those under her body,
	/// so only her seated body shows.
	/// </summary>
	public void ShowSittingSally()
	{
		mSally.gameObject.SetActive(true);
		foreach (MeshRenderer r in mSally.GetComponentsInChildren<MeshRenderer>())
		{
			r.enabled = false;
		}
		foreach (MeshRenderer r in mSally.mBodyParts.mBody.GetComponentsInChildren<MeshRenderer>())
		{
			r.enabled = true;
		}
	}

	public void MattAfterSurprise()
	{
		StartCoroutine("Fourth");
	}

	/// <summary>
	/// Matt pockets the ring while phrase −10249 plays. The scene then fades out, the main camera
	/// returns to its saved position and zoom, and the props and Sally are put back in their seated
	/// state. A phrase is shown as world text at the centre of the secondary camera's view for 2 s
	/// before Fifth starts.
	/// </summary>
	private IEnumerator Fourth()
	{
		AudioSource audioSource = null;
		Vector2 dialogData = DialogAction.ShowPhrase(-10249L, true, true, ref audioSource, null, false, false, true, false, 0.1f, true);
		yield return new WaitForSeconds(0.2f);
		mMatt2.mBodyParts.mArmsControl.Play("GuardaAnilloManoMesa", null, null);
		mMatt2.mBodyParts.mEyebrowControl.Play("CejasBInv");
		mMatt2.mBodyParts.mMouthControl.SetSprite("boca 09");
		yield return new WaitForSeconds(dialogData.y - 0.2f);
		TextUI.sInstance.SetStatusSingle(false, (int)dialogData.x, false, false);
		mMatt2.mBodyParts.mMouthControl.SetSprite("boca 08");
		SecondaryCamera.sInstance.FadeOut(0.1f, null);
		yield return new WaitForSeconds(0.9f);
		Camera2D.sInstance.transform.position = mvMainCameraPreviousPosition;
		Camera2D.sInstance.ResetZoom(0f, 1000f);
		mJarras2.GetComponent<Renderer>().enabled = false;
		mJarraVaciaMatt.GetComponent<Renderer>().enabled = false;
		mJarrasVacias.GetComponent<Renderer>().enabled = true;
		mSallyNPC_Standing.SetStatus(false);
		mSallyNPC_Standing.gameObject.SetActive(false);
		mSally.gameObject.SetActive(true);
		ShowSittingSally();
		Vector3 newPosition = SecondaryCamera.sInstance.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		// Fixed z so the centred text is placed at depth −9.
		newPosition.z = -9f;
		XMLTextReader.Phrase p = XMLTextReader.GetPhrase(-10276L);
		mTextPrefab.text = p.mText;
		mTextPrefab.Commit();
		mTextPrefab.transform.position = newPosition;
		yield return new WaitForSeconds(2f);
		mTextPrefab.GetComponent<Renderer>().enabled = false;
		SecondaryCamera.sInstance.FadeOut(0.1f, null);
		yield return new WaitForSeconds(0.4f);
		StartCoroutine("Fifth");
	}

	/// <summary>
	/// Drunk stage. It brings back mMatt, starts head sway and half-closed eyelids on all three,
	/// plays a short exchange and opens the second repeating dialog. mSelectedOptions is reset
	/// first so its three rounds are counted from 0.
	/// </summary>
	private IEnumerator Fifth()
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "0";
		p.vector1 = new Vector3(0f, 0f, 0f);
		mMatt.gameObject.SetActive(true);
		mMatt2.gameObject.SetActive(false);
		SecondaryCamera.sInstance.FadeIn(1f, null);
		mRandal.mBodyParts.mHeadController.StartSway(-15f, -9f, 5f, true);
		mRandal.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
		mRandal.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
		mRandal.mBodyParts.mPupilControl.NewSpeaker(mMatt.transform);
		mMatt.mBodyParts.mHeadController.StartSway(-10f, 18f, 10f, true);
		mMatt.mBodyParts.mEyelidControl.SetTopEyelid(0.8f);
		mMatt.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
		mMatt.mBodyParts.mPupilControl.SwayMode(true, 35f, 10f, new Vector4(9f, 2f, -11f, -2f), true);
		mSally.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
		mSally.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
		mSally.Play("SallyIntroSway", p, null);
		yield return new WaitForSeconds(1.1f);
		mRandal.mBodyParts.mMouthControl.SetSprite("bocas 12");
		yield return new WaitForSeconds(0.8f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10250));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10251));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10252));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10253));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10254));
		yield return new WaitForSeconds(1f);
		mSelectedOptions = 0;
		DialogManager.ShowDialog(35, true, ThirdDialogCallback);
	}

	/// <summary>
	/// Plays Randal's drink with vector1 = (1, 0, 1) and no callback, so no lock is raised.
	/// </summary>
	public void RandalRecoveryBeerCallback()
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(1f, 0f, 1f);
		mRandal.Play("RandalIntroDrink", p, null);
	}

	/// <summary>
	/// val is ignored; the option is read from GameData in the coroutine.
	/// </summary>
	public void ThirdDialogCallback(int val)
	{
		StartCoroutine("ProcessThirdDialogCallback", val);
	}

	/// <summary>
	/// p is used only for the first MattEructo in option 2. Options 0 and 1 count a round and
	/// reopen dialog 35 until three rounds are done, then start Sixth. Option 2 leaves by yield
	/// break without counting, and its second MattEructo goes straight to Sixth through
	/// EructoCallback.
	/// </summary>
	private IEnumerator ProcessThirdDialogCallback(int val)
	{
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "2";
		p.vector1 = new Vector3(1.5f, 0f, 1f);
		switch (GetSelectedOption())
		{
		case 0:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10255));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10256));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10257));
			break;
		case 1:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10258));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10259));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102179));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10260));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10261));
			// Not yielded, so this phrase runs while the next line starts in the same frame.
			StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102151));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10262));
			break;
		case 2:
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10264));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -10268));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10270));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102285));
			mMatt.Play("MattEructo", p, null);
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102287));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102298));
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102299));
			mMatt.Play("MattEructo", default(CinematicInterface.PlayParameters), EructoCallback);
			yield break;
		}
		mSelectedOptions++;
		if (mSelectedOptions < 3)
		{
			DialogManager.ShowDialog(35, true, ThirdDialogCallback);
		}
		else
		{
			StartCoroutine("Sixth");
		}
	}

	public void EructoCallback()
	{
		StartCoroutine("Sixth");
	}

	/// <summary>
	/// Matt's last exchange. mMatt is then hidden and the running sprite animation is played with
	/// handlers for its sounds, its depth change and its end.
	/// </summary>
	private IEnumerator Sixth()
	{
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mMatt, -102286));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102301));
		mMatt.gameObject.SetActive(false);
		mMattSaleCorriendo.GetComponent<Renderer>().enabled = true;
		mMattSaleCorriendo.Play();
		mMattSaleCorriendo.animationCompleteDelegate = MattCorriendoComplete;
		mMattSaleCorriendo.animationEventDelegate = MattCorriendoEvents;
	}

	/// <summary>
	/// Frame-event handler for the running clip. "zChange" moves the sprite to z = 980, the same
	/// depth Finish uses; the other events play sounds.
	/// </summary>
	public void MattCorriendoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		switch (frame.eventInfo)
		{
		case "arcada":
			SoundReference.Play("arcada", null);
			break;
		case "zChange":
			mMattSaleCorriendo.transform.position = new Vector3(mMattSaleCorriendo.transform.position.x, mMattSaleCorriendo.transform.position.y, 980f);
			break;
		case "puertaAbierta":
			SoundReference.Play("MattPuerta", null);
			break;
		case "pasosMatt":
			SoundReference.Play("MattPasos", null);
			break;
		}
	}

	/// <summary>
	/// When the running clip ends, the theater cinematic is shown.
	/// </summary>
	public void MattCorriendoComplete(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("ShowPukeCinematic");
	}

	/// <summary>
	/// Fades out for 0.01 s and then runs the "Vomitona" script. The fade back in is called right
	/// after RunScript, and the script's end returns through VomitonaCallback.
	/// </summary>
	private IEnumerator ShowPukeCinematic()
	{
		SecondaryCamera.sInstance.FadeOut(0.01f, null);
		yield return new WaitForSeconds(0.01f);
		CinematicsTheater.RunScript("Vomitona", VomitonaCallback);
		SecondaryCamera.sInstance.FadeIn(0.01f, null);
	}

	public void VomitonaCallback()
	{
		StartCoroutine("PostVomitona");
	}

	/// <summary>
	/// Fades back in over 0.75 s, releases the inventory lock state, plays Sally's line and opens
	/// dialog 36, whose callback starts Seventh.
	/// </summary>
	private IEnumerator PostVomitona()
	{
		yield return new WaitForSeconds(0.25f);
		SecondaryCamera.sInstance.FadeIn(0.75f, null);
		Inventory.SetInstanceLockedStatus(false, true);
		yield return new WaitForSeconds(0.75f);
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -10273));
		DialogManager.ShowDialog(36, true, FourthDialogCallback);
	}

	public void FourthDialogCallback(int val)
	{
		StartCoroutine("Seventh");
	}

	/// <summary>
	/// Option 0 plays one reply; any other value, including no option set, plays the other. Two
	/// closing lines follow, then the normal finish with skipped = false.
	/// </summary>
	private IEnumerator Seventh()
	{
		if (GetSelectedOption() == 0)
		{
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10274));
		}
		else
		{
			yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -10275));
		}
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mSally, -102180));
		yield return StartCoroutine("TalkSkipEnabled", new SkipCoroutineParameters(mRandal, -102181));
		StartCoroutine("FinishCoroutine", false);
	}

	/// <summary>
	/// Skip path. It puts the props directly into the end state the full cutscene would reach,
	/// stops GameData's callback coroutines and hides all text, then runs the shared
	/// FinishCoroutine with skipped = true.
	/// </summary>
	public void Finish(bool skipped)
	{
		mMattSaleCorriendo.GetComponent<Renderer>().enabled = true;
		// Same sprite and z = 980 depth the running clip leaves behind.
		mMattSaleCorriendo.SetSprite("MATT0065");
		mMattSaleCorriendo.transform.position = new Vector3(mMattSaleCorriendo.transform.position.x, mMattSaleCorriendo.transform.position.y, 980f);
		mJarrasVacias.GetComponent<Renderer>().enabled = true;
		mJarraVaciaRandal.GetComponent<Renderer>().enabled = false;
		mJarras2.GetComponent<Renderer>().enabled = false;
		mMatt.gameObject.SetActive(false);
		mMatt2.gameObject.SetActive(false);
		GameData.StopCallbackCoroutines();
		TextUI.sInstance.SetStatus(false, false);
		StartCoroutine("FinishCoroutine", skipped);
	}

	/// <summary>
	/// Shared ending. It disables the component, which stops Update and LateUpdate, swaps the
	/// cinematic Sally and Elaine for their NPCs and sets the swaying Sally with locked eyelids. It
	/// re-enables the player controller facing front-right. When skipped, it hides Randal and calls
	/// LevantarseDelegate directly, with no stand-up animation; otherwise it waits 1 s, plays that
	/// animation with its sound and finishes on its completion. The menu is unlocked in both cases.
	/// </summary>
	private IEnumerator FinishCoroutine(bool skipped)
	{
		enabled = false;
		mSally.gameObject.SetActive(false);
		mTextPrefab.GetComponent<Renderer>().enabled = false;
		mSallyNPC_Standing.SetStatus(false);
		mSallyNPC_Standing.SetVisibility(false);
		mSallyNPC.SetStatus(true);
		mSallyNPC.SetVisibility(true);
		mSallyNPC.PupilsFollow(null);
		CinematicInterface.PlayParameters p = default(CinematicInterface.PlayParameters);
		p.text = "0";
		p.vector1 = new Vector3(0f, 0f, 0f);
		mSallyIntroSwayNPC.Play(p, null);
		CharacterCinematicInterface cci = mSallyIntroSwayNPC.GetComponent<CharacterCinematicInterface>();
		cci.mBodyParts.mEyelidControl.SetTopEyelid(0.9f);
		cci.mBodyParts.mEyelidControl.SetBottomEyelid(0.9f);
		cci.mBodyParts.mEyelidControl.SetLock(true);
		mMattNPC.SetStatus(true);
		mMattNPC.SetVisibility(true);
		SpeakingEntityListener.SStopSpeak(mRandal);
		mRandalController.SetStatus(true);
		mRandalController.SetRendererStatus(true);
		mRandalController.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT, false);
		mTrapo.GetComponent<Renderer>().enabled = false;
		mJarras.GetComponent<Renderer>().enabled = false;
		m3aJarra.GetComponent<Renderer>().enabled = false;
		mElaineEyesTarget.position = new Vector3(1078f, 52f, 716f);
		mElaineNPCSirveCerve.SetStatus(false);
		mElaineNPCSirveCerve.SetVisibility(false);
		mElaineNPC.SetStatus(true);
		mElaineNPC.SetVisibility(true);
		mElaineArmSprite.SetSprite("000000CERVEZA LIMPIA0055");
		mElaineNPC.StartRandom(true);
		// One frame passes so the state changes above are applied before Randal's puppet is
		// swapped for the stand-up sprites.
		yield return null;
		if (skipped)
		{
			mRandal.gameObject.SetActive(false);
			mLevantarseSprite.GetComponent<Renderer>().enabled = true;
			mFinalRandalDrink.GetComponent<Renderer>().enabled = true;
			LevantarseDelegate(null, -1);
		}
		else
		{
			yield return new WaitForSeconds(1f);
			mRandal.gameObject.SetActive(false);
			mLevantarseSprite.GetComponent<Renderer>().enabled = true;
			mFinalRandalDrink.GetComponent<Renderer>().enabled = true;
			mLevantarseSprite.animationCompleteDelegate = LevantarseDelegate;
			mLevantarseSprite.Play();
			SoundReference.Play("levantarse", null);
		}
		MenuDaemon.SetLock(false);
	}

	public void LevantarseDelegate(tk2dAnimatedSprite sprite, int id)
	{
		StartCoroutine("LevantarseFinish");
	}

	/// <summary>
	/// Waits one frame, hides the stand-up sprite and places the player at a fixed bar position
	/// with depth and scale updated. It then restores cursor and input, aborts scene-level delayed
	/// actions, sets the "BarIntroLock" custom inventory lock and switches back to the 2D camera.
	/// </summary>
	private IEnumerator LevantarseFinish()
	{
		yield return null;
		mLevantarseSprite.GetComponent<Renderer>().enabled = false;
		CharacterController2D.sInstance.transform.position = new Vector3(754.48f, -265.71f, 199f);
		mRandalController.UpdateZAndScale();
		Cursor.SetInstanceStatus(true);
		InputManager.FreeLock();
		GameData.sInstance.AbortDelayedActions(IAction.SkipMode.SCENE);
		Inventory.SetInstanceLockedStatus(false, true);
		Inventory.SetCustomLock("BarIntroLock");
		Camera2D.sInstance.SwitchToCamera2D();
	}

	/// <summary>
	/// End callback passed to animations that gate the script through mAnimLock.
	/// </summary>
	public void Unlock()
	{
		mAnimLock = false;
	}

	/// <summary>
	/// End callback used only by RandalDrink when it locks.
	/// </summary>
	public void UnlockRandal()
	{
		mAnimLockRandal = false;
	}

	/// <summary>
	/// Returns the index of the first set variable among Option0 to Option3 and unsets it so the
	/// next round starts clear. If none is set it returns 0, so callers cannot tell that apart from
	/// Option0.
	/// </summary>
	private int GetSelectedOption()
	{
		int result = 0;
		if (GameData.IsSetVariable("Option0"))
		{
			result = 0;
			GameData.UnsetVariable("Option0");
		}
		else if (GameData.IsSetVariable("Option1"))
		{
			result = 1;
			GameData.UnsetVariable("Option1");
		}
		else if (GameData.IsSetVariable("Option2"))
		{
			result = 2;
			GameData.UnsetVariable("Option2");
		}
		else if (GameData.IsSetVariable("Option3"))
		{
			result = 3;
			GameData.UnsetVariable("Option3");
		}
		return result;
	}
}
