using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the building context panels (UIPanel_buildingPlace, UIPanel_exchange, UIPanel_items).
/// The panel's child objects are its buttons, in sibling order; SetButtonCount picks the first
/// ones (cloning the first button when there are too few) and lines them up.
/// </summary>
[System.Serializable]
public class UIPanel : MonoBehaviour {

	public BuildingComponent building;
	public Transform[] Buttons = new Transform[0];

	public virtual Transform[] ButtonsAll {
		get {
			Transform[] all = new Transform[transform.childCount];
			for (int i = 0; i < all.Length; i++) all[i] = transform.GetChild(i);
			return all;
		}
	}

	public virtual void Awake() {
	}

	/// <summary>
	/// Opens this panel for the building as iUI's current panel (closing another one first).
	/// </summary>
	public virtual void ShowUI(BuildingComponent b) {
		if (iUI.instance.uiPanel && iUI.instance.uiPanel != this) iUI.instance.uiPanel.HideUI();
		building = b;
		iUI.instance.uiPanel = this;
		iUI.instance.UIPanelT = transform;
		gameObject.SetActive(true);
		SetupUI();
	}

	/// <summary>
	/// Starts with every button hidden; the panels then set their count.
	/// </summary>
	public virtual void SetupUI() {
		foreach (Transform t in ButtonsAll) t.gameObject.SetActive(false);
		Buttons = new Transform[0];
	}

	/// <summary>
	/// Keeps the building: the click handlers still use it after hiding.
	/// </summary>
	public virtual void HideUI() {
		if (iUI.instance.uiPanel == this) iUI.instance.uiPanel = null;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Uses the first count buttons, centred in a row, width apart; the rest are hidden.
	/// </summary>
	public virtual void SetButtonCount(int count, int width) {
		// A panel from a blank placeholder has no child yet: asking for one makes it.
		if (transform.childCount == 0) transform.FindChild("button");
		while (transform.childCount < count) ((GameObject)Instantiate(transform.GetChild(0).gameObject)).transform.SetParent(transform);
		Transform[] all = ButtonsAll;
		Buttons = new Transform[count];
		for (int i = 0; i < all.Length; i++) {
			if (i < count) {
				Buttons[i] = all[i];
				all[i].localPosition = new Vector3((i - (count - 1) / 2f) * width, 0, 0);
			} else all[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fades the button image in over a quarter second.
	/// </summary>
	public virtual IEnumerator AnimShow(Image img) {
		float tmr = 0;
		while (tmr < 1) {
			Color c = img.color;
			c.a = tmr;
			img.color = c;
			tmr += Time2.deltaTime * 4;
			yield return null;
		}
		Color end = img.color;
		end.a = 1;
		img.color = end;
	}

	public virtual void OnMouseIn(GameObject ob) {
	}

	public virtual void OnMouseOut(GameObject ob) {
	}

	public virtual void OnMouseClick(GameObject ob) {
	}
}
