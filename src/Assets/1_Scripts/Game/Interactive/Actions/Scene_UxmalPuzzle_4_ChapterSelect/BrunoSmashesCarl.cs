using System;
using UnityEngine;

// Token: 0x02000B4D RID: 2893
public class BrunoSmashedCarl : MonoBehaviour
{
	// Token: 0x04003C40 RID: 15424
	public tk2dAnimatedSprite mBrunoSmashesCarl;

	// Token: 0x04003C41 RID: 15425
	public InteractiveZone mLiteraSuperior;

	// Token: 0x04003C42 RID: 15426
	public InteractiveZone mBruno;

	// Token: 0x04003C43 RID: 15427
	public InteractiveZone mCarl;

	// Token: 0x04003C44 RID: 15428
	public InteractiveZone mTrappedCarlFeet;

	// Token: 0x04003C45 RID: 15429
	public InteractiveZone mPillow1;

	// Token: 0x04003C46 RID: 15430
	public InteractiveZone mPillow2;

	// Token: 0x04003C47 RID: 15431
	public InteractiveZone mLitera;

	// Token: 0x04003C48 RID: 15432
	public InteractiveZone mLiteraMachacada;

	// Token: 0x04003C49 RID: 15433
	public string mBrunoSmashesCarlAnimationName = string.Empty;

	// Token: 0x04003C4A RID: 15434
	public string mBrunoSmashesCarlBackAnimationName = string.Empty;

	// Token: 0x04003C4B RID: 15435
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003F0E RID: 16142 RVA: 0x001C1EE8 File Offset: 0x001C02E8
	public void RunBrunoSmashesCarl(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mBruno.SetStatus(false);
		this.mBruno.SetVisibility(false);
		this.mCarl.SetStatus(false);
		this.mCarl.SetVisibility(false);
		this.mLiteraSuperior.SetStatus(false);
		this.mLiteraSuperior.SetVisibility(false);
		this.mBrunoSmashesCarl.renderer.enabled = true;
		this.mPillow1.SetStatus(false);
		this.mPillow1.SetVisibility(false);
		this.mBrunoSmashesCarl.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.BrunoSmashesCarlAnimationEventCallback);
		this.mBrunoSmashesCarl.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.BrunoSmashesCarlAnimationEndCallback);
		this.mBrunoSmashesCarl.Play(this.mBrunoSmashesCarlAnimationName);
	}

	// Token: 0x06003F0F RID: 16143 RVA: 0x001C1FAB File Offset: 0x001C03AB
	public void BrunoSmashesCarlAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("brunoFuerza"))
		{
			SoundReference.Play("BrunoFuerza", null);
		}
		else if (frame.eventInfo.Equals("literaAplastada"))
		{
			SoundReference.Play("AplastarLitera", null);
			SoundReference.Play("CarlAplastado", null);
			this.mLitera.SetStatus(false);
			this.mLitera.SetVisibility(false);
			this.mLiteraMachacada.SetStatus(true);
			this.mLiteraMachacada.SetVisibility(true);
		}
	}

	// Token: 0x06003F10 RID: 16144 RVA: 0x001C2000 File Offset: 0x001C0400
	public void BrunoSmashesCarlAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mBrunoSmashesCarl.animationCompleteDelegate = null;
		this.mBrunoSmashesCarl.renderer.enabled = false;
		this.mBruno.SetStatus(true);
		this.mBruno.SetVisibility(true);
		this.mTrappedCarlFeet.SetStatus(true);
		this.mTrappedCarlFeet.SetVisibility(true);
		this.mPillow2.SetStatus(true);
		this.mPillow2.SetVisibility(true);
		SoundReference.Play("CarlAuxilio", null);
		this.mvCallback();
	}

	// Token: 0x06003F11 RID: 16145 RVA: 0x001C208C File Offset: 0x001C048C
	public void RunCheckCarlNotSaved(MessageInfo.MessageParameters parameters)
	{
		if (!GameData.IsSetVariable("CarlLiberado_6") && GameData.IsSetVariable("BrunoMachacaCarl_6"))
		{
			SoundReference.Play("CarlAuxilio", null);
		}
		parameters.mCallback();
	}
}
