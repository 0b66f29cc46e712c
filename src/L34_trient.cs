/*
 * Registers updateLevel as the level callback, so at level 1 the child Animator plays "Stand_UP".
 */
using UnityEngine;

[System.Serializable]
public class L34_trient : BuildingComponent
{
	
	public override void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}
	
	public virtual void  updateLevel (){
		if(Level == 1){
			var animator = (Animator)transform.GetComponentInChildren(typeof(Animator));
			animator.Play("Stand_UP");
			
		}
	}
}
