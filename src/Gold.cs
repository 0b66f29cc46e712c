/*
 * Turns a gold chest into money. Starting work opens the chest at level 1. Stopping work removes
 * the building, pays 250 (or 50 while the leaf skin is active), flies the gold and checks
 * achievements.
 */
using System;
using UnityEngine;

[Serializable]
public class Gold : BuildingComponent {

    public Gold()
    {

    }
		

	override public bool UnitStartWork(Unit unit)
	{
		if (Level==1)
			((Animator)transform.FindChild("_skins/chest").GetComponentInChildren(typeof(Animator))).Play("golden_chest_cap|chest_open");
		return true;
	}

	override public void UnitStopWork(Unit unit)
	{
		base.UnitStopWork(unit);
		BuildingsController.instance.Del(this, true);
		
		var v=!transform.FindChild("_skins/leaf").active?250:50;
		
		ShopController.instance.AddMoney(v);
		
		StartCoroutine(UIAnim.instance.GoldFly(v,this));
		Achievements.instance.CheckGold();
	}
}
