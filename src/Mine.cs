/*
 * Runs a quarry that holds up to three Worker units and produces stone-slot resources every ten
 * seconds while it has any. When the quarry is empty, a click goes to the base handler with cmd
 * set to "btn_add", and the next UnitStartWork adopts the arriving worker. btn_del releases the
 * oldest worker and hands it back to its former building. units and ownbuildings grow and shrink
 * together, so index i of each refers to the same worker. updateLevel turns the per-frame
 * updateState on only while workers are present; Cost and isAccessible treat a quarry with fewer
 * than three workers as free and reachable.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[System.Serializable]
public class Mine:BuildingComponent
{
    public float time;
    private Animator animator;

    private bool highlighted;
    private int _resDropPoint;
	private int[] _avaliablePoints;
    
    /// <summary>
    /// Parallel to ownbuildings: units[i] is a worker inside, ownbuildings[i] the building it
    /// belonged to before it joined.
    /// </summary>
    private Worker[] units = new Worker[0];
    
    private bool uishow;
    private string cmd = string.Empty;
    
    private BuildingComponent[] ownbuildings = new BuildingComponent[0];
    
    private IconsController icons;
    
    private bool firstTimeClick = true;
    
	public override void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}
	
	public override void Start()
	{
		animator = (Animator)transform.FindChild("quarry/quarry_big").GetComponent( typeof( Animator ) );
	}
    
    public override void UIButtonClick(GameObject btn)
    {
		// A button whose "inact" child is shown, as set by UpdateButtonState, is ignored.
		if(btn.transform.FindChild("inact").active) return;
		cmd = btn.name;
		
    	switch(cmd)
    	{
    		case "btn_del":
    			// Removes from the front, so workers leave in the order they arrived, each getting
    			// back its own former building.
    			Worker w = units[0];
    			w.ownbuilding = ownbuildings[0];
    			
    			units = units.Skip(1).ToArray();
    			ownbuildings = ownbuildings.Skip(1).ToArray();
    			w._Wait();
    			updateLevel();
    			icons.Out(w);
    			
    			cmd = "btn_add"; // for buttons right update
    			break;
    		default:
    			GameController.instance.BuildingClick(this);
    			break;
    	}
    	// Any handled click closes the worker panel.
    	ShowUI = false;
    }
    
    public override bool isAccessible { get {
    
    	bool b = base.isAccessible;
    	// Even when the base reports the quarry inaccessible, it stays reachable while it has
    	// fewer than three workers.
    	if(!b && units.Length < 3) b = true;
    	return b;
    
    } }

    public override bool UnitStartWork(Unit unit)
    {
		bool overrd = base.UnitStartWork(unit);
		switch(cmd)
		{
			case "btn_up":
				break;
			// Adopts the arriving unit: its previous owner is appended at the same index the unit
			// gets below, and it becomes Inside instead of working outside, so false is returned.
			case "btn_add":
				firstTimeClick = false;
				
				ownbuildings = ownbuildings.Concat(new BuildingComponent[]{unit.ownbuilding}).ToArray();
				unit.ownbuilding = this;
				
				(unit as Worker).CurrentState = Worker.State.Inside;
				// Clears the pending wait so the quarry no longer counts as waiting for a unit.
				WaitingFor = null;
				
				units = units.Concat(new Worker[]{(unit as Worker)}).ToArray();
				overrd = false;
				
				updateLevel();
				GameController.instance.UpdateGameState(GameState.unitfinished, new MonoBehaviour[]{unit, this});
				
				// The icon controller is set up here, on the first adopted worker, which is why
				// btn_del can use icons afterwards.
				icons = (IconsController)GetComponent( typeof( IconsController ) );
				if(icons == null) icons = (IconsController)gameObject.AddComponent( typeof( IconsController ) );
				icons.Setup(units, new Vector2(0, 100));
				
				icons.In(unit);
				break;
		}
		return overrd;
    }
    
    public override int[] Cost { get {
    	
    	int[] arr = base.Cost;
    	// With fewer than three workers every one of the six resource slots costs zero.
    	if(units.Length<3) arr = new int[]{0,0,0,0,0,0};
    	return arr;
    } }
    
    public override void UpdateButtonState(GameObject button)
    {
    	bool b = true;
    	switch(button.name)
    	{
    		case "btn_up":
    			if(LevelMax == 1) button.active = (Level != LevelMax);
    			else b=true;
    			button.active = false;
    		break;
    		case "btn_add":
    			// b true marks the button inactive: add is blocked at three workers, del at zero.
    			b = units.Length>=3;
    		break;
    		case "btn_del":
    			b = units.Length<=0;
    		break;
    	}
    	
    	button.transform.FindChild("inact").active = b;
    	button.GetComponent<Button>().interactable = !b;
    }
    
    public override void BuildingClick(GameObject ob)
    {
    	// With no workers the click starts the base flow and primes cmd so the unit that arrives
    	// is adopted; otherwise the click toggles the worker panel.
    	if(units.Length == 0)
    	{
	    	base.BuildingClick(ob);
	    	cmd = "btn_add";
    	}
    	else
    	{
    		ShowUI = !ShowUI;
    	}
    }
    
    public override void OnWayPointConnect()
	{
		WayPoint[] p = ConnectedPoint.ConnectedWayPoints;
		// Slot 0 holds -1 and means "nearest waypoint"; slots 1.. hold neighbour indexes. For
		// example, neighbours 7 and 12 give [-1, 7, 12], and the selection resets to slot 0.
		_avaliablePoints = new int[p.Length+1];
		_avaliablePoints[0] = -1;
		ResDropPoint=0;
		
		for(int i=0; i<p.Length; i++) _avaliablePoints[i+1] = p[i].Index;
    }
	
	public virtual void updateLevel()
	{
		UpdateState = null;
		InfoProgressHook = null;
		// Production ticks and the working animation play only while at least one worker is
		// inside; the progress hook is always installed.
		if(units.Length>0)
		{
			UpdateState = updateState;
			animator.Play("quarry_big");
		}
		else animator.Play("Idle");
		InfoProgressHook = updateProgress;
	}
	
	public virtual void updateState()
	{
		WayPoint dropPoint = null;
		// In alternative-animation mode the timer is reset and held at zero while a building is
		// connected to the chosen drop waypoint. A non-zero ResDropPoint picks that slot's
		// waypoint; zero picks the nearest waypoint within 150 that is connected to this quarry.
		if(building.AlternativeResGenAnim)
		{
			dropPoint = null;
			BuildingComponent check = null;
			if(_resDropPoint != 0)
			{
				dropPoint = WayPointsController.instance.GetByIndex(_avaliablePoints[_resDropPoint]);
				if(dropPoint != null) check = BuildingsController.instance.GetConnected(dropPoint);
				if(check != null)
				{
					time=0;
					return;
				}
			}
			else
			{
				dropPoint = WayPointsController.instance.GetNearestInRange(ConnectedPoint, 150);
				if(dropPoint != null && WayPointsController.instance.Connected(dropPoint, ConnectedPoint))
				{
					check = BuildingsController.instance.GetConnected(dropPoint);
					if(check != null)
					{
						time=0;
						return;
					}
				}
			}
		}
		
		time += Time.deltaTime;
		
		if(time > 10)
		{
			// Subtracting keeps the overshoot: at 10.03 the next cycle starts at 0.03, not 0.
			time = time-10;
			
			if(!building.AlternativeResGenAnim) UIAnim.instance.ResourceFly(Res, this, true, 5);
			else StartCoroutine( GameController.instance.AlternativeDropResources("restree", this, Res, dropPoint)); //new anim
		}
		// Highlights once per cycle after 9 seconds; the flag clears when the timer wraps back
		// below 9.
		if(time > 9 && !highlighted)
		{
			highlighted = true;
			StartCoroutine( BuildingsController.instance.HighlightObject(gameObject, true));
		}
		else if(time < 9 && highlighted)	highlighted = false;
	}
	
	public virtual int[] Res { get {
	
		// 15 per worker in resource slot 2, doubled by the buildings_x2 bonus: three workers give
		// 45, or 90.
		int p = units.Length*15;
		return new int[]{0,0, p*(!BonusController.instance.IsActiveBonus(BonusType.buildings_x2) ? 1 : 2), 0, 0, 0};
	
	} }
	
	public override string GetInfoDesc()
	{
		// Hovering btn_add shows "NeedUnit" and btn_del "FreeUnit", btn_up the base text;
		// otherwise the base text appears only with workers inside, else nothing.
		return (overUIbtn ? overUIbtn.name == "btn_add" ? "NeedUnit" : overUIbtn.name == "btn_del" ? "FreeUnit" : overUIbtn.name == "btn_up" ? base.GetInfoDesc() : units.Length > 0 ? base.GetInfoDesc() : string.Empty : units.Length > 0 ? base.GetInfoDesc() : string.Empty);
	}
	
	public override string GetInfoDescValue(string val)
	{
		switch(val)
		{
			case "%gen":
				return iUI.instance.ResourcesToString(Res);
			default:
				return base.GetInfoDescValue(val);
		}
	}
	
	public virtual void updateProgress(Slider slider) {  StartCoroutine( updateProgressAnim(slider) ); }
	public virtual System.Collections.IEnumerator updateProgressAnim(Slider slider)
	{
		while(true)
		{
			// Shows progress through the ten-second cycle; the loop stops after the frame in which
			// the slider is hidden or another building becomes active.
			slider.value = time / 10;
			yield return null;
			if(!slider.active || GameController.instance.activeBuilding!=this) break;
		}
	}
    
    public virtual int ResDropPoint
    {
		get
		{
			return _resDropPoint;
		}
		set
		{
			if(_resDropPoint == value) return;

			_resDropPoint=value;
		}
	}
	
	public virtual int[] AvaliablePoints { get { return _avaliablePoints; } }
    
    public override bool SetAttribute(string k, string v)
    {
    	bool b = true;
    	switch(k)
    	{
    		case "ResDropPoint":
    			// Writes the field directly, skipping the property; int.Parse throws on
    			// non-numeric text.
    			_resDropPoint=int.Parse(v);
    			break;
    		default:
    			b = false;
    			break;
    	}
    	return b;
    }
    
    public override System.Collections.Generic.Dictionary<string,string> GetAttributes()
    {
    	System.Collections.Generic.Dictionary<string,string> r = new System.Collections.Generic.Dictionary<string,string>();
    	
    	r["ResDropPoint"]=_resDropPoint.ToString();
    	
    	return r;
    }
    
    public override bool UpdateStatusIcon()
    {
    	base.UpdateStatusIcon();
    	
    	// A build status is cleared to none, and fire returns early so it stays shown; otherwise
    	// addworker appears while a worker slot is free.
    	if(CurrentStatus==StatusIconType.build) CurrentStatus=StatusIconType.none;
		else if(CurrentStatus==StatusIconType.fire) return false;
		
		if(Level >= 0 && isAccessible && units.Length < 3) CurrentStatus=StatusIconType.addworker;
    	
    	return false;
    }
}
