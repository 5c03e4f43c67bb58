using UnityEngine;
using System.Collections;

public class GachasDudePuzle : CursorEventListener {

	public tk2dAnimatedSprite mGachasDudeEatingAnimatedSprite; // Animación del dependiente comiendo gachas
	public tk2dAnimatedSprite mGachasDudeScaredAnimatedSprite; // Animación del dependiente asustado por Randal pillándole con las gachas adulteradas
	public string mGachasDudeScaredAnimationName = string.Empty; // Nombre de la animación del dependiente asustado por Randal pillándole con las gachas adulteradas
	public string mGachasDudeScaredInvAnimationName = string.Empty; // Nombre de la animación inversa del dependiente asustado por Randal pillándole con las gachas adulteradas
	public tk2dAnimatedSprite mGachasDudeEatsPoisonAnimatedSprite; // Animación del dependiente comiendo sus gachas envenenadas
	public string mGachasDudeEatsPoisonAnimationName = string.Empty; // Nombre de la animación del dependiente comiendo sus gachas envenenadas
	public float mGachasDudeTimeLapse = 0.0f; // Tiempo que le da Randal al tío de la tienda de gachas para comerse las gachas adulteradas
	public int mWinEventID; // Id del evento que se ejecuta cuando se hacen las gachas antiácidas (adoptional)
	public int mNormalEventID; // Id del evento que se ejecuta cuando se hacen las gachas normales (adoptional)
	public InteractiveZone mGachas; // Gachas que se pueden dar normales o adulteradas
	public InteractiveZone mGachasAdulteradas;
	public InteractiveZone mAntiacido; // Antiácido que aparece cuando las gachas se adulteran
	public InteractiveZone mGachasDudeEating; // Tío comiendo gachas
	public InteractiveZone mGachasDudePuppet; // Títere del tío tienda de gachas
	public Vector3 mRandalPosicionHablar; // Posición de Randal para hablar con el dependiente
	public int mPinkBismutoObjectID; // Id del bismuto rosa
	public int mRandalBismutoGainedPhraseID; // Frase de Randal riéndose de que el tío cele
	Vector2 mvPhraseData;
	bool mvDoCallbackAfterExecution;
	MultiplexedAnimation.Callback mvCallback; // Callback para multiplexar animaciones
	AudioSource mvAudioSource = new AudioSource();
	float mvStartTime; // Tiempo de inicio de la pregunta, para calcular cuándo responderá Randal
	bool mvStartedProcess; // Flag para saber si se ha iniciado el puzle y debe ser cancelado
	
//===============================================================================================
	
	void Start() {
		StartCoroutine("WaitForGameData");
	}

//===============================================================================================

	public override bool NotifyEvent(InteractiveZone zone,IEvent.EventMode mode) {
		base.NotifyEvent(zone,mode);

		// Cancelamos el proceso
		if (mvStartedProcess) {
			Cursor.RemoveCursorEventListener();
			FastCancel();	
			return zone.LeftClickDown(mode);;
		}
		return false;
	}
	
//===============================================================================================

	public override bool NotifyDropEvent(InteractiveZone zone, InventoryObject inventoryObject) {
		base.NotifyDropEvent(zone,inventoryObject);

		// Es la animación de fin de juego, hay que hacer el drop aunque no se esté en el puzle
		if (zone.mID == "Gachas_6") {
			return zone.DropInventoryObject(inventoryObject, inventoryObject.GetInventoryIndex());
		}

		// Cancelamos el proceso
		if (mvStartedProcess) {
			Cursor.RemoveCursorEventListener();
			FastCancel();
			return zone.DropInventoryObject(inventoryObject, inventoryObject.GetInventoryIndex());
		}
		return false;
	}
	
//===============================================================================================
	
	IEnumerator WaitForGameData() {
		while (GameData.GetInstance() == null) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		if (GameData.IsSetVariable("GachasPending")) EnableGachasDudePuppet();
	}
	
//===============================================================================================
	
	public void RunGachasDudeVagueTimeLapse(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback;
		GameData.SetVariable("TioGachasTiempoAdulterar_6");

		// Animación de huída
		GachasDudeScaredAnimationExecute();
	}

//===============================================================================================

