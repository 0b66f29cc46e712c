using UnityEngine;

/// <summary>
/// Info window popped when a morph symbol or a collectable is found in a level. Level end waits
/// for it to be closed.
/// </summary>
[System.Serializable]
public class windowInfoMorph : ui_window {

	[System.NonSerialized]
	public static windowInfoMorph instance;

	public override void Awake() {
		base.Awake();
		instance = this;
	}

	/// <summary>
	/// The window has no per-morph content of its own.
	/// </summary>
	public virtual void Show(int index) {
		Show();
	}

	public virtual void ShowCollectables() {
		Show();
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
