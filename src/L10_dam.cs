/*
 * When the level-update callback runs at level 1, it starts the layer map's water-gone coroutine.
 */
using System;
using UnityEngine;

[Serializable]
public class L10_dam : BuildingComponent {


    public L10_dam()
    {

    }

	override public void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}

	virtual public void updateLevel()
	{
		if (Level==1)
		{
			StartCoroutine(LayerMapController.instance.el4L10_watergone());
		}
		
	}
}
