/*
 * Tutorial popup with a close button and a "don't show again" checkbox. Awake registers the
 * instance and wires both controls to shared hover handlers. Those handlers light exactly one
 * highlight sprite at a time, and a click on the checkbox flips the flag on Tutorial.instance. The
 * window shows without a fade and locks the global input lock only while showing is in progress.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

#pragma warning disable 1591

[Serializable]
public class windowTutorial : ui_window {

	[NonSerialized]
	public static windowTutorial instance;

	private Transform checkbox = null;

	private Transform btn;

	public override void Awake() {
		instance = this;
		// Both controls report hover through btnIn/btnOut, so each needs a child named "hl"
		// holding a tk2dSprite.
		clickable clickButton = (clickable) transform.FindChild("window/header/button_x").GetComponent("clickable");
		clickButton.OnClick = delegate(GameObject ob) { this.Close(); };
		clickButton.OnIn = delegate(GameObject ob) { this.btnIn(ob); };
		clickButton.OnOut = delegate(GameObject ob) { this.btnOut(); };

		checkbox = transform.FindChild("window/content/dontshow/cb");
		clickButton = (clickable) checkbox.GetComponent("clickable");
		clickButton.OnIn = delegate(GameObject ob) { this.btnIn(ob); };
		clickButton.OnOut = delegate(GameObject ob) { this.btnOut(); };
		clickButton.OnClick = delegate(GameObject ob) { Switch(); };
		// Ends with the base OnEnable, not the base Awake.
		base.OnEnable();
	}

	public virtual void btnIn(GameObject ob) {
		// Clears the previously lit control first, so at most one highlight is visible.
		if (btn) btnOut();
		btn = ob.transform;
		Color color = ((tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite))).color;
		color.a = 1;
		((tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite))).color = color;
	}

	/// <summary>
	/// Hides the "hl" sprite by setting its alpha to 0 and forgets the control. It needs btn to be
	/// set, which btnIn guarantees.
	/// </summary>
	public virtual void btnOut() {
		Color color = ((tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite))).color;
		color.a = 0;
		((tk2dSprite) btn.FindChild("hl").GetComponent(typeof(tk2dSprite))).color = color;
		btn = null;
	}

	public virtual void Switch() {
		Check();
	}

	public virtual void Check() {
		// Each click flips the flag, so two clicks restore the original value.
		Tutorial.instance.dontShowAgain = !Tutorial.instance.dontShowAgain;
	}

	public override void Show() {
		ShowWithoutFade();
	}

	public override void OnWindowShowBegin() {
		// Input stays locked from the start of showing until showing ends.
		axiTools.Lock(true);
	}

	public override void OnWindowShowEnd() {
		axiTools.Lock(false);
	}

	public override void Hide() {
		base.Hide();
	}

	public virtual void Close() {
		Hide();
	}
}
