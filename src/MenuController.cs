using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct Location
{
    public string name;
    public int score;
    public int developerscore;
    public int stars;
    public bool locked;
}

[Serializable]
public class MenuController : MonoBehaviour {

	[NonSerialized]
	public static MenuController instance;

	Transform back;
	Transform btn;

	bool splash;
	bool splash_click;
	private bool _menuOpen;
	private Animator lampAnimator;

	public void btnPlay()
	{
		// A difficulty of -1 means none has been chosen yet, so the mode window opens first;
		// otherwise play goes straight to the map.
		if(iUI.instance.Difficult == -1)
			windowMode.instance.Show(true);
		else
			SceneController.instance.SetScene(Scene.Map);
	}

	public void btnOptions()
	{
		windowOptions.instance.Show();
	}

	public void btnCE()
	{
		windowExtras.instance.Show();
	}

	public void btnMoreGames()
	{
		StartCoroutine(MoreGamesController.instance.Show());
	}

	public void btnShop()
	{
		SceneController.instance.SetScene(Scene.Shop);
	}

	public void btnAchivments()
	{
		windowAchivments.instance.Show();
	}

	public void btnRecords()
	{
		windowTableOfRecords.instance.Show();
	}

	public void btnExit()
	{
		windowAreYou.instance.Show();
	}

	public void btnProfile()
	{
		windowProfiles.instance.Show();
	}

	public void Awake()
	{
		instance = this;
	}

	public void shakeLamp()
	{
		lampAnimator.Play("shake");
	}

	public void Start()
	{
		back = transform.FindChild("back");

		lampAnimator = (Animator) transform.FindChild("back/art/Main_menu_lamp").GetComponent(typeof(Animator));

		// Each label's text is used as a lookup key and replaced by its localised string; inactive
		// children are included so hidden panels get translated too.
		foreach (Text ui in GetComponentsInChildren(typeof(Text), true))
			ui.text = LanguageManager_js.GetText(ui.text);

		var btns = new Transform[6] {
			back.FindChild("ui/btnExit"),	
			back.FindChild("ui/btnRecords"),		
			back.FindChild("ui/btnAchievements"),		
			back.FindChild("ui/btnCE"),	
			back.FindChild("ui/btnOptions"),	
			back.FindChild("ui/btnPlay"),	
		};

		// Outside the collector's edition the achievements and extras buttons are hidden; the
		// other four always stay active.
		foreach (Transform t in btns)
			if(!GameModes.instance.CE)
				if(t.name == "btnAchievements" || t.name == "btnCE")
					t.gameObject.active = false;

	}

	public void OnOpenBegin()
	{
		iUI.instance.TurnOffUIEffects();
		// Music starts one frame after opening, from a coroutine.
		StartCoroutine(PlayMus());

		// A player queued for late adding is added once the menu begins to open.
		if(Players.instance.lateAdd)
			Players.instance.Add();
	}

	IEnumerator PlayMus()
	{
		yield return null;
		bgMusic.inst.play("main_menu_theme", true);
	}

	public void OnOpenEnd()
	{
		// Settings are saved and score changes flagged only after the open transition finishes.
		MenuOpen = true;
		ScoreController.instance.HasChanges = true;

		UserSettings.instance.Save();
	}

	public void OnCloseBegin()
	{
		MenuOpen = false;
		bgMusic.inst.stop("main_menu_theme");
	}

	public void OnCloseEnd()
	{
	}



    public bool MenuOpen
    {
        get
        {
            return _menuOpen;
        }
        set
        {
            _menuOpen = value;
        }
    }

	public void SetUserName(string name)
    {
        // Throws if the profile button or its UserName child is missing.
        Text title = (Text)transform.FindChild("back/ui/btnProfile/UserName").GetComponent(typeof(Text));
        title.text = name;
    }
}
