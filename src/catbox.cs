/*
 * Plays the catbox animation on the first child Animator at level 1; other levels do nothing.
 */
using UnityEngine;

[System.Serializable]
public class catbox : BuildingComponent
{
    public override void Awake() { base.Awake(); UpdateLevel = updateLevel; }
    public virtual void updateLevel()
    {
        if (Level == 1)
        {
            Animator a = (Animator)GetComponentInChildren(typeof(Animator));
            a.Play("catbox");
        }
    }
}
