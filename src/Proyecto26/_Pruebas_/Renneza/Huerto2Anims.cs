/*
 * Scripts the cat, apple, hose, valve and branch sequences in a garden scene by swapping which
 * tk2d sprites and interactive zones are visible or active, and playing clips. Each public entry
 * method takes MessageParameters and stores its callback in mvCallback. It then plays a clip whose
 * event delegate triggers sounds on named frames. The clip's completion delegate restores the
 * character or looping sprites and invokes the stored callback. GatoBufido and RegarGato poll the
 * frame of the looping cat sprite that GatoComplete starts, and wait for a suitable frame before
 * acting. RunCheckStartingSounds restarts looping sounds and the cat loop from current state and
 * answers its own callback at once.
 */
using UnityEngine;

public class Huerto2Anims : MonoBehaviour
{
	public tk2dAnimatedSprite mGatoSalto;
	public tk2dAnimatedSprite mGatoBufidoDerecha;
	public tk2dAnimatedSprite mGatoBucle;
	public tk2dSprite mManzanaStatic;
	public tk2dSprite mManzanaDerechaStatic;
	public tk2dAnimatedSprite mRegarSprite;
	public tk2dAnimatedSprite mGatoHuirSprite;
	public tk2dAnimatedSprite mRandalGrifo;
	public tk2dAnimatedSprite mRandalManguera;
	public tk2dAnimatedSprite mRandalRama;
	public tk2dAnimatedSprite mRama;
	public tk2dAnimatedSprite mArbol;
	public tk2dAnimatedSprite mArbolAnim;

	public InteractiveZone mMangueraConPresion;

	/// <summary>
	/// One shared slot for the pending callback: every entry method overwrites it, so if a new
	/// sequence starts before the previous one finishes, only the latest caller is notified.
	/// </summary>
	private MultiplexedAnimation.Callback mvCallback;

	/// <summary>
	/// Where the character is teleported when the branch animation ends;
	/// mRandalAfterBranchDestination is where it is then made to walk before the callback fires.
	/// </summary>
	public Vector3 mRandalAfterBranchPosition = Vector3.zero;
	public Vector3 mRandalAfterBranchDestination = Vector3.zero;

