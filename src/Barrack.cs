/*
 * Keeps a set of Soldier units tied to the barrack. updateLevel asks UnitsController for as many
 * soldiers as the current Level. It rebuilds the icon row from them and stores the soldier count
 * used in the info text. UnitIn and UnitOut animate icons, and a waypoint reconnect moves waiting
 * soldiers onto it.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class Barrack : BuildingComponent
{
	private IconsController icons;
	public int soldiers;

	public override void Start ()
	{
		base.Start ();
		UpdateLevel = updateLevel;
		updateLevel ();
	}

	public override void OnWayPointConnect ()
	{
		foreach (Unit u in UnitsController.instance.Units(this)) {
			Soldier s = u as Soldier;
			// Only soldiers in Wait state are moved; working soldiers keep their positions.
			if (s && s.CurrentState == Soldier.State.Wait) {
				u.CurrentPosition = ConnectedPoint;
				u.Pos = u.CurrentPosition.Pos;
			}
		}
	}

	public virtual void updateLevel ()
	{
		UnitsController.instance.SetUnits (UnitType.soldier, this, Level);
		icons = (IconsController)GetComponent (typeof (IconsController));
		if (!icons)
			icons = (IconsController)gameObject.AddComponent (typeof (IconsController));
		Unit[] units = new Unit[0];
		foreach (Unit u in UnitsController.instance.Units(this))
			units = units.Concat (new Unit[] { u }).ToArray ();
		icons.Setup (units, (new Vector2 (15, 150)));
		soldiers = UnitsController.instance.GetUnits (this, UnitType.soldier).Length;
	}

	public override void UnitIn (Unit u)
	{
		if (icons)
			icons.In (u);
	}

	public override void UnitOut (Unit u)
	{
		if (icons)
			icons.Out (u);
	}

	public override string GetInfoDesc ()
	{
		// At max level a separate description key with the suffix _level3 is used.
		if (LevelMax > 0 && Level == LevelMax)
			return building.Name + "_level3";
		else
			return base.GetInfoDesc ();
	}

	public override string GetInfoDescValue (string val)
	{
		if (val == "%soldiers")
			return soldiers.ToString ();
		else
			return base.GetInfoDescValue (val);
	}
}
