/*
 * Keeps one lazily created Tillian gameplay unit in step with this place: each position set or
 * waypoint connection copies the 3D position to the unit, and each Angle3D set copies the yaw onto
 * its model. Animation state changes are played through the Animator of whichever Tillian in this
 * building is waiting. Clicks go to every Tillian here before the base click handling.
 */
using UnityEngine;

[System.Serializable]
public class TillianPlace : UnitComponent{
  IconsController icons;
  public override void Start (){
    base.Start ();
     speed = 250;
    UnitStates = new string[]{"Idle", "Run", "Talk", "Happy","Pickup"};
    // Reading gpunit here creates the unit if it does not exist yet.
    GameplayUnit = gpunit;
  }
  public virtual void SetPosition (){
  // Only x and y of ob3D are copied; z is dropped.
  gpunit.Pos = new Vector2( ob3D.position.x, ob3D.position.y);
  }
  public override Vector2 Pos{
    set{
      base.Pos = value;
      SetPosition();
    }
  }
  public override float Angle3D{
    set{

      base.Angle3D = value;
      // Only the y Euler angle is replaced, so the model's existing x and z rotation is kept.
      Vector3 angles = gpunit.Model.localEulerAngles;
      angles.y = value;
      gpunit.Model.localEulerAngles = angles;
    }
  }
  Unit _gpunit;
  public virtual Unit gpunit{
    get{
      // One unit is requested and the first is kept; later reads reuse it while it is non-null.
      if(!_gpunit) _gpunit = UnitsController.instance.SetUnits(UnitType.tillian, this, 1)[0];
      return _gpunit;
    }
  }
  public override string CurrentState{
    set{
      // Re-setting the same state does nothing, so the animation does not restart.
      if (unitState == value)return;
      Animator a = unitAnimator();
      // No Tillian waiting: the state is neither played nor kept.
      if (!a) return;
      unitState = value;
      a.Play(unitState);
    }
  }
  public virtual Animator unitAnimator() {
    // The first Tillian in State.Wait wins; returns null if none is waiting.
    foreach (Unit u in UnitsController.instance.Units(this))
      if(u as Tillian && ((Tillian)u).CurrentState == Tillian.State.Wait)
          return (Animator)((Tillian)u).GetComponentInChildren(typeof(Animator));
      return null;
  }

  public override void OnWayPointConnect (){
      gpunit.CurrentPosition = ConnectedPoint;
      SetPosition();
  }
  public override string GetInfoDesc (){
    // With any LevelMax above 0 the info text is empty.
    return LevelMax > 0 ? string.Empty : base.GetInfoDesc ();
  }
  public override void BuildingClick (GameObject ob){
    foreach( Unit u in UnitsController.instance.Units(this)){
      Tillian t = u as Tillian;
      if(t) t.unitClick();
    }
    base.BuildingClick (ob);
  }
}
