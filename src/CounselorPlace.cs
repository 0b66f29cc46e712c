/*
 * Places a counselor unit on the map and keeps it in step with this component: the unit is created
 * on first use, and the position, yaw and animation state set here are copied to it. Clicks are
 * passed on to every counselor the component owns.
 */
using UnityEngine;

[System.Serializable]
public class CounselorPlace : UnitComponent 
{
	private IconsController icons;

	private Unit _gpunit;

	public override void Start()
	{ 
		base.Start();
		speed = 250;
		UnitStates = new string[] { "Idle", "Run", "Hello", "Fear", "Using", "Look" };
		GameplayUnit = gpunit; 

	}


	public virtual void SetPosition()
	{
		// Only the x and y of the 3D object's position are copied to the unit.
		gpunit.Pos = new Vector2(ob3D.transform.position.x, ob3D.transform.position.y);

	}

	public override Vector2 Pos {
		set { 
			base.Pos = value;
			SetPosition();
		}
	}

	public override float Angle3D {
		set {
			base.Angle3D = value;
			Vector3 angles = gpunit.Model.localEulerAngles;
			angles.y = value;
			gpunit.Model.localEulerAngles = angles;
		}
	}

	public virtual Unit gpunit {
		get {
			if(!_gpunit)
				_gpunit = UnitsController.instance.SetUnits(UnitType.counselor, this, 1)[0];
			return _gpunit;
		}
	}

	public override string CurrentState {
		set {
			if(unitState == value) return;
			Animator animator = unitAnimator(); 
			// No counselor waiting: the state is neither played nor kept.
			if(!animator) return;

			unitState = value;
			// There is no Run clip, so that state plays Walk.
			if(unitState == "Run")
				animator.Play("Walk");
			else 
				animator.Play(unitState);
		}
	}
	
	/// <summary>
	/// Returns the animator of the first counselor in Wait state, or null if there is none.
	/// </summary>
	public virtual Animator unitAnimator()
	{
		foreach(Unit u in UnitsController.instance.Units(this)) {
			Counselor c = u as Counselor;
			if(c && c.CurrentState == Counselor.State.Wait) 
				return c.GetComponentInChildren(typeof(Animator)) as Animator;
		}
		return null;
	}


	public override void OnWayPointConnect()
	{
		gpunit.CurrentPosition = ConnectedPoint;
		SetPosition();
	} 
	
	public override string GetInfoDesc()
	{
		// Info text is returned only when LevelMax is zero or below.
		return LevelMax <= 0? base.GetInfoDesc() : string.Empty;
	}

	public override void BuildingClick(GameObject ob)
	{ 
		foreach(Unit u in UnitsController.instance.Units(this)) {
			Counselor c = u as Counselor;
			if(c) c.unitClick();
		}
		base.BuildingClick(ob);
	} 

}
