/*
 * A player-profile window that opens windowNewPlayer to add a player, windowAreYouDel to delete
 * one, and marks the selected player active. Every way out goes through Hide. Hide reloads
 * UserSettings, refreshes the main menu name, and unlocks clickManager.
 */
using System;
using UnityEngine;

[Serializable]
public class windowProfiles : ui_window
{
    [NonSerialized]
    public static windowProfiles instance;
    
    public override void Awake() { base.Awake(); instance = this; }

    public override void Show()
    {
        clickManager.instance.Lock(transform);
        base.Show();
    }
    
    public override void Hide()
    {
        // Reloading here picks up the active player's settings after a select, add or delete.
        UserSettings.instance.Load();
        Players.instance.SetMainMenuUserName();
        
        clickManager.instance.Unlock();
        base.Hide();
    }
    
    public virtual void Add()
    {
        // Adding is allowed only while fewer than 10 players exist, so at most 10 can be created.
        if (Players.instance.UserCount < 10) windowNewPlayer.instance.Show();
        else iUI.instance.ShowNotification("UI.MaxPlayers");
    }
    
    public virtual void Select()
    {
       Players.instance.SetSelectedAsActive();
       Hide();
    }
    
    public virtual void Delete()
    {
        // The last remaining player cannot be deleted.
        if (Players.instance.UserCount == 1) iUI.instance.ShowNotification("UI.CantDelete");
        else windowAreYouDel.instance.Show();
    }
    
    public virtual void Close() { Hide(); }
}
