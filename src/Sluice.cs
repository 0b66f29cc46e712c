/*
 * Each level above 1 plays the shest animation and turns the lever r(Level-1) from 60 to 0 degrees
 * over about one second. At level 4 it also calls LayerMapController's swim handler.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class Sluice : BuildingComponent
{
    public override void Awake() { base.Awake(); UpdateLevel = updateLevel; }
    public virtual void updateLevel()
    {
        if (Level > 1)
        {
            ((Animator)transform.FindChild("shest").GetComponent(typeof(Animator))).Play("shest");
            // Example: level 3 animates the child named r2.
            StartCoroutine(AnimRichag(transform.FindChild("r" + (Level - 1))));
            if (Level == 4) LayerMapController.instance.el4L23_Swim();
        }
    }
    public virtual IEnumerator AnimRichag(Transform t)
    {
        float tmr = 0;
        // SmoothStep eases z from 60 to 0 as tmr runs from 0 to 1. It clamps the last frame's
        // overshoot, so the lever ends at exactly 0.
        while (tmr < 1)
        {
            tmr += Time.deltaTime; var b = t.eulerAngles; b.z = Mathf.SmoothStep(60, 0, tmr); t.eulerAngles = b;
            yield return null;
        }
    }
}
