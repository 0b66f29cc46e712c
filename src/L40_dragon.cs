/*
 * Enables the dragon's colliders and optional icons only at level 1. The editor shows both
 * regardless, and the level-based state is restored when editing ends.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class L40_dragon : BuildingComponent {


    public L40_dragon()
    {

    }

	override public void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}

	override public void LateInit()
	{
		StartCoroutine(_updateLevel());
	}

	virtual public IEnumerator _updateLevel()
	{
		// Defers the first visibility update by one frame after LateInit.
		yield return null;
		updateLevel();
	}

	virtual public void updateLevel()
	{
		transform.FindChild("_colliders").active=(Level==1);
		// The icons child is optional and is null-checked, while _colliders is used without a
		// check.
		var icons=transform.FindChild("icons");
		if (icons != null)
			icons.active=(Level==1);
	}

	override public void OnEditorEnable()
	{
		base.OnEditorEnable();
		transform.FindChild("_colliders").active=true;
		var icons=transform.FindChild("icons");
		if (icons != null)
			icons.active=true;
	}

	override public void OnEditorDisable()
	{
		base.OnEditorDisable();
		transform.FindChild("_colliders").active=(Level==1);
		var icons=transform.FindChild("icons");
		if (icons != null)
			icons.active=(Level==1);
	}
}
