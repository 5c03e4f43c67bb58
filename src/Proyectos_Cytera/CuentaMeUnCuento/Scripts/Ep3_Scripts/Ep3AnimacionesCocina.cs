/*
 * Runs the kitchen cutscenes: a spray explosion that throws a fork into a stalactite, a
 * broken-window sequence, opening beers, lighting the spray and bringing the stalactite down. Each
 * public entry point stores the message callback in mCallback, hides or freezes the player
 * character, assigns tk2d event and completion delegates and plays a clip. The event delegates
 * play sounds and toggle scene zones on tagged frames, and the completion delegates restore the
 * player and invoke mCallback. As mCallback is a single field, starting one sequence before
 * another ends replaces the earlier callback.
 */
using UnityEngine;
using System.Collections;

public class Ep3AnimacionesCocina: MonoBehaviour 
{
	public tk2dAnimatedSprite SprayExplosionAnimation;
	
	public tk2dAnimatedSprite RandalTenedorAnimation;
	
	public tk2dAnimatedSprite RandalRomperVentanaAnimation;
	
	public tk2dAnimatedSprite EstalactitaAnimation;
	
	public tk2dAnimatedSprite mVentanaAnimation;
	
	public tk2dAnimatedSprite MattBrokenAnimation;
	
	public tk2dAnimatedSprite mRandalCervezas;
	
	public tk2dAnimatedSprite mMattAnimation;
	
	public tk2dAnimatedSprite mRandalSpray;
	
	public tk2dAnimatedSprite mRandalSpraySuelto;
	
	/// <summary>
	/// Set by each entry point and invoked by the handler that ends that sequence.
	/// </summary>
	private MultiplexedAnimation.Callback mCallback;
	
	
	/*FLECHAZO*/
	
	

	public Transform mTenedor;

	/// <summary>
	/// First fork target, where the stalactite is hit; the path ignores z because the travel
	/// direction has its z zeroed.
	/// </summary>
	public Vector3 mTenedorDest1 = Vector3.zero;

	/// <summary>
	/// Second fork target, reached at constant speed after the fork is snapped to mTenedorDest1 and
	/// tilted.
	/// </summary>
	public Vector3 mTenedorDest2 = Vector3.zero;

	/// <summary>
	/// Added to the speed for each second of flight, on the first leg only.
	/// </summary>
	public float mAcceleration = 10.0f;

	/// <summary>
	/// Base fork speed in units per second, used on both legs.
	/// </summary>
	public float mTenedorSpeed = 800.0f;
	
	public tk2dAnimatedSprite mEstalactita;
	
	public tk2dAnimatedSprite mRandalEstalactita;

	public void RunSprayExplosionAnimation(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		// With no explosion sprite nothing plays, and this path never reaches the stored callback.
		if(SprayExplosionAnimation != null)
		{
			SprayExplosionAnimation.renderer.enabled = true;
			// The event handler starts the fork throw; the completion handler only hides the
			// explosion sprite.
			SprayExplosionAnimation.animationEventDelegate = CompleteDelegateSprayExplosionAnimationEvent;
			SprayExplosionAnimation.animationCompleteDelegate = CompleteDelegateSprayExplosionAnimation;
			SprayExplosionAnimation.Play("ExplosionSpray");
			SoundReference.Play("GasSaliendo");
		}
	}
	
	public void CompleteDelegateSprayExplosionAnimation (tk2dAnimatedSprite sprite, int id)
	{
		SprayExplosionAnimation.renderer.enabled = false;
		SprayExplosionAnimation.animationCompleteDelegate = null;
	}
	public void CompleteDelegateSprayExplosionAnimationEvent (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Runs once, since the handler clears itself. It hides and freezes the player, shows
		// RandalTenedorAnimation and starts FlyingFork.
		if(frame.eventInfo == "explosionSprayFuerte")
		{
			//LANZO TENEDOR
			SprayExplosionAnimation.animationEventDelegate = null;
			RandalTenedorAnimation.renderer.enabled = true;
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			RandalTenedorAnimation.Play("TenedorClavado1");

			
			StartCoroutine("FlyingFork");
			
			
			SoundReference.Stop("GasSaliendo");
			SoundReference.Play("ExplosionSpray");
		}
	}
	
