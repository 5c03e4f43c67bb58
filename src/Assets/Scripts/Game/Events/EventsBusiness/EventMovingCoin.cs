/*
 * Moves a pickup coin along a list of positions in time with an arm animation, driven by animation
 * frame events. Startup waits for game data and then decides whether the coin zone should exist at
 * all. It then binds EventHandle to one of two arm sprites. SwitchArm moves that binding between
 * the sprites so that only one of them drives the coin at a time. The component stays disabled
 * until setup finishes.
 */
using UnityEngine;
using System.Collections;

public class EventMovingCoin : MonoBehaviour {
    public Transform mCoin;
    public tk2dAnimatedSprite mEventsSprite;
    public tk2dAnimatedSprite mEventsSprite2;
    public string mCoinString = "travisCoin_4";
    public Vector3[] mPositions;
    public int mStartFrame = 2;


    int mvCurrentIndex;
    tk2dAnimatedSprite mCurrent;

    void Awake() {
        // Kept disabled until Startup has finished wiring the sprites.
        enabled = false;

        StartCoroutine("Startup");
    }
    /// <summary>
    /// Coroutine de activacion.
    /// </summary>
    IEnumerator Startup() {
        // Waits one frame, then polls until GameData exists, because its variables are read next.
        yield return null;
        while (GameData.GetInstance() == null) {
            yield return null;
        }

        if (GameData.IsSetVariable("MonedaConseguida_4")) {
            yield break;
        }

        // The coin zone is switched off before the picked check, so it starts hidden in both
        // remaining cases.
        IZonesManager.SetZoneStatus(mCoinString, false);

        if (GameData.IsSetVariable("TravisCoinPicked")) {
            yield break;
        }

        mEventsSprite.animationEventDelegate = EventHandle;
        mCurrent = mEventsSprite;

        // If the zone Travis_42 is visible, the second arm sprite drives the coin instead of the
        // first.
        if (IZonesManager.GetIZonesManager().GetZone("Travis_42").mVisibility) {
            SwitchArm();
        }
      
        enabled = true;
    }
    /// <summary>
    /// Switches the TravisArm for the next one, cyclic.
    /// </summary>
    public void SwitchArm() {
        // When mCurrent is neither sprite, for example before Startup assigns it, nothing changes.
        if (mCurrent == mEventsSprite2) {
            mEventsSprite.animationEventDelegate = EventHandle;
            mEventsSprite2.animationEventDelegate = null;
            mCurrent = mEventsSprite;
        } else if (mCurrent == mEventsSprite) {
            mEventsSprite.animationEventDelegate = null;
            mEventsSprite2.animationEventDelegate = EventHandle;
            mCurrent = mEventsSprite2;
        }
    }
    public void EventHandle(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr) {
        if (GameData.IsSetVariable("MonedaConseguida_4")) {
            mEventsSprite.animationEventDelegate = null;
            mEventsSprite2.animationEventDelegate = null;
            return;
        }

        // A "start" event shows the coin and resets the index. Every other event advances the
        // index first, so mPositions[0] is never applied. With three positions, the next two
        // events move the coin to [1] and [2], and later events are ignored until the next
        // "start".
        if (frame.eventInfo == "start") {
            IZonesManager.SetZoneStatus(mCoinString, true);
            mvCurrentIndex = 0;
        } else if (frame.eventInfo == "end") {
            IZonesManager.SetZoneStatus(mCoinString, false);            
        } else {
            mvCurrentIndex++;
            if (mvCurrentIndex >= mPositions.Length) {
                return;
            }
            mCoin.position = mPositions[mvCurrentIndex];            
        }
    }
}
