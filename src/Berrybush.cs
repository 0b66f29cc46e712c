/*
 * Models a bush that is full at level 1 and empties to level 0 when a unit stops work on it. The
 * bush does not empty if it was on fire. At level 0, updateState counts up to maxTime and then
 * raises Level. Through updateLevel, that removes the timer and progress hooks again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Random = UnityEngine.Random;

[Serializable]
public class Berrybush : BuildingComponent
{
	public float maxTime;
	private float time;
	private Transform res;
	private int _resource;
	private Animator animator;

	public Berrybush ()
	{
		maxTime = 6;
	}

	public override void Awake ()
	{
		base.Awake ();
		animator = (Animator)transform.FindChild ("berrybush").GetComponent (typeof (Animator));
	}

	public override void LateInit ()
	{
		UpdateLevel = updateLevel;

		Level = 1;
	}

	public override void UnitStopWork (Unit unit)
	{
		// Fire is read before base UnitStopWork runs, so its value before that call decides
		// whether the bush empties.
		bool fire = Fire;
		base.UnitStopWork (unit);
		if (!fire) {
			Level = 0;
			animator.SetTrigger ("makeEmpty");
		}
	}

	public virtual void updateLevel ()
	{
		UpdateState = updateState;
		InfoProgressHook = updateProgress;
		// The timer and progress hooks stay installed only at level 0.
		if (Level != 0) {
			UpdateState = null;
			InfoProgressHook = null;
		}
		if (Level == 0)
			bgMusic.inst.play ("pickupres");
	}

	public virtual void updateState ()
	{
		time += Time.deltaTime;
		if (time > maxTime) {
			time = 0;
			Level = Level + 1;
			// When TimerController's current time is 0 the level still rises, but the refill
			// animation is skipped.
			if (TimerController.instance.TimeCurrent == 0)
				return;
			animator.SetTrigger ("makeFull");
		}
	}

	public override string GetInfoDesc ()
	{
		return base.GetInfoDesc ();
	}

	public override string GetInfoDescValue (string val)
	{
		if (val == "%give") {
			// The yield shown is fixed: 50 at resource index 1.
			return iUI.instance.ResourcesToString (new int[] { 0, 50, 0, 0, 0, 0 });
		}
		return base.GetInfoDescValue (val);
	}

	public virtual void updateProgress (Slider slider)
	{
		StartCoroutine (updateProgressAnim (slider));
	}

	public virtual IEnumerator updateProgressAnim (Slider slider)
	{
		for (;;) {
			slider.value = time / maxTime;
			yield return null;
			if (!slider.active || GameController.instance.activeBuilding != this) {
				break;
			}
		}
	}
}
