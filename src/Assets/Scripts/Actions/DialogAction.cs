using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Speech action: a character says a line of the text tables (PHRASE), the narrator says it in
/// the foreground (FOREGROUND_PHRASE), or a dialog tree opens (TREE, mID is then the dialog's id).
/// The static ShowPhrase and ShowForegroundPhrase let scripts say a line without an event.
/// </summary>
[System.Serializable]
public class DialogAction : IAction
{
    public enum Mode { PHRASE, FOREGROUND_PHRASE, TREE };

    public delegate void PhraseDelegate();

    // A phrase in chunks: "first chunk{seconds}second chunk{seconds}last chunk".
    public static string[] kPhraseChunkDelimiter = new string[] { "{" };
    public const char kPhraseChunkEndDelimiter = '}';

    // Constructors
    public DialogAction(){}

    public DialogAction(long id, string code)
    {
        mID = id;
        mCode = code;
    }

    public DialogAction(long id, string code, bool canSkip, bool waitForActionEnd)
    {
        mID = id;
        mCode = code;
        mCanSkip = canSkip;
        mWaitForActionEnd = waitForActionEnd;
    }

    // Methods
    public override IAction Clone()
    {
        DialogAction action = new DialogAction(mID, mCode);
        action.mMode = this.mMode;
        action.mCanSkip = this.mCanSkip;
        action.mRaiseAsNewSpeaker = this.mRaiseAsNewSpeaker;
        action.mSendAudioToCharacter = this.mSendAudioToCharacter;

        IAction temp = action;
        BaseClone(ref temp);

        return action;
    }

    // Effect methods:
    public override void Execute(IEvent.EventMode eventMode, int parentEventID, InteractiveZone zone = null)
    {
        base.Execute(eventMode, parentEventID, zone);

        mvSkipped = false;
        mvAborted = false;

        if (mMode == Mode.TREE)
        {
            DialogManager.ShowDialog((int)mID, true, TreeEnd);
            return;
        }

        // A click skips the line through the ActionManager (unless skipping is locked)
        if (mCanSkip)
            ActionManager.SetSkipStatus(ActionManager.kCLICK_SKIP);

        DialogActionHelper.GetInstance().StartCoroutine(SayWhenReady());

        if (mWaitForActionEnd)
            return;

        if (mEndWaitSeconds > 0)
            GameData.sInstance.RegisterDelayedActionEnd(this, mEndWaitSeconds);
        else
            OnFinish();
    }

    // The line is said once its talker is ready: a talker that the event got ready (an NPC leaving its idle) first shows
    // its talking body; one that it didn't (Randal out of his talk mode) says it at once.
    protected IEnumerator SayWhenReady()
    {
        CharacterInterface talker = mMode == Mode.PHRASE ? GetTalker(mID) : null;
        while (!mvSkipped && talker != null && !talker.ReadyToTalk() && IEvent.IsCharacterInEvent((MonoBehaviour)talker))
            yield return null;

        AudioSource source = null;
        if (mMode == Mode.FOREGROUND_PHRASE)
            Say(mID, true, false, false, ref source, PhraseEnd, false, false, false, false, 0f, false, this);
        else
            Say(mID, false, mRaiseAsNewSpeaker, mSendAudioToCharacter, ref source, PhraseEnd, false, false, true, false, 0f, true, this);
    }

    public override void OnAbort(IAction.SkipMode mode)
    {
        // A click ends a skippable line at once, and the next actions go on; a timed line, whose delayed end the click
        // has dropped, ends now
        if (mode == IAction.SkipMode.CLICK)
        {
            mvSkipped = mCanSkip && mMode != Mode.TREE;
            if (mMode != Mode.TREE && !mWaitForActionEnd && mEndWaitSeconds > 0)
                OnFinish();
            return;
        }

        mvSkipped = true;
        mvAborted = true;
        base.OnAbort(mode);
    }

    protected void PhraseEnd()
    {
        if (mCanSkip)
            ActionManager.SetSkipStatus(ActionManager.kNO_SKIP);

        if (mvAborted)
            return;

        if (mPhraseCallback != null)
            mPhraseCallback();

        if (mWaitForActionEnd)
            OnFinish();
    }

    protected void TreeEnd(int option)
    {
        if (!mvAborted)
            OnFinish();
    }

