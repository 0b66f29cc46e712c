/*
 * Drives a griffin unit with the same state flow as the doctor: it leaves its home, runs to a
 * building, plays an attack there, idles about a second and runs back. The CurrentState setter
 * plays the animation, notifies GameController and UnitStack on Idle, Run and Wait, and tells the
 * home building when the unit enters or leaves. StartWork chooses the attack state from level data
 * and starts the attack effects, while StopWork shows a destroy effect, turns the attack effect
 * off and starts the return timer. The griffin carries no resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
		
	[Serializable]
	public class Griffin : Unit {
		private State _currentState;
		
		public Griffin() {
		}
		
		public override void Init() {
			base.Init();
			CurrentState = State.Wait;
			speed = 250;
		}

		public virtual State CurrentState {
			get { return _currentState; } 
			set { 
				gameObject.active = true;
				// Kept so the code after the switch can detect the unit leaving its home.
				var oldState = _currentState;
				switch (value)
				{
					case State.Wait:
						gameObject.active = false; // прицепить юнита в доме
						// Wait hides the unit and snaps it to its home's connected point.
						CurrentPosition = ownbuilding.ConnectedPoint; // отцепить юнита от построки
						if (CurrentPosition != null) {
							Pos = CurrentPosition.Pos;
						}
						break;
					case State.Idle:
						animator.Play("Idle");
						break;							
					case State.Attack:
						animator.Play("Attack");
						break; 			
					case State.Run:
						animator.Play("Run");
						break;	
					case State.GoBack:
						animator.Play("Run");
						break;
				}
				
				// Stored after the switch so oldState still holds the previous value.
				_currentState = value;
				if (_currentState == State.Idle) { // запускаем на высвобождение рабочего
				    GameController.instance.UpdateGameState(GameState.unitidle, this);
					UnitStack.instance.RunFreeUnitWork();
				}
				else if (_currentState == State.Run) { // запускаем на высвобождение рабочего
					UnitStack.instance.RunFreeUnitWork();
				    GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
				}
				
				if (_currentState == State.Wait) {
					ownbuilding.UnitIn(this);
				    GameController.instance.UpdateGameState(GameState.unitback, this);
					UnitStack.instance.RunFreeUnitWork();
				}
				else if (oldState == State.Wait) {
					ownbuilding.UnitOut(this); // юнит выбегает из дома
				}
			}
		}

		/// <summary>
		/// Acts only when the base Run accepts the target; a same-type-as-home target with
		/// work=false becomes GoBack, every other case Run. Returns false whichever branch runs.
		/// </summary>
		public override bool Run(BuildingComponent b, bool work) {
			if (base.Run(b, work)) {
			    if (work) VoiceOver(); // голос юнита, только для рабочих
				if (TargetBuilding.GetType() == ownbuilding.GetType())
				{
					if (work){
						CurrentState = State.Run;
					}
				    else {
						CurrentState = State.GoBack;
					}
				}
				else {
					CurrentState = State.Run;
				}
			}
			return false;
		}
		
		//двигается в обоих направлениях из одного дома в другой и обратно
		public override void UpdatePosition(){
			if (CurrentState != State.Run && CurrentState != State.GoBack) return;
			
			base.UpdatePosition();
		}
		
		public override void StartWork(BuildingComponent b) {

			if (TargetBuilding.GetType() == ownbuilding.GetType() && TargetBuilding.WaitingFor!=this) // если вернулись домой, стоим, чтоб не скрыться с глаз
			{
				CurrentState = State.Wait;
			}
			else {
				// Same name-to-state lookup as the doctor: "Idle" stops at index 1, and an unknown
				// name keeps Attack.
				if (b.building.LevelParams[b.Level].Time > 0) {
					var unitAnim = b.building.LevelParams[b.Level].UnitAnim;
					var 	index = 0;
					var state = State.Attack;
					foreach (var name in Enum.GetNames(typeof (State))) {
						if (name == unitAnim)
						{
                            state = (State)index;
							break;
						}
						index++;
					}
					CurrentState = state;
					StartCoroutine(AnimFX(b)); // эффекты в момент атаки
				}
				
				base.StartWork(b);
			}
		}
		
		/// <summary>
		/// After half a second plays the first child particle system, shows the attack effect child
		/// and plays the beastaway sound.
		/// </summary>
		public virtual IEnumerator AnimFX(BuildingComponent b){// эффекты в момент действия юнита
			yield return new WaitForSeconds(0.5f);
			
			((ParticleSystem)GetComponentInChildren(typeof(ParticleSystem))).Play();
			transform.FindChild("gryphon_attack_effect").gameObject.SetActive(true); 
			
			bgMusic.inst.play("beastaway");
			
		}
		
		public override void StopWork(BuildingComponent b) {
			// The destroy effect appears at the building's position and is removed after 2
			// seconds.
			var sfx = ((GameObject)Instantiate(Res.instance.SFX_DestroyMonster)).transform;
			sfx.position = b.PosBuilding;
			Destroy(sfx.gameObject,2);
			
			base.StopWork(b);
			
			StartCoroutine(Wait());
			// The coroutine has already run up to its first yield, so the unit is Idle when the
			// attack effect is turned off.
			transform.FindChild("gryphon_attack_effect").gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Sets Idle, waits about one second of frame time, then runs home with work=false only if
		/// nothing changed the state in between.
		/// </summary>
		public virtual IEnumerator Wait() {
			if (UnitsController.instance.AnimHappy) yield break; // если сработал happyend не работаем дальше !!!!
			
			CurrentState = State.Idle;
			// ждать определенного времени
        	float tmr = 0;
			while(tmr < 1){
				tmr += Time.deltaTime;
				yield return null;
			}
			
			if (CurrentState == State.Idle) {
				Run(ownbuilding, false);
			}
		}
		
		public virtual void VoiceOver() {
		}

		[Serializable]
		public enum State {
			Wait = 0,
			Idle = 1,
			Run = 2,
			Attack = 3,
			GoBack = 4
		}
	}
