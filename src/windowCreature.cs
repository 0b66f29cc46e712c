/*
 * Ok and Out both just hide this window, and Unlock does nothing.
 */
using UnityEngine;

[System.Serializable]
public class windowCreature : ui_window {
	
	[System.NonSerialized]
	public static windowCreature instance;
	
	public override void Awake(){
		instance=this;
	}
	public virtual void Unlock(int n){	
		
	}
	public virtual void Ok(){
		
		this.Hide();
	}

	public virtual void Out(){
		
		this.Hide();
	}
	
	
}
