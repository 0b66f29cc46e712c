/*
 * Runs the base building click, then plays the "Glows" state on the first child Animator.
 */
using UnityEngine;

[System.Serializable]
public class GhostDog : BuildingComponent
{
	public override void BuildingClick (GameObject ob)
	{
		base.BuildingClick (ob);
		var animator = (Animator)transform.GetComponentInChildren(typeof(Animator));
		animator.Play("Glows");
	}
}
