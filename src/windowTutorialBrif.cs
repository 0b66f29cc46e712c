/*
 * Briefing popup that confines clicks to itself while shown and releases them when hidden. Ok
 * simply hides it.
 */
using System;
using UnityEngine;

#pragma warning disable 1591

[Serializable]
public class windowTutorialBrif : ui_window {

	[NonSerialized]
	public static windowTutorialBrif instance;

	public override void Awake() {
		instance = this;
	}

	public override void Show() {
		// Restricts clicks to this window's transform until Hide calls Unlock.
		clickManager.instance.Lock(transform);
		base.Show();
	}

	public override void Hide() {
		clickManager.instance.Unlock();
		base.Hide();
	}

	public virtual void Ok() {
		Hide();
	}
}
