/*
 * A clickable button that switches between up, down and disabled child objects and fades a
 * highlight sprite in while the pointer is over it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class clickButton : clickable {
	public GameObject btnUp;
	public GameObject btnDown;
	public GameObject btnDisabled;
	public GameObject btnHighlight;
	public Action<GameObject> OnButtonDown;
	public Action<GameObject> OnButtonUp;

	private bool _disabled = false;
	private float alfa = 0;
	private tk2dBaseSprite hl;
	
	/// <summary>
	/// Replaces any OnDown or OnUp handlers with this class's own, and applies Disabled once so the
	/// child objects show the starting state.
	/// </summary>
	public override void Start() {
		OnDown = delegate(GameObject go) { clickDown(); };
		OnUp = delegate(GameObject go) { clickUp(); };
		Disabled = _disabled;
		if(btnHighlight) hl = (tk2dBaseSprite)btnHighlight.GetComponent(typeof(tk2dBaseSprite));
	}

	public virtual void clickDown() {
		if(_disabled) return;
		if(btnUp) btnUp.active = false;
		if(btnDown) btnDown.active = true;
		if(OnButtonDown!=null) OnButtonDown(gameObject);
		if(hl) hl.active = false;
	}
	
	public virtual void clickUp() {
		if(_disabled) return;
		if(btnUp) btnUp.active = true;
		if(btnDown) btnDown.active = false;
		if(OnButtonUp!=null) OnButtonUp(gameObject);
		// Alpha is reset to 0 so the highlight fades in again from transparent.
		if(hl){
			hl.active = true;
			alfa = 0;
		}
	}
	
	public new virtual bool Disabled {
		get {
			return _disabled;
		}
		set {
			_disabled = value;
			if(btnUp) btnUp.active = !_disabled;
			if(btnDown) btnDown.active = false;
			if(btnDisabled) btnDisabled.active = _disabled;
		}
	}
	
	public new virtual void ClickFunc(GameObject go) {
		if(_disabled) return;
			Debug.Log("OnClick:btn.name = "  +  name);
			OnClick(go);
	}
	
	public virtual void Update() {
		if(!hl) return;
		// Fades at 2 per second, so going from 0 to 1 takes half a second.
		if(MouseOver) alfa += Time2.deltaTime * 2;
			else alfa -= Time2.deltaTime * 2;
		alfa = Mathf.Clamp(alfa, 0, 1);
		// The colour is written only when the alpha has changed.
		if(hl.color.a != alfa) {
			Color col = hl.color;
			col.a = alfa;
			hl.color = col;
		}
	}

}
