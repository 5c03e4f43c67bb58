using UnityEngine;

public class Ep4CalleBarCinematicas : MonoBehaviour {
    public tk2dAnimatedSprite mRandalStandingSprite;
    public tk2dAnimatedSprite mRandalBoxSprite;
    public tk2dAnimatedSprite mRandalPipeSprite;
    public tk2dAnimatedSprite mOndasTuberia;
    public AudioSource mEchoAudio;
    public MultiplexedAnimation.Callback mvCallback;
    public string mAmagoIman = string.Empty;
    public string mAmagoBucle = string.Empty;
    public int mTravisEventAmago = 703579;
    public string mCajaIman = string.Empty;
    public string mCajaImanBucle = string.Empty;
    public int mRandalPhraseID = 9234473;
    public bool mIsEpisode4 = true;
    public int mDentroSinDespisteEvent = 7031057;

    bool mvRandalPipeAnimationEnd;
    float mvStartVolume = 1f;

    void Awake() {
        if (mEchoAudio != null) {
            mvStartVolume = mEchoAudio.volume;
        }
    }
    /// <summary>
    /// Activa la cinemática en la que Randal sale de detrás de la caja cuando el jugador no está despiste.
    /// </summary>
    public void RandalFueraSinDespiste(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetVisiblity(false);
        CharacterController2D.GetCharacter().SetStatus(false);

        mRandalStandingSprite.renderer.enabled = true;
        mRandalStandingSprite.Play(mAmagoIman);
        mRandalStandingSprite.animationCompleteDelegate = AmagoComplete;
    }
    /// <summary>
    /// Callback de la aparición de Randal
    /// </summary>
    public void AmagoComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.Play(mAmagoBucle);

