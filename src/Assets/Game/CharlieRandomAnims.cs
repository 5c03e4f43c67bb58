/*
 * Runs an idle loop for Charlie's sprite. Once GameData exists, and only if "CharlieCristalRoto_2"
 * is unset, a coroutine plays a drinking clip. That clip's completion delegate starts a
 * ring-looking clip, whose completion starts drinking again, with random pauses between them.
 * Before each clip the coroutine waits while the player's x exceeds mMaxRandalPosition, and while
 * "ConversacionCharlie" is set it hands off to WaitForShutUp. Message handlers for the jump and
 * the claws store the caller's callback in the shared mvCallback and call it when their chain of
 * clips ends. SwitchPuppet swaps between the NPC and one of the animated sprites.
 */
using System.Collections;
using UnityEngine;

public class CharlieRandomAnims : MonoBehaviour
{
	/// <summary>
	/// Sprite for the drink, ring and jump clips; SwitchPuppet shows it only when spriteSelector is
	/// 0.
	/// </summary>
	public tk2dAnimatedSprite mSprite;
	
	/// <summary>
	/// mSpriteA, mSpriteB and mSpriteC are shown by SwitchPuppet for spriteSelector 1, 2 and 3
	/// respectively.
	/// </summary>
	public tk2dAnimatedSprite mSpriteA;
	
	public tk2dAnimatedSprite mSpriteB;
	
	public tk2dAnimatedSprite mSpriteC;
	
	public InteractiveZone mCharlieCinematicas;
	
	public InteractiveZone mCristalRoto;
	
	public NPC mCharlieNPC;
	
	/// <summary>
	/// Overlay that shows the glass in Charlie's hand; the "batidoAparece" and "bajarMano" frame
	/// events show it, and HandGlassEnd or "batidoDesaparece" hide it.
	/// </summary>
	public tk2dAnimatedSprite mHandGlass;
	
	/// <summary>
	/// Clip name prefix: "A" or "B" is appended, so a prefix of "Garras" plays "GarrasA" and then
	/// "GarrasB".
	/// </summary>
	public string mSacaGarras = string.Empty;
	
	public string mGuardaGarras = string.Empty;
	
	/// <summary>
	/// Random wait range in seconds, with x as the minimum and y as the maximum passed to
	/// Random.Range.
	/// </summary>
	public Vector2 mDrinkWaitRandom = new Vector2(4.5F, 7F);
	
	public Vector2 mRingWaitRandom = new Vector2(2.5F, 4F);
	
	/// <summary>
	/// The drink and ring clips start only when the player character's x is at or below this value.
	/// </summary>
	public float mMaxRandalPosition = 100F;
	
	/// <summary>
	/// Holds a single pending caller callback, so a second message that arrives before the first
	/// chain finishes overwrites the first callback.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;
	
	/// <summary>
	/// Set by CharlieJump and never cleared here; it makes the next CharlieRingEnd branch into the
	/// jump sequence instead of continuing the loop.
	/// </summary>
	private bool mvJumped;
	
	private void Awake()
	{
		StartCoroutine("Startup");
	}
	
	private IEnumerator Startup()
	{
		// Polls once per frame until the GameData singleton exists, then waits a further 0.1 s
		// before reading variables.
		while (GameData.GetInstance() == null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1F);
		// Once the glass-breaking variable is set, the idle loop is never started.
		if (!GameData.IsSetVariable("CharlieCristalRoto_2"))
		{
			mCharlieNPC.SetStatus(true);
			mCharlieNPC.SetVisibility(true);
			mCharlieCinematicas.SetStatus(true);
			mCharlieCinematicas.SetVisibility(true);
			mSprite.animationEventDelegate = CharlieSpriteEvent;
			StartCoroutine("CharlieDrink");
		}
	}
	
	/// <summary>
	/// Polls each frame until the conversation flag clears, then waits 2–5 s and always resumes
	/// with the drink clip, even if it was interrupted before the ring clip.
	/// </summary>
	private IEnumerator WaitForShutUp()
	{
		while (GameData.IsSetVariable("ConversacionCharlie"))
		{
			yield return null;
		}
		yield return new WaitForSeconds(Random.Range(2F, 5F));
		StartCoroutine("CharlieDrink");
	}
	
