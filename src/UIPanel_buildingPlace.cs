/*
 * Builds the button panel shown for a selected building and routes hover and click on those
 * buttons to the game controller and the info display. The panel has two modes, chosen by whether
 * `building.buildingPlace` is set. When it is set, the panel offers an upgrade button and a
 * destroy button, or only the destroy button. When it is not, `building` is read as a
 * `BuildingPlace` and there is one button for each entry of its `buildingsComponent`. `SetupUI`
 * must run first: it sizes `Buttons` and wires each button's pointer events to `OnMouseIn`,
 * `OnMouseOut` and `OnMouseClick`. `GetBuilding` and `IsUpgrade` map a button back to its data by
 * its position in `Buttons`.
 */
using UnityEngine;

[System.Serializable]
public class UIPanel_buildingPlace : UIPanel {
	
	/// <summary>
	/// The instance.
	/// </summary>
	public static UIPanel_buildingPlace instance;

	/// <summary>
	/// Set by a successful click so that the `OnMouseOut` call that follows keeps
	/// `selectedBuilding` instead of clearing it; `OnMouseOut` resets it, but only after its
	/// `building` check passes.
	/// </summary>
	private bool mouseClick;
	/// <summary>
	/// Written only by `OnMouseIn` in upgrade/destroy mode, so a click acts on whichever button was
	/// last hovered: true means that button destroys the building.
	/// </summary>
	private bool Delete;
	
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
		// An alpha of 0.5 shows the highlight copy of the icon; `OnMouseOut` sets it back to 0.
		Color c = ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color;
		c.a = val;
		ob.transform.FindChild("img/hl").GetComponent<UnityEngine.UI.Image>().color = c;
		iUI.instance.MouseAtUIPanelButton = true;
		// In upgrade/destroy mode the hovered button's data is not stored on the building; only
		// the info text changes.
		if (building.buildingPlace){
			GameController.instance.BuildingIn(building, true);
			BuildingComponent bi = IsUpgrade(ob);
			// `IsUpgrade` returns a non-null object only for the first of two buttons, so every
			// other button counts as destroy.
			Delete = (bi ? false : true);
			if (bi)
				iUI.instance.UpdateInfo(building);
			else
				iUI.instance.UpdateInfo("BuildingPlace.destroy");
		}else{
			// In build-choice mode the hovered option is stored on the building, so the
			// `BuildingIn` call that follows and the info panel both see it.
			building.selectedBuilding = GetBuilding(ob);
			GameController.instance.BuildingIn(building, true);
			iUI.instance.UpdateInfo(building.selectedBuilding);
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
		// Without a preceding successful click, leaving a button drops the previewed selection.
		if (!mouseClick) building.selectedBuilding = null;
		// If `building` is gone (Unity null), this returns before `mouseClick` is reset.
		if (!building) return;
		iUI.instance.UpdateInfo(building);
		GameController.instance.BuildingOut(building, true);
		mouseClick = false;
	}

