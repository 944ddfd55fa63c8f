// Stand-in for the Unity engine's sound, animation and particle components: they play nothing, but keep whether they play,
// and an AudioSource writes a line for each clip it starts, so a run shows what a player would hear.
using System;

namespace UnityEngine
{
	public class AudioClip : Object { }
	
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
		public void PlayDelayed(float delay) { Console.WriteLine("music: " + clip.name + ", volume " + volume); }
	}
	
	public class Animation : Behaviour
	{
		public bool isPlaying;
		
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
	
	public class ParticleSystem : Component
	{
		public bool isPlaying;
		
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
