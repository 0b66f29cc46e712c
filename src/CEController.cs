/*
 * Holds the collection state as flag arrays (morphs, collected objects, leaves) and publishes
 * itself through a static instance. Awake calls Reset, which sizes those arrays, so they are ready
 * before other code writes into them. Open and OpenFromGameplay set the opened flag and record
 * whether the screen was entered from the menu; Close uses that record to choose between going
 * back to the main menu and just closing. BookClick turns the current level name into a collection
 * slot. SetPage and btnAlchemy flip the alchemy book two pages at a time with a fade.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CEController : MonoBehaviour
{
	[System.NonSerialized]
	public static CEController instance;
	public bool[] MorphObjects = new bool[0]; //Собранные морфы
	public bool[] CollectObjects = new bool[0]; //Собранные объекты
	public bool[] Leafs = new bool[0]; //Собранные листочки
	Texture2D[] wpTextures = new Texture2D[0];
	string imagePath;
	Transform collectablesScroll;
	Transform morphScroll;
	dragable guideMenuSlider;
	Transform guideMenuPin;
	Transform guideMenuScroll;
	Transform guideContentScroll;
	UnityEngine.UI.Text guideContentTxt;
	int selectedGuideLevel;
	bool CEopened;
	/// <summary>
	/// Read only by Close: true means closing must also switch the scene back to the main menu.
	/// </summary>
	bool openFromMenu;
	Pages currentPage = Pages.Menu;
	bool alchemyAnim;
	int alchemyPage;

	public virtual void OnDeserialized()
	{
	}
	public virtual void OnCloseBegin() { bgMusic.inst.stop("forest"); }
	public virtual void OnOpenEnd() { bgMusic.inst.play("forest", true); }
	public virtual void OnCloseEnd()
	{
	}

	public virtual void OnOpenBegin() { Open(); }

	public virtual void OnEnable()
	{
	}

	public virtual void Awake()
	{
		instance = this;
		Reset();
	}

	public virtual void Reset()
	{
		// Replaces any earlier arrays with fresh all-false ones of fixed sizes, so every collected
		// flag is cleared.
		MorphObjects = new bool[50];
		CollectObjects = new bool[50];
		Leafs = new bool[70];
	}

	public virtual bool IsOpened { get { return CEopened; } }

	public virtual void Open()
	{
		CEopened = true;
		openFromMenu = true;
	}

	public virtual void OpenFromGameplay()
	{
		// Unlike Open, this path also switches on the first child object.
		transform.GetChild(0).active = true;
		CEopened = true;
		openFromMenu = false;
	}

	public virtual void Close()
	{
		CEopened = false;
		if (openFromMenu) SceneController.instance.SetScene(Scene.MainMenu);
	}

	public virtual void btnBack() { }

	//Кликнули по морфу в дереве
	public virtual void MorphClick(CEMorph ob)
	{
		ob.Delete();
	}

	//Получить номер уровня по его имени, если имя левое, то возвращает 0
	public virtual int GetLevelIndexByName(string s)
	{
		// Matches the prefix without regard to case and parses the rest as the level number. For
		// example, with a prefix P the name "p12" gives 12. A name without the prefix, a
		// non-numeric tail or a null name all return 0.
		int i = 0;
		bool isSE = false;
		try
		{
			isSE = s.ToUpper().StartsWith(MapController.instance.SeLevelName.ToUpper());
			if (isSE)
				i = int.Parse(s.Substring(MapController.instance.SeLevelName.Length));
			else return 0;
		}
		catch (System.Exception) { return 0; }
		return i;
	}

	//Коллекции кликнули по объекту
	public virtual void BookClick(CEBook ob)
	{
		int i = 0;
		bool isSE = false;
		bool isCE = false;
		try
		{
			// The prefix lengths 8 and 10 used below match these two prefixes. A name starting
			// with the longer prefix does not start with the shorter one, so the two checks cannot
			// both be true.
			isSE = GameController.instance.LevelName.ToUpper().StartsWith("EL4LEVEL");
			isCE = GameController.instance.LevelName.ToUpper().StartsWith("EL4CELEVEL");
			if (isSE)
				i = int.Parse(GameController.instance.LevelName.Substring(8));
			else if (isCE)
				i = int.Parse(GameController.instance.LevelName.Substring(10));
			else
			{
				Debug.Log("не стандартное имя уровня, объект не будет отмечен в коллекции");
				ob.Delete();
				return;
			}
			// Ordinary levels use slots from 0 and the other kind from 40. For example,
			// "EL4LEVEL3" marks slot 2 and "EL4CELEVEL2" marks slot 41. An index outside the array
			// throws, the catch block ignores it, and the object is still deleted.
			CollectObjects[(isCE ? 40 : 0) + i - 1] = true;
		}
		catch (System.Exception)
		{
		}
		ob.Delete();
	}

	public virtual IEnumerator SetPage(int Page, bool fast)
	{
		// The flag stops a second page turn from starting while one is running. It is cleared only
		// when this coroutine reaches its end.
		if (alchemyAnim) yield break;
		alchemyAnim = true;
		UnityEngine.UI.Text page = (UnityEngine.UI.Text)transform.FindChild("back/alchemy/page").GetComponent(typeof(UnityEngine.UI.Text));
		float tmr = 0;
		// Each spread n shows pages 2n+1 and 2n+2. Page numbers above 9 have no object and are
		// left null, so spread 4 shows only page 9.
		CanvasGroup page1from = alchemyPage * 2 + 1 <= 9 ? ((CanvasGroup)transform.FindChild("back/alchemy/page" + (alchemyPage * 2 + 1)).GetComponent(typeof(CanvasGroup))) : null;
		CanvasGroup page2from = alchemyPage * 2 + 2 <= 9 ? ((CanvasGroup)transform.FindChild("back/alchemy/page" + (alchemyPage * 2 + 2)).GetComponent(typeof(CanvasGroup))) : null;
		// No range check here: callers must keep alchemyPage within 0..4, as btnAlchemy does.
		alchemyPage += Page;
		page.text = (alchemyPage + 1).ToString();
		CanvasGroup page1to = alchemyPage * 2 + 1 <= 9 ? ((CanvasGroup)transform.FindChild("back/alchemy/page" + (alchemyPage * 2 + 1)).GetComponent(typeof(CanvasGroup))) : null;
		CanvasGroup page2to = alchemyPage * 2 + 2 <= 9 ? ((CanvasGroup)transform.FindChild("back/alchemy/page" + (alchemyPage * 2 + 2)).GetComponent(typeof(CanvasGroup))) : null;
		transform.FindChild("back/alchemy/buttons/btnPrev").active = alchemyPage > 0;
		transform.FindChild("back/alchemy/buttons/btnNext").active = alchemyPage < 4;

		if (!fast)
		{
			while (tmr < 1)
			{
				// Speed 5 means each half of the fade takes about 0.2 seconds.
				tmr += Time.deltaTime * 5;
				if (page1from) page1from.alpha = 1 - tmr;
				if (page2from) page2from.alpha = 1 - tmr;
				yield return null;
			}
		}
		if (page1from) page1from.active = false;
		if (page2from) page2from.active = false;
		if (page1to) page1to.active = true;
		if (page2to) page2to.active = true;

		if (!fast)
		{
			while (tmr > 0)
			{
				tmr -= Time.deltaTime * 5;
				if (page1to) page1to.alpha = 1 - tmr;
				if (page2to) page2to.alpha = 1 - tmr;
				yield return null;
			}
		}
		else
		{
			if (page1to) page1to.alpha = 1;
			if (page2to) page2to.alpha = 1;
		}
		alchemyAnim = false;
	}

	public virtual void btnAlchemy(GameObject ob)
	{
		int Page = 0;
		if (ob.name == "btnNext") Page = 1;
		if (ob.name == "btnPrev") Page = -1;
		// Only the named arrows move a page, and only when the target spread stays within 0..4,
		// which matches when btnPrev and btnNext are shown.
		if (Page != 0 && alchemyPage + Page >= 0 && alchemyPage + Page <= 4)
			StartCoroutine(SetPage(Page, false));
	}
}
