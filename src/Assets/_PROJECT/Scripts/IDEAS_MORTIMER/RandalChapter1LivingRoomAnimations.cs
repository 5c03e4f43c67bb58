/*
 * Shows and hides an NPC through one shared sprite. The forward clip ends by enabling the
 * interactive NPC, and the reverse clip starts by disabling it. Each entry stores the caller's
 * callback in mvCallback and invokes it from the clip's completion handler.
 */
using UnityEngine;

public class RandalChapter1LivingRoomAnimations : MonoBehaviour
{
public tk2dAnimatedSprite mMortimerSeAsoma;

public string mMortimerSeAsomaAnimationName = string.Empty;

public InteractiveZone mMortimerNPC;

private MultiplexedAnimation.Callback mvCallback;

public void RunMortimerSeAsomaAnimation(MessageInfo.MessageParameters parameters)
{
mvCallback = parameters.mCallback;
mMortimerSeAsoma.renderer.enabled = true;
mMortimerSeAsoma.animationCompleteDelegate = MortimerSeAsomaAnimationEndCallback;
mMortimerSeAsoma.Play(mMortimerSeAsomaAnimationName);
}

public void MortimerSeAsomaAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
{
mMortimerSeAsoma.renderer.enabled = false;
// Clearing the delegate keeps a later play of this sprite from running this handler again.
mMortimerSeAsoma.animationCompleteDelegate = null;
mMortimerNPC.SetStatus(true);
mMortimerNPC.SetVisibility(true);
mvCallback();
}

public void RunMortimerSeEscondeAnimation(MessageInfo.MessageParameters parameters)
{
mvCallback = parameters.mCallback;
mMortimerNPC.SetStatus(false);
mMortimerNPC.SetVisibility(false);
mMortimerSeAsoma.renderer.enabled = true;
mMortimerSeAsoma.animationCompleteDelegate = MortimerSeEscondeAnimationEndCallback;
// The reverse clip is the forward name plus "Inv"; for example, a clip named "Clip" gives
// "ClipInv".
mMortimerSeAsoma.Play(mMortimerSeAsomaAnimationName + "Inv");
}

public void MortimerSeEscondeAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
{
mMortimerSeAsoma.renderer.enabled = false;
mMortimerSeAsoma.animationCompleteDelegate = null;
mvCallback();
}
}