    /// <summary>
    /// A character says a line: its text is shown above the talker, its voice is played and the
    /// talker speaks; the callback comes when the line has been said (or skipped).
    /// </summary>
    /// <returns>
    /// x: the TextUI text id of the line, y: the time until the callback.
    /// </returns>
    /// <param name='audioSource'>
    /// Source to play the voice on when it isn't sent to the character; null for the talker's own.
    /// Returns the source that plays it.
    /// </param>
    /// <param name='canSkip'>
    /// True if a click or the skip key ends the line.
    /// </param>
    /// <param name='lockInput'>
    /// True to lock the input while the line is said.
    /// </param>
    /// <param name='cancelPrevious'>
    /// True to cut what the talker was saying.
    /// </param>
    /// <param name='keepText'>
    /// True to leave the text on screen: the caller hides it with the id.
    /// </param>
    /// <param name='callbackDelay'>
    /// Time between the end of the line and the callback.
    /// </param>
    /// <param name='raiseStopSpeak'>
    /// True to tell the listeners when the talker stops speaking.
    /// </param>
    public static Vector2 ShowPhrase(long id, bool raiseAsNewSpeaker, bool sendAudioToCharacter, ref AudioSource audioSource,
        PhraseDelegate callback = null, bool canSkip = false, bool lockInput = false, bool cancelPrevious = false,
        bool keepText = false, float callbackDelay = 0.1f, bool raiseStopSpeak = false)
    {
        return Say(id, false, raiseAsNewSpeaker, sendAudioToCharacter, ref audioSource, callback, canSkip, lockInput,
            cancelPrevious, keepText, callbackDelay, raiseStopSpeak, null);
    }

    /// <summary>
    /// The narrator says a line: a voice-over in the middle of the screen, skippable.
    /// </summary>
    public static void ShowForegroundPhrase(long id, PhraseDelegate callback, bool lockInput = true)
    {
        AudioSource source = null;
        Say(id, true, false, false, ref source, callback, true, lockInput, false, false, 0f, false, null);
    }

    protected static Vector2 Say(long id, bool foreground, bool raiseAsNewSpeaker, bool sendAudioToCharacter, ref AudioSource audioSource,
        PhraseDelegate callback, bool canSkip, bool lockInput, bool cancelPrevious, bool keepText, float callbackDelay,
        bool raiseStopSpeak, DialogAction owner)
    {
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(id);
        CharacterInterface talker = foreground ? null : GetEntity(phrase.mCharacter);
        AudioClip clip = ClipRetriever.GetAudioClip(phrase.mCode);
        float length = clip != null ? clip.length : TextUI.GetLengthByText(phrase.mText.Length);

        // Text
        int textID = -1;
        if (talker == null)
            TextUI.sInstance.ShowVoiceOver(phrase.mText, ref textID);
        else
            TextUI.sInstance.ShowPhrase(phrase.mText, talker.GetTopPosition(), ref textID, talker.GetTextColor());

        // Voice, and the talker speaks
        if (cancelPrevious && talker != null)
            talker.CancelSpeak();

        if (audioSource == null)
            audioSource = talker != null ? talker.GetAudioSource() : GetHelperAudioSource();

        if (clip != null)
        {
            if (sendAudioToCharacter && talker != null && talker.Speak(clip, phrase.mEmotion) != null)
            {
                audioSource = talker.GetAudioSource();
            }
            else if (audioSource != null)
            {
                audioSource.volume = SoundReference.GetVolume(SoundReference.SourceType.VOICE);
                audioSource.clip = clip;
                audioSource.Play();
            }
        }

        if (raiseAsNewSpeaker && talker != null)
            SpeakingEntityListener.SNewSpeaker(talker);

        if (lockInput)
            InputManager.Push(InputManager.LOCK_SKIP);

        DialogActionHelper.GetInstance().StartCoroutine(PhraseCoroutine(talker, textID, length, audioSource, callback,
            canSkip, lockInput, keepText, callbackDelay, raiseStopSpeak, owner));

        return new Vector2(textID, length + callbackDelay);
    }

    // Waits for the line's length or a skip, then ends the line and calls back.
    protected static IEnumerator PhraseCoroutine(CharacterInterface talker, int textID, float length, AudioSource audioSource,
        PhraseDelegate callback, bool canSkip, bool lockInput, bool keepText, float callbackDelay, bool raiseStopSpeak,
        DialogAction owner)
    {
        float start = Time.time;
        bool skipped = false;

        while (!skipped && Time.time - start < length)
        {
            yield return null;
            skipped = (canSkip && InputManager.IsSkipPhrasePressed(InputManager.LOCK_SKIP)) || (owner != null && owner.mvSkipped);
        }

        if (skipped)
        {
            if (audioSource != null)
                audioSource.Stop();
            if (talker != null)
                talker.CancelSpeak();
        }

        if (!keepText)
            TextUI.sInstance.SetStatusSingle(false, textID);

        if (raiseStopSpeak && talker != null)
            SpeakingEntityListener.SStopSpeak(talker);

        if (lockInput)
            InputManager.Pop();

        if (callbackDelay > 0)
            yield return new WaitForSeconds(callbackDelay);

        if (callback != null)
            callback();
    }

