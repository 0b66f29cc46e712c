/*
 * Runs a house that produces Level units of resource slot 5 every 10 seconds once Level is above
 * 0. updateLevel switches the per-frame updateState and progress hooks on and off. With the
 * alternative animation, updateState holds production while a building is connected to the drop
 * waypoint, chosen by ResDropPoint from the list built in OnWayPointConnect. Otherwise it drops
 * through GameController.DropResources. ResDropPoint is saved and restored through GetAttributes
 * and SetAttribute.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine.UI;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class House : BuildingComponent
{
    /// <summary>
    /// Seconds counted toward the next drop; 10 is subtracted on each drop and the slider shows
    /// time / 10.
    /// </summary>
    public float time;
    private bool highlighted;
    /// <summary>
    /// 0 means the nearest waypoint within 150 of ConnectedPoint; any other value indexes
    /// _avaliablePoints.
    /// </summary>
    private int _resDropPoint;
    private int[] _avaliablePoints;
    public override void Awake()
    {
        base.Awake();
        UpdateLevel = updateLevel;
    }
    public virtual void updateLevel()
    {
        // Both hooks are cleared first, so at Level 0 or below nothing is produced and no progress
        // is shown.
        UpdateState = null;
        InfoProgressHook = null;
        if (Level > 0)
        {
            UpdateState = updateState;
            InfoProgressHook = updateProgress;
        }
    }
    public override void OnWayPointConnect()
    {
        WayPoint[] pts = ConnectedPoint.ConnectedWayPoints;
        _avaliablePoints = new int[pts.Length + 1];
        // Entry 0 is -1 for the nearest-in-range mode. _resDropPoint is not reset here, so a value
        // set through SetAttribute stays in effect.
        _avaliablePoints[0] = -1;
        for (int i = 0; i < pts.Length; i++)
            _avaliablePoints[i + 1] = pts[i].Index;
    }
    public virtual void updateState()
    {
        WayPoint pt = null;
        // With the alternative animation, finding a connected building at the chosen or nearest
        // waypoint resets time to 0 and skips this frame.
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
        // The excess carries over, e.g. 10.04 drops once and leaves 0.04; in alternative mode pt
        // may be null when no waypoint was found.
        if (time > 10)
        {
            time -= 10;
            if (!building.AlternativeResGenAnim)
                GameController.instance.DropResources(Res, this);
            else
                StartCoroutine_Auto(GameController.instance.AlternativeDropResources("rescoin", this, Res, pt));
        }
        // The highlight starts once per cycle after 9 seconds and is re-armed once time wraps
        // below 9.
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
            // Slot 5 holds Level, doubled by buildings_x2; e.g. Level 3 with the bonus gives {0,
            // 0, 0, 0, 0, 6}.
            return (new int[] { 0, 0, 0, 0, 0, Level * (!BonusController.instance.IsActiveBonus(BonusType.buildings_x2) ? 1 : 2) });
        }
    }
    public override string GetInfoDesc()
    {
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
            // The loop stops only when the slider goes inactive, not when another building becomes
            // active.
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
                    // Restores the saved index; GetAttributes writes the same key, so the value
                    // round-trips as a string.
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
