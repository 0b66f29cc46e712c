/*
 * Keeps the crafting UI for the current recipes. Each CraftingItem builds its own widget under
 * this panel, and an ingredient counts as collected only while its slot's "on" child is active.
 * Collect(string) lights a matching slot, isCraftingItem finds a slot not yet claimed by a dropped
 * item, and ShowInfo fills a tooltip. Craft checks every slot through CheckAll, then spawns the
 * result as a dropped item and removes the recipe. Awake must run before any CraftingItem is
 * constructed, because the constructor parents to instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

[System.Serializable]
public class CraftingPanel : MonoBehaviour
{
	[System.NonSerialized]
	public static CraftingPanel instance = null;
	
	public CraftingItem[] CraftingItems = new CraftingItem[0];
	bool panelOpen = false;
	
	#region Slippers
	public void Awake()
	{
		instance = this;
	}
	
	public void Start()
	{
	}
	
	/// <summary>
	/// Empties the recipe list and destroys every child widget, so recipes and their UI are cleared
	/// together.
	/// </summary>
	public void Reset()
	{
		CraftingItems = new CraftingItem[0];

		for (int i = 0; i < transform.childCount; i++)
			Destroy(transform.GetChild(i).gameObject);

	}
	#endregion
	
	/// <summary>
	/// For each recipe, lights only the first uncollected slot whose name matches. The break stops
	/// after one slot per recipe, so an item needed by two recipes lights a slot in both.
	/// </summary>
	public void Collect(string item)
	{
		int index;
		foreach (var ci in CraftingItems)
		{
			index = 0;
			foreach (var i in ci.Items)
			{
				if ((item == i) && !(ci.Collected[index]))
				{
					ci.ItemT(index).FindChild("on").active = true;
					break;
				}
				index++;
			}
		}
	}
	
	/// <summary>
	/// Returns the first uncollected matching slot that no ItemDropped in the scene holds as its
	/// ItemOwned, so that two dropped copies aim at different slots. It returns null when every
	/// matching slot is collected or claimed.
	/// </summary>
	public Transform isCraftingItem(string item)
	{

		int index;
		foreach (var ci in CraftingItems)
		{
			index = 0;
			foreach (var i in ci.Items)
			{
				if ((item == i) && !(ci.Collected[index]))
				{
					Transform item_t = ci.ItemT(index);
					bool no_item = false;
					foreach (var dItem in FindObjectsOfType(typeof(ItemDropped)) as ItemDropped[])
					{
						if (item_t == dItem.ItemOwned) no_item = true;
					}
					if (!no_item) return item_t;
				}
				index++;
			}
		}
		return null;
	}
	
	public Transform GetBaseItem(Transform t)
	{
		foreach (var ci in CraftingItems)
		{
			if (t == ci.T) 
			{
				return t.FindChild("frame/fullItemImage");
			}
		}
		return null;
	}
	
	public void ShowInfo(Transform t)
	{
		// The tooltip is a child named InfoItemCrafted under the inventory's parent; passing null
		// only hides it.
		Transform panel = Inventory.instance.transform.parent.FindChild("InfoItemCrafted");
		Text descriptionText = panel.GetChild(0).GetComponent(typeof(Text)) as Text;
		panel.active = (t != null); 
		if (panel.active)
		{
			string _item = null;
			// The name comes from the recipe whose root is t, or from the ingredient whose slot is
			// t; if several match, the last one found wins.
			foreach (var ci in CraftingItems)
			{
				if (t == ci.T)  _item = ci.Name;
				else
				{
					int index = 0;
					foreach (var i in ci.Items)
					{
						if (ci.ItemT(index) == t) _item = i;
						index++;
					}
				}
			}
			// Widgets whose parent is named CraftingPanel get the craft prefix. Other targets
			// whose "on" child is inactive get an extra not-found line.
			string ingr = (t.parent.name == "CraftingPanel")? LanguageManager_js.GetText("UI.Craft") : "";
			descriptionText.text = ingr + LanguageManager_js.GetText("UI.Item_" + new ItemParam(_item).id );
			if (t.parent.name != "CraftingPanel" && !t.FindChild("on").active)
			{
				descriptionText.text += "\r\n(" + LanguageManager_js.GetText("UI.Craft_notfound") + ")";
			}
			Vector3 panelPos = panel.position;
			panelPos.x = t.position.x + 50;
			panelPos.y = t.position.y;
			panel.position = panelPos;
			var generationSettings = descriptionText.GetGenerationSettings( (descriptionText.GetComponent(typeof(RectTransform)) as RectTransform).rect.size);
			var height = descriptionText.cachedTextGeneratorForLayout.GetPreferredHeight(descriptionText.text, generationSettings);
			RectTransform panelRect = panel.GetComponent(typeof(RectTransform)) as RectTransform;
			Vector2 panelSize = panelRect.sizeDelta;
			// The panel is made twice the text's preferred height, so a preferred height of 40
			// gives a sizeDelta.y of 80.
			panelSize.y = height * 2;
			panelRect.sizeDelta = panelSize;
		}
	}

	/// <summary>
	/// Plays the recipe's frame/fx particles and returns true only when CheckAll finds every slot
	/// collected.
	/// </summary>
	public bool Collect(Transform t)
	{
		if (CheckAll(t) != null) //all filed
		{
			((t.FindChild("frame/fx").GetComponent(typeof(ParticleSystem)) as ParticleSystem)).Play();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the recipe whose root is t when all its slots report collected, else null. A recipe
	/// with no ingredients counts as complete.
	/// </summary>
	public CraftingItem CheckAll(Transform t)
	{
		bool allTrue = true;
		CraftingItem craftingItemJustCreated = null;
		foreach (var ui in CraftingItems)
		{
			if (t == ui.T)
			{
				foreach (var collected in ui.Collected)
					if (!collected) allTrue = false;
				if (allTrue) craftingItemJustCreated = ui;
			}
		}
		return craftingItemJustCreated;
	}

	public void Craft(Transform t)
	{
		CraftingItem craftingItemJustCreated = CheckAll(t);
		if (craftingItemJustCreated != null)
		{
			Transform dropped = (Instantiate(Res.instance.prefabItemDropped) as GameObject).transform;		//FIRST CRAFTED
			Vector3 newPos = t.position;
			// Goes from the main camera's world space, through screen space, into the UI camera's
			// world space, so the dropped item appears where the widget is on screen.
			newPos = Camera.mainCamera.WorldToScreenPoint(newPos);
			newPos = iUI.instance.camUI.camera.ScreenToWorldPoint(newPos);
			dropped.position = newPos;
			(dropped.GetComponent(typeof(ItemDropped)) as ItemDropped).SetItem(craftingItemJustCreated.Name);
			ShowInfo(null);
			// Rebuilt through a List because arrays have a fixed length; afterwards CheckAll and
			// the other lookups no longer see this recipe.
			var remaining = new List<CraftingItem>(CraftingItems);
			remaining.Remove(craftingItemJustCreated);
			CraftingItems = remaining.ToArray();
			Destroy(t.gameObject);
		}
		else
		{
			// An incomplete recipe plays an error sound and animates its result image instead of
			// crafting.
			bgMusic.inst.playforce("block_error");
			StartCoroutine(iUI.instance.AnimBulk(t.FindChild("frame/fullItemImage"), 0.2f, 5));
		}
	}

	/// <summary>
	/// Gives the number of ingredient slots for the recipe rooted at t, or 0 when t is no recipe
	/// root.
	/// </summary>
	public int GetItemsCount(Transform t)
	{
		foreach (var ci in CraftingItems)
		{
			if (t == ci.T) 
			{
				return ci.Items.Length;
			}
		}
		return 0;
	}

	public void Ok()
	{
	}
	#region Overrides
	public void Show(string item)
	{
		_Show(item);
	}
	public void _Show(string item)
	{
	}
	#endregion Overrides

}
[System.Serializable]
public class CraftingItem
{
	#region Fields
	private string _name;
	private string[] _items;
	private bool _picked = false;
	private Transform _t = null;
	#endregion
	
	#region Slippers
	/// <summary>
	/// Instantiates the widget under CraftingPanel.instance, so the panel's Awake must already have
	/// run. Ingredient i goes into slot "part" + i, counting from 1; slots past the ingredient
	/// count keep the prefab's state.
	/// </summary>
	public CraftingItem(string name, string[] items)
	{
		_name = name;
		_items = items;
		_picked = false;
		_t = null;
		Transform t = (UnityEngine.Object.Instantiate(Res.instance.craftingItem) as GameObject).transform;
		t.SetParent(CraftingPanel.instance.transform);
		t.localPosition = new Vector3(0, 0, -1);
		_t = t;
		Sprite item_s = Resources.Load("Art/Inventory/ui/" + new ItemParam(_name).id, typeof(Sprite)) as Sprite;
		(t.FindChild("frame/fullItemImage").GetComponent(typeof(Image)) as Image).sprite = item_s;
		(t.FindChild("frame/fx").GetComponent(typeof(ParticleSystem)) as ParticleSystem).renderer.sortingLayerName = "ui";
		(t.FindChild("frame/fx/stars").GetComponent(typeof(ParticleSystem)) as ParticleSystem).renderer.sortingLayerName = "ui";
		int i = 1;
		//ADD PREDMET
		
		Sprite s;
		Sprite s_dis;
		// Each slot shows the "_dis" sprite when one exists and the normal sprite otherwise. The
		// hidden "on" overlay carries the normal sprite, and its visibility is the collected flag.
		foreach (string predmet in items)
		{
			s = Resources.Load("Art/Inventory/ui/" + predmet, typeof(Sprite)) as Sprite;
			s_dis = Resources.Load("Art/Inventory/ui/" + predmet + "_dis", typeof(Sprite)) as Sprite;
			(t.FindChild("Container/ribbon/items/part" + i.ToString()).GetComponent(typeof(Image)) as Image).sprite = (s_dis == null) ? s : s_dis;
			(t.FindChild("Container/ribbon/items/part" + i.ToString() + "/on").GetComponent(typeof(Image)) as Image).sprite = s;
			(t.FindChild("Container/ribbon/items/part" + i.ToString())).gameObject.SetActive(true);
			(t.FindChild("Container/ribbon/items/part" + i.ToString() + "/on")).gameObject.SetActive(false);

			i++;
		}
	}
	#endregion
	#region Properties
	/// <summary>
	/// Maps an ingredient name to its 1-based slot, so the second entry gives part2. The first
	/// duplicate wins, and an unknown name gives null.
	/// </summary>
	public virtual Transform ItemT(string name)
	{
		int id = 1;
		foreach (string s in _items)
		{
			if (name == s)
			{
				return _t.FindChild("Container/ribbon/items/part" + id);
			}
			id++;
		}
		return null;
	}
	
	/// <summary>
	/// Takes a 0-based index, so index 0 is part1.
	/// </summary>
	public virtual Transform ItemT(int index)
	{
		return _t.FindChild("Container/ribbon/items/part" + (index + 1));
	}
	
	public virtual bool[] Collected
	{
		get
		{
			bool[] collected = new bool[_items.Length];
			int slot = 0;
			foreach (string item in _items)
			{
				// The pre-increment makes index 0 read part1, matching ItemT(int).
				collected[slot] = _t.FindChild("Container/ribbon/items/part" + (++slot) + "/on").active;
			}
			return collected;
			
		}
		set
		{
			// value must have at least as many entries as Items, or the indexing throws; each
			// entry shows or hides that slot's overlay.
			bool[] collected = value;
			int slot = 0;
			bool allTrue = true;
			foreach (string item in _items)
			{
				if (!(collected[slot])) allTrue = false;
				_t.FindChild("Container/ribbon/items/part" + (slot + 1) + "/on").active = collected[slot];
				slot++;
			}
		}
	}
	public virtual string[] Items
	{
		get
		{
			return _items;
		}
		set
		{
			_items = value;
		}
	}
	public virtual string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}
	public virtual bool Picked
	{
		get
		{
			return _picked;
		}
		set
		{
			_picked = value;
		}
	}
	public virtual Transform T
	{
		get
		{
			return _t;
		}
		set
		{
			_t = value;
		}
	}
	#endregion
	#region Methods
	/// <summary>
	/// Reapplies the result and ingredient sprites by the same rules as the constructor, without
	/// changing which slots or overlays are visible.
	/// </summary>
	public virtual void setAllImages()
	{
		Sprite s = Resources.Load("Art/Inventory/ui/" + new ItemParam(_name).id, typeof(Sprite)) as Sprite;
		(_t.FindChild("frame/fullItemImage").GetComponent(typeof(Image)) as Image).sprite = s;
		int part = 1;
		Sprite sprite;
		Sprite s_dis;
		foreach (string p in _items)
		{
			sprite = Resources.Load("Art/Inventory/ui/" + p, typeof(Sprite)) as Sprite;
			s_dis = Resources.Load("Art/Inventory/ui/" + p + "_dis", typeof(Sprite)) as Sprite;
			(_t.FindChild("Container/ribbon/items/part" + part.ToString()).GetComponent(typeof(Image)) as Image).sprite = (s_dis == null) ? sprite : s_dis;
			(_t.FindChild("Container/ribbon/items/part" + part.ToString() + "/on").GetComponent(typeof(Image)) as Image).sprite = sprite;
			part++;
		}
	}
	
	public virtual void flyItem()
	{
		if (((craftingItem)(_t.GetComponent(typeof(craftingItem)))).panelOpen)
		{
		}
	}
	#endregion
	
}
