/*
 * Keeps the rock unreachable on el4level4 maps while any L04_river_bett building remains, and says
 * so in its info text. Deleting it there triggers the water change.
 */
using System;
using UnityEngine;

[Serializable]
public class L04BigRock : BuildingComponent {


    public L04BigRock()
    {

    }

	override public void Awake()
	{
		base.Awake();
		Delete = delete;
	}

	

	virtual public void delete()
	{
		if (GameController.instance.LevelName=="el4level4")
			LayerMapController.instance.el4L4_water();
	}
	
	override public ReachableType GetReachable()
	{
		// On other levels the default enum value is returned without consulting the base class.
		var r=default(ReachableType);
		if (GameController.instance.LevelName.ToUpper().StartsWith("EL4LEVEL4"))
		{
			if (BuildingsController.instance.CountOf("L04_river_bett")<=0)
				r=base.GetReachable();
			else
				r=ReachableType.nopath;
		}
		return r;
	}

	override public String[] GetInfo()
	{
		var r=base.GetInfo();
		if (BuildingsController.instance.CountOf("L04_river_bett")>0)
			r[1]+=Environment.NewLine+LanguageManager_js.GetText("L04BigRock_removeRiverBett");
		return r;
	}
}
