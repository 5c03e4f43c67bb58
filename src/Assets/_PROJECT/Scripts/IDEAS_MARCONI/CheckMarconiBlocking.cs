/*
 * Runs a scripted blocking scene that ends by leaving the level. RunBlocked keeps the caller's
 * callback and starts a chain of coroutines. The player is locked, moved and put into talk mode,
 * then a sprite animation plays. Its completion shows a phrase, and the phrase's callback fades
 * the camera, fires the stored callback and loads the street portal's next level. When mChapterUse
 * is 1, the scene also hides mMarconi, shows a waiting zone, and at the end hides that zone again
 * and sets mVariableSet.
 */
using System.Collections;
using UnityEngine;

public class CheckMarconiBlocking : MonoBehaviour
{
public Transform mMarconi;

public Portal mStreetPortal;

public tk2dAnimatedSprite mRandalSprite;

public int mPhraseID = 110809;

public Vector3 mPosition = Vector3.zero;

public Vector3 mScale = Vector3.one;

public Vector3 mMarconiPosition = Vector3.zero;

public float mWaitTime = 1.2f;

public float mAfterPhraseTime = 1f;

public float mStartTime = 2f;

public string mVariableSet = "marconi_bloqueo_0";

public int mChapterUse = 1;

private MultiplexedAnimation.Callback mvCallback;

public void RunBlocked(MessageInfo.MessageParameters parameters)
{
mvCallback = parameters.mCallback;
StartCoroutine("RunCoroutine");
}

private IEnumerator RunCoroutine()
{
InputManager.Push(1);
yield return null;

mStreetPortal.collider.enabled = false;
CharacterController2D.GetCharacter().SwitchToTalk();
CharacterController2D.GetCharacter().SetStatus(false);
CharacterController2D.GetCharacter().transform.position = mPosition;
if (mChapterUse == 1)
{
mMarconi.gameObject.SetActive(false);
IZonesManager.SetZoneVisibility("Sr Marconi_RellanoEsperandof", true);
}

yield return new WaitForSeconds(mStartTime);

mRandalSprite.renderer.enabled = true;
mRandalSprite.Play();
// This completion delegate is the only link to SecondCoroutine, so without it the scene stops
// after the animation.
mRandalSprite.animationCompleteDelegate = CompleteAnimation;
}

public void CompleteAnimation(tk2dAnimatedSprite sprite, int id)
{
StartCoroutine("SecondCoroutine");
}

private IEnumerator SecondCoroutine()
{
yield return new WaitForSeconds(mWaitTime);
AudioSource audioSource = null;
DialogAction.ShowPhrase(mPhraseID, true, false, ref audioSource, PhraseCallback, true, true, true, false, 0.1f, true);
}

public void PhraseCallback()
{
StartCoroutine("ThirdCoroutine");
}

private IEnumerator ThirdCoroutine()
{
yield return new WaitForSeconds(mAfterPhraseTime);
SecondaryCamera.sInstance.FadeOut(0.8f);
// The wait equals the 0.8 second fade, so the level change happens once the fade has run.
yield return new WaitForSeconds(0.8f);
if (mChapterUse == 1)
{
IZonesManager.SetZoneVisibility("Sr Marconi_RellanoEsperandof", false);
GameData.SetVariable(mVariableSet);
}
// The caller is released before ChangeLevel is requested.
mvCallback();
GameData.ChangeLevel(mStreetPortal.mNextLevel, false);
}

private void OnDrawGizmosSelected()
{
// Editor-only aid: when the object is selected, it draws 25-unit wire cubes at the player's target
// position and at mMarconiPosition.
Gizmos.DrawWireCube(mPosition, new Vector3(25f, 25f, 25f));
Gizmos.DrawWireCube(mMarconiPosition, new Vector3(25f, 25f, 25f));
}
}
