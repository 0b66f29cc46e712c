/*
 * Info window that, through clickManager, keeps clicks confined to itself from Show until Hide.
 */
using System;

[Serializable]
public class windowInfo : ui_window
{
	[NonSerialized]
	public static windowInfo instance;

	public windowInfo()
	{
	}

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override void Show()
	{
		clickManager.instance.Lock(transform);
		base.Show();
	}

	public override void Hide()
	{
		clickManager.instance.Unlock();
		base.Hide();
	}

	public virtual void Ok()
	{
	}
}