	public void GachasDudeScaredAnimationExecute() {
		DisableGachasDudePuppet(true);

		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = GachasDudeScaredAnimationEndCallback;
		mGachasDudeScaredAnimatedSprite.renderer.enabled = true;
		mGachasDudeScaredAnimatedSprite.Play(mGachasDudeScaredAnimationName);
	}

//===============================================================================================
	
	public void GachasDudeScaredAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = null;

		StartCoroutine("GachasDudeVagueTimeLapse");	
	}

//===============================================================================================
	
	public void CancelMessage(MessageInfo.MessageParameters parameters) {
		CancelCallback(null);
		parameters.mCallback.Invoke();
	}

//===============================================================================================

	public void CancelCallback(InteractiveZone zone) {
		if (!mvStartedProcess) return;
		GameData.UnsetVariable("TioGachasTiempoAdulterar_6");
		StopAllCoroutines();
		EndProcess();
		StartCoroutine("WaitToRestore");
	}
	
//===============================================================================================

	IEnumerator WaitToRestore() {
		yield return new WaitForSeconds(mGachasDudeTimeLapse - (Time.time - mvStartTime));

		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = CancelAnimationEndDelegate;
		mGachasDudeScaredAnimatedSprite.Play(mGachasDudeScaredInvAnimationName);
	}
	
//===============================================================================================

	public void FastCancel() {
		GameData.UnsetVariable("TioGachasTiempoAdulterar_6");
		StopAllCoroutines();
		EndProcess();

		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = CancelAnimationEndDelegate;
		mGachasDudeScaredAnimatedSprite.Play(mGachasDudeScaredInvAnimationName);
	}
	
//===============================================================================================

	// Fin de la espera del puzle, acabada o cancelada
	void EndProcess() {
		Cursor.RemoveCursorEventListener();
		ActionMenu.GetInstance().SetCallback((ActionMenu.ActionCallback) null);
		mvStartedProcess = false;
	}

//===============================================================================================

	public void CancelAnimationEndDelegate(tk2dAnimatedSprite sprite, int id) {
		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = null;

		mGachasDudeScaredAnimatedSprite.renderer.enabled = false;
		EnableGachasDudePuppet();
	}
	
//===============================================================================================

	IEnumerator GachasDudeVagueTimeLapse() {
		mvStartedProcess = true;
		
		mvStartTime = Time.time;

		// Habilitamos a Randal
		CharacterController2D.GetCharacter().SetStatus(true);

		// Actualizamos el puntero de la actionMenu
		ActionMenu.GetInstance().SetCallback(CancelCallback);

		Cursor.SetCursorEventListener(this);
		
		mvCallback.Invoke(); // Acabamos de multiplexar la animación

		yield return new WaitForSeconds(mGachasDudeTimeLapse);
		
		if (ActionManager.GetActionManager().CountRunningActions() > 0) {
			float tmpTime = Time.time;
			while (ActionManager.GetActionManager().CountRunningActions() > 0) {
				if ((Time.time - tmpTime) > 15.0f) {
					ActionManager.GetActionManager().HardReset(true);
					InputManager.CleanInputLocks();
					break;
				}
				yield return null;
			}
		}

		// Reseteamos el listener, el puntero de la actionMenu y el proceso
		EndProcess();

		GameData.UnsetVariable("TioGachasTiempoAdulterar_6");
		
		if (Inventory.IsOpen()) {
			Inventory.CloseInventory(CloseInventoryCallback);
		} else {
			if (Inventory.GetInstance().IsInDropMode()) {
				Inventory.GetInstance().SetSceneDropObjectMode(false);
			}
			InputManager.Push(InputManager.LOCK_ACTION);
			CheckRandalPosition();
		}
	}

//===============================================================================================

	public void CloseInventoryCallback() {
		InputManager.Push(InputManager.LOCK_ACTION);
		CheckRandalPosition();
	}
	
//===============================================================================================
	
	public void CheckRandalPosition() {

		if (CharacterController2D.GetCharacter().transform.position != mRandalPosicionHablar) {
			CharacterController2D.GetCharacter().ForceDestination(mRandalPosicionHablar,false,false, RandalReachesDestinationCallback);
		} else {
			CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT,true);
			GachasDudeScaredInvAnimationExecute();
		}
	}
	
