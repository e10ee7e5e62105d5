// Stand-in for UnityEngine's audio: clips, sources that play silently, the listener.
namespace UnityEngine
{
	public enum AudioType { OGGVORBIS = 14 }

	public class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
		public bool isReadyToPlay { get { return true; } }

		// Length from a RIFF/WAVE header (byte rate and data size), else 1 s.
		internal static AudioClip FromWav(string name, byte[] b)
		{
			var clip = new AudioClip { name = name };
			int rate = 0;
			for (int i = 12; i + 8 <= b.Length;) {
				string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
				int size = System.BitConverter.ToInt32(b, i + 4);
				if (id == "fmt " && i + 20 <= b.Length) rate = System.BitConverter.ToInt32(b, i + 16);
				if (id == "data" && rate > 0) { clip.length = (float)size / rate; break; }
				if (size < 0) break;
				i += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float panStereo;
		public float spatialBlend;
		public float time;
		bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }
		/// <summary>
		/// Plays no sound: time moves only when Advance is called, whereas Unity's AudioSource
		/// plays the clip and advances time by itself.
		/// </summary>
		public void Play() { if (clip == null) return; playing = true; paused = false; time = 0; }
		public void Stop() { playing = paused = false; time = 0; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }

		internal void Advance(float dt)
		{
			if (!isPlaying || !enabled) return;
			time += dt;
			if (clip != null && time < clip.length) return;
			if (loop && clip != null) time -= clip.length; else Stop();
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
