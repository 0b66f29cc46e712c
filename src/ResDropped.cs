/*
 * Animates one dropped resource pickup and credits it to the player. Init resets state, sets the
 * sprite and starts Animate, which throws the child sprite out in a bouncing arc, then waits until
 * the pointer enters or five seconds pass. FlyAway then moves the sprite to the matching counter
 * on the upper panel, adds perOne units through iUI and deactivates the object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResDropped : MonoBehaviour {
	bool mouseover;
	int resType;
	bool usesound;
	float delay;
	clickable c;
	int perOne;
	public virtual void Start () {
		c = (clickable)transform.GetChild(0).GetComponent(typeof(clickable));
		// Entering the child's clickable sets mouseover, which ends Animate's loops early; it
		// stays disabled until 0.75 s into the arc.
		c.OnIn = delegate { MouseIn(); };
		c.enabled = false;
	}
	public virtual void Init (int r, bool sound, float d, int perOneAmount) {
		mouseover = false; resType = 0; usesound = false; delay = 0;
		if (c) c.enabled = false;
		SetResource(r);
		UseSound(sound);
		SetDelay(d);
		perOne = perOneAmount;
		StartCoroutine_Auto(Animate());
	}

	public virtual void SetDelay (float d) {	delay = d;	}
	public virtual void UseSound (bool sound) {	usesound = sound;	}
	public virtual void SetResource (int r) {	
		resType = r;
		SpriteRenderer sprite = (SpriteRenderer)transform.GetChild(0).GetComponent(typeof(SpriteRenderer));
		// The same index order is used by resnames in FlyAway and by the six-slot array passed to
		// AddResources.
		string[] names = new string[] {"wood","food","crystal","water","alchemy","coin"};
		sprite.sprite = (Sprite)Resources.Load("Art/ResoursesUI/"+names[r], typeof(Sprite));
		
	}
	
	public virtual IEnumerator Animate () {
		if(usesound) bgMusic.inst.playforce("drop_resource",2);
		Transform t = transform.GetChild(0);
		t.localPosition = new Vector3(0,0,-100);
		if(delay>0) yield return new WaitForSeconds(delay);
		// Angle lies between 120 and 240 degrees; with x from sine and y from cosine, y ends at
		// most -0.5 times len, so the drop lands below its start, to either side.
		float angle = (120+ Random.value*120)*Mathf.PI/180;
		float len = 25 + Random.value*10;
		float dtm = 0;
		float vertical = 0;
		if(GameController.instance.LevelName=="mslevel7"&&resType==0) StartCoroutine_Auto(Tutorial.instance.L07_6(MouseOver));
		while(dtm<1 && !mouseover){
			dtm+=Time.deltaTime;
			t.localPosition = new Vector3( Mathf.Lerp(0,Mathf.Sin(angle)*len,dtm), Mathf.Lerp(0,Mathf.Cos(angle)*len,dtm), t.localPosition.z);
			// Three decaying hops: height is |sin(3πt)| scaled from 30 down to 0, e.g. 15 at t =
			// 0.5, where the sine's magnitude is 1.
			vertical = Mathf.Abs(Mathf.Sin(dtm*3*Mathf.PI))*Mathf.Lerp(30,0,dtm);
			t.localPosition = new Vector3( t.localPosition.x, t.localPosition.y + vertical, t.localPosition.z);
			if(dtm>0.75f && !this.c.enabled) this.c.enabled = true;
			yield return null;
			
		}
		// Snaps to the centre of a whole unit, e.g. 12.3 becomes 12.5.
		t.localPosition = new Vector3( Mathf.RoundToInt(t.localPosition.x) + 0.5f, Mathf.RoundToInt(t.localPosition.y) + 0.5f, t.localPosition.z);
		dtm = 0;
		while(dtm<5 && !mouseover){
			dtm+=Time.deltaTime;
			yield return null;
			
		}
		StartCoroutine_Auto(FlyAway());
	}
	public virtual void MouseIn () {	mouseover = true;	}
	
	public virtual bool MouseOver () {	return mouseover;	}

	public virtual IEnumerator FlyAway () {	
		mouseover = true;
		string[] resnames = new string[]{"r1","r2","r3","r4","r5","happines"};
		float tmr = 0;
		Transform t = transform.GetChild(0);
		Vector3 from = t.position;
		Vector3 to = iUI.instance.root.FindChild("upperPanel/panel/"+resnames[resType]).position;
		to.z=from.z; 
		while(tmr<1){
			// Doubling the time step makes the flight take half a second.
			tmr+=Time.deltaTime*2;
			t.position = Vector3.Slerp(from,to,tmr);
			yield return null;
			
		}
		if(!gameObject) yield break;
		int[] r = new int[6];
		r[resType] = 1*perOne;
		iUI.instance.AddResources(r);
		Destroy();
	}
	/// <summary>
	/// Credits a single unit at once, without the flight or perOne.
	/// </summary>
	public virtual void FastAway () {	
		int[] r = new int[6];
		r[resType]=1;
		iUI.instance.AddResources(r);
		Destroy();
	}
	public virtual int ResType { get{return resType;}} 

	public virtual void Destroy () {		
		gameObject.SetActive(false);
	}
	public virtual void Main () {
	}
}
