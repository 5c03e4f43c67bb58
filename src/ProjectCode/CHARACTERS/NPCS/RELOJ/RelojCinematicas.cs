/*
 * Runs a cuckoo clock cycle. After startup, if the game state allows it, a loop triggers the exit
 * clip every cycle unless the clock is locked. RelojSalir hides the clock's interactive zones and
 * plays the exit clip, whose frame events fire cannon sounds or show a handle. On completion the
 * caller is notified, and after mWaitSeconds the enter clip plays. CompleteRelojEntrar then
 * restores zones, picks the wound or unwound variant, and resumes the smoke. AddBall and Lock let
 * other code claim the clock, and a locked or first-time cycle restarts the timer loop when it
 * ends.
 */
using UnityEngine;
using System.Collections;

public class RelojCinematicas : MonoBehaviour 
{
    //Pel Clock control
	public tk2dAnimatedSprite mAnimatedSprite;
    public tk2dAnimatedSprite mAnimacionHumo;
	public string mRelojCuerda = "relojconcuerda";
	public string mRelojSinCuerda = "relojsincuerda";
	public string mRelojSalirString = "CucoSalir";
	public string mRelojEntrarString = "CucoEntrar";
    public string mStartedVariable = "relojTieneCuerda0";
    public string mCanyon = "canyon_2";
    public InteractiveZone mManijaModificada1;
    public InteractiveZone mManijaModificada2;
    public InteractiveZone mRelojConCuerda;
    public InteractiveZone mRelojSinCuerdaObj;
	public float mWaitSeconds = 5.0f;
    public float mCycleWaitSeconds = 30.0f;
    
    // Private
	private MultiplexedAnimation.Callback mvCallback;
    private bool mvLocked = false;
    private bool mvIsFirstActivation = false;
    private MultiplexedAnimation.Callback mvBallIsPlaced;
    private bool mvIsExecuting = false;
	
	void Awake()
	{
		StartCoroutine("StartRelojCinematicas");
	}
	
	IEnumerator StartRelojCinematicas()
	{
        // This should never occur, but there are scale hints to prevent it
		while( GameData.GetInstance() == null ) yield return null;
		yield return null;

        // Example: on Monday 1 without mStartedVariable no loop runs, but with it set the loop
        // runs. CanyonazoFinished stops it on any day.
        if ( (GameData.GetMondayNumber() < 2 && !GameData.IsSetVariable(mStartedVariable)) || GameData.IsSetVariable("CanyonazoFinished"))
        {
            yield break;
        }
        while (true)
        {
            // Each pass waits mCycleWaitSeconds plus 6 s, so with defaults the clock comes out at
            // most every 36 s.
            yield return new WaitForSeconds(mCycleWaitSeconds);
            if (!mvLocked)
            {
                // Passes a null callback, which Wait5Seconds checks for before calling.
                RelojSalir(new MessageInfo.MessageParameters(null, null));
            }
            yield return new WaitForSeconds(6f);
        }
	}
	
    IEnumerator ExternalActivation()
    {
        yield return new WaitForSeconds(3.0f);
        RelojSalir(new MessageInfo.MessageParameters(null, null));
        if (mvBallIsPlaced != null)
        {
            // Called after the exit starts, then nulled so it runs once.
            mvBallIsPlaced();
            mvBallIsPlaced = null;
        }
    }

    public void AddBall(MultiplexedAnimation.Callback ballIsPlaced)
    {
        mvLocked = true;
        mvBallIsPlaced = ballIsPlaced;
        // Also stops the timer loop and any pending Wait5Seconds, before the externally triggered
        // exit.
        StopAllCoroutines();
        StartCoroutine("ExternalActivation");
    }

	public void RelojSalir(MessageInfo.MessageParameters parameters)
	{
        mvIsExecuting = true;
		mvCallback = parameters.mCallback;
        // Reset each time. It is set only on the run that first sets mStartedVariable.
        mvIsFirstActivation = false;

		mAnimatedSprite.renderer.enabled = true;
        IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", false);
        if (mAnimacionHumo != null)
        {
            mAnimacionHumo.Stop();
        }
		mAnimatedSprite.Play(mRelojSalirString);
		mAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteRelojSalir);
		mAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(RelojEvents);
        if (mManijaModificada1 != null && mManijaModificada2 != null)
        {
            mManijaModificada1.SetStatus(false);
            mManijaModificada1.SetVisibility(false);
            mManijaModificada2.SetStatus(false);
            mManijaModificada2.SetVisibility(false);
        }
        if (mRelojConCuerda != null && mRelojSinCuerdaObj != null)
        {
            mRelojConCuerda.SetStatus(false);
            mRelojConCuerda.SetVisibility(false);
            mRelojSinCuerdaObj.SetStatus(false);
            mRelojSinCuerdaObj.SetVisibility(false);
        }

