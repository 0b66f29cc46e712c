/*
 * Shows one building's info panel after a short delay and fades it in and out. Awake stores the
 * instance in inst and caches the child header, description and progress components. The Anim
 * coroutine, started on enable, runs every frame and moves alpha toward 1 or 0 while the state is
 * showing or hiding, applying it to the images and texts below. Show waits 0.75 seconds and, if no
 * other request has replaced waiting by then, Showing fills the texts, sizes and clamps the panel
 * and sets the state to showing; Hide clears waiting and starts the fade-out.
 */
using UnityEngine;
using System;
using System.Collections;
using TMPro;
using UnityEngine.UI;

[Serializable]
public class InfoPanel: MonoBehaviour{

	[NonSerialized]
	public static InfoPanel inst = null;
	private RectTransform t;
	private TextMeshPro header;
	private TextMeshProUGUI description;
	private Slider progress;
	
	private InfoPanelState state = InfoPanelState.hide;
	
	/// <summary>
	/// Current opacity in 0..1; Showing resets it to 0 and Anim ramps it.
	/// </summary>
	private float alpha = 0;
	
	private BuildingComponent _building;
	public virtual BuildingComponent building{
		get{
			return _building;
		}
		set{
			_building = value;
		}
	}
	private BuildingComponent _waiting;
	public virtual BuildingComponent waiting{
		get{
			return _waiting;
		}
		set{
			_waiting = value;
		}
	}

	public virtual void Awake(){
		inst = this;
		t = (RectTransform)GetComponent(typeof(RectTransform));
		header = (TextMeshPro)t.FindChild("Header").GetComponent(typeof(TextMeshPro));
		description = (TextMeshProUGUI)t.FindChild("Desc").GetComponent(typeof(TextMeshProUGUI));
		progress = (Slider)t.FindChild("Progress").GetComponent(typeof(Slider));
	}
	
	public virtual void OnEnable(){
		StartCoroutine(Anim());
	}
	public virtual void OnDisable(){}
	public virtual IEnumerator Anim(){
		BuildingComponent prevBuilding = null;
		// Components are collected once per coroutine start, inactive ones included, so children
		// added afterwards are not faded.
		var images = t.GetComponentsInChildren(typeof(Image), true);
		var texts = t.GetComponentsInChildren(typeof(TextMeshPro), true);
		var textUGUIs = t.GetComponentsInChildren(typeof(TextMeshProUGUI), true);
		for (;;) {
			if ((state == InfoPanelState.showing) || (state == InfoPanelState.hiding)) {
				// At a rate of 10 per second a full fade takes about 0.1 s; the clamp holds alpha
				// at exactly 1 or 0 so the state switch below can fire.
				alpha += Time.deltaTime * ((state != InfoPanelState.showing) ? (-1) : (1)) * 10;
				alpha = Mathf.Clamp01(alpha);
			    for (int k = 0; k < images.Length; k++) {
			    	var img = (Image)images[k];
					Color c = img.color;
					c.a = alpha;
					img.color = c;
			    }
			    
				for (int k = 0; k < texts.Length; k++) {
					var txt = (TextMeshPro) texts[k];
					Color c = txt.color;
					c.a = alpha;
					txt.color = c;
				}
				
				for (int k = 0; k < textUGUIs.Length; k++) {
					var txt = (TextMeshProUGUI) textUGUIs[k];
					Color c = txt.color;
					c.a = alpha;
					txt.color = c;
				}

				if ((alpha >= 1) && (state == InfoPanelState.showing)) state = InfoPanelState.show;
				else if ((alpha <= 0) && (state == InfoPanelState.hiding)) state = InfoPanelState.hide;
			}
			prevBuilding = this.building;	
			yield return null;	
		}
	}
	public virtual void Show(BuildingComponent b){
		StartCoroutine(Show(b, null));
	}
	public virtual IEnumerator Show(BuildingComponent b, Transform button){
		// waiting acts as a token: a later Show or Hide overwrites it, which ends this wait and
		// stops the panel from opening.
		waiting = b;
		float tmr = 0;
		while (tmr < 0.750f) {
			tmr += Time.deltaTime * 1;
			if (waiting != b) break;
			yield return null;
		}
		if (waiting == b) Showing(waiting, button);
	}
	public virtual bool Showing(BuildingComponent b, Transform button){
		string[] infoText = b.GetInfo();
		// An empty header means there is nothing to show; the state is left as it was and false is
		// returned.
		if (infoText[0] == string.Empty) return false;
		this.header.text = infoText[0];
		this.header.ForceMeshUpdate();
		this.description.text = infoText[1];
		this.description.ForceMeshUpdate();
		// Position comes from waiting, which equals b when reached through Show; local z is then
		// reset to 0.
		this.t.position = waiting.InfoPos;
		this.t.localPosition = new Vector3(this.t.localPosition.x, this.t.localPosition.y, 0);
		const int p = 10;
		// Width is the wider text plus 40 and height the description plus 57; texts 120 and 160
		// wide with a description 60 high give 200 by 117.
		Vector2 wh = new Vector2((Mathf.Max(header.preferredWidth, description.preferredWidth) + p) + 30, description.preferredHeight + 40 + p + 7);

		// The progress bar appears only when the building has a hook, no button was passed and the
		// building object is active; it then adds 20 to the height and sets a minimum width of
		// 200.
		progress.gameObject.active = ((b.InfoProgressHook != null) && (!button) && b.gameObject.activeSelf);
		if (progress.gameObject.active){
			b.InfoProgressHook(this.progress);
			wh.y = wh.y + 20;
			wh.x = Mathf.Max(wh.x, 200);
		}
		// The new size is set before the edge clamps below, which read it.
		this.t.sizeDelta = wh;
		Vector2 nr = Camera.main.GetComponent<tk2dCamera>().NativeResolution;
		Vector2 sr = new Vector2(Screen.width, Screen.height);
		float cr = nr.x / nr.y;
		float r = sr.x / sr.y;
		// nx is the screen aspect divided by the native aspect, so nr.x * nx / 2 is half the
		// native width widened to the screen's shape.
		float nx = r / cr;
		{
			// A negative x1 means the left edge is past the left bound, and the panel moves right
			// by that amount; the next block mirrors this for the right edge.
			float x1 = (((nr.x * nx) / 2) + this.t.position.x) - this.GetComponent<RectTransform>().sizeDelta.x / 2f;
			if (x1 < 0) this.t.position = new Vector3(this.t.position.x - x1, this.t.position.y, this.t.position.z);
		}
		{
			float x2 = (((nr.x * nx) / 2) - this.t.position.x) - this.GetComponent<RectTransform>().sizeDelta.x / 2f;
			if (x2 < 0) this.t.position = new Vector3(this.t.position.x + x2, this.t.position.y, this.t.position.z);
		}
		{
			// Keeps position.y plus the panel height at or below 384, moving the panel down by any
			// overflow.
			float y = 384 - this.t.position.y - this.GetComponent<RectTransform>().sizeDelta.y;
			if (y < 0) this.t.position = new Vector3(this.t.position.x, this.t.position.y + y, this.t.position.z);
		}
		
		// The fade restarts from fully transparent even if the panel was already visible.
		alpha = 0;
		
		building = b;
		state = InfoPanelState.showing;
		return true;
	}
	public virtual void Hide(){
		waiting = null;
		state = InfoPanelState.hiding;
	}
	public virtual void Main(){}

}
