/*
 * When a unit stops work, enables the key sprite at Level0/img/key and then runs the base
 * handling; delete only shows that sprite.
 */
using UnityEngine;

[System.Serializable]
public class Mouse : BuildingComponent
{
    public Mouse() : base() { }
    public override void Awake()
    {
        base.Awake();
    }
    public override void UnitStopWork(Unit unit) { delete(); base.UnitStopWork(unit); }
    public virtual void delete()
    {
        SpriteRenderer sr = (SpriteRenderer)transform.FindChild("Level0/img/key").GetComponent(typeof(SpriteRenderer));
        sr.active = true;
    }
}
