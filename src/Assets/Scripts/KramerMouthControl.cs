/*
 * Mouth controller that also drives a cigar sprite. Each mouth change resets the cigar to its
 * "Puro A" frame. The cigar is shown only while the closed mouth is set and the root NPC's
 * GetStatus returns true.
 */
using UnityEngine;

public class KramerMouthControl : MouthControl {
    public tk2dAnimatedSprite   mCigar;

    private NPC                 mvNPC;

    void Awake() {
        mvNPC = transform.root.GetComponent<NPC>();
    }

    public override void SetMouthSprite(int animIndex) {
        base.SetMouthSprite(animIndex);
        mCigar.SetSprite("Puro A");

        if(animIndex == mClosedMouth) {
            if(mvNPC != null && mvNPC.GetStatus() == true) { mCigar.renderer.enabled = true; }
        }
        else {
            mCigar.renderer.enabled = false;
        }
    }

    public override void Cancel() {
        base.Cancel();
        mCigar.SetSprite("Puro A");
    }

    public override void SetSprite(string sprite) {
        base.SetSprite(sprite);
        // Setting a sprite by name can show the cigar when the name equals the closed-mouth
        // animation, but it never hides it.
        if(mAnimations[mClosedMouth] == sprite && mvNPC != null && mvNPC.GetStatus() == true) {
            mCigar.renderer.enabled = true;
        }
    }
}
