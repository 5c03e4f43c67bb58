/*
 * Switches an NPC between random behaviour and an idle arm pose depending on how far another
 * transform is from this object, while the coin has not been obtained.
 */
using UnityEngine;
using System.Collections;

public class TravisDistanceControl : MonoBehaviour {
	public NPC mNPC;
	public string mSpriteName = "moneda0001";
	public string mAnimName = "TravisMonedaBrazo";
	public float mSqrDistance = 1000;
	public tk2dAnimatedSprite mArm;
	public Transform mRandalTransform;
    private bool mActive;

	void Start () {
		StartCoroutine("Startup");
	}
    IEnumerator Startup() {
        while (GameData.GetInstance() == null) {
            yield return null;
        }

        yield return null;

		// Without the coin, the NPC starts idle with the reversed arm clip. With it, the NPC is
		// locked and this component turns off.
		if(!GameData.IsSetVariable("MonedaConseguida_4")) {
			mArm.Play(mAnimName + "INV");
			mActive = false;
			mNPC.StopRandom();
		} else {
            enabled = false;
			mNPC.StopRandom();
			mNPC.SetFullLock(true);
		}
	}

	void Update () {
		// Skipped while the NPC is inactive, the coin is obtained, or the game is paused.
		if(!mNPC.GetStatus() || GameData.IsSetVariable("MonedaConseguida_4") || Time.timeScale == 0f) {
			return;
		}
		
		// Compares only X and Y, squared. The default of 1000 is a radius of about 31.6 units,
		// which the gizmo draws.
		if (Vector2.SqrMagnitude(new Vector2(mRandalTransform.position.x - transform.position.x, mRandalTransform.position.y - transform.position.y)) > mSqrDistance) {
			// mActive makes each transition run once, not every frame.
			if (!mActive) {
				mActive = true;
				mNPC.StartRandom(true);
			}
		} else if (mActive) {
			mArm.Play(mAnimName + "INV");
			mActive = false;
			mNPC.StopRandom();
		}
	}

    void OnDrawGizmosSelected() {
        Gizmos.DrawWireSphere(transform.position, Mathf.Sqrt(mSqrDistance));
    }
}
