// Stand-in for the Unity engine (UnityEngine): AudioSource, which prints "sound NAME" when it starts a clip and keeps time as if it played.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		bool playing, paused;
		float startTime, pausedAt;
		int startFrame;

		float Elapsed => paused ? pausedAt : Time.unscaledTime - startTime;

		// A looping source plays until stopped; another one for its clip's length, at least the frame it starts.
		public bool isPlaying => playing && !paused && (loop || Time.frameCount == startFrame || Elapsed < clip.length);
		public float time => playing ? Elapsed : 0f;

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			Engine.Print("sound " + clip.name);
			playing = true;
			paused = false;
			startTime = Time.unscaledTime;
			startFrame = Time.frameCount;
		}
		public void Stop() => playing = paused = false;
		public void Pause()
		{
			if (!isPlaying) return;
			pausedAt = Elapsed;
			paused = true;
		}
		public void UnPause()
		{
			if (!paused) return;
			startTime = Time.unscaledTime - pausedAt;
			paused = false;
		}
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && isActiveAndEnabled) Engine.Print("sound " + clip.name);
		}
	}
}
