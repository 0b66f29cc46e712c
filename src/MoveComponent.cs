/*
 * Moves a figure along waypoint paths by replacing the sibling BuildingComponent's UpdateState and
 * Delete callbacks. Run gets a shortest path from WayPointsController and enters the "Run" state.
 * Each updateState call then moves the gameplay unit or the building toward the current point,
 * eases the 3D model's yaw, and blends depth from the points' Order values. When the final point
 * is reached, Reach handles an out-and-back trip: at the out point the figure waits and then heads
 * home, and at home it re-enables its colliders and reports the return.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/***
MoveComponent используется для перемещения фигурки в игре. Скрипт получает задание перейти по пути построенному из вершин Waypoints и двигается. Когда он переходит на очередную точку, то в 
BuildingComponent вставляется очередной Waypoint.
***/

[System.Serializable]
public class MoveComponent : MonoBehaviour, ICinemaUnit
{
	
	public int home = -1;
	public int @out = -1;
	/// <summary>
	/// Seconds WaitAndReturn waits at the out point; -1 means the figure never returns.
	/// </summary>
	public int time = 5;
	
	/// <summary>
	/// Start overwrites this with 250, so the serialized value has no effect.
	/// </summary>
	public float speed = 50;
	
	public string[] UnitStates;
	public string unitState;
	
	public WayPoint[] path = new WayPoint[0];
	
	/// <summary>
	/// One-based: the current target is path[currentPoint-1], and updateState treats 0 as 1.
	/// </summary>
	private int _currentPoint;
	private bool updatingPosition = false;

	private Unit gameplayunit;
	
	
	private BuildingComponent bc;

	private Animator animator;

	
	public virtual void Awake()
	{
		
		bc = (BuildingComponent)GetComponent(typeof(BuildingComponent));

	}
	
	public virtual void Start()
	{
		speed = 250;
		// The previous callback is kept so updateState can call it first and the building's own
		// per-frame logic still runs.
		if(bc.UpdateState!=null) prevUpdateState = bc.UpdateState;
		bc.UpdateState = updateState;
		// Redirected so that deleting the building makes the figure flee instead.
		bc.Delete = Delete;
		
		animator = (Animator)transform.GetComponentInChildren(typeof(Animator));
	}

	
	public virtual object GameplayUnit
	{
		get
		{
			return gameplayunit;
		}
		set
		{
			gameplayunit = (Unit)value;
		}
	}
	
	
	public virtual int currentPoint
	{
		get{
			return _currentPoint;
		}
		set{
			_currentPoint = value;
		}
	}
	
	
	public virtual string CurrentState
	{
		get{
			return unitState;
		}
		set{
			unitState = value;
		}
	}
	
