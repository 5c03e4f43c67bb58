using System;
using UnityEngine;

// Token: 0x02000B61 RID: 2913
public class EnterPrison : MonoBehaviour
{
	// Token: 0x04003C88 RID: 15496
	public tk2dAnimatedSprite mRandalSaltaLitera;

	// Token: 0x04003C89 RID: 15497
	public int mMeasureTapeInventoryObjectID;

	// Token: 0x04003C8A RID: 15498
	public string mRandalSaltaLiteraAnimationName = string.Empty;

	// Token: 0x04003C8B RID: 15499
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003F64 RID: 16228 RVA: 0x001C2D38 File Offset: 0x001C1138
	public void RunEnterPrison(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		this.mRandalSaltaLitera.renderer.enabled = true;
		Inventory instance = Inventory.GetInstance();
		Inventory.GetInstance().SetNotificationStatus(false);
		instance.CarryObject(this.mMeasureTapeInventoryObjectID, null);
		Inventory.GetInstance().SetNotificationStatus(true);
		this.mvCallback();
	}

	// Token: 0x06003F65 RID: 16229 RVA: 0x001C2DBC File Offset: 0x001C11BC
	public void PrepareRandalBed(MessageInfo.MessageParameters parameters)
	{
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		this.mRandalSaltaLitera.renderer.enabled = true;
		parameters.mCallback();
	}

	// Token: 0x06003F66 RID: 16230 RVA: 0x001C2DF2 File Offset: 0x001C11F2
	public void RunRandalWakeUp(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mRandalSaltaLitera.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.RandalSaltaLiteraAnimationEventCallback);
		this.mRandalSaltaLitera.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RandalSaltaLiteraAnimationEndCallback);
		this.mRandalSaltaLitera.Play(this.mRandalSaltaLiteraAnimationName);
	}

	// Token: 0x06003F67 RID: 16231 RVA: 0x001C2E31 File Offset: 0x001C1231
	public void RandalSaltaLiteraAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("saltoLitera"))
		{
			SoundReference.Play("RandalSaltaLitera", null);
		}
		else if (frame.eventInfo.Equals("tocaSuelo"))
		{
			SoundReference.Play("RandalCaeSueloLitera", null);
		}
	}

	// Token: 0x06003F68 RID: 16232 RVA: 0x001C2E70 File Offset: 0x001C1270
	public void RandalSaltaLiteraAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mRandalSaltaLitera.renderer.enabled = false;
		this.mRandalSaltaLitera.animationCompleteDelegate = null;
		CharacterController2D.GetCharacter().SetStatus(true);
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		this.mvCallback();
	}
}
