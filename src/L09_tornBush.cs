/*
 * When a unit stops working here, plays "branch_anim" on the child Animator; delete removes this
 * building through BuildingsController.
 */
using UnityEngine;


[System.Serializable]
public class L09_tornBush : BuildingComponent
{
	public override void  Awake (){
		base.Awake();
	}

	
	public override void UnitStopWork (Unit unit){
		base.UnitStopWork(unit);
		var animator = (Animator)transform.GetComponentInChildren(typeof(Animator));
		animator.Play("branch_anim");
	}

	
	public virtual void delete (){
		BuildingsController.instance.Del(this, true);
	}
}
