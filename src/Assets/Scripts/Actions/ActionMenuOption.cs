/*
 * Swaps its tk2dSprite to mSpriteID on MouseHover, and back to the sprite it had at Awake on
 * Reset.
 */
using UnityEngine;

public class ActionMenuOption : MonoBehaviour
{    

    public int mSpriteID;

    tk2dSprite mvSprite;
    int mvBaseSprite;

    void Awake()
    {
        mvSprite = GetComponent<tk2dSprite>();
        mvBaseSprite = mvSprite.spriteId;
    }

    public void Reset()
    {
        mvSprite.SetSprite( mvBaseSprite );
    }

    public void MouseHover()
    {
        mvSprite.SetSprite( mSpriteID );
    }
}
