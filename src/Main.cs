/*
 * Keeps a building's taxman units in step with its level. Each level update asks UnitsController
 * for Level+1 taxmen, plus one if a bonus worker exists, then rebuilds the icon strip from the
 * building's units and caches their count in workers. Adding or removing the bonus worker changes
 * that set directly and refreshes the icons and the count the same way. The status icon shows
 * upgrade only when the next level can be afforded and reached.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class Main:BuildingComponent
{
	private float doorTimer;
	
	public int workers;
	public Taxman bonusWorker = null;
	
	private IconsController icons;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		// Registers updateLevel as the level delegate, then runs it once so the units and icons
		// exist from the start.
		UpdateLevel = updateLevel;
		updateLevel();
	}
    
    public override void OnWayPointConnect()
    {
    	foreach(Unit u in UnitsController.instance.Units(this))
		{
			Taxman tm = u as Taxman;

			// Only taxmen in the Wait state are moved onto the newly connected waypoint; busy ones
			// keep their current position.
			if (tm != null && tm.CurrentState == Taxman.State.Wait)
			{
				u.CurrentPosition = ConnectedPoint;
				u.Pos = u.CurrentPosition.Pos;
			}
    	}
    }
    
	public virtual void updateLevel()
	{
		// Example: Level 2 with a bonus worker requests 2+1+1 = 4 taxmen.
		UnitsController.instance.SetUnits(UnitType.taxman, this, Level + 1 + (bonusWorker==null ? 0 : 1));
		
		// Reuses an existing IconsController, or adds one on first use.
		icons = (IconsController)GetComponent( typeof( IconsController ) );
		if(icons == null) icons = (IconsController)gameObject.AddComponent( typeof( IconsController ) );
		Unit[] arr = new Unit[0];
		foreach(Unit u in UnitsController.instance.Units(this)) arr = arr.Concat(new Unit[]{u}).ToArray();
		icons.Setup(arr, new Vector2(15, 100));
		
		// The count comes from the units actually held after SetUnits, and is what the "%workers"
		// placeholder shows.
		workers = UnitsController.instance.GetUnits(this, UnitType.taxman).Length;
	}
    
    public override void UnitIn(Unit u)
    {
    	if(icons != null) icons.In( u );
    }
    public override void UnitOut(Unit u)
    {
    	if(icons != null) icons.Out( u );
    }
    
    public override string GetInfoDesc()
    {
    	// At the level cap the description key becomes the building name plus "_level3"; a
    	// negative LevelMax means no cap.
    	return (LevelMax >= 0 && Level == LevelMax ? building.Name+"_level3" : base.GetInfoDesc());
    }
    public override string GetInfoDescValue(string val)
    {
    	switch(val)
    	{
    		case "%workers":
    			return workers+"";
    		default:
    			return base.GetInfoDescValue(val);
    	}
    }
    
    public virtual void AddBonusWorker()
    {
    	// The guard keeps at most one bonus worker.
    	if(bonusWorker == null)
    	{
    		bonusWorker = (Taxman)UnitsController.instance.AddUnit(UnitType.taxman, this);
			
			Unit[] arr = new Unit[0];
			foreach(Unit u in UnitsController.instance.Units(this)) arr = arr.Concat(new Unit[]{u}).ToArray();
			icons.Setup(arr, new Vector2(0, 100));
			
			// The bonus worker starts waiting, so a later OnWayPointConnect moves it onto the
			// connected point.
			bonusWorker.CurrentState = Taxman.State.Wait; 

			workers = UnitsController.instance.GetUnits(this, UnitType.taxman).Length;
    	}
    }
    
    public virtual void DelBonusWorker()
    {
    	Unit[] arr = new Unit[0];
    	
    	UnitsController.instance.DelUnit(bonusWorker);
    	
    	foreach(Unit u in UnitsController.instance.Units(this)) arr = arr.Concat(new Unit[]{u}).ToArray();
		icons.Setup(arr, new Vector2(0, 100));
		
    	bonusWorker = null;
    	
    	workers = UnitsController.instance.GetUnits(this, UnitType.taxman).Length;
    }
    
    public override bool UpdateStatusIcon()
    {
    	base.UpdateStatusIcon();
    	
    	// A fire status is left as it is; otherwise upgrade needs a level below the cap, nothing
    	// being waited for, an accessible entry in LevelParams at the current level, and enough
    	// resources.
    	if(CurrentStatus==StatusIconType.fire) {}
    	else if(Level >= 0 && (LevelMax == -1 || Level < LevelMax) && WaitingFor == null && building.LevelParams[Level].Accessible && iUI.instance.IsEnaughResources(Cost)) CurrentStatus=StatusIconType.upgrade;
    	else CurrentStatus=StatusIconType.none;
    	
    	return false;
    }
}