	/// <summary>
	/// Raises the mouse click event.
	/// </summary>
	/// <param name="ob">Ob.</param>
	public override void OnMouseClick(GameObject ob){
		// The tutorial can veto the click entirely; when it returns false, nothing below runs.
		if (!Tutorial.instance.UIPanel_BP_Click(ob)) return;
		BuildingPlace bp = building.buildingPlace;
		
		// Destroy path: the panel is hidden, the place is made active again and `ResetBuilding` is
		// handed the current building, then the hover state is cleared through `OnMouseOut`.
		if (bp && Delete){
			iUI.instance.HideUIPanel();
			bp.active = true;
			building.BuildingOut(null);
			bp.ResetBuilding(building);
			OnMouseOut(ob);
			return;
		} else {
			// When `BuildingClick` fails because resources are lacking, the method returns here
			// and the panel, hover and selection stay as they are; any other failure falls through
			// and still closes the hover.
			if (GameController.instance.BuildingClick(building)) mouseClick = true;
			else if (GameController.instance.reachableType == ReachableType.noresouces)
				return;
			// Cleared before `OnMouseOut` so that the `BuildingOut` call inside it runs with no
			// active building.
			GameController.instance.activeBuilding = null;
			OnMouseOut(ob);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this bp is upgrade.
	/// </summary>
	public virtual BuildingComponent IsUpgrade(GameObject ob){
		int i = 0;
		foreach(Transform t in Buttons){
			if (ob == t.gameObject){
				// Returns `building.buildingPlace` only as a non-null marker for "upgrade".
				// Example: with two buttons, index 0 gives the place and index 1 gives null; with
				// a single button, index 0 also gives null.
				return (i == 0 && Buttons.Length == 2 ? building.buildingPlace : null);	
			}
			i++;
		}
		return null;
	}
	
	/// <summary>
	/// Gets the button.
	/// </summary>
	/// <returns>
	/// The GameObject.
	/// </returns>
	/// <param name='s'>
	/// S.
	public virtual GameObject GetButton(string s){
		foreach(Transform t in Buttons){
			// Compares against the `Name` of the `building` reached through each button's
			// component from `GetBuilding`, so the result depends on the current mode.
			if (GetBuilding(t.gameObject).building.Name == s){
				return t.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Enables the only button.
	/// </summary>
	/// <returns>
	/// The only button.
	/// </returns>
	/// <param name='s'>
	/// S.
	public virtual GameObject EnableOnlyButton(string s){
		GameObject ob = null;
		// Every button stops receiving raycasts; only a button whose name matches is turned back
		// on.
		foreach(Transform t in Buttons){
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			cg.blocksRaycasts = false;
			if (GetBuilding(t.gameObject).building.Name == s){
				cg.blocksRaycasts = true;
				ob = t.gameObject;
			}
		}
		// If several buttons match, the last one is returned; null if none match.
		return ob;
	}
	
	/// <summary>
	/// Enables all button.
	/// </summary>
	/// <param name='on'>
	/// On.
	/// </param>
	public virtual void EnableAllButton(bool on){
		// Works over `ButtonsAll`, not `Buttons`, so this can reach buttons beyond those counted
		// by the last `SetButtonCount`.
		foreach(Transform t in ButtonsAll){
			CanvasGroup cg = t.GetComponent<CanvasGroup>();
			cg.blocksRaycasts = on;
		}
	}
	
	/// <summary>
	/// Gets the building.
	/// </summary>
	/// <returns>
	/// The building.
	/// </returns>
	/// <param name='ob'>
	/// Ob.
	/// </param>
	public virtual BuildingComponent GetBuilding(GameObject ob){
		int i = 0;
		Transform t;
		if (building.buildingPlace){
			foreach(Transform tt in Buttons){
				t = tt;
				if (ob == t.gameObject){
					// In upgrade/destroy mode only the first button maps to an object, whatever
					// the button count.
					return (i == 0 ? building.buildingPlace : null);	
				}
				i++;
			}
		}else{
			BuildingComponent[] _bc = (building as BuildingPlace).buildingsComponent;
			foreach(Transform tt in Buttons){
				t = tt;
				if (ob == t.gameObject){
					// Relies on `Buttons` being in the same order and count as
					// `buildingsComponent`, which `SetupUI` arranges through
					// `SetButtonCount(Building.Length, ...)`.
					return _bc[i];	
				}
				i++;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Setups the UI.
	/// </summary>
	public override void SetupUI(){
		base.SetupUI();
		int j = 0;
		BuildingComponent[] Building = null;
		if (building.buildingPlace){
			// A `LevelMax` of -1 removes the cap. Example: `LevelMax` 3 and `Level` 1, with
			// `LevelParams[1].Accessible` true, gives two buttons (upgrade and destroy); at
			// `Level` 3 only the destroy button remains.
			if ((building.LevelMax==-1 || building.Level < building.LevelMax)
				&& building.building.LevelParams[building.Level].Accessible){
					SetButtonCount(2,65);
				} else {
					SetButtonCount(1,65);
				}
		}else{
			// получить массив зданий для стройплощадки
			Building = (building as BuildingPlace).buildingsComponent;
			// если массив пуст - выводим ошибку
			if (Building.Length == 0)
				{Debug.Log("У этой стройплощадки нет зданий для выбора"); return; }
			else
				SetButtonCount(Building.Length, 65);
		}
		// распределить кнопки
		
		foreach (Transform t in Buttons)
		{
			// слушатели событий для навигации
			UnityEngine.EventSystems.EventTrigger.Entry enter = new UnityEngine.EventSystems.EventTrigger.Entry();	enter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;		enter.callback.AddListener((eventData) => OnMouseIn(t.gameObject));
			UnityEngine.EventSystems.EventTrigger.Entry exit = new UnityEngine.EventSystems.EventTrigger.Entry();		exit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;		exit.callback.AddListener((eventData) => OnMouseOut(t.gameObject));
			UnityEngine.EventSystems.EventTrigger.Entry click = new UnityEngine.EventSystems.EventTrigger.Entry();	click.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;	click.callback.AddListener((eventData) => OnMouseClick(t.gameObject));
			
			UnityEngine.EventSystems.EventTrigger et = (UnityEngine.EventSystems.EventTrigger)t.GetComponent(typeof(UnityEngine.EventSystems.EventTrigger));
			// Clearing first stops listeners from piling up when the same button is set up again.
			et.delegates.Clear();
			et.delegates.Add(enter);
			et.delegates.Add(exit);
			et.delegates.Add(click);

			t.gameObject.SetActive(true);
			UnityEngine.UI.Image img = (UnityEngine.UI.Image)t.transform.FindChild("img").GetComponent(typeof(UnityEngine.UI.Image));
		
			Sprite spriteInactive = null;
			// задаем иконку
			if (building.buildingPlace){
				// The icon follows `IsUpgrade`'s rule: "V" only on the first of two buttons, "X"
				// on every other button.
				img.sprite = (Sprite)Resources.Load("Art/GUI/Icons/"+(j==0 && Buttons.Length==2 ? "V" : "X"), typeof(Sprite));
				img.transform.localScale = Vector3.one*0.75f;
			} else {
				img.sprite = (Sprite)Resources.Load("Art/Buildings/mini/"+Building[j].name, typeof(Sprite));
				spriteInactive = (Sprite)Resources.Load("Art/Buildings/mini/inactive/"+Building[j].name, typeof(Sprite));
				img.transform.localScale = Vector3.one*0.5f;
			}
			img.SetNativeSize();
			UnityEngine.UI.Image hl = (UnityEngine.UI.Image)t.FindChild("img/hl").GetComponent(typeof(UnityEngine.UI.Image));
			hl.sprite = img.sprite;
			Color c = hl.color;
			// The highlight starts hidden; hover raises its alpha.
			c.a = 0;
			hl.color = c;
			hl.SetNativeSize();
			UnityEngine.UI.Image im = (UnityEngine.UI.Image)t.FindChild("img/inactive").GetComponent(typeof(UnityEngine.UI.Image));
			im.sprite = spriteInactive;
			im.SetNativeSize();
			// The inactive overlay starts hidden; `CheckInactive` turns it on where needed once
			// all buttons are set up.
			im.active = false;
			// анимация
			StartCoroutine(AnimShow(img));
			j++;
		};
		
		// Runs after the loop because it needs every button mapped to its component.
		CheckInactive();
	}
	
	/// <summary>
	/// Hides the UI.
	/// </summary>
	public override void HideUI(){
		base.HideUI();
	}
	
	/// <summary>
	/// Checks the inactive.
	/// </summary>
	public virtual void CheckInactive(){
		// Upgrade/destroy buttons never show the inactive overlay.
		if (building.buildingPlace) return;
		// проверяем кнопки покупки здания
		foreach(Transform t in Buttons){
			BuildingComponent BC = GetBuilding(t.gameObject);
			ReachableType rt = GameController.instance.TryReach(BC);
			// The overlay is shown only for `noresouces`; other unreachable results leave the
			// button looking active.
			t.FindChild("img/inactive").active = (rt==ReachableType.noresouces);
		}
	}
	
}
