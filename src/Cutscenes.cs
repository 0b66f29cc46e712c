/*
 * Handles cutscene UI. It is a singleton whose IsPlaying setter slides the resources, tasks and
 * timer panels out while a cutscene plays and back in afterwards, and each slide is a coroutine
 * lasting about one second. DialogEvents reacts to specific dialog id pairs, some of them by
 * opening the crystal window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

[System.Serializable]
public class Cutscenes : MonoBehaviour
{
	[System.NonSerialized]
	public static Cutscenes instance  = null;

	public GameObject aerin;
	public GameObject mortess;
	bool _isplaying = false;

	#region Slippers
	public void Awake()
	{
		Cutscenes.instance = this;
	}
	#endregion Slippers
	#region Overrides

	public bool IsPlaying
	{
		get
		{
			return _isplaying;
		}
		set
		{
			_isplaying = value;
			// Each assignment starts a new coroutine, even when the value is unchanged. Setting it
			// again before a slide ends leaves two coroutines writing the same offsets each frame.
			if (_isplaying) StartCoroutine(HideUI());
				else StartCoroutine(ShowUI());
		}
	}
	public bool Play(string scene)
	{
			if (scene == "L40_finish")//epilogue
			{
			}
		// Every scene reports true.
		return true;
	}
	
	/// <summary>
	/// s and n are compared as a pair. The empty-s pairs return early, and only the listed pairs
	/// open the crystal window, with images 1, 4 and 5.
	/// </summary>
	public void DialogEvents(string s, string n)
	{
		if ((s == string.Empty) && (n == "L11_3")) return;
		if ((s == string.Empty) && (n == "L23_1")) return;
		if ((s == string.Empty) && (n == "L32_1")) return;
		
		if ((s == "L08_3_4") && (n == string.Empty)) StartCoroutine(windowCrystall.instance.ShowCrystall(1));//IMAGE CRYSTALL
		else
		if ((s == "L30_2") && (n == "L30_2_1")) StartCoroutine(windowCrystall.instance.ShowCrystall(4));
		else
		if ((s == "L36_3") && (n == "L36_3_1")) StartCoroutine(windowCrystall.instance.ShowCrystall(5));
		else
		if ((s == string.Empty) && (n == "L09_1")) return;
		else
		if ((s == "L08_3") && (n == string.Empty))
		{
		}
	}
	public System.Collections.IEnumerator ShowUI()
	{
		tk2dCameraAnchor panel_res = (iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		tk2dCameraAnchor panel_tsk = (iUI.instance.transform.FindChild("root/tasks").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		tk2dCameraAnchor panel_tmr = (iUI.instance.transform.FindChild("root/timer_panel").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		float tmr = 0;
		// tmr grows by the frame time until it passes 1. SmoothStep clamps its third argument to
		// 0..1, so the last frame lands exactly on 4, 180 and -6 even if tmr overshoots.
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			
			Vector2 offset_res = panel_res.AnchorOffsetPixels;
			offset_res.y = Mathf.SmoothStep(100, 4, tmr);
			panel_res.AnchorOffsetPixels = offset_res;
			Vector2 offset_tsk = panel_tsk.AnchorOffsetPixels;
			offset_tsk.x = Mathf.SmoothStep(300, 180, tmr);
			panel_tsk.AnchorOffsetPixels = offset_tsk;
			Vector2 offset_tmr = panel_tmr.AnchorOffsetPixels;
			offset_tmr.x = Mathf.SmoothStep(-100, -6, tmr);
			panel_tmr.AnchorOffsetPixels = offset_tmr;
			
			yield return null;
		}
	}
	
	public System.Collections.IEnumerator HideUI()
	{
		tk2dCameraAnchor panel_res = (iUI.instance.transform.FindChild("root/resources_panel").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		tk2dCameraAnchor panel_tsk = (iUI.instance.transform.FindChild("root/tasks").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		tk2dCameraAnchor panel_tmr = (iUI.instance.transform.FindChild("root/timer_panel").GetComponent(typeof(tk2dCameraAnchor)) as tk2dCameraAnchor);
		float tmr = 0;
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			
			Vector2 offset_res = panel_res.AnchorOffsetPixels;
			offset_res.y = Mathf.SmoothStep(4, 100, tmr);
			panel_res.AnchorOffsetPixels = offset_res;
			Vector2 offset_tsk = panel_tsk.AnchorOffsetPixels;
			// The tasks panel eases from its current offset rather than a fixed start: at tmr 0.5
			// and x 180 it moves to 240. Lerp clamps tmr, so the panel sits at 300 once tmr
			// reaches 1.
			offset_tsk.x = Mathf.Lerp(panel_tsk.AnchorOffsetPixels.x, 300, tmr);
			panel_tsk.AnchorOffsetPixels = offset_tsk;
			Vector2 offset_tmr = panel_tmr.AnchorOffsetPixels;
			offset_tmr.x = Mathf.SmoothStep(-6, -100, tmr);
			panel_tmr.AnchorOffsetPixels = offset_tmr;
			
			yield return null;
		}
	}

	public void Reset()
	{
	}


	#endregion Overrides

}
