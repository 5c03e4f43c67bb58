/*
 * Shows a cat that walks in near Randal when the "DeathCatActive" variable is set. On start it
 * waits for the save and game data singletons, turns the zone on or off from that variable, and
 * picks the route whose destination is closest to Randal. A saved appearance count decides what
 * follows: the first two appearances lock input, turn Randal toward the cat and play a phrase, and
 * later ones only walk in. GetCloserIndex also sets mvWalkingLeft, which Appear reads to flip the
 * sprite.
 */
using UnityEngine;
using System.Collections;

public class DeathCat : MonoBehaviour
{
	/// <summary>
	/// Parallel route arrays indexed by GetCloserIndex; mDestinations, mScales and mRandalLook need
	/// at least as many entries as mStartPoints, while mIzonePositions may be shorter.
	/// </summary>
	public Vector3[] mStartPoints;
	public Vector3[] mDestinations;
	public Vector3[] mIzonePositions;
	public float[] mScales;
	public Controller2D.TalkDirection[] mRandalLook;
	
	public InteractiveZone mZone;
	public tk2dAnimatedSprite mSprite;
	
	public float mSpeed = 10.0f;
	
	private bool mvWalkingLeft = false;
	
	void Start()
	{
		StartCoroutine("WaitForGameData");
	}

	/// <summary>
	/// The 0.2 s delay and the polling loop make sure SaveGameManager and GameData exist before any
	/// variable or saved value is read.
	/// </summary>
	IEnumerator WaitForGameData()
	{
		yield return new WaitForSeconds(0.2f);

		while(SaveGameManager.sInstance == null || GameData.sInstance == null)
		{
			yield return null;
		}

		if(!GameData.IsSetVariable("DeathCatActive"))
		{
			mZone.SetStatus(false);
			mZone.SetVisibility(false);
			yield break;
		}
		mSprite.renderer.enabled = true;
		mZone.SetStatus(true);
		mZone.SetVisibility(true);
		
		// -1 when no count is saved. Example: a fresh save reads -1 and shows the first phrase,
		// storing 1. The next run reads 1, shows the second phrase and stores 2. From then on the
		// count is 2 or more, so the cat only walks in.
		int numAppearances = SaveGameManager.GetInt("DeathCatNr", -1);
		IZonesManager.SetZoneStatus("GatoEstatico6", false);
		IZonesManager.SetZoneVisibility("GatoEstatico6", false);
		
		if(numAppearances >= 2)
		{
			StartCoroutine("Appear");
			yield break;
		}
		
		// Input is locked only while the cat walks in and popped afterwards; then the code waits
		// until no other lock remains before pushing its own lock for the phrase.
		InputManager.Push(InputManager.LOCK_ACTION);
		yield return StartCoroutine("Appear");
		InputManager.Pop();
			
		int index = GetCloserIndex();
		CharacterController2D.GetCharacter().SetTalkDirection(mRandalLook[index], true);
		
		while(InputManager.IsLocked(InputManager.LOCK_ACTION))
		{
			yield return null;
		}
		
		
		InputManager.Push(InputManager.LOCK_ACTION);
		
		CharacterController2D.GetCharacter().FastPuppetSwitch(true);
		AudioSource lAudioSource = null;
		if(numAppearances < 1)
		{
			SaveGameManager.SetInt("DeathCatNr", 1);
			// The lock pushed above is popped by CatPhraseCallback when the phrase ends.
			DialogAction.ShowPhrase(910037494, true, true, ref lAudioSource, CatPhraseCallback);
		}
		else
		{
			SaveGameManager.SetInt("DeathCatNr", 2);
			DialogAction.ShowPhrase(910037495, true, true, ref lAudioSource, CatPhraseCallback);
			DialogManager.SetDialogOptionActiveStatus(80100, 2, true);
		}
	}

