/*
 * Builds a panel with one button for each item the building gives at its current level, and stores
 * the hovered item on the building as `selectedItem`. When the building has a `buildingPlace`, an
 * extra last button marked "X" is added; it maps to no item, and clicking it takes the destroy
 * path (hide the panel, reactivate the place, reset the building). `GetItem` maps a button to its
 * item by position, and `SetupUI` wires the buttons.
 */
using UnityEngine;

[System.Serializable]
public class UIPanel_items : UIPanel {
	/// <summary>
	/// The instance.
	/// </summary>
	public static UIPanel_items instance;

	/// <summary>
	/// Set on a successful click so the `OnMouseOut` that follows keeps `selectedItem`; reset at
	/// the end of `OnMouseOut`.
	/// </summary>
	private bool mouseClick;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Raises the mouse in event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseIn(GameObject ob){
		float val = 0.5f;
		Color c = ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color;
		c.a = val;
		ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color = c;
		iUI.instance.MouseAtUIPanelButton = true;
		GiveItem item = GetItem(ob);
		// A null item means the extra "X" button: the info panel shows the building and then the
		// destroy text key.
		if (item == null){
			iUI.instance.UpdateInfo(building);
			iUI.instance.UpdateInfo("BuildingPlace.destroy");
		}else{
			building.selectedItem = item;
			GameController.instance.BuildingIn(building, true);
			iUI.instance.UpdateInfo(building);
		}
		cursor.instance.ActiveCursor = CursorState.arrow;
	}
	
	/// <summary>
	/// Raises the mouse out event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseOut(GameObject ob){
		float val = 0;
		Color c = ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color;
		c.a = val;
		ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color = c;
		iUI.instance.MouseAtUIPanelButton = false;
		if (!mouseClick) building.selectedItem = null;
		iUI.instance.UpdateInfo(building);
		GameController.instance.BuildingOut(building, true);
		mouseClick = false;
	}

	/// <summary>
	/// Raises the mouse click event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseClick(GameObject ob){
		GiveItem item = GetItem(ob);
		
		// The same destroy sequence as the building-place panel. It assumes
		// `building.buildingPlace` is set, which is the only case in which `SetupUI` adds the
		// item-less button.
		if (item == null){
			iUI.instance.HideUIPanel();
			BuildingPlace bp = building.buildingPlace;
			bp.active = true;
			building.BuildingOut(null);
			bp.ResetBuilding(building);
			OnMouseOut(ob);
			return;
		} else {
			if (GameController.instance.BuildingClick(building)) mouseClick = true;
			else if (GameController.instance.reachableType == ReachableType.noresouces)
				return;
			GameController.instance.activeBuilding = null;
			OnMouseOut(ob);
		}
	}
	
	/// <summary>
	/// Gets the button.
	/// </summary>
	/// <returns>
	/// The GameObject.
	/// </returns>
	/// <param name='ob'>
	/// Ob.
	/// </param>
	public virtual GiveItem GetItem(GameObject ob){
		// добавить кнопку "Ничего"
		if (building.buildingPlace && ob.transform.GetSiblingIndex() == Buttons.Length-1)
			return null;
		
		// The "X" check above uses the button's sibling index, so the last button is taken as "X"
		// only if `Buttons` sits in sibling order; the remaining buttons index `GiveItems` by
		// their position in `Buttons`.
		GiveItem[] er = building.building.LevelParams[building.Level].GiveItems;
		int i = 0;
		foreach(Transform t in Buttons){
			if (ob == t.gameObject){
				return er[i];	
			}
			i++;
		}
		return null;
	}

	/// <summary>
	/// Setups the UI.
	/// </summary>
	public override void SetupUI(){
		// The cast passed to `SetButtonCount` truncates this to 92.
		float ButtonWidth = 92.3f;
		base.SetupUI();
		GiveItem[] items = building.building.LevelParams[building.Level].GiveItems;
		
		if (items.Length == 0)
			Debug.Log("У этого здания нет предметов");
		else {
			// Example: three items on a building with a place give four buttons, and the fourth is
			// "X"; without a place, three buttons.
			SetButtonCount(
				items.Length + (building.buildingPlace ? 1 : 0), 
				(int)ButtonWidth
			);
			int j = 0;
			// распределить кнопки
			
			foreach (Transform t in Buttons)
			{
				// слушатели событий для навигации
				UnityEngine.EventSystems.EventTrigger.Entry enter = new UnityEngine.EventSystems.EventTrigger.Entry();	enter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;		enter.callback.AddListener((eventData) => OnMouseIn(t.gameObject));
				UnityEngine.EventSystems.EventTrigger.Entry exit = new UnityEngine.EventSystems.EventTrigger.Entry();		exit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;		exit.callback.AddListener((eventData) => OnMouseOut(t.gameObject));
				UnityEngine.EventSystems.EventTrigger.Entry click = new UnityEngine.EventSystems.EventTrigger.Entry();	click.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;	click.callback.AddListener((eventData) => OnMouseClick(t.gameObject));
				
				UnityEngine.EventSystems.EventTrigger et = (UnityEngine.EventSystems.EventTrigger)t.GetComponent(typeof(UnityEngine.EventSystems.EventTrigger));
				et.delegates.Clear();
				et.delegates.Add(enter);
				et.delegates.Add(exit);
				et.delegates.Add(click);

				t.gameObject.SetActive(true);
				UnityEngine.UI.Image img = (UnityEngine.UI.Image)t.transform.FindChild("img").GetComponent(typeof(UnityEngine.UI.Image));
				// No item is looked up for the trailing "X" slot, where j equals `items.Length`.
				ItemParam curItem = (j < items.Length ? Inventory.instance.GetItemParam(items[j].Name) : null);
				
				// The "X" icon is drawn at full scale; item icons are drawn at 0.71.
				if (building.buildingPlace && j == Buttons.Length-1){
					img.sprite = (Sprite)Resources.Load("Art/GUI/Icons/X", typeof(Sprite));
					t.localScale = Vector3.one*1f;
				} else {
					img.sprite = (Sprite)Resources.Load("Art/Inventory/ui/"+curItem.id, typeof(Sprite));
					t.localScale = Vector3.one*0.71f;
				}
				
				img.SetNativeSize();
				((BoxCollider)t.GetComponent(typeof(BoxCollider))).size = new Vector3(img.sprite ? img.sprite.rect.width : 50, img.sprite ? img.sprite.rect.height : 50,1);
				UnityEngine.UI.Image hl = (UnityEngine.UI.Image)t.FindChild("img/hl").GetComponent(typeof(UnityEngine.UI.Image));
				hl.sprite = img.sprite;
				Color c = hl.color;
				c.a = 0;
				hl.color = c;
				hl.SetNativeSize();
				// Item buttons never show the inactive overlay.
				t.FindChild("img/inactive").active = false;
				// анимация
				StartCoroutine(AnimShow(img));
				j++;
			};
		}
	}
	
}
