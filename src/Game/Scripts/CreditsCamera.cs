using UnityEngine;
using System.Collections;

public class CreditsCamera : MonoBehaviour 
{
	public Camera mMainCamera; // Reference to the main camera 
	public Camera mHudCamera; // Reference to the hud camera
    public Camera mCreditsCamera; // Reference to the credits camera
    public Renderer mTheEnd; // Reference to The End sprite
    public float mFadeSpeed = 1.0f; // Fade speed for The end sprite
    public float mSpeed = 30f; // Speed of the movement of text
    public float mTargetY = 100f; // Target y of the text
    public Transform mTextTransform; // Reference to the text transform
    public float mTheEndDuration; // Wait time after fade in the end sprite
    public float mRidersDelay = 2.0f; // Wait time before riders appear

    public tk2dAnimatedSprite mAnimatedRiders; // Reference to the animated sprite of the riders

    public NPC mPeste; // Reference to the peste npc
    public NPC mMuerte; // Reference to the muerte npc
    public NPC mGuerra; // Reference to the guerra npc
    public NPC mHambre; // Reference to the hambre npc

    public float mTimeBetweenTheEndAndCredits = 1.0f; // Wait time between The End appears its fade out and the title rolling starts
    public Material mFadeMaterial; // Reference to the sprite material
    public float mAfterRidersAppearedWaitTime = 0.1f; // Wait time after the fade in of the riders
    public AudioClip mAudioTrack1; // Reference to the intro sound track 
    public AudioClip mAudioTrack2; // Reference to the loop sound track
    public AudioClip mMenuSoundTrack; // Referecne to the menu sound track

    private MultiplexedAnimation.Callback mvCallback; // Reference to a call back

    public void Show(MessageInfo.MessageParameters parameters)
	{
		mvCallback=parameters.mCallback;

		mMainCamera.enabled = false;
        mCreditsCamera.enabled = true;
		mCreditsCamera.orthographicSize = mMainCamera.orthographicSize;

        SoundSystem.GetInstance().MusicEvent(mAudioTrack1, 0.0f, 1.0f, false, false, false);
        StartCoroutine("WaitForMusic");
		StartCoroutine("DoIt");
	}

    IEnumerator WaitForMusic()
    {
        yield return new WaitForSeconds(mAudioTrack1.length + 0.7f);
        SoundSystem.GetInstance().MusicEvent(mAudioTrack2, 0.0f, 1.0f, false, false, false);
    }

    IEnumerator DoIt()
	{
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(80610513);
        mTheEnd.GetComponent<tk2dTextMesh>().text = ph.mText;
        mTheEnd.GetComponent<tk2dTextMesh>().Commit();

        mTheEnd.material = mFadeMaterial;

        Color tmpColor = mTheEnd.material.color;
        tmpColor.a = 0.0f;

        float startAlpha = 0.0f;
        float startTime = Time.time;

        mTheEnd.material.color = tmpColor;
        mTheEnd.renderer.enabled = true;
        while (tmpColor.a < 1.0f)
        {
            tmpColor.a = (startAlpha + mFadeSpeed * (Time.time - startTime));
            mTheEnd.material.color = tmpColor;

            yield return null;
        }

        tmpColor.a = 1.0f;
        mTheEnd.material.color = tmpColor;

        yield return new WaitForSeconds(mTheEndDuration);

        startTime = Time.time;
        while (tmpColor.a > 0.0f)
        {
            yield return null;

            tmpColor.a = 1.0f - mFadeSpeed * (Time.time - startTime);
            mTheEnd.material.color = tmpColor;
        }
        tmpColor.a = 0.0f;
        mTheEnd.material.color = tmpColor;

        yield return new WaitForSeconds(mTimeBetweenTheEndAndCredits);

        ObjectMovement om = new ObjectMovement(mTextTransform, new Vector3(mTextTransform.position.x, mTargetY, mTextTransform.position.z), mSpeed, 0.0f, false);
        StartCoroutine("RidersDelayed");
        while (om.Update())
        {

            yield return null;
            if (InputManager.IsEscapePressed())
            {
                break;
            }
        }
        JumpToMenu();
	}

    public void JumpToMenu()
    {
        if (GameData.GetInstance() != null)
        {
            DestroyImmediate(GameData.GetInstance().gameObject);
        }

        SoundSystem.GetInstance().Unlock();
        SoundSystem.GetInstance().MusicEvent(mMenuSoundTrack, 0.4f, 0.0f, false, true, false);

        StartCoroutine("DelayedLevelChange");
    }

    IEnumerator DelayedLevelChange()
    {
        yield return new WaitForSeconds(0.2f);
        Application.LoadLevel("MenuTest");
    }

    IEnumerator RidersDelayed()
    {
        yield return new WaitForSeconds(mRidersDelay);
        mAnimatedRiders.renderer.enabled = true;
        mAnimatedRiders.Play("JinetesEntrada");
        mAnimatedRiders.animationCompleteDelegate = RidersEntered;
        SoundReference.Play("JinetesAparecenSalen", null);
    }

    public void RidersEntered(tk2dAnimatedSprite sprite, int id)
    {
        mAnimatedRiders.animationCompleteDelegate = null;
        StartCoroutine("RidersEvent");
    }

    IEnumerator RidersEvent()
    {
        mAnimatedRiders.renderer.enabled = false;

        SetRidersVisibility(true);
        yield return new WaitForSeconds(mAfterRidersAppearedWaitTime);

        Persistence.GetEvent(7011255).ExecuteActions(IEvent.EventMode.NORMAL, FinishedRidersTalk, null);
        ActionManager.SetSkipLockStatus(0, true);
    }

    public void FinishedRidersTalk(bool cancelled)
    {
        SetRidersVisibility(false);

        SoundReference.Play("JinetesAparecenSalen", null);
        mAnimatedRiders.renderer.enabled = true;
        mAnimatedRiders.Play("JinetesSalida");
        mAnimatedRiders.animationCompleteDelegate = RidersOut;
    }

    public void RidersOut(tk2dAnimatedSprite sprite, int id)
    {
        mAnimatedRiders.renderer.enabled = false;
    }

    private void SetRidersVisibility(bool visible)
    {
        mPeste.SetStatus(visible);
        mPeste.SetVisibility(visible);

        mMuerte.SetStatus(visible);
        mMuerte.SetVisibility(visible);

        mHambre.SetStatus(visible);
        mHambre.SetVisibility(visible);

        mGuerra.SetStatus(visible);
        mGuerra.SetVisibility(visible);
    }
}
