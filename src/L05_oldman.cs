/*
 * Registers updateLevel as the building's level callback, so reaching level 1 removes the cloud
 * and plays "Getup".
 */
using UnityEngine;

[System.Serializable]
public class L05_oldman : BuildingComponent
{
	
	public override void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}
	
	
	public virtual void  updateLevel (){
		if(Level == 1){
			DisableCloud();
			var animator = (Animator)transform.GetComponentInChildren(typeof(Animator));
			animator.Play("Getup");
		}
	}
}
