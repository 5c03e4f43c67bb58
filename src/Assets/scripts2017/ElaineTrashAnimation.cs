using UnityEngine;
using System.Collections;
using DialogTypes;

/**
 * This class aims to play the animation of elaine taking the garbage from the bar counter.
 */
public class ElaineTrashAnimation : MonoBehaviour {
    public tk2dAnimatedSprite mElaineASprite;
    public BodyExpression mElaineMaquillaje;
    public tk2dSprite mTrapo;
    MultiplexedAnimation.Callback mvCallback;

    void Awake()
    {
        StartCoroutine("Startup");
    }
    IEnumerator Startup()
    {
        yield return null;
        if(mElaineASprite != null)
        {
            mElaineMaquillaje.AddEventCallback(ElaineEvents);
        }
    }
	/**
	 * This method triggers the animation of the sprite of elaine, the zone status (now the elaine
	 * sitting has to become not visible), and then plays the animation. Also the trash sound.
	 * 
	 * @param parameters MessageParameters of the Notification that invoked this function.
	 */
    public void RunTrashAvailable(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        IZonesManager.SetZoneVisibility("Elaine_Maquillaje2", false);
        mElaineASprite.renderer.enabled = true;
        mElaineASprite.animationCompleteDelegate = ElaineCompleteAnim;
        mElaineASprite.animationEventDelegate = ElainGarbageEvents;
        mElaineASprite.Play();
        SoundReference.Play("BASURA");
    }
	/**
	 * This method handles the events of the animation of elaine, to reproduce specific sounds at the
	 * right moment.
	 */
	public void ElainGarbageEvents(tk2dAnimatedSprite sprite,
		tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		SoundReference.Play("BASURA en barra");
	}
	/**
	 * This method is triggered when the elaine mairo animation is complete, and re-sets the visiblity
	 * of the zones to normal.
	 * 
	 * @param sprite The sprite that animation is being played.
	 * @param id The id of the animation.
	 */
    public void ElaineCompleteAnim(tk2dAnimatedSprite sprite, int id)
    {
        IZonesManager.SetZoneVisibility("Elaine_Maquillaje2", true);
        mElaineASprite.renderer.enabled = false;
        mElaineASprite.animationCompleteDelegate = null;
        IZonesManager.GetIZonesManager().GetZone("bolsaBasura_2").SetStatus(true);
        IZonesManager.GetIZonesManager().GetZone("bolsaBasura_2").SetVisibility(true);
        mvCallback();
    }
	/**
	 * This method handles the events of the body expression of elaine. In this case, to play the
	 * mairo sound, only if elaine is visible.
	 * 
	 * @param eventInfo The string containing the name of the event of the animation frame.
	 */
    public void ElaineEvents(string eventInfo)
    {
		if( mElaineMaquillaje.renderer.enabled )
		{
        	SoundReference.Play("ELaine maquilla");
		}
    }
}
