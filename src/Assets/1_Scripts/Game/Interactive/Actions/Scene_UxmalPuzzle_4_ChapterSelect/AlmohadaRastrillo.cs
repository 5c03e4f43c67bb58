using System;
using UnityEngine;

// Token: 0x02000B46 RID: 2886
public class AlmohadaRastrillo : MonoBehaviour
{
	// Token: 0x04003BFB RID: 15355
	public tk2dAnimatedSprite mRandalRastrilloAlmohada;

	// Token: 0x04003BFC RID: 15356
	public tk2dAnimatedSprite mRastrilloAlmohada;

	// Token: 0x04003BFD RID: 15357
	public InteractiveZone mAlmohada;

	// Token: 0x04003BFE RID: 15358
	public InteractiveZone mAlmohadaSinFunda;

	// Token: 0x04003BFF RID: 15359
	private MultiplexedAnimation.Callback mvCallback;

	// Token: 0x06003EEF RID: 16111 RVA: 0x001C1A58 File Offset: 0x001BFE58
	public void RunRandalCogeAlmohadaRastrillo(MessageInfo.MessageParameters parameters)
	{
		this.mvCallback = parameters.mCallback;
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		this.mRandalRastrilloAlmohada.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RandalCogeAlmohadaRastrilloAnimationEndCallback);
		this.mRandalRastrilloAlmohada.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.RandalCogeAlmohadaRastrilloAnimationEventsCallback);
		this.mRandalRastrilloAlmohada.renderer.enabled = true;
		this.mRandalRastrilloAlmohada.Play();
	}

	// Token: 0x06003EF0 RID: 16112 RVA: 0x001C1AB0 File Offset: 0x001BFEB0
	public void RandalCogeAlmohadaRastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("rastrillo"))
		{
			this.RastrilloAnimation();
		}
		else if (frame.eventInfo.Equals("Coger"))
		{
			SoundReference.Play("Coger", null);
		}
	}

	// Token: 0x06003EF1 RID: 16113 RVA: 0x001C1B00 File Offset: 0x001BFF00
	public void RandalCogeAlmohadaRastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mRandalRastrilloAlmohada.animationCompleteDelegate = null;
		this.mRandalRastrilloAlmohada.animationEventDelegate = null;
		this.mRandalRastrilloAlmohada.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetRendererStatus(true);
		this.mvCallback();
	}

	// Token: 0x06003EF2 RID: 16114 RVA: 0x001C1B34 File Offset: 0x001BFF34
	public void RastrilloAnimation()
	{
		this.mRastrilloAlmohada.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(this.RastrilloAnimationEndCallback);
		this.mRastrilloAlmohada.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(this.RastrilloAnimationEventsCallback);
		this.mRastrilloAlmohada.renderer.enabled = true;
		this.mRastrilloAlmohada.Play();
	}

	// Token: 0x06003EF3 RID: 16115 RVA: 0x001C1B8C File Offset: 0x001BFF8C
	public void RastrilloAnimationEventsCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
	{
		if (frame.eventInfo.Equals("fundaCogida"))
		{
			this.mAlmohada.SetStatus(false);
			this.mAlmohada.SetVisibility(false);
			this.mAlmohadaSinFunda.SetStatus(true);
			this.mAlmohadaSinFunda.SetVisibility(true);
			SoundReference.Play("CogerFundaRastrillo", null);
		}
	}

	// Token: 0x06003EF4 RID: 16116 RVA: 0x001C1BF0 File Offset: 0x001BFFF0
	public void RastrilloAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
	{
		this.mRastrilloAlmohada.animationCompleteDelegate = null;
		this.mRastrilloAlmohada.animationEventDelegate = null;
		this.mRastrilloAlmohada.renderer.enabled = false;
	}
}
