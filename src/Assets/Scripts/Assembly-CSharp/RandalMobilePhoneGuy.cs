using System.Collections;
using UnityEngine;

public class RandalMobilePhoneGuy : MonoBehaviour
{
	//-----------------------------------------------------
	// PUBLIC MEMBERS
	//-----------------------------------------------------
	public GameObject mOriginalRandal = null;
	public NPC mOwnNPC = null;
	public BodyExpression mOwnBodyExpression = null;
	public BodyExpression mOtherCharacterBE;
	public AudioClip audioClip = null;
	public WonderMaticTalk mWonderMaticTalk = null;
	public InteractiveZone mPortalAux = null;
	//-----------------------------------------------------
	// PRIVATE MEMBERS
	//-----------------------------------------------------
	private MultiplexedAnimation.Callback mvCallCallback = null;

	//-----------------------------------------------------
	// STARTUP
	//-----------------------------------------------------
	private void Awake()
	{
		this.mOwnNPC.SetVisibility(false);
	}

	//-----------------------------------------------------
	// ANIMATIONS
	//-----------------------------------------------------
	public void StartMobilePhoneCinematic(MessageInfo.MessageParameters parameters)
	{
		this.mvCallCallback = parameters.mCallback;

		this.mOtherCharacterBE.LockAutoPose(true);
		this.mOwnBodyExpression.LockAutoPose(true);

		this.StartCoroutine("OfrecerMovil");
	}

	private IEnumerator OfrecerMovil()
	{
		CharacterController2D.sInstance.FastPuppetSwitch(false, IEvent.EventMode.TALK, null);

		// Polls once per frame until the puppet switch has left talk mode.
		while (CharacterController2D.sInstance.IsInTalkMode())
		{
			yield return null;
		}

		CharacterController2D.sInstance.SetStatus(false);
		CharacterController2D.sInstance.SetRendererStatus(false);
		// Pushes the player 1000 units along z; FreeRandal subtracts the same amount, so the two
		// steps must stay paired.
		CharacterController2D.sInstance.transform.position += new Vector3(0.0f, 0.0f, 1000.0f);
		this.mOwnNPC.SetVisibility(true);

		this.mOtherCharacterBE.PlayCustomPose("Ofrecer", MobilePhoneOffered);
	}

	public void MobilePhoneOffered()
	{
		this.StartCoroutine("GetMobilePhone");
	}

	private IEnumerator GetMobilePhone()
	{
		yield return new WaitForSeconds(0.3f);
		// The super lock taken here is released in CogerCallback, once the first pose has
		// finished.
		InputManager.SuperLock("Animation");

		this.mOwnBodyExpression.PlayCustomPose("CogerMovil", CogerCallback);
	}

	public void CogerCallback()
	{
		this.mOwnBodyExpression.PlayCustomPose("CogerMovil1", null);
		this.mOtherCharacterBE.PlayCustomPose("Dar", Coger1Callback);
		InputManager.FreeSuperLock("Animation");
		this.mOwnBodyExpression.Speak(this.audioClip, FacialExpression.Expressions.NEUTRO);
	}

	public void Coger1Callback()
	{
		this.mvCallCallback();
	}

	public void LlamadaTerminada(MessageInfo.MessageParameters parameters)
	{
		this.mvCallCallback = parameters.mCallback;
		InputManager.SuperLock("Animation");
		this.StartCoroutine("PhoneCallEnd");
	}

	private IEnumerator PhoneCallEnd()
	{
		// Yields one frame before starting the return poses.
		yield return null;
		this.mOwnBodyExpression.PlayCustomPose("DarMovil", null);
		this.mOtherCharacterBE.PlayCustomPose("Recoger", RecogerCallback);
	}

	public void RecogerCallback()
	{
		this.mOwnBodyExpression.PlayCustomPose("DarMovil1", null);
		this.mOtherCharacterBE.PlayCustomPose("Recoger1", null);
		this.mOwnBodyExpression.LockAutoPose(false);
		InputManager.FreeSuperLock("Animation");
		this.mvCallCallback();
	}

	public void RestoreRandal(MessageInfo.MessageParameters parameters)
	{
		this.mvCallCallback = parameters.mCallback;
		int param = 0;

		// When present, the first parameter must parse as an integer; 1 triggers the extra setup
		// in FreeRandal, and any other value, or no parameter, skips it.
		if (parameters.mParameters.Length > 0)
		{
			param = int.Parse(parameters.mParameters[0]);
		}

		CharacterController2D.sInstance.SetStatus(true);
		CharacterController2D.sInstance.SetRendererStatus(true);
		this.StartCoroutine("FreeRandal", param);
		this.mOwnNPC.SetVisibility(false);
	}

	public string mWMaticLoopVariable = "wmatic_loop";

	private IEnumerator FreeRandal(int param)
	{
		if (!CharacterController2D.sInstance.IsInTalkMode())
		{
			CharacterController2D.sInstance.FastPuppetSwitch(true, IEvent.EventMode.TALK, null);
			
			while (!CharacterController2D.sInstance.IsInTalkMode())
			{
				yield return null;
			}
		}
		
		// Undoes the 1000-unit z offset added in OfrecerMovil.
		CharacterController2D.sInstance.transform.position -= new Vector3(0.0f, 0.0f, 1000.0f);

		if (param == 1)
		{
			this.mWonderMaticTalk.StartTalk(3.0f);
			GameData.SetVariable(this.mWMaticLoopVariable);
			NavMeshStructure.SetPolygonStatus(6, false);
			NavMeshStructure.SetPolygonStatus(14, false);
		}

		this.mvCallCallback();
	}

	public void WondermaticOreja(MessageInfo.MessageParameters parameters)
	{
		this.mvCallCallback = parameters.mCallback;
		this.mOtherCharacterBE.LockAutoPose(true); 
		this.mOtherCharacterBE.PlayCustomPose("Oreja", OrejaCallback);
	}

	public void OrejaCallback()
	{
		this.mvCallCallback();
	}
	
	public void WondermaticBase(MessageInfo.MessageParameters parameters)
	{
		this.mvCallCallback = parameters.mCallback;
		this.mOtherCharacterBE.PlayCustomPose("Base", BaseCallback); 
		// Auto-pose is unlocked only after the Base pose has been requested.
		this.mOtherCharacterBE.LockAutoPose(false);
	}
	
	public void BaseCallback()
	{
		this.mvCallCallback();
	}

	public void RunActivarAtajoMetro(MessageInfo.MessageParameters parameters)
	{
		this.mPortalAux.SetStatus(true);
		this.mPortalAux.SetVisibility(true);
		// Completes at once, with no pose to wait for.
		parameters.mCallback();
	}
}
