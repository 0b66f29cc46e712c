/*
 * Ties this building to a single Aerin gameplay unit. It creates that unit on first access and
 * copies its own position and turn angle onto it. State animations play on whichever Aerin owned
 * here is currently in Wait state. Clicks on the building go to every Aerin owned here before the
 * base click handling runs.
 */
using UnityEngine;
using System;

[Serializable]
public class AerinPlace : UnitComponent
{
	private IconsController icons;
	private Unit _gpunit;

	public override void Start ()
	{
		base.Start ();
		speed = 250;
		UnitStates = new string[] {
			"Idle",
			"Run",
			"Talk",
			"Happy",
			"Spell",
			"Pickup"
		};
		// Reading gpunit here creates the unit through UnitsController if none exists yet, so
		// GameplayUnit is never left unset after Start.
		GameplayUnit = gpunit;
	}

	public virtual void SetPosition ()
	{
		// Only x and y of the 3D object's position are copied, so the unit's 2D position follows
		// the building.
		gpunit.Pos = new Vector2 (ob3D.position.x, ob3D.position.y);
	}

	public override Vector2 Pos {
		set {
			base.Pos = value;
			SetPosition ();
		}
	}

	public override float Angle3D {
		set {
			base.Angle3D = value;
			// Only the y Euler angle of the unit's model is replaced; x and z keep their current
			// values.
			Vector3 angles = gpunit.Model.localEulerAngles;
			angles.y = value;
			gpunit.Model.localEulerAngles = angles;
		}
	}

	public virtual Unit gpunit {
		get {
			// SetUnits with a count of 1 returns an array; its first entry is cached and reused on
			// every later read.
			if (!_gpunit)
				_gpunit = UnitsController.instance.SetUnits (UnitType.aerin, this, 1) [0];
			return _gpunit;
		}
	}

	public override string CurrentState {
		set {
			// An unchanged state returns early, so the animation is not restarted.
			if (unitState == value)
				return;
			// Null when no Aerin is waiting: the state is then neither played nor kept.
			Animator a = unitAnimator ();
			if (!a)
				return;
			unitState = value;
			a.Play (unitState);
		}
	}

	public virtual Animator unitAnimator ()
	{
		Aerin ar;
		foreach (Unit u in UnitsController.instance.Units(this)) {
			ar = u as Aerin;
			if (ar && ar.CurrentState == Aerin.State.Wait)
				return (Animator)ar.GetComponentInChildren (typeof (Animator));
		}
		return null;
	}

	public override void OnWayPointConnect ()
	{
		gpunit.CurrentPosition = ConnectedPoint;
		SetPosition ();
	}

	public override string GetInfoDesc ()
	{
		if (LevelMax > 0)
			return string.Empty;
		return base.GetInfoDesc ();
	}

	public override void BuildingClick (GameObject ob)
	{
		Aerin ar;
		foreach (Unit u in UnitsController.instance.Units(this)) {
			ar = u as Aerin;
			if (ar)
				ar.unitClick ();
		}
		base.BuildingClick (ob);
	}
}
