/*
 * Reaching level 1 starts a coroutine that waits two seconds, then finds the Jester building and
 * calls its delete. Other levels start nothing.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class Mechanism : BuildingComponent
{
    public Mechanism() : base() { }
    public override void Awake()
    {
        base.Awake();
        UpdateLevel = updateLevel;
    }
    public virtual void updateLevel()
    {
        if (Level == 1) StartCoroutine(Animate());
    }
    public virtual IEnumerator Animate()
    {
        yield return new WaitForSeconds(2);
        Jester jester = (Jester)BuildingsController.instance.GetBuilding(typeof(Jester));
        jester.delete();
    }
}
