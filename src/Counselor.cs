/*
 * Drives a second worker unit through a state machine shaped like Aerin's. The CurrentState setter
 * plays animations, toggles the model, shadow and icon, and reports idle, run and return events.
 * This unit has a Happy state that can first leave its home building and then turn. It also has a
 * Fear state that spawns a short effect. StartWork maps the level's UnitAnim name to a state,
 * falling back to Look. StopWork idles for about a second and then walks the unit home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Counselor : Unit
{
	public enum State
	{
		Wait,
		Idle,
		Run,
		Using,
		Hello,
		Look,
		Happy,
		Inside,
		Fear,
		GoBack
	};

	/// <summary>
	/// Starts as Wait, the enum's zero value, so Init's first assignment sees oldState as Wait.
	/// </summary>
	private State _currentState;
	private GameObject 	icon;


	// Use this for initialization
	public override void Init () 
	{ 
		base.Init();
		// The first assignment also creates the icon, because the setter calls ShowIcon(false).
		CurrentState = State.Wait;
		speed = 230;
	}
	

//---------------------------------------------------
//---------------------------------------------------
//---------------------------------------------------
	public virtual State CurrentState
	{
		get { return _currentState; }
		set
		{
			// Each assignment first resets visibility and hides the icon, so the cases only enable
			// what they need.
			gameObject.active = true;
			Model.active = true;
			Shadow.active = true;
			
			ShowIcon(false);

			State oldState = _currentState;

			switch(value)
			{
				case State.Wait:
					animator.Play("Idle");
					CurrentPosition = ownbuilding.ConnectedPoint;
					if (CurrentPosition!=null)
					{	
						// The cast expects the home building to be a CounselorPlace. A null
						// ConnectedPoint leaves the position and facing unchanged.
						Pos = (Vector2)(ownbuilding as CounselorPlace).ob3D.position;
						float a = (ownbuilding as CounselorPlace).Angle3D;
						Vector3 angle = Model.localEulerAngles;
						angle.y = a;
						Model.localEulerAngles = angle;
					}
				break;

				case State.Idle:
					animator.Play("Idle");
				break;

				case State.Happy:
					// When Happy starts from Wait, three delegates go to GetOutOfOwnBuildingAnd:
					// one starts Rotate and plays Idle, one plays Walk, and one is empty. From any
					// other state, the unit plays Idle and starts Rotate at once. Leaving Wait
					// also calls UnitOut below.
					if (oldState == State.Wait)
						StartCoroutine(GetOutOfOwnBuildingAnd(delegate{
						StartCoroutine(Rotate(-1, 180, 5.0f));
						animator.Play("Idle"); },
						delegate{animator.Play("Walk"); },
						delegate{})
						);
					else
					{
						animator.Play("Idle");
						StartCoroutine(Rotate(-1, 180, 5.0f));
					}
						
				break;

				case State.Using:
					animator.Play("Using");
				break;

				case State.Look:
					animator.Play("Look");
				break;


				case State.Fear:
					animator.Play("Fear");
					playFearEffects();
				break;
				case State.Hello:
					animator.Play("Hello");
				break;

				case State.Run:
					animator.Play("Walk");
				break;

				case State.Inside:
					Model.active = false;
					Shadow.active = false;
					ShowIcon(true);
				break;

				case State.GoBack:
					animator.Play("Walk");
				break;

			}

			// The value is stored before UnitIn, UnitOut and the GameController events, so they
			// observe the new state.
			_currentState = value;


			if (_currentState == State.Idle)
			{
				GameController.instance.UpdateGameState(GameState.unitidle, this);
				UnitStack.instance.RunFreeUnitWork();
			}
			else if (_currentState == State.Run)
			{
				UnitStack.instance.RunFreeUnitWork();
				GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
			}			
			// Wait calls UnitIn on every assignment, including Wait to Wait. Any move out of Wait
			// calls UnitOut.
			if (_currentState == State.Wait)
			{
				ownbuilding.UnitIn(this);
				GameController.instance.UpdateGameState(GameState.unitback, this);
				UnitStack.instance.RunFreeUnitWork();
			}			
			else if (oldState == State.Wait)
				ownbuilding.UnitOut(this);
		}
	}
//---------------------------------------------------
//---------------------------------------------------
//---------------------------------------------------
//---------------------------------------------------
	public override bool Run(BuildingComponent b, bool work)		//добавляет ивент в очередь, и устанавливает целевую точку
	{
		if (base.Run(b,work))
		{
			if (work)
				VoiceOver();

			// When the target shares the home building's type, a false work flag gives GoBack
			// instead of Run, so the unitrun event is not raised.
			if (TargetBuilding.GetType()==ownbuilding.GetType())
			{
					if (work)
						CurrentState = State.Run;
					else
						CurrentState = State.GoBack;
			}
			else
			{
				CurrentState = State.Run;
			}
				
		}

		return false;
	}
//-----------------------------------------------------------
	public override void UpdatePosition()
	{
		if(CurrentState != State.Run && CurrentState != State.GoBack) return;
		
		base.UpdatePosition();
	}
//-----------------------------------------------------------
	public override void StartWork(BuildingComponent b)
	{
		// The unit goes to Wait and returns without calling base.StartWork.
		if (TargetBuilding.GetType()==ownbuilding.GetType() && TargetBuilding.WaitingFor != this)//повторное событие
		{
			CurrentState = State.Wait;
			return;
		}

		// With a zero Time the state is left unchanged, but base.StartWork still runs.
		if (b.building.LevelParams[b.Level].Time > 0)
		{
			string unitAnim = b.building.LevelParams[b.Level].UnitAnim;
			int i=0;
			State s = State.Look;
			// GetNames order matches the default values, so the counter doubles as the enum value.
			// For example, "Fear" gives i=8, which is State.Fear. Names that do not match leave
			// Look.
			foreach(string name in System.Enum.GetNames(typeof(State)))
			{
				if (name == unitAnim)
				{
					s=(State)i;
					break;
				}
				i++;
			}
			CurrentState = s;
			// Called directly rather than as a coroutine; here it does nothing.
			AnimFX(b);
		}
		base.StartWork(b);
	}

//---------------------------------------------------------
	public virtual void AnimFX(BuildingComponent b)
	{
	}

//-------------------------
	public override void StopWork(BuildingComponent b)
	{
		base.StopWork(b);
		StartCoroutine(Wait());
	}
//---------------------------------------------------
	public virtual IEnumerator Wait()
	{
		// If AnimHappy is on, the unit neither idles nor returns home.
		if (UnitsController.instance.AnimHappy) yield break;

		CurrentState = State.Idle;
		
		float tmr = 0;
		// Counts frame time up to one second. The unit returns only if no other call has moved it
		// out of Idle in that time.
		while(tmr<1)
		{
			tmr+=Time.deltaTime;
			yield return null;
		}
		if (CurrentState == State.Idle)
			Run(ownbuilding, false);	//возврат на стоянку
	}
//---------------------------------------------------
	public virtual void VoiceOver()
	{
	}
//---------------------------------------------------
	public virtual void unitClick()
	{
		if (CurrentState == State.Wait) return;
	}

	public virtual GameObject Icon
	{
		get
		{
			// A destroyed icon also fails Unity's check, so the getter rebuilds it.
			if (!icon)
			{
				icon = Instantiate(Res.instance.prefabUnitIcon);
				// The icon name also forms the sprite path.
				icon.name = "counselor_icon";
				Sprite sprite = (Sprite)Resources.Load("Art/GUI/Icons/units/"+icon.name, typeof(Sprite));
				(icon.GetComponent(typeof(SpriteRenderer)) as  SpriteRenderer).sprite = sprite;
				// The icon sits under the unit's parent, so OnDestroy has to destroy it by hand.
				icon.transform.SetParent(transform.parent);
				icon.layer = LayerMask.NameToLayer("UI");
			}
			return icon;
		}
	}


	public virtual void ShowIcon(bool show)
	{
		if (show)
			Icon.transform.position = TargetBuilding.InfoPos-(Vector2)new Vector3(0,26);
		Icon.SetActive(show);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		Destroy(icon);
	}

	public virtual void playFearEffects()
	{
		// The effect is a child of the unit, 68 units above its origin, and it is destroyed after
		// half a second.
		Transform sfx = Instantiate(Res.instance.SFX_Fear).transform;
		sfx.SetParent(transform);
		sfx.localPosition = new Vector2(0,68);
		Destroy(sfx.gameObject, 0.5f);
	}

}
