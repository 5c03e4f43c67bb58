/*
 * Escape shows the object at mStartPosition and waits mThiefDelay seconds. It then plays the
 * sprite and footsteps while ObjectMovement carries the object to mEndPosition, and hides it on
 * arrival.
 */
using UnityEngine;
using System.Collections;

public class ThiefEscaping : MonoBehaviour {

	public Vector3 mStartPosition = Vector3.zero;
	public Vector3 mEndPosition = Vector3.zero;
	public float mSpeed = 100f;
	public float mThiefDelay = 4f;

	public void Escape()
	{
		renderer.enabled = true;
		transform.position = mStartPosition;
		StartCoroutine( "Move" );
	}

	IEnumerator Move()
	{
		yield return new WaitForSeconds( mThiefDelay );
		ObjectMovement om = new ObjectMovement( transform, mEndPosition, mSpeed, 0.01f );
		GetComponent<tk2dAnimatedSprite>().Play();
		SoundReference.Play( "PasosLadron" );
		while ( om.Update() )
			yield return null;
		SoundReference.Stop( "PasosLadron" );
		renderer.enabled = false;
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere( mStartPosition, 50.0f );
		Gizmos.DrawWireSphere( mEndPosition, 50.0f );
	}
}
