using UnityEngine;

public class SleazyAnimations : MonoBehaviour {
	
	public tk2dAnimatedSprite mSleazySmokingAnimatedSprite; // Animación del sleazy fumando
	public tk2dAnimatedSprite mSleazyTakesPackageAnimatedSprite; // Animación del sleazy y el paquete de tabaco
	public string mSleazyTakesPackageAnimationName = string.Empty; // Nombre de la animación del sleazy y el paquete de tabaco
	public tk2dAnimatedSprite mSleazyEatingBubbleGumAnimatedSprite; // Animación del sleazy masticando chicle
	public InteractiveZone mNormalSleazyNPC; // Sleazy normal
	public InteractiveZone mNormalSleazyPuppetNPC; // Puppet del sleazy normal
	public InteractiveZone mSmokingSleazyNPC; // Sleazy fumando
	public InteractiveZone mSmokingSleazyPuppetNPC; // Puppet del sleazy fumando
	MultiplexedAnimation.Callback mvCallback; // Callback para multiplexar animaciones

//===============================================================================================

	public void RunChangeOnLoadNormalSleazyToSmoking(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		DisableSleazyEatingBubbleGum();
		EnableSleazySmoking();
		
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	// Randal entrega el paquete de tabaco al sleazy
	public void RunRandalGivesPackageToSleazy(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		DisableSleazySmoking();

		mSleazyTakesPackageAnimatedSprite.animationEventDelegate = RandalGivesPackageToSleazyAnimationEventCallback;
		mSleazyTakesPackageAnimatedSprite.animationCompleteDelegate = RandalGivesPackageToSleazyAnimationEndCallback;
		mSleazyTakesPackageAnimatedSprite.renderer.enabled = true;
		mSleazyTakesPackageAnimatedSprite.Play(mSleazyTakesPackageAnimationName);
	}
	
//===============================================================================================
	
	// Función que se llama al obtener un trigger de la animación de Sleazy con el paquete
	public void RandalGivesPackageToSleazyAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id) {
		if (frame.eventInfo.Equals("randalEntregaCaja")) {
			CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP);
		}
	}
	
//===============================================================================================
	
	public void RandalGivesPackageToSleazyAnimationEndCallback(tk2dAnimatedSprite sprite, int id) {
		mSleazyTakesPackageAnimatedSprite.animationEventDelegate = null;
		mSleazyTakesPackageAnimatedSprite.animationCompleteDelegate =  null;
		mSleazyTakesPackageAnimatedSprite.renderer.enabled = false;
		EnableSleazySmokingPuppet();
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	public void RunChangeSleazyEatingBubbleGumToPuppet(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		DisableSleazyEatingBubbleGum();
		EnableSleazyEatingBubbleGumPuppet();

		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	public void RunChangeSleazyPuppetToEatingBubbleGum(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		DisableSleazyEatingBubbleGumPuppet();
		DisableSleazySmoking();
		DisableSleazySmokingPuppet();
		EnableSleazyEatingBubbleGum();

		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	public void RunChangeSleazySmokingToPuppet(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro

		DisableSleazySmoking();
		EnableSleazySmokingPuppet();
		
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}
	
//===============================================================================================

	public void RunChangeSleazyPuppetToSmoking(MessageInfo.MessageParameters parameters) {
		mvCallback = parameters.mCallback; // Obtenemos el callback pasado como parámetro
		
		DisableSleazySmokingPuppet();
		EnableSleazySmoking();
		
		mvCallback.Invoke(); // Acabamos de multiplexar la animación
	}

//===============================================================================================

	public void DisableSleazyEatingBubbleGum() {
		mNormalSleazyNPC.SetStatus(false);
		mNormalSleazyNPC.SetVisibility(false);
		SoundReference.Stop("MasticarChicle");
		mSleazyEatingBubbleGumAnimatedSprite.Stop();
	}

//===============================================================================================

	public void EnableSleazyEatingBubbleGum() {
		mNormalSleazyNPC.SetStatus(true);
		mNormalSleazyNPC.SetVisibility(true);
		SoundReference.Play("MasticarChicle");
		mSleazyEatingBubbleGumAnimatedSprite.Play();
	}

//===============================================================================================

	public void DisableSleazyEatingBubbleGumPuppet() {
		mNormalSleazyPuppetNPC.SetStatus(false);
		mNormalSleazyPuppetNPC.SetVisibility(false);
	}
	
//===============================================================================================

	public void EnableSleazyEatingBubbleGumPuppet() {
		mNormalSleazyPuppetNPC.SetStatus(true);
		mNormalSleazyPuppetNPC.SetVisibility(true);
	}
	
//===============================================================================================

	public void DisableSleazySmoking() {
		mSmokingSleazyNPC.SetStatus(false);
		mSmokingSleazyNPC.SetVisibility(false);
		SoundReference.Stop("Fumar");
		mSleazySmokingAnimatedSprite.Stop();
	}
	
//===============================================================================================

	public void EnableSleazySmoking() {
		mSmokingSleazyNPC.SetStatus(true);
		mSmokingSleazyNPC.SetVisibility(true);
		SoundReference.Play("Fumar");
		mSleazySmokingAnimatedSprite.Play();
	}

//===============================================================================================

	public void DisableSleazySmokingPuppet() {
		mSmokingSleazyPuppetNPC.SetStatus(false);
		mSmokingSleazyPuppetNPC.SetVisibility(false);
	}
	
//===============================================================================================

	public void EnableSleazySmokingPuppet() {
		mSmokingSleazyPuppetNPC.SetStatus(true);
		mSmokingSleazyPuppetNPC.SetVisibility(true);
	}
	
//===============================================================================================
}
