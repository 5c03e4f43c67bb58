using System;
using UnityEngine;

// Token: 0x02000B4F RID: 2895
public class CarlConversationAnimations : MonoBehaviour
{
	// Token: 0x04003C4F RID: 15439
	public tk2dAnimatedSprite mCarlConversationsAnimatedSprite;

	// Token: 0x04003C50 RID: 15440
	public InteractiveZone mCarlNPC;

	// Token: 0x04003C51 RID: 15441
	public InteractiveZone mCarlFeetConversationAnimation;

	// Token: 0x04003C52 RID: 15442
	public Vector3 mRandalNearCarlDestination;

	// Token: 0x04003C53 RID: 15443
	public Vector3 mRandalFarCarlDestination;

	// Token: 0x04003C54 RID: 15444
	public string mCarlShowsNotebookAnimationName = string.Empty;

	// Token: 0x04003C55 RID: 15445
	public string mCarlStoresNotebookAnimationName = string.Empty;

	// Token: 0x04003C56 RID: 15446
	public string mCarlWritesOnHisNotebookAnimationName = string.Empty;

	// Token: 0x04003C57 RID: 15447
	public string mCarlGivesRandalBubbleGumAnimationName = string.Empty;

	// Token: 0x04003C58 RID: 15448
	private bool mvAnimacion1Terminada;

	// Token: 0x04003C59 RID: 15449
	private bool mvAnimacion2Terminada;

	// Token: 0x04003C5A RID: 15450
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003F17 RID: 16151 RVA: 0x001C2150 File Offset: 0x001C0550
	public void RunCarlGivesBubbleGumToRandal(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().FastPuppetSwitch(false, IEvent.EventMode.NORMAL, null);
		CharacterController2D.GetCharacter().ForceDestination(this.mRandalNearCarlDestination, false, true, new Controller2D.ReachDestinationCallback(this.CarlGivesBubbleGumToRandal));
	}

