/*
 * Shows a dialogue phrase once mFirst and mSecond have moved apart beyond their starting distance,
 * then sets mVariableToSet. RunDistanceFireEvent sets a pending GameData variable. If Awake finds
 * that variable set, the phrase plays after 1.2 seconds with no distance check.
 */
using UnityEngine;
using System.Collections;

public class RandalDistanceFireEvent : MonoBehaviour
{
	public int mPhraseID;
	
	public Transform mFirst;
	public Transform mSecond;
		
	public float mDistance = 50.0f;
	
	public float mUpdateEvery = 0.25f;
	
	public string mVariableToSet = string.Empty;
	public string mVariablePending = "PendienteDistanciaVagabundo";

	void Awake()
	{
		StartCoroutine( "WakeUp");
	}
	
	IEnumerator WakeUp()
	{
		while( GameData.GetInstance() == null)
        {
        	yield return null;
        }
		
		if( GameData.IsSetVariable( mVariablePending) == false) yield break;
		
		yield return new WaitForSeconds( 1.2f);
		
		StartCoroutine( "RunCoroutine");
	}
	
	public void RunDistanceFireEvent()
	{
		if( mFirst == null || mSecond == null)
		{
			Debug.Log( "Incorrect setup at " + name + "!");
			return;
		}
		
		GameData.SetVariable( mVariablePending);
		
		// The threshold is the current distance plus one: at (0,0,0) and (3,4,0) it is 6, so the
		// two must move more than one unit further apart.
		mDistance = Vector3.Distance( mFirst.position, mSecond.position) + 1.0f;

		StartCoroutine( "CheckDistance");
	}
	
	IEnumerator CheckDistance()
	{
		yield return new WaitForSeconds(0.1f);
		
		// If either of these variables is unset, the coroutine ends and no phrase is shown.
		if(GameData.IsSetVariable("72_vagabundo_0_0") == false || GameData.IsSetVariable("72_vagabundo_0_1") == false) yield break;
	
		while( Vector3.Distance( mFirst.position, mSecond.position) <= mDistance)
		{

			yield return new WaitForSeconds( mUpdateEvery);
		}

		StartCoroutine( "RunCoroutine");		
	}
	
	IEnumerator RunCoroutine()
	{
		AudioSource aSource = null;
		Vector2 values = DialogAction.ShowPhrase( mPhraseID, true, true,  ref aSource, null, false, false, true, false, 0.1f);
						
		// Waits the number of seconds in the y component returned by ShowPhrase before setting the
		// variable.
		yield return new WaitForSeconds( values.y);
		
		if( mVariableToSet.Length != 0) GameData.SetVariable( mVariableToSet);
	}
}
