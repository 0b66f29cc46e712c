/*
 * Lists achievements with their descriptions, progress bars and icon tints. Awake indexes the
 * list's "t1" labels into two tables: entry object name to title (the label text from character 13
 * on), and title to the entry's sibling index, which GetIcon reads. Each activation refreshes a
 * fixed set of entries from Achievements and then calls FadeIn. While the window is open, the
 * mouse wheel moves the slider, and Drag sets the list panel's vertical offset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class windowAchivments : ui_window {

	[System.NonSerialized]
	public static windowAchivments instance;
	private Slider slider;
	
	private Transform pin;
	
	private RectTransform scroll;
	
	private int pinPos;
	
	private tk2dCamera clipCam;
	private tk2dSlicedSprite clip;
	private Transform back;
	private Component[] listSpr;
	private Component[] listTxt;
	private Dictionary<string, string> achName;
	private Dictionary<string, int> achSprites;

	public override void Awake () { // загрузка всякого
		base.Awake();
		instance = this;
		if (!Application.isPlaying) return;
		
		achName = new Dictionary<string, string>(); 
		achSprites = new Dictionary<string, int>();

		int ai = 0;
		int len = (transform.FindChild("window/content/List")).GetComponentsInChildren(typeof(Text), true).Length;
		for (ai = 0; ai < len; ai++) {	
			if ((transform.FindChild("window/content/List")).GetComponentsInChildren(typeof(Text), true)[ai].name == "t1") {
				Text text = (Text)(transform.FindChild("window/content/List")).GetComponentsInChildren(typeof(Text), true)[ai];
				achName[text.transform.parent.name]=text.text.Substring(13);
				// The index counts the entry among its own siblings, but GetIcon looks it up under
				// ScrollPanel, so entries must stay direct children of ScrollPanel. A repeated
				// title overwrites the earlier one.
				achSprites[text.text.Substring(13)] = text.transform.parent.GetSiblingIndex();
			}
		}
		
		scroll = (RectTransform)(transform.FindChild("window/content/List/ScrollPanel")).GetComponent(typeof(RectTransform));

		slider = (Slider)(transform.FindChild("window/content/sliderMenu")).GetComponent(typeof(Slider));	
	}
	public virtual Sprite GetIcon(string s){
		return ((Image)(transform.FindChild("window/content/List/ScrollPanel").GetChild(achSprites[s]).FindChild("window/open/img")).
		GetComponent(typeof(Image))).sprite;
	}

	public virtual void Close() {
		Hide();
	}
	public virtual void Drag (float value) {
		Vector2 pos = scroll.anchoredPosition;
		pos.y = value;
		scroll.anchoredPosition = pos;
	}
	public override void Update(){
		base.Update();
		if (windowState==WindowState.closed) return;

		// A wheel axis of 0.1 lowers the slider by 20.
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		if (scroll != 0) {
			slider.value -= scroll * 200;
		}

	}
	public override void OnWindowBecameActive() {
		
		Transform ach = null;
		Text text = null;
		string[][] achList = new string[][] { new string[] {"a9", "Collector"}, new string[] {"a10", "Richman"}, new string[] {"a11", "Waterboy"}, new string[] {"a12", "Woodcutter"}, new string[] {"a13", "Wizard"}, new string[] {"a14", "Repairman"}, new string[] {"a15", "Modernizer"}, new string[] {"a17", "Hero"}, new string[] {"a18", "Fanat"} };
		string newStr;
		string desc;
		int level;
		float[] progress = new float[] { 0.0f, 0.33f, 0.66f, 1.0f };
		int ai = 0;
		int len = achList.Length;
		for (ai = 0; ai < len; ai++) {
				level = Achievements.instance.GetAchievementLevel(achList[ai][1]);
				desc= LanguageManager_js.GetText("Achievements." + achList[ai][1] + "_desc");
				var indexBracket = desc.IndexOf("(");
				// The description ends with a bracketed, space-separated list of three values. For
				// example, "Cut N trees (5 10 20)" at level 1 gives "Cut 10 trees", and level 3 or
				// above uses the third value.
				var enums = desc.Substring(indexBracket + 1, desc.Length - indexBracket - 2).Split(" "[0]);
				newStr = desc.Substring(0, indexBracket - 1).Replace("N", enums[level >= 3 ? 2 : level]);

				ach = transform.FindChild("window/content/List/ScrollPanel/" + achList[ai][0] + "/t2");
				text = (Text)ach.GetComponent(typeof(Text));

				text.text = newStr;

				((Image)(ach.parent.FindChild("window/open")).GetComponent(typeof(Image))).color = new Color(0.25f, 0.25f, 0.25f, 1);
				Image img = (Image)ach.parent.FindChild("window/open/progress").GetComponent(typeof(Image));

				// Levels 0 to 3 fill the bar to empty, one third, two thirds and full.
				img.fillAmount = progress[level];

		}
		
		FadeIn();
	}
	public override void OnWindowShowEnd() {
	}
	
	public virtual void FadeIn() {
		
		foreach (Transform c in transform.FindChild("window/content/List/ScrollPanel")) {
			
				Image i = (Image)c.FindChild("window/open/img").GetComponent(typeof(Image));

				int lvl = Achievements.instance.GetAchievementLevel(achName[c.name]);
				// && binds before ||, so the icon is white when the achievement is open at level
				// -1, or at level 3 in any case. Every ScrollPanel child needs an achName entry
				// from Awake, or the lookup throws.
				i.color = (Achievements.instance.IsAchievementOpen(achName[c.name]) && lvl == -1 || lvl == 3) ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1);

		}

	}

	
}
