/*
 * Keeps the pointer state shared by every clickable, which forward Unity's mouse events here as
 * mouseIn, mouseOut, mouseDown, mouseUp, mouseClick and mouseDrag. A stack of locking transforms
 * limits input to the top lock's subtree, and CanPass applies that limit. Pressing records a
 * position; mouseDrag starts a drag once the pointer moves far enough, and mouseUp ends it. During
 * a drag, enter and exit events only record the target in inWhileDrag, and dragEnd applies that
 * target afterwards.
 */
using System;
using UnityEngine;

[System.Serializable][SerializeAll]
public class clickManager : MonoBehaviour {
	[NonSerialized]public static clickManager instance;
	public Vector2 mousePosition;
	public GameObject clickFX;
	public GameObject msDownAt;
	public GameObject CursorAt;
	public GameObject ClickAt;
	public clickable MouseIn;
	public bool msDown = false;
	
	private clickable _MouseIn;
	public bool canupdate = true;
	public Transform[] Lockers = new Transform[0];
	private Rect _panelRect;
	private GameObject _tmp;
	private Vector2 _c1Pos;
	private Vector2 _c2Pos;
	int FallOff = 10;
	private GameObject _nowObj;
	private GameObject _previousCursorAt;
	public tk2dCamera c;
	private Camera cUI;
	private tk2dTextMesh t;
	private GameObject _panel;
	private Transform lockParent;
	public clickable inWhileDrag;
	public Action<GameObject> AfterClick;
	public dragable _drag;
	public Vector2 currentPosition;
	
	public virtual void OnDeserialized() {
		Start();
	}
	
	public virtual void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Also runs after deserialization, which empties the lock stack and releases its lock.
	/// </summary>
	public virtual void Start() {
		c = (tk2dCamera)Camera.mainCamera.GetComponent(typeof(tk2dCamera));
		cUI = (Camera)transform.FindChild("cam_ui").GetComponent(typeof(Camera));
		Lockers = new Transform[0];
		lockParent = null;
		float offset = 0;
		// Under Direct3D 9 both cameras are shifted half a unit, which lines texels up with screen
		// pixels on that API.
		if(SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct3d 9")) {
			offset = 0.5f;
		}
		c.transform.localPosition = new Vector3(offset, -offset, c.transform.localPosition.z);
		cUI   .transform.localPosition = new Vector3(offset, -offset , -10000f); 
	}
	
	public virtual void dragStart(GameObject ob, Vector2 p) {
		_drag = (dragable)ob.GetComponent(typeof(dragable));
		// When the dragable has dragDisable set, _drag is cleared. When it is enabled, the
		// clickable first gets OnUp so it drops its pressed look, and the drag then starts at the
		// press point.
		if(_drag && _drag.dragDisable) _drag = null;
		else if(_drag && _drag.enabled) {
			if(((clickable)(ob.GetComponent(typeof(clickable)))).OnUp != null) ((clickable)(ob.GetComponent(typeof(clickable)))).OnUp(CursorAt);
			_drag.BeginDrag(p);
		}
	}
	
	public virtual void dragEnd() {
		if(_drag && _drag.dragDisable) return;
		if(_drag && _drag.enabled) {
			_drag.EndDrag();
			var dragged = _drag;
			// _drag is cleared before mouseOut and mouseIn, because both only record inWhileDrag
			// while a drag is active.
			_drag = null;
			if(inWhileDrag) {
				mouseOut(dragged);
				mouseIn(inWhileDrag);
				// Used once, so a later drag with no enter or exit does not enter it again.
				inWhileDrag = null;
			}
		}
	}
	
	/// <summary>
	/// Pushes t onto the lock stack; from then on only t and objects under it pass CanPass.
	/// </summary>
	public virtual void Lock(Transform t) {
		UnityScript.Lang.Array a = Lockers;
		a.Add(t);
		Lockers = ((Transform[])a.ToBuiltin(typeof(Transform)));
		lockParent = t;
	}
	
	/// <summary>
	/// Pops the top lock, and the one below becomes the active lock, or no lock when the stack is
	/// empty.
	/// </summary>
	public virtual void Unlock() {
		if(Lockers.Length>0) {
			UnityScript.Lang.Array a = Lockers;
			a.Remove(Lockers[Lockers.Length -1]);
			Lockers = ((Transform[])a.ToBuiltin(typeof(Transform)));
		}
		
		if(Lockers.Length>0)
			lockParent = Lockers[Lockers.Length -1];
		else lockParent = null;
	}
	
	public virtual void mouseIn(clickable ob) {
		if(!CanPass(ob.transform)) return;
		// During a drag the hovered object is only noted; it is entered when dragEnd runs.
		if(_drag) inWhileDrag = ob;
		else {
			if(MouseIn) mouseOut(MouseIn);
			MouseIn = ob; if(ob.enabled) {
				CursorAt = ob.gameObject;
				ob.MouseOver = true;
				if(ob.OnIn != null) ob.OnIn(ob.gameObject);
			} 
		}
	}
	