	/// <summary>
	/// Flies the fork to mTenedorDest1, swaps the stalactite zones, snaps and tilts it, flies it on
	/// to mTenedorDest2, then hides it and starts the second fork clip.
	/// </summary>
	IEnumerator FlyingFork()
	{
		mTenedor.renderer.enabled = true;
		
		Vector3 direction = mTenedorDest1 - mTenedor.position;
		direction.z = 0.0f;
		direction.Normalize();
		
		Vector3 tmpDirection = direction;
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		
		Vector3 startPosition = mTenedor.position;
		
		float tmpSpeed = mTenedorSpeed;
		
		// Flies until the direction to the target points against the starting direction, meaning
		// the fork has passed it.
		while(Vector3.Dot(direction, tmpDirection) >= 0.0f)
		{
			tmpSpeed = mTenedorSpeed+(mAcceleration*elapsedTime);
			// Distance is speed*t + accel*t*t: with mTenedorSpeed 800 and mAcceleration 10, after
			// 0.5 s the fork is 0.5*805 = 402.5 units from the start.
			mTenedor.position = startPosition + (direction * elapsedTime * tmpSpeed);
			tmpDirection = mTenedorDest1 - mTenedor.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();

			yield return null;
			// Elapsed time is measured from startTime rather than summed from deltaTime.
			elapsedTime = Time.time - startTime;
		}
		
		SoundReference.Play("GolpeEstalactita");
		IZonesManager.SetZoneVisibility("estalacticaA_3", false);
		IZonesManager.SetZoneStatus("estalacticaA_3", false);
		IZonesManager.SetZoneVisibility("estalacticaB_3", true);
		IZonesManager.SetZoneStatus("estalacticaB_3", true);
		yield return null;
		SoundReference.Play("CrujidoEstalactita");
		// Removes the last frame's overshoot so the second leg starts from the target itself.
		mTenedor.position = mTenedorDest1;
		yield return null;
		
		direction = mTenedorDest2 - mTenedor.position;
		direction.z = 0.0f;
		direction.Normalize();
		
		tmpDirection = direction;
		startTime = Time.time;
		elapsedTime = 0.0f;
		
		startPosition = mTenedor.position;
		
		Vector3 eulerRotation = mTenedor.rotation.eulerAngles;

		
		// Sets only the z rotation to -48 degrees, keeping x and y.
		eulerRotation.z = -48.0f;
		mTenedor.rotation = Quaternion.Euler(eulerRotation);
		
		
		
		while(Vector3.Dot(direction, tmpDirection) >= 0.0f)
		{
			// No acceleration on this leg.
			mTenedor.position = startPosition + (direction * elapsedTime * mTenedorSpeed);
			tmpDirection = mTenedorDest2 - mTenedor.position;
			tmpDirection.z = 0.0f;
			tmpDirection.Normalize();
			
			yield return null;
			elapsedTime = Time.time - startTime;
		}
		
		mTenedor.renderer.enabled = false;
		IZonesManager.SetZoneVisibility("boteSprayDestapado", false);
		IZonesManager.SetZoneStatus("boteSprayDestapado", false);
		IZonesManager.SetZoneVisibility("cajonRotoExplosion", true);	
		IZonesManager.SetZoneStatus("cajonatascado_2", false);		
		IZonesManager.SetZoneVisibility("cajonatascado_2", false);	

		// The second fork clip plays only after the fork has finished flying.
		RunTenedorAnimation();
	}
	
	/// <summary>
	/// Its completion handler returns control to the player and leads to the conversation that
	/// finally invokes mCallback.
	/// </summary>
	public void RunTenedorAnimation()
	{
		SoundReference.Play("TenedorClavado");
		RandalTenedorAnimation.animationCompleteDelegate = CompleteDelegateTenedorAnimation;
		RandalTenedorAnimation.animationEventDelegate = EventDelegateTenedorAnimation;
		SoundReference.Play("GemidoClavarseTenedor");
		RandalTenedorAnimation.Play("TenedorClavado2");
	}
	/// <summary>
	/// Maps frame tags to sounds; the RopaSaltos loop is started by saltitos or saltitos2 and
	/// stopped by the matching fin tag.
	/// </summary>
	public void EventDelegateTenedorAnimation(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		
		if(frame.eventInfo == "sacarTenedor")
		{
			SoundReference.Play("SacarTenedor");
			SoundReference.Play("GemidoRandalTenedor");
		}
		else if(frame.eventInfo == "saltitos")
		{
			SoundReference.Play("RandalDolor1");
			SoundReference.Play("RopaSaltos");
		}
		else if(frame.eventInfo == "finSaltitos")
		{
			SoundReference.Stop("RopaSaltos");
		}
		else if(frame.eventInfo == "saltitos2")
		{
			SoundReference.Play("RandalDolor2");
			SoundReference.Play("RopaSaltos");
		}
		else if(frame.eventInfo == "finSaltitos2")
		{
			SoundReference.Stop("RopaSaltos");
		}
		else if(frame.eventInfo == "dolor1")
		{
			SoundReference.Play("RandalDolor3");
		}
		else if(frame.eventInfo == "dolor2")
		{
			SoundReference.Play("RandalDolor4");
		}
		
				
	}
	/// <summary>
	/// Restores the player, shows the Ned and Ted zones and turns the player front-left, then waits
	/// one frame in WaitForTalkDirection before starting the conversation.
	/// </summary>
	public void CompleteDelegateTenedorAnimation(tk2dAnimatedSprite sprite, int id)
	{
		RandalTenedorAnimation.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		IZonesManager.SetZoneStatus("Ned_Explosion3", true);	
		IZonesManager.SetZoneVisibility("Ned_Explosion3", true);
		IZonesManager.SetZoneStatus("Ted_Explosion3", true);	
		IZonesManager.SetZoneVisibility("Ted_Explosion3", true);
		
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.FRONT_LEFT, true);
		
