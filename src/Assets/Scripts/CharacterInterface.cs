using UnityEngine;

// What the events and the speaking listeners need from anyone who talks:
// the player (CharacterController2D), the NPCs and the cinematic characters.
public interface CharacterInterface
{
	string GetName();
	Transform GetEyeTransform();
	Vector3 GetTopPosition();
	bool ReadyToTalk();
	void GetReadyToTalk();
	AudioSource GetAudioSource();
	Color GetTextColor();
	BodyExpression Speak(AudioClip clip, FacialExpression.Expressions expression);
	void CancelSpeak();
}
