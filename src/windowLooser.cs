/*
 * A modal end-of-round window whose buttons each perform one action and then close it. Show locks
 * clickManager to this window's transform and Hide unlocks it, so every action that closes the
 * window goes through Hide to release that lock.
 */
using System;
using UnityEngine;

[Serializable]
public class windowLooser : ui_window
{
    [NonSerialized]
    public static windowLooser instance;

    public override void Awake() { base.Awake(); instance = this; }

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
    
    public virtual void Map()
    {
        SceneController.instance.SetScene(Scene.Map);
        Hide();
    }
    
    public virtual void ContinueGame()
    {
        TimerController.instance.ContinueGame();
        Hide();
    }
    
    public virtual void Menu()
    {
        SceneController.instance.SetScene(Scene.MainMenu);
        Hide();
    }
    
    /// <summary>
    /// Unlike Map and Menu, this hides first and switches scenes afterwards.
    /// </summary>
    public virtual void Restart()
    {
        Hide();
        SceneController.instance.SetScene(Scene.Loading);
    }
    
    public virtual void Continue() { Hide(); }
    
    public virtual void LoadLevel() {}
    
}
