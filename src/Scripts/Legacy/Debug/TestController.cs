using UnityEngine;
using System.Collections;

public class TestController : MonoBehaviour
{
	public float 	mSpeed 				= 100f; // Velocidad de movimiento del pj
	public float 	mMinDistanceToTarget 	 = 10f; // Distancia mínima para pasar a por el siguiente punto

	// Componentes para el cálculo de caminos
	Transform 		mTransform;
	AStarNavigator 	mAStart;

	// Para el movimiento del personaje
	int 			mPathIndex;		// Nodo a donde se tiene que dirigir el pj
	Vector3[] 		mPath;			// Los nodos de la ruta

	bool 			mIsPrinting;	// Se está pintando la ruta actualmente

	void Start()
	{
		mAStart		= new AStarNavigator();
		mTransform	= transform;
		mPath		= new Vector3[ 0 ];
	}

	void Update()
	{
        if( Input.GetMouseButtonDown( 0 ) )
        {
            Vector3 finalClick  = Camera2D.sInstance.GetRealWorldClick( Vector3.zero );
                
            if( mIsPrinting ){
                StopAllCoroutines();
            }
            
            mPathIndex	= 0;
            mPath		= mAStart.GetPath( mTransform.position, finalClick, true );
            
            StartCoroutine( "ShowRoute", mPath );
        }
		else if( mPathIndex < mPath.Length )
		{
			mTransform.position = mTransform.position + ( mPath[ mPathIndex ] - mTransform.position ).normalized * (Time.deltaTime * mSpeed);

			if( Vector3.SqrMagnitude( mPath[ mPathIndex ] - mTransform.position ) < mMinDistanceToTarget )
			{
				mPathIndex++;
			}
		}

	}
	
	IEnumerator ShowRoute( Vector3[] route ){
		if( route.Length < 2 ){
			yield break;
		}
		
		mIsPrinting = true;
		
		while ( true )
		{
			for ( int i = 0; i < route.Length - 1; i++ )
			{
				Debug.DrawLine( route[i], route[i + 1] );
			}
			yield return null;
		}
	}
}