	public virtual void mouseOut(clickable ob) {
		if(_drag) inWhileDrag = null;
		else {
			MouseIn = null; if(ob.enabled) {
				ob.MouseOver = false;
    			if(ob.OnOut != null) ob.OnOut(ob.gameObject);
			} CursorAt = null;
		}
	}
	
	public virtual void mouseDown(clickable ob) {
		if(!CanPass(ob.transform)) return;
		msDown = true;
		if(ob.OnDown != null) ob.OnDown(ob.gameObject);
		msDownAt = ob.gameObject;
		// The press position is the starting point of the drag distance check in mouseDrag.
		_c1Pos = Input.mousePosition;
		if(ob.isButton) {
			ob.MouseOver = true;
			ob.MouseDown = true;
		}
	}
	
	public virtual void mouseUp(clickable ob) {
		if(!CanPass(ob.transform)) return;
		msDown = false;
		if(ob.OnUp != null) ob.OnUp(ob.gameObject);
		dragEnd();
		msDownAt = null;
	}
	
	public virtual void mouseClick(clickable ob) {
		// OnUp and the GameController notice happen before any of the filters below, so they run
		// even for clicks that are ignored.
		if(ob && ob.OnUp != null) ob.OnUp(ob.gameObject);
		GameController.instance.Click(ob.gameObject);
		// A click on an object named "null" that is not the hovered object is dropped while
		// something else is hovered.
		if(ob && ob!=MouseIn && ob.name=="null" && MouseIn!=null) return;
		if(!CanPass(ob.transform)) return;
		if(_drag) return; //Вдруг кликнулся элемент под каретой, ничего не делаем
		if(ob.OnClick != null) ob.OnClick(ob.gameObject);
		// A deleted object skips AfterClick, ClickAt and the achievement count.
		if(ob.afterClick == doAfterClick.delete) GameObject.DestroyImmediate(ob.gameObject);
		else {
			if(ob.afterClick == doAfterClick.hide) {
				axiTools.Hide(ob.gameObject);
    			ob.enabled = false; // end'ом выключится обработка
			} else if (ob.afterClick == doAfterClick.deactivate) ob.gameObject.SetActiveRecursively(false);            		
			if(AfterClick!=null) AfterClick(ob.gameObject);
			ClickAt = ob.gameObject;
			if(Achievements.instance) Achievements.instance.AchievementClick();
		}
	}
	
	public virtual void mouseDrag(clickable ob) {
		if(!CanPass(ob.transform)) return;
		if(_drag != null) return;
		_c2Pos = Input.mousePosition;
		// A drag starts only when the pointer is more than FallOff (10) pixels from the press
		// point: from (100,100), (106,108) is exactly 10 away and does nothing, while (106,109) is
		// about 10.8 away and starts one.
		if(!((_c1Pos - _c2Pos).magnitude <= FallOff))
			dragStart(ob.gameObject, _c1Pos);
	}
	
	/// <summary>
	/// Walks up the parents of t; it passes when there is no lock, or when the walk reaches
	/// lockParent before running out of parents.
	/// </summary>
	public virtual bool CanPass(Transform t) {
		if(!lockParent) return true;
		while(t != null && t != lockParent) {
			t = t.parent;
		}
		return t != null;
	}
	
	/// <summary>
	/// Returns the hit with the smallest z position among hits whose collider is enabled, that are
	/// not locked out and whose layer the camera renders. With hits at z 5, 2 and 2, the first hit
	/// at z 2 wins, because a later hit replaces the target only when it is strictly nearer.
	/// </summary>
	public virtual GameObject MousePick(Camera cam) {
		if(Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width || Input.mousePosition.y < 0 || !(Input.mousePosition.y <= Screen.height)) return null; //might be coming back from alt-tab
		Ray r = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		var coll = new UnityScript.Lang.Array();
		GameObject target = null;
		RaycastHit[] hits = Physics.RaycastAll(r);
		for(var i = 0; i < hits.Length; i++) {
			hit = hits[i];
			if(!hit.collider.enabled)  continue;
			if(!CanPass(hit.transform)) continue;
			if((cam.cullingMask & (1 << (hit.transform.gameObject.layer & 31 )))==0) continue;
			target = hit.transform.gameObject;
			coll.Push(target);
		}
		GameObject q = null;
		if(coll.length>0) {
			target = coll[0] as GameObject;
			for(var i = 1; i < coll.length; i++) {
				q = coll[i] as GameObject;
				if(q && target) if (!(q.transform.position.z >= target.transform.position.z)) 
					target = q;
			}
		} else target = null;
		return target;
	}
	
	/// <summary>
	/// Reading this property also stores the current position, so a second read in the same frame
	/// returns false.
	/// </summary>
	public virtual bool Moved {
		get {
			var moved = false;
			if(currentPosition != new Vector2(Input.mousePosition.x, Input.mousePosition.y))
				moved = true;
			currentPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			return moved;
		}
	}
	
}