		StartCoroutine("WaitForTalkDirection");
	}
	
	IEnumerator WaitForTalkDirection()
	{
		yield return null;	
		// Runs persisted event 7011050 in normal mode with ForensicsConversation as its completion
		// callback.
		Persistence.GetEvent(7011050).ExecuteActions(IEvent.EventMode.NORMAL,
			                                                ForensicsConversation);
	}
	
	/// <summary>
	/// The cancel flag is not read: the Ned and Ted zones are hidden and mCallback is invoked
	/// either way, ending the spray sequence.
	/// </summary>
	public void ForensicsConversation(bool cancel)
	{

		
		IZonesManager.SetZoneStatus("Ned_Explosion3", false);	
		IZonesManager.SetZoneVisibility("Ned_Explosion3", false);
		IZonesManager.SetZoneStatus("Ted_Explosion3", false);	
		IZonesManager.SetZoneVisibility("Ted_Explosion3", false);
		
		mCallback.Invoke();
	}
	
	
	/*WINDOW*/
	
	public void RunRomperVentanaAnimation(MessageInfo.MessageParameters parameters)
	{
		// mCallback runs only in AbrirVentanaComplete, after the glass clip, the player's walk to
		// the window and the window clip.
		mCallback = parameters.mCallback;
		if(RandalRomperVentanaAnimation != null)
		{
			RandalRomperVentanaAnimation.renderer.enabled = true;
			CharacterController2D.GetCharacter().SetRendererStatus(false);
			CharacterController2D.GetCharacter().SetStatus(false);
			RandalRomperVentanaAnimation.animationCompleteDelegate = CompleteDelegateRomperVentanaAnimation;
			RandalRomperVentanaAnimation.animationEventDelegate = EventDelegateVentana;
			RandalRomperVentanaAnimation.Play("EstalactitaCristal");
		}
	}
	
	/// <summary>
	/// Shows the cut-circle and glass-on-floor zones on their frames; the other tags only play
	/// sounds.
	/// </summary>
	public void EventDelegateVentana(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "caeCristal")
		{
			IZonesManager.SetZoneVisibility("ventanaCirculo_3", true);
		}
		else if(frame.eventInfo == "cristalSuelo")
		{
			IZonesManager.SetZoneVisibility("ventanaAgujeroCristalesSuelo_3", true);
		}
		else if(frame.eventInfo == "rayaCristal")
		{
			SoundReference.Play("ARANAR CRISTAL");
		}
		else if(frame.eventInfo == "caer")
		{
			SoundReference.Play("Caer");
		}
		else if(frame.eventInfo.Equals("abrirCerrojo"))
		{
			SoundReference.Play("AbrirVentana");
		}
	}
	public void CompleteDelegateRomperVentanaAnimation(tk2dAnimatedSprite sprite, int id)
	{
		RandalRomperVentanaAnimation.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		// Walks the player to a fixed point by the window; WindowReached runs on arrival and does
		// not read its cancelled flag.
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(372.555f, -14.134f, 0.0f), false, false, WindowReached);
	}
	
	public void WindowReached(bool cancelled)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mVentanaAnimation.renderer.enabled = true;
		mVentanaAnimation.Play();
		IZonesManager.SetZoneVisibility("ventanaCirculo_3", false);
		mVentanaAnimation.animationEventDelegate = OpenWindow;
		mVentanaAnimation.animationCompleteDelegate = AbrirVentanaComplete;
	
	}
	
	public void OpenWindow(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "abrirVentana")
		{
			SoundReference.Play("SubirVentana");
		}
	}
	
	/// <summary>
	/// Leaves the hole zone in place of the circle and returns control to the player before
	/// invoking mCallback.
	/// </summary>
	public void AbrirVentanaComplete(tk2dAnimatedSprite sprite, int id)
	{
		IZonesManager.SetZoneVisibility("ventanaCirculo_3", false);
		IZonesManager.SetZoneVisibility("ventanaAgujeroCirculo_3", true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mVentanaAnimation.renderer.enabled = false;
		mCallback.Invoke();
	}

	
	/*CERVEZAS*/
	public void AbrirCervezas(MessageInfo.MessageParameters parameters)
	{
		// Only the player's renderer is hidden here, not its status, unlike the fork and window
		// sequences.
		mCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalCervezas.animationCompleteDelegate = CervezaAnimationEnd;
		mRandalCervezas.animationEventDelegate = RandalAnimationEvent;

		mRandalCervezas.renderer.enabled = true;
		mRandalCervezas.Play("DestaparCervezas");
	}
	
	public void RandalAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
        // abroCervezas starts mMattAnimation with TrozosMattCaen for its frame sounds; abroSpray
        // replays that clip and routes its later events through this handler, so tags such as
        // mattDestrozo on mMattAnimation's frames are handled here too.
        if(frame.eventInfo == "abroCervezas")
		{
			mMattAnimation.animationEventDelegate = TrozosMattCaen;
			mMattAnimation.animationCompleteDelegate = MattBrokenAnimatioEndCallback;
			mMattAnimation.Play("DestaparMattSpray");
		}
		else if(frame.eventInfo == "abroSpray")
		{
			mMattAnimation.Play("DestaparMattSpray");
			mMattAnimation.animationEventDelegate = RandalAnimationEvent;
		}
		else if(frame.eventInfo == "cervesAbiertas")
		{
			SoundReference.Play("Abrir botella");
		}
		else if(frame.eventInfo == "sprayAbierto")
		{
			SoundReference.Play("Abrir spray");
		}
		else if(frame.eventInfo == "mattDestrozo")
		{
			SoundReference.Play("matt trozo cae");
		}
	}
	
	public void TrozosMattCaen(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "narizSuelo")
		{
			SoundReference.Play("matt trozo cae 1");
		}
		else if(frame.eventInfo == "manoSuelo")
		{
			SoundReference.Play("matt trozo cae");
		}
		else if(frame.eventInfo == "botaSuelo")
		{
			SoundReference.Play("matt trozo cae");
		}
	}
	
	/// <summary>
	/// Ends the beer sequence on mRandalCervezas alone; mMattAnimation has its own completion
	/// handler, which does not touch mCallback.
	/// </summary>
	public void CervezaAnimationEnd(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCervezas.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		IZonesManager.SetZoneVisibility("Chapas_cerveza_3", true);

		mCallback.Invoke();
	}
	
	/// <summary>
	/// Swaps the intact frozen zone for the broken one and clears its own delegate so it runs once.
	/// </summary>
	private void MattBrokenAnimatioEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		mMattAnimation.animationCompleteDelegate = null;
		mMattAnimation.renderer.enabled = false;
		mFrozenMatt.SetStatus(false);
		mFrozenMatt.SetVisibility(false);
		mFrozenBrokenMatt.SetStatus(true);
		mFrozenBrokenMatt.SetVisibility(true);
	}
	
	/*SPRAY*/
	public void AbrirSpray(MessageInfo.MessageParameters parameters)
	{
		mCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		mRandalSpray.animationEventDelegate = SprayAnimationEvent;
		mRandalSpray.animationCompleteDelegate = SprayAnimationEnd;
		
		mRandalSpray.renderer.enabled = true;
		mRandalSpray.Play("SopleteSpray");		
	}
	
	/// <summary>
	/// gasSaliendo starts the gas loop, which gasSaliendo2 stops before the fade-out sound.
	/// </summary>
	public void SprayAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if(frame.eventInfo == "encenderCerilla")
		{
			SoundReference.Play("MechaSpray");
		}
		else if(frame.eventInfo == "fogonazo")
		{
			SoundReference.Play("Fogonazo");
		}
		else if(frame.eventInfo == "fogonazo2")
		{
			SoundReference.Play("Fogonazo2");
		}
		else if(frame.eventInfo == "golpeSuelo1")
		{
			SoundReference.Play("GolpeBoteSuelo");
		}
		else if(frame.eventInfo == "golpeSuelo2")
		{
			SoundReference.Play("GolpeBoteSuelo2");
		}
		else if(frame.eventInfo == "gasSaliendo")
		{
			SoundReference.Play("GasSaliendo");
		}
		else if(frame.eventInfo == "boteDesliza")
		{
			SoundReference.Play("DeslizarBoteSuelo");
		}
		else if(frame.eventInfo == "golpePared")
		{
			SoundReference.Play("GolpeBotePared");
		}
		else if(frame.eventInfo == "golpePared2")
		{
			SoundReference.Play("GolpeBotePared2");
		}
		else if(frame.eventInfo == "gasSaliendo2")
		{
			SoundReference.Stop("GasSaliendo");
			SoundReference.Play("GasApagandose");
		}
	}
	
	/// <summary>
	/// Leaves the opened spray can zone on the floor and invokes mCallback.
	/// </summary>
	public void SprayAnimationEnd(tk2dAnimatedSprite sprite, int id)
	{
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		IZonesManager.SetZoneStatus("boteSprayDestapadoSuelo",true);
		IZonesManager.SetZoneVisibility("boteSprayDestapadoSuelo",true);
		mRandalSpray.renderer.enabled = false;
		
		mCallback.Invoke();
	}

	
	/*MATT*/
	
	public InteractiveZone mFrozenMatt;
	
	/// <summary>
	/// Shown, with mFrozenMatt hidden, when the mMattAnimation clip ends.
	/// </summary>
	public InteractiveZone mFrozenBrokenMatt;
	
	/*ESTALACTITA*/
	
	public void RunEstalactita(MessageInfo.MessageParameters parameters)
	{
		mRandalEstalactita.renderer.enabled = true;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().SetStatus(false);
		mRandalEstalactita.animationEventDelegate = EstalactitaEvent;
		mRandalEstalactita.animationCompleteDelegate = EstalactitaDown;
		mRandalEstalactita.Play();
		mCallback = parameters.mCallback;
	}
	/// <summary>
	/// Shared by mRandalEstalactita and mEstalactita, which golpeEstalactita starts, so frames of
	/// either sprite can trigger these tags.
	/// </summary>
	public void EstalactitaEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "golpeEstalactita")
		{
			SoundReference.Play("GolpeEstalactitaPercha");
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3", false);
			IZonesManager.SetZoneVisibility("estalacticaB_3", false);
			mEstalactita.renderer.enabled = true;
			mEstalactita.animationCompleteDelegate = EstalactitaEnd;
			mEstalactita.animationEventDelegate = EstalactitaEvent;
			mEstalactita.Play();
		}
		else if(frame.eventInfo == "estalactitaSuelo")
		{
			SoundReference.Play("CaeEstalactita");
		}
		else if(frame.eventInfo == "swoshEstalactita")
		{
			SoundReference.Play("GolpePercha");
		}
		else if(frame.eventInfo == "sacarPerchaPato")
		{
			SoundReference.Play("GolpePercha");
		}
		else if(frame.eventInfo == "apagarEstalactita")
		{
			SoundReference.Play("TiemblaEstalactita");
			// Hides the stump and stalactite zones as golpeEstalactita does; apareceBase later
			// shows the stump again.
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3", false);
			IZonesManager.SetZoneVisibility("estalacticaB_3", false);
		}
		else if(frame.eventInfo == "apareceBase")
		{
			SoundReference.Stop("TiemblaEstalactita");
			IZonesManager.SetZoneVisibility("EstalactitaTocon_3", true);
		}
		else if(frame.eventInfo == "cogerEstalactita")
		{
			SoundReference.Play("Coger");
		}
	}
	/// <summary>
	/// The sequence ends with mRandalEstalactita's clip: both sprites are hidden, the player is
	/// restored and mCallback is invoked.
	/// </summary>
	public void EstalactitaDown(tk2dAnimatedSprite sprite, int id)
	{
		mEstalactita.renderer.enabled = false;
		mRandalEstalactita.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		CharacterController2D.GetCharacter().SetStatus(true);
		mCallback.Invoke();
	}
	
	/// <summary>
	/// The stalactite sprite's own end does nothing; EstalactitaDown hides it.
	/// </summary>
	public void EstalactitaEnd(tk2dAnimatedSprite sprite, int id)
	{
		
	}


	/// <summary>
	/// Editor-only wire spheres of radius 50 at both fork targets, drawn while the object is
	/// selected.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere (mTenedorDest1, 50);
		Gizmos.DrawWireSphere (mTenedorDest2, 50);
	}


}
