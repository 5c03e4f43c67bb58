/*
 * Stages Sally's return to the table. The puppet is hidden, a pick-up clip plays, and then two
 * walk-cycle sprites in turn move toward mPointA and then mPointB while scaling linearly, with a
 * looping walk sound. Next a sit clip and the SallyPasaBirras clip play, and finally the puppet is
 * shown again and the end callback runs. Completion delegates chain each stage to the next, and
 * each stage sprite is shown as the previous one is hidden. Play does not call base.Play; it
 * stores endCallback itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SallyComesBack : CustomCinematicAnimation 
{
	/// <summary>
	/// The size used for the editor gizmos in OnDrawGizmosSelected.
	/// </summary>
	public const float GizmosSize = 25;
	
	public string mAnimationName = string.Empty;
	
	public tk2dAnimatedSprite mCogerBirra;
	public tk2dAnimatedSprite mAcercarseAMesa0;
	public tk2dAnimatedSprite mAcercarseAMesa1;
	public tk2dAnimatedSprite mSentarse;
	public tk2dAnimatedSprite mPasaBirras;
	
	public SallyPasaBirras mSallyPasaBirras;
	public Transform mBodyTransform;
	public tk2dSprite mJarras;
	public tk2dSprite mJarraSuelta;
	
	public string mCogerString = "CogeBirras";
	public string mAcercarseA = "CicloA";
	public string mAcercarseB = "CicloB";
	
	public Vector3 mPointA = Vector3.one;
	public Vector3 mPointB = new Vector3(2, 2, 2);
	/// <summary>
	/// Speeds are in units per second because they are multiplied by elapsed seconds. Each scale
	/// target is the uniform x/y scale applied on arrival.
	/// </summary>
	public float mSpeedTargetA = 420;
	public float mScaleTargetA = 0.5f;
	public float mSpeedTargetB = 120;
	public float mScaleTargetB = 0.7f;
	
	void Awake()
	{
		// The starting state shows only the pick-up sprite and hides the walk, sit and hand-over
		// sprites.
		mAcercarseAMesa0.renderer.enabled = false;
		mAcercarseAMesa1.renderer.enabled = false;
		mCogerBirra.renderer.enabled = true;
		mSentarse.renderer.enabled = false;
		mSallyPasaBirras.SetPasaBirrasVisibility(false);
	}
	
	public override void Play(CinematicInterface.PlayParameters parameters, CustomCinematicAnimation.EndCallback endCallback)
	{
		// The puppet's renderers stay hidden until BirraPasada shows them again.
		SetSallyPuppetVisiblity(false);
		
		mCogerBirra.renderer.enabled = true;
		mCogerBirra.animationEventDelegate = CogerEvents;
		mCogerBirra.animationCompleteDelegate = CogerComplete;
		mCogerBirra.Play( mCogerString );
		
		// This is stored directly because base.Play is not called here, so mParameters is not set
		// by this Play.
		mvCallback = endCallback;
	}
	
	public void CogerEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		// The mugs are hidden at this event frame and again in CogerComplete.
		if(frame.eventInfo == "desaparecenBirras")
		{
			mJarras.renderer.enabled = false;
			mJarraSuelta.renderer.enabled = false;
		}
	}
	
	public void CogerComplete(tk2dAnimatedSprite sprite, int clipId)
	{
		mJarras.renderer.enabled = false;
		mJarraSuelta.renderer.enabled = false;
		mAcercarseAMesa0.renderer.enabled = true;
		mCogerBirra.renderer.enabled = false;
		mAcercarseAMesa0.Play( mAcercarseA );
		StartCoroutine("PlayCoroutine");
	}
	
	IEnumerator PlayCoroutine()
	{
		//Sonido andar Sally
		SoundReference.SoundConfigs sc = SoundReference.GetConfig("sallyAnda");
		// The volume is the config volume times the FX volume, so 0.8 and 0.5 give 0.4. The loop
		// runs until the second leg arrives.
		audio.clip = sc.mClip;
		audio.loop = true;
		audio.volume = (sc.mVolume * SoundReference.GetVolume(SoundReference.SourceType.FX));
		audio.Play();
		SoundReference.Play("sallyAnda");
		
		float startTime = Time.time;
		Transform t0 = mAcercarseAMesa0.transform;
		
		Vector3 startPosition = t0.position;
		// The target takes the sprite's own z, so the leg stays in the sprite's depth.
		mPointA.z = t0.position.z;
		float lastDistance = Vector3.Distance( t0.position, mPointA );
		float currentDistance = lastDistance;
		Vector3 direction = mPointA - t0.position;
		direction.z = 0;
		direction.Normalize();
		
		float startScale = t0.localScale.x;
		float scaleProduct = mScaleTargetA - startScale;
		// The rate is scale change per second: (target - start) / (distance / speed). A start of
		// 1, target of 0.5, distance of 840 and speed of 420 give a 2-second walk at -0.25 per
		// second.
		scaleProduct = scaleProduct*1/(currentDistance/mSpeedTargetA);
		
		Vector3 lookTo = mPointA - t0.position;
		lookTo.Normalize();
		
		Vector3 tmpDirection = mPointA - t0.position;
		tmpDirection.Normalize();
		// The dot product turns negative once the sprite passes mPointA, which ends the loop; the
		// position is then snapped to the exact point.
		while(Vector3.Dot(tmpDirection, lookTo) >= 0)
		{
			// Position and scale come from total elapsed time, not per-frame steps, so the leg
			// takes about distance/speed seconds whatever the frame rate.
			t0.position = startPosition + direction * (Time.time - startTime) * mSpeedTargetA;
			float currentScale = startScale + scaleProduct * (Time.time - startTime);
			t0.localScale = new Vector3( currentScale, currentScale, 1);
			
			yield return null;
			
			tmpDirection = mPointA - t0.position;
			tmpDirection.Normalize();
		}
		
		t0.position = mPointA;
		t0.localScale = new Vector3(mScaleTargetA, mScaleTargetA, 1);
		
		// Waits one frame before swapping to the second walk sprite.
		yield return null;
		
		Transform t1 = mAcercarseAMesa1.transform;
		mAcercarseAMesa0.renderer.enabled = false;
		mAcercarseAMesa1.renderer.enabled = true;
		mAcercarseAMesa1.Play( mAcercarseB );
		startTime = Time.time;
		
		startPosition = t1.position;
		mPointB.z = t1.position.z;
		// This leg measures distance in x and y only.
		lastDistance = Vector2.Distance( new Vector2(t1.position.x, t1.position.y), new Vector2(mPointB.x, mPointB.y) );
		currentDistance = lastDistance;
		direction = mPointB - t1.position;
		direction.Normalize();
		
		startScale = t1.localScale.x;
		scaleProduct = mScaleTargetB - startScale;
		scaleProduct = scaleProduct*1/(currentDistance/mSpeedTargetB);
		
		tmpDirection = mPointB - t1.position;
		tmpDirection.Normalize();
		// The same overshoot test as the first leg. mPointB.z was set to the sprite's z, so the
		// direction has no z part.
		while(Vector3.Dot(tmpDirection, direction) >= 0)
		{
			t1.position = startPosition + direction * (Time.time - startTime) * mSpeedTargetB;
			
			float currentScale = startScale + scaleProduct * (Time.time - startTime);
			t1.localScale = new Vector3( currentScale, currentScale, 1);
			
			yield return null;
			
			tmpDirection = mPointB - t1.position;
			tmpDirection.Normalize();
		}
		t1.position = mPointB;
		t1.localScale = new Vector3(mScaleTargetB, mScaleTargetB, 1);
		
		//Detenemos sonido andar Sally
		audio.loop = false;
		// Once Sally reaches mPointB the looping walk sound is stopped and its clip cleared.
		audio.Stop();
		audio.clip = null;
		
		yield return null;
		mSentarse.renderer.enabled = true;
		mAcercarseAMesa1.renderer.enabled = false;
		mSentarse.animationEventDelegate = SentarseEvents;
		mSentarse.animationCompleteDelegate = SallySentada;
		// Play with no name starts the sit sprite's default clip.
		mSentarse.Play();
	}
	
	public void SentarseEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int clipId)
	{
		if(frame.eventInfo == "dejarJarras")
		{
			SoundReference.Play("dejarJarras");
		}
		else if(frame.eventInfo == "sentarseEnSilla")
		{
			SoundReference.Play("sentarseEnSilla");
		}
	}
	
	public void SallySentada(tk2dAnimatedSprite sprite, int clipId)
	{
		// The sit clip's completion delegate is cleared before the hand-over begins.
		mSentarse.animationCompleteDelegate = null;
		mSallyPasaBirras.SetPasaBirrasVisibility(true);
		mSentarse.renderer.enabled = false;
		// BirraPasada is passed as the hand-over's completion and finishes the sequence.
		mSallyPasaBirras.Play(BirraPasada);
	}
	
	public void BirraPasada(tk2dAnimatedSprite sprite, int clipId)
	{
		mSallyPasaBirras.SetPasaBirrasVisibility(false);
		SetSallyPuppetVisiblity(true);
		
		if(mvCallback != null)
			mvCallback();
	}
	
	public void SetSallyPuppetVisiblity(bool visibility)
	{
		// GetComponentsInChildren includes mBodyTransform's own object, and with no argument it
		// finds only active children.
		Renderer[] sallyPuppetRenderer = mBodyTransform.gameObject.GetComponentsInChildren<Renderer>();
		
		for(int i = 0; i < sallyPuppetRenderer.Length; i++)
		{
			sallyPuppetRenderer[i].enabled = visibility;
		}
	}
	
	/// <summary>
	/// In the editor, draws the first walk sprite's position, mPointA and mPointB, joined by yellow
	/// lines along the walk path.
	/// </summary>
	void OnDrawGizmosSelected() 
	{
		if(mAcercarseAMesa0 == null)
		{
			return;
		}
		
        Gizmos.DrawWireCube(mAcercarseAMesa0.transform.position, new Vector3(GizmosSize, GizmosSize, GizmosSize));
		
		Gizmos.DrawWireSphere(mPointA, GizmosSize);
		Gizmos.DrawWireCube(mPointB, new Vector3(GizmosSize, GizmosSize, GizmosSize));
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(mAcercarseAMesa0.transform.position, mPointA);
		Gizmos.DrawLine(mPointA, mPointB);
    }
}
