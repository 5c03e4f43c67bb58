using System;
using UnityEngine;

// Token: 0x02000B51 RID: 2897
public class CharliePoster : MonoBehaviour
{
	// Token: 0x04003C66 RID: 15462
	public tk2dAnimatedSprite mCharliePosterAnimatedSprite;

	// Token: 0x04003C67 RID: 15463
	public InteractiveZone mCharlieNPC;

	// Token: 0x04003C68 RID: 15464
	public InteractiveZone mPoster;

	// Token: 0x04003C69 RID: 15465
	public string mCharlieSalePosterAnimationName = string.Empty;

	// Token: 0x04003C6A RID: 15466
	public string mCharlieEntraPosterAnimationName = string.Empty;

	// Token: 0x04003C6B RID: 15467
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003F2C RID: 16172 RVA: 0x001C264C File Offset: 0x001C0A4C
	public void RunCharlieExitsHole(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mPoster.SetStatus(false);
		this.mPoster.SetVisibility(false);
		this.mCharliePosterAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.CharlieExitsHoleAnimationEventCallback);
		this.mCharliePosterAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CharlieExitsHoleAnimationEndCallback);
		this.mCharliePosterAnimatedSprite.renderer.enabled = true;
		this.mCharliePosterAnimatedSprite.Play(this.mCharlieSalePosterAnimationName);
	}

	// Token: 0x06003F2D RID: 16173 RVA: 0x001C26DE File Offset: 0x001C0ADE
	public void CharlieExitsHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("salirPoster"))
		{
			SoundReference.Play("SalirEntrarPoster", null);
		}
	}

	// Token: 0x06003F2E RID: 16174 RVA: 0x001C26FC File Offset: 0x001C0AFC
	public void CharlieExitsHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mCharliePosterAnimatedSprite.animationCompleteDelegate = null;
		this.mCharliePosterAnimatedSprite.renderer.enabled = false;
		this.mCharlieNPC.SetVisibility(true);
		this.mCharlieNPC.SetStatus(true);
		this.mvCallback();
	}

	// Token: 0x06003F2F RID: 16175 RVA: 0x001C2740 File Offset: 0x001C0B40
	public void RunCharlieEntersHole(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		this.mCharlieNPC.SetVisibility(false);
		this.mCharlieNPC.SetStatus(false);
		this.mCharliePosterAnimatedSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.CharlieEntersHoleAnimationEventCallback);
		this.mCharliePosterAnimatedSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.CharlieEntersHoleAnimationEndCallback);
		this.mCharliePosterAnimatedSprite.renderer.enabled = true;
		this.mCharliePosterAnimatedSprite.Play(this.mCharlieEntraPosterAnimationName);
	}

	// Token: 0x06003F30 RID: 16176 RVA: 0x001C27CA File Offset: 0x001C0BCA
	public void CharlieEntersHoleAnimationEventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if (frame.eventInfo.Equals("entrarPoster"))
		{
			SoundReference.Play("SalirEntrarPoster", null);
		}
	}

	// Token: 0x06003F31 RID: 16177 RVA: 0x001C27E8 File Offset: 0x001C0BE8
	public void CharlieEntersHoleAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mCharliePosterAnimatedSprite.animationCompleteDelegate = null;
		this.mCharliePosterAnimatedSprite.renderer.enabled = false;
		this.mPoster.SetStatus(true);
		this.mPoster.SetVisibility(true);
		this.mvCallback();
	}
}
