/*
 * Each frame computes sin(W*(Time.time-mvStartTime))*H+YMin and writes it to the local y scale
 * (with z forced to 1) or to the local z rotation in degrees. When mVariableCheck is non-empty,
 * nothing happens until that GameData variable is set.
 */
using UnityEngine;

public class TransformAnimation : MonoBehaviour
{
	public enum Modes
	{
		ZRotation,
		YScale
	};

	public float W = 1.0f;
	public float H = 1.0f;
	public float YMin = 1.0f;
	public Modes mMode = Modes.YScale;
	public string mVariableCheck = System.String.Empty;
	float mvStartTime;
	Transform mvTransform;

	void Start()
	{
		mvTransform = transform;
	}

	void Update()
	{
		if ( mVariableCheck.Length > 0 && !GameData.IsSetVariable( mVariableCheck ) )
			return;
		float f = Mathf.Sin( W * ( Time.time - mvStartTime ) ) * H + YMin;

		if ( mMode == Modes.YScale )
			mvTransform.localScale = new Vector3( mvTransform.localScale.x, f, 1.0f );
		else if ( mMode == Modes.ZRotation )
			mvTransform.localRotation = Quaternion.Euler( new Vector3( mvTransform.localRotation.eulerAngles.x, mvTransform.localRotation.eulerAngles.y, f ) );
	}
}
