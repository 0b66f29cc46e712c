/*
 * Keeps a set of griffin units tied to this building. Start stores updateLevel in the UpdateLevel
 * hook and runs it once. updateLevel asks UnitsController for as many griffins as Level and keeps
 * an IconsController in step: removed at Level 0, rebuilt from the building's units otherwise.
 * UnitIn and UnitOut pass unit events to those icons. OnWayPointConnect moves waiting griffins to
 * the new waypoint.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class GriffinPlace : BuildingComponent
{
    private IconsController icons;
    public override void Start()
    {
        base.Start();
        UpdateLevel = updateLevel;
        updateLevel();
    }
    public override void OnWayPointConnect()
    {
        Unit[] placeUnits = UnitsController.instance.Units(this);
        for (int i = 0, count = placeUnits.Length; i < count; i++)
        {
            // The as cast gives null for units that are not griffins, and the check skips them.
            // Only waiting griffins are moved, with Pos snapped to the waypoint.
            Griffin unit = placeUnits[i] as Griffin;
            if (unit && unit.CurrentState == Griffin.State.Wait)
            {
                placeUnits[i].CurrentPosition = ConnectedPoint;
                placeUnits[i].Pos = placeUnits[i].CurrentPosition.Pos;
            }
        }
    }
    public virtual void updateLevel()
    {
        UnitsController.instance.SetUnits(UnitType.griffin, this, Level);
        if (Level == 0)
        {
            icons = (IconsController)GetComponent(typeof(IconsController));
            if (icons)
                UnityEngine.Object.Destroy(icons);
        }
        else
        {
            icons = (IconsController)GetComponent(typeof(IconsController));
            if (!icons)
                icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
            // The units are copied one by one into a fresh array handed to Setup with offset (0,
            // 100).
            Unit[] units = new Unit[0];
            Unit[] placeUnits = UnitsController.instance.Units(this);
            for (int i = 0, count = placeUnits.Length; i < count; i++)
            {
                Unit u = placeUnits[i];
                units = (Unit[])RuntimeServices.AddArrays(typeof(Unit), units, new Unit[] { u });
            }
            icons.Setup(units, new UnityEngine.Vector2(0, 100));
        }
    }
    public override void UnitIn(Unit u)
    {
        // At Level 0 the icons are removed, so unit events are ignored.
        if (icons)
            icons.In(u);
    }
    public override void UnitOut(Unit u)
    {
        if (icons)
            icons.Out(u);
    }
    public override string GetInfoDesc()
    {
        // The description is empty whenever LevelMax is above 0.
        return (LevelMax > 0 ? string.Empty : base.GetInfoDesc());
    }
}
