/*
 * A difficulty picker that keeps a pending choice in mode and commits it to iUI.instance.Difficult
 * only when Ok is pressed. A Difficult of -1 means nothing has been chosen yet. In that case Ok
 * commits at once and may open a map scene. Otherwise, while a level is loaded, the change goes
 * through windowReplay with OnReplay as the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class windowMode : ui_window
{
    [NonSerialized]
    public static windowMode instance;

    int mode;
    bool openRegularMap;

    public override void Awake() { base.Awake(); instance = this; }

    public virtual void Show(bool map)
    {
        // Chooses which map scene Ok opens on first selection: true for Scene.Map, false for
        // Scene.MapCE.
        openRegularMap = map;
        Show();
    }
    
    public override void Show()
    {
        // With no difficulty stored yet, the pending choice starts at 0, the value setEasy uses.
        if (iUI.instance.Difficult == -1) mode = 0; else mode = iUI.instance.Difficult;
        UpdateSelect();
        
        base.Show();
    }    
    public override void Hide() { base.Hide(); }

    public virtual void Ok()
    {
        if (iUI.instance.Difficult == -1)
        {
            iUI.instance.Difficult = mode;
            Hide();
            // The scene only changes when the options window is not open, so choosing a difficulty
            // from inside the options just closes this picker.
            if (windowOptions.instance.windowState != WindowState.opened) if (openRegularMap) SceneController.instance.SetScene(Scene.Map); else SceneController.instance.SetScene(Scene.MapCE);
            return;
        }
    
        if (iUI.instance.Difficult == mode) Hide();
        else if (GameController.instance.levelLoaded)    windowReplay.instance.Show(this, string.Empty, OnReplay);
        else
        {
            iUI.instance.Difficult = mode;
            // Marks the score data as changed before the settings are saved.
            ScoreController.instance.HasChanges = true;
            UserSettings.instance.Save();
            Hide();
        }
        
    }
            
    public virtual void SetSelectedMode() { iUI.instance.Difficult = mode; }
    public virtual void OnReplay() { SetSelectedMode(); Hide(); windowInGameMenu.instance.Hide(); windowOptions.instance.Hide();}

    public virtual void UpdateSelect()
    {
        // Each child Toggle's name must parse as an integer. For example, with mode 1 only the
        // toggle named "1" is switched on.
        foreach (Toggle t in GetComponentsInChildren(typeof(Toggle),true)) t.isOn = int.Parse(t.name) == mode;
    }
    
    public virtual void Close() { Hide(); }

    /// <summary>
    /// Calls with false are ignored, so the toggle being switched off cannot overwrite the mode set
    /// by the one being switched on.
    /// </summary>
    public virtual void setEasy(bool value) { if (value) mode = 0; }
    public virtual void setNormal(bool value) { if (value) mode = 1; }
    public virtual void setSetHard(bool value) { if (value) mode = 2; }
}
