/*
 * Plays the child Animator's Damaged state once base initialisation finishes.
 */
using UnityEngine;

[System.Serializable]
public class TillianL1 : BuildingComponent
{
    public TillianL1()
	{}
	
	public override void Init()
	{
		base.Init();
		((Animator)this.GetComponentInChildren(typeof(Animator))).Play("Damaged");		
	}
}
