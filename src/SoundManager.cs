using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds by name. A clip is Resources "Sounds/&lt;name&gt;" (blank placeholders: the art is
/// missing), loaded on first use; each sound plays on one AudioSource of this object, so playing
/// keeps state only. Volumes: the sound's own times the options' volume of its SoundType.
/// </summary>
[System.Serializable]
public class SoundManager : MonoBehaviour {

	[System.NonSerialized]
	public static SoundManager instance;

	public bool Preloading;
	private Dictionary<string, SoundClip> sounds = new Dictionary<string, SoundClip>();

	public virtual void Awake() {
		instance = this;
	}

	public virtual SoundClip getSound(string name) {
		SoundClip sc;
		if (!sounds.TryGetValue(name, out sc)) {
			sc = new SoundClip(name);
			sounds[name] = sc;
		}
		if (sc.state == SI.NONE) {
			sc.clip = (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip));
			sc.state = sc.clip ? SI.LOADED : SI.NOTFOUND;
		}
		return sc;
	}

	public virtual IEnumerator PreloadAudio(string[] names) {
		Preloading = true;
		foreach (string name in names) getSound(name);
		yield return null;
		Preloading = false;
	}

	/// <summary>
	/// Does not restart a sound that is already playing.
	/// </summary>
	public virtual SoundClip Play(string name) {
		return Play(name, false);
	}

	public virtual SoundClip Play(string name, bool loop) {
		SoundClip sc = getSound(name);
		if (IsPlaying(sc)) return sc;
		Begin(sc, loop);
		return sc;
	}

	/// <summary>
	/// Starts the sound again even when it is playing.
	/// </summary>
	public virtual void PlayForce(string name) {
		Begin(getSound(name), false);
	}

	private void Begin(SoundClip sc, bool loop) {
		if (!sc.source) sc.source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		sc.source.clip = sc.clip;
		sc.source.loop = loop;
		sc.source.volume = Volume(sc);
		sc.source.Stop();
		sc.source.Play();
	}

	private float Volume(SoundClip sc) {
		int v = sc.type == SoundType.Music ? config.volMuz : sc.type == SoundType.Voice ? config.volVoi : config.volSnd;
		return v / 100f * sc.volume / 100f;
	}

	/// <summary>
	/// How many copies of the sound are playing (one at most here).
	/// </summary>
	public virtual int IsPlaying(string name) {
		return IsPlaying(getSound(name)) ? 1 : 0;
	}

	public virtual bool IsPlaying(SoundClip sc) {
		return sc != null && sc.source && sc.source.isPlaying;
	}

	/// <summary>
	/// The fading forms stop at once too: a blank clip has nothing to fade.
	/// </summary>
	public virtual void Stop(string name) {
		Stop(getSound(name));
	}

	public virtual void Stop(string name, bool fade) {
		Stop(getSound(name));
	}

	public virtual void Stop(SoundClip sc) {
		if (sc != null && sc.source) sc.source.Stop();
	}

	public virtual void StopAll() {
		StopAllImmediate();
	}

	public virtual void StopAllImmediate() {
		foreach (SoundClip sc in sounds.Values) Stop(sc);
	}

	public virtual void SetVolume(string name, int volume) {
		SoundClip sc = getSound(name);
		sc.volume = volume;
		if (sc.source) sc.source.volume = Volume(sc);
	}

	public virtual int GetVolume(string name) {
		return getSound(name).volume;
	}

	/// <summary>
	/// Applies the options' volumes to every sound.
	/// </summary>
	public virtual void ResetVolume() {
		foreach (SoundClip sc in sounds.Values) if (sc.source) sc.source.volume = Volume(sc);
	}
}
