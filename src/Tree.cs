/*
 * Plays the tree's animations around unit work. When a unit arrives, shaking starts half a second
 * later. When work stops, the tree falls at once.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Tree : BuildingComponent {
  public override void UnitReached (Unit unit){
    StartCoroutine(startTreeAnim());
    base.UnitReached (unit);
  }
  public virtual IEnumerator startTreeAnim (){
    // The delay runs in the coroutine, so base.UnitReached is not held up.
    yield return new WaitForSeconds (0.5f);
    ((Animator)GetComponentInChildren (typeof(Animator))).Play("tree_shaking");
  }
  public override void UnitStopWork (Unit unit){
    ((Animator)GetComponentInChildren (typeof(Animator))).Play("tree_fall");
    base.UnitStopWork (unit);
  }
}