        // Once started, the wound-clock zone is hidden. On the first run the variable is set and
        // the unwound zone is hidden instead. The canyon zone is hidden in both cases when it
        // exists.
        if (GameData.IsSetVariable(mStartedVariable))
        {
            SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojCuerda).gameObject, false);

            if (IZonesManager.GetIZonesManager().GetZone(mCanyon) != null)
            {
                SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject, false);
            }
        }
        else
        {
            mvIsFirstActivation = true;
            GameData.SetVariable(mStartedVariable);
            SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojSinCuerda).gameObject, false);

            if (IZonesManager.GetIZonesManager().GetZone(mCanyon) != null)
            {
                SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject, false);
            }
        }
	}
	
	public void CompleteRelojSalir(tk2dAnimatedSprite sprite, int id)
	{
		// Waits mWaitSeconds, not a fixed 5 seconds.
		StartCoroutine("Wait5Seconds");
		
	}
	
	public void RelojEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if ( frame.eventInfo == "SonidoCanyon" )
		{
            SoundReference.Play("CucoDisparo");
            SoundReference.Play("SonidoCanyon");
		}
        else if (frame.eventInfo == "reactivarManija" && mManijaModificada2 != null)
        {
            mManijaModificada2.SetVisibility(true);
            mManijaModificada2.SetStatus(false);
        }
	}
	
	private IEnumerator Wait5Seconds()
	{
		if( mvCallback != null  )
		{
			// The caller is released before the wait, while the clock is still out.
			mvCallback();
			mvCallback = null;
		}
		yield return new WaitForSeconds(mWaitSeconds);
		mAnimatedSprite.Play(mRelojEntrarString);
		mAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteRelojEntrar);
	}
	
	public void CompleteRelojEntrar(tk2dAnimatedSprite sprite, int id)
	{
        SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mRelojCuerda).gameObject, true);

        if (IZonesManager.GetIZonesManager().GetZone(mCanyon) != null)
        {
            SetStatusVisibility(IZonesManager.GetIZonesManager().GetZone(mCanyon).gameObject, true);
        }

        // After a first activation or a lock, the timer loop is restarted from its startup checks
        // and the lock is released.
        if (mvIsFirstActivation || mvLocked)
        {
            mvLocked = false;
            StopAllCoroutines();
            StartCoroutine("StartRelojCinematicas");
        }

        if (mRelojConCuerda != null && mRelojSinCuerdaObj != null)
        {
            // Monday 2 with mangueraInterconectada shows the wound clock, and Monday 2 without it
            // shows the unwound one. Any other Monday shows the wound clock.
            if (GameData.IsSetVariable("mangueraInterconectada") && GameData.GetMondayNumber() == 2)
            {
                mRelojConCuerda.SetStatus(true);
                mRelojConCuerda.SetVisibility(true);
                mRelojSinCuerdaObj.SetStatus(false);
                mRelojSinCuerdaObj.SetVisibility(false);
            }
            else if (!GameData.IsSetVariable("mangueraInterconectada") && GameData.GetMondayNumber() == 2)
            {
                mRelojSinCuerdaObj.SetStatus(true);
                mRelojSinCuerdaObj.SetVisibility(true);
                mRelojConCuerda.SetStatus(false);
                mRelojConCuerda.SetVisibility(false);
            }
            else
            {
                mRelojConCuerda.SetStatus(true);
                mRelojConCuerda.SetVisibility(true);
                mRelojSinCuerdaObj.SetStatus(false);
                mRelojSinCuerdaObj.SetVisibility(false);
            }
        }        
        
		// Cleared here, so Lock can succeed again only after the clock has gone back in.
		mvIsExecuting = false;
        if (GameData.IsSetVariable("HumoActivo"))
        {
            IZonesManager.SetZoneVisibility("AnimacionHumoCanyon_2", true);
            if (mAnimacionHumo != null)
            {
                mAnimacionHumo.Play();
            }
        }
	}

    public void SetStatusVisibility(GameObject go, bool status)
    {
        // Toggles every renderer under go and go's own collider, so go needs a collider component.
        Renderer[] lRenderers = go.GetComponentsInChildren<Renderer>();

        int lRenderersLenght = lRenderers.Length;
        for (int i = 0; i < lRenderersLenght; i++)
        {
            lRenderers[i].enabled=status;;
        }
		go.collider.enabled = status;
    }

    public bool Lock()
    {
        // Returns false while a cycle is running. A true result sets the lock, so the timer loop
        // skips its exits.
        if (mvIsExecuting)
        {
            return false;
        }
        mvLocked = true;
        return true;
    }

    public void RestartClock()
    {
        // Restarts the loop, which repeats the startup checks.
        StopAllCoroutines();
        StartCoroutine("StartRelojCinematicas");
    }
	
	
}
