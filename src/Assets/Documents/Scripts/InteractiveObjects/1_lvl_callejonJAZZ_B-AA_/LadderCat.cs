/*
 * Drives the cat on the alley ladder. While the cat is alive, input is unlocked and the player is
 * left of x = 150, it plays ambient meows at random intervals. From Startup it loops a
 * head-and-tail keyframe animation, alternating forward and reversed passes. Jump, called from the
 * ladder fall, switches to a one-shot sprite animation whose events play impact sounds and whose
 * end hides this zone and both cat NPC zones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LadderCat : InteractiveZone
{
	public KeyableElement mCatKeys;
	public KeyableElement mHeadKeys;
	public KeyableElement mTailKeys;
	public AudioClip mSound;
	public tk2dAnimatedSprite mCatSprite;
	
	/// <summary>
	/// Direction of the next Play pass; it is flipped after each pass so forward and reversed
	/// playback alternate.
	/// </summary>
	private bool mvGoingDown = true;
	public float mMinRandom = 1.0f;
	public float mMaxRandom = 2.0f;
	
	private float mvLastAmbientTime = 0.0f;
	private float mvRandomAmbient = 0.0f;
	public Vector2 mAmbientSoundRange = new Vector2(9.0f, 30.0f);
	private int mvLastSoundIndex = -1;
	
	public string[] mAmbientSounds = new string[]{"gato ambiente 1", "gato ambiente 2"};
	
	public InteractiveZone mCatNPC;
	public InteractiveZone mCat0NPC;
	
	void Update () 
	{
		if(GameData.IsSetVariable("KilledCat_1") == false && InputManager.IsLocked(int.MaxValue) == false)
		{
			if(CharacterController2D.GetCharacter().transform.position.x < 150.0f)
			{
				// Zero means no interval is scheduled yet, so the first qualifying frame only
				// picks a delay (9 to 30 seconds by default) and starts timing, with no sound.
				if(mvLastAmbientTime == 0.0f)
				{
					mvRandomAmbient = UnityEngine.Random.Range(mAmbientSoundRange.x, mAmbientSoundRange.y);
					mvLastAmbientTime = Time.time;
				}
				else if((Time.time - mvLastAmbientTime) > mvRandomAmbient)
				{
					mvLastAmbientTime = Time.time;
					mvRandomAmbient = UnityEngine.Random.Range(mAmbientSoundRange.x, mAmbientSoundRange.y);
					
					// Random.Range with ints excludes its upper bound, so the pick lies in
					// 0..Length-2. A repeat of the last index is bumped by one with wraparound.
					// With two sounds the pick is always 0, and if 0 played last it becomes 1.
					int randomIndex = UnityEngine.Random.Range(0, mAmbientSounds.Length - 1);
					if(randomIndex == mvLastSoundIndex)
					{
						randomIndex = (randomIndex + 1) % mAmbientSounds.Length;
					}
					mvLastSoundIndex = randomIndex;
					
					SoundReference.Play(mAmbientSounds[randomIndex]);
				}
			}
		}
	}
	
	public override void Startup()
	{
		base.Startup ();
		
		StartCoroutine("Play");
	}
	
	public void Jump()
	{
		mCatSprite.renderer.enabled = true;
		mCatSprite.animationCompleteDelegate = new tk2dAnimatedSprite.AnimationCompleteDelegate(CatSpriteComplete);
		mCatSprite.animationEventDelegate = new tk2dAnimatedSprite.AnimationEventDelegate(CatEvents);
		mCatSprite.Play();
		
		SoundReference.Play("GATO SALTA");
		
		// Hides and disables only this zone at once; the two NPC zones stay until
		// CatSpriteComplete runs at the end of the clip.
		SetVisibility(false);
		SetStatus(false);
	}
	
	public void CatEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo == "golpe")
		{
			SoundReference.Play("Golpe gato");
			SoundReference.Play("Golpe gato Maullar");
		}
		else if(frame.eventInfo == "caeGato")
		{
			SoundReference.Play("Gato cae");
		}
	}
	
	public void CatSpriteComplete(tk2dAnimatedSprite sprite, int id)
	{
		mCatSprite.renderer.enabled = false;
		
		SetVisibility(false);
		SetStatus(false);
		
		mCatNPC.SetVisibility(false);
		mCatNPC.SetStatus(false);
		
		mCat0NPC.SetVisibility(false);
		mCat0NPC.SetStatus(false);
	}
	
	public void JumpCallback()
	{
		SetVisibility(false);
		SetStatus(false);
	}
	
	public void PlayAnimation()
	{
		StartCoroutine("Play");
	}
	
	IEnumerator Play()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(mMinRandom, mMaxRandom));
		
		if(mvGoingDown == true)
		{
			// The track with more keyframes (the tail on a tie) is handed PlayAnimation, so the
			// next pass is scheduled through the longer track.
			if(mHeadKeys.GetNumberOfKeyframes() > mTailKeys.GetNumberOfKeyframes())
			{
				mHeadKeys.Play(PlayAnimation);
				mTailKeys.Play();
			}
			else
			{
				mHeadKeys.Play();
				mTailKeys.Play(PlayAnimation);	
			}
			// mSound plays only on forward passes, at the FX volume.
			audio.PlayOneShot(mSound, SoundReference.GetVolume(SoundReference.SourceType.FX));
		}
		else
		{
			if(mHeadKeys.GetNumberOfKeyframes() > mTailKeys.GetNumberOfKeyframes())
			{
				mHeadKeys.PlayReversed(PlayAnimation);
				mTailKeys.PlayReversed();
			}
			else
			{
				mHeadKeys.PlayReversed();
				mTailKeys.PlayReversed(PlayAnimation);	
			}
		}
		
		mvGoingDown = !mvGoingDown;
	}
}
