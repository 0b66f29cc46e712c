using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a crystal picture between dialogue lines; the cutscene's coroutine waits until it is
/// closed.
/// </summary>
[System.Serializable]
public class windowCrystall : ui_window {

	[System.NonSerialized]
	public static windowCrystall instance;

	public override void Awake() {
		base.Awake();
		instance = this;
	}

	public virtual IEnumerator ShowCrystall(int n) {
		Show();
		while (windowState != WindowState.closed) yield return null;
	}

	public override void Show() {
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