	/// <summary>
	/// Makes every child renderer visible, places the cat at the chosen start point keeping its own
	/// z, and then walks it like a straight-line tween. It stops once the direction to the
	/// destination reverses, that is, after it passes the destination. It then plays the sit clip,
	/// whose completion switches to the breathing loop.
	/// </summary>
	IEnumerator Appear()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = true;
		}
		
		int index = GetCloserIndex();
		transform.position = new Vector3(mStartPoints[index].x, mStartPoints[index].y, transform.position.z);
		
		transform.localScale = new Vector3(mScales[index], mScales[index], 1.0f);
		if(mIzonePositions.Length > index)
		{
			mZone.mObjectCenter = mZone.mTalkPosition = mZone.mGoToPickPosition = mZone.mGoToLookPosition = mIzonePositions[index];
		}
		mZone.SetAidPosition(mDestinations[index]);
		
		Vector3 destination = new Vector3(mDestinations[index].x, mDestinations[index].y, transform.position.z);
		Vector3 startDirection = (destination - transform.position).normalized;
		Vector3 tmpDirection = startDirection;
		
		Vector3 startPosition = transform.position;
		float elapsedTime = 0.0f;
		float startTime = Time.time;
		
		if(mvWalkingLeft)
		{
			mSprite.FlipX();
		}
		mSprite.Play();
		
		while(Vector3.Dot(tmpDirection, startDirection) >= 0.0f)
		{			
			transform.position = startPosition + elapsedTime * mSpeed * startDirection;
			yield return null;
			
			tmpDirection = (destination - transform.position).normalized;
			elapsedTime = Time.time - startTime;
		}
		yield return null;
		
		mSprite.Play("GatoSentarse");
		mSprite.animationCompleteDelegate = GatoSentado;
	}
	
	public void GatoSentado(tk2dAnimatedSprite sprite, int index)
	{
		mSprite.Play("GatoRespirando");
		mSprite.animationCompleteDelegate = null;
	}

	/// <summary>
	/// Chooses the route whose destination, not start point, is nearest Randal by squared distance;
	/// the strict comparison keeps the lower index on ties. Example: destinations (0,0) and (300,0)
	/// with Randal at (200,0) give 40000 and 10000, so index 1 wins.
	/// </summary>
	public int GetCloserIndex()
	{
		Vector3 randalPosition = CharacterController2D.GetCharacter().transform.position;
		float min = float.MaxValue;
		int resultIndex = 0;
		for(int i = 0; i < mStartPoints.Length; ++i)
		{
			float tmp = Vector3.SqrMagnitude(mDestinations[i] - randalPosition);
			if(tmp < min)
			{
				resultIndex = i;
				min = tmp;
			}
		}
		
		mvWalkingLeft = (mDestinations[resultIndex].x - mStartPoints[resultIndex].x) < 0;
		return resultIndex;
	}
	
	public void CatPhraseCallback()
	{
		CharacterController2D.GetCharacter().FastPuppetSwitch(false);
		InputManager.Pop();
	}
	
	/// <summary>
	/// Clearing the variable keeps the cat hidden the next time WaitForGameData runs.
	/// </summary>
	public void DisableDeathCat()
	{
		GameData.UnsetVariable("DeathCatActive");
		mSprite.renderer.enabled = false;
		mZone.SetStatus(false);
		mZone.SetVisibility(false);
	}
	
	private void OnDrawGizmosSelected()
	{
		if(mStartPoints == null || mDestinations == null)
		{
			return;
		}
		
		Gizmos.color = Color.blue;
		for(int i = 0; i < mStartPoints.Length; ++i)
		{
			Gizmos.DrawWireSphere(mStartPoints[i], 50.0f);
		}
		
		Gizmos.color = Color.red;
		for(int i = 0; i < mDestinations.Length; ++i)
		{
			Gizmos.DrawWireSphere(mDestinations[i], 50.0f);
		}
		
		Gizmos.color = Color.white;
		for(int i = 0; i < mIzonePositions.Length; ++i)
		{
			// Each zone position uses its own z value as the marker radius.
			Gizmos.DrawWireSphere(mIzonePositions[i], mIzonePositions[i].z);
		}
	}
}
