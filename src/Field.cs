/*
 * Runs a field on a Level-driven cycle. LateInit stores updateLevel as the UpdateLevel hook and
 * sets Level to 0. A worker's start of work runs animWork, which scales the wheat animation with
 * the speedup bonus. Stopping work sets Level to 1, and updateLevel keeps the growth timer and
 * progress hooks only at Level 1. updateState raises Level by one each time maxTime passes. At
 * Level 2 an arriving unit triggers "makeEmpty".
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

[Serializable]
public class Field : BuildingComponent
{
    /// <summary>
    /// Seconds spent at Level 1 before growth; it also divides time for the progress slider.
    /// </summary>
    public float maxTime = 8;
    private float time;
    private Transform res;
    private int _resource;
    /// <summary>
    /// Kept true while animWork loops; UnitStopWork clears it to end the coroutine.
    /// </summary>
    private bool _animwork;
    private Animator animator;
    private Animator animator_fx;
    public override void Awake()
    {
        base.Awake();
        animator = (Animator)transform.FindChild("Wheat").GetComponent(typeof(Animator));
    }
    public override void LateInit()
    {
        UpdateLevel = updateLevel;
        Level = 0;
    }
    public override bool UnitStartWork(Unit unit)
    {
        // Each call starts a new loop, and every loop stops on the same _animwork flag.
        StartCoroutine_Auto(animWork());
        return (base.UnitStartWork(unit));
    }
    public virtual IEnumerator animWork()
    {
        _animwork = true;
        while (_animwork)
        {
            // Speed is 4 under speedup_x4 and 1 otherwise; it is left untouched while paused so
            // the speed 0 set by onPauseChange holds.
            if (!GameController.instance.gamePaused)
                animator.speed = (!BonusController.instance.IsActiveBonus(BonusType.speedup_x4) ? 1 : 4);
            yield return null;
        }
    }
    public override void UnitStopWork(Unit unit)
    {
        _animwork = false;
        animator.speed = 1;
        // At Level 0 the "Wheat" state is played once work ends, then Level is set to 1.
        if (Level == 0)
            animator.Play("Wheat");
        base.UnitStopWork(unit);
        Level = 1;
    }
    public override void UnitReached(Unit unit)
    {
        if (Level == 2)
            animator.SetTrigger("makeEmpty");
        base.UnitReached(unit);
    }
    public virtual void updateLevel()
    {
        UpdateState = updateState;
        InfoProgressHook = updateProgress;
        // Only Level 1 keeps the update and progress hooks; reaching Level 1 also plays
        // "pickupres".
        if (Level != 1)
        {
            UpdateState = null;
            InfoProgressHook = null;
        }
        if (Level == 1)
            bgMusic.inst.play("pickupres");
    }
    public virtual void updateState()
    {
        time += UnityEngine.Time.deltaTime;
        // E.g. with maxTime 8, time resets to 0 once it passes 8 and Level rises by one. The
        // "renew" sound is skipped when TimerController.TimeCurrent is 0.
        if (time > maxTime)
        {
            time = 0;
            Level = Level + 1;
            GameController.instance.UpdateGameState(GameState.buildingupgrade, new Field[] { this });
            if (TimerController.instance.TimeCurrent == 0)
                return;
            bgMusic.inst.play("renew");
        }
    }
    public override string GetInfoDesc()
    {
        return (base.GetInfoDesc());
    }
    public override string GetInfoDescValue(string val)
    {
        string result;
        if (val == "%give")
        {
            // The "%give" text is a fixed 60 in slot 1, whatever the level.
            result = iUI.instance.ResourcesToString(new int[] { 0, 60, 0, 0, 0, 0 });
        }
        else
        {
            result = base.GetInfoDescValue(val);
        }
        return (result);
    }
    public virtual void updateProgress(Slider slider)
    {
        StartCoroutine_Auto(updateProgressAnim(slider));
    }
    public virtual IEnumerator updateProgressAnim(Slider slider)
    {
        while (true)
        {
            slider.value = time / maxTime;
            yield return null;
            if (!slider.active || GameController.instance.activeBuilding != this)
            {
                break;
            }
        }
    }
    public override void onPauseChange(bool pause)
    {
        animator.speed = pause ? 0 : (_animwork ? 4 : 1);
    }
}
