/*
 * Moves a unit along a waypoint array to a target building, then runs the work it does there,
 * through the WalkState machine. Run builds the path, reserves a work point and sets walk. Each
 * UpdatePosition call advances the unit and, at the end of the path, either circles the building
 * outline (workpoint) or goes to work, which calls Reach. Reach then shows a cloud or runs
 * StartWork, AnimWork and StopWork. Fear interrupts a walk and sends the unit back to its own
 * building. The Pos setter keeps the transform, depth sorting and the haste effect in step with
 * the logical position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class Unit:MonoBehaviour {
	public float speed;//скорость передвижения
	
	public Animator animator;
	/// <summary>
	/// Logical 2D position; it is written only through the Pos setter, which mirrors it onto the
	/// transform.
	/// </summary>
	private Vector2 _pos=Vector2.zero;
	/// <summary>
	/// Normal order is walk, then workpoint (only if a work point was reserved), then work, then
	/// wait; UpdatePosition does nothing while in fear.
	/// </summary>
	public enum WalkState{
		wait,
		walk,
		work,
		workpoint,
		fear
	}
	public WalkState walkState=WalkState.wait;
	int[] _reservedResources=new int[0];
	public WayPoint[] path= new WayPoint[0];//путь
	WayPoint _previousPosition;//предыдущая точка пути 
	WayPoint _currentPosition;//текущая точка пути
	WayPoint _targetPosition;//целевая точка пути
	BuildingComponent _targetBuilding;//целевое здание
	Transform _model;//сам юнит
	Transform _shadow;
	/// <summary>
	/// Index into path of the point being walked toward; Run and GetOutOfOwnBuildingAnd set it to 1
	/// because path[0] is the point the unit starts from.
	/// </summary>
	int currentPoint=-1;//номер точки 
	float _workProgress=0;
	/// <summary>
	/// While set, walking speed is doubled; UpdatePosition clears it in any state other than walk,
	/// and Run clears it too.
	/// </summary>
	bool _fear;
	public UnitType unitType;
	public virtual void Init(){
	}
	public virtual int[] ReservedResources{
		get{return _reservedResources;}
		set{_reservedResources=value;}
	}
	public virtual void ReturnReservedResources(){
		print("возврат");
	}
	BuildingComponent _ownbuilding;
	public virtual BuildingComponent ownbuilding{
		get{return _ownbuilding;}
		set{_ownbuilding=value;}
	}
	public virtual Transform Model{
		get{
			// Looked up lazily and cached; the lookup is retried on each access while the child is
			// missing.
			if(!_model)_model=transform.FindChild("ModelHolder");
			return _model;
		}
	}
	public virtual Transform Shadow{
		get{
			if(!_shadow)_shadow=transform.FindChild("shadow");
			return _shadow;
		}
	}
	public virtual WayPoint PreviousPosition{//точка пути расположенная ДО текущей
		get{
			return _previousPosition==null?_currentPosition:_previousPosition;
		}
	}
	public virtual WayPoint CurrentPosition{//текущая точка пути
		get{
			return _currentPosition;
		}
		set{
			// The previous point changes only when a different waypoint is assigned, so assigning
			// the same point again keeps the real predecessor.
			if(value!=_currentPosition)_previousPosition=_currentPosition;
			_currentPosition=value;
		}
	}
	public virtual float WorkProgress{
		get{return _workProgress;}
		set{_workProgress=value;}
	}
	public virtual WayPoint TargetPosition{//целевая точка пути
		get{
			return _targetPosition;
		}
		set{
			_targetPosition=value;
		}
	}
	/// <summary>
	/// Yaw tween with no wrap handling: from -1 means start at the model's current yaw, and the
	/// tween lasts 1/speed seconds (speed 2 gives 0.5 s); Vector3.Lerp clamps t, so the last frame
	/// lands on to.
	/// </summary>
	public virtual IEnumerator Rotate(int from,int to, float speed){
		if(from==-1)from=(int)Model.localEulerAngles.y;
		float tmr=0;
		while(tmr<1){
			tmr+=Time.deltaTime*speed;
			Model.localEulerAngles=Vector3.Lerp(new Vector3(0,from,0),new Vector3(0,to,0),tmr);
			yield return null;
		}
	}
	/// <summary>
	/// Builds a comma-separated list of waypoint indexes, with "&lt;null&gt;" for empty slots and
	/// an empty string for an empty array.
	/// </summary>
	public virtual string WPToString(WayPoint[]wps){
		string str=string.Empty;
		foreach(WayPoint wp in wps){
			str+=(str!=string.Empty?", ":string.Empty)+(wp==null?"<null>":wp.Index.ToString());
		}
		return str;
	}
	private ParticleSystem _speedup_fx;
	public virtual ParticleSystem SpeedupFX{
		get{return _speedup_fx;}
	}
	private Transform _speedup_x4_fx;
	public virtual void Awake(){
		// The "speed" child is required here; it is moved up to the unit's parent so it is not
		// scaled with the unit, which is why Pos moves it by hand and OnDestroy destroys it.
		_speedup_fx=(ParticleSystem)transform.FindChild("speed").GetComponent(typeof(ParticleSystem));
		_speedup_x4_fx=transform.FindChild("speedup_x4");
		if(_speedup_fx)_speedup_fx.transform.SetParent(transform.parent);
		animator=(Animator)GetComponentInChildren(typeof(Animator));
		if(!animator)Debug.Log("Animator юнитане найден");
	}
	public virtual void OnDisable(){
		if(SpeedupFX && SpeedupFX.isPlaying)SpeedupFX.Stop();
		if(_speedup_x4_fx && _speedup_x4_fx.active)_speedup_x4_fx.active=false;
	}
	public float aa;//угол при подходе к строению с WorkPoint
	public WorkPoint workP;//WasteBuilding
	public bool circleMove=false;
	/// <summary>
	/// Returns early while the unit is scaled away from one (also stopping the haste effect) or
	/// while a cloud is shown.
	/// </summary>
	public virtual void UpdatePosition(){
		if(transform.localScale!=Vector3.one){
			if(SpeedupFX && SpeedupFX.isPlaying)SpeedupFX.Stop();
			return;
		}
		if(iUI.instance.ActiveCloud)return;
		
		// dist defaults to 2, meaning not yet at the building; on the last segment it becomes the
		// truncated ellipse value xx²/c² + yy²/d², e.g. extents 4x2 and offset (2,1) give
		// 0.25+0.25=0.5, truncated to 0, so the unit counts as inside.
		int dist=2;//дистанция до точки чтобы все оставалось по прежнему		
		int dist_to_target=0;
		try{
			// The distance is truncated to int, so arrival (≤1) means under 2 units away; an
			// out-of-range currentPoint is caught and logged, leaving 0.
			if(path.Length>0)dist_to_target=(int)Vector2.Distance(path[currentPoint].Pos,Pos);
		}catch(Exception e){
			print(string.Format("{0} - {1} - {2}",path.Length,WPToString(path),this));
		}
		
		bool speedup=BonusController.instance.IsActiveBonus(BonusType.haste);//начальное_ускорение
		if(walkState!=WalkState.walk)_fear=false;
		switch(walkState){
		case WalkState.walk:
			if(currentPoint<path.Length){
					// Speed is doubled by the haste bonus or by fear.
					Pos=Vector2.MoveTowards(Pos,path[currentPoint].Pos,Time.deltaTime*speed*(speedup || _fear?2:1));
					if(currentPoint==path.Length-1 && _targetBuilding){
						Vector2 cb=_targetBuilding.PosBuilding+(Vector2)_targetBuilding.Bounds.center;
						float a,b,c,d;
						float xx=Pos.x-cb.x;
						float yy=Pos.y-cb.y;
						c=_targetBuilding.Bounds.extents.x;
						d=_targetBuilding.Bounds.extents.y;
						a=c*c;
						b=d*d;
						dist=(int)((xx*xx/a)+(yy*yy/b));
					}
					if(SpeedupFX){
						if(speedup && !SpeedupFX.isPlaying){
							SpeedupFX.Play();
							SpeedupFX.enableEmission=true;
						}else if(!speedup && SpeedupFX.isPlaying){
							SpeedupFX.Stop();
							SpeedupFX.enableEmission=false;
						}
					}
					if(BonusController.instance.IsActiveBonus(BonusType.speedup_x4) && !_speedup_x4_fx.active){
						_speedup_x4_fx.active=true;
					}else if(!BonusController.instance.IsActiveBonus(BonusType.speedup_x4) && _speedup_x4_fx.active){
						_speedup_x4_fx.active=false;
					}
					// Turns the model toward the current segment's direction; when the two yaws
					// differ by more than 180, the larger is reduced by 360 so the lerp turns the
					// short way, e.g. 350 to 10 becomes -10 to 10.
					if(currentPoint>0){
						try{
							Vector2 a=path[currentPoint-1].Pos;
							Vector2 b=path[currentPoint-0].Pos;
							
							float from=Model.localEulerAngles.y;
							float to=axiTools.Angle(a,b);
							if(!(Mathf.Abs(from-to)<=180)){
								if(from==Mathf.Max(from,to))from-=360;else to-=360;
							}
							float rot=Mathf.Lerp(from,to,Time.deltaTime*10);
							Model.localEulerAngles=new Vector3(
								Model.localEulerAngles.x, 
								rot, 
								Model.localEulerAngles.z
								);
						}catch(Exception e){
							Debug.Log(string.Format("{0} - {1} - {2}",path.Length,currentPoint,e));
						}
					}
					// On reaching a point, records it and advances; if the next point belongs to a
					// building with a MoveComponent, Fear starts for the target building and this
					// update stops.
					if(dist_to_target<=1){
							CurrentPosition=path[currentPoint];
						currentPoint++;
						if(currentPoint>=path.Length)TargetPosition=null;else{
							BuildingComponent wp_cp=WayPointsController.instance.Connected(path[currentPoint]);
							if(wp_cp){
								MoveComponent mc=(MoveComponent)wp_cp.GetComponent(typeof(MoveComponent));
								if(mc){
									StartCoroutine(Fear(_targetBuilding));
									return;
								}
							}
						}
					}
			}
			// Path used up, or inside the building ellipse: snap to the last point, then go
			// circling if a work point is held, otherwise to work.
			if(currentPoint>=path.Length || dist<1){//если DISTANSE на маленькое расстояние
				if(path.Length>0)CurrentPosition=path[path.Length-1];//телепорт
				if(dist<1){
					TargetPosition=null;
					if(workP!=null){
						// Start angle around the building centre; if it is past the work point's
						// angle, 360 is taken off so aa climbs up to it, e.g. 300 against 90
						// becomes -60 and sweeps 150 degrees.
						aa=axiTools.Angle(_targetBuilding.PosBuilding+(Vector2)_targetBuilding.Bounds.center,Pos);
						if(aa>workP.angle)aa-=360;
						walkState=WalkState.workpoint;
						return;
					}
				}
				walkState=WalkState.work;
			}
			break;//case WalkState.walk:
		// Switches to wait before Reach so Reach runs once per arrival.
		case WalkState.work:
			walkState=WalkState.wait;
			Reach(_targetBuilding);
			break;//case WalkState.work:
		case WalkState.workpoint:
			if(aa<workP.angle){
				float x=_targetBuilding.Bounds.extents.x;
				float y=_targetBuilding.Bounds.extents.y;

				// Angular step grows with speed squared over four times an expression of the
				// extents, doubled by haste; the position is placed on the ellipse around the
				// building's Pos, and the model faces aa+90.
				aa+=Time.deltaTime*(speed*speed/(4*(((Mathf.PI*x*y)+(x-y))/(x+y))))*(speedup?2:1);
				Pos=_targetBuilding.Pos+new Vector2(Mathf.Sin(aa*Mathf.PI/180f)*x,Mathf.Cos(aa*Mathf.PI/180f)*y);
				float angle=aa+90;
				Model.localEulerAngles=new Vector3(Model.localEulerAngles.x,angle,Model.localEulerAngles.z);
			}else{
				walkState=WalkState.work;
			}
			break;
		case WalkState.fear:
			break;
		}
	}
	/// <summary>
	/// Null buildings and Soldiers return at once. Other units clear their path, send other units
	/// holding the building's points to Wait, return resources, wait about one second, then Run
	/// home; _fear is set after Run because Run clears it.
	/// </summary>
	public virtual IEnumerator Fear(BuildingComponent b){
		if(!b)yield break;
		Soldier _s=this as Soldier;
		if(_s){
			yield break;
		}
		walkState=WalkState.fear;
		path=new WayPoint[0];
		
		
		WorkPoint[] workPoints=(!b.Fire)?b.building.LevelParams[b.Level].WorkPoints:b.building.LevelParams[b.Level].FirePoints;
		if(workPoints.Length>0){
			foreach(WorkPoint wp in workPoints){
				if(wp.WaitingFor && wp.WaitingFor!=this){
					Worker _w=wp.WaitingFor as Worker;
					Taxman _tax=wp.WaitingFor as Taxman;
					Counselor _couns=wp.WaitingFor as Counselor;
					if(_w)StartCoroutine(_w.Wait());
					if(_tax)StartCoroutine(_tax.Wait());
					if(_couns)StartCoroutine(_couns.Wait());
				}
			}
		}
		b.WaitingFor=null;
		UnitStack.instance.DelStackInfo(b);
		Worker w=this as Worker;
		Taxman tax=this as Taxman;
		Counselor couns=this as Counselor;
		if(w){
			w.CurrentState=Worker.State.Fear;
			GameController.instance.AddResources(b);
		}
		if(couns){
			couns.CurrentState=Counselor.State.Fear;
			GameController.instance.AddResources(b);
		}
		if(tax){
			tax.CurrentState=Taxman.State.Fear;
			GameController.instance.AddResources(b);
		}
		float tmr=0;
		while(tmr<1){//выбежать из дома
			tmr+=Time.deltaTime;
			yield return null;
		}
		Run(ownbuilding,false);
		_fear=true;
	}
	public virtual void Reach(BuildingComponent b){
		Reach(b,false);
	}
	/// <summary>
	/// When the own building is reached on a walked path, that path is stored in LastWalk before
	/// the path is cleared; a null building stops after the clear.
	/// </summary>
	public virtual void Reach(BuildingComponent b,bool test){
		//агрегация
		if(b==ownbuilding && path.Length>0)UnitsController.instance.LastWalk[b]=path;
		//
		path=new WayPoint[0];

		if(!b)return;
		if(test)print("Приехали к "+b);
		UnitStack.instance.DelStackInfo(b);
		b.UnitReached(this);
		if(b.building.Name.ToLower()=="trader")((Animator)b.GetComponentInChildren(typeof(Animator))).Play("Talk");
		else if(b.building.Name.ToLower()=="market"){
			if(b.Level>0){
				((Animator)b.GetComponentInChildren(typeof(Animator))).Play("Talk");
				bgMusic.inst.playforce("market_mumbling");
				(this as Worker).playTalkEffect();
			}
		}else
			if(b as BonusBuilding && b.Level==0)bgMusic.inst.playforce("market_mumbling");
		// A cloud with Period 0 on a building that is not burning is shown instead of starting
		// work.
		if(!b.Fire && b.building.LevelParams[b.Level].cloud!=null && b.building.LevelParams[b.Level].cloud.Period==0)iUI.instance.ShowCloud(b,this);
		else StartWork(b);
	}
	public virtual void StartWork(BuildingComponent b){
		// The work animation runs only if the building accepts the unit.
		if(b.UnitStartWork(this))StartCoroutine(AnimWork(b));
	}
	/// <summary>
	/// Lasts the level's Time, or 5 on fire; the timer stops while gamePaused2 is set and runs four
	/// times faster under speedup_x4 (10 becomes 2.5 s). With a time of 0 the loop is skipped and
	/// StopWork runs at once.
	/// </summary>
	public virtual IEnumerator AnimWork(BuildingComponent b){
		_workProgress=0;
		int time=(!b.Fire)?b.building.LevelParams[b.Level].Time:5;
		if(time>0)StartCoroutine(iUI.instance.ShowProgress(b,this));
		float tmr=0;
		while(tmr<time){
			if(!GameController.instance.gamePaused2)tmr+=Time.deltaTime*((!BonusController.instance.IsActiveBonus(BonusType.speedup_x4))?1:4);
			_workProgress=tmr/time;
			yield return null;
		}
		StopWork(b);
	}
	public virtual void StopWork(BuildingComponent b){
		b.UnitStopWork(this);
		if(b.building.Name.ToLower()=="trader")((Animator)b.GetComponentInChildren(typeof(Animator))).Play("Idle");
		else if(b.building.Name.ToLower()=="market"){
			((Animator)b.GetComponentInChildren(typeof(Animator))).Play("Idle");
			(this as Worker).stopTalkEffect();
		}
	}
	public virtual Vector2 Pos{
		get{return _pos;}
		set{
			_pos=value;
			transform.position=new Vector3(_pos.x,_pos.y,transform.position.z);
			// Depth is y*10, so units higher on screen sort further back.
			transform.localPosition=new Vector3(transform.localPosition.x,transform.localPosition.y,_pos.y*10);//сортировка в линию по z
			if(SpeedupFX)SpeedupFX.transform.position=transform.position;
		}
	}
	/// <summary>
	/// Returns false when the building, the current point or the building's connected point is
	/// missing.
	/// </summary>
	public virtual bool Run(BuildingComponent b,bool work){
		if(b && CurrentPosition!=null && b.ConnectedPoint!=null){
			WayPoint[] p=null;
			// Already at the own building's point: the unit is placed on the building outline, and
			// Reach runs as WorkOwnBuildingAnd's finish callback, so it runs even when no exit
			// path exists.
			if(CurrentPosition==b.ConnectedPoint && b==ownbuilding){
				_targetBuilding=b;//ждать вне дома
				if(work)b.WaitingFor=this;
				Worker worker=this as Worker;
				Aerin aerin=this as Aerin;
				Griffin griffin=this as Griffin;
				if(worker)worker.CurrentState=Worker.State.GoBack;else if(aerin)aerin.CurrentState=Aerin.State.GoBack;else if(griffin)griffin.CurrentState=Griffin.State.GoBack;
				WorkOwnBuildingAnd(()=>Reach(b),()=>{},()=>{});
			}else{
				TargetPosition=b.ConnectedPoint;
				if(currentPoint>=path.Length)path=new WayPoint[0];//a path walked to its end: the unit stands at CurrentPosition
				// Mid-walk, the new route is searched from the point just left (currentPoint-1).
				if(path.Length>0){
					if(this.path[currentPoint-1]==b.ConnectedPoint){
						p=new WayPoint[]{b.ConnectedPoint};
					}
					else p=WayPointsController.instance.GetShortestPath(this.path[currentPoint-1],b.ConnectedPoint,this);
				}
				else p=WayPointsController.instance.GetShortestPath(CurrentPosition,b.ConnectedPoint,this);

				// Reserves the first free work point (fire points while burning) by writing this
				// unit into its WaitingFor.
				workP=null;
				WorkPoint[] workPoints=(!b.Fire)?b.building.LevelParams[b.Level].WorkPoints:b.building.LevelParams[b.Level].FirePoints;
				if(workPoints.Length>0){
					foreach(WorkPoint wp in workPoints){
						if(!wp.WaitingFor){
							wp.WaitingFor=this;
							workP=wp;
							break;
						}
					}
				}
				_targetBuilding=b;
				// If the new route's second point is the point being walked toward, it is used as
				// is; otherwise that point is put in front, so path[0] is where the unit was
				// heading.
				if(this.path.Length>0){
					if(p.Length>1 && p[1]==this.path[currentPoint])this.path=p;else
					this.path=(WayPoint[])RuntimeServices.AddArrays(typeof(WayPoint),new WayPoint[]{this.path[currentPoint]},p);
					CurrentPosition=this.path[0];
					TargetPosition=this.path[1];
				}else this.path=p;
				
				// Walking resumes toward path[1].
				currentPoint=1;
				if(work){
					b.WaitingFor=this;//состояние что юнит идет к зданию для призодства/сбора
					UnitStack.instance.AddStackNow(b);
				}
				walkState=WalkState.walk;
				_fear=false;
				return true;
			}
		}
		return false;
	}
	public virtual BuildingComponent TargetBuilding{
		get{return _targetBuilding;}
	}
	/// <summary>
	/// Sums segment lengths; arrays shorter than two give 0.
	/// </summary>
	public virtual float GetPathLength(WayPoint[] wps){
		float result=0;
		for(int i=1;i<wps.Length;i++){
			result+=Vector2.Distance(wps[i-1].Pos,wps[i].Pos);
		}
		return result;
	}
	/// <summary>
	/// Returns the first two-step route from the own building's point through neighbours not
	/// attached to a building, in neighbour order; returns null if there is none or no connected
	/// point.
	/// </summary>
	public virtual WayPoint[] GetSomePath(){
		WayPoint wp_own=ownbuilding.ConnectedPoint;
		if(wp_own==null) return null;
		foreach(WayPoint wp_neib2 in wp_own.ConnectedWayPoints){
			if(!WayPointsController.instance.Connected(wp_neib2)){
				foreach(WayPoint wp_neib3 in wp_neib2.ConnectedWayPoints){
					if(!WayPointsController.instance.Connected(wp_neib3)){
						return new WayPoint[]{wp_own,wp_neib2,wp_neib3};
					}	
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Staggers units leaving the same point: idx counts this building's units standing at path[0]
	/// that come before this unit in the list, and each walks 0.3+0.2*idx seconds (the third walks
	/// 0.7 s). finish runs after success or fail.
	/// </summary>
	public virtual IEnumerator GetOutOfOwnBuildingAnd(Action finish,Action success,Action fail){
		WayPoint[] _path=GetSomePath();
		if(_path!=null){
			if(success!=null)success();
			path=_path;
			Unit[] units=UnitsController.instance.Units(ownbuilding);
			int idx=0;
			foreach(Unit u in units){
				if(u.CurrentPosition==path[0]){
					if(u==this)break;
					else {idx++;}
				}

			}
			currentPoint=1;
			walkState=WalkState.walk;
			float tmr=0;
			while(tmr<0.3f+idx*0.2f){
				tmr+=Time.deltaTime;
				UpdatePosition();
				yield return null;
			}
		}else{
			if(fail!=null)fail();
		}
		if(finish!=null)finish();
	}
	/// <summary>
	/// Places the unit on the building's bounds ellipse at the angle of the first exit segment,
	/// facing back toward the building (ru-180); all callbacks run synchronously.
	/// </summary>
	public virtual void WorkOwnBuildingAnd(Action finish,Action success,Action fail){
		WayPoint[] p=GetSomePath();
		if(p!=null){
			if(success!=null)success();
			
			Vector2 a=p[0].Pos;
			Vector2 b=p[1].Pos;
			float ru=axiTools.Angle(a,b);

			Vector2 cb=ownbuilding.PosBuilding+(Vector2)ownbuilding.Bounds.center;//building position
			Pos=cb+
						new Vector2(
							Mathf.Sin(ru*Mathf.PI/180)*ownbuilding.Bounds.extents.x,
							Mathf.Cos(ru*Mathf.PI/180)*ownbuilding.Bounds.extents.y
						);

			float an=ru-180;
			Model.localEulerAngles=new Vector3(Model.localEulerAngles.x,an,Model.localEulerAngles.z);

		}else{
			if(fail!=null)fail();
		}
		if(finish!=null)finish();
	}
	public virtual void OnDestroy(){
		// The effect is no longer a child, so it has to be destroyed explicitly.
		if(_speedup_fx)GameObject.Destroy(_speedup_fx.gameObject);
	}
}
