/*
 * A collectible morph that shows on a level only until its collection slot is marked. It blinks by
 * animating the alpha of its sprite. A click while it is visible enough goes through
 * CEController.MorphClick back to Delete, which marks the slot in CEController.MorphObjects, shows
 * the items panel and removes the object. Visible and Delete work out the same slot from the level
 * name.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CEMorph : BuildingComponent
{
	SpriteRenderer spr;
	public override void Awake() { base.Awake(); spr = (SpriteRenderer)transform.FindChild("img").GetComponent(typeof(SpriteRenderer)); UpdateVis(); }
	public virtual void UpdateVis()
	{
		transform.active = this.Visible();
	}
	public virtual void OnEnable()
	{
		StartCoroutine(Anim());
	}

	public virtual IEnumerator Anim()
	{
		yield return null;
		float tmr = 0;
		bool show = true;
		while (true)
		{
			tmr += Time.deltaTime;
			// Each time the timer passes 6, visibility flips and the timer restarts at -3. Because
			// Mathf.Lerp clamps t to 0..1, the alpha holds for 3 seconds, fades over 1 second and
			// then holds for 5 seconds.
			if (tmr > 6)
			{
				show = !show;
				tmr = -3;
			}
			if (spr)
			{
				float i = Mathf.Lerp(show ? 0 : 1, show ? 1 : 0, tmr);
				Color color = spr.color; color.a = i; spr.color = color;
			}
			yield return null;
		}
	}

	public virtual int index
	{
		get
		{
			int i = 0;
			bool isSE = false;
			bool isCE = false;
			try
			{
				isSE = GameController.instance.LevelName.ToUpper().StartsWith("EL4LEVEL");
				isCE = GameController.instance.LevelName.ToUpper().StartsWith("EL4CELEVEL");
				if (isSE)
					i = int.Parse(GameController.instance.LevelName.Substring(8));
				else if (isCE)
					i = int.Parse(GameController.instance.LevelName.Substring(10));
				else return -1;
				// Ordinary levels give 1..n and the other kind gives 41 and up; -1 means the level
				// name could not be read.
				return (isCE ? 40 : 0) + i;
			}
			catch (System.Exception) { return -1; }
		}
		set
		{

		}
	}
	public override void BuildingIn(GameObject ob) { }
	public override void BuildingOut(GameObject ob) { }
	public override void BuildingClick(GameObject ob)
	{
		if (GameController.instance.gamePaused) return;
		// Clicks are ignored while the sprite is mostly faded out.
		if (spr.color.a >= 0.25f)
			CEController.instance.MorphClick(this);
	}
	public new virtual void Delete()
	{
		if (spr.color.a >= 0.1f)
		{
			// Delete only runs its steps when the alpha is at least 0.1. A slot is recorded only
			// for index 1 and above.
			if (index > 0) CEController.instance.MorphObjects[index - 1] = true;
			StopAllCoroutines();
			iUI.instance.ShowCeItemsPanel(iUI.CeItemsPanelType.morph, index);
			StartCoroutine(BuildingsController.instance.AnimBulk(this, false));
			BuildingsController.instance.Del(this, true);
		}
	}
	public virtual bool Visible()
	{
		try
		{
			// Morphs are always shown while the editor is active. Otherwise any failure to read
			// the level or slot hides them.
			if (EditorController.instance && EditorController.instance.Active)
				return true;
			bool isSE = false;
			bool isCE = false;
			int i = 0;

			isSE = GameController.instance.LevelName.ToUpper().StartsWith("EL4LEVEL");
			isCE = GameController.instance.LevelName.ToUpper().StartsWith("EL4CELEVEL");
			if (isSE)
				i = int.Parse(GameController.instance.LevelName.Substring(8));
			else if (isCE)
				i = int.Parse(GameController.instance.LevelName.Substring(10));
			else return false;
			return !CEController.instance.MorphObjects[(isCE ? 40 : 0) + i - 1];
		}
		catch (System.Exception) { return false; }
	}
}
