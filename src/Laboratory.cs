/*
 * Runs a laboratory that produces Level units of resource slot 4 every 10 seconds once Level is
 * above 0. updateLevel switches the per-frame updateState and progress hooks on and off, and shows
 * parts of the "Alchemy" model by level. With the alternative animation, updateState holds
 * production while a building is connected to the drop waypoint, chosen by ResDropPoint from the
 * list built in OnWayPointConnect. ResDropPoint is saved and restored through GetAttributes and
 * SetAttribute.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine.UI;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Laboratory : BuildingComponent
{
    /// <summary>
    /// Seconds counted toward the next drop; 10 is subtracted on each drop and the slider shows
    /// time / 10.
    /// </summary>
    public float time;
    private bool highlighted;
    private int _resDropPoint;
    /// <summary>
    /// Entry 0 is -1 and the rest hold the indexes of the waypoints connected to ConnectedPoint.
    /// </summary>
    private int[] _avaliablePoints;
    public override void Awake()
    {
        base.Awake();
        UpdateLevel = updateLevel;
    }
    public virtual void updateLevel()
    {
        // Both hooks are cleared first, so at Level 0 production and the progress slider stop.
        UpdateState = null;
        InfoProgressHook = null;
        if (Level > 0)
        {
            UpdateState = updateState;
            InfoProgressHook = updateProgress;
        }
        // The model grows with level: Level 1 shows "Alchemy", Level 2 adds stone "2" and Level 3
        // adds stone "3".
        transform.FindChild("Alchemy").active = Level > 0;
        transform.FindChild("Alchemy/philosopher_stone/2").active = Level > 1;
        transform.FindChild("Alchemy/philosopher_stone/3").active = Level > 2;
    }
    public override void OnWayPointConnect()
    {
        WayPoint[] pts = ConnectedPoint.ConnectedWayPoints;
        _avaliablePoints = new int[pts.Length + 1];
        // E.g. connected waypoints with indexes 2 and 5 give {-1, 2, 5}; _resDropPoint is left
        // unchanged.
        _avaliablePoints[0] = -1;
        for (int i = 0; i < pts.Length; i++)
            _avaliablePoints[i + 1] = pts[i].Index;
    }
    public virtual void updateState()
    {
        WayPoint pt = null;
        // With the alternative animation, a building connected to the chosen waypoint (or to the
        // nearest connected one within 150 when the index is 0) holds time at 0.
        if (building.AlternativeResGenAnim)
        {
            BuildingComponent bc = null;
            if (_resDropPoint != 0)
            {
                pt = WayPointsController.instance.GetByIndex(_avaliablePoints[_resDropPoint]);
                if (pt != null)
                    bc = BuildingsController.instance.GetConnected(pt);
                if (bc)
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
                    if (bc)
                    {
                        time = 0;
                        return;
                    }
                }
            }
        }
        time += UnityEngine.Time.deltaTime;
        // The excess carries over past 10 seconds; the alternative path passes "resalchemy" and
        // pt, which may be null in nearest mode.
        if (time > 10)
        {
            time -= 10;
            if (!building.AlternativeResGenAnim)
                GameController.instance.DropResources(Res, this);
            else
                StartCoroutine_Auto(GameController.instance.AlternativeDropResources("resalchemy", this, Res, pt));
        }
        // The highlight fires once on crossing 9 seconds and is re-armed after the wrap below 9.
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
            // Slot 4 holds Level, doubled by buildings_x2; e.g. Level 2 without the bonus gives
            // {0, 0, 0, 0, 2, 0}.
            return (new int[] { 0, 0, 0, 0, Level * (!BonusController.instance.IsActiveBonus(BonusType.buildings_x2) ? 1 : 2), 0 });
        }
    }
    public override string GetInfoDesc()
    {
        // At the top level, when LevelMax is above 0, the description key becomes building.Name
        // plus "_level3".
        return ((LevelMax > 0) && (Level == LevelMax) ? building.Name + "_level3" : base.GetInfoDesc());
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
        while (true)
        {
            slider.value = time / 10f;
            yield return null;
            // The loop ends only when the slider is deactivated.
            if (!slider.active)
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
                    // Restores the saved index that GetAttributes writes under the same key.
                    _resDropPoint = UnityBuiltins.parseInt(v);
                    break;
                }
            default:
                {
                    // Any other key is reported as not handled.
                    res = false;
                    break;
                }
        }
        return (res);
    }
    public override System.Collections.Generic.Dictionary<string, string> GetAttributes()
    {
        System.Collections.Generic.Dictionary<string, string> res = new System.Collections.Generic.Dictionary<string, string>();
        res["ResDropPoint"] = _resDropPoint.ToString();
        return (res);
    }
}
