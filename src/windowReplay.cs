/*
 * A replay confirmation dialog. The caller passes its window, an optional localized text key and a
 * callback. Ok runs the callback, hides the dialog and loads Scene.Loading. Hide clears the
 * callback, so Cancel discards it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The callback run by windowReplay.Ok when the player confirms.
/// </summary>
public delegate void _onReplay();

[Serializable]
public class windowReplay : ui_window
{
    [NonSerialized]
    public static windowReplay instance;
    
    _onReplay func;
    
    ui_window sender;
    
    public override void Awake() { base.Awake(); instance = this; }
    
    public virtual void Show(ui_window w, string s, _onReplay f)
    {
        sender = w;
        func = f;
        // Show() sets the default UI.Replay text, so the custom text must be applied after it. An
        // empty key keeps the default.
        Show();
        if (s != string.Empty) ((Text)transform.Find("window/content/up/Text").GetComponent(typeof(Text))).text = LanguageManager_js.GetText(s);
    }
    
    public override void Show()
    {
        clickManager.instance.Lock(transform);
        ((Text)transform.Find("window/content/up/Text").GetComponent(typeof(Text))).text = LanguageManager_js.GetText("UI.Replay");
        base.Show();
    }
    
    public override void Hide()
    {
        func = null;
        sender = null;
        clickManager.instance.Unlock();
        base.Hide();
    }   
    
    public virtual void Ok()
    {
        // The callback must run before Hide, because Hide sets func to null.
        if (func != null) func();
        
        Hide();
        SceneController.instance.SetScene(Scene.Loading);
    }

    public virtual void Cancel() { Hide(); }
}