//===============================================================================================

	public void RandalReachesDestinationCallback(bool canceled) {
		StartCoroutine("WaitToStop");
	}

//===============================================================================================

	// Esperamos un poco para que no atropelle la animación de parar
	IEnumerator WaitToStop() {
		yield return new WaitForSeconds(0.1f);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT,true);
		GachasDudeScaredInvAnimationExecute();
	}
	
//===============================================================================================

	public void GachasDudeScaredInvAnimationExecute() {

		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate = GachasDudeScaredInvAnimationEndCallback;
		mGachasDudeScaredAnimatedSprite.Play(mGachasDudeScaredInvAnimationName);
	}

//===============================================================================================
	
	public void GachasDudeScaredInvAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		mGachasDudeScaredAnimatedSprite.animationCompleteDelegate =  null;

		mGachasDudeScaredAnimatedSprite.renderer.enabled = false;
		EnableGachasDudePuppet();

		ExecuteNormalEvent();
	}

//===============================================================================================

	public void ExecuteNormalEvent() {
		IEvent event_ = Persistence.GetEvent(mNormalEventID);
		event_.ExecuteActions(IEvent.EventMode.NORMAL, NormalEventEndCallback);
	}
	
//===============================================================================================

	public void WinEventEndCallback(bool canceled) {	
		// Realizamos el fast puppet switch a normal
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
		CharacterController2D.GetCharacter().SetStatus(true);

		// Quitamos la pila de hacer acciones (el servidor  hace noña con lo de hacer realmente PopAction al bajar)
		InputManager.Pop();
	}

//===============================================================================================
	
	public void NormalEventEndCallback(bool canceled) {

		// Caso de las gachas adulteradas
		if (GameData.IsSetVariable("GachasAdulteradas_6")) {

			GachasDudeGetsPoisonedAnimationExecute();

		} else {
			mvDoCallbackAfterExecution = false;
			
			ChangeGachasDudePuppetToEating();
			
			// Realizamos el fast puppet switch a normal
			CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);
			CharacterController2D.GetCharacter().SetStatus(true);
			
			// Quitamos la pila de hacer acciones (el servidor  hace noña con lo de hacer realmente PopAction al bajar)
			InputManager.Pop();
		}
	}
	
//===============================================================================================

	// Ejecuta la animación en la que Randal recoge el bismuto rosa del caldero
	public void RunRandalPicksPinkBismuto(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		// Realizamos el fast puppet switch a normal
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL);

		StartCoroutine("RandalPicksPinkBismutoEndCallback");
	}
	
//===============================================================================================
	
	IEnumerator RandalPicksPinkBismutoEndCallback() {
		yield return new WaitForSeconds(0.1f);
		
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_BACK_LEFT_PICKUP);

		yield return new WaitForSeconds(0.5f);

		SoundReference.Play("Coger");

		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL);

		mAntiacido.SetStatus(false);
		mAntiacido.SetVisibility(false);

		Inventory.GetInstance().CarryObject(mPinkBismutoObjectID);

		GameData.SetVariable("553_Picked");
				
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	// Ejecuta la secuencia de si cuando el tío lo pilla sin el bismuto se ríe o pasa de él el cabrón
	public void RunCheckBismutoGained(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		// Comprobamos si Randal tiene el bismuto rosa, si lo tiene, sigue la conversación, si no, no ha funcionado al final y no se ejecutan
		if (Inventory.sInstance.GotObject(mPinkBismutoObjectID)) {
			mvPhraseData = DialogAction.ShowPhrase(mRandalBismutoGainedPhraseID, true, false, ref mvAudioSource, PhraseBismutoEndCallback, true, true, true, false, 0.1f, true);
		} else {
			mvCallback.Invoke(); // Acabamos de multiplexar la animación
		}
	}
	
