/*
 * Shows the sprite of a secret item, loaded from Resources by name, in a modal window that locks
 * and unlocks clickManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class windowSecretItem : ui_window
{
    [NonSerialized]
    public static windowSecretItem instance;

    public override void Awake() { base.Awake(); instance = this; }
    
    public virtual void Show(string name)
    {
        // This overload does its own locking because it calls base.Show directly, not the
        // overridden Show.
        clickManager.instance.Lock(transform);
        
        Image img = (Image)transform.Find("window/content/up/img").GetComponent(typeof(Image));
        // Loads Art/SecretItems/<name> as a Sprite, and SetNativeSize resizes the image to that
        // sprite.
        img.sprite = (Sprite)Resources.Load("Art/SecretItems/"+name, typeof(Sprite));
        img.SetNativeSize();
        
        base.Show();
    }
        
    public override void Hide()
    {
        clickManager.instance.Unlock();
        base.Hide();
    }
    
    public virtual void Ok() { Hide(); }
}
