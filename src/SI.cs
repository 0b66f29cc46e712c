/// <summary>
/// Load state of a SoundClip.
/// </summary>
[System.Serializable]
public enum SI {
	NONE,
	LOADED,
	NOTFOUND,
}
