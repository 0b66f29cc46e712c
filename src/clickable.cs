/*
 * Forwards Unity's mouse events on this collider to the clickManager singleton, and holds the
 * handler delegates and after-click action that the manager reads. In Start it counts as a button
 * only when both "_a" and "_d" child objects exist; it then shows "_a" fully transparent and hides
 * "_d".
 */
using System;
using UnityEngine;

[System.Serializable][SerializeAll]
public class clickable : MonoBehaviour {
	public String command;
	public doAfterClick afterClick = doAfterClick.nothing;
	public bool ClickImportant = false;
	
	private GameObject _a;
	private GameObject _d;
	private bool _isButton = false;
	public bool MouseOver;
	public bool MouseDown;
	private float _tmr = 0;
	private float _prevTmr = 0;
	
	/// <summary>
	/// The handlers are not serialized, so after a load they are empty until code sets them again.
	/// </summary>
	[DoNotSerialize]public Action<GameObject> OnIn;
	[DoNotSerialize]public Action<GameObject> OnOut;
	[DoNotSerialize]public Action<GameObject> OnDown;
	[DoNotSerialize]public Action<GameObject> OnUp;
	[DoNotSerialize]public Action<GameObject> OnClick;
	
	public virtual void Start() {
		Transform btn1 = transform.FindChild("_a");
		if(btn1) _a = btn1.gameObject;
		Transform btn2 = transform.FindChild("_d");
		if(btn2) _d = btn2.gameObject;
		_isButton = (_a && _d);
		MouseOver = false;
		MouseDown = false;
		if(_isButton) {
			_a.renderer.enabled = true;
			_d.renderer.enabled = false;
			axiTools.SetColor(_a, new Color(1, 1, 1, 0));
		}
	}
	
	public new virtual bool isButton {
		get {
			return _isButton;
		}
	}
	
	public virtual void OnMouseEnter() {
		clickManager.instance.mouseIn(this);
	}
	
	public virtual void OnMouseExit() {
		clickManager.instance.mouseOut(this);
	}
	
	public virtual void OnMouseDown() {
		clickManager.instance.mouseDown(this);
	}
	
	public virtual void OnMouseUp() {
		clickManager.instance.mouseUp(this);
	}
	
	/// <summary>
	/// Unity sends this only when the button is released over the same collider it was pressed on,
	/// so it stands for a full click.
	/// </summary>
	public virtual void OnMouseUpAsButton() {
		clickManager.instance.mouseClick(this);
	}
	
	public virtual void OnMouseDrag() {
		clickManager.instance.mouseDrag(this);
	}

}
