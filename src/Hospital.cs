/*
 * Keeps doctor units tied to this building. Start stores updateLevel in the UpdateLevel hook and
 * runs it once. updateLevel asks UnitsController for as many doctors as Level, rebuilds the
 * IconsController from the building's units, and caches the doctor count for the "%doctors" text.
 * OnWayPointConnect moves waiting doctors to the new waypoint.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class Hospital : BuildingComponent
{
    public int doctors;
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
            // Units that are not doctors become null through the as cast and are skipped; waiting
            // doctors are snapped to ConnectedPoint.
            Doctor unit = placeUnits[i] as Doctor;
            if (unit && unit.CurrentState == Doctor.State.Wait)
            {
                placeUnits[i].CurrentPosition = ConnectedPoint;
                placeUnits[i].Pos = placeUnits[i].CurrentPosition.Pos;
            }
        }
    }
    public virtual void updateLevel()
    {
        UnitsController.instance.SetUnits(UnitType.doctor, this, Level);
        // Unlike the level 0 case in GriffinPlace, the icons are kept at every level and placed at
        // offset (15, 150).
        icons = (IconsController)GetComponent(typeof(IconsController));
        if (!icons)
            icons = (IconsController)gameObject.AddComponent(typeof(IconsController));
        Unit[] units = new Unit[0];
        Unit[] placeUnits = UnitsController.instance.Units(this);
        for (int i = 0, count = placeUnits.Length; i < count; i++)
        {
            Unit u = placeUnits[i];
            units = (Unit[])RuntimeServices.AddArrays(typeof(Unit), units, new Unit[] { u });
        }
        icons.Setup(units, new UnityEngine.Vector2(15, 150));
        // Refreshed on each updateLevel; GetInfoDescValue returns this cached count, not a live
        // one.
        doctors = UnitsController.instance.GetUnits(this, UnitType.doctor).Length;
    }
    public override void UnitIn(Unit u)
    {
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
        // At the top level, when LevelMax is above 0, the key is building.Name plus "_level3".
        return ((LevelMax > 0) && (Level == LevelMax) ? building.Name + "_level3" : base.GetInfoDesc());
    }
    public override string GetInfoDescValue(string val)
    {
        string result;
        if (val == "%doctors")
        {
            result = doctors.ToString();
        }
        else
        {
            result = base.GetInfoDescValue(val);
        }
        return (result);
    }
}
