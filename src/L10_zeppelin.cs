/*
 * Plays the dirigible animation on the first Animator in its children once the level reaches 3.
 */
using UnityEngine;
using System;

[Serializable]
public class L10_zeppelin : BuildingComponent
{
	public override void Awake ()
	{
		base.Awake ();
		UpdateLevel = updateLevel;
	}
	
	public virtual void updateLevel ()
	{
		if (Level == 3) {
			Animator a = (Animator)GetComponentInChildren (typeof (Animator));
			a.Play ("dirigible");
		}
	}
}
