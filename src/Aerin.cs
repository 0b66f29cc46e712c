/*
 * Runs a worker unit as a state machine. The CurrentState setter plays the animation for each
 * state and shows or hides the model, shadow, ghost child and floating icon. It then reports idle,
 * run and return events to GameController and UnitStack. Run chooses Run or GoBack once the base
 * class accepts a target, and UpdatePosition moves the unit only in those two states. StartWork
 * picks the working state from the level's UnitAnim name, and StopWork starts the Wait coroutine,
 * which idles briefly and then sends the unit home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Aerin : Unit
{
	public enum State
	{
		Wait,
		Idle,
		Run,
		Talk,
		Happy,
		Spell,
		Pickup,
		Ghost,
		Inside,
		GoBack,
	};

	/// <summary>
	/// Holds Wait before Init, because Wait is the enum's zero value, so the first assignment in
	/// Init runs with oldState equal to Wait.
	/// </summary>
	private State _currentState;
	private Transform 	ghost;
	private GameObject 	icon;


	// Use this for initialization
	public override void Init () 
	{ 
		base.Init();
		// The ghost child must be found before CurrentState is set, because the setter writes
		// ghost.active. That first assignment also creates the icon through ShowIcon(false).
		ghost = animator.transform.FindChild("ghost");
		CurrentState = State.Wait;
		speed = 250;
	}
	

//---------------------------------------------------
//---------------------------------------------------
//---------------------------------------------------
	public virtual State CurrentState
	{
		get { return _currentState; }
		set
		{
			// Every assignment first restores the model, shadow and object and hides the icon and
			// ghost, so each case below only has to switch on what it needs.
			gameObject.active = true;
			Model.active = true;
			Shadow.active = true;
			ShowIcon(false);

			State oldState = _currentState;
			ghost.active = false;

			switch(value)
			{
				case State.Wait:
					animator.Play("Idle");
					// If ConnectedPoint is null, the position and facing stay as they were. The
					// cast expects the home building to be an AerinPlace.
					CurrentPosition = ownbuilding.ConnectedPoint;
					if (CurrentPosition!=null)
					{	
						Pos = (Vector2)(ownbuilding as AerinPlace).ob3D.position;
						float a = (ownbuilding as AerinPlace).Angle3D;
						Vector3 angle = Model.localEulerAngles;
						angle.y = a;
						Model.localEulerAngles = angle;
					}
				break;

				case State.Idle:
					animator.Play("Idle");
				break;

				case State.Talk:
					animator.Play("Talk");
				break;

				case State.Spell:
					animator.Play("Spell");
					bgMusic.inst.play("aerin_spell");
				break;

				case State.Pickup:
					animator.Play("Pickup");
				break;

				case State.Happy:
					animator.Play("Happy");
				break;

				case State.Run:
					animator.Play("Run");
				break;

				case State.GoBack:
					animator.Play("Run");
				break;

				case State.Ghost:
					animator.Play("Ghost");
					ghost.active = true;
				break;

				case State.Inside:
					Model.active = false;
					Shadow.active = false;
					ShowIcon(true);
				break;

			}

			// The value is stored before the notifications, so handlers that read CurrentState
			// already see the new state.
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
			// Entering Wait calls UnitIn on every assignment, even Wait to Wait. Leaving Wait for
			// any other state calls UnitOut once.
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

			// A target of the home building's type is treated as the home spot. With work false,
			// as sent from Wait, the unit takes GoBack, which moves it but raises no unitrun
			// event.
			if (TargetBuilding.GetType()==ownbuilding.GetType())
			{
					if (work) 
						CurrentState = State.Run;
					else
						CurrentState = State.GoBack;	
			}
			else
				CurrentState = State.Run;
				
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
		if (TargetBuilding.GetType()==ownbuilding.GetType() && TargetBuilding.WaitingFor != this)//повторное событие
		{
			CurrentState = State.Wait;
			return;
		}

		// Levels with a Time of zero skip the work animation and effect but still reach
		// base.StartWork.
		if (b.building.LevelParams[b.Level].Time > 0)
		{
			string unitAnim = b.building.LevelParams[b.Level].UnitAnim;
			int i=0;
			State s = State.Spell;
			// The index cast works because the enum uses the default values 0, 1, 2 and so on. For
			// example, a UnitAnim of "Pickup" stops at i=6, which is State.Pickup. An unmatched
			// name keeps Spell.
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
			StartCoroutine(AnimFX(b));
		}
		base.StartWork(b);
	}
//---------------------------------------------------------
	public virtual IEnumerator AnimFX(BuildingComponent b)
	{
		// For a Spell job, the setter already played this sound, so it plays again here half a
		// second later, when the effect appears.
		yield return new WaitForSeconds(0.5f);
		Transform sfx = Instantiate(Res.instance.SFX_ActionAerin).transform;
		sfx.localPosition = b.PosBuilding;
		Destroy(sfx.gameObject, 2);
		bgMusic.inst.play("aerin_spell");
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
		// While AnimHappy is set, the unit neither idles nor returns; it keeps its current state.
		if (UnitsController.instance.AnimHappy) yield break;

		CurrentState = State.Idle;
	
		float tmr = 0;
		// Waits about one second of frame time. If anything changes the state meanwhile, such as a
		// new Run, the unit is not sent home.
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
			// Unity's null check is also true after the icon is destroyed, so a destroyed icon is
			// created again.
			if (!icon)
			{
				icon = Instantiate(Res.instance.prefabUnitIcon);
				icon.name = "aerin_icon";
				Sprite sprite = (Sprite)Resources.Load("Art/GUI/Icons/units/"+icon.name, typeof(Sprite));
				(icon.GetComponent(typeof(SpriteRenderer)) as  SpriteRenderer).sprite = sprite;
				// The icon is parented beside the unit, not under it, which is why OnDestroy
				// destroys it separately.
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

}