	// GatoManzana
	public void GatoManzana(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// The cat and branch zones are switched off while the jump plays, and the animated tree
		// sprite is hidden.
		IZonesManager.SetZoneStatus("gato_6", false);
		IZonesManager.SetZoneVisibility("gato_6", false);

		mGatoSalto.renderer.enabled = true;

		mArbolAnim.renderer.enabled = false;
		IZonesManager.SetZoneStatus("ramaArbol2_6", false);
		IZonesManager.SetZoneVisibility("ramaArbol2_6", false);

		// Delegates are attached before Play so the clip's frame events and its end reach
		// GatoEvent and GatoComplete.
		mGatoSalto.animationCompleteDelegate = GatoComplete;
		mGatoSalto.animationEventDelegate = GatoEvent;
		mGatoSalto.Play("GatoManzanaSalto");
	}
	public void GatoEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// Maps frame event names to sounds; each jump/fall pair and each hit reuses the same
		// sound, and unknown names do nothing.
		if(frame.eventInfo.Equals("salto"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if(frame.eventInfo.Equals("cae"))
		{
			SoundReference.Play("GatoCae");
		}
		else if(frame.eventInfo.Equals("salto2"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if(frame.eventInfo.Equals("cae2"))
		{
			SoundReference.Play("GatoCae");
		}
		else if(frame.eventInfo.Equals("golpe1"))
		{
			SoundReference.Play("GatoGolpeManzana");
		}
		else if(frame.eventInfo.Equals("salto3"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if(frame.eventInfo.Equals("cae3"))
		{
			SoundReference.Play("GatoCae");
		}
		else if(frame.eventInfo.Equals("golpe2"))
		{
			SoundReference.Play("GatoGolpeManzana");
		}
		else if(frame.eventInfo.Equals("salto4"))
		{
			SoundReference.Play("SaltoGato");
		}
		else if(frame.eventInfo.Equals("cae4"))
		{
			SoundReference.Play("GatoCae");
		}
	}
	public void GatoComplete(tk2dAnimatedSprite sprite, int id)
	{
		// Records the game variable and swaps forbidden areas, turning area 0 off and area 1 on,
		// before switching from the jump sprite to the looping sprite.
		GameData.SetVariable("GatoManzana");
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, false);
		ForbiddenAreasManager.sInstance.ChangeAreaStatus(1, true);

		mGatoSalto.renderer.enabled = false;
		mGatoBucle.renderer.enabled = true;

		// The loop sprite gets GatoEvent too, so its jump and fall frames keep producing sounds
		// while it cycles.
		mGatoBucle.animationEventDelegate = GatoEvent;

		mGatoBucle.Play();

		mvCallback();
	}

	// GatoBufido
	public void GatoBufido(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		StartCoroutine("GatoBufidoWait");

	}
	private System.Collections.IEnumerator GatoBufidoWait()
	{
		// The character pickup gesture starts immediately, in parallel with waiting for the cat.
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.LOW_FRONT_LEFT_PICKUP, null, null);

		int numFrames = mGatoBucle.CurrentClip.frames.Length;
		// Current loop frame is the elapsed clip time times fps, truncated and wrapped by the
		// frame count; for example 2.5 s at 10 fps in a 30-frame clip gives 25 mod 30 = 25.
		int frame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.CurrentClip.fps) % numFrames;
		// Waits one rendered frame at a time while the cat is in frames 9–12 or 23–25; with the
		// example above, frame 25 keeps the coroutine waiting.
		while((frame > 8 && frame < 13) || (frame > 22 && frame <=25))
		{
			yield return null;
			frame = (int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.CurrentClip.fps) % numFrames;
		}

		// After the wait, frames 0–8, 22 and 26 onward play the right-hand hiss sprite; frames
		// 13–21 play the hiss on the jump sprite with the left apple (frame 17, say, takes the
		// else branch).
		if (frame < 13 || frame > 21)
		{
			mGatoBucle.renderer.enabled = false;
			mGatoBucle.Stop();

			mGatoBufidoDerecha.renderer.enabled = true;
			mManzanaDerechaStatic.renderer.enabled = true;
			mGatoBufidoDerecha.animationCompleteDelegate = BufidoDerechaEnd;
			mGatoBufidoDerecha.animationEventDelegate = BufidoEvents;
			mGatoBufidoDerecha.Play("GatoManzanaBufido");
		}
		else
		{
			mGatoBucle.renderer.enabled = false;
			mGatoBucle.Stop();

			mGatoSalto.renderer.enabled = true;
			mManzanaStatic.renderer.enabled = true;
			mGatoSalto.animationCompleteDelegate = BufidoEnd;
			mGatoSalto.animationEventDelegate = BufidoEvents;
			mGatoSalto.Play("GatoManzanaBufido");
		}

	}
	public void BufidoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "bufido")
		{
			SoundReference.Play("GatoBufido");
		}
	}
	/// <summary>
	/// Restarts the cat loop from its start, hides the right-hand hiss sprite and its apple, then
	/// notifies the caller.
	/// </summary>
	public void BufidoDerechaEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGatoBucle.renderer.enabled = true;
		mGatoBucle.Play();

		mGatoBufidoDerecha.renderer.enabled = false;
		mManzanaDerechaStatic.renderer.enabled = false;

