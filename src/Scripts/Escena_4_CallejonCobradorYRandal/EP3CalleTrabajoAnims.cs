/*
 * Swaps the worker's interactive zones around a head-turn animation. ShowZone(1) shows the
 * head-turn zone while the animation plays. ChangeToNPC plays it forward and ends on the NPC zone
 * (2). ChangeToAnim plays the "Inv" reverse and ends on the painting zone (0). Each completion
 * calls the stored callback once and clears it.
 */
using UnityEngine;

public class EP3CalleTrabajoAnims : MonoBehaviour
{
	public tk2dAnimatedSprite mWorkerRotateSprite;
	public string mWorkerPainting = "Bob - Obrero_3";
	public string mWorkerHeadRotate = "ObreroGiroCalle3";
	public string mWorkerNPC = "Bob - Obrero_NPC3";
	public string mAnimation = "ObreroNPCGirarCabeza";
	private MultiplexedAnimation.Callback mvCallback;

	public void ChangeToNPC(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		ShowZone(1);
		mWorkerRotateSprite.Play(mAnimation);
		mWorkerRotateSprite.animationCompleteDelegate = CompleteAnimationNPC;
	}

	public void CompleteAnimationNPC(tk2dAnimatedSprite sprite, int id)
	{
		ShowZone(2);
		mvCallback();
		mvCallback = null;
	}

	public void ChangeToAnim(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		ShowZone(1);
		mWorkerRotateSprite.Play(mAnimation+"Inv");
		mWorkerRotateSprite.animationCompleteDelegate = CompleteAnimationAn;
	}
	
	public void CompleteAnimationAn(tk2dAnimatedSprite sprite, int id)
	{
		ShowZone(0);
		mvCallback();
		mvCallback = null;
	}

	/// <summary>
	/// Shows only the zone matching id; the head-turn zone has only its visibility switched, and
	/// its status is left unchanged.
	/// </summary>
	public void ShowZone(int id)
	{
		IZonesManager.SetZoneVisibility (mWorkerPainting, id == 0);
		IZonesManager.SetZoneStatus (mWorkerPainting, id == 0);
		IZonesManager.SetZoneVisibility (mWorkerHeadRotate, id == 1);
		IZonesManager.SetZoneVisibility (mWorkerNPC, id == 2);
		IZonesManager.SetZoneStatus (mWorkerNPC, id == 2);
	}

}