        Persistence.GetEvent(mTravisEventAmago).ExecuteActions(IEvent.EventMode.NORMAL, FinishedAmagoEvent, null);        
    }
    /// <summary>
    /// Funcion que se ejecuta cuando se termina la acción de habla de Randal
    /// </summary>
    public void FinishedAmagoEvent(bool cancelled) {
        mRandalStandingSprite.Play(mAmagoIman + "Inv");
        mRandalStandingSprite.animationCompleteDelegate = AmagoInvComplete;
    }
    /// <summary>
    /// Callback de la desaparición de Randal
    /// </summary>
    public void AmagoInvComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.renderer.enabled = false;

        CharacterController2D.GetCharacter().SetVisiblity(true);
        CharacterController2D.GetCharacter().SetStatus(true);

        mvCallback();
        mvCallback = null;
    }
    /// <summary>
    /// Activa la cinemática en la que Randal sale de la caja cuando el jugador no está despiste.
    /// </summary>
    public void RandalDentroSinDespiste(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;

        mRandalBoxSprite.renderer.enabled = true;
        mRandalBoxSprite.Play(mCajaIman);
        mRandalBoxSprite.animationCompleteDelegate = CajaImanComplete;
    }
    /// <summary>
    /// Callback de la aparición de Randal
    /// </summary>
    public void CajaImanComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalBoxSprite.animationCompleteDelegate = null;
        mRandalBoxSprite.Play(mCajaImanBucle);

        Persistence.GetEvent(mDentroSinDespisteEvent).ExecuteActions(IEvent.EventMode.NORMAL, FinishedCajaAmagoEvent, null);        
    }
    /// <summary>
    /// Funcion que se ejecuta cuando se termina la acción de habla de Randal
    /// </summary>
    public void FinishedCajaAmagoEvent(bool cancelled) {
        mRandalBoxSprite.Play(mCajaIman + "Inv");
        mRandalBoxSprite.animationCompleteDelegate = CajaAmagoInvComplete;
    }
    /// <summary>
    /// Callback de la desaparición de Randal
    /// </summary>
    public void CajaAmagoInvComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalBoxSprite.animationCompleteDelegate = null;
        mRandalBoxSprite.renderer.enabled = false;

        mvCallback();
        mvCallback = null;
    }

    /// <summary>
    /// Activa la cinemática en la que Randal sale de detrás de la caja cuando el jugador está despistado.
    /// </summary>
    public void RandalFueraDespistado(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetVisiblity(false);
        CharacterController2D.GetCharacter().SetStatus(false);

        IZonesManager.SetZoneVisibility("Travis_4", true);
        IZonesManager.SetZoneStatus("Travis_4", true);
        IZonesManager.SetZoneVisibility("Travis_42", false);
        IZonesManager.SetZoneStatus("Travis_42", false);

        mRandalStandingSprite.renderer.enabled = true;
        mRandalStandingSprite.Play(mAmagoIman);
        mRandalStandingSprite.animationCompleteDelegate = AmagoCompleteDespistado;
    }
    /// <summary>
    /// Callback de la aparición de Randal
    /// </summary>
    public void AmagoCompleteDespistado(tk2dAnimatedSprite sprite, int id) {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.Play(mAmagoBucle);

        Persistence.GetEvent(mTravisEventAmago).ExecuteActions(IEvent.EventMode.NORMAL, FinishedAmagoDespistadoEvent, null);        
    }
    /// <summary>
    /// Funcion que se ejecuta cuando se termina la acción de habla de Randal
    /// </summary>
    public void FinishedAmagoDespistadoEvent(bool cancelled) {
        mRandalStandingSprite.Play(mAmagoIman + "Inv");
        mRandalStandingSprite.animationCompleteDelegate = AmagoInvDespistadoComplete;
    }
    /// <summary>
    /// Callback de la desaparición de Randal
    /// </summary>
    public void AmagoInvDespistadoComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalStandingSprite.animationCompleteDelegate = null;
        mRandalStandingSprite.renderer.enabled = false;

        IZonesManager.SetZoneVisibility("Travis_4", false);
        IZonesManager.SetZoneStatus("Travis_4", false);
        IZonesManager.SetZoneVisibility("Travis_42", true);
        IZonesManager.SetZoneStatus("Travis_42", true);


        CharacterController2D.GetCharacter().SetVisiblity(true);
        CharacterController2D.GetCharacter().SetStatus(true);

        mvCallback();
        mvCallback = null;
    }

    /// <summary>
    /// Activa la cinemática en la que Randal aparece tras la tubería.
    /// </summary>
    public void HablarTuberia(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;
        mvRandalPipeAnimationEnd = false;
        CharacterController2D.GetCharacter().SetVisiblity(false);

        mRandalPipeSprite.renderer.enabled = true;
        mRandalPipeSprite.Play("TuberiaAgacharHola");
        mRandalPipeSprite.animationCompleteDelegate = AgacharComplete;
    }
    /// <summary>
    /// Callback de la aparición de Randal
    /// </summary>
    public void AgacharComplete(tk2dAnimatedSprite sprite, int id) {
        AudioSource vAudio = null;
        DialogAction.ShowPhrase(mRandalPhraseID, true, true, ref vAudio, PhraseFinish, true, true, true, false, 0.1f, true);
        mEchoAudio.clip = vAudio.clip;

        StartCoroutine("WavesDelay");
    }
    System.Collections.IEnumerator WavesDelay() {
        yield return new WaitForSeconds(0.5f);

        mEchoAudio.volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
        mEchoAudio.Play();

        mOndasTuberia.renderer.enabled = true;
        mOndasTuberia.Play();
        mOndasTuberia.animationCompleteDelegate = OndasComplete;

        if(mIsEpisode4) {
           StartCoroutine("TravisDelayedSwitch");
        }
    }
    public void OndasComplete(tk2dAnimatedSprite sprite, int id) {
        mOndasTuberia.renderer.enabled = false;
    }
    System.Collections.IEnumerator TravisDelayedSwitch() {
        yield return new WaitForSeconds(0.4f);

        if(IZonesManager.GetIZonesManager().GetZone("Travis_4S").GetStatus()) {
            IZonesManager.SetZoneVisibility("Travis_4S", false);
            IZonesManager.SetZoneStatus("Travis_4S", false);
            IZonesManager.SetZoneVisibility("Travis_43", true);
            IZonesManager.SetZoneStatus("Travis_43", true);
        } else {
            IZonesManager.SetZoneVisibility("Travis_4", false);
            IZonesManager.SetZoneStatus("Travis_4", false);
            IZonesManager.SetZoneVisibility("Travis_42", true);
            IZonesManager.SetZoneStatus("Travis_42", true);
        }

        SoundReference.Play("GiroCabeza", null);

        StartCoroutine("WaitBeforeTurn");
    }
    /// <summary>
    /// Funcion que se ejecuta cuando se termina la acción de habla de Randal
    /// </summary>
    public void PhraseFinish() {
        mRandalPipeSprite.Play("TuberiaLevantarHola");
        mRandalPipeSprite.animationCompleteDelegate = LevantarComplete;
    }
    /// <summary>
    /// Callback de la desaparición de Randal
    /// </summary>
    public void LevantarComplete(tk2dAnimatedSprite sprite, int id) {
        mRandalPipeSprite.renderer.enabled = false;
        mRandalPipeSprite.animationCompleteDelegate = null;

        CharacterController2D.GetCharacter().SetVisiblity(true);

        mvRandalPipeAnimationEnd = true;

        if(!mIsEpisode4) {
            mvCallback();
            mvCallback = null;
        }
    }    
    System.Collections.IEnumerator WaitBeforeTurn() {
        yield return new WaitForSeconds(2.5f);

        while (!mvRandalPipeAnimationEnd) {
            yield return null;
        }

        if (IZonesManager.GetIZonesManager().GetZone("Travis_43").GetStatus()) {
            IZonesManager.SetZoneVisibility("Travis_4S", true);
            IZonesManager.SetZoneStatus("Travis_4S", true);
            IZonesManager.SetZoneVisibility("Travis_43", false);
            IZonesManager.SetZoneStatus("Travis_43", false);
        } else {
            IZonesManager.SetZoneVisibility("Travis_4", true);
            IZonesManager.SetZoneStatus("Travis_4", true);
            IZonesManager.SetZoneVisibility("Travis_42", false);
            IZonesManager.SetZoneStatus("Travis_42", false);
        }

        mvCallback();
        mvCallback = null;
    }
}
