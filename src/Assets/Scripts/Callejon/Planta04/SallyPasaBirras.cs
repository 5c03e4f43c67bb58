using UnityEngine;

public class SallyPasaBirras : MonoBehaviour
{
    public Transform mHead;

    public tk2dAnimatedSprite mSprite;

    public FacialExpression mFacialExpression;

    public MattCogeBirras mMattCogeBirra;

    public tk2dAnimatedSprite mRandalCerveza;

    public tk2dAnimatedSprite mRandalArms;

    public tk2dAnimatedSprite mRandalCogeBirra;

    public RandalIntroDrink mRandalDrink;

    public CinematicInterface.BodyParts mRandalBody;

    private tk2dAnimatedSprite.AnimationCompleteDelegate mvCallback;

    private void Awake()
    {
        this.SetPasaBirrasVisibility(false);
        this.mSprite = base.GetComponent<tk2dAnimatedSprite>();
        this.mFacialExpression.Startup();
    }

    public void SetPasaBirrasVisibility(bool visibility)
    {
        base.renderer.enabled = visibility;
        this.mHead.renderer.enabled = false;
        Renderer[] componentsInChildren = base.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].enabled = visibility;
        }
    }

    public void Play(tk2dAnimatedSprite.AnimationCompleteDelegate callback)
    {
        this.mFacialExpression.mEyelids.MoveTopEyelid(0.7f, 40f);
        this.mvCallback = callback;
        this.mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CompleteDelegate);
        this.mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.EventDelegate);
        this.mSprite.Play();
        this.mHead.GetComponent<KeyableElement>().Play(null);
        this.mMattCogeBirra.Play(null);
        this.mRandalCerveza.renderer.enabled = false;
        this.mRandalCogeBirra.gameObject.SetActive(true);
        this.mRandalCogeBirra.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RandalComplete);
        this.mRandalArms.renderer.enabled = false;
        this.mRandalCogeBirra.Play();
        this.mRandalBody.SetRenderStatus(false);
    }

    public void RandalComplete(tk2dAnimatedSprite sprite, int id)
    {
        this.mRandalBody.SetRenderStatus(true);
        this.mRandalCerveza.renderer.enabled = true;
        this.mRandalCogeBirra.gameObject.SetActive(false);
        this.mRandalCerveza.SetSprite("jarra llena");
    }

    public void EventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "deslizarJarra")
        {
            SoundReference.SoundConfigs config = SoundReference.GetConfig("deslizarJarra");
            base.audio.clip = config.mClip;
            base.audio.loop = false;
            base.audio.volume = config.mVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
            base.audio.Play();
        }
    }

    public void CompleteDelegate(tk2dAnimatedSprite sprite, int id)
    {
        base.audio.clip = null;
        this.mvCallback(sprite, id);
    }
}
