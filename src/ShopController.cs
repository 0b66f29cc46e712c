/*
 * Runs a shop screen of twenty items in ten categories of two, where buying spends an item's Cost
 * from money, selling refunds it, and each sale or purchase flips its builded flag. Category
 * buttons sit on a sliding panel; hovering one sets selected, and clicking it opens a select frame
 * showing that category's two item sprites and sets selected2. Item buttons inside the frame map
 * to item index selected2 sibling*2 + button sibling. Hovering an item fills an info label through
 * Select and fades in a preview of an unowned item's scene sprites through HighLightObjects.
 * OnOpenBegin resets the view and starts HighLightSelect, which fades the frame in and out as
 * selected2 changes for as long as shown stays true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopController : MonoBehaviour
{
	[NonSerialized]
	public static ShopController instance;
		
	[DoNotSerialize]
	public Sprite quest;

	/// <summary>
	/// selected is the category button under the pointer; selected2 is the category whose frame is
	/// open, and it is null while the frame is closed.
	/// </summary>
	Transform selected, selected2;
	RectTransform info;
	RectTransform panel;
	bool panelSliding;
	bool buyorsel;
	bool cannotbuy;
	bool shown;

	/// <summary>
	/// Indexed by item number, with items 2k and 2k+1 forming one category and sharing one price
	/// here; for example, items 10 and 11 both cost 1135.
	/// </summary>
	int[] Cost = { 560, 560, 350, 350, 150, 150, 200, 200, 250, 250, 1135, 1135, 170, 170, 570, 570, 970, 970, 645, 645 };
	public bool[] builded = new bool[20];
	public int money;

	[DoNotSerialize]
	public GameObject[] links;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void Start ()
	{
		panel = (RectTransform)transform.FindChild("back/ui/frame/mask/buttons").GetComponent(typeof(RectTransform));
		info = (RectTransform)transform.FindChild("back/ui/info").GetComponent(typeof(RectTransform));
    }

    public virtual void Reset()
    {
        money = 0;
    }

	public virtual void OnCloseBegin ()
	{
    }

	public virtual void OnCloseEnd ()
    {
        shown = false;
	}

	public virtual void OnOpenEnd ()
	{
	}

	public virtual void OnOpenBegin ()
	{
		// Sets the sprite alpha of all ten categories from builded so the scene matches ownership
		// before the shop appears.
		for (int i = 0; i < 10; i++)
			SetupItem(i);
		SetMoney();

		Deselect();

		selected = null;
		transform.FindChild("back/ui/frame/select").gameObject.SetActive(false);

        shown = true;
		// Must come after shown = true, because HighLightSelect loops only while shown holds;
		// OnCloseEnd clearing it ends that coroutine.
		StartCoroutine(HighLightSelect());
	}

	public virtual void AddMoney(int n)
	{
		money += n;
	}

	/// <summary>
	/// Category index holds items 2index and 2index+1: the owned ones are shown in the scene, the
	/// others stay clear until HighLightObjects previews them.
	/// </summary>
	public virtual void SetupItem(int index)
	{
		// For category 3 this covers items 6 and 7, showing owned ones fully and hiding the rest.
		for (int i = index * 2; i < index * 2 + 2; i++)
			foreach (SpriteRenderer ob in links[i].GetComponentsInChildren(typeof(SpriteRenderer), true))
			{
				Color c = ob.color;
				c.a = builded[i] ? 1 : 0;
				ob.color = c;
			}
	}

	public virtual void Show()
	{
	}

	public virtual void Hide()
	{
	}
	
	/// <summary>
	/// Maps an item to itself and its pair partner; for example, 7 gives {6,7}. Select uses this to
	/// find the other item of the category.
	/// </summary>
	public virtual int[] GetConnected(int index)
	{
		switch(index)
		{
		case 0:
		case 1:
			return new int[]{0,1};
		case 2:
		case 3:
			return new int[]{2,3};
		case 4:
		case 5:
			return new int[]{4,5};
		case 6:
		case 7:
			return new int[]{6,7};
		case 8:
		case 9:
			return new int[]{8,9};
		case 10:
		case 11:
			return new int[]{10,11};
		case 12:
		case 13:
			return new int[]{12,13};
		case 14:
		case 15:
			return new int[]{14,15};
		case 16:
		case 17:
			return new int[]{16,17};
		case 18:
		case 19:
			return new int[]{18,19};
		}
		return null;
	}

	public virtual void SetMoney()
	{
		((Text)transform.FindChild("back/ui/money/txt").GetComponent(typeof(Text))).text = money.ToString();
	}

	/// <summary>
	/// Pulses the listed buttons' alpha between 0 and 0.5, tinting owned items red and the others
	/// white, until the pointer leaves the captured category or a buy or sell sets buyorsel.
	/// </summary>
	public virtual IEnumerator HighLightButtons(int[] indexes)
	{
		Transform sel = selected;
		int index = sel.GetSiblingIndex();
			
		Image[] buttons = new Image[0];
		foreach(int i in indexes)
		{
			Image btn = (Image)panel.GetChild(i).GetChild(0).GetComponent(typeof(Image));
			btn.color = builded[i] ? Color.red : Color.white;
			buttons = buttons.Concat(new Image[] { btn }).ToArray();
		}

		while(sel == selected && !buyorsel)
		{
			foreach(Image btn in buttons)
			{
				Color c = btn.color;
				c.a = 0.25f + Mathf.Sin(Time.realtimeSinceStartup * 10)*0.25f;
				btn.color = c;
			}
			yield return null;
		}

		// After a buy or sell, it clears the flag and re-runs the hover logic for the captured
		// button so the info label shows fresh text, then hides every pulsed button.
		if(buyorsel)
		{
			Deselect();
			buyorsel = false;
			OnButtonEnter(sel);
		}

		foreach(Image btn in buttons)
		{
			Color c = btn.color;
			c.a = 0;
			btn.color = c;
		}
	}

	public virtual IEnumerator HighLightSelect()
	{
		GameObject ss = transform.FindChild("back/ui/frame/select").gameObject;

		Component[] select = transform.FindChild("back/ui/frame/select").GetComponentsInChildren(typeof(Image),true);
		float tmr = 0;
		Transform sel = selected2;
		bool show = false;
		
		// A change of selected2 restarts the timer and fades the frame in, and a null selected2
		// turns the fade around so the frame fades out.
		while(shown)
		{
			if(sel != selected2)
			{
				tmr = 0;
				sel = selected2;
				show = true;
			}
			if(!selected2)
				show = false;
			// At a rate of 7 per second, a full fade takes about a seventh of a second.
			tmr = Mathf.Clamp01(tmr+Time.deltaTime*7);
			
			foreach(Image s in select)
			{
				Color c = s.color;
				c.a = Mathf.Lerp((show ? 0 : 1),(show ? 1 : 0),tmr);
				s.color = c;
			}
			// The frame is switched off only once it has fully faded out, and switched back on
			// while a fade in is in progress.
			if(tmr == 1 && !show && ss.activeSelf)
				ss.SetActive(false);
			else if(tmr < 1)
			{
				if(show && !ss.activeSelf)
					ss.SetActive(true);
			}
			yield return null;
		}

		foreach(Image s in select)
		{
			Color c = s.color;
			c.a = 0;
			s.color = c;
		}
	}

	/// <summary>
	/// Fades the given sprites in or out over about 0.2 seconds; the last loop sets the end alpha
	/// exactly after the timed loop stops.
	/// </summary>
	public virtual IEnumerator HighLightObjects(Component[] obs, bool show)
	{
		float tmr = 0;
		while(tmr<1)
		{
			tmr += Time.deltaTime*5;
			foreach(SpriteRenderer ob in obs)
			{
				Color c = ob.color;
				c.a = Mathf.Lerp((show ? 0 : 1),(show ? 1 : 0),tmr);
				ob.color = c;
			}
			yield return null;
		}

		foreach(SpriteRenderer ob in obs)
		{
			Color c = ob.color;
			c.a = (show ? 1 : 0);
			ob.color = c;
		}
	}

	/// <summary>
	/// With cat true it builds buy text for a category using key Wedding.k plus index/2; with cat
	/// false it builds buy or sell text for one item, depending on whether that item is owned.
	/// </summary>
	public virtual void Select(int index, bool cat)
	{
		Text txt = (Text)info.GetChild(0).GetComponent(typeof(Text));
        // The price is shown red when money is short, but owned items get the plain number
        // instead.
        string cost = "<color=" + (Cost[index] <= money ? "white" : "red") + ">" + Cost[index] + "</color>";
		if(builded[index])
			cost = Cost[index].ToString();

		string newtext = cat ? (LanguageManager_js.GetText("Wedding.InfoBuy").Replace("%item", LanguageManager_js.GetText("Wedding.k"+(index/2))).Replace("%cost", cost)) :
			 (LanguageManager_js.GetText(builded[index] ? "Wedding.InfoSell" : "Wedding.InfoBuy").Replace("%item", LanguageManager_js.GetText("Wedding."+index)).Replace("%cost", cost));

		// If the other item of the pair is owned, it appends a message naming that item and sets
		// cannotbuy, which OnButtonClick checks before buying.
		if(!cat)
		{
            int[] connected = GetConnected(index);
			string mes = string.Empty;
			cannotbuy = false;
			foreach(int i in connected)
				if(index != i)
					if(builded[i])
					{
						mes = LanguageManager_js.GetText("Wedding.InfoSellBeforeBuy").Replace("%item", "<color=red>"+LanguageManager_js.GetText("Wedding."+i)+"</color>");
						cannotbuy = true;
					}

			txt.text = newtext + (mes != string.Empty ? Environment.NewLine + mes : string.Empty);
		}
		else
			txt.text = newtext;

		// Centres the label over the category button or the open frame, then clamps x so the label
		// stays within plus or minus half the screen width.
		Vector3 pos = info.position;
		pos.x = (cat ? selected.position.x : transform.FindChild("back/ui/frame/select").position.x);
		info.position = pos;
		pos = info.position;
		pos.x = Mathf.Clamp(info.position.x, -Screen.width/2 + info.sizeDelta.x/2, Screen.width/2 - info.sizeDelta.x/2);
		info.position = pos;

		Vector2 anchored = info.anchoredPosition;
		// The label sits at a height of 110 for a category hover and 240 for an item hover.
		anchored.y = (cat ? 110 : 240);
		info.anchoredPosition = anchored;
		info.gameObject.SetActive(true);
	}

	public virtual void Deselect()
	{
        info.gameObject.SetActive(false);
	}

	public virtual void btnBack()
	{
        SceneController.instance.SetScene(Scene.MainMenu);
	}

	/// <summary>
	/// Category buttons are recognised by a parent named buttons. For an item in the frame of
	/// category 4, the second button gives index 4*2+1 = 9.
	/// </summary>
	public virtual void OnButtonEnter(Transform btn)
	{
		if (btn.parent.name == "buttons")
		{
			selected = btn;
			Select(selected.GetSiblingIndex()*2, true);
		}
		else
		{
			if (!selected2)
				return;
			int index = selected2.GetSiblingIndex()*2 + btn.GetSiblingIndex();
			Select(index, false);
			// Owned items are already visible, so they get no preview fade.
			if (builded[index])
				return;
			Component[] objects = links[index].GetComponentsInChildren(typeof(SpriteRenderer), true);
			if(objects.Length > 0)
			StartCoroutine(HighLightObjects(objects, true));
		}
	}

	/// <summary>
	/// Undoes the hover preview by fading an unowned item's sprites back out.
	/// </summary>
	public virtual void OnButtonExit(Transform btn)
	{
		if (btn.parent.name == "buttons")
			return;
		Deselect();
		if (!selected2)
			return;
        var t = selected2;
		int index = t.GetSiblingIndex()*2 + btn.GetSiblingIndex();
		if (builded[index])
			return;
		Component[] objects = links[index].GetComponentsInChildren(typeof(SpriteRenderer), true);
		if (objects.Length > 0)
			StartCoroutine(HighLightObjects(objects, false));
	}

	public virtual void OnBackClick()
	{
		selected = null;
		selected2 = null;
	}

	public virtual void OnButtonClick(Transform btn)
	{
		if(btn.parent.name == "buttons")
		{
			Deselect();
			RectTransform select = (RectTransform)transform.FindChild("back/ui/frame/select").GetComponent(typeof(RectTransform));
			// Clicking the category whose frame is already open at its clamped position closes it.
			// Otherwise the frame moves there, takes sprites index and index+1 from back/ui/src,
			// and greys out the unowned ones.
			if (select.gameObject.activeSelf && select.position.x == Mathf.Clamp(selected.position.x, -Screen.width/2 + select.sizeDelta.x/2, Screen.width/2 - select.sizeDelta.x/2))
				selected2 = null;
			else
			{
				select.gameObject.SetActive(true);
				Vector3 pos = select.position;
				pos.x = Mathf.Clamp(selected.position.x, -Screen.width / 2 + select.sizeDelta.x / 2, Screen.width / 2 - select.sizeDelta.x / 2);
				select.position = pos;
				Transform src = transform.FindChild("back/ui/src");
				int index = selected.GetSiblingIndex() * 2;
				Image image = null;
				image = (Image)select.GetChild(0).GetComponent(typeof(Image));
				image.sprite = ((Image)src.GetChild(index + 0).GetComponent(typeof(Image))).sprite;
				image.color = builded[index + 0] ? Color.white : new Color(0.5f, 0.5f, 0.5f);
				image = (Image)select.GetChild(1).GetComponent(typeof(Image));
				image.sprite = ((Image)src.GetChild(index + 1).GetComponent(typeof(Image))).sprite;
				image.color = builded[index + 1] ? Color.white : new Color(0.5f, 0.5f, 0.5f);
				selected2 = selected;
			}
		}
		else
		{
			if (!selected2)
				return;
			int index = selected2.GetSiblingIndex()*2 + btn.GetSiblingIndex();
			// Selling refunds the full cost. Buying needs enough money and a false cannotbuy from
			// the last Select; with money 600, buying item 0 for 560 leaves 40.
			if (builded[index])
				money +=  Cost[index];
			else
			{
				if(Cost[index] > money)
					return;
				if(cannotbuy)
					return;
				money -= Cost[index];
			}
			
			// buyorsel tells HighLightButtons to refresh, and clearing both selections makes
			// HighLightSelect fade the frame out.
			buyorsel = true;
			SetMoney();

			builded[index] = !builded[index];
			SetupItem(selected2.GetSiblingIndex());
			Deselect();

			selected = null;
			selected2 = null;
		}
	}

	public virtual void OnButtonLeft()
	{
		StartCoroutine(Slide(false));
	}

	public virtual void OnButtonRight()
	{
		StartCoroutine(Slide(true));
	}

	/// <summary>
	/// Each call moves the panel 100 units, toward negative x when dirrection is true, within the
	/// limits of x 0 and -1100 (11 steps). Calls made while a slide is running are ignored.
	/// </summary>
	public virtual IEnumerator Slide(bool dirrection)
	{
		if (panelSliding)
			yield break;
		if(!dirrection)
			if(panel.localPosition.x == 0)
				yield break;
		if (dirrection)
			if(panel.localPosition.x == -1100)
				yield break;
		panelSliding = true;
		
		float from = panel.localPosition.x;
		float to = from + (!dirrection ? 100 : -100);
		
		float tmr = 0;
		while(tmr < 1)
		{
			tmr+= Time.deltaTime*5;
			float ms = Mathf.Lerp(from,to,tmr);
			Vector3 pos = panel.localPosition;
			pos.x = ms;
			panel.localPosition = pos;
			yield return null;
		}
		panelSliding = false;
	}
}