	/// <summary>
	/// Handles frame events from mSprite, and from mHandGlass once "bajarMano" assigns it; any
	/// event string not listed is ignored.
	/// </summary>
	public void CharlieSpriteEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "batidoAparece")
		{
			mHandGlass.animationCompleteDelegate = HandGlassEnd;
			mHandGlass.renderer.enabled = true;
			mHandGlass.Play("CharlieBebiendoBatidoMano");
			// The scene's glass zone is hidden and disabled while the hand overlay plays, and
			// "batidoDesaparece" restores it.
			IZonesManager.SetZoneVisibility("vasoconpajita", false);
			IZonesManager.SetZoneStatus("vasoconpajita", false);
		}
		else
		{
			if (frame.eventInfo == "batidoDesaparece")
			{
				mHandGlass.renderer.enabled = false;
				IZonesManager.SetZoneVisibility("vasoconpajita", true);
				IZonesManager.SetZoneStatus("vasoconpajita", true);
			}
			else
			{
				if (frame.eventInfo == "bajarMano")
				{
					mHandGlass.renderer.enabled = true;
					// The hand overlay gets this same handler so that events in its reversed clip
					// are dispatched here too.
					mHandGlass.animationEventDelegate = CharlieSpriteEvent;
					mHandGlass.Play("CharlieBebiendoBatidoManoInv");
				}
				else
				{
					if (frame.eventInfo == "romperCristal")
					{
						// Swaps the intact-glass zones for the broken-glass ones and sets the
						// variable that Startup checks, so the idle loop does not start again
						// later.
						IZonesManager.SetZoneStatus("Charlie_2", false);
						IZonesManager.SetZoneVisibility("cristal", false);
						IZonesManager.SetZoneStatus("cristal", false);
						IZonesManager.SetZoneVisibility("cristalroto", true);
						IZonesManager.SetZoneStatus("cristalroto", true);
						GameData.SetVariable("CharlieCristalRoto_2");
						SoundReference.Play("CRISTALES ROTOS", null);
					}
					else
					{
						if (frame.eventInfo == "limiteAtun")
						{
							// Clears the distraction flag that CharlieRing sets, before the ring
							// clip ends.
							GameData.UnsetVariable("CharlieAnilloDistraido");
						}
						else
						{
							if (frame.eventInfo == "sound sorber batido")
							{
								SoundReference.Play("sorber batido", null);
							}
							else
							{
								if (frame.eventInfo == "sound DejarBatido")
								{
									SoundReference.Play("DejarBatido", null);
								}
							}
						}
					}
				}
			}
		}
	}
	
	public void HandGlassEnd(tk2dAnimatedSprite sprite, int id)
	{
		// Clears its own delegate so that later plays of the overlay do not call it again.
		mHandGlass.animationCompleteDelegate = null;
		mHandGlass.renderer.enabled = false;
	}
	
	private IEnumerator CharlieDrink()
	{
		yield return new WaitForSeconds(Random.Range(mDrinkWaitRandom.x, mDrinkWaitRandom.y));
		// If a conversation is running, WaitForShutUp takes over and this coroutine ends; that
		// coroutine starts CharlieDrink again later.
		if (GameData.IsSetVariable("ConversacionCharlie"))
		{
			StartCoroutine("WaitForShutUp");
			yield break;
		}
		// Example: with a limit of 100 and the player at x = 120, this loop yields every frame
		// until the player moves to x ≤ 100.
		while (CharacterController2D.GetCharacter().transform.position.x > mMaxRandalPosition)
		{
			yield return null;
		}
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		// Selector 0 hides the NPC and the A/B/C sprites, shows mSprite and enables the cinematic
		// zone.
		SwitchPuppet(false);
		mSprite.Play("CharlieBebiendoBatido");
		mSprite.animationEventDelegate = CharlieSpriteEvent;
		mSprite.animationCompleteDelegate = CharlieDrinkEnd;
	}
	
	/// <summary>
	/// Returns to the NPC view and schedules the ring clip, which continues the loop.
	/// </summary>
	public void CharlieDrinkEnd(tk2dAnimatedSprite sprite, int nr)
	{
		SwitchPuppet(true);
		mSprite.animationCompleteDelegate = null;
		mCharlieCinematicas.SetStatus(false);
		mCharlieCinematicas.SetVisibility(false);
		StartCoroutine("CharlieRing");
	}
	
	private IEnumerator CharlieRing()
	{
		yield return new WaitForSeconds(Random.Range(mRingWaitRandom.x, mRingWaitRandom.y));
		if (GameData.IsSetVariable("ConversacionCharlie"))
		{
			StartCoroutine("WaitForShutUp");
			yield break;
		}
		while (CharacterController2D.GetCharacter().transform.position.x > mMaxRandalPosition)
		{
			yield return null;
		}
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		// Stays set during the ring clip unless the "limiteAtun" event or CharlieRingEnd clears
		// it.
		GameData.SetVariable("CharlieAnilloDistraido");
		SwitchPuppet(false);
		mSprite.Play("CharlieMirandoAnillo");
		mSprite.animationCompleteDelegate = CharlieRingEnd;
	}
	
	public void CharlieRingEnd(tk2dAnimatedSprite sprite, int nr)
	{
		// When a jump is pending, the drink clip plays once more, with the CharlieSpriteEvent
		// event handler still attached, and then the jump clip follows. The distraction flag is
		// not cleared on this path.
		if (mvJumped)
		{
			mCharlieCinematicas.SetStatus(true);
			mCharlieCinematicas.SetVisibility(true);
			mSprite.animationCompleteDelegate = PreJumpDrinkPlayed;
			mSprite.Play("CharlieBebiendoBatido");
		}
		else
		{
			GameData.UnsetVariable("CharlieAnilloDistraido");
			mCharlieCinematicas.SetStatus(false);
			mCharlieCinematicas.SetVisibility(false);
			SwitchPuppet(true);
			mSprite.animationCompleteDelegate = null;
			StartCoroutine("CharlieDrink");
		}
	}
	
	/// <summary>
	/// Only records the callback and the flag; the jump sequence, and so the callback, starts at
	/// the next completion of the ring clip.
	/// </summary>
	public void CharlieJump(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mvJumped = true;
	}
	
	public void PreJumpDrinkPlayed(tk2dAnimatedSprite sprite, int nr)
	{
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		mSprite.animationCompleteDelegate = JumpPlayed;
		// Replaces CharlieSpriteEvent so that the jump clip's events go to JumpEvents.
		mSprite.animationEventDelegate = JumpEvents;
		mSprite.Play("CharlieReaccionSalto");
	}
	
	public void JumpEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "charlieVeneno")
		{
			SoundReference.Play("charlieVeneno", null);
		}
		else
		{
			if (frame.eventInfo.Equals("romperCristal"))
			{
				SoundReference.Play("CRISTALES ROTOS", null);
				mCristalRoto.SetStatus(true);
				mCristalRoto.SetVisibility(true);
			}
			else
			{
				if (frame.eventInfo.Equals("bebeBatido"))
				{
					SoundReference.Play("sorber batido", null);
				}
				else
				{
					if (frame.eventInfo.Equals("saltosInicio"))
					{
						SoundReference.Play("saltosAire", null);
					}
					else
					{
						if (frame.eventInfo.Equals("saltosFin"))
						{
							// Stops the looping air sound started by "saltosInicio".
							SoundReference.Stop("saltosAire");
						}
						else
						{
							if (frame.eventInfo.Equals("saltoCristal"))
							{
								SoundReference.Play("gritoSalto", null);
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ends the sequence with Charlie hidden and without restarting the idle loop, then calls the
	/// stored callback.
	/// </summary>
	public void JumpPlayed(tk2dAnimatedSprite sprite, int nr)
	{
		IZonesManager.SetZoneVisibility("Charlie_2", false);
		mSprite.animationCompleteDelegate = null;
		mSprite.renderer.enabled = false;
		mCharlieCinematicas.SetStatus(false);
		mCharlieCinematicas.SetVisibility(false);
		mvCallback();
	}
	
	/// <summary>
	/// Two-stage clip: mSpriteA plays the prefix plus "A", then CompleteSacarA switches to mSpriteB
	/// for the prefix plus "B".
	/// </summary>
	public void SacarGarras(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// With garras false, the NPC is hidden; selector 1 shows only mSpriteA.
		SwitchPuppet(false, 1, false);
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		mSpriteA.Play(mSacaGarras + "A");
		mSpriteA.animationCompleteDelegate = CompleteSacarA;
	}
	
	public void CompleteSacarA(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieCinematicas.SetStatus(false);
		mCharlieCinematicas.SetVisibility(false);
		SwitchPuppet(false, 2, false);
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		mSpriteB.Play(mSacaGarras + "B");
		mSpriteB.animationCompleteDelegate = CompleteSacarB;
		// Claw sounds are hooked only to the second stage.
		mSpriteB.animationEventDelegate = GarrasEvents;
	}
	
	public void GarrasEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo == "garrasSalen")
		{
			SoundReference.Play("garrasSalen", null);
		}
		else
		{
			if (frame.eventInfo == "garrasEntran")
			{
				SoundReference.Play("garrasEntran", null);
			}
		}
	}
	
	public void CompleteSacarB(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieCinematicas.SetStatus(false);
		mCharlieCinematicas.SetVisibility(false);
		// SwitchPuppet re-shows the NPC and hides "Charlie_Garras2"; SwitchNPCs runs after it, so
		// its setting wins and the claws zone ends up shown while "Charlie_2" is hidden.
		SwitchPuppet(true, 2, false);
		SwitchNPCs(true);
		mvCallback();
	}
	
	public void GuardarGarras(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		// With garras true, the "Charlie_Garras2" zone is hidden, the NPC is left unchanged, and
		// only mSpriteC is shown.
		SwitchPuppet(false, 3, true);
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		mSpriteC.Play(mGuardaGarras + "A");
		mSpriteC.animationCompleteDelegate = CompleteGuardarA;
	}
	
	public void CompleteGuardarA(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		// Shows only mSpriteA for the second stage, which uses the guarda prefix plus "B".
		SwitchPuppet(false, 1, true);
		mCharlieCinematicas.SetStatus(true);
		mCharlieCinematicas.SetVisibility(true);
		mSpriteA.Play(mGuardaGarras + "B");
		mSpriteA.animationCompleteDelegate = CompleteGuardarB;
	}
	
	public void CompleteGuardarB(tk2dAnimatedSprite sprite, int id)
	{
		mCharlieCinematicas.SetStatus(false);
		mCharlieCinematicas.SetVisibility(false);
		// Restores the NPC, hides the claws zone and turns off all three A/B/C renderers; the
		// "Charlie_2" zone is not re-enabled here.
		SwitchPuppet(true, 2, false);
		mvCallback();
	}
	
	public void ConversacionCharlie(MessageInfo.MessageParameters parameters)
	{
		// If the inventory holds object 351, the callback runs at once and no event is executed.
		if (Inventory.GetInstance().GotObject(351))
		{
			parameters.mCallback();
			return;
		}
		mvCallback = parameters.mCallback;
		Persistence.GetEvent(701360).ExecuteActions(IEvent.EventMode.NORMAL, CharlieConvCallback, null);
	}
	
	public void CharlieConvCallback(bool cancelled)
	{
		// The cancelled flag is ignored, so the stored callback runs in either case.
		mvCallback();
	}
	
	/// <summary>
	/// puppet true shows the NPC view and hides the chosen sprite; garras selects whether the NPC
	/// or the "Charlie_Garras2" zone is toggled. Example: (false, 2, false) hides the NPC, turns
	/// off A and C, shows B and enables the cinematic zone. Selectors other than 0–3 change no
	/// sprite or cinematic zone.
	/// </summary>
	protected void SwitchPuppet(bool puppet, int spriteSelector = 0, bool garras = false)
	{
		if (!garras)
		{
			mCharlieNPC.SetStatus(puppet);
			mCharlieNPC.SetVisibility(puppet);
			if (puppet)
			{
				IZonesManager.SetZoneVisibility("Charlie_Garras2", false);
				IZonesManager.SetZoneStatus("Charlie_Garras2", false);
			}
		}
		else
		{
			IZonesManager.SetZoneVisibility("Charlie_Garras2", puppet);
			IZonesManager.SetZoneStatus("Charlie_Garras2", puppet);
			if (puppet)
			{
				mCharlieNPC.SetStatus(false);
				mCharlieNPC.SetVisibility(false);
			}
		}
		if (spriteSelector == 0)
		{
			mSpriteA.renderer.enabled = false;
			mSpriteB.renderer.enabled = false;
			mSpriteC.renderer.enabled = false;
			// Only selector 0 touches mSprite; the other selectors leave its renderer as it was.
			mSprite.renderer.enabled = !puppet;
			mCharlieCinematicas.SetStatus(!puppet);
			mCharlieCinematicas.SetVisibility(!puppet);
		}
		else
		{
			if (spriteSelector == 1)
			{
				mSpriteB.renderer.enabled = false;
				mSpriteC.renderer.enabled = false;
				mSpriteA.renderer.enabled = !puppet;
				mCharlieCinematicas.SetStatus(!puppet);
				mCharlieCinematicas.SetVisibility(!puppet);
			}
			else
			{
				if (spriteSelector == 2)
				{
					mSpriteA.renderer.enabled = false;
					mSpriteC.renderer.enabled = false;
					mSpriteB.renderer.enabled = !puppet;
					mCharlieCinematicas.SetStatus(!puppet);
					mCharlieCinematicas.SetVisibility(!puppet);
				}
				else
				{
					if (spriteSelector == 3)
					{
						mSpriteA.renderer.enabled = false;
						mSpriteB.renderer.enabled = false;
						mSpriteC.renderer.enabled = !puppet;
						mCharlieCinematicas.SetStatus(!puppet);
						mCharlieCinematicas.SetVisibility(!puppet);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps "Charlie_2" and "Charlie_Garras2" mutually exclusive: exactly one is visible and
	/// enabled.
	/// </summary>
	protected void SwitchNPCs(bool garras)
	{
		if (garras)
		{
			IZonesManager.SetZoneVisibility("Charlie_2", false);
			IZonesManager.SetZoneStatus("Charlie_2", false);
			IZonesManager.SetZoneVisibility("Charlie_Garras2", true);
			IZonesManager.SetZoneStatus("Charlie_Garras2", true);
		}
		else
		{
			IZonesManager.SetZoneVisibility("Charlie_2", true);
			IZonesManager.SetZoneStatus("Charlie_2", true);
			IZonesManager.SetZoneVisibility("Charlie_Garras2", false);
			IZonesManager.SetZoneStatus("Charlie_Garras2", false);
		}
	}
}
