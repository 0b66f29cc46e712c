/*
 * Drives a doctor unit through a state machine: it leaves its home building, runs to a target,
 * plays a working animation there, idles briefly, and walks back home to unload the resources it
 * carries. Every transition goes through the CurrentState setter, which resets visibility, plays
 * the animation for the new state, and then notifies GameController and UnitStack so free units
 * can be reassigned. Run picks the travel state, StartWork picks the working state from the
 * building's level data, and StopWork starts the Wait coroutine that sends the unit home after
 * about a second. The setter ignores every change once the happy-ending animation is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
    [Serializable]
	public class Doctor : Unit {
		private State _currentState;
		private GameObject icon;
		/// <summary>
		/// Six resource counters carried by the unit; entering Wait pays them out and zeroes them.
		/// </summary>
		private int[] _resources;
		
		public Doctor() {
			_resources = new int[6];
		}
		
		public override void Init() {
			base.Init();
			CurrentState = State.Wait;
			speed = 250;
		}
		
		public virtual int[] Resources {
			get { return _resources; }
		}
		
		public virtual State CurrentState {
			get { return _currentState; } 
			set { 
				if(UnitsController.instance.AnimHappy)
					return; // если сработал happyend не работаем дальше !!!!
				
				// установить нормальное отображение юнита
				gameObject.active = true;
				Model.active = true;
				Shadow.active = true;
				ShowIcon(false);
			    // Kept so the code after the switch can tell whether the unit is leaving its home,
			    // which is when the old state was Wait.
			    var oldState = _currentState;
				switch (value)
				{
					case State.Wait:
						gameObject.active = false; // прицепить юнита в доме
						animator.Play("Walk");
						if (ownbuilding) CurrentPosition = ownbuilding.ConnectedPoint; // отцепить юнита от построки
						if (CurrentPosition != null) {
							Pos = CurrentPosition.Pos;
						}						
						if (!_resources.SequenceEqual(new int[] {0,0,0,0,0,0})) { // если есть что, разгружаем :)
							// With the workers bonus each nonzero counter gains one, so
							// {3,0,2,0,0,0} becomes {4,0,3,0,0,0}; zero counters stay zero.
							if (BonusController.instance.IsActiveBonus(BonusType.more_from_workers)) {
								 int[] res = _resources;
								 _resources = new int[]{
									 res[0]>0?(++res[0]):res[0],
									 res[1]>0?(++res[1]):res[1],
									 res[2]>0?(++res[2]):res[2],
									 res[3]>0?(++res[3]):res[3],
									 res[4]>0?(++res[4]):res[4],
									 res[5]>0?(++res[5]):res[5]
								 };

								
							}
							bgMusic.inst.play("collectres");
							iUI.instance.AddResources(_resources);
							UIAnim.instance.ResourceFly(_resources, ownbuilding ? ownbuilding : TargetBuilding); // анимация перенесения ресурсов
							// Cleared only after the UI and the fly animation received the array,
							// so the next trip starts from zero.
							_resources = new int[]{0,0,0,0,0,0};
						}
						if (!ownbuilding) {
							UnitsController.instance.DelUnit(this); // его родной дом уже снесли, он помирает
						}

						break;
					case State.Idle:
						animator.Play("Idle");
						break;							
					case State.Talk:
						animator.Play("Idle");
						break; 						
					case State.Heal:
						animator.Play("Idle");
						break; 						
					case State.Happy:
						// Coming from Wait the unit is still inside its building, so it first has
						// to get out; the turn and Happy animation run only after that succeeds,
						// Walk plays meanwhile, and a failure only prints a message.
						if (oldState == State.Wait) {
							StartCoroutine(GetOutOfOwnBuildingAnd(()=>{
								StartCoroutine(Rotate(-1, 180, 5));
								animator.Play("Happy");
							}, () => animator.Play("Walk"), () => print("не смог выйти")));
						}
						else {
							animator.Play("Happy");
							StartCoroutine(Rotate(-1, 180, 5));
						}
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
				
				// Stored after the switch so that oldState above still holds the previous value.
				_currentState = value;
				if (_currentState == State.Idle) { // запускаем на высвобождение рабочего
				    GameController.instance.UpdateGameState(GameState.unitidle, this);
					UnitStack.instance.RunFreeUnitWork();
				}
				else if (_currentState == State.Run) { // запускаем на высвобождение рабочего
					UnitStack.instance.RunFreeUnitWork();
				    GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
				}
				
				// Entering Wait registers the unit with its home if the home still exists and
				// frees it for new jobs; any other state reached from Wait tells the home the unit
				// has left.
				if (_currentState == State.Wait) {
					if (ownbuilding) ownbuilding.UnitIn(this);
				    GameController.instance.UpdateGameState(GameState.unitback, this);
					UnitStack.instance.RunFreeUnitWork();
				}
				else if (oldState == State.Wait) {
					ownbuilding.UnitOut(this); // юнит выбегает из дома
				}
			}
		}

		/// <summary>
		/// Acts only when the base Run accepts the target. A target of the same type as home means
		/// a return trip: work=true still counts as Run, work=false becomes GoBack. The result is
		/// false whichever branch runs.
		/// </summary>
		public override bool Run(BuildingComponent b, bool work) {
			if (base.Run(b, work)) {
			    if (work) VoiceOver(); // голос юнита, только для рабочих
				if (TargetBuilding.GetType() == ownbuilding.GetType())
				{
					if (work)
						CurrentState = State.Run; 
					else
						CurrentState = State.GoBack; 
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
				// A positive level Time means the unit works here. UnitAnim names a State; the
				// loop counts names in declaration order, so "Talk" stops at index 3 and casts to
				// State.Talk, while an unknown name keeps Heal.
				if (b.building.LevelParams[b.Level].Time > 0) { // доктор будет лечить монстра. анимируем это
					var unitAnim = b.building.LevelParams[b.Level].UnitAnim;
					var 	index = 0;
					var state = State.Heal;
					foreach (var name in Enum.GetNames(typeof (State))) {
						if (name == unitAnim)
						{
                            state = (State)index;
							break;
						}
						index++;
					}
					CurrentState = state;
					
					StartCoroutine(AnimFX(b)); // эффекты в момент лечения
				}
				
				base.StartWork(b);
			}
		}
		
		/// <summary>
		/// Waits half a second, then spawns the action effect 15 units above the building, pushes
		/// it to z -9000 and destroys it after 4 seconds.
		/// </summary>
		public virtual IEnumerator AnimFX(BuildingComponent b){// эффекты в момент действия юнита для хила, например, +50 hp
			yield return new WaitForSeconds(0.5f);
			
			var sfx = ((GameObject)Instantiate(Res.instance.SFX_ActionSoldier)).transform;
			sfx.localPosition = b.PosBuilding + new Vector2(0, 15);
			
			int dz = -9000;
			var pos = sfx.localPosition; pos.z = dz;
			sfx.localPosition = pos;
			
			Destroy(sfx.gameObject, 4);
		}
		
		public override void StopWork(BuildingComponent b) {
			base.StopWork(b);
			/* когда здание с демоном достроилось, воркер должен точно по такой же траектории 
			 * вернуться в больницу и перейти в состояние ожидания у ворот больницы
			 */
			// если убрали бандитов, проиграть звук
			string name = b.building.Name.ToLower();
			// The name is compared in lower case, so "Bandit" also plays the sound.
			if (name == "bandit") {
				bgMusic.inst.play("bandit_away");
			}
			
			StartCoroutine(Wait());
		}
		
		/// <summary>
		/// Puts the unit in Idle, waits about one second by adding up frame times, then sends it
		/// home with work=false. If something changed the state meanwhile, for example a new Run,
		/// the trip home is skipped.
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
			// The product is truncated, e.g. a random value of 0.42 gives 3.1, so clip man_voice3
			// plays.
			var ch = (int)(UnityEngine.Random.value*5 + 1);
			
			// голос докторов ============
		    bgMusic.inst.play("man_voice" + ch);
		}
		
		public virtual void unitClick() {
			if (CurrentState == State.Wait) {
			}
		}		
		
		/// <summary>
		/// Created on first access and reused afterwards; it is parented to the unit's parent
		/// rather than the unit, so OnDestroy has to remove it explicitly.
		/// </summary>
		public virtual GameObject Icon {
			get {
				if (!icon) {
					icon = (GameObject)Instantiate(Res.instance.prefabUnitIcon);
					icon.name = "doctor_icon";
					
					var sp = (Sprite)UnityEngine.Resources.Load("Art/GUI/Icons/units/" + icon.name, typeof(Sprite));
					((SpriteRenderer)icon.GetComponent(typeof(SpriteRenderer))).sprite = sp;
					
					icon.transform.SetParent(transform.parent);
					icon.layer = LayerMask.NameToLayer("UI"); // скрытый слой для скрина
				}
				return icon;
			}
		}
		
		public virtual void ShowIcon(bool show) {
			// When shown, the icon sits 26 units below the target building's info point.
			if (show)
				Icon.transform.position = TargetBuilding.InfoPos - (Vector2) new Vector3(0,26);
			
			Icon.SetActive(show);
		}
		
		public override void OnDestroy() {
			base.OnDestroy();
			Destroy(icon);
		}

		[Serializable]
		public enum State {
			Wait = 0,
			Idle = 1,
			Run = 2,
			Talk = 3,
			Heal = 4,
			Happy = 5,
			Inside = 6,
			GoBack = 7
		}
	}
