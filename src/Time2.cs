using UnityEngine;

/// <summary>
/// Unscaled time, for fades and windows that run while the game is paused (timeScale 0).
/// </summary>
public static class Time2 {
	static float _last = -1;
	static float _delta = 0;
	public static float deltaTime{
		get{
			float now=Time.realtimeSinceStartup;
			if(now!=_last){
				_delta=(_last<0 || now<_last)?0:now-_last;
				_last=now;
			}
			return Time.timeScale>0?Time.deltaTime/Time.timeScale:_delta;
		}
	}
	public static float realtimeSinceStartup{
		get{return Time.realtimeSinceStartup;}
	}
}
