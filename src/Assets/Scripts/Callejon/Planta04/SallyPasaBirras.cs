/*
 * Runs a beer-passing cinematic in which Sally's sprite, Matt's catch and Randal's take-beer clip
 * all start together. Randal's regular body, beer and arms are hidden while his clip plays. Awake
 * hides everything. Play stores the caller's callback, which runs when Sally's clip completes.
 * Randal's clip completes separately through RandalComplete, which restores his body and shows a
 * full mug.
 */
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
        // Hides the pieces before the sprite is fetched; this only needs renderers.
        SetPasaBirrasVisibility(false);
        mSprite = GetComponent<tk2dAnimatedSprite>();
        mFacialExpression.Startup();
    }

    public void SetPasaBirrasVisibility(bool visibility)
    {
        renderer.enabled = visibility;
        // The head is disabled first, but the loop below covers this object and its active
        // children, so a head placed under it ends up following visibility.
        mHead.renderer.enabled = false;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = visibility;
        }
    }

    public void Play(tk2dAnimatedSprite.AnimationCompleteDelegate callback)
    {
        mFacialExpression.mEyelids.MoveTopEyelid(0.7f, 40f);
        mvCallback = callback;
        // Assigned directly, replacing any delegates already on this sprite.
        mSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CompleteDelegate);
        mSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(EventDelegate);
        mSprite.Play();
        mHead.GetComponent<KeyableElement>().Play(null);
        mMattCogeBirra.Play(null);
        mRandalCerveza.renderer.enabled = false;
        // The take-beer sprite is active only for this clip; RandalComplete deactivates it.
        mRandalCogeBirra.gameObject.SetActive(true);
        mRandalCogeBirra.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(RandalComplete);
        mRandalArms.renderer.enabled = false;
        mRandalCogeBirra.Play();
        // Randal's regular body is hidden while the take-beer clip stands in for it.
        mRandalBody.SetRenderStatus(false);
    }

    public void RandalComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalBody.SetRenderStatus(true);
        mRandalCerveza.renderer.enabled = true;
        mRandalCogeBirra.gameObject.SetActive(false);
        // Swaps the mug to its full sprite once Randal has caught it; his arms stay hidden.
        mRandalCerveza.SetSprite("jarra llena");
    }

    public void EventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "deslizarJarra")
        {
            // The configured volume is scaled by the global effects volume.
            SoundReference.SoundConfigs config = SoundReference.GetConfig("deslizarJarra");
            audio.clip = config.mClip;
            audio.loop = false;
            audio.volume = config.mVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
            audio.Play();
        }
    }

    public void CompleteDelegate(tk2dAnimatedSprite sprite, int id)
    {
        // Clears the clip before handing control back; the callback given to Play must not be null
        // here.
        audio.clip = null;
        mvCallback(sprite, id);
    }
}
