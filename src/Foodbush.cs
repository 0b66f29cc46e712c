/*
 * When a unit reaches a bush that is not on fire, plays the strawberry growth animation, then runs
 * the base handling.
 */
using UnityEngine;

[System.Serializable]
public class Foodbush : BuildingComponent
{
    public override void UnitReached(Unit unit) { if (!Fire) ((Animator)transform.FindChild("Holder/Strawberry").GetComponent(typeof(Animator))).Play("Strawberry_bush_growth"); base.UnitReached(unit); }
}
