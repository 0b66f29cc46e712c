/*
 * Hides the magic_spell child only at level 2, re-checked each time the level-update callback
 * runs.
 */
using System;
using UnityEngine;

[Serializable]
public class L08_BrokenTower : BuildingComponent {


    public L08_BrokenTower()
    {

    }

	override public void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}

	virtual public void updateLevel()
	{
		transform.FindChild("magic_spell").active=!(Level==2);
	}


}
