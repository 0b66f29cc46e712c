/*
 * Plays and stops named sounds by forwarding each call to the shared SoundManager, and looks up
 * LevSound entries by name. The instance publishes itself as a static in Awake and fetches the
 * manager in Start, so most play calls before Start do nothing. funcmus holds the names of sounds
 * started through the callback coroutine; stop, stopImmediate, stopAll and stopAllImmediate remove
 * names from it, and this cancels the pending callback.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class bgMusic : MonoBehaviour {
	[NonSerialized]public static bgMusic inst;
	public LevSound[] bgAudio;
	public String[] funcmus;
	public SoundManager soundManager;
	
	public virtual void Awake() {
		inst = this;
	}
	
	public virtual void Start() {
		soundManager = SoundManager.instance;
	}
	
	/// <summary>
	/// Linear search by SoundName; when no entry matches, it logs an error and returns null.
	/// </summary>
	public virtual LevSound getSndByName(string sndName) {
		print("get mus");
		foreach(LevSound snd in bgAudio)
		{
			if(snd.SoundName == sndName)
				{
					return snd;
				}
		}
		Debug.LogError("*** Звук не найден: " + sndName);
		return null;
	}
	
	public virtual void play(string sndName) {
		if(soundManager) soundManager.Play(sndName);
	}
	
	public virtual void playforce(string sndName) {
		if(soundManager) soundManager.PlayForce(sndName);
	}
	
	/// <summary>
	/// IsPlaying here returns an int that is compared with count, so with count 2 the sound starts
	/// only while fewer than two are playing.
	/// </summary>
	public virtual void playforce(string sndName, int count) {
		if(!soundManager) return;
		if(soundManager.IsPlaying(sndName) < count) soundManager.PlayForce(sndName);
	}
	
	public virtual SoundClip play(string sndName, bool loop) {
		if(soundManager) return soundManager.Play(sndName, loop);
		return null;
	}
#pragma warning disable 219
	/// <summary>
	/// Coroutine that polls once a second until the clip stops, then runs f, but only if the name
	/// is still in funcmus.
	/// </summary>
	public virtual IEnumerator play(string sndName, Action f) {
		if(!soundManager) yield break;
		SoundClip snd = soundManager.Play(sndName);
		var added = new UnityScript.Lang.Array(funcmus);
		added.Add(sndName);
		funcmus = ((string[])added.ToBuiltin(typeof(string)));
		while ( true ){
			yield return new WaitForSeconds(1);
			if(!soundManager.IsPlaying(snd)){
				break;
			}
		}
		// A stop call in the meantime has removed the name, so f is skipped.
		if(!axiTools.Contains(funcmus, sndName)) yield break;
		var a = (new UnityScript.Lang.Array(funcmus));
		a.Remove(sndName);
		funcmus = ((string[])a.ToBuiltin(typeof(string)));
      	if(f!=null) f();
	}
	
	public virtual void stop(string sndName) {
		var a = (new UnityScript.Lang.Array(funcmus));
		a.Remove(sndName);
		funcmus = ((string[])a.ToBuiltin(typeof(string)));
		if(soundManager) soundManager.Stop(sndName);
	}
	
	public virtual void stopImmediate(string sndName) {
		var a = (new UnityScript.Lang.Array(funcmus));
		a.Remove(sndName);
		funcmus = ((string[])a.ToBuiltin(typeof(string)));
		soundManager.Stop(sndName, false);
	}
	
	public virtual void setvolume(string sndName, int volume) {
		soundManager.SetVolume(sndName, volume);
	}
	
	public virtual int getvolume(object sndName) {
		return soundManager.GetVolume(((string)sndName));
	}
	
	public virtual void stopAllImmediate() {
		funcmus = new String[0];
		soundManager.StopAllImmediate();
	}
	
	public virtual void stopAll() {
		funcmus = new String[0];
		soundManager.StopAll();
	}
	
	public virtual void setVol(string sndName, float vol) {
	}
	
	public virtual void setVolMus() {
		soundManager.ResetVolume();
	}
	
	public virtual bool isLoaded(string sndName) {
		return soundManager.getSound(sndName).state == SI.LOADED;
	}

}