	private UpdateState_d prevUpdateState = null;
	public virtual void  updateState (){
		if(prevUpdateState!=null) prevUpdateState();
		
		
			// While the editor is active and no cinema is playing, movement is frozen; only the
			// chained callback runs.
			if(GameModes.instance.EditorDisabled==false && EditorController.instance!=null && EditorController.instance.Active==true && CinemaController.instance.IsPlaying==false) return;
			if(CurrentState=="Run"){
				float distance;
				if(currentPoint<=path.Length){
					currentPoint = (currentPoint!=0)?(currentPoint):(1);
					// Moves the gameplay unit when one is set; GameplayUnitType here always
					// returns null, so the "type 1" test never excludes it. Example: speed 250 and
					// deltaTime 0.02 give at most 5 units per frame.
					distance = Vector2.Distance(path[currentPoint-1].Pos,( (gameplayunit && !object.Equals(GameplayUnitType, 1)) ? gameplayunit.Pos : bc.Pos));
					if (gameplayunit && !object.Equals(GameplayUnitType, 1))gameplayunit.Pos = Vector2.MoveTowards((gameplayunit.Pos),path[currentPoint-1].Pos,Time.deltaTime*speed);
					else bc.Pos = Vector2.MoveTowards((bc.Pos),path[currentPoint-1].Pos,Time.deltaTime*speed);
					Vector2 prev = new Vector2();
					Vector2 next = new Vector2();
					int prevOrder = 0, nextOrder=0;
					float cur = 0.0f, target = 0.0f ;
					
					try{
						// prev is the point before the target, clamped to index 0. At currentPoint
						// 1, prev and next are both path[0], so dist is 0.
						prev = path[(currentPoint-2>0)?(currentPoint-2):(0)].Pos;
						next = path[currentPoint-1].Pos;
						
						// Order values are negated to become local z.
						prevOrder = -path[(currentPoint-2>0)?(currentPoint-2):(0)].Order;
						nextOrder = -path[currentPoint-1].Order;
						
						cur = bc.ob3D.localEulerAngles.y;
						target = axiTools.Angle(prev, next);
						
					}catch(System.Exception){
						}
					// Wrap example: cur 350 and target 10 differ by 340, and cur is the larger, so
					// cur becomes -10 and the turn goes through 0 instead of through 180.
					if(Mathf.Abs(cur - target)>180){
						if(cur == Mathf.Max(cur, target)){
							cur -= 360;
						}else{
							target -= 360;
						}
					}
					// Each frame closes a deltaTime*10 fraction of the remaining gap, which is
					// about one sixth at 60 fps.
					float ang = Mathf.Lerp(cur,target, Time.deltaTime * 10);
					bc.Angle3D = ang;
					
					
					float dist = Vector2.Distance(prev, next);
					
					if(gameplayunit && !object.Equals(GameplayUnitType, 1)){
						// Progress is 1 - distance/dist, with distance measured before this
						// frame's move. Example: dist 100 and distance 25 give 0.75 of the way
						// from prevOrder to nextOrder.
						var OrderZ = Mathf.Lerp(prevOrder, nextOrder, (dist!=0)?(1-distance/dist):(1));
						Vector3 prevPos = gameplayunit.transform.localPosition;
						prevPos.z = OrderZ;
						gameplayunit.transform.localPosition = prevPos;
					}else{
						var OrderZ = Mathf.Lerp(prevOrder, nextOrder, (dist!=0)?(1-distance/dist):(1));
						Vector3 prevPos = transform.localPosition;
						prevPos.z = OrderZ;
						transform.localPosition = prevPos;
					}
					// Within 1 unit the point counts as reached: it is recorded, the index
					// advances, and Reach gets the point just reached, which is now at
					// currentPoint-2.
					if(distance <= 1){
						if((gameplayunit && !object.Equals(GameplayUnitType, 1)))gameplayunit.CurrentPosition = path[currentPoint-1];
						else bc.ConnectedPoint = path[currentPoint-1];
						currentPoint++;
						StartCoroutine(Reach(path[currentPoint-2]));
					}
				}
			
			}
		
		
		
	}
	/// <summary>
	/// Resets z to 0, then lerps yaw from "from" (-1 means the current yaw) to "to" over about
	/// 1/speed seconds; speed 2 takes about half a second.
	/// </summary>
	public virtual IEnumerator  Rotate (int from, int to, float speed){
		
		var prevPos = transform.localPosition;
		prevPos.z = 0;
		transform.localPosition = prevPos;
		
		
		if(from == -1){
			from = (int)bc.ob3D.localEulerAngles.y;
		}
		var tmr = 0.0f;
		while(tmr < 1)
		{
			tmr += Time.deltaTime * speed;
			bc.ob3D.localEulerAngles = Vector3.Lerp (new Vector3(0, from, 0), new Vector3(0, to, 0), tmr);
			yield return null;
		}
	}
	
	public virtual IEnumerator  Reach (WayPoint wp){
		// Only the final point of the path triggers anything.
		if(wp==this.path[path.Length-1]){
			

			CurrentState = "Idle";
			
			// @out is checked first, so if home equals @out the figure heads home again.
			if(wp.Index == @out) StartCoroutine(WaitAndReturn());
			else if(wp.Index == home)
			{
				
				if(animator)animator.Play("Idle");
				foreach(Collider c in GetComponentsInChildren(typeof(Collider))) c.enabled = true;
				
			
				bgMusic.inst.play("bandit_arrive_voice");
				GameController.instance.UpdateGameState(GameState.banditreturn,bc);
			}
		}
		yield break;
	}
	
