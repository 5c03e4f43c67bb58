/*
 * Plays random clips from random audio sources forever, with a random pause between shots, scaling
 * the volume by the FX setting each time.
 */
using UnityEngine;
using System.Collections;

public class PidgeonsMaster : MonoBehaviour
{
	public AudioSource[] mAudioSources;
	public AudioClip[] mClips;
	public int minWaitTime = 2;
	public int mMaxWaitTime = 20;
	float mvStartVolume = 1;
	
	// Use this for initialization
	void Start ()
	{
		if(mAudioSources != null && mAudioSources.Length > 0)
		{
			// The first source's volume is the base for every source, so the FX factor multiplies
			// a fixed value instead of compounding.
			mvStartVolume = mAudioSources[0].volume;
		}
		StartCoroutine("Play");
	}
	
	IEnumerator Play()
	{
		int audioSource = 0;
		int audioClip = 0;
		// Integer Random.Range excludes its upper bound, so this delay is 0 to 4 whole seconds,
		// and the loop's pause with defaults is 2 to 19.
		yield return new WaitForSeconds(Random.Range(0, 5));
		while(true)
		{
			audioSource = Random.Range(0, mAudioSources.Length);
			audioClip = Random.Range(0, mClips.Length);
			mAudioSources[audioSource].volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			mAudioSources[audioSource].PlayOneShot(mClips[audioClip]);
			yield return new WaitForSeconds(Random.Range(minWaitTime, mMaxWaitTime));
		}
	}
}