//===============================================================================================

	public void PhraseBismutoEndCallback() {
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================
	
	public void RunChangeGachasDudeEatingToPuppet(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro
		
		mvDoCallbackAfterExecution = true;
		
		ChangeGachasDudeEatingToPuppet();
	}

//===============================================================================================

	public void ChangeGachasDudeEatingToPuppet() {
		mGachasDudeEatingAnimatedSprite.Stop();
		mGachasDudeEatingAnimatedSprite.renderer.enabled = false;
		SoundReference.Stop("MasticarComida");
		
		mGachasDudeEating.SetStatus(false);
		mGachasDudeEating.SetVisibility(false);
		
		EnableGachasDudePuppet();
		
		if (mvDoCallbackAfterExecution) mvCallback.Invoke();
	}
	
//===============================================================================================
	
	public void RunChangeGachasDudePuppetToEating(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro
		
		mvDoCallbackAfterExecution = true;
		
		ChangeGachasDudePuppetToEating();
	}

//===============================================================================================

	public void ChangeGachasDudePuppetToEating() {
		
		DisableGachasDudePuppet();

		mGachasDudeEating.SetStatus(true);
		mGachasDudeEating.SetVisibility(true);
		mGachasDudeEatingAnimatedSprite.renderer.enabled = true;
		mGachasDudeEatingAnimatedSprite.Play();
		SoundReference.Play("MasticarComida");
		
		if (mvDoCallbackAfterExecution) mvCallback.Invoke();
	}
	
//===============================================================================================

	public void DisableGachasDudePuppet(bool setVariable = false) {
		mGachasDudePuppet.SetStatus(false);
		mGachasDudePuppet.SetVisibility(false);

		// En caso de que la animación no se pueda ejecutar por estar multiplexada
		if (setVariable) {
			GameData.SetVariable("GachasPending");
		}
	}
	
//===============================================================================================

	public void EnableGachasDudePuppet() {
		mGachasDudePuppet.SetStatus(true);
		mGachasDudePuppet.SetVisibility(true);

		GameData.UnsetVariable("GachasPending");
		GameData.UnsetVariable("TioGachasTiempoAdulterar_6");
	}
	
//===============================================================================================

	public void GachasDudeGetsPoisonedAnimationExecute() {

		DisableGachasDudePuppet(true);

		mGachas.SetStatus(false);
		mGachas.SetVisibility(false);

		mGachasDudeEatsPoisonAnimatedSprite.animationEventDelegate = GachasDudeGetsPoisonedAnimationEventCallback;
		mGachasDudeEatsPoisonAnimatedSprite.animationCompleteDelegate = GachasDudeGetsPoisonedAnimationEndCallback;
		mGachasDudeEatsPoisonAnimatedSprite.renderer.enabled = true;
		mGachasDudeEatsPoisonAnimatedSprite.Play(mGachasDudeEatsPoisonAnimationName);
	}
	
//===============================================================================================

	// Función que se llama al obtener un trigger de la animación
	public void GachasDudeGetsPoisonedAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if (frame.eventInfo.Equals("escupir")) SoundReference.Play("EscupirComida");
		else if (frame.eventInfo.Equals("bandeja")) SoundReference.Play("EmpujarBandeja");
		else if (frame.eventInfo.Equals("trago")) SoundReference.Play("TragoBotella");
		else if (frame.eventInfo.Equals("dejaBotella1")) SoundReference.Play("DejarBotella");
		else if (frame.eventInfo.Equals("dejaBotella2")) SoundReference.Play("DejarBotella");
		else if (frame.eventInfo.Equals("arrastraBotella")) SoundReference.Play("ArrastrarBotella");
	}
	
//===============================================================================================

	public void GachasDudeGetsPoisonedAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		mGachasDudeEatsPoisonAnimatedSprite.animationCompleteDelegate =  null;

		mGachasDudeEatsPoisonAnimatedSprite.renderer.enabled = false;

		// Habilitamos las gachas de dependiente eatin gachas
		mGachasAdulteradas.SetStatus(true);
		mGachasAdulteradas.SetVisibility(true);

		// Habiliamos el antiácido
		mAntiacido.SetStatus(true);
		mAntiacido.SetVisibility(true);

		EnableGachasDudePuppet();

		// Hacemos que mire hacia la izquierda
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT,true);

		// Realizamos el evento de victoria
		IEvent event_ = Persistence.GetEvent(mWinEventID);
		event_.ExecuteActions(IEvent.EventMode.NORMAL, WinEventEndCallback);
	}
	
//===============================================================================================
}