	public virtual IEnumerator  WaitAndReturn (){
		if(animator)animator.Play("Idle");
		// With time -1 the figure idles at the out point indefinitely.
		if(time == -1) yield break;
		yield return new WaitForSeconds(this.time);
		
		// The new path starts at bc.ConnectedPoint, which updateState set on arrival when no
		// gameplay unit was moving.
		Run(WayPointsController.instance.GetByIndex(home));
	}
	
	public virtual void  Stay (WayPoint wp){
		
		if((gameplayunit && !object.Equals(GameplayUnitType, 1)))gameplayunit.CurrentPosition = wp;
		else bc.ConnectedPoint = wp;
	}
	
	/// <summary>
	/// Returns false and leaves the state unchanged when the path has fewer than two points.
	/// </summary>
	public virtual bool Run (WayPoint to){//запускаем путь движения от текущей точки
		path = WayPointsController.instance.GetShortestPath(bc.ConnectedPoint, to);
		if(path.Length>1){
			currentPoint = 1;
			CurrentState = "Run";
			if(animator)animator.Play("Run");
			return true;
		}
		return false;

	}
	
	/// <summary>
	/// Unlike Run(to), this overload does not play the "Run" animation.
	/// </summary>
	public virtual bool Run (WayPoint from, WayPoint to){ //запуск движения от выбранной точки
		Stay(from);
		path = WayPointsController.instance.GetShortestPath(from, to);
		
		if(path.Length>1){
			currentPoint = 1;
			CurrentState = "Run";
			return true;
		}
		return false;
		
	}
	
	
	
	public virtual string[] GetStates (){
		return UnitStates;
	}
	
	
	
	/// <summary>
	/// An index outside UnitStates leaves the state unchanged.
	/// </summary>
	public virtual void  SetState (int state){
		for(int a = 0; a<UnitStates.Length; a++){
			if(a== state){
				CurrentState = UnitStates[a];
			}
		}
	}
	
	/// <summary>
	/// Only "out" and "time" are accepted; int.Parse throws on non-numeric values.
	/// </summary>
	public virtual bool  SetAttribute (string k, string v){
		bool set = true;
		if(k == "out") @out = int.Parse(v);
		else if(k == "time") time = int.Parse(v);
		else set = false;
		return set;
	}
	
	
	
	public virtual Dictionary<string, string> GetAttributes (){
		Dictionary<string, string> atts = new Dictionary<string, string>();
		atts["out"] = @out.ToString();
		// time is omitted when it has the default of 5.
		if(time!=5) atts["time"] = time.ToString();
		return atts;
	}
	
	public virtual void  Editor (){
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label("индекс точки:");
		// The fields are parsed on every GUI pass, so any unparsable text, including an emptied
		// field, sets the value to -1.
		try{
			this.@out = int.Parse(GUILayout.TextField(@out.ToString()));
		}catch(System.Exception){
			this.@out = -1;
		}
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("возврат (сек):");
		try{
			this.time = int.Parse(GUILayout.TextField(time.ToString()));
		}catch(System.Exception){
			this.time = -1;
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}
	
	
	public virtual void  Delete (){
		// The current point becomes home so that the return trip comes back here.
		home = bc.ConnectedPoint.Index;
		StartCoroutine(FearAnimAndRun());
	}

	public virtual IEnumerator  FearAnimAndRun (){
		if(animator){
			animator.Play("Fear");
			// The one-second pause happens only when an Animator exists.
			yield return new WaitForSeconds(1);
		}
		Run(WayPointsController.instance.GetByIndex(@out));
	}
	
	public virtual object GameplayUnitType
	{
		get{
			return null;
		}
		set{
		}
	}

	
	/// <summary>
	/// Always null; writes are ignored.
	/// </summary>
	public virtual object GameplayUnitBack
	{
		get{
			return null;
		}
		set{
		}
	}
}
