/*
 * Runs a well that produces resource slot 3 while up to three workers are inside. With no workers,
 * a click takes the base click path and arms cmd as "btn_add". UnitStartWork then moves the
 * arriving worker in and records its previous home. "btn_del" releases the oldest worker back to
 * that home. While workers are present, updateState adds up time and drops resources every 10
 * seconds. In the alternative drop mode, a building on the drop point pauses production.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

[System.Serializable]
public class Well : BuildingComponent {
    public float time = 0;
    bool highlighted = false;
    int _resDropPoint = 0;
    /// <summary>
    /// Slot 0 holds -1 and means "nearest waypoint". Slots from 1 hold the indices of the waypoints
    /// next to the connected point. ResDropPoint selects a slot.
    /// </summary>
    int[] _avaliablePoints;
    /// <summary>
    /// units and ownbuildings run in parallel: ownbuildings[i] is the building units[i] belonged to
    /// before entering.
    /// </summary>
    Worker[] units = new Worker[0];
    bool uishow;
    /// <summary>
    /// Holds the last clicked button name, and this decides what UnitStartWork does with an
    /// arriving unit.
    /// </summary>
    string cmd = string.Empty;
    BuildingComponent[] ownbuildings = new BuildingComponent[0];
    IconsController icons;
    bool firstTimeClick = true;
    Animator animator;
  public override void Awake (){
    base.Awake ();
    UpdateLevel = updateLevel;
  }
    public override void Start(){
        animator = (Animator)transform.FindChild("Well/well_big").GetComponent(typeof(Animator));
    }
  public override void UIButtonClick (GameObject btn){
    // A button whose "inact" child is active is ignored (see UpdateButtonState).
    if(btn.transform.FindChild("inact").active) return;
    cmd = btn.name;
    switch(cmd){
      case "btn_del":
        // The oldest worker leaves first and gets its previous home back. Skip(1) on both arrays
        // keeps them aligned. btn_del is enabled only while units is non-empty.
        Worker unit = units[0];
        unit.ownbuilding = ownbuildings[0];

        units = units.Skip(1).ToArray();

        ownbuildings = ownbuildings.Skip(1).ToArray();
        unit._Wait ();

        updateLevel ();
        icons.Out (unit);
        // The next arriving unit is then taken in as a worker.
        cmd  = "btn_add";
      break;
      default:
        GameController.instance.BuildingClick (this);
      break;
    }
    // The panel closes after any button press.
    ShowUI = false;
  }
  public override bool isAccessible {
    get {
      bool a = base.isAccessible;
      // The well stays accessible while it has fewer than three workers, even if the base says
      // otherwise.
      if (!a && units.Length < 3) a = true;
      return a;
    }
  }
  public override bool UnitStartWork (Unit unit){
    bool a = base.UnitStartWork (unit);
    // Only "btn_add" changes anything. Other commands return the base result unchanged.
    switch (cmd){
      case "btn_up":
        break;
      case "btn_add":
          firstTimeClick = false;
          // The worker's old home is saved before this well replaces it.
          ownbuildings = ownbuildings.Concat(new BuildingComponent[]{unit.ownbuilding}).ToArray();
          unit.ownbuilding = this;
          (unit as Worker).CurrentState = Worker.State.Inside;
          WaitingFor = null;
          units = units.Concat(new Worker[]{unit as Worker}).ToArray();
          // An added worker always returns false, overriding the base result.
          a = false;
          updateLevel ();

          GameController.instance.UpdateGameState(GameState.unitfinished, unit, this);

          // The IconsController is reused or added, then rebuilt from the full units array.
          icons  = (IconsController)GetComponent(typeof(IconsController));
      if(!icons)icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
          icons.Setup(units, new Vector2( 0,100));
          icons.In (unit);
      break;
    }
    return a;
  }
  public override int[] Cost {
    get {
      int[] a = base.Cost;
      // Adding a worker costs nothing (six zero slots) until three are inside. The base cost
      // applies only when full.
      if(units.Length < 3) a = new int[6];
      return a;
    }
  }
  public override void UpdateButtonState (GameObject button){
    bool a = true;
    switch(button.name){

      case "btn_up":
       if (LevelMax == 1) button.active = Level != LevelMax;
       else a = true;
       // Whatever happened above, btn_up always ends up hidden.
       button.active = false;

      break;
      case "btn_add":
       // Add is blocked at three workers and delete at zero.
       a = units.Length >=3;
      break;
      case "btn_del":
       a = 0 >= units.Length;
      break;
    }
    // a == true shows the "inact" overlay and disables the Button, and UIButtonClick checks the
    // same overlay.
    button.transform.FindChild("inact").active = a;
    ((Button)button.GetComponent(typeof(Button))).interactable = !a;
  }
  public override void BuildingClick (GameObject ob){
    // An empty well goes through the base click and arms btn_add. Otherwise the click only toggles
    // the panel.
    if(units.Length == 0){
      base.BuildingClick (ob);
      cmd = "btn_add";
    }
    else ShowUI = !ShowUI;
  }

  public override void OnWayPointConnect (){
    WayPoint[] points= ConnectedPoint.ConnectedWayPoints;
    _avaliablePoints = new int[points.Length+1];
    // The drop point is reset to 0, the nearest-waypoint mode, on every reconnection.
    _avaliablePoints[0] = -1;
    ResDropPoint = 0;
    for (int i = 0; i < points.Length; i++) {
        _avaliablePoints[i+1] = points[i].Index;
    }
  }
  public virtual void updateLevel (){
    // The hooks are cleared first. The timer is re-hooked only when workers are present, but the
    // progress hook is always set again.
    UpdateState = null;
    InfoProgressHook = null;
    if(units.Length > 0) {
      UpdateState = updateState;
      animator.Play("Well");
    }
    else animator.Play("Idle");

    InfoProgressHook = updateProgress;
  }
  public virtual void updateState(){
      WayPoint point = null;
      // In alternative mode, production holds time at 0 while the chosen drop waypoint has a
      // building connected. Mode 0 checks the nearest waypoint within 150 that is connected to
      // this one.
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
        // Subtracting keeps the overshoot, so 10.03 becomes 0.03 rather than 0.
        time-=10;
        if(!building.AlternativeResGenAnim) UIAnim.instance.ResourceFly(Res, this, true, 5);
        else StartCoroutine(GameController.instance.AlternativeDropResources("restree", this, Res, point));
      }
      // The highlight fires once after 9 seconds, and the flag re-arms when time wraps back below
      // 9.
      if (time > 9 && !highlighted){
        highlighted = true;
        StartCoroutine(BuildingsController.instance.HighlightObject(this.gameObject, true));
      }else if(time < 9 && highlighted) highlighted = false;
  }
  public virtual int[] Res {
    get {
      // Each worker adds 15, and the bonus doubles it: two workers with the bonus give 2×15×2 = 60
      // in slot 3.
      int k = units.Length*15;
      return new int[] {0,0,0,k*(BonusController.instance.IsActiveBonus(BonusType.buildings_x2)? 2:1),0,0};
    }
  }
  public override string GetInfoDesc (){

    if(overUIbtn){
      switch(overUIbtn.name){
        case "btn_add":
          return "NeedUnit";
        case "btn_del":
          return "FreeUnit";
        case "btn_up":
          return base.GetInfoDesc ();
      }
    }
    // With no workers and no hovered button, the description is empty.
    if(units.Length == 0) return string.Empty;
    else return base.GetInfoDesc ();

  }
  public override string GetInfoDescValue (string val){
    switch (val) {
      case"%gen":
         return iUI.instance.ResourcesToString(Res);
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
      // Unknown keys report false so that other handlers can try them.
      default: r = false; break;
    }
    return r;
  }
  public override System.Collections.Generic.Dictionary<string,string> GetAttributes (){
    var b = new System.Collections.Generic.Dictionary<string,string>();
    b.Add("ResDropPoint",_resDropPoint.ToString());
    return b;
  }
  public override bool UpdateStatusIcon (){
    base.UpdateStatusIcon ();
    switch (CurrentStatus) {
      // The build status is cleared. A fire status is left in place and stops the addworker check.
      case StatusIconType.build: CurrentStatus = StatusIconType.none; break;
      case StatusIconType.fire: return false;
    }
    // addworker shows whenever the well is accessible with room for another worker.
    if (Level >= 0 && isAccessible && this.units.Length<3 )CurrentStatus = StatusIconType.addworker;
    return false;
  }
}
