/*
 * Waypoint movement like MoveComponent, except that this component is itself the
 * BuildingComponent: Start installs updateState as its own UpdateState without chaining any
 * earlier callback. Movement is applied to the gameplay unit unless GameplayUnitType is 1, in
 * which case this component's Pos moves; depth is blended only for the gameplay unit. On the final
 * point, Reach sends a "name:REACHED:index" event to TasksController. CurrentState reads the
 * serialized unitState field.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UnitComponent : BuildingComponent, ICinemaUnit
{
	public float speed = 50;
	
	public string[] UnitStates;
	public string unitState;
	
	public WayPoint[] path = new WayPoint[0];
	
	private int _currentPoint;
	private bool updatingPosition = false;

	private Unit gameplayunit;
	/// <summary>
	/// Both default to -1; Convert.ToInt32 accepts boxed numbers and numeric strings and throws on
	/// other values.
	/// </summary>
	private int gptype = -1;
	private int gpback = -1;
	
	
	public override void Start()
	{
		base.Start();
		
		// Overrides any UpdateState assigned earlier, including one assigned by base.Start.
		UpdateState = updateState;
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
	
	public virtual object GameplayUnitType{
		get{
			return gptype;
		}
		set{
			gptype = System.Convert.ToInt32(value);
		}
	}
	
	public virtual object GameplayUnitBack{
		get{
			return gpback;
		}
		set{
			gpback = System.Convert.ToInt32(value);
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
		}
	}
	
	public virtual void  updateState (){
		
		
			if(GameModes.instance.EditorDisabled==false && EditorController.instance!=null && EditorController.instance.Active==true && CinemaController.instance.IsPlaying==false) return;
			if(CurrentState=="Run"){
				float distance;
				// The path.Length>0 check keeps an empty path from indexing path[0].
				if(currentPoint<=path.Length && path.Length>0){
					currentPoint = (currentPoint!=0)?(currentPoint):(1);

					// object.Equals compares boxed ints by value, so a gptype of 1 makes this
					// component move itself.
					distance = Vector2.Distance(path[currentPoint-1].Pos,( gameplayunit && !object.Equals(GameplayUnitType, 1) ? gameplayunit.Pos : Pos));
					
					if (gameplayunit && !object.Equals(GameplayUnitType, 1))gameplayunit.Pos = Vector2.MoveTowards((gameplayunit.Pos),path[currentPoint-1].Pos,Time.deltaTime*speed);
					else Pos = Vector2.MoveTowards((Pos),path[currentPoint-1].Pos,Time.deltaTime*speed);
					Vector2 prev = new Vector2();
					Vector2 next = new Vector2();
					int prevOrder = 0, nextOrder=0;
					float cur = 0.0f, target = 0.0f ;
					
					try{
						prev = path[(currentPoint-2>0)?(currentPoint-2):(0)].Pos;
						next = path[currentPoint-1].Pos;
						
						prevOrder = -path[(currentPoint-2>0)?(currentPoint-2):(0)].Order;
						nextOrder = -path[currentPoint-1].Order;
						
						cur = ob3D.localEulerAngles.y;
						target = axiTools.Angle(prev, next);
						
					}catch(System.Exception e){
						Debug.Log("" + path.Length + " - " + e);
						}
					
					if(Mathf.Abs(cur - target)>180){
						if(cur == Mathf.Max(cur, target)){
							cur -= 360;
						}else{
							target -= 360;
						}
					}
					float ang = Mathf.Lerp(cur,target, Time.deltaTime * 10);
					Angle3D = ang;
					
					float dist = Vector2.Distance(prev, next);
					
					// Only a gameplay unit gets its z set; this component's own z is left
					// unchanged.
					if(gameplayunit && !object.Equals(GameplayUnitType, 1)){
						var OrderZ = Mathf.Lerp(prevOrder, nextOrder, (dist!=0)?(1-distance/dist):(1));
						Vector3 prevPos = gameplayunit.transform.localPosition;
						prevPos.z = OrderZ;
						gameplayunit.transform.localPosition = prevPos;
					}
					// Same arrival rule as MoveComponent: within 1 unit the index advances and
					// Reach gets the point just reached.
					if(distance <= 1){
						if(gameplayunit && !object.Equals(GameplayUnitType, 1))gameplayunit.CurrentPosition = path[currentPoint-1];
						else ConnectedPoint = path[currentPoint-1];
						currentPoint++;
						StartCoroutine(Reach(path[currentPoint-2]));
					}
				}
			
			}
		
		
		
	}
	/// <summary>
	/// Yaw lerps over about 1/speed seconds; from -1 starts at the model's current yaw.
	/// </summary>
	public virtual IEnumerator  Rotate (int from, int to, float speed){
		
		var prevPos = transform.localPosition;
		prevPos.z = 0;
		transform.localPosition = prevPos;
		
		if(from == -1){
			from = (int)ob3D.localEulerAngles.y;
		}
		var tmr = 0.0f;
		while(tmr < 1)
		{
			tmr += Time.deltaTime * speed;
			ob3D.localEulerAngles = Vector3.Lerp (new Vector3(0, from, 0), new Vector3(0, to, 0), tmr);
			yield return null;
		}
	}
	
	public virtual IEnumerator  Reach (WayPoint wp){
		if(wp==this.path[path.Length-1]){
			

			CurrentState = "Idle";
			// Example: a building named "Gate" reaching waypoint 3 sends "Gate:REACHED:3"; the
			// result is not used.
			if(TasksController.instance.CheckEvent(building.Name + ":" + "REACHED" + ":" + wp.Index)){

			}
		}
		yield break;
	}
	
	
	public virtual void  Stay (WayPoint wp){
		
		if(gameplayunit && !object.Equals(GameplayUnitType, 1))gameplayunit.CurrentPosition = wp;
		else ConnectedPoint = wp;
	}
	
	/// <summary>
	/// Returns false when the shortest path has fewer than two points.
	/// </summary>
	public virtual bool Run (WayPoint to){//запускаем путь движения от текущей точки
		path = WayPointsController.instance.GetShortestPath(ConnectedPoint, to);
		
		if(path.Length>1){
			currentPoint = 1;
			CurrentState = "Run";
			return true;
		}
		return false;
		
	}
	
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
	/// An index outside UnitStates leaves the state untouched.
	/// </summary>
	public virtual void  SetState (int state){
		for(int a = 0; a<UnitStates.Length; a++){
			if(a== state){
				CurrentState = UnitStates[a];
			}
		}
	}
	
}
