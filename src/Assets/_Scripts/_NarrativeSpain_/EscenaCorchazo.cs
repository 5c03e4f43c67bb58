using System.Collections;
using UnityEngine;

public class EscenaCorchazo : MonoBehaviour
{
    /// <summary>
    /// Flag that starts locked and is released by Free, so a coroutine can wait on a callback; the
    /// id is only printed by PrintDebug.
    /// </summary>
    public class Lock
    {
        bool mvLock = true;
        int mvID = -1;
        public Lock(int id)
        {
            mvID = id;
        }
        public void Free()
        {
            mvLock = false;
        }
        public bool IsLocked()
        {
            return mvLock;
        }
        public void PrintDebug()
        {
            Debug.Log(mvID);
        }
    }

    /// <summary>
    /// Camera depth for every forced position, because the z of each setup vector holds a zoom
    /// instead.
    /// </summary>
    public const float kCamZ = -10.0f;

    /// <summary>
    /// Each setup vector packs a camera position in x and y and a zoom in z, which CalculateZoom
    /// converts.
    /// </summary>
    public Vector3 mCameraSetup1 = Vector3.zero;
    public float mOpenZoom1 = 168.0f;
    public float mOpenZoom2 = 313.0f;
    public Vector3 mCameraSetup2 = Vector3.zero;
    public Vector3 mCameraSetup3 = Vector3.zero;
    public Vector3 mCameraSetup4 = Vector3.zero;
    public Vector3 mCameraSetup5 = Vector3.zero;
    public Vector3 mCameraSetup6 = Vector3.zero;
    public Vector3 mCameraSetup7 = Vector3.zero;
    public Vector3 mCameraSetup8 = Vector3.zero;
    public Vector3 mCameraSetup9 = Vector3.zero;
    public Vector3 mCameraSetup10 = Vector3.zero;

    public tk2dAnimatedSprite mMattC1, mMattC2, mMattC3, mMattC4, mMattC5, mMattC6, mGun;
    public tk2dAnimatedSprite mRandalC1, mRandalC2;
    public tk2dAnimatedSprite mKramerC1, mKramerC2;
    public NPC mMattP1, mMattP2, mRandalP1, mRandalP2, mRandalP3, mKramerP1;
    public Transform mRandalOjos, mMattSuelo;

    public Camera mCloseUpCamera;
    public tk2dAnimatedSprite mRandalCloseup;
    public float mCameraRotation2;

    /// <summary>
    /// Object given back to the player after RandalCarcel empties the inventory.
    /// </summary>
    public int mMeasureTapeInventoryObjectID = 455;

    public SplineController mSplines;

    public Transform mOpenDoor, mClosedDoor;

    /// <summary>
    /// Kept for the whole scene and called by FinishedEvent0, while mvCallback holds only the
    /// current step's callback.
    /// </summary>
    private MultiplexedAnimation.Callback mvGlobalCallback;
    private MultiplexedAnimation.Callback mvCallback;

