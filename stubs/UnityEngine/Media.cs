// Stand-in for the Unity engine: AudioSource and AudioClip (there is no sound output: the host
// prints what plays), ParticleSystem, Camera, BoxCollider and TextAsset, holding their values.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;
		/// <summary>The clips that PlayOneShot played, for the host to print.</summary>
		public List<AudioClip> OneShots = new List<AudioClip>();
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) OneShots.Add(clip); }
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public bool playOnAwake = true;
		public float startLifetime = 1f;
		public float duration = 1f;
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) p.isPlaying = false; }
		public void Clear(bool withChildren = true) {}
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}

	public class Camera : Behaviour {}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
}
