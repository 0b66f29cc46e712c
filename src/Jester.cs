/*
 * Building whose delete method removes it through BuildingsController with the flag set to true.
 */
using UnityEngine;


[System.Serializable]
public class Jester : BuildingComponent
{
    public Jester() : base() { }
    public override void Awake()
    {
        base.Awake();
    }
    public virtual void delete() { BuildingsController.instance.Del(this, true); }
}
