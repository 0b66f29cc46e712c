/*
 * Paged help window with four screens, p1 to p4. Show resets to the first screen, and Left and
 * Right move within 1 to count. SetScreen shows only the current screen and writes "page/total"
 * into the footer.
 */
using System;
using UnityEngine;

[Serializable]
public class windowHelp : ui_window
{
	[NonSerialized]
	public static windowHelp instance;

	private int p;

	private int count;

	public windowHelp()
	{
	}

	public override void Awake()
	{
		instance = this;
	}

	public override void Show()
	{
		clickManager.instance.Lock(transform);
		p = 1;
		count = 4;
		SetScreen();
		base.Show();
	}

	public override void Hide()
	{
		clickManager.instance.Unlock();
		base.Hide();
	}

	public virtual void Ok()
	{
		Hide();
	}

	public virtual void SetScreen()
	{
		int page = 1;
		while (page <= count)
		{
			transform.FindChild("window/content/p" + page.ToString()).gameObject.SetActive(page == p);
			page++;
		}
		tk2dTextMesh tk2dTextMesh = (tk2dTextMesh)transform.FindChild("window/footer/count/text").GetComponent(typeof(tk2dTextMesh));
		tk2dTextMesh.text = p.ToString() + "/" + count.ToString();
		// Commit applies the new text to the tk2d mesh.
		tk2dTextMesh.Commit();
	}

	public virtual void Right()
	{
		if (p < count)
		{
			p++;
		}
		SetScreen();
	}

	public virtual void Left()
	{
		if (p > 1)
		{
			p--;
		}
		SetScreen();
	}
}
