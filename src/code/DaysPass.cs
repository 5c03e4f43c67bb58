using UnityEngine;
using System.Collections;

public class DaysPass : MonoBehaviour {

	public tk2dAnimatedSprite mRandalJumpsOffThrone; // Animación de Randal saltando del trono
	public string mRandalJumpsOffThroneAnimationName = string.Empty; // Nombre de la animación de Randal saltando del trono
	public int mVoiceOverPhraseID; // Id de las frases de voice over
	public Transform mFadePlane;
	Vector2 mvPhraseData;
	MultiplexedAnimation.Callback mvCallback; // Callback para multiplexar animaciones
	MultiplexedAnimation.Callback mvCallback2; // Callback para multiplexar animaciones
	
//===============================================================================================
	
	// Ejecuta el wait_days en el trono de la carcel
	public void RunRandalWaitDays(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro
		
		GameData.SetVariable("UltimoDiaCarcel_6");

		mvCallback.Invoke(); // Acabamos de multiplexar la animación
		
		// Tras la animación pasamos directamente al pasillo 6 por si Randal no sale del pasillo
		GameData.ChangeLevel("PasilloCarcel_6",false,null, 0.0f);
	}
	
//===============================================================================================
	
	// Oculta al personaje y muestra a Randal en el trono
	public void RunShowDaysPassVoiceOver(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		// Hacemos visible a Randal
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		mRandalJumpsOffThrone.renderer.enabled = true;

		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================
	
	// Ejecuta la animación en la que Randal salta del trono, es el de los sillazos
	public void RunRandalJumpsOffThrone(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		mRandalJumpsOffThrone.animationEventDelegate = RandalJumpsOffTheThroneAnimationEventCallback;
		mRandalJumpsOffThrone.animationCompleteDelegate = RandalJumpsOffTheThroneAnimationEndCallback;
		mRandalJumpsOffThrone.Play(mRandalJumpsOffThroneAnimationName);
	}
	
//===============================================================================================
	
	// Función que se llama al obtener un trigger de la animación
	public void RandalJumpsOffTheThroneAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
		if (frame.eventInfo.Equals("saltoTrono")) {
			SoundReference.Play("SaltoTrono");
		}
	}

//===============================================================================================

	// Respuesta al final de la animación
	public void RandalJumpsOffTheThroneAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		mRandalJumpsOffThrone.animationCompleteDelegate = null;

		mRandalJumpsOffThrone.renderer.enabled = false;

		CharacterController2D.GetCharacter().SetRendererStatus(true);

		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	public void CorridorFinalVoiceover(MessageInfo.MessageParameters parameters){

		mvCallback2 = parameters.mCallback;
		InputManager.Push(InputManager.LOCK_ACTION);
		Debug.Log("pushing action");
		SecondaryCamera.sInstance.FadeOut(0.0f);
		GameManager.sInstance.mNoAutoFadeIn = true;
		mFadePlane.position += new Vector3(0,0,8.1f);
		DialogAction.ShowForegroundPhrase(6388341L,new DialogAction.PhraseDelegate(ForegroundEndPhrase),false);
		float duration = DialogAction.GetPhraseLength(6437124L);
		StartCoroutine("FadeCoroutine", duration);
	}

//===============================================================================================

	IEnumerator FadeCoroutine(float duration){
		yield return new WaitForSeconds(12.0f);
		SecondaryCamera.sInstance.FadeIn(duration - 3);
	}

//===============================================================================================

	public void ForegroundEndPhrase(){
		mFadePlane.position -= new Vector3(0,0,8.1f);
		InputManager.Pop();
		mvCallback2.Invoke();
	}
	
//===============================================================================================
}
