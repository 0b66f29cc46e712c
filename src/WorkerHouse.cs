/*
 * Runs a worker house that creates worker units to match its Level, with one extra for a house
 * named "bigworkerhouse". From Level 1 up it drops resource slot 4 every 10 seconds. Icons and
 * door sounds track workers going in and out. Destroying it as a building place deletes waiting
 * workers and frees returning ones.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

[System.Serializable]
public class WorkerHouse : BuildingComponent {
  public float time = 0;
  IconsController icons;
  bool highlighted = false;
  int _resDropPoint = 0;
  int[] _avaliablePoints;
  /// <summary>
  /// Set from the GameObject name in Start, before updateLevel uses it.
  /// </summary>
  bool isBigWorkerHouse;
Unit[] units = new Unit[0];
  public virtual Vector2 IconUpgradePos {
    get{
      // The upgrade icon sits 140 units above the house.
      return transform.position + (Vector3)new Vector2(0, 140);
    }
  }
  public override Vector2 UIStatusPos{
    get{
      Vector2 a = base.UIStatusPos;
      // Only x is overridden, fixed at -22; y comes from the base.
      a.x = -22;
      return a;
    }
  }
  public override void Start (){
    base.Start ();
    // This must come before updateLevel, because the worker target depends on it.
    isBigWorkerHouse = name ==  "bigworkerhouse";
    UpdateLevel = updateLevel;
    updateLevel();
  }
  public override void OnWayPointConnect (){
    foreach( Unit unit in UnitsController.instance.Units(this)){
      Worker worker = unit as Worker;
      // Only waiting workers are moved onto the new connected point. Workers on the move are left
      // alone.
      if(worker && worker.CurrentState == Worker.State.Wait){
          unit.CurrentPosition = ConnectedPoint;
          unit.Pos = unit.CurrentPosition.Pos;
      }
    }
    WayPoint[] points = ConnectedPoint.ConnectedWayPoints;
    _avaliablePoints = new int[points.Length+1];
    // Same layout as in Well: slot 0 is -1 for nearest, and later slots hold neighbour waypoint
    // indices.
    _avaliablePoints[0] = -1;
    for (int i = 0; i < points.Length; i++) {
        _avaliablePoints[i+1] = points[i].Index;
    }

  }
  public virtual void updateLevel (){
    // Tops the worker count up to Level, or Level+1 if big.
    while(Level > 0 && units.Length <  Level + (isBigWorkerHouse?1:0)){
      units = units.Concat(new Unit[]{UnitsController.instance.AddUnit(UnitType.worker,this)}).ToArray();
      // In a big house a second worker can be added in the same pass. For Level 2 the target is 3:
      // the first pass adds two, the second adds one, and the loop stops at 3.
      if (isBigWorkerHouse && units.Length < Level + 1 )units= units.Concat(new Unit[]{UnitsController.instance.AddUnit(UnitType.worker,this)}).ToArray();
      UnitsController.instance.CalculateWorkers ();
    }

    // Both hooks are cleared and restored only when Level is above 0.
    UpdateState = null;
    InfoProgressHook= null;
    if(Level > 0) {
      UpdateState = updateState;
      InfoProgressHook = updateProgress;
    }
    else if(Level == 0){
      // At Level 0 the icons are removed and setup ends. A negative Level skips both branches and
      // still rebuilds the icons.
      if(icons) Destroy(icons);
      return;
    }
    icons  = (IconsController)GetComponent(typeof(IconsController));
    if(!icons)icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
    // The icons are rebuilt from the whole units array on every level update.
    icons.Setup(units, new Vector2( -22,  38+ 23));
  }
  public override void UnitIn (Unit u){
    if(icons) icons.In (u);
    // The door-close sound is skipped after the game ends. UnitOut always plays its sounds.
    if(!GameController.instance.gameEnd)bgMusic.inst.play("door_close");
  }
  public virtual bool AllHome (){
    // Returns false when no IconsController exists.
    return icons && icons.AllHome();

  }
  public override void UnitOut (Unit u){

    if(icons) icons.Out(u);
    bgMusic.inst.play("door_open");
    bgMusic.inst.playforce("running",2);
  }
  public override void OnDestroy (){

    // Without buildingPlace, only base cleanup runs. With it, base OnDestroy is skipped and the
    // workers are handled here instead.
    if(!buildingPlace)base.OnDestroy ();
    else{
      BuildingComponent main = BuildingsController.instance.GetBuilding (typeof(Main));
      foreach( Unit unit in UnitsController.instance.Units(this)){
        Worker worker = unit as Worker;
        Worker.State state  = worker.CurrentState;
        switch (state) {
          // Waiting workers are deleted. Workers heading back lose their home and are set to wait.
          // Workers in any other state are untouched.
          case Worker.State.Wait:
            UnitsController.instance.DelUnit(unit);

          break;
          case Worker.State.GoBack:
            worker.ownbuilding = null;
            worker._Wait ();
          break;
        }
      }
    }
  }
  public virtual void updateState(){
      WayPoint point = null;
      if(building.AlternativeResGenAnim ){
        point = null;
        BuildingComponent b = null;
          if(_resDropPoint != 0){
              point =  WayPointsController.instance.GetByIndex(_avaliablePoints[_resDropPoint]);
              if(point != null ) b = BuildingsController.instance.GetConnected(point);
              if (b != null) {
                time = 0;
                return;
              }
          }
          else {
            point =  WayPointsController.instance.GetNearestInRange(this.ConnectedPoint, 150);
            if(point != null && WayPointsController.instance.Connected(point, this.ConnectedPoint)){
              b = BuildingsController.instance.GetConnected(point);
              if (b != null) {
                time = 0;
                return;
              }
            }
          }
      }

      time+=Time.deltaTime;
      if(time > 10){
        time-=10;
        // Both drop paths are followed by the resource_drop sound. The alternative path also
        // starts a tutorial step.
        if(!building.AlternativeResGenAnim) GameController.instance.DropResources(Res, this);
        else {
          StartCoroutine(GameController.instance.AlternativeDropResources("resalchemy", this, Res, point));
          StartCoroutine(Tutorial.instance.L01_4());
        }
        bgMusic.inst.play("resource_drop");
      }
      if (time > 9 && !highlighted){
        highlighted = true;
        StartCoroutine(BuildingsController.instance.HighlightObject(this.gameObject, true));
      }else if(time < 9 && highlighted) highlighted = false;
  }
  public virtual int[] Res {
    get {
      // Output is Level×25 in slot 4 (35 for a big house), doubled by the bonus: Level 2 with the
      // bonus gives 100.
      if(!isBigWorkerHouse) return new int[] { 0, 0, 0, 0, Level * 25 * (BonusController.instance.IsActiveBonus(BonusType.buildings_x2)? 2:1), 0 };
      else return new int[] { 0, 0, 0, 0, Level * 35 * (BonusController.instance.IsActiveBonus(BonusType.buildings_x2)? 2:1), 0 };
    }
  }
  public override string GetInfoDesc (){
    // At maximum level the description key is the building name plus "_level3".
    return LevelMax > 0 && Level == LevelMax ? building.Name+"_level3" : base.GetInfoDesc ();
  }
  public override string GetInfoDescValue (string val){
    switch (val) {
      case"%gen":
         return iUI.instance.ResourcesToString(Res);
      // Reports Level, not the number of created units.
      case "%workers": return Level.ToString();
      default: return base.GetInfoDescValue (val);
    }
  }
  public virtual void updateProgress (Slider slider){
    StartCoroutine(updateProgressAnim(slider));
  }
  public virtual IEnumerator updateProgressAnim (Slider slider){
    while(true){
      slider.value = time/10;
      yield return null;
      if(!slider.active || GameController.instance.activeBuilding != this)break;
    }
  }
  public virtual int ResDropPoint{
    get {return _resDropPoint;}
    set {
      if (_resDropPoint == value)return;
      _resDropPoint = value;
    }
  }
  public virtual int[] AvaliablePoints {
    get {return _avaliablePoints;}
  }
  public override bool SetAttribute (string k, string v){
    bool r= true;
    switch (k) {
      case"ResDropPoint":
        _resDropPoint = UnityScript.Lang.UnityBuiltins.parseInt(v);
        break;
      default: r = false; break;
    }
    return r;
  }
  public override System.Collections.Generic.Dictionary<string,string> GetAttributes (){
    var b = new System.Collections.Generic.Dictionary<string,string>();
    b.Add("ResDropPoint",_resDropPoint.ToString());
    return b;
  }
}
