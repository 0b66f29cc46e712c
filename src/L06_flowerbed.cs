/*
 * When the level changes, plays level1 or level2 on the first child Animator; other levels play
 * nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class L06_flowerbed : BuildingComponent
{
	public override void Awake ()
	{
		base.Awake ();
		UpdateLevel = updateLevel;
	}
	
	public virtual void updateLevel ()
	{
		Animator a = (Animator)GetComponentInChildren (typeof (Animator));
		if (Level == 1)
			a.Play ("level1");
		else if (Level == 2)
			a.Play ("level2");
	}
}
