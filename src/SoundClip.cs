using UnityEngine;

/// <summary>
/// A sound known to the SoundManager by name: its clip, load state, kind (for the options' volume)
/// and its own volume, with the one AudioSource it plays on.
/// </summary>
[System.Serializable]
public class SoundClip {
	public SI state = SI.NONE;
	public AudioClip clip;
	public SoundType type;
	/// <summary>
	/// 0..100, on top of the options' volume for the type.
	/// </summary>
	public int volume = 100;
	public AudioSource source;

	public SoundClip(string name) {
		// Kind by name: themes and music tracks are music, "*voice*" is voice, the rest effects.
		string n = name.ToLower();
		type = n.Contains("theme") || n.Contains("music") ? SoundType.Music : n.Contains("voice") ? SoundType.Voice : SoundType.SFX;
	}
}
