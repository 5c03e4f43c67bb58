using UnityEngine;
using System.Collections;

/**
 * This class aims to manage the animation of the logo.
 */
public class LogoAnimation : MonoBehaviour
{
    private const float kEndScale = 1.0f;
    private const float kEndBGAlpha = 0.80392156f; 
    private const float kEndAlpha = 1.0f;

    public delegate void Callback();

    private Callback mvCallback;
    
    /**
     * @param numFrames The total length of frames the animation has.
     */
    public int mNumFrames = (int)(22f * 4f);

    private float mvFPS = 12.0f;
    /**
     * @param background A renderer that contains the material of the background.
     */
    public Renderer mBackground;
    
    /**
     * @param resplandorLength The length of the light beatings in the same animation.
     */
    public int mResplandorLength = 9;

    /**
     * @param logoStartFrame The frame in which the logo begins to appear.
     */
    public int mLogoStartFrame = 6;
    
    /**
     * @param logoOpacityLength The number of frames of the animation that the logo last to appear.
     */
    public int mLogoOpacityLength = 5;

    /**
     * @param logo The transform that contains the text of the logo.
     */
    public Transform mLogo;

    /**
     * @param words A renderer that contains the 3D version of the logo.
     */
    public Renderer mWords;

    /**
     * @param arrow The renderer that contains the arrow material.
     */
    public Renderer mArrow;

    /**
     * @param arrowStartAnimationFrame The frame in which the arrow animation starts.
     */
    public int mArrowStartAnimationFrame = 11;

    /**
     * @param arrowSprite The sprite of the arrow. It is extracted because the renderer appears
     * in front of the logo, and that is not the desired behaviour.
     */
    public tk2dAnimatedSprite mArrowSprite;
    
    /**
     * @param scaleTarget The zoom target value.
     */
    public float mScaleTarget = 0.88f;
    
    /**
     * @param endWait The seconds to wait after the logo has finished to trigger the end
     * of the animation.
     */
    public float mEndWait = 3.0f;

    /**
     * @param bgMaterial The material of the background of the image.
     */
    public Material mBGMaterial;

    public void Awake() 
    {
        mvFPS = mArrowSprite.GetClipByName("flecha").fps;

        mBackground.sharedMaterial = mBGMaterial;

        Color c1 = mBackground.sharedMaterial.color;
        c1.a = 0.0f;
        mBackground.sharedMaterial.color = c1;
        
        c1 = mWords.sharedMaterial.color;
        c1.a = 0.0f;
        mWords.sharedMaterial.color = c1;

        c1 = mArrow.sharedMaterial.color;
        c1.a = 0.0f;
        mArrow.sharedMaterial.color = c1;
    }
    /**
     * This method aims to initialize the animation of the logo.
     *
     * @param callBack Callback to trigger when the animation has finished.
     */    
    public void Execute(Callback callback)
    {
        mvCallback = callback;
        StartCoroutine("BackgroundCoroutine");
        StartCoroutine("LogoOpacityCoroutine");
        StartCoroutine("LogoScaleCoroutine");
        StartCoroutine("ArrowCoroutine");
    }

    public void CancelExecution() 
    {
        StopAllCoroutines();
        mBackground.enabled = false;
        mWords.enabled = false;
        mArrow.enabled = false;
        mLogo.gameObject.SetActive(false);
        mArrowSprite.renderer.enabled = false;
        if( mvCallback != null )
        {
            mvCallback();
        }
    }
    /**
     * This coroutine sets the opacity of the background to the target one, which
     * is the 80% of the maximum. It is controlled by a linear interpolation with the
     * time elapsed, to fit the parameters desired of number of frames and the length of
     * the parameter. It is modified every frame.
     *
     * It receives no parameters.
     */
    private IEnumerator BackgroundCoroutine() 
    {
        float currentAlpha = 0.0f;
        float opacityLength = mResplandorLength / mvFPS;

        float elapsedTime = 0.0f;
        float startTime = Time.time;
        Color c1 = mBackground.sharedMaterial.color;
        while(currentAlpha < kEndBGAlpha)
        {
            c1.a = currentAlpha;
            mBackground.sharedMaterial.color = c1;
            yield return null;
            
            elapsedTime = Time.time - startTime;
            currentAlpha = elapsedTime / opacityLength;
            
        }
        c1.a = kEndBGAlpha;
        mBackground.sharedMaterial.color = c1;

    }
    /**
     * This coroutine performs the activation of the logo and its opacity control, to fit
     * the number of total seconds that the text has to appear in a progressively way as
     * the animation desired. It is modified every frame.
     *
     * It receives no parameters.
     */
    private IEnumerator LogoOpacityCoroutine()
    {
        float opacityLength =  mLogoOpacityLength / mvFPS;
        float elapsedTime = 0.0f;
        float currentAlpha = 0.0f;
        float startTime = Time.time;
        Color wordsColor = mWords.sharedMaterial.color;
        Color arrowColor = mArrow.sharedMaterial.color;
        
        yield return new WaitForSeconds(mLogoStartFrame / mvFPS);
        startTime = Time.time;
        while(currentAlpha < kEndAlpha)
        {
            wordsColor.a = currentAlpha;
            mWords.sharedMaterial.color = wordsColor;
            
            arrowColor.a = currentAlpha;
            mArrow.sharedMaterial.color = arrowColor;
            
            yield return null;
            elapsedTime = Time.time - startTime;
            currentAlpha = elapsedTime / opacityLength;
        }

        wordsColor.a = kEndAlpha;
        mWords.sharedMaterial.color = wordsColor;

        arrowColor.a = kEndAlpha;
        mArrow.sharedMaterial.color = arrowColor;

    }
    /**
     * This coroutine aims to scale in a progressively way the text, to fit with the animation
     * start and end. It is modified every frame.
     *
     * It receives no parameters.
     */
    private IEnumerator LogoScaleCoroutine()
    {
        float animationLength =  mNumFrames / mvFPS;
        float startScale = mLogo.localScale.x;
        float currentScale = mLogo.localScale.x;

        float elapsedTime = 0.0f;
        float startTime = Time.time;
        Vector3 transformScale = mLogo.localScale;

        bool decreases = false;
        float previousScale = 0.0f;

        while(currentScale < mScaleTarget && !decreases)
        {
            transformScale.x = currentScale; 
            transformScale.y = currentScale;
            mLogo.localScale = transformScale;
            yield return null;
            
            elapsedTime = Time.time - startTime; 
            previousScale = currentScale;
            currentScale = 
                Camera2D.Interpolate(0.1f, animationLength - 2.1f, 2.2f, 
                                     startScale, mScaleTarget, elapsedTime);
            decreases = previousScale > currentScale;
        }
        transformScale.x = mScaleTarget; 
        transformScale.y = mScaleTarget;
        mLogo.localScale = transformScale;

        yield return new WaitForSeconds(mEndWait);
        mvCallback();
        
    }

    private IEnumerator ArrowCoroutine()
    {
        yield return new WaitForSeconds(mArrowStartAnimationFrame / mvFPS);
        mArrowSprite.Play();
    }
}
