/*
 * An options window that edits config live and restores a snapshot on Cancel. It also keeps the
 * screen in one of two sizes: the native desktop resolution in fullscreen, or a fixed 1366x768
 * window. SaveSettings takes the snapshot when the window opens. The sliders and toggles write
 * straight into config, and RestoreSettings writes the snapshot back. Update checks the real
 * screen every frame and starts changeResolution coroutines whenever the size does not match the
 * current mode. Each of those coroutines ends in ClearReg, which deletes PlayerPrefs and saves the
 * players again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class windowOptions : ui_window
{
    [NonSerialized]
    public static windowOptions instance;
    
    Transform pin;
    
    tk2dSlicedSprite progress;
    
    /// <summary>
    /// These restore_ fields hold the snapshot taken by SaveSettings and written back by
    /// RestoreSettings.
    /// </summary>
    int restore_volMuz;
    int restore_volSnd;
    int restore_volVoi;
    
    bool restore_FullScreen;
    bool restore_CustomCursor;
    
    bool restore_showIntro;
    bool restore_showTutorial;
    /// <summary>
    /// Captured once in Awake from Screen.currentResolution and used as the fullscreen target size.
    /// </summary>
    Resolution native;
    Resolution windowed;
    
    /// <summary>
    /// Update compares this with Screen.fullScreen to tell when fullscreen was switched without
    /// going through setFullscreen.
    /// </summary>
    bool changeRes = false;
    
    bool full;

    string[] str = new string[0];
    
    public override void Awake()
    {
        base.Awake();
        instance = this;
        
        str = new string[0];
        
        native = Screen.currentResolution;
        
        windowed.width = 1366;
        windowed.height = 768;
        
        // Keeps each slider's shadowHandle horizontally aligned with its Handle by copying only
        // the x anchors; the y anchors are left alone.
        foreach (Slider s in GetComponentsInChildren(typeof(Slider),true)) s.onValueChanged.AddListener(delegate
        {
            RectTransform shadow = (RectTransform)s.transform.Find("shadowHandle").GetComponent(typeof(RectTransform));
            RectTransform  handle = (RectTransform)s.transform.Find("Handle").GetComponent(typeof(RectTransform));
            
            Vector2 min = shadow.anchorMin;
            min.x = handle.anchorMin.x;
            shadow.anchorMin = min;
            
            Vector2 max = shadow.anchorMax;
            max.x = handle.anchorMax.x;
            shadow.anchorMax = max;
        });
    }
  
    public override void Start()
    {
        base.Start();
        
        // Nothing after this runs outside play mode.
        if(!Application.isPlaying) return;
        
        str = new string[0];
        full = Screen.fullScreen;
        LogStats();
    }
    
    public virtual void Log(string s)
    {
    }
    
    public virtual void LogStats()
    {
        Log("native: ("+native.width+", "+native.height+")");
        Log("windowed: ("+windowed.width+", "+windowed.height+")");
        
        Log("Screen: ("+Screen.width+", "+Screen.height+")");
        Log("full: "+full);
    }
    
    public virtual void TestButton() { print(1); }
    
    /// <summary>
    /// Unlike checkFullScreen, this neither stops running coroutines nor updates config.FullScreen.
    /// </summary>
    public virtual void fullScreen(bool b)
    {
        if (b)  StartCoroutine(changeResolution(native.width, native.height, true));
        else  StartCoroutine(changeResolution(windowed.width, windowed.height, false));
    }
    
    public override void Update()
    {
        base.Update();
        
#region resolution       
        // In fullscreen the screen must match native; when windowed it must match the fixed
        // windowed size.
        if (Screen.fullScreen)
        {
            if (Screen.width != native.width || Screen.height != native.height)
            {
                Log("[Screen.fullScreen = true], [Screen != native], [Screen = ("+Screen.width+","+Screen.height+")]");
                
                // If full was false, fullscreen has just been switched on: pending changes are
                // cancelled, native size is forced, and the new state is recorded and shown.
                if (!full)
                {
                    Log("Screen.fullScreen && !full");
                    
                    StopAllCoroutines();
                    StartCoroutine(changeResolution(native.width, native.height, true));
                
                    full = true;
                    config.FullScreen = full;

                    Log("full = true");
                    DrawCheckBox();
                }
                else
                {
                    Log("Screen.fullScreen && full");
                    // Already known to be fullscreen but still the wrong size, so the request is
                    // repeated without cancelling the running coroutine.
                    StartCoroutine(changeResolution(native.width, native.height, true));
                }
            }
            else full = true;
        }
        else if (!Screen.fullScreen)
        {
            if (Screen.width != windowed.width || Screen.height != windowed.height)
            {
                Log("[Screen.fullScreen = false], [Screen != windowed], [Screen = ("+Screen.width+","+Screen.height+")]");
                if (full)
                {
                    Log("!Screen.fullScreen && full");
                    
                    StopAllCoroutines();
                    StartCoroutine(changeResolution(windowed.width, windowed.height, false));
                
                    full = false;
                    config.FullScreen = full;

                    Log("full = false");
                    DrawCheckBox();
                }
                else
                {
                    Log("!Screen.fullScreen && !full");
                    StartCoroutine(changeResolution(windowed.width, windowed.height, false));
                }
            }
            else full = false;

            // On a display no larger than 1366x768 in either dimension, windowed mode is refused.
            // For example, a native 1280x1024 fails the width test, shows a notification and
            // forces native fullscreen. This check runs on every windowed frame while iUI exists.
            if (native.width <= 1366 || native.height <= 768)
            if (iUI.instance != null)
            {
                StopAllCoroutines();
                iUI.instance.ShowNotification("UI.ScreenResolutionNotSupport");
                StartCoroutine(changeResolution(native.width, native.height, true));
                
                config.FullScreen = true;
                full = true;
                DrawCheckBox();
            }
        }
#endregion    
    }
    
    /// <summary>
    /// Applies the size, waits, and then calls ClearReg. Callers that use StopAllCoroutines first
    /// cancel any earlier run, so its ClearReg is skipped.
    /// </summary>
    public virtual IEnumerator changeResolution(int w, int h, bool fs)
    {
        Log("changeResolution: "+new Vector2(w,h)+", fs: "+fs);

        Screen.SetResolution(w, h, fs);
        
        // On macOS the requested size is re-applied every frame for up to 5 seconds of Time.time.
        // The two initial frames give the first request time to take effect.
        if ( Application.platform == RuntimePlatform.OSXPlayer )
        {
            int maxTime = 5;
            float time = Time.time;
            
            yield return null;
            yield return null;
            
            while (Time.time-time<maxTime)
            {
                if (Screen.width != w || Screen.height != h)Screen.SetResolution(w,h, fs);
                yield return null;
            }
            
            Log("changeResolution: end");
        }

        yield return null;
        
        ClearReg();
    }
    
    public virtual void ClearReg()
    {
        // Deletes every PlayerPrefs key, syncs config.FullScreen with the real screen, and saves
        // the players again. This runs only when Players exists.
        if (Players.instance != null)
        {
            PlayerPrefs.DeleteAll();
            config.FullScreen = Screen.fullScreen;
            Players.instance.SaveXml();
        }
        
        // Fullscreen keeps the display awake; windowed mode uses the system's sleep setting.
        if (config.FullScreen) Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
    
    public override void Show()
    {
        // The snapshot is taken first, so Cancel can return to the values that were active when
        // the window opened.
        SaveSettings();
	
        clickManager.instance.Lock(transform);

        DrawCheckBox();
        StartCoroutine(DrawSliders());
               
        base.Show();
    }

    public override void Hide()
    {
        clickManager.instance.Unlock();
        base.Hide();
    }

    public virtual void SaveSettings()
    {
        restore_volMuz = config.volMuz;
        restore_volSnd = config.volSnd;
        restore_volVoi = config.volVoi;

        // config.FullScreen is synced from the real screen before being copied, so the snapshot
        // reflects the actual mode.
        config.FullScreen = Screen.fullScreen;
        restore_FullScreen = config.FullScreen;
        restore_CustomCursor = config.CustomCursor;
        restore_showIntro = config.showIntro;
        // Stores the tutorial's dontShowAgain flag; Ok compares against this value.
        restore_showTutorial = Tutorial.instance.dontShowAgain;

        StartCoroutine(DrawSliders());
        DrawCheckBox();
        
        cursor.instance.UpdateCursor();
    }
    
    public virtual void RestoreSettings()
    {
        config.volMuz = restore_volMuz;
        config.volSnd = restore_volSnd;
        config.volVoi = restore_volVoi;

        config.FullScreen = restore_FullScreen;
        config.CustomCursor = restore_CustomCursor;
        config.showIntro = restore_showIntro;
        Tutorial.instance.dontShowAgain = restore_showTutorial;

        // Applies the restored volumes at once.
        bgMusic.inst.setVolMus();

        // The resolution changes only when the restored flag disagrees with the current screen
        // mode.
        if (!config.FullScreen && Screen.fullScreen)
        {
            StopAllCoroutines();
            StartCoroutine(changeResolution(windowed.width, windowed.height, false));
        }
        else if (config.FullScreen && !Screen.fullScreen)
        {
            StopAllCoroutines();
            StartCoroutine(changeResolution(native.width, native.height, true));
        }
        
        cursor.instance.UpdateCursor();
    }
    
    public virtual void DrawCheckBox()
    {
        ((Toggle)transform.Find("window/content/up/checkboxes/fullscreen").GetComponent(typeof(Toggle))).isOn = config.FullScreen;
        ((Toggle)transform.Find("window/content/up/checkboxes/customcursor").GetComponent(typeof(Toggle))).isOn = config.CustomCursor;
        
        ((Toggle)transform.Find("window/content/up/checkboxes/showintro").GetComponent(typeof(Toggle))).isOn = config.showIntro;
        ((Toggle)transform.Find("window/content/up/checkboxes/showtutorial").GetComponent(typeof(Toggle))).isOn = Tutorial.instance.dontShowAgain;
    }
    
    public virtual IEnumerator DrawSliders()
    {
        ((Slider)transform.Find("window/content/up/sliders/volume_sound").GetComponent(typeof(Slider))).value = config.volSnd;
        ((Slider)transform.Find("window/content/up/sliders/volume_music").GetComponent(typeof(Slider))).value = config.volMuz;
        ((Slider)transform.Find("window/content/up/sliders/volume_voice").GetComponent(typeof(Slider))).value = config.volVoi;
        
        // Waits a frame after setting the values before the shadows are aligned, as the listener
        // in Awake does.
        yield return null;
        
        foreach (Slider s in GetComponentsInChildren(typeof(Slider),true))
        {
            RectTransform shadow = (RectTransform)s.transform.Find("shadowHandle").GetComponent(typeof(RectTransform));
            RectTransform  handle = (RectTransform)s.transform.Find("Handle").GetComponent(typeof(RectTransform));
            
            Vector2 min = shadow.anchorMin;
            min.x = handle.anchorMin.x;
            shadow.anchorMin = min;
            
            Vector2 max = shadow.anchorMax;
            max.x = handle.anchorMax.x;
            shadow.anchorMax = max;
        }
    }
    
    /// <summary>
    /// The slider value is truncated to an int, so 7.9 is stored as 7. The same applies to the
    /// other volume setters.
    /// </summary>
    public virtual void setMusicVolume(float value) { config.volMuz = (int)value; bgMusic.inst.setVolMus(); }
    
    public virtual void setSFXVolume(float value) { config.volSnd = (int)value; bgMusic.inst.setVolMus(); }
    

    public virtual void setVoiceVolume(float value) { config.volVoi = (int)value; bgMusic.inst.setVolMus(); }

    /// <summary>
    /// Plays a test sound once the slider is released, so the new level can be heard.
    /// </summary>
    public virtual void onSFXSliderDragEnd() { bgMusic.inst.play("testSound"); }
    
    public virtual void onVoiceSliderDragEnd() { bgMusic.inst.play("testVoice"); }

    /// <summary>
    /// Unlike fullScreen(bool), this stores the choice in config before switching, so Update and
    /// ClearReg see it.
    /// </summary>
    public virtual void setFullscreen(bool value) { config.FullScreen = value; checkFullScreen(); }
    
    public virtual void checkFullScreen()
    {
        if (!config.FullScreen)
        {
            StopAllCoroutines();
            StartCoroutine(changeResolution(windowed.width, windowed.height, false));
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(changeResolution(native.width, native.height, true));
        }
    }
    
    public virtual void setCustomCursor(bool value) { config.CustomCursor = value; cursor.instance.UpdateCursor(); }
    
    public virtual void setShowIntro(bool value) { config.showIntro = value; }
    
    public virtual void setShowTutorial(bool value) { Tutorial.instance.dontShowAgain = value; }
    
    public virtual void GameMode() { windowMode.instance.Show(); }
    
    public virtual void Credits() { windowCredits.instance.Show(); }
    
    public virtual void Ok()
    {
        // Asks for a replay only when dontShowAgain was true at the snapshot, is now false, and a
        // level is loaded. For example, restore true and current false during a level opens
        // windowReplay with OnReplay as the callback.
        if (!Tutorial.instance.dontShowAgain && restore_showTutorial != Tutorial.instance.dontShowAgain && GameController.instance.levelLoaded)    windowReplay.instance.Show(this, "UI.tutorialSettingsChanged", OnReplay);
        else
        {
            Players.instance.SaveXml();
            Hide();
        }
    }
    
    /// <summary>
    /// Every edit made since Show is written back before the window closes.
    /// </summary>
    public virtual void Cancel()
    {
        RestoreSettings();
        Hide();
    }
    
    /// <summary>
    /// Runs from windowReplay.Ok, which then loads the Loading scene, so the in-game menu is closed
    /// as well.
    /// </summary>
    public virtual void OnReplay() { Players.instance.SaveXml(); Hide(); windowInGameMenu.instance.Hide();}
}
