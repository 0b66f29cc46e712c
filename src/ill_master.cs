/*
 * Registers updateLevel as the level-change callback after base Awake; at level 1 it currently
 * runs no action.
 */
using UnityEngine;

[System.Serializable]
public class ill_master : BuildingComponent
{
    public override void Awake() { base.Awake(); UpdateLevel = updateLevel; }
    public virtual void updateLevel()
    {
        if (Level == 1)
        {
        }
    }
}
