using UnityEngine;

/// <summary>
/// A clickable that clickManager can drag: between BeginDrag and EndDrag the object follows the
/// mouse, unless freezed. dragDisable makes clickManager never start a drag.
/// </summary>
[System.Serializable]
public class dragable : clickable {
	public bool freezed = false;
	public bool dragDisable = false;
	/// <summary>
	/// What follows the mouse: this object, or another one (a building dragged by its click box).
	/// </summary>
	public virtual Transform target { get; set; }
	bool _dragging = false;
	Vector2 _from;
	Vector3 _start;
	public virtual void BeginDrag(Vector2 p){
		_dragging=true;
		_from=p;
		_start=(target?target:transform).position;
	}
	public virtual void EndDrag(){
		_dragging=false;
	}
	public virtual void Update(){
		if(!_dragging || freezed) return;
		Vector2 d=(Vector2)Input.mousePosition-_from;
		(target?target:transform).position=new Vector3(_start.x+d.x,_start.y+d.y,_start.z);
	}
}
