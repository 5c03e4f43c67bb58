/*
 * Runs the nail worker scene. On startup it chooses which worker clip runs. Its frame-event
 * handler records the last event in mvLastEvent and keeps the tape and nail-gun zones and their
 * GameData variables in step with the animation. ObreroAmonestaRandal starts a chain that runs in
 * order: head turn, persistent event, reverse head turn, then the player hands the item back.
 * SwitchGum runs a coroutine that polls mvLastEvent so the gum swap only happens at set points of
 * the worker's clip. CogerPistolaClavos plays the player pick-up and then carries the nail gun.
 */
using UnityEngine;
using System.Collections;

public class ObreroClavos_4 : MonoBehaviour 
{
	public tk2dAnimatedSprite mAnimationObreroClavos = null;
	public tk2dAnimatedSprite mAnimationObreroClavosSinDestornillador = null;
	public tk2dAnimatedSprite mObreroLoop = null;
	public InteractiveZone mCintaMetrica = null;
	public InteractiveZone mPistolaClavos = null;

	public int mRandalTienePistolaClavosFirstTimeEventID;
	public int mRandalTienePistolaClavosEventID;
	public int mRandalTieneCintaMetricaEventID;
	public int mPistolaClavosInventoryObjectID;
	public int mCintaMetricaInventoryObjectID;
	/// <summary>
	/// Set by ObreroAmonestaRandal and read later by the callbacks of the head-turn chain.
	/// </summary>
	private int mvCurrentEvent;
	private int mvCurrentObject;

	public tk2dAnimatedSprite mObreroGiraCabeza = null;
	public tk2dAnimatedSprite mObreroGiraCabezaCuerpo = null;
	public string mObreroGiraCabezaAnimationClipName = string.Empty;	
	public InteractiveZone mObreroTrabajandoClavosNPC = null;
	public InteractiveZone mObreroMarionetaNPC = null;

	public tk2dSprite mGum = null;

	/// <summary>
	/// eventInfo of the latest frame event from either worker clip. WaitForGum polls it to stay in
	/// sync with the animation.
	/// </summary>
	private string mvLastEvent = string.Empty;
	private float mvLastEventTime;

	private MultiplexedAnimation.Callback mvCallback;
	/// <summary>
	/// Kept apart from mvCallback so that a gum step and a nail-gun pickup can both be pending.
	/// </summary>
	private MultiplexedAnimation.Callback mvGumCallback;


	void Awake()
	{
		StartCoroutine("Startup");
	}

	/// <summary>
	/// Waits one frame at a time until GameData exists and the worker zone is registered. Then only
	/// the first enabled case acts, in this order: with screwdriver, without screwdriver, gum loop.
	/// </summary>
	IEnumerator Startup()
	{
		while(GameData.GetInstance() == null)
		{
			yield return null;
		}
		
		while(IZonesManager.GetIZonesManager().GetZone("Bob - obrero_4") == null)
		{
			yield return null;
		}
		
		if(mAnimationObreroClavos != null && IZonesManager.GetIZonesManager().GetZone("Bob - obrero_4").GetStatus().Equals(true))
		{
			mAnimationObreroClavos.animationEventDelegate = ObreroClavosAnimationKeyFrameEventCallback;
			mAnimationObreroClavos.Play();
		}
		else if(mAnimationObreroClavosSinDestornillador != null && IZonesManager.GetIZonesManager().GetZone("Bob - obrero_SinDestornillador4").GetStatus().Equals(true))
		{
			mAnimationObreroClavosSinDestornillador.animationEventDelegate = ObreroClavosAnimationKeyFrameEventCallback;
			mAnimationObreroClavosSinDestornillador.Play();
		}
		else if(IZonesManager.GetIZonesManager().GetZone("Bob - obrero_BucleChicle4").GetStatus().Equals(true))
		{
			SoundReference.Play("ObreroPegado");
		}
	}

	public void ObreroClavosAnimationKeyFrameEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		mvLastEvent = frame.eventInfo;
		mvLastEventTime = Time.time;
		if(frame.eventInfo == "cogeMetro")
		{
			// While the worker holds the tape, this variable is set and the tape zone is hidden.
			// "dejaMetro" undoes both. The nail-gun pair below works the same way.
			GameData.SetVariable("MetroLoTieneObrero");
			mCintaMetrica.SetVisibility(false);
			mCintaMetrica.SetStatus(false);
		}
		else if(frame.eventInfo == "dejaMetro")
		{
			GameData.UnsetVariable("MetroLoTieneObrero");
			mCintaMetrica.SetVisibility(true);
			mCintaMetrica.SetStatus(true);
		}
		else if(frame.eventInfo == "cogePistolaClavos")
		{
			GameData.SetVariable("PistolaClavosLaTieneObrero");
			mPistolaClavos.SetVisibility(false);
			mPistolaClavos.SetStatus(false);
		}
		else if(frame.eventInfo == "dejaPistolaClavos")
		{
			GameData.UnsetVariable("PistolaClavosLaTieneObrero");
			mPistolaClavos.SetVisibility(true);
			mPistolaClavos.SetStatus(true);
		}
		else if(frame.eventInfo == "clavo1")
		{
			// "clavo1" and "clavo2" play the same sound.
			SoundReference.Play("Clavo");
		}
		else if(frame.eventInfo == "clavo2")
		{
			SoundReference.Play("Clavo");
		}
	}
	
	/// <summary>
	/// Does nothing once ObreroInactivo_4 is set. The nail gun is checked first, so if both items
	/// are held only the gun is handled. The first-time event runs only once, because its flag is
	/// set here.
	/// </summary>
	public void ObreroAmonestaRandal()
	{
		if(GameData.IsSetVariable("RandalTienePistolaClavos_4") 
		   && GameData.IsSetVariable("ObreroInactivo_4").Equals(false))
		{
			if(GameData.IsSetVariable("RandalTakenNailGunFirstTime").Equals(false))
			{
				GameData.SetVariable("RandalTakenNailGunFirstTime");
				mvCurrentEvent = mRandalTienePistolaClavosFirstTimeEventID;
			}
			else
			{
				mvCurrentEvent = mRandalTienePistolaClavosEventID;
			}
			mvCurrentObject = mPistolaClavosInventoryObjectID;
			ObreroTalkWithScrewdriver();
		}
		else if(GameData.IsSetVariable("RandalTieneCintaMetrica_4")
		   && GameData.IsSetVariable("ObreroInactivo_4").Equals(false))
		{
			mvCurrentEvent = mRandalTieneCintaMetricaEventID;
			mvCurrentObject = mCintaMetricaInventoryObjectID;
			ObreroTalkWithScrewdriver();
		}
	}

	/// <summary>
	/// Disables the working NPC zone (its visibility is left as it is) and plays the head turn. Its
	/// completion continues the chain.
	/// </summary>
	public void ObreroTalkWithScrewdriver()
	{
		mObreroTrabajandoClavosNPC.SetStatus(false);
		mObreroGiraCabeza.renderer.enabled = true;
		mObreroGiraCabezaCuerpo.renderer.enabled = true;
		mObreroGiraCabeza.animationCompleteDelegate = ObreroGiraCabezaAnimationEndCallback;
		mObreroGiraCabeza.Play(mObreroGiraCabezaAnimationClipName);
	}
	
	public void ObreroGiraCabezaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGiraCabeza.animationCompleteDelegate = null;
		mObreroGiraCabeza.renderer.enabled = false;
		mObreroGiraCabezaCuerpo.renderer.enabled = false;
		mObreroMarionetaNPC.SetStatus(true);
		mObreroMarionetaNPC.SetVisibility(true);
		// The event's callback starts the reverse head turn whether or not the event was canceled.
		Persistence.GetEvent(mvCurrentEvent).ExecuteActions(IEvent.EventMode.NORMAL, ObreroTalkEventCallback);
	}

	public void ObreroTalkEventCallback(bool canceled)
	{
		mObreroMarionetaNPC.SetStatus(false);
		mObreroMarionetaNPC.SetVisibility(false);
		mObreroGiraCabeza.renderer.enabled = true;
		mObreroGiraCabezaCuerpo.renderer.enabled = true;
		mObreroGiraCabeza.animationCompleteDelegate = ObreroGiraCabezaInvAnimationEndCallback;
		// The reverse clip's name is the base clip name with "Inv" added.
		mObreroGiraCabeza.Play(mObreroGiraCabezaAnimationClipName + "Inv");
	}
	
	public void ObreroGiraCabezaInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mObreroGiraCabeza.animationCompleteDelegate = null;
		mObreroGiraCabeza.renderer.enabled = false;
		mObreroGiraCabezaCuerpo.renderer.enabled = false;
		mObreroTrabajandoClavosNPC.SetStatus(true);
		// After the reverse turn, the player plays a pick-up animation. When it ends, the item is
		// handed back.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP, RandalGivesObjectBackToWorkerCallback);
	}

	public void RandalGivesObjectBackToWorkerCallback()
	{
		// Removes the item chosen in ObreroAmonestaRandal from the inventory and enables its zone
		// again, then pops the input state.
		Inventory.GetInstance().DropObject(mvCurrentObject);
		if(mvCurrentObject == mPistolaClavosInventoryObjectID)
		{
			mPistolaClavos.SetVisibility(true);
			mPistolaClavos.SetStatus(true);
		}
		else if(mvCurrentObject == mCintaMetricaInventoryObjectID)
		{
			mCintaMetrica.SetVisibility(true);
			mCintaMetrica.SetStatus(true);
		}
		InputManager.Pop();
	}

	public void SwitchGum(MessageInfo.MessageParameters parameters)
	{
		mvGumCallback = parameters.mCallback;
		StartCoroutine("WaitForGum");
	}
	
	/// <summary>
	/// If the last event was "cogeMetro" or "dejaPistolaClavos", it first waits for "dejaMetro" so
	/// the worker has put the tape down. After the pick-up, a 0.5 s wait, the gum and inventory
	/// changes and ObreroInactivo_4 (which stops ObreroAmonestaRandal), it waits for
	/// "dejaPistolaClavos" before it replaces the worker.
	/// </summary>
	IEnumerator WaitForGum()
	{
		if(mvLastEvent == "cogeMetro" || mvLastEvent == "dejaPistolaClavos")
		{
			while(mvLastEvent != "dejaMetro")
			{
				yield return null;
			}
		}
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP, null, CogerSound);
		yield return new WaitForSeconds(0.5f);
		mGum.renderer.enabled = true;
		Inventory.GetInstance().CarryObject(455);
		Inventory.GetInstance().DropObject(178);
		IZonesManager.SetZoneVisibility("CintaMetrica_4", false);
		IZonesManager.SetZoneStatus("CintaMetrica_4", false);
		GameData.SetVariable("ObreroInactivo_4");
		// mvLastEvent only changes while ObreroClavosAnimationKeyFrameEventCallback is bound to a
		// playing clip, so the coroutine stays here until that clip sends "dejaPistolaClavos".
		while(mvLastEvent != "dejaPistolaClavos")
		{
			yield return null;
		}
		IZonesManager.SetZoneVisibility("Bob - obrero_SinDestornillador4", false);
		IZonesManager.SetZoneStatus("Bob - obrero_SinDestornillador4", false);
		IZonesManager.SetZoneVisibility("Bob - obrero_4", false);
		IZonesManager.SetZoneStatus("Bob - obrero_4", false);
		IZonesManager.SetZoneVisibility("Bob - obrero_PuppetSinDestornillador4", false);
		IZonesManager.SetZoneStatus("Bob - obrero_PuppetSinDestornillador4", false);
		IZonesManager.SetZoneVisibility("Bob - obrero_Puppet4", false);
		IZonesManager.SetZoneStatus("Bob - obrero_Puppet4", false);
		mAnimationObreroClavos.Stop();
		mAnimationObreroClavosSinDestornillador.Stop();
		mGum.renderer.enabled = false;
		mAnimationObreroClavosSinDestornillador.renderer.enabled = true;
		// Binding GumEvent replaces the key-frame handler, so mvLastEvent stops changing while the
		// gum clip plays.
		mAnimationObreroClavosSinDestornillador.animationEventDelegate = GumEvent;
		mAnimationObreroClavosSinDestornillador.animationCompleteDelegate = GumCompleted;
		mAnimationObreroClavosSinDestornillador.Play("ObreroChicle");
	}

	public void GumEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("obreroPegado"))
		{
			SoundReference.Play("ObreroPegado");
		}
	}

	public void CogerSound()
	{
		SoundReference.Play("Coger");
	}


	/// <summary>
	/// Swaps to the looping sprite and enables the "Bob - obrero_BucleChicle4" zone, the state that
	/// Startup's last branch checks for. Only after that is the gum callback invoked.
	/// </summary>
	public void GumCompleted(tk2dAnimatedSprite sprite, int id)
	{
		mAnimationObreroClavosSinDestornillador.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("Bob - obrero_BucleChicle4", true);
		IZonesManager.SetZoneStatus("Bob - obrero_BucleChicle4", true);
		mObreroLoop.renderer.enabled = true;
		mObreroLoop.Play();
		mvGumCallback();
	}

	/// <summary>
	/// Enables the without-screwdriver zone, disables the tool-belt zone, and starts the second
	/// worker clip with the same key-frame handler so mvLastEvent keeps updating.
	/// </summary>
	public void WorkerLosesScrewdriver()
	{
		IZonesManager.SetZoneVisibility("Bob - obrero_SinDestornillador4", true);
		IZonesManager.SetZoneStatus("Bob - obrero_SinDestornillador4", true);
		IZonesManager.SetZoneStatus("cinturon_herramientas_4", false);
		mAnimationObreroClavosSinDestornillador.animationEventDelegate = ObreroClavosAnimationKeyFrameEventCallback;
		mAnimationObreroClavosSinDestornillador.Play();
	}

	public void CogerPistolaClavos(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.HIGH_BACK_LEFT_PICKUP, EndPickupPistola);
	}
	
	/// <summary>
	/// The player comes back from FastPuppetSwitch(false), carries the nail gun and hides the gun
	/// zone. The callback is then cleared, so a repeat call here cannot invoke it twice.
	/// </summary>
	public void EndPickupPistola()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);
		Inventory.GetInstance().CarryObject(420);
		IZonesManager.SetZoneVisibility("PistolaClavos_4", false);
		IZonesManager.SetZoneStatus("PistolaClavos_4", false);
		mvCallback();
		mvCallback = null;
	}
}