    public static float GetPhraseLength(long id)
    {
        XMLTextReader.Phrase phrase = XMLTextReader.GetPhrase(id);
        AudioClip clip = ClipRetriever.GetAudioClip(phrase.mCode);

        return clip != null ? clip.length : TextUI.GetLengthByText(phrase.mText.Length);
    }

    public static bool MustBeCut(string phrase)
    {
        return phrase.Contains(kPhraseChunkDelimiter[0]);
    }

    /// <summary>
    /// Cuts a phrase in its chunks, with the seconds each is shown; the last one gets the rest of the duration.
    /// </summary>
    public static void CutPhrases(string phrase, float duration, ref string[] chunks, ref float[] times)
    {
        string[] parts = phrase.Split(kPhraseChunkEndDelimiter);
        chunks = new string[parts.Length];
        times = new float[parts.Length];

        float used = 0;
        for (int i = 0; i < parts.Length - 1; i++)
        {
            string[] chunk = parts[i].Split(kPhraseChunkDelimiter, StringSplitOptions.None);
            chunks[i] = chunk[0];
            times[i] = float.Parse(chunk[1], System.Globalization.CultureInfo.InvariantCulture);
            used += times[i];
        }

        chunks[parts.Length - 1] = parts[parts.Length - 1];
        times[parts.Length - 1] = duration - used;
    }

    #region Talkers

    /// <summary>
    /// The character who says this line.
    /// </summary>
    public static CharacterInterface GetTalker(long id)
    {
        return GetEntity(XMLTextReader.GetPhrase(id).mCharacter);
    }

    public static bool IsCorrectNPC(InteractiveZone zone)
    {
        return zone != null && zone is NPC;
    }

    public static AudioSource GetEntityAudioSource(string character)
    {
        CharacterInterface entity = GetEntity(character);
        return entity != null ? entity.GetAudioSource() : null;
    }

    public static Color GetEntityColor(string character)
    {
        CharacterInterface entity = GetEntity(character);
        return entity != null ? entity.GetTextColor() : Color.white;
    }

    /// <summary>
    /// Where the character's text goes; for no character, TextUI's voice-over place.
    /// </summary>
    public static Vector3 GetEntityPosition(string character)
    {
        CharacterInterface entity = GetEntity(character);
        if (entity == null)
            return new Vector3(float.MinValue, float.MinValue, 0);

        return entity.GetTopPosition();
    }

    public static Transform GetEyeTransform(string character)
    {
        CharacterInterface entity = GetEntity(character);
        if (entity == null)
            return null;

        return entity.GetEyeTransform();
    }

    // A character by its name in the text tables: a cinematic character on screen, Randal, or an NPC of the level.
    protected static CharacterInterface GetEntity(string character)
    {
        if (string.IsNullOrEmpty(character))
            return null;

        CharacterCinematicInterface cinematic = CharacterCinematicInterfaceManager.GetCharacter(character);
        if (cinematic != null)
            return cinematic;

        if (character.ToLower() == "randal")
        {
            CharacterController2D randal = CharacterController2D.GetCharacter();
            if (randal == null)
                return null;

            return randal;
        }

        InteractiveZone zone = IZonesManager.GetIZonesManager().GetZone(character);
        if (!IsCorrectNPC(zone))
            return null;

        return (NPC)zone;
    }

    // The narrator's voice plays on the helper that runs the lines.
    protected static AudioSource GetHelperAudioSource()
    {
        DialogActionHelper helper = DialogActionHelper.GetInstance();
        if (helper.audio == null)
            helper.gameObject.AddComponent<AudioSource>();

        return helper.audio;
    }

    #endregion

    public override void WriteToXml()
    {
        Persistence instance = Persistence.GetInstance();
        instance.StartElement("DialogAction");

        base.WriteToXml();
        instance.WriteString("mMode", (int)mMode);
        instance.WriteString("mID", mID);
        instance.WriteString("mCode", mCode);
        instance.WriteString("mCanSkip", mCanSkip);

        instance.EndElement();
    }

    public static DialogAction ReadFromXml()
    {
        DialogAction action = new DialogAction();
        Persistence instance = Persistence.GetInstance();

        action.mMode = (Mode)int.Parse(instance.ReadElementValue("mMode"));
        action.mID = long.Parse(instance.ReadElementValue("mID"));
        action.mCode = instance.ReadElementValue("mCode");
        action.mCanSkip = instance.ReadElementValue("mCanSkip") == "0" ? false : true;

        return action;
    }

    // Variables
    public Mode mMode = Mode.PHRASE;
    public long mID;
    public string mCode = string.Empty;
    public bool mCanSkip = true;
    public bool mRaiseAsNewSpeaker = true;
    public bool mSendAudioToCharacter = true;
    public PhraseDelegate mPhraseCallback;

    // Runtime variables
    protected bool mvSkipped = false;
    protected bool mvAborted = false;
}
