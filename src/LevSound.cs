/*
 * Holds one sound's settings and creates a GameObject with an AudioSource at the origin on the
 * first play. Play() keeps the source's volume, Play(float) sets it, and Play(bool) and both PlayM
 * calls take it from config through setVol. Every play call leaves a sound that is already playing
 * running rather than restarting it.
 */
using UnityEngine;

[System.Serializable()]
public class LevSound {
	public bool act;
	public string SoundName;
	public AudioClip SoundClip;
	public SoundTypes SoundType;
	public GameObject go;
	public AudioSource src;
	[System.Serializable()]
	public enum SoundTypes{mus,voi,snd}
	/// <summary>
	/// A new sound is active, has an empty name and counts as a plain sound effect for volume.
	/// </summary>
	public LevSound () {
		act=true;
		SoundName=string.Empty;
		SoundType=SoundTypes.snd;
	}
	public virtual void  makeGO (){
		Debug.LogWarning("************************");
		Debug.LogWarning("*   play at LevSound   *");
		Debug.LogWarning("************************");
		go = new GameObject("__$_snd_"+SoundName	);
		go.transform.position=new Vector3(0,0,0);
		src=(AudioSource)go.AddComponent(typeof(AudioSource));
		src.clip=SoundClip;
	}
	public virtual void Play (){
		if ( ! go ) makeGO();
		src.loop=false;
		if ( ! src.isPlaying ) src.Play();
	}
	public virtual void Play (float volume){
		if ( ! go ) makeGO();
		src.volume=volume;
		src.loop=false;
		if ( ! src.isPlaying ) src.Play();
	}
	public virtual void Play (bool loop){
		if ( ! go ) makeGO();
		setVol();
		src.loop=loop;
		if ( ! src.isPlaying ) src.Play();
	}
	public virtual void PlayM (){
		if ( ! go ) makeGO();
		setVol();
		src.loop=false;
		if ( ! src.isPlaying ) src.Play();
	}
	public virtual void PlayM (bool loop){
		if ( ! go ) makeGO();
		setVol();
		src.loop=loop;
		if ( ! src.isPlaying ) src.Play();
	}
	public virtual void stop (){
		if ( ! src ) return;
		src.Stop();
	}
	public virtual void setVol (){
		if ( ! go ) makeGO();
		// Config volumes are percentages, for example volMuz 50 gives 0.5.
		if ( SoundType==SoundTypes.mus ) src.volume=config.volMuz/100f;
		if ( SoundType==SoundTypes.snd ) src.volume=config.volSnd/100f;
		if ( SoundType==SoundTypes.voi ) src.volume=config.volVoi/100f;
	}
	public virtual void del (){
		// The object is destroyed only when it exists and its source has stopped.
		if ( ! go|| ! src|| src.isPlaying ) return;
		UnityEngine.Object.Destroy(go);
	}
}
