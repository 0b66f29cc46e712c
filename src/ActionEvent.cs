/*
 * Pairs a target building with an event string that is set to "~" on construction.
 */
using System;
using UnityEngine;

[Serializable]
public class ActionEvent
{
    public BuildingComponent b;                 // здание-получатель
    public string @event;                       // событие в zadanie.xml

    public ActionEvent(BuildingComponent b)
    {
        this.b = b;
        @event = "~";
    }

}