    /// <summary>
    /// The open door stays hidden until EndThirdVideo swaps it with the closed one.
    /// </summary>
    void Awake()
    {
        mOpenDoor.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the phrase and yields each frame until the dialog's end callback frees the lock, so a
    /// caller can wait for the line to finish.
    /// </summary>
    private IEnumerator TalkSkipEnabled(int phrase)
    {
        AudioSource audioSource = null;
        Lock l = new Lock(phrase);
        DialogAction.ShowPhrase(phrase, true, true, ref audioSource, l.Free, true, true, true);
        while (l.IsLocked())
        {
            yield return null;
        }
    }
    public void StartCorchazo(MessageInfo.MessageParameters parameters)
    {
        // Zooms must be converted before the SetZoom below reads mCameraSetup1.z.
        CalculateZoom();
        mvGlobalCallback = parameters.mCallback;
        CharacterController2D.GetCharacter().SetStatus(false);
        CharacterController2D.GetCharacter().SetRendererStatus(false);
        Camera2D.sInstance.SwitchToCinematic();
        Camera2D.sInstance.ForcePosition(new Vector3(mCameraSetup1.x, mCameraSetup1.y, kCamZ), 0.0f, 10000.0f);
        Camera2D.sInstance.SetZoom(mCameraSetup1.z);
		VideoPlayer.PlayVideo("AZOTEA 1", VideoC1, 0.0f, true);
    }
    public void VideoC1()
    {
        StartCoroutine("Coroutine1");
    }

    /// <summary>
    /// Scales each zoom value in place by the ortho ratio; for a ratio of 0.5, mOpenZoom1 goes from
    /// 168 to 84. Afterwards the fields hold converted values.
    /// </summary>
    protected void CalculateZoom()
    {
        float ratio = Camera2D.GetOrthoConvertRatio();
        mCameraSetup1.z *= ratio;
        mOpenZoom1 *= ratio;
        mOpenZoom2 *= ratio;
        mCameraSetup2.z *= ratio;
        mCameraSetup3.z *= ratio;
        mCameraSetup4.z *= ratio;
        mCameraSetup5.z *= ratio;
        mCameraSetup6.z *= ratio;
        mCameraSetup7.z *= ratio;
        mCameraSetup8.z *= ratio;
        mCameraSetup9.z *= ratio;
        mCameraSetup10.z *= ratio;
    }

    private IEnumerator Coroutine1()
    {
        Camera2D.sInstance.SetZoom(mOpenZoom1);
        mMattP1.SetVisibility(true);
        mMattP1.SetStatus(true);
        mMattP1.FixedTarget(mRandalOjos, true);
        mRandalP1.FixedTarget(mMattP1.GetEyeTransform(), true);
        mRandalC1.GetComponent<Renderer>().enabled = true;
        mRandalC1.Play("TerrazaEsc02RandalInicio");
        mRandalC1.animationCompleteDelegate = RandalStartComplete;
        Camera2D.sInstance.ForcePosition(new Vector3(mCameraSetup2.x, mCameraSetup2.y, kCamZ), 0.0f, 10000.0f);
        Camera2D.sInstance.SetZoom(mCameraSetup2.z);
        Camera2D.sInstance.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, mCameraRotation2);
        // One frame passes after the hard cut to setup 2 before ForceZoom eases out to mOpenZoom2.
        yield return null;
        Camera2D.sInstance.ForceZoom(mOpenZoom2, 1.0f, 1.0f);
    }
    



    /// <summary>
    /// Replaces the intro animation with the live Randal NPC, then runs event 80166301, whose end
    /// calls FinishedEvent0.
    /// </summary>
    public void RandalStartComplete(tk2dAnimatedSprite sprite, int id)
    {
        mRandalC1.GetComponent<Renderer>().enabled = false;
        mRandalP1.SetStatus(true);
        mRandalP1.SetVisibility(true);
        Persistence.GetEvent(80166301).ExecuteActions(IEvent.EventMode.NORMAL, FinishedEvent0);
    }





    /// <summary>
    /// Hides Matt's first NPC pose while the switch clip plays on mMattC2. ApuntaRandalEnd0 then
    /// shows the second pose, locked on Randal's eyes, and fires the callback.
    /// </summary>
    public void ApuntaARandal0(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mMattC2.GetComponent<Renderer>().enabled = true;
        mMattP1.SetVisibility(false);
        mMattP1.SetStatus(false);
        mMattC2.animationEventDelegate = ApuntaEvents;
        mMattC2.animationCompleteDelegate = ApuntaRandalEnd0;
        mMattC2.Play("TerrazaEsc02MattCambioSienRandal");
    }

    public void ApuntaRandalEnd0(tk2dAnimatedSprite sprite, int id)
    {
        mMattC2.GetComponent<Renderer>().enabled = false;
        mMattP2.SetVisibility(true);
        mMattP2.SetStatus(true);
        mMattP2.FixedTarget(mRandalOjos, true);
        mvCallback();
    }

    public void ApuntaEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
    {
        if (frame.eventInfo == "apuntar")
        {
            SoundReference.Play("ApuntarPistola");
        }
    }






    /// <summary>
    /// Reverse of ApuntaARandal0: the same sprite plays the opposite clip, and ApuntarASienEnd0
    /// restores the first pose.
    /// </summary>
    public void ApuntarASien0(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mMattC2.GetComponent<Renderer>().enabled = true;
        mMattP2.SetVisibility(false);
        mMattP2.SetStatus(false);
        mMattC2.animationCompleteDelegate = ApuntarASienEnd0;
        mMattC2.animationEventDelegate = ApuntaEvents;
        mMattC2.Play("TerrazaEsc02MattCambioRandalSien");
    }

    public void ApuntarASienEnd0(tk2dAnimatedSprite sprite, int id)
    {
        mMattC2.GetComponent<Renderer>().enabled = false;
        mMattP1.SetVisibility(true);
        mMattP1.SetStatus(true);
        mvCallback();
    }


