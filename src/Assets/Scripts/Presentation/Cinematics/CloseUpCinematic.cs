/*
 * Holds inspector-set face transforms, an ear offset and a target ear scale; Start and Update are
 * empty.
 */
using UnityEngine;

public class CloseUpCinematic : MonoBehaviour
{
	public float			mLeftEarOffset = 1.0f;
	public Transform		mEyes;
	public Transform		mRightEar;
	public Transform		mLeftEar;
	public Transform		mRightEyebrow;
	public Transform		mLeftEyebrow;
	public float			mRightEarTargetScaleX = 1.0f;

	void Start()
	{
	}
	
	void Update()
	{
	}
}
