/*
 * Shows the arch_effect child only at level 1, re-checked each time the level-update callback
 * fires.
 */
using System;
using UnityEngine;

[Serializable]
public class Arch : BuildingComponent {


    public Arch()
    {

    }

	override public void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}

	virtual public void updateLevel()
	{
		transform.FindChild("arch_effect").active=(Level==1);
	}
}
