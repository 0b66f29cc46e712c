/*
 * Ties a building to its type name, an item, a condition string and a list of events. Add and Del
 * each replace the events array with a rebuilt copy rather than editing it in place.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class ActionTrigger
{
    public BuildingComponent b;                 // для какого здания
    public string buildingType;                 // строк для xml названия зданий
    public string item;                         // для какого ресурса 
    public string condition;                    // условие
    public ActionEvent[] events;                // события с наступлением условия

    public ActionTrigger(BuildingComponent b)
    {
        this.b = b;
        buildingType = (!b) ? string.Empty : b.building.Name;
        // With no building, item is "?" and buildingType is empty. With a building, item is null
        // and buildingType is the building's name.
        item = (!b) ? "?" : null;
        condition = "~";
        events = new ActionEvent[0];
    }

    public virtual void Add(ActionEvent e)
    {
        events = events.Concat(new ActionEvent[] { e }).ToArray();
    }


    public virtual void Del(ActionEvent e)
    {
        var list = events.ToList();
        // Only the first matching event is removed. An event not in the array leaves it unchanged.
        list.Remove(e);
        events = list.ToArray();
    }

}
