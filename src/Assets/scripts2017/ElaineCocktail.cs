using UnityEngine;
using System.Collections;

/**
 * This class manages Elaine preparing the cocktail at the bar and handing it over.
 */
public class ElaineCocktail : MonoBehaviour {

	/**
	 * @param cocktailObtainedVariableName The name of the variable to put if the cocktail has been
	 * taken from the bar counter.
	 */
	public string mCocktailObtainedVariableName = string.Empty;

	/**
	 * @param cocktailSprite The sprite that stands for the cocktail animation.
	 */
	public tk2dAnimatedSprite mCocktailSprite;

	private MultiplexedAnimation.Callback mvCallback;

	/**
	 * This method plays the correct animation depending on the game state, and starts the mix
	 * animation.
	 * 
	 * @param parameters the MessageParameters of the notification caller callback included
	 */

	public void PrepararCocktail(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		if(GameData.IsSetVariable("BasuraEchada_2"))
		{
			IZonesManager.SetZoneVisibility("ElaineMaquillada_2",false);
			IZonesManager.SetZoneVisibility("Elaine_2",false);
			IZonesManager.SetZoneStatus("Elaine_2",false);
		}
		else
		{
			IZonesManager.SetZoneVisibility("Elaine_2",false);
		}
		mCocktailSprite.renderer.enabled = true;		
		mCocktailSprite.animationCompleteDelegate = AnimationComplete;
		mCocktailSprite.animationEventDelegate = AnimationEvents;
		mCocktailSprite.Play();
	}
	/**
	 * This method is to handle the events of the animation.
	 * 
	 * @param sprite The sprite that is performing the animation.
	 * @param clip the animation played.
	 * @param frame the frame of the animation being shown.
	 * @param nr the offset of the frame in the playing animation.
	 */
	public void AnimationEvents(tk2dAnimatedSprite sprite,tk2dSpriteAnimationClip clip,
		tk2dSpriteAnimationFrame frame, int nr)
	{

		if(frame.eventInfo == "dejaVaso")
		{
			SoundReference.Play("DEJAR VASO mesa");
		}
		else 
			if(frame.eventInfo == "chorro")
			{
				SoundReference.Play("Llenar cocktail");
			}
			else 
				if(frame.eventInfo == "remover")
				{
					SoundReference.Play("Remover cocktail");
				}
	}
	
	/**
	 * This method is called when the animation finishes, to reactivate elaine's zones and make
	 * the spit at the same time.
	 * 
	 * <param name="sprite">The sprite that is performing the animation.</param>
	 * <param name="id">The id of the animation.</param>
	 */
	public void AnimationComplete(tk2dAnimatedSprite sprite,int id)
	{
		mCocktailSprite.renderer.enabled = false;
		
		IZonesManager.SetZoneVisibility("Elaine_EscupirDespues2", true);
		IZonesManager.SetZoneStatus("Elaine_EscupirDespues2", true);
		IZonesManager.SetZoneVisibility("VasoCocktail_22",true);
		mvCallback();
	}
	/**
	 * This method grabs the cocktail if Elaine is maquilled or not maquilled.
	 * 
	 * @param parameters the MessageParameters of the notification caller callback included.
	 */
	public void RecibirCocktail(MessageInfo.MessageParameters parameters) 
	{
		mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		CharacterController2D.GetCharacter().PickUp(
			CharacterAnimationManager.EventMode.MED_BACK_RIGHT_PICKUP,
			PickupCallback);
		StartCoroutine("DisableCocktail");
		
	}
	
	/**
	 * This coroutine is called to disable the cocktail some frames after to synchronize with the
	 * pickup animation.
	 * 
	 * @return The IEnumerator to control the behaviour.
	 */
	IEnumerator DisableCocktail()
	{
		yield return new WaitForSeconds(0.4f);
		SoundReference.Play("COGER VASO mesa");
		IZonesManager.SetZoneVisibility("VasoCocktail_22",false);
	}
	/**
	 * This is the callback to be called after the pickup animation. It restores Elaine's zones and
	 * also changes the status of elaine to maquilled if she is maquilled.
	 */
	public void PickupCallback() 
	{
		IZonesManager.SetZoneVisibility("Elaine_EscupirDespues2", false);
		IZonesManager.SetZoneStatus("Elaine_EscupirDespues2", false);
		if(GameData.IsSetVariable("BasuraEchada_2"))
		{
			IZonesManager.SetZoneVisibility("ElaineMaquillada_2",true);
			
		}
		else
		{

			IZonesManager.SetZoneVisibility("Elaine_2",true);

		}
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		GameData.SetVariable(mCocktailObtainedVariableName);
		mvCallback();
	}
}
