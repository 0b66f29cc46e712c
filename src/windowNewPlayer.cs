/*
 * A name-entry dialog used both to add a player and to enter a capital name, selected by the
 * EnterCapital flag. Show pre-fills a localized default name and focuses the field one frame
 * later. In player mode, Hide refuses to close while no player exists, so the first player cannot
 * be skipped. Hide clears EnterCapital again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class windowNewPlayer : ui_window
{
    [NonSerialized]
    public static windowNewPlayer instance;

    tk2dTextMesh text;
    
    tk2dSlicedSprite cursor;
    InputField inputText;
    
    bool EnterCapital;
    
    public override void Awake() {
        base.Awake();
        instance = this;
        
        // The input field is found by a fixed hierarchy path, so renaming or moving that object
        // breaks Awake.
        inputText = (InputField)transform.Find("window/content/up/Input").GetComponent(typeof(InputField));
    }
    
    public override void Show()
    {
        clickManager.instance.Lock(transform);

        inputText.text = !EnterCapital ? LanguageManager_js.GetText("UI.DefaultPlayerName") : LanguageManager_js.GetText("UI.DefaultCapitalName");
        // Focusing is deferred to a coroutine because the field is activated in the same call by
        // base.Show.
        StartCoroutine(SetActive());
        
        base.Show();
    }

    public virtual IEnumerator SetActive()
    {
        // Waits one frame so the field is active before it is given focus.
        yield return null;
        
        inputText.ActivateInputField();
        inputText.Select();
    }
    
    public virtual void ShowCapital() { EnterCapital = true; Show(); }
    
    public override void Hide()
    {
        // Capital entry can always close; player entry may not close while UserCount is 0, so the
        // dialog stays open.
        if (EnterCapital) {}
        else if (Players.instance.UserCount == 0) {print("Вы должны создать как минимум одного игрока"); return; }

        clickManager.instance.Unlock();
        EnterCapital = false;
        base.Hide();
    }
    
    public virtual void Ok()
    {
        // Blank or whitespace-only input is rejected with a notification in both modes.
        if (inputText.text.Trim() == string.Empty) iUI.instance.ShowNotification("UI.BlankName");
        else if (EnterCapital) Hide();
        else
        {
            // A name that already exists returns silently and leaves the dialog open.
            if (Players.instance.AlreadyExist(inputText.text.Trim())) return;
            
            Players.instance.AddNew(inputText.text.Trim());
            // The first player created also becomes the name shown in the main menu.
            if (Players.instance.UserCount == 1) Players.instance.SetMainMenuUserName();
            Hide();
        }
    }
    
    public virtual void Cancel() { Hide(); }
    
}
