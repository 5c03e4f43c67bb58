/*
 * Draws a sprite cursor in place of the system cursor. Awake hides the system cursor and caches
 * the components. The owner must call CustomUpdate every frame to move the sprite to the mouse,
 * and SetHover swaps between two named sprites.
 */
using System;
using UnityEngine;

public class SpecialCursor : MonoBehaviour {

    public Camera mCamera;

    public float mRelativeZDepth = 80f;

    public String mNormalSprite = "puntero a";

    public String mHoverSprite = "puntero b";

    private Transform mvTransform;
    private tk2dSprite mvSprite;
    private Transform mvParentTransform;

    private void Awake()
    {
        mvTransform = transform;
        mvParentTransform = transform.parent;
        mvSprite = GetComponent<tk2dSprite>();

        Screen.showCursor = false;
    }

    public void CustomUpdate()
    {
        Vector3 mousePosition = InputManager.GetMousePosition3();

        Vector3 position = mCamera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, 0));

        // Calc relative position
        if (mvParentTransform != null)
        {
            // The world point is converted into the parent's local space because the result is
            // assigned to localPosition below.
            position = mvTransform.parent.InverseTransformPoint(position);
        }

        // Depth is forced after the conversion, so the cursor keeps a fixed local z.
        position.z = mRelativeZDepth;

        mvTransform.localPosition = position;
    }

    public void SetHover(bool hover)
    {
        string now = (hover) ? mHoverSprite : mNormalSprite;

        // SetSprite is skipped when that sprite is already shown, so this can be called every
        // frame.
        if (now == mvSprite.CurrentSprite.name)
            return;

        mvSprite.SetSprite(now);
    }

    public void SetVisible(bool visible)
    {
        this.renderer.enabled = visible;
    }
}
