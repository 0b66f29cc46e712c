/*
 * Runs a building that houses up to three workers and produces resources from them on a timer. A
 * worker moves in through UnitStartWork while cmd is "btn_add". At that point its previous
 * building is appended to ownbuildings at the same index the worker takes in units. "btn_del"
 * later removes index 0 from both arrays and hands the worker back. Each change in worker count
 * calls updateLevel, which turns the per-frame updateState hook on only while workers are present.
 * updateState adds up time and emits Res every 10 seconds, and ResDropPoint survives saving
 * through SetAttribute and GetAttributes.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Farm : BuildingComponent
{
    /// <summary>
    /// Seconds counted toward the next drop; updateState subtracts 10 on each drop and
    /// updateProgressAnim shows time / 10 on the slider.
    /// </summary>
    public float time;
    /// <summary>
    /// Set once time passes 9 so the highlight coroutine starts only once per 10-second cycle.
    /// </summary>
    private bool highlighted;
    /// <summary>
    /// Index into _avaliablePoints; 0 selects nearest-in-range mode in updateState, and any other
    /// value picks one connected waypoint.
    /// </summary>
    private int _resDropPoint;
    /// <summary>
    /// Entry 0 is -1 and entries 1..n hold the indexes of the waypoints linked to ConnectedPoint,
    /// filled by OnWayPointConnect.
    /// </summary>
    private int[] _avaliablePoints;
    /// <summary>
    /// Workers in arrival order; the buttons keep the count between 0 and 3, and the count drives
    /// Res, Cost, isAccessible and the status icon.
    /// </summary>
    private Worker[] units = new Worker[0];
    private bool uishow;
    /// <summary>
    /// Name of the last accepted button; UnitStartWork acts only when it is "btn_add".
    /// </summary>
    private string cmd = String.Empty;
    /// <summary>
    /// Parallel to units: the entry at each index is the building the worker at that index belonged
    /// to before moving in.
    /// </summary>
    private BuildingComponent[] ownbuildings = new BuildingComponent[0];
    private IconsController icons;
    private bool firstTimeClick = true;
    private Transform level1;
    private Transform level2;
    private Transform level3;
    private Animator animator;
    public override void Awake()
    {
        base.Awake();
        // updateLevel plays "Active" or "Idle" on this animator, so the "farm_anim" child must
        // exist before any worker change.
        animator = (Animator)transform.FindChild("farm_anim").GetComponent(typeof(Animator));
        // Stores updateLevel in the UpdateLevel hook; it is also called directly here whenever the
        // worker count changes.
        UpdateLevel = updateLevel;
    }
    public override void Start()
    {
    }
    public override void UIButtonClick(GameObject btn)
    {
        // UpdateButtonState activates the "inact" child on a disabled button, so clicks on it end
        // here.
        if (btn.transform.FindChild("inact").active)
            return;
        cmd = btn.name;
        if (cmd == "btn_del")
        {
            // Takes out the earliest worker and gives it back its previous building; both arrays
            // drop index 0 together so they stay aligned. UpdateButtonState disables btn_del when
            // there are no workers, so units[0] exists here.
            Worker unit = units[0];
            unit.ownbuilding = ownbuildings[0];
            UnityScript.Lang.Array unitList = (UnityScript.Lang.Array)units;
            unitList.RemoveAt(0);
            units = (Worker[])unitList.ToBuiltin(typeof(Worker));
            UnityScript.Lang.Array ownerList = (UnityScript.Lang.Array)ownbuildings;
            ownerList.RemoveAt(0);
            ownbuildings = (BuildingComponent[])ownerList.ToBuiltin(typeof(BuildingComponent));
            unit._Wait();
            // Refreshes hooks and animation for the smaller count; e.g. going from 1 worker to 0
            // stops updateState and plays "Idle".
            updateLevel();
            icons.Out(unit);
            // Re-arms the add command so the next worker that starts work here is taken in.
            cmd = "btn_add";
        }
        else
        {
            // Other buttons are passed to GameController; any later UnitStartWork still reads cmd
            // set above.
            GameController.instance.BuildingClick(this);
        }
        ShowUI = false;
    }
    public override bool isAccessible
    {
        get
        {
            bool result = base.isAccessible;
            // A farm with fewer than three workers stays accessible even when the base says no;
            // e.g. with 2 workers a false base result becomes true.
            if (!result && units.Length < 3)
                result = true;
            return (result);
        }
    }
    public override bool UnitStartWork(Unit unit)
    {
        // The base result is returned unless the add branch below replaces it with false.
        bool result = base.UnitStartWork(unit);
        switch (cmd)
        {
            case "btn_up":
                {
                    break;
                }
            case "btn_add":
                {
                    firstTimeClick = false;
                    // Records the worker's old building before overwriting ownbuilding, so btn_del
                    // can return it later.
                    ownbuildings = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), ownbuildings, new BuildingComponent[] { unit.ownbuilding });
                    unit.ownbuilding = this;
                    (unit as Worker).CurrentState = Worker.State.Inside;
                    WaitingFor = null;
                    units = (Worker[])RuntimeServices.AddArrays(typeof(Worker), units, new Worker[] { (unit as Worker) });
                    result = false;
                    updateLevel();
                    GameController.instance.UpdateGameState(GameState.unitfinished, new MonoBehaviour[] { unit, this });
                    // The IconsController is looked up or added on demand; Setup receives the
                    // whole units array and In adds the newcomer.
                    icons = (IconsController)GetComponent(typeof(IconsController));
                    if (!icons)
                        icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
                    icons.Setup(units, new Vector2(0, 100));
                    icons.In(unit);
                    break;
                }
        }
        return (result);
    }
    public override int[] Cost
    {
        get
        {
            int[] result = base.Cost;
            // While fewer than three workers live here the cost is six zeros, whatever the base
            // cost is.
            if (units.Length < 3)
                result = new int[6];
            return (result);
        }
    }
    public override void UpdateButtonState(GameObject button)
    {
        // true means inactive: the "inact" child is shown and the Button is made non-interactable.
        bool state = true;
        switch (button.name)
        {
            case "btn_up":
                {
                    if (LevelMax == 1)
                        button.active = !(Level == LevelMax);
                    else
                        state = true;
                    button.active = false;
                    break;
                }
            case "btn_add":
                {
                    // Adding is blocked at three workers and removing is blocked at zero.
                    state = units.Length >= 3;
                    break;
                }
            case "btn_del":
                {
                    state = units.Length <= 0;
                    break;
                }
        }
        button.transform.FindChild("inact").active = state;
        ((Button)button.GetComponent(typeof(Button))).interactable = !state;
    }
    public override void BuildingClick(GameObject ob)
    {
        // With no workers a click goes to the base and arms "btn_add" for the arriving worker;
        // otherwise it only toggles the UI.
        if (units.Length == 0)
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
        WayPoint[] pts = ConnectedPoint.ConnectedWayPoints;
        // E.g. three connected waypoints with indexes 4, 7 and 9 give {-1, 4, 7, 9}; the drop
        // point resets to 0, the nearest-in-range mode.
        _avaliablePoints = new int[pts.Length + 1];
        _avaliablePoints[0] = -1;
        ResDropPoint = 0;
        for (int i = 0; i < pts.Length; i++)
            _avaliablePoints[i + 1] = pts[i].Index;
    }
    public virtual void updateLevel()
    {
        // Both hooks are cleared first so updateState stops at zero workers; InfoProgressHook is
        // set again in every case.
        UpdateState = null;
        InfoProgressHook = null;
        if (units.Length > 0)
        {
            UpdateState = updateState;
            animator.Play("Active");
        }
        else
            animator.Play("Idle");
        InfoProgressHook = updateProgress;
    }
    public virtual void updateState()
    {
        WayPoint pt = null;
        // With the alternative animation, production is held at 0 while a building is connected to
        // the drop waypoint. A nonzero _resDropPoint picks _avaliablePoints[_resDropPoint]; 0
        // picks the nearest waypoint within 150 that is connected to ConnectedPoint.
        if (building.AlternativeResGenAnim)
        {
            BuildingComponent bc = null;
            if (_resDropPoint != 0)
            {
                pt = WayPointsController.instance.GetByIndex(_avaliablePoints[_resDropPoint]);
                if (pt != null)
                    bc = BuildingsController.instance.GetConnected(pt);
                if (bc != null)
                {
                    time = 0;
                    return;
                }
            }
            else
            {
                pt = WayPointsController.instance.GetNearestInRange(ConnectedPoint, 150);
                if (pt != null && WayPointsController.instance.Connected(pt, ConnectedPoint))
                {
                    bc = BuildingsController.instance.GetConnected(pt);
                    if (bc != null)
                    {
                        time = 0;
                        return;
                    }
                }
            }
        }
        // The excess carries over: e.g. time 9.98 plus a delta of 0.05 gives 10.03, which drops
        // once and leaves 0.03.
        time += UnityEngine.Time.deltaTime;
        if (time > 10)
        {
            time -= 10;
            if (!building.AlternativeResGenAnim)
            {
                // In alternative mode pt is handed to the drop coroutine and may be null if no
                // waypoint was found in range.
                UIAnim.instance.ResourceFly(Res, this, true, 5);
            }
            else
            {
                StartCoroutine_Auto(GameController.instance.AlternativeDropResources("restree", this, Res, pt));
            }
        }
        // The highlight fires once on crossing 9 seconds; after the wrap below 9 the flag clears
        // so the next cycle highlights again.
        if (time > 9 && !highlighted)
        {
            highlighted = true;
            StartCoroutine_Auto(BuildingsController.instance.HighlightObject(gameObject, true));
        }
        else if (time < 9 && highlighted)
            highlighted = false;
    }
    public virtual int[] Res
    {
        get
        {
            // Gives 15 per worker in slot 1, doubled by the buildings_x2 bonus; e.g. 3 workers
            // with the bonus give {0, 90, 0, 0, 0, 0}.
            int mul = units.Length * 15;
            return new int[] { 0, mul * (!BonusController.instance.IsActiveBonus(BonusType.buildings_x2) ? 1 : 2), 0, 0, 0, 0 };
        }
    }
    public override string GetInfoDesc()
    {
        string result;
        // A hovered button selects the description key; otherwise the base text is shown only
        // while workers are present.
        if (overUIbtn)
        {
            switch (overUIbtn.name)
            {
                case "btn_add":
                    {
                        result = "NeedUnit";
                        return (result);
                    }
                case "btn_del":
                    {
                        result = "FreeUnit";
                        return (result);
                    }
                case "btn_up":
                    {
                        result = base.GetInfoDesc();
                        return (result);
                    }
            }
        }
        result = units.Length != 0 ? base.GetInfoDesc() : String.Empty;
        return (result);
    }
    public override string GetInfoDescValue(string val)
    {
        string result;
        if (val == "%gen")
        {
            result = iUI.instance.ResourcesToString(Res);
        }
        else
        {
            result = base.GetInfoDescValue(val);
        }
        return (result);
    }
    public virtual void updateProgress(Slider slider)
    {
        StartCoroutine_Auto(updateProgressAnim(slider));
    }
    public virtual IEnumerator updateProgressAnim(Slider slider)
    {
        // The slider is updated every frame, with the value written at least once before the first
        // check. The loop ends when the slider goes inactive or another building becomes active.
        while (true)
        {
            slider.value = time / 10.0F;
            yield return null;
            if (!slider.active || GameController.instance.activeBuilding != this)
            {
                break;
            }
        }
    }
    public virtual int ResDropPoint
    {
        get
        {
            return (_resDropPoint);
        }
        set
        {
            if (_resDropPoint == value)
                return;
            _resDropPoint = value;
        }
    }
    public virtual int[] AvaliablePoints
    {
        get
        {
            return (_avaliablePoints);
        }
    }
    public override bool SetAttribute(string k, string v)
    {
        bool res = true;
        switch (k)
        {
            case "ResDropPoint":
                {
                    // Restores the saved index; GetAttributes writes the same key back as a
                    // string, so the value round-trips.
                    _resDropPoint = UnityBuiltins.parseInt(v);
                    break;
                }
            default:
                {
                    // Any key other than "ResDropPoint" is reported as not handled.
                    res = false;
                    break;
                }
        }
        return (res);
    }
    public override Dictionary<string, string> GetAttributes()
    {
        Dictionary<string, string> res = new Dictionary<string, string>();
        res["ResDropPoint"] = _resDropPoint.ToString();
        return (res);
    }
    public override bool UpdateStatusIcon()
    {
        base.UpdateStatusIcon();
        // The build icon is cleared. The add-worker icon appears when there is no fire, Level is
        // at least 0, the farm is accessible and it has fewer than three workers. The method
        // always returns false.
        if (CurrentStatus == StatusIconType.build)
            CurrentStatus = StatusIconType.none;
        if (CurrentStatus != StatusIconType.fire && Level >= 0 && isAccessible && units.Length < 3)
            CurrentStatus = StatusIconType.addworker;
        return (false);
    }
}