		mvCallback();
	}
	public void BufidoEnd(tk2dAnimatedSprite sprite, int id)
	{
		mGatoBucle.renderer.enabled = true;
		// Unlike BufidoDerechaEnd, the loop resumes from clip time 1.5 rather than from its
		// beginning.
		mGatoBucle.Play(1.5f);
		mGatoSalto.renderer.enabled = false;
		mManzanaStatic.renderer.enabled = false;

		mvCallback();
	}

	// RegarGato
	public void RegarGato(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		StartCoroutine("WaitForCat");
	}
	private System.Collections.IEnumerator WaitForCat()
	{
		// Same frame formula as GatoBufidoWait, but here it polls until the cat reaches frames
		// 13–21; at frame 5, for instance, it keeps yielding.
		int currentCatFrame = ((int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.ClipFps)) % mGatoBucle.CurrentClip.frames.Length;
		while (currentCatFrame < 13 || currentCatFrame > 21)
		{
			yield return null;
			currentCatFrame = ((int)(mGatoBucle.ClipTimeSeconds * mGatoBucle.ClipFps)) % mGatoBucle.CurrentClip.frames.Length;
		}
		// Pausa en el mejor momento
		mGatoBucle.Stop(); mGatoBucle.SetFrame(15);

		// The watering sprite stands in for the character, so the character's own renderer is
		// hidden until RegarGatoComplete restores it.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRegarSprite.renderer.enabled = true;
		mRegarSprite.animationCompleteDelegate = RegarGatoComplete;
		mRegarSprite.animationEventDelegate = RegarGatoEvents;
		mRegarSprite.Play();

	}
	public void RegarGatoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "desapareceManguera")
		{
			SoundReference.Play("Coger");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", false);
		}
		else if(frame.eventInfo == "apareceManguera")
		{
			SoundReference.Play("DejarMangueraSuelo");
			IZonesManager.SetZoneVisibility("mangueraPresurizada_6", true);
		}
		else if(frame.eventInfo == "gatoHuir")
		{
			SoundReference.Play("Regar");
			IZonesManager.SetZoneVisibility("gatoManzana_6", false);
			IZonesManager.SetZoneStatus("gatoManzana_6", false);
			IZonesManager.SetZoneVisibility("manzanaConGato_6", false);
			IZonesManager.SetZoneStatus("manzanaConGato_6", false);
			IZonesManager.SetZoneVisibility("manzana_6", true);
			mGatoHuirSprite.renderer.enabled = true;
			mGatoHuirSprite.animationEventDelegate = GatoHuirEvents;
			mGatoHuirSprite.Play();
		}
		else if(frame.eventInfo == "finRegar")
		{
			// Stops the watering sound started at the gatoHuir event.
			SoundReference.Stop("Regar");
		}
	}
	public void RegarGatoComplete(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRegarSprite.renderer.enabled = false;

		mvCallback();
	}
	public void GatoHuirEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("gatoHuye"))
		{
			SoundReference.Play("RemojonGato");
			SoundReference.Play("GatoSusto");
		}
	}

	// AbrirGrifo
	public void AbrirGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.renderer.enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationEventDelegate = GrifoEvents;
		mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
	}
	public void GrifoEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// The pressurised hose only appears if the hooked hose zone is active when the water event
		// fires; otherwise the valve animation plays without it.
		if(frame.eventInfo == "agua")
		{
			if(IZonesManager.GetIZonesManager().GetZone("mangueraEnganchada2_6").GetStatus())
			{
				IZonesManager.SetZoneVisibility("mangueraEnganchada2_6", false);
				mRandalManguera.renderer.enabled = true;
				mRandalManguera.Play("MangueraPresion");
				SoundReference.Play("IncioMangueraPresion");
				mRandalManguera.animationCompleteDelegate = MangueraEnd;
			}
		}
		else if(frame.eventInfo.Equals("abrirGrifo"))
		{
			SoundReference.Play("AbrirValvula");
		}
		else if(frame.eventInfo.Equals("finAbrir"))
		{
			SoundReference.Stop("AbrirValvula");
		}
	}
	public void MangueraEnd(tk2dAnimatedSprite sprite, int id)
	{
		// Clearing the completion delegate before switching to the looping clip keeps MangueraEnd
		// from running again for the loop.
		mRandalManguera.animationCompleteDelegate = null;
		mRandalManguera.Play("MangueraPresionBucle");
		SoundReference.Play("MangueraPresion");
	}
	public void RandalGrifoEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		mRandalGrifo.renderer.enabled = false;

		mvCallback();
	}

	// CerrarGrifo
	public void CerrarGrifo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		// Replays the same valve clip without attaching GrifoEvents here; RandalGrifoEnd restores
		// the character and notifies the caller.
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalGrifo.renderer.enabled = true;
		mRandalGrifo.Play();
		mRandalGrifo.animationCompleteDelegate = RandalGrifoEnd;
	}

	// TirarRama
	public void TirarRama(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;

		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalRama.renderer.enabled = true;
		mRandalRama.animationEventDelegate = RamaEvents;
		mRandalRama.animationCompleteDelegate = RandalRamaComplete;
		mRandalRama.Play();
	}
	public void RamaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		// The character's branch clip drives the separate branch sprite: ramaGancho plays the hook
		// clip and ramaCaer plays the fall clip, each with its own sound handler.
		if(frame.eventInfo == "ramaGancho")
		{
			mRama.animationEventDelegate = RamaRamaEvents;
			mRama.Play("RamaRamaGancho");
		}
		else if(frame.eventInfo == "ramaCaer")
		{
			mRama.animationEventDelegate = RamaRamaCaerEvents;
			mRama.Play("RamaRamaCaer");
			// The static tree is hidden while the animated tree plays; ArbolEnd shows it again and
			// stops the creaking sound.
			mArbolAnim.Play("RamaArbol");
			mArbolAnim.renderer.enabled = true;

			SoundReference.Play("CrujidoArbol");
			SoundReference.Play("RandalCaer");

			mArbolAnim.animationCompleteDelegate = ArbolEnd;
			mArbol.renderer.enabled = false;
		}
		else if(frame.eventInfo.Equals("lanzarGancho"))
		{
			SoundReference.Play("LanzamientoCuerda");
		}
		else if(frame.eventInfo.Equals("esfuerzoRandal"))
		{
			SoundReference.Play("EsfuerzoRandal");
		}
		else if(frame.eventInfo.Equals("golpeRandal"))
		{
			SoundReference.Play("RandalGolpeSuelo");
			SoundReference.Play("RandalQuejido");
		}
	}
	public void RamaRamaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("ganchoAgarra"))
		{
			SoundReference.Play("CuerdaEngancha");
		}
		else if(frame.eventInfo.Equals("ganchoAgarra2"))
		{
			SoundReference.Play("GanchoEngancha");
		}
	}
	public void RamaRamaCaerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo.Equals("romperRama"))
		{
			SoundReference.Play("RamaSeRompe");
		}
		else if(frame.eventInfo.Equals("elementosCaen"))
		{
			SoundReference.Play("CaeRama");
			SoundReference.Play("CaeNido");
			SoundReference.Play("CaeManzana");
		}
		else if(frame.eventInfo.Equals("nidoSuelo"))
		{
			SoundReference.Play("NidoSuelo");
		}
		else if(frame.eventInfo.Equals("golpeRama"))
		{
			SoundReference.Play("RamaSuelo");
		}
		else if(frame.eventInfo.Equals("golpeManzana"))
		{
			SoundReference.Play("GolpeManzana");
		}
		else if(frame.eventInfo.Equals("rebote1"))
		{
			SoundReference.Play("ManzanaRebote");
		}
		else if(frame.eventInfo.Equals("rebote2"))
		{
			SoundReference.Play("ManzanaRebote");
		}
	}
	public void ArbolEnd(tk2dAnimatedSprite sprite, int id)
	{
		SoundReference.Stop("CrujidoArbol");
		mArbol.renderer.enabled = true;
	}

	public void RandalRamaComplete(tk2dAnimatedSprite sprite, int id)
	{
		// The portal zone stays disabled until the forced walk ends, so the player cannot leave
		// mid-sequence; ReachTargetPosition re-enables it.
		IZonesManager.SetZoneStatus("portal_huerto_patioa_6", false);

		CharacterController2D.GetCharacter().SetPosition(mRandalAfterBranchPosition);
		CharacterController2D.GetCharacter().SetRendererStatus(true);

		mRandalRama.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("ramaDeArbolCaida_6", true);
		IZonesManager.SetZoneStatus("ramaDeArbolCaida_6", true);

		// The callback is deferred to ReachTargetPosition, so the caller waits for both the
		// animation and the walk.
		CharacterController2D.GetCharacter().ForceDestination(mRandalAfterBranchDestination, false, false, ReachTargetPosition);
	}
	public void ReachTargetPosition(bool cancelled)
	{
		// Runs whether or not the walk was cancelled, so the portal and callback are always
		// restored.
		IZonesManager.SetZoneStatus("portal_huerto_patioa_6", true);
		mvCallback();
	}

	public void RunCheckStartingSounds(MessageInfo.MessageParameters parameters)
	{
		// Restarts the looping hose sound if the pressurised hose zone is active; the cat loop is
		// resumed only if its sprite is currently visible.
		if(mMangueraConPresion.GetStatus())
		{
			SoundReference.Play("MangueraPresion");
		}

		if(mGatoBucle.renderer.enabled)
		{
			mGatoBucle.animationEventDelegate = GatoEvent;
			mGatoBucle.Play();
		}

		// Uses the parameters' callback directly and leaves mvCallback untouched, so a pending
		// sequence is not disturbed.
		parameters.mCallback();
	}
}
