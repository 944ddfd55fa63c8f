/*
 * Keeps audio clips in a static table keyed by name and plays them through two sources. One source
 * plays one-shot sounds and the other plays music, and both are created on the first play or
 * volume call.
 */
using UnityEngine;
using System.Collections.Generic;

// loads the sounds by name and plays them; its sources sit on an object that lasts across scene loads
[System.Serializable]
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Filled only by Load, so playing a name that was never loaded throws KeyNotFoundException.
	/// </summary>
	static private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static private AudioSource soundSource;
	static private AudioSource musicSource;
	
	static private void Init()
	{
		if(soundSource == null) {
			GameObject audioObject = new GameObject("AudioManager");
			// Kept across scene loads, so the static sources stay usable after the scene changes.
			DontDestroyOnLoad(audioObject);
			soundSource = audioObject.AddComponent<AudioSource>();
			musicSource = audioObject.AddComponent<AudioSource>();
		}
	}
	
	static public void Load(params string[] names)
	{
		foreach(string name in names) {
			clips[name] = Resources.Load("Sounds/" + name) as AudioClip;
		}
	}
	
	static public void PlaySound(string name)
	{
		Init();
		soundSource.PlayOneShot(clips[name]);
	}
	
	static public void PlayMusic(string name, float delay, bool loop)
	{
		Init();
		musicSource.clip = clips[name];
		musicSource.loop = loop;
		musicSource.PlayDelayed(delay);
	}
	
	static public void SetMusicVolume(float volume)
	{
		Init();
		musicSource.volume = volume;
	}
}