	// Token: 0x06003F18 RID: 16152 RVA: 0x001C219C File Offset: 0x001C059C
	public void CarlGivesBubbleGumToRandal(bool canceled)
	{
		this.mCarlNPC.SetStatus(false);
		this.mCarlNPC.SetVisibility(false);
		this.mCarlFeetConversationAnimation.SetStatus(true);
		this.mCarlFeetConversationAnimation.SetVisibility(true);
		this.mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CarlGivesBubbleGumToRandalAnimationEndCallback);
		this.mCarlConversationsAnimatedSprite.renderer.enabled = true;
		this.RandalPicksUpBubbleGum();
		this.mCarlConversationsAnimatedSprite.Play(this.mCarlGivesRandalBubbleGumAnimationName);
	}

	// Token: 0x06003F19 RID: 16153 RVA: 0x001C2224 File Offset: 0x001C0624
	public void CarlGivesBubbleGumToRandalAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;
		this.mCarlConversationsAnimatedSprite.renderer.enabled = false;
		this.mCarlFeetConversationAnimation.SetStatus(false);
		this.mCarlFeetConversationAnimation.SetVisibility(false);
		this.mCarlNPC.SetStatus(true);
		this.mCarlNPC.SetVisibility(true);
		this.mvAnimacion1Terminada = true;
		if (this.mvAnimacion1Terminada && this.mvAnimacion2Terminada)
		{
			this.mvCallback();
		}
	}

	// Token: 0x06003F1A RID: 16154 RVA: 0x001C22B0 File Offset: 0x001C06B0
	public void RandalPicksUpBubbleGum()
	{
		CharacterController2D.GetCharacter().PickUp(CharacterAnimationManager.EventMode.MED_FRONT_RIGHT_PICKUP, new Controller2D.PickupCallback(this.RandalPicksUpBubbleGumCallback), null);
	}

	// Token: 0x06003F1B RID: 16155 RVA: 0x001C22CD File Offset: 0x001C06CD
	public void RandalPicksUpBubbleGumCallback()
	{
		SoundReference.Play("Coger", null);
		CharacterController2D.GetCharacter().ForceDestination(this.mRandalFarCarlDestination, false, true, new Controller2D.ReachDestinationCallback(this.RandalReachesDestinationsAfterPickUpCallback));
	}

	// Token: 0x06003F1C RID: 16156 RVA: 0x001C22FF File Offset: 0x001C06FF
	public void RandalReachesDestinationsAfterPickUpCallback(bool canceled)
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(true, IEvent.EventMode.NORMAL, null);
		this.mvAnimacion2Terminada = true;
		if (this.mvAnimacion1Terminada && this.mvAnimacion2Terminada)
		{
			this.mvCallback();
		}
	}

	// Token: 0x06003F1D RID: 16157 RVA: 0x001C2334 File Offset: 0x001C0734
	public void RunCarlBringsOutHisNotebook(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mCarlNPC.SetStatus(false);
		this.mCarlNPC.SetVisibility(false);
		this.mCarlFeetConversationAnimation.SetStatus(true);
		this.mCarlFeetConversationAnimation.SetVisibility(true);
		this.mCarlConversationsAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.CarlBringsOutHisNotebookAnimationEventCallback);
		this.mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CarlBringsOutHisNotebookAnimationEndCallback);
		this.mCarlConversationsAnimatedSprite.renderer.enabled = true;
		this.mCarlConversationsAnimatedSprite.Play(this.mCarlShowsNotebookAnimationName);
	}

	// Token: 0x06003F1E RID: 16158 RVA: 0x001C23C8 File Offset: 0x001C07C8
	public void CarlBringsOutHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("sacaLibreta"))
		{
			SoundReference.Play("SacarLibretaCarl", null);
		}
	}

	// Token: 0x06003F1F RID: 16159 RVA: 0x001C23E6 File Offset: 0x001C07E6
	public void CarlBringsOutHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mCarlConversationsAnimatedSprite.animationCompleteDelegate = null;
		this.mvCallback();
	}

	// Token: 0x06003F20 RID: 16160 RVA: 0x001C23FF File Offset: 0x001C07FF
	public void RunCarlStoresHisNotebook(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mCarlConversationsAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.CarlStoresHisNotebookAnimationEventCallback);
		this.mCarlConversationsAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CarlStoresHisNotebookAnimationEndCallback);
		this.mCarlConversationsAnimatedSprite.renderer.enabled = true;
		this.mCarlConversationsAnimatedSprite.Play(this.mCarlStoresNotebookAnimationName);
	}

	// Token: 0x06003F21 RID: 16161 RVA: 0x001C2447 File Offset: 0x001C0847
	public void CarlStoresHisNotebookAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("guardaLibreta"))
		{
			SoundReference.Play("GuardarLibretaCarl", null);
		}
	}

	// Token: 0x06003F22 RID: 16162 RVA: 0x001C2468 File Offset: 0x001C0868
	public void CarlStoresHisNotebookAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mCarlConversationsAnimatedSprite.renderer.enabled = false;
		this.mCarlFeetConversationAnimation.SetStatus(false);
		this.mCarlFeetConversationAnimation.SetVisibility(false);
		this.mCarlNPC.SetStatus(true);
		this.mCarlNPC.SetVisibility(true);
		this.mvCallback();
	}

	// Token: 0x06003F23 RID: 16163 RVA: 0x001C24C4 File Offset: 0x001C08C4
	public void RunStartCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mCarlConversationsAnimatedSprite.renderer.enabled = true;
		this.mCarlConversationsAnimatedSprite.Play(this.mCarlWritesOnHisNotebookAnimationName);
		SoundReference.Play("EscribirCarl", null);
		this.mvCallback();
	}

	// Token: 0x06003F24 RID: 16164 RVA: 0x001C2516 File Offset: 0x001C0916
	public void RunStopCarlWritingOnHisNotebook(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mCarlConversationsAnimatedSprite.Stop();
		SoundReference.Stop("EscribirCarl");
		this.mvCallback();
	}
}
