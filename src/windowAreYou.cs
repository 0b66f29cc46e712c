/*
 * Quit confirmation: Show routes clicks only to this window, Hide releases them, Ok hides and then
 * quits the application, and Cancel only hides.
 */
using UnityEngine;

[System.Serializable]
public class windowAreYou : ui_window {
	
	[System.NonSerialized]
	public static windowAreYou instance;
	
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
		Application.Quit();
	}
	public virtual void Cancel(){
		this.Hide();
	}
}
