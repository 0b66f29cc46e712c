using System.Collections;
using UnityEngine;

/// <summary>
/// The tillian unit (home: TillianPlace). Walks to a job, works with the animation named by the
/// level's UnitAnim, then idles a second and walks home, like Aerin.
/// </summary>
[System.Serializable]
public class Tillian : Unit
{
	public enum State
	{
		Wait,
		Idle,
		Run,
		Talk,
		Happy,
		Pickup,
		GoBack,
	};

	private State _currentState;

	public override void Init()
	{
		base.Init();
		CurrentState = State.Wait;
		speed = 250;
	}

	public virtual State CurrentState
	{
		get { return _currentState; }
		set
		{
			gameObject.active = true;
			Model.active = true;
			Shadow.active = true;
			State oldState = _currentState;
			switch (value)
			{
				case State.Wait:
					animator.Play("Idle");
					CurrentPosition = ownbuilding.ConnectedPoint;
					if (CurrentPosition != null)
						Pos = ownbuilding.ob3D ? (Vector2)ownbuilding.ob3D.position : ownbuilding.PosBuilding;
					break;
				case State.Run:
				case State.GoBack:
					animator.Play("Run");
					break;
				default:
					animator.Play(value.ToString());
					break;
			}
			_currentState = value;

			// The same game events and unit-stack calls as the other units.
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

	public override bool Run(BuildingComponent b, bool work)
	{
		if (base.Run(b, work))
			CurrentState = (!work && TargetBuilding == ownbuilding) ? State.GoBack : State.Run;
		return false;
	}

	public override void UpdatePosition()
	{
		if (CurrentState != State.Run && CurrentState != State.GoBack) return;
		base.UpdatePosition();
	}

	public override void StartWork(BuildingComponent b)
	{
		// Back at home without a job there: park.
		if (b == ownbuilding && b.WaitingFor != this)
		{
			CurrentState = State.Wait;
			return;
		}
		if (b.building.LevelParams[b.Level].Time > 0)
		{
			// The level's UnitAnim names the work state; Pickup when it names none of them.
			State s = State.Pickup;
			foreach (State v in System.Enum.GetValues(typeof(State)))
				if (v.ToString() == b.building.LevelParams[b.Level].UnitAnim) s = v;
			CurrentState = s;
		}
		base.StartWork(b);
	}

	public override void StopWork(BuildingComponent b)
	{
		base.StopWork(b);
		StartCoroutine(Wait());
	}

	public virtual IEnumerator Wait()
	{
		if (UnitsController.instance.AnimHappy) yield break;
		CurrentState = State.Idle;
		float tmr = 0;
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			yield return null;
		}
		if (CurrentState == State.Idle)
			Run(ownbuilding, false);//возврат на стоянку
	}

	/// <summary>
	/// A click on the place (TillianPlace.BuildingClick); like Aerin's, nothing of its own.
	/// </summary>
	public virtual void unitClick()
	{
	}
}
