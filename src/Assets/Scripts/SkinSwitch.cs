/*
 * Stores alternative character skins and switches the character between them and its original
 * skin, saving the choice under "ActiveSkin". Startup must run before SetSkin. It records the
 * original skin and gives every alternative skin its own animation manager, disabled and hidden,
 * with its body-expression objects deactivated.
 */
using UnityEngine;

public class SkinSwitch : MonoBehaviour
{
    public CharacterController2D.Skin[] mSkins;

    private CharacterController2D.Skin mOriginalSkin;
    private CharacterController2D.Skin mCurrentSkin;

    public void Startup(CharacterController2D character)
    {
        mOriginalSkin = character.GetSkin();

        for (int i = 0; i < mSkins.Length; i++)
        {
            mSkins[i].mBodyExpression.Startup();
            mSkins[i].mBodyExpression.gameObject.SetActive(false);
            mSkins[i].mBodyExpressionBack.Startup();
            mSkins[i].mBodyExpressionBack.gameObject.SetActive(false);

            mSkins[i].mAnimationMgr = new CharacterAnimationManager(mSkins[i].mAnimationSprite, character);
            mSkins[i].mAnimationMgr.mEnabled = false;
            mSkins[i].mAnimationMgr.mAnimatedSprite.renderer.enabled = false;
        }
    }

    public float SetSkin(string name, bool levelStart = false)
    {
        // A null, empty or "original" name (in any case) reverts to the original skin and saves an
        // empty string. After a switch, the last chosen skin's mAnimNameInv is passed along.
        if (name == null || name.ToLower() == "original" || name.Length == 0)
        {
			SaveGameManager.SetString("ActiveSkin", string.Empty);
            if (mCurrentSkin == null)
                return CharacterController2D.GetCharacter().SetRandalSkin(mOriginalSkin, string.Empty);
            else
                return CharacterController2D.GetCharacter().SetRandalSkin(mOriginalSkin, mCurrentSkin.mAnimNameInv);
        }
		

        // Names are matched exactly and case-sensitively. An unknown name changes nothing and
        // returns 0.
        for (int i = 0; i < mSkins.Length; i++)
        {
            if (name == mSkins[i].mName)
            {
                SaveGameManager.SetString("ActiveSkin", name);
                mCurrentSkin = mSkins[i];
                return CharacterController2D.GetCharacter().SetRandalSkin(mSkins[i], string.Empty,levelStart);
            }
        }

        return 0f;
    }

}
