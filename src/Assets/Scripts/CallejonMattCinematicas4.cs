/*
 * Scripted beats for an alley cutscene, each started by the sequencer with a callback stored in
 * mvCallback and invoked when that beat ends. A tramp sprite walks toward mDestination while
 * growing. A thief sprite rummages while its interactive zone is moved and later restored. Randal
 * walks to a fixed point with the portal disabled, and Randal rummages through boxes with his
 * normal renderer hidden. Several handlers clear mvCallback after calling it, so each beat must be
 * started again before its completion can report.
 */
using UnityEngine;
using System.Collections;

public class CallejonMattCinematicas4 : MonoBehaviour
{
	public tk2dAnimatedSprite mVagabundoSale;
	/// <summary>
	/// World point the tramp walks toward; only x and y steer the walk.
	/// </summary>
	public Vector3 mDestination = Vector3.zero;
	public float mSpeed = 50.0f;
	/// <summary>
	/// Added per second to both x and y of the tramp's scale while it walks.
	/// </summary>
	public float mScaleSpeed = 5.0f;

	public tk2dAnimatedSprite mLadronCajas;
	public Vector3 mLadronCajasPosition = Vector3.zero;
	public Vector3 mLadronCajasScale = Vector3.one;

	public tk2dAnimatedSprite mRandalCajas;
	public Vector3 mRandalStart = Vector3.zero;

	private MultiplexedAnimation.Callback mvCallback;

	public void VagabundoSale(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mVagabundoSale.renderer.enabled = true;
		mVagabundoSale.Play();
		StartCoroutine("VagabundoAnda");
	}

	/// <summary>
	/// Moves along the starting direction at mSpeed units per second from the start time rather
	/// than per-frame steps. It stops on the first frame where the direction to the destination
	/// points back against the start direction, which means it has passed the destination. Example:
	/// from (0,0) toward (100,0) at 50 units/s, by about 2.02 s the position is (101,0), the dot
	/// product becomes -1 and the loop ends, with scale grown by about 10.1.
	/// </summary>
	IEnumerator VagabundoAnda()
	{
		Vector3 direction = mDestination - mVagabundoSale.transform.position;
		// z is zeroed so depth differences do not tilt the walk or block the overshoot test.
		direction.z = 0.0f;
		direction.Normalize();
		Vector3 startDirection = direction;
		Vector3 startPosition = mVagabundoSale.transform.position;
		float startTime = Time.time;
		float elapsedTime = 0.0f;
		
		Vector3 tmpScale = mVagabundoSale.transform.localScale;
		float startScale = tmpScale.x;
		
		SoundReference.Play("PasosVagabundo");
		while(Vector3.Dot(direction, startDirection) >= 0.0f)
		{			
			mVagabundoSale.transform.position = startPosition + startDirection * (mSpeed * elapsedTime);
			tmpScale.x = tmpScale.y = startScale + mScaleSpeed * elapsedTime;
			mVagabundoSale.transform.localScale = tmpScale;
			
			yield return null;
			elapsedTime = Time.time - startTime;
			
			direction = mDestination - mVagabundoSale.transform.position;
			direction.z = 0.0f;
			direction.Normalize();
		}
		
		SoundReference.Stop("PasosVagabundo");
		mvCallback();
	}
	
	/// <summary>
	/// Moves the thief's zone to the rummaging spot and pushes its z forward by 1000 for the length
	/// of the clip. BuscarAnilloComplete subtracts the same 1000, so the two must stay paired.
	/// </summary>
	public void BuscarAnillo(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		mLadronCajas.renderer.enabled = true;
		mLadronCajas.Play();
		mLadronCajas.animationCompleteDelegate = BuscarAnilloComplete;
		mLadronCajas.animationEventDelegate = BuscarAnilloEvents;
		
		InteractiveZone lInteractiveZone;
		lInteractiveZone = IZonesManager.GetIZonesManager().GetZone("Ladron_CallejonConvencion4");
			
		lInteractiveZone.transform.position = new Vector3(mLadronCajasPosition.x, mLadronCajasPosition.y, lInteractiveZone.transform.position.z + 1000.0f);
	}
	
	public void BuscarAnilloEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Frame events are ignored once the thief sprite is hidden.
		if(!mLadronCajas.renderer.enabled)
		{
			return;
		}
		
		if(frame.eventInfo == "rebuscar")
		{
			SoundReference.Play("Ladron rebuscar cajas");
		}
	}
	
	public void BuscarAnilloComplete(tk2dAnimatedSprite sprite, int id)
	{
		InteractiveZone lInteractiveZone;
		lInteractiveZone = IZonesManager.GetIZonesManager().GetZone("Ladron_CallejonConvencion4");
			
		lInteractiveZone.transform.position -= new Vector3(0.0f, 0.0f, 1000.0f);
		lInteractiveZone.transform.localScale = mLadronCajasScale;
		mLadronCajas.renderer.enabled = false;
		
		mvCallback();
		mvCallback = null;
	}
	
	/// <summary>
	/// The alley portal is disabled during the forced walk and re-enabled in
	/// RandalDestinationReached. Randal is placed at mRandalStart facing back-right before walking
	/// to (-90,-190,0).
	/// </summary>
	public void RandalAndar(MessageInfo.MessageParameters parameters)
	{
		IZonesManager.SetZoneStatus ("portal_callejonconvencion_callematt_4", false);
		mvCallback = parameters.mCallback;
		InputManager.Lock(InputManager.LOCK_ACTION);
		CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_RIGHT, false);
		CharacterController2D.GetCharacter().SetPosition(mRandalStart);
		CharacterController2D.GetCharacter().ForceDestination(new Vector3(-90, -190, 0), false, false, RandalDestinationReached);
	}

	/// <summary>
	/// Runs whether or not the walk was cancelled.
	/// </summary>
	public void RandalDestinationReached(bool cancelled)
	{
		IZonesManager.SetZoneStatus ("portal_callejonconvencion_callematt_4", true);
		mvCallback();
		mvCallback = null;
	}
	
	/// <summary>
	/// Randal's own sprite is hidden while the box-rummaging sprite plays, and it is shown again on
	/// completion.
	/// </summary>
	public void RandalRebuscar(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mRandalCajas.renderer.enabled = true;
		mRandalCajas.Play();
		
		mRandalCajas.animationEventDelegate = RandalRebuscarEvent;
		mRandalCajas.animationCompleteDelegate = RandalRebuscarComplete;
		
		CharacterController2D.GetCharacter().SetVisiblity(false);
	}
	
	public void RandalRebuscarEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		if(frame.eventInfo.Equals("rebuscar"))
		{
			SoundReference.Play("RebuscarCajas");
		}
	}
	
	public void RandalRebuscarComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandalCajas.renderer.enabled = false;
		CharacterController2D.GetCharacter().SetVisiblity(true);
		mvCallback();
		mvCallback = null;
	}
	
	/// <summary>
	/// Editor-only markers with a 40-unit radius for the tramp's destination and Randal's start
	/// point, the latter drawn in yellow.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(mDestination, 40.0f);
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(mRandalStart, 40.0f);
	}
}
