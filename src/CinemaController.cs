using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the level's cinemations: Show(name) runs the named one (if the level has it) for its
/// length in seconds (and on while a dialogue is open), starting each event at its start second; a
/// camera move also zooms the main camera from its start scale to its end scale. While one plays, the game is
/// paused and only the cinema figures are updated (UpdateUnitBuildings).
/// </summary>
[System.Serializable]
public class CinemaController : MonoBehaviour {
	[System.NonSerialized]
	public static CinemaController instance;
	[System.Serializable]
	public class Cinemation {
		public string name;
		public int timeLength;
		public List<CinemaEvent> cinema = new List<CinemaEvent>();
	}
	public Cinemation[] cinemations = new Cinemation[0];
	int _playing = 0;
	public virtual void Awake(){
		instance=this;
	}
	public virtual bool IsPlaying{
		get{return _playing>0;}
	}
	public virtual void Clear(){
		StopAllCoroutines();
		_playing=0;
		cinemations=new Cinemation[0];
	}
	public virtual Cinemation AddCinema(string name, int length){
		Cinemation c=new Cinemation();
		c.name=name;
		c.timeLength=length;
		List<Cinemation> l=new List<Cinemation>(cinemations);
		l.Add(c);
		cinemations=l.ToArray();
		return c;
	}
	public virtual void Show(string name){
		foreach(Cinemation c in cinemations) if(c.name==name){StartCoroutine(Play(c));return;}
	}
	public virtual IEnumerator Play(Cinemation c){
		_playing++;
		List<CinemaEvent> started=new List<CinemaEvent>();
		float tmr=0;
		while(true){
			foreach(CinemaEvent e in c.cinema)
				if(e.start<=tmr && !started.Contains(e)){started.Add(e);StartCoroutine(PlayEvent(e));}
			// An open dialogue holds the cinema until the player closes it.
			if(tmr>=c.timeLength && !Dialogue.instance.IsShown()) break;
			tmr+=Time.deltaTime;
			yield return null;
		}
		_playing--;
	}
	public virtual IEnumerator PlayEvent(CinemaEvent e){
		if(e.type==cinemaTypes.dialogue) Dialogue.instance.CinemaShow(e.dialogueText);
		else if(e.type==cinemaTypes.cameraMove){
			Transform cam=Camera.main.transform;
			tk2dCamera zoom=(tk2dCamera)cam.GetComponent(typeof(tk2dCamera));
			float tmr=0;
			while(tmr<1){
				tmr=e.length>0?tmr+Time.deltaTime/e.length:1;
				Vector2 p=Vector2.Lerp(e.camStartPos,e.camEndPos,tmr);
				cam.position=new Vector3(p.x,p.y,cam.position.z);
				zoom.ZoomFactor=Mathf.Lerp(e.camStartScale,e.camEndScale,tmr);
				yield return null;
			}
		}
		else if(e.type==cinemaTypes.unitMove){
			ICinemaUnit u=GetUnit(e.unitType);
			if(u==null) yield break;
			if(e.gptype!=-1) u.GameplayUnitType=e.gptype;
			if(e.gpback!=-1) u.GameplayUnitBack=e.gpback;
			WayPointsController w=WayPointsController.instance;
			if(e.unitAnimType==unitAnimTypes.stay) u.Stay(w.GetByIndex(e.unitStartWP));
			else if(e.unitAnimType==unitAnimTypes.go) u.Run(w.GetByIndex(e.unitStartWP),w.GetByIndex(e.unitEndWP));
			else if(e.unitAnimType==unitAnimTypes.anim) u.SetState(e.unitAnimation);
			else if(u is UnitComponent) StartCoroutine(((UnitComponent)u).Rotate(e.unitRotateFrom,e.unitRotateTo,1));
			else if(u is MoveComponent) StartCoroutine(((MoveComponent)u).Rotate(e.unitRotateFrom,e.unitRotateTo,1));
		}
	}
	/// <summary>
	/// The cinema figure named unitType: a building of that name (object or config name) that is a
	/// UnitComponent or carries a MoveComponent.
	/// </summary>
	public virtual ICinemaUnit GetUnit(string unitType){
		foreach(BuildingComponent b in BuildingsController.instance.Buildings){
			if(b.name!=unitType && b.building.Name!=unitType) continue;
			ICinemaUnit u=b as ICinemaUnit;
			if(u==null) u=b.GetComponent(typeof(MoveComponent)) as ICinemaUnit;
			if(u!=null) return u;
		}
		return null;
	}
	/// <summary>
	/// Moves the cinema figures while the game is paused for the cinema.
	/// </summary>
	public virtual void UpdateUnitBuildings(){
		foreach(BuildingComponent b in BuildingsController.instance.Buildings)
			if(((b as ICinemaUnit)!=null || b.GetComponent(typeof(MoveComponent))) && b.UpdateState!=null) b.UpdateState();
	}
}
