/*
 * Drives an NPC's endless phone-call performance. PlayMobilePhone0 releases the caller at once. If
 * the NPC is missing or inactive, it only enables nav polygon 4. Otherwise it places and sets up
 * the NPC and starts a coroutine that cycles through mConfigs, showing each phrase and chaining
 * its poses. Holding the inventory object mBoxIndex switches every config to mSecondPhrase. The
 * phrase loop and the pose chain (PosesCallback and PosesCoroutine) share mvConfigIndex and
 * mvPoseIndex.
 */
using System.Collections;
using UnityEngine;

public class MarconiCinematicController : AnimationClass
{
[System.Serializable]
public class PhraseConfig
{
public string mPhraseCode = string.Empty;

public float mPreLoadTime;

public int mPhraseID;

public string[] mPoses;
}

public BodyExpression mBodyExpression;

public PhraseConfig[] mConfigs;

public float mRandomMin = 0.1f;

public float mRandomMax = 1f;

public float mRandomPoseMin = 0.1f;

public float mRandomPoseMax = 1f;

public int mSecondPhrase = 108883;

public int mBoxIndex = 104;

private int mvConfigIndex;

private int mvPoseIndex;

private AudioSource mvMarconiAudioSource;

/// <summary>
/// The new modifier hides the base member with an empty body. Calls made through this type do
/// nothing, while calls through an AnimationClass reference still reach the base version.
/// </summary>
public new void CinematicAnimationClassStartup()
{
}

public void PlayMobilePhone0(MessageInfo.MessageParameters parameters)
{
// The callback runs first, so the sender continues immediately and the phrase loop below runs on
// its own.
parameters.mCallback();
NPC component = GetComponent<NPC>();
if (component == null || !component.GetStatus())
{
NavMeshStructure.SetPolygonStatus(4, true);
return;
}
ForbiddenAreasManager.sInstance.ChangeAreaStatus(0, false);
ForbiddenAreasManager.sInstance.ChangeAreaStatus(1, true);
IZonesManager.SetZoneStatus("portal_rellano_salon", true);
GetComponent<NPC>().SetPosition(new Vector3(254f, -199.1809f, 40f));
GetComponent<NPC>().UpdateZAndScale();
GetComponent<NPC>().SetLookDirection(CharacterAnimationManager.LookDirection.FRONT_LEFT);
GetComponent<NPC>().FixedTarget("DummyTransform", true);
if (Inventory.GetInstance().GotObject(mBoxIndex))
{
component.mHoverPhrase = 698;
component.mEventsID[0] = 901698;
// Overwrites each config's phrase ID in place, so every phrase played afterwards is mSecondPhrase.
for (int i = 0; i < mConfigs.Length; i++)
{
mConfigs[i].mPhraseID = mSecondPhrase;
}
}
StartCoroutine("PlayMobilePhone0Coroutine");
}

private IEnumerator PlayMobilePhone0Coroutine()
{
mBodyExpression.LockAutoPose(true);
// mConfigs needs at least one entry, because element 0 is read here before anything else. The
// returned y is used as the wait time and x is passed back to TextUI.
Vector2 data = DialogAction.ShowPhrase(mConfigs[mvConfigIndex].mPhraseID, true, false, ref mvMarconiAudioSource, null, false, false, false, true, 0.1f, true);
if (mConfigs[mvConfigIndex].mPoses.Length > 0)
{
StopCoroutine("PosesCoroutine");
mvPoseIndex = 0;
mBodyExpression.PlayCustomPose(mConfigs[mvConfigIndex].mPoses[0], PosesCallback);
}
Debug.Log("A " + data.y);
yield return new WaitForSeconds(data.y);
// The index wraps: with 3 configs the order is 0, 1, 2, 0 and so on. Only this first phrase skips
// the pre-load delay.
mvConfigIndex = (mvConfigIndex + 1) % mConfigs.Length;
TextUI.sInstance.SetStatusSingle(false, (int)data.x, true, true);
while (true)
{
// For example, an mPreLoadTime of 0.5 with the default 0.1 to 1 range gives a wait between 0.6 and
// 1.5 seconds before the next phrase.
yield return new WaitForSeconds(mConfigs[mvConfigIndex].mPreLoadTime + Random.Range(mRandomMin, mRandomMax));
data = DialogAction.ShowPhrase(mConfigs[mvConfigIndex].mPhraseID, true, false, ref mvMarconiAudioSource, null, false, false, false, true, 0.1f, true);
if (mConfigs[mvConfigIndex].mPoses.Length > 0)
{
StopCoroutine("PosesCoroutine");
mvPoseIndex = 0;
mBodyExpression.PlayCustomPose(mConfigs[mvConfigIndex].mPoses[0], PosesCallback);
}
Debug.Log("B " + data.y);
yield return new WaitForSeconds(data.y);
mvConfigIndex = (mvConfigIndex + 1) % mConfigs.Length;
TextUI.sInstance.SetStatusSingle(false, (int)data.x, true, true);
}
}

public void PosesCallback()
{
StartCoroutine("PosesCoroutine");
}

private IEnumerator PosesCoroutine()
{
// The index is incremented first because the phrase loop already played pose 0. The chain ends
// once the index passes the last pose of the current config.
mvPoseIndex++;
if (mvPoseIndex >= mConfigs[mvConfigIndex].mPoses.Length)
{
yield break;
}
yield return new WaitForSeconds(Random.Range(mRandomPoseMin, mRandomPoseMax));
mBodyExpression.PlayCustomPose(mConfigs[mvConfigIndex].mPoses[mvPoseIndex], PosesCallback);
}
}
