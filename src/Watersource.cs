/*
 * Runs a water source that empties when a unit reaches it and refills on a timer. When work stops,
 * Level drops to 0. updateLevel then hooks updateState, which raises Level after maxTime seconds.
 * A nonzero Level unhooks the timer again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
[System.Serializable]
public class Watersource : BuildingComponent {
  public float maxTime=6;
  float time = 0;
Transform res;
  int _resource;
  Animator animator;
  public override void Awake (){
    base.Awake ();
    animator = (Animator)transform.GetComponentInChildren (typeof(Animator));
  }
  public override void LateInit (){
    UpdateLevel = updateLevel;
    // The source starts full, so no refill timer is hooked until it has been emptied.
    Level = 1;
  }
  public override void UnitReached (Unit unit){
    animator.SetTrigger("makeEmpty");
    base.UnitReached (unit);
  }
  public override void UnitStopWork (Unit unit){
    base.UnitStopWork (unit);
    Level = 0;
    animator.SetTrigger("makeFull");
  }
  public virtual void updateLevel (){
    UpdateState = updateState;
    InfoProgressHook = updateProgress;
    // The hooks are set and then cleared for any nonzero Level, so the timer and progress bar run
    // only while the level is 0.
    if (Level != 0) {
      UpdateState = null;
      InfoProgressHook = null;
    }
    if (Level == 0) bgMusic.inst.play("pickupres");
  }
  public virtual void updateState (){
    time += Time.deltaTime;
    // With maxTime 6, time resets to 0 on the first frame past 6 seconds and Level goes from 0 to
    // 1, which ends the refill.
    if (time>maxTime){
      time = 0;
      Level++;
    }
  }
  public override string GetInfoDesc (){
    return base.GetInfoDesc ();
  }
  public override string GetInfoDescValue (string val){
    switch (val) {
      case"%give":
         return iUI.instance.ResourcesToString(new int[]{0,0,0,50,0,0});
      default: return base.GetInfoDescValue (val);
    }
  }
  public virtual void updateProgress (Slider slider){
    StartCoroutine(updateProgressAnim(slider));
  }
  public virtual IEnumerator updateProgressAnim (Slider slider){
    while(true){
      slider.value = time/maxTime;
      yield return null;
      // The loop is checked after each frame and stops once the slider is inactive or another
      // building is selected.
      if(!slider.active || GameController.instance.activeBuilding != this)break;
    }
  }
}
