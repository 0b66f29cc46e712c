/*
 * Runs a worker-staffed production building: workers sent with the add command are recorded inside
 * it, and while at least one is present a per-frame hook adds up time and emits a resource batch
 * every 10 seconds. UIButtonClick and BuildingClick set cmd, and UnitStartWork reads it when a
 * unit arrives, so cmd must be set before that arrival. units and ownbuildings are parallel
 * arrays: entry k of ownbuildings is the building worker k belonged to before joining, restored
 * when it leaves. updateLevel swaps the UpdateState hook and animation whenever the worker count
 * changes, and the drop-point fields choose where alternative drops land.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Sawmill : BuildingComponent
{
    /// <summary>
    /// Seconds gone in the current 10-second production cycle; reset to 0 while the drop point is
    /// blocked and shown by the progress slider as time / 10.
    /// </summary>
    public float time;

    /// <summary>
    /// Keeps the highlight coroutine to one start per cycle: set when time passes 9, cleared once
    /// time wraps back below 9.
    /// </summary>
    bool highlighted;

    /// <summary>
    /// Index into _avaliablePoints; 0 means use the nearest connected waypoint within 150 units,
    /// any other value picks that entry's waypoint.
    /// </summary>
    int _resDropPoint;
    int[] _avaliablePoints;

    /// <summary>
    /// Workers inside, in arrival order; removal only ever takes index 0, the earliest arrival.
    /// </summary>
    Worker[] units = new Worker[0];

    bool uishow;

    string cmd = string.Empty;

    /// <summary>
    /// Parallel to units: each worker's previous ownbuilding, kept so btn_del can hand it back.
    /// </summary>
    BuildingComponent[] ownbuildings = new BuildingComponent[0];

    IconsController icons;

    bool firstTimeClick = true;

    Animator animator;

    public override void Awake()
    {
        base.Awake();
        UpdateLevel = updateLevel;
    }
    public override void Start()
    {
        // The animator on child "Sawmill" is what updateLevel switches between the "Sawmill" and
        // "Idle" states.
        animator = (Animator)transform.FindChild("Sawmill").GetComponent(typeof(Animator));
    }
    
    public override void UIButtonClick(GameObject btn)
    {
        // UpdateButtonState shows "inact" on disabled buttons, so clicks on them are dropped; this
        // also keeps btn_del from reading units[0] when there are no workers.
        if (btn.transform.FindChild("inact").active)return;

        cmd = btn.name;

        if (cmd == "btn_del") {
            Worker u = units[0];
            // The worker returns to the building it came from before the matching entries are
            // removed from both arrays.
            u.ownbuilding = ownbuildings[0];
            UnityScript.Lang.Array tmp = (UnityScript.Lang.Array)units;
            tmp.RemoveAt(0);
            units = (Worker[])tmp.ToBuiltin(typeof(Worker));
            
            tmp = (UnityScript.Lang.Array)ownbuildings;
            tmp.RemoveAt(0);
            ownbuildings = (BuildingComponent[])tmp.ToBuiltin(typeof(BuildingComponent));
            // The worker is parked with _Wait, then updateLevel stops production if it was the
            // last one.
            u._Wait();
            
            updateLevel();
            icons.Out(u);
            // Leaves cmd as btn_add, so the next UnitStartWork call admits an arriving unit.
            cmd = "btn_add";
        } else {
            // Other commands go to GameController.BuildingClick; the saved cmd then decides what
            // UnitStartWork does.
            GameController.instance.BuildingClick(this);
        }

        ShowUI = false;
    }

    public override bool isAccessible
    {
        get{
            bool b = base.isAccessible;
            // Accessible while fewer than three workers are inside, even when the base class says
            // otherwise.
            if (!b)
                if (units.Length < 3) b = true;
            return b;
        }
    }

    public override bool UnitStartWork(Unit unit)
    {
        bool b = base.UnitStartWork(unit);
        switch (cmd)
        {
            case "btn_up":
                break;
            case "btn_add":

                firstTimeClick = false;

                // Stores the unit's previous building before overwriting it, keeping index k of
                // ownbuildings paired with index k of units.
                ownbuildings = (BuildingComponent[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(BuildingComponent), ownbuildings, (new BuildingComponent[]{unit.ownbuilding}));
                unit.ownbuilding = this;
                (unit as Worker).CurrentState = Worker.State.Inside;
                WaitingFor = null;
                units = (Worker[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Worker), units, (new Worker[]{(unit as Worker)}));
                // An admitted worker always makes this return false, whatever the base call
                // returned.
                b = false;
                updateLevel();
                GameController.instance.UpdateGameState(global::GameState.unitfinished, unit,this);

                // Icons
                icons = (IconsController)GetComponent(typeof(IconsController));
                if (icons == null) icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
                // Setup runs again on every admission because units is a new array after each
                // append.
                icons.Setup(units, new Vector2(0, 100));
                icons.In(unit);

                break;
        }
        return b;
    }

    public override int[] Cost{
        get{
            int[] b = base.Cost;
            // int[6] is zero-filled, so every worker count below three is free; from three on the
            // base cost applies.
            if (units.Length < 3)b = new int[6]; // first add worker 0 price 
            return b;
        }
    }

    public override void UpdateButtonState(GameObject button)
    {
        bool b = true;
        switch (button.name)
            {
                case "btn_up":
                    if (LevelMax == 1)
                        button.active = !(Level == LevelMax);
                    else b = true;

                    // Whatever the branch above set, the upgrade button ends up hidden.
                    button.active = false;
                    break;

                    case "btn_add":
                        // b true means inactive: add is disabled at three workers or more, delete
                        // at zero; any other button name keeps the default true.
                        b = units.Length >= 3;
                        break;
                            
                    case "btn_del":
                        b = units.Length <= 0; 
                        break;
            }

            button.transform.FindChild("inact").active = b;
            ((Button)button.GetComponent(typeof(Button))).interactable = !b;
    }

    public override void BuildingClick(GameObject ob)
    {
        // With no workers a click takes the base path and primes cmd to btn_add; otherwise it only
        // toggles the worker panel.
        if (units.Length == 0)
        {
            base.BuildingClick(ob);
            cmd = "btn_add";
        }
        else
        ShowUI = !ShowUI;
    }

    public override void OnWayPointConnect()
    {
        WayPoint[] wp =  ConnectedPoint.ConnectedWayPoints;
        // Slot 0 holds -1 for the automatic choice; e.g. connected waypoints with Index 7 and 9
        // give [-1, 7, 9], and ResDropPoint resets to 0.
        _avaliablePoints = new int[wp.Length + 1];
        _avaliablePoints[0] = -1;
        ResDropPoint = 0;
        for (int i = 0; i < wp.Length; i++) _avaliablePoints[i + 1] = wp[i].Index;
    }
    public virtual void updateLevel ()
    {
        // Both hooks are cleared first, so with zero workers UpdateState stays null and production
        // stops.
        UpdateState = null;
        InfoProgressHook = null;
        if (units.Length > 0)
        {
            UpdateState = updateState;
            animator.Play("Sawmill"); // Working
        } else 
        {
            animator.Play("Idle");
        }

        InfoProgressHook = updateProgress;
    }
    
    public virtual void updateState ()
    {
        WayPoint w = null;

        // With alternative drops, a building on the chosen waypoint blocks production and keeps
        // the cycle at 0.
        if (building.AlternativeResGenAnim) 
            {
                BuildingComponent bg = null;

                if (_resDropPoint != 0)
                {
                    w = WayPointsController.instance.GetByIndex(_avaliablePoints[_resDropPoint]);
                    if (w != null) bg = BuildingsController.instance.GetConnected(w);
                    if (bg != null)
                    {
                        time = 0; // dont work if буер построен на включенняом пункте
                        return;
                    }
                } else
                {
                    // Automatic mode uses the nearest waypoint within 150 units, but only if it is
                    // connected to this building's point.
                    w = WayPointsController.instance.GetNearestInRange(ConnectedPoint,150);
                    if (w != null && WayPointsController.instance.Connected(w,ConnectedPoint))
                    {
                        bg = BuildingsController.instance.GetConnected(w);
                        if (bg != null)
                        {
                            time = 0;
                            return;
                        }
                    }
                }
            }
        time += Time.deltaTime;
        if (time > 10)
        {
            // Subtracting 10 keeps the overshoot, e.g. time 10.02 becomes 0.02 and yields one
            // drop, so the rate stays one batch per 10 seconds.
            time -= 10;
            if (!building.AlternativeResGenAnim)
                UIAnim.instance.ResourceFly(Res, this,true, 5);
            else
                 StartCoroutine(GameController.instance.AlternativeDropResources("restree", this, Res,w));
        }

        // Lightup
        if (time > 9 && !highlighted)
        {
            // Starts the highlight once in the last second before a drop.
            highlighted = true;
            StartCoroutine(BuildingsController.instance.HighlightObject(gameObject,true));
        }
        else if (time < 9 && highlighted) highlighted = false;
        
    }

    public virtual int[] Res {
        get{
            int c = units.Length * 15;
            // Wood goes in the first of four slots: 3 workers give 45, or 90 while the
            // buildings_x2 bonus is active.
            return new int[]{c * (!BonusController.instance.IsActiveBonus(BonusType.buildings_x2)?1:2),0,0,0};
        }
    }

    public override string GetInfoDesc()
    {
        if (overUIbtn)
        switch (overUIbtn.name)
        {
            case "btn_add":
                return ("NeedUnit");
            case "btn_del":
                return ("FreeUnit");
            case "btn_up":
                return (base.GetInfoDesc());
        }
        // Hovered buttons get fixed text keys; otherwise a sawmill with no workers shows no
        // description.
        return units.Length>0?base.GetInfoDesc():string.Empty;
    }

    public override string GetInfoDescValue(string val)
    {
        switch (val)
        {
            case "%gen":
                // %gen is replaced with the text of the current batch from Res.
                return iUI.instance.ResourcesToString(Res);
            default:
                return (base.GetInfoDescValue (val));
        }
    }
    
    public virtual void updateProgress(Slider slider)
    {
        StartCoroutine(updateProgressAnim(slider));
    }

    public virtual IEnumerator updateProgressAnim(Slider slider)
    {
        while (true)
        {
            // Animation
            slider.value = time / 10f;
            yield return null;
            // Stops once the slider is hidden or another building becomes the active one.
            if (!slider.active || GameController.instance.activeBuilding != this) break;
        }
    }
    
    #region alt drop 
    public virtual int ResDropPoint
    {
        get{return _resDropPoint;}
        set{
            if (_resDropPoint == value) return;

            _resDropPoint = value; ;
        }
    }
    public virtual int[] AvaliablePoints
    {
        get{return _avaliablePoints;}
    }
    #endregion

    #region save-load
    public override bool SetAttribute(string k,string v)
    {
        bool b = true;
        switch (k)
        {
            case "ResDropPoint":
                // Loading writes the field directly, skipping the setter's equality check.
                _resDropPoint = UnityScript.Lang.UnityBuiltins.parseInt(v);
                break;
            default:
                b = false;
                break;
        }
        return b;
    }

    public override System.Collections.Generic.Dictionary<string,string> GetAttributes()
    {
        System.Collections.Generic.Dictionary<string,string> res = new System.Collections.Generic.Dictionary<string,string>();
        res["ResDropPoint"] = _resDropPoint.ToString();
        return res;
    }

    #endregion

    public override bool UpdateStatusIcon()
    {
        base.UpdateStatusIcon();
        // The build icon is cleared to none; a fire icon returns at once so it is not replaced.
        if (CurrentStatus == StatusIconType.build) 
        CurrentStatus = StatusIconType.none;
        else
        if (CurrentStatus == StatusIconType.fire) return false;

        // Otherwise a built, accessible sawmill with fewer than three workers asks for another
        // worker; the method always returns false.
        if (Level >= 0 && isAccessible)
            if (units.Length < 3) CurrentStatus = StatusIconType.addworker;
        
        return false;
    }
}
