/*
 * Tutorial opt-out confirmation: clicks are locked to this window while it is shown, and Ok hides
 * it before telling Tutorial to stop showing, while Cancel only hides it.
 */
using UnityEngine;

[System.Serializable]
public class windowAreYouTutorial : ui_window {
	
	[System.NonSerialized]
	public static windowAreYouTutorial instance;
	
	public override void Awake () { // загрузка всякого
		base.Awake();
		instance = this;
	}
	
	public override void Show (){

	
		clickManager.instance.Lock(transform);
		base.Show();
		
	}
	public override void Hide (){
		
		clickManager.instance.Unlock();	
		base.Hide();
	}
	public virtual void Ok(){
		this.Hide();
		Tutorial.instance.DontShowAgainAgree();
	}
	public virtual void Cancel(){
		this.Hide();
	}
}
