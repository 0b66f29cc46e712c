/*
 * A Unity UI component that slides a ribbon panel open or shut over about half a second, grows its
 * container to match, and turns an arrow. It also passes hover and click events to whichever of
 * CraftingPanel or MultyItemPanel sits above it. PanelSwitch starts the _PanelSwitch coroutine,
 * and _panelOpen records which way the last slide went.
 */
using System.Collections;

using System.Collections.Generic;

using System;

using UnityEngine;

using UnityEngine.UI;





[Serializable]

public class craftingItem : MonoBehaviour {

	private bool _panelOpen;

	private bool panelOpening;



	public int ribbonClosedPosition = 170;

	public int ribbonOpenPosition = -85;

	public int itemSize = 84;

	public virtual IEnumerator _PanelSwitch(GameObject go)

	{

		// While a slide is running, further requests do nothing, so two coroutines never move the
		// same transforms at once.
		if (panelOpening) yield break;



		// The hierarchy must match: the arrow is go's first child, the panel is go's parent, and
		// the container is the panel's parent.
		var arrow = go.transform.GetChild(0);

		panelOpening = true;

		var panel = go.transform.parent.GetComponent<RectTransform>();

		var container = go.transform.parent.parent.GetComponent<RectTransform>();

		float tmr = 0;

		if (!_panelOpen)

		{

			while (tmr < 1)

			{

				// Doubling deltaTime makes the slide last about 0.5 seconds. If tmr overshoots 1,
				// Mathf.Lerp clamps it.
				tmr += Time.deltaTime * 2;

				var pos = panel.localPosition;

				// With 3 items of size 84, the panel moves from 170 to 170 - 252 = -82. itemCount
				// is read again every frame.
				pos.y = 

					Mathf.Lerp(ribbonClosedPosition, ribbonClosedPosition - itemCount*itemSize, tmr);

				panel.localPosition = pos;

				var size = container.sizeDelta;

				// The container height is 120 plus how far the panel has dropped. At -82 that
				// gives 120 + 252 = 372.
				size.y = 

					120 + (ribbonClosedPosition - panel.localPosition.y);

				container.sizeDelta = size;

				var eul = arrow.localRotation.eulerAngles;

				eul.z = Mathf.Lerp(270, 90, tmr);

				arrow.localRotation = Quaternion.Euler(eul);

				yield return null;

			}

			_panelOpen = true;

		}

		else

		{

			while (tmr < 1)

			{

				tmr += Time.deltaTime * 2;

				var pos = panel.localPosition;

				pos.y = 

					Mathf.Lerp(ribbonClosedPosition - itemCount*itemSize, ribbonClosedPosition, tmr);

				panel.localPosition = pos;

				var size = container.sizeDelta;

				size.y = 

					120 + (ribbonClosedPosition - panel.localPosition.y);

				container.sizeDelta = size;

				var eul = arrow.localRotation.eulerAngles;

				eul.z = Mathf.Lerp(90, 270, tmr);

				arrow.localRotation = Quaternion.Euler(eul);

				yield return null;

			}

			_panelOpen = false;

		}

		panelOpening = false;

	}



	public virtual void PanelSwitch(GameObject go)

	{

		StartCoroutine(_PanelSwitch(go));

	}



	public virtual int itemCount {

		get {

			var cp = GetComponentInParent(typeof(CraftingPanel)) as CraftingPanel;

			var mp = GetComponentInParent(typeof(MultyItemPanel)) as MultyItemPanel;

			// CraftingPanel is checked first if both panels are ancestors. If neither is found,
			// the count is 0, so the panel never moves.
			if (cp)

				return CraftingPanel.instance.GetItemsCount(transform);

			else if (mp)

				return MultyItemPanel.instance.GetItemsCount(transform);

			else { print("unknown parent object"); return 0; }

		}

	}



	public virtual bool panelOpen { get { return _panelOpen; } }



	public virtual void OnEnter (Transform ob)

	{

		var cp = GetComponentInParent(typeof(CraftingPanel)) as CraftingPanel;

		var mp = GetComponentInParent(typeof(MultyItemPanel)) as MultyItemPanel;

		if (cp)

			CraftingPanel.instance.ShowInfo(ob);

		else if (mp)

			MultyItemPanel.instance.ShowInfo(ob);

		else print("unknown parent object");

	}

	public virtual void OnExit ()

	{

		var cp = GetComponentInParent(typeof(CraftingPanel)) as CraftingPanel;

		var mp = GetComponentInParent(typeof(MultyItemPanel)) as MultyItemPanel;

		// This uses the same parent lookup as OnEnter, but passes null instead of the hovered
		// transform.
		if (cp)

			CraftingPanel.instance.ShowInfo(null);

		else if (mp)

			MultyItemPanel.instance.ShowInfo(null);

		else print("unknown parent object");

	}



	public virtual void OnClick ()

	{

		var cp = GetComponentInParent(typeof(CraftingPanel)) as CraftingPanel;

		var mp = GetComponentInParent(typeof(MultyItemPanel)) as MultyItemPanel;

		if (cp)

			CraftingPanel.instance.Craft(transform);

		else if (mp)

			MultyItemPanel.instance.Craft(transform);

		else print("unknown parent object");

	}

	public virtual void Main(){}

}