    /// <summary>
    /// Releases the scene's starting message flow first, then runs event 80166401 with no
    /// completion callback.
    /// </summary>
    public void FinishedEvent0(bool cancelled)
    {
        mvGlobalCallback();
        Persistence.GetEvent(80166401).ExecuteActions(IEvent.EventMode.NORMAL);
    }


    /// <summary>
    /// While the video plays, the NPCs are hidden and a still Matt sprite is shown. FinishAzotea2
    /// calls the stored callback when the video ends.
    /// </summary>
    public void MattBajaArma(MessageInfo.MessageParameters parameters)
    {
        VideoPlayer.PlayVideo("AZOTEA 2", FinishAzotea2, 0.0f, true);
        mvCallback = parameters.mCallback;
        mRandalP1.SetVisibility(false);
        mMattP1.SetVisibility(false);
        mMattP2.SetVisibility(false);
        mMattC6.GetComponent<Renderer>().enabled = true;
        mMattC6.SetSprite("matt0035");
    }

    /// <summary>
    /// Only passes control on; no animation belongs to this step.
    /// </summary>
    public void TiraRevolver(MessageInfo.MessageParameters parameters)
    {
        parameters.mCallback();
    }

    public void FinishAzotea2()
    {
        Camera2D.sInstance.ForcePosition(new Vector3(mCameraSetup6.x, mCameraSetup6.y, kCamZ), 0.0f, 10000.0f);
        Camera2D.sInstance.SetZoom(mCameraSetup6.z);
        mRandalC2.GetComponent<Renderer>().enabled = false;
        mRandalP2.SetStatus(true);
        mRandalP2.SetVisibility(true);
        mRandalP2.FixedTarget(mMattSuelo, true);
        mvCallback();
    }

    public void RandalCorre(MessageInfo.MessageParameters parameters)
    {
        mvCallback = parameters.mCallback;
        mRandalC2.GetComponent<Renderer>().enabled = true;
        mRandalC2.Play("TerrazaEsc07RandalCorre");
        mRandalC2.animationCompleteDelegate = EndRandalCorre;
        mRandalP2.SetStatus(false);
        mRandalP2.SetVisibility(false);
    }

    public void EndRandalCorre(tk2dAnimatedSprite sprite, int id)
    {
        // Clearing the delegate stops a later finish of this sprite's clip from firing the
        // callback again.
        mRandalC2.animationCompleteDelegate = null;
        mvCallback();
    }

    /// <summary>
    /// When the video ends, EndThirdVideo opens the door and sets the cinematic camera to setup 8.
    /// It also shows Randal and Kramer fixed on each other's eyes and calls the stored callback.
    /// </summary>
    public void KramerAparece(MessageInfo.MessageParameters parameters)
    {
        VideoPlayer.PlayVideo("AZOTEA 2B", EndThirdVideo, 0.0f, true);
        mvCallback = parameters.mCallback;
    }

    public void EndThirdVideo()
    {
        mOpenDoor.gameObject.SetActive(true);
        mClosedDoor.gameObject.SetActive(false);
        CinematicCamera.sInstance.SetPosition(new Vector3(mCameraSetup8.x, mCameraSetup8.y, kCamZ));
        CinematicCamera.sInstance.Zoom(mCameraSetup8.z, 0.0f, null);
        mKramerC2.GetComponent<Renderer>().enabled = false;
        mKramerC1.GetComponent<Renderer>().enabled = false;
        mRandalC2.GetComponent<Renderer>().enabled = false;
        mMattC6.GetComponent<Renderer>().enabled = true;
        mRandalP3.FixedTarget(mKramerP1.GetEyeTransform(), true);
        mKramerP1.FixedTarget(mRandalP3.GetEyeTransform(), true);
        mRandalP3.SetStatus(true);
        mRandalP3.SetVisibility(true);
        mKramerP1.SetStatus(true);
        mKramerP1.SetVisibility(true);
        mvCallback();
    }

    public void RandalCarcel(MessageInfo.MessageParameters parameters)
    {
        // The callback is null-checked here and runs before the reset, so the message chain is
        // released before ActionManager is cleared.
        if (parameters.mCallback != null)
        {
            parameters.mCallback();
        }

        ActionManager.Reset();

        // Sets the Monday counter to 6 and empties the inventory, then gives back the measure tape
        // object. Input locks are cleared before "transicion5a6" loads.
        GameData.SetMondayNumber(6);

        //Empty the inventory
        Inventory.EmptyInventory();
        Inventory.sInstance.CarryObject(mMeasureTapeInventoryObjectID, null);

        InputManager.CleanInputLocks();

        GameData.ChangeLevel("transicion5a6", false);
    }


}
