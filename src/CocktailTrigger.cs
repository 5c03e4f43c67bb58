/*
 * Counts cocktail ingredients in the save data and plays the scenes that follow, plus a separate
 * scene where Padre Roy drinks and spits. The fourth ingredient plays an effect, locks input,
 * walks the player to a fixed point, shows two phrases around Padre Roy's knock-out clip, swaps
 * his zones, unlocks input and calls back. The third ingredient shows a phrase first, and any
 * other count calls back at once. mCallback holds each Run call's continuation until the chain
 * ends.
 */
using UnityEngine;
using System.Collections;

public class CocktailTrigger : MonoBehaviour
{
    public tk2dAnimatedSprite PadreRoyBebiendo;
    public tk2dAnimatedSprite mFXSprite;

    MultiplexedAnimation.Callback mCallback = null;

    public void RunCocktailTrigger(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;

        // A missing key counts as 0. For example, no key stored gives 1, and a stored 3 becomes 4
        // and starts the effect. Counts above 4 take the immediate-callback branch.
        int count = 0;

        if (SaveGameManager.ContainsKey("cocktailIngredientsCount"))
        {
            count = SaveGameManager.GetInt("cocktailIngredientsCount", -1);
        }
        count++;
        SaveGameManager.SetInt("cocktailIngredientsCount", count);

        if (count == 4)
        {
            mFXSprite.renderer.enabled = true;
            mFXSprite.animationCompleteDelegate = ShowFXCallback;
            mFXSprite.Play();
            SoundReference.Play("Veneno");
        }
        else if (count == 3)
        {
            // Puppet mode is switched on around the phrase, and PhraseCallback switches it off
            // before calling back.
            CharacterController2D.GetCharacter().FastPuppetSwitch(true);
            AudioSource phraseAudioSource = null;
            DialogAction.ShowPhrase(2029867, true, true, ref phraseAudioSource, PhraseCallback);
        }
        else
        {
            parameters.mCallback();
        }
    }

    public void PhraseCallback()
    {
        CharacterController2D.GetCharacter().FastPuppetSwitch(false);
        mCallback();
    }

    public void ShowFXCallback(tk2dAnimatedSprite sprite, int id)
    {
        // This input lock is popped in CocktailFatherRoyAnimationCoroutineEnd once the knock-out
        // zones are swapped.
        InputManager.Push(InputManager.LOCK_ACTION);
        CharacterController2D.GetCharacter().ForceDestination(new Vector3(241.4f, -220.5f, 0), false, true, RandalReachesDestination);
    }

    /// <summary>
    /// The glass zone is hidden while the drink-and-spit clip plays and shown again in its
    /// completion handler, which then calls back.
    /// </summary>
    public void RunPadreRoyBebeEscupe(MessageInfo.MessageParameters parameters)
    {
        mCallback = parameters.mCallback;
        IZonesManager.SetZoneVisibility("vasoCocktail_2", false);
        IZonesManager.SetZoneStatus("vasoCocktail_2", false);

        PadreRoyBebiendo.animationCompleteDelegate = CompleteDelegatePadreRoyBebeDejaVaso;
        PadreRoyBebiendo.animationEventDelegate = EventDelegatePadreRoy;
        PadreRoyBebiendo.Play("PadreRoyBebeEscupeDejaVaso");
    }

    public void EventDelegatePadreRoy(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo == "cogeVaso")
        {
            SoundReference.Play("COGER VASO mesa");
        }
        else if (frame.eventInfo == "bebe")
        {
            SoundReference.Play("TRAGAR");
        }
        else if (frame.eventInfo == "escupir")
        {
            SoundReference.Play("PadreRoyEscupe");
        }
        else if (frame.eventInfo == "dejaVaso")
        {
            SoundReference.Play("DEJAR VASO mesa");
        }
        else if (frame.eventInfo == "vasoRoto")
        {
            SoundReference.Play("vaso roto");
        }
        else if (frame.eventInfo == "envenenado")
        {
            SoundReference.Play("PadreRoyVeneno");
        }
    }

    public void CompleteDelegatePadreRoyBebeDejaVaso(tk2dAnimatedSprite sprite, int id)
    {
        IZonesManager.SetZoneVisibility("vasoCocktail_2", true);
        IZonesManager.SetZoneStatus("vasoCocktail_2", true);
        mCallback();
    }

    public void CompleteDelegatePadreRoyBebeKO(tk2dAnimatedSprite sprite, int id)
    {
        StartCoroutine("CocktailFatherRoyAnimationCoroutineEnd");
    }

    /// <summary>
    /// Runs whether or not the walk was canceled: the player faces back-left and the knock-out
    /// coroutine starts.
    /// </summary>
    public void RandalReachesDestination(bool canceled)
    {
        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
        StartCoroutine("CocktailFatherRoyAnimationCoroutine");
    }

    IEnumerator CocktailFatherRoyAnimationCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        AudioSource audioSource = null;

        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);

        yield return new WaitForSeconds(0.1f);

        Vector2 phraseInfo = DialogAction.ShowPhrase(2022150, true, true, ref audioSource);

        // Waits for the phrase, taking the y of the value ShowPhrase returns as its length in
        // seconds.
        yield return new WaitForSeconds(phraseInfo.y);

        IZonesManager.SetZoneStatus("Padre Roy_Bar_2_bebiendo", false);
        IZonesManager.SetZoneVisibility("vasoCocktail_2", false);
        IZonesManager.SetZoneStatus("vasoCocktail_2", false);
        IZonesManager.SetZoneVisibility("vasoCocktailMejorado_2", false);
        IZonesManager.SetZoneStatus("vasoCocktailMejorado_2", false);

        // The knock-out clip completes into CompleteDelegatePadreRoyBebeKO, which starts the
        // closing coroutine.
        PadreRoyBebiendo.animationCompleteDelegate = CompleteDelegatePadreRoyBebeKO;
        PadreRoyBebiendo.animationEventDelegate = EventDelegatePadreRoy;
        PadreRoyBebiendo.Play("PadreroyBebeKO");
    }

    IEnumerator CocktailFatherRoyAnimationCoroutineEnd()
    {
        AudioSource audioSource = null;

        GameData.SetVariable("padreRoyTumbado");

        Vector2 phraseInfo = DialogAction.ShowPhrase(2022151, true, true, ref audioSource);

        yield return new WaitForSeconds(phraseInfo.y);

        CharacterController2D.GetCharacter().SwitchToTalk(IEvent.EventMode.TALK);

        yield return new WaitForSeconds(0.1f);

        // The drinking zone is given the idle knock-out clip before it is hidden, and the separate
        // knock-out zone takes its place.
        IZonesManager.SetZoneAnimation("Padre Roy_Bar_2_bebiendo", PadreRoyBebiendo.GetClipIdByName("PadreRoyIdleKO"));
        IZonesManager.SetZoneStatus("Padre Roy_Bar_2_bebiendo", false);
        IZonesManager.SetZoneVisibility("Padre Roy_Bar_2_bebiendo", false);
        IZonesManager.SetZoneStatus("Padre Roy_Bar2KO", true);
        IZonesManager.SetZoneVisibility("Padre Roy_Bar2KO", true);

        InputManager.Pop();

        mCallback();
    }
}
