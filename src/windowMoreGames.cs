/*
 * A confirm dialog that holds a URL string given to Show(string) and opens it with
 * Application.OpenURL when Ok is pressed. Show and Hide lock and unlock clickManager as a pair.
 */
using System;
using UnityEngine;

[Serializable]
public class windowMoreGames : ui_window
{
    [NonSerialized]
    public static windowMoreGames instance;

    string message;
    
    public override void Awake() { base.Awake(); instance = this; }
    
    /// <summary>
    /// Stores the URL that Ok opens later.
    /// </summary>
    public virtual void Show(string m)
    {
        message = m;
        Show();
    }
    
    public override void Show()
    {
        clickManager.instance.Lock(transform);
        base.Show();
    }
    
    public override void Hide()
    {
        clickManager.instance.Unlock();
        base.Hide();
    }
    public virtual void Ok()
    {
        Hide();
        Application.OpenURL(message);
    }
    
    public virtual void Cancel() { Hide(); }
    
}
