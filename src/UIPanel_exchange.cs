/*
 * Builds a panel with one button for each exchange offer at the building's current level, and
 * stores the hovered offer on the building as `selectedResource` for the controller and the info
 * display. `SetupUI` sizes and wires the buttons, and `GetRes` maps a button back to its offer by
 * position. Hover, leave and click follow a preview-then-commit pattern: a successful click keeps
 * the selection when the hover ends.
 */
using UnityEngine;

[System.Serializable]
public class UIPanel_exchange : UIPanel {
	
	/// <summary>
	/// The instance.
	/// </summary>
	public static UIPanel_exchange instance;

	/// <summary>
	/// Set when `BuildingClick` succeeds so the following `OnMouseOut` does not clear
	/// `selectedResource`; reset at the end of `OnMouseOut`.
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
		iUI.instance.MouseAtUIPanelButton = true;
		ExchangeResource er = GetRes(ob);
		building.selectedResource = er;
		GameController.instance.BuildingIn(building, true);
		iUI.instance.UpdateInfo(building);
	}
	
	/// <summary>
	/// Raises the mouse out event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseOut(GameObject ob){
		iUI.instance.MouseAtUIPanelButton = false;
		// Without a preceding successful click, leaving a button drops the previewed offer.
		if (!mouseClick) building.selectedResource = null;
		iUI.instance.UpdateInfo(building);
		GameController.instance.BuildingOut(building, true);
		mouseClick = false;
	}
	
	/// <summary>
	/// Raises the mouse click event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseClick(GameObject ob){
		// A failure caused by missing resources returns early and leaves the hover and selection
		// in place; any other failure still ends the hover.
		if (GameController.instance.BuildingClick(building)) mouseClick = true;
		else if (GameController.instance.reachableType == ReachableType.noresouces)
			return;
		GameController.instance.activeBuilding = null;
		OnMouseOut(ob);
	}
	
	/// <summary>
	/// Gets the button.
	/// </summary>
	/// <returns>
	/// The button.
	/// </returns>
	/// <param name='ob'>
	/// Ob.
	/// </param>
	public virtual ExchangeResource GetRes(GameObject ob){
		// Reads the offers of the current level, the same array `SetupUI` sized the buttons from,
		// so button index i maps to offer i.
		ExchangeResource[] er = building.building.LevelParams[building.Level].ExchangeResources;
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
		base.SetupUI();
		ExchangeResource[] er = building.building.LevelParams[building.Level].ExchangeResources;

		// With no offers, only the log runs and no buttons are set up after `base.SetupUI`.
		if (er.Length == 0)
			Debug.Log("У этого здания нет обменника");
		else {
			SetButtonCount(er.Length,50);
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
				// задаем иконку
				int[] w = er[j].Give;
				string[] sp = new string[]{"wood","food","crystal","water"};
				int k = 0;
				// The icon is the first resource index from 1 to 3 with a positive `Give` amount,
				// otherwise index 0. Example: `Give` {0,0,5,0} gives k = 2 and the "crystal" icon;
				// {3,2,0,0} gives k = 1, "food".
				if (w[1] > 0) k = 1;
				else if (w[2] > 0) k = 2;
				else if (w[3] > 0) k = 3;
				UnityEngine.UI.Image img = (UnityEngine.UI.Image)t.transform.FindChild("img").GetComponent(typeof(UnityEngine.UI.Image));
				img.sprite = (Sprite)Resources.Load("Art/ResoursesUI/"+sp[k], typeof(Sprite));
				img.SetNativeSize();
				t.gameObject.SetActive(true);
				t.localScale = Vector3.one*0.75f;
				((BoxCollider)t.GetComponent(typeof(BoxCollider))).size = new Vector3(img.sprite ? img.sprite.rect.width : 50, img.sprite ? img.sprite.rect.height : 50,1);
				UnityEngine.UI.Image hl = (UnityEngine.UI.Image)t.FindChild("img/hl").GetComponent(typeof(UnityEngine.UI.Image));
				hl.sprite = img.sprite;
				Color c = hl.color;
				c.a = 0;
				hl.color = c;
				hl.SetNativeSize();
				// Exchange buttons never show the inactive overlay.
				t.FindChild("img/inactive").active = false;
				j++;
			};
		}
	}
	
}
