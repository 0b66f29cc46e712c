/*
 * Drives a resource-gathering unit through its State machine. The CurrentState setter plays the
 * matching Animator clip, shows only the tool that a work state uses, and then reports the change
 * to GameController, UnitStack and UnitsController. Run picks Run or GoBack for a target building.
 * StartWork coordinates partners on shared work points and derives a work state from the level's
 * UnitAnim name. StopWork hands the building's Give array to the worker so it carries it home, and
 * entering Wait there banks that array and clears it. AnimFX keeps a particle effect alive until
 * the state changes, then plays finishing particles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

using Random = UnityEngine.Random;

[Serializable]
public class Worker : Unit {

	/// <summary>
	/// Finishing-particle instance, destroyed one second after playFinishedParticlesAndDie spawns
	/// it.
	/// </summary>
	Transform particlesFinished;

	/// <summary>
	/// Width of the building's "c0" collider, recorded by GetFXFor. Below 150 selects the small
	/// in-progress and finished effects. Until it is set it stays 0, which also means small.
	/// </summary>
	int colliderSizeForParticles;

	/// <summary>
	/// WorkerAnimEvents.WoodSnd reads FXAnim to choose the wood, stone or crystall dig particles.
	/// </summary>
	public enum FXAnims { Wood, Stone, Crystall }
	public FXAnims FXAnim;

    /// <summary>
    /// StartWork turns a UnitAnim name into a State by its position in Enum.GetNames. That position
    /// equals the value only while the members keep their default sequential values.
    /// </summary>
    public enum State
    {
        Wait,
        Idle,
		WaitCompany,
        Happy,
        Run,
        Use,
        WorkHammer,
        WorkShovel,
		WorkWater,
        WorkPick,
        WorkAx,
        Inside,
		Fear,
		GoBack
    }

    State _currentState;
	/// <summary>
	/// Six resource slots carried by the worker. All zeros means an empty bag, tested by
	/// SequenceEqual against new int[6].
	/// </summary>
	int[] _resources = new int[6];
    /// <summary>
    /// Tools are found under the right palm of the rig, and the bag under the upper spine hub. All
    /// are looked up in Init.
    /// </summary>
    Transform _hammer, _showel, _flask, _pick, _ax, _bag;
    Transform sfx;
    GameObject icon;

    /// <summary>
    /// "worker" selects the "man" rig and voice set, and any other value selects "woman".
    /// </summary>
    string _skin = "worker";
    public override void Init()
    {
        base.Init();

        // Wait touches no tool transforms, so it can be set here before they are looked up below.
        CurrentState = State.Wait;

		speed = 250;

			// The rig root comes from Skin, so Skin has to be set before Init runs.
			Transform palm = Model.transform.Find((Skin== "worker" ? "man" :"woman")+"/CATRigHub001/CATRigHub001Bone001/CATRigSpine1/CATRigSpine2/CATRigSpine3/CATRigSpine4/CATRigSpine5/CATRigHub002/CATRigRArmCollarbone/CATRigRArm1/CATRigRArm2/CATRigRArmPalm");
			_hammer = palm.FindChild("hammer");
			_showel = palm.FindChild("Showel");
			_flask = palm.FindChild("bucket");
			_pick = palm.FindChild("pick");
			_ax = palm.FindChild("ax");
			_bag = Model.transform.Find((Skin== "worker" ? "man" :"woman")+"/CATRigHub001/CATRigHub001Bone001/CATRigSpine1/CATRigSpine2/CATRigSpine3/CATRigSpine4/CATRigSpine5/CATRigHub002/bag");
		
    }

    BuildingComponent _workedBuilding;

    /// <summary>
    /// Set when a timed work state starts and cleared in StopWork. WorkerAnimEvents reads it to
    /// choose sounds.
    /// </summary>
    public virtual BuildingComponent workedBuilding
    {
        get
        {
            return _workedBuilding;
        }
        set
        {
            _workedBuilding = value;
        }
    }

	public virtual string Skin { 
		get {
			return _skin;
		} 
		set {
			_skin = value;
		}
	}

	/// <summary>
	/// Returns the worker's own array reference. After StopWork that can be the building's Give
	/// array itself, because it is assigned without copying.
	/// </summary>
	public virtual int[] Resources {
		get {
			return _resources;
		}
	}

    public virtual State CurrentState
    {
        get
        {
            return _currentState;
        }
        set
        {
            // While AnimHappy is on, every assignment is ignored, including Happy.
            if (UnitsController.instance.AnimHappy)
                return;
            // Each change first shows the worker, model and shadow and hides the icon. Wait and
            // Inside then undo parts of this. ShowIcon goes through Icon, so the first change
            // already creates the icon.
            active = true;
            Model.active = true;
            Shadow.active = true;
            ShowIcon(false);
            // The previous state lets Happy know whether the worker is still inside, and lets the
            // code below call UnitOut when leaving Wait.
            var prev = _currentState;
            switch (value)
            {
                case State.Wait: 
				{
					// Wait deactivates the worker and snaps it to its home building's
					// ConnectedPoint.
					active = false;
                    if (ownbuilding) CurrentPosition = ownbuilding.ConnectedPoint;
                    if (CurrentPosition!=null) Pos = CurrentPosition.Pos;
                        // Resources are banked only when at least one slot is non-zero.
                        if (!_resources.SequenceEqual(new int[6]))
                        {
							if (BonusController.instance.IsActiveBonus(BonusType.more_from_workers))
								_resources =  new int[6] {_resources[0] <= 0 ?_resources[0]:_resources[0]+1,_resources[1] <= 0 ?_resources[1]:_resources[1]+1,_resources[2] <= 0 ?_resources[2]:_resources[2]+1,_resources[3] <= 0 ?_resources[3]:_resources[3]+1,_resources[4] <= 0 ?_resources[4]:_resources[4]+1,_resources[5] <= 0 ?_resources[5]:_resources[5]+1};
                            bgMusic.inst.play("collectres");
                            iUI.instance.AddResources(_resources);
                            var main = ownbuilding as Main;
                            // The flying-resource animation starts from the home building, or from
                            // TargetBuilding for a worker without one.
                            UIAnim.instance.ResourceFly(_resources, (ownbuilding?ownbuilding:TargetBuilding));
                            // Clearing happens before the bonus-worker check, so the early return
                            // below does not leave resources in the bag.
                            _resources = new int[6];
                            // A Main's bonus worker is removed after its first delivery unless the
                            // more_workers bonus is active. The return skips storing the state and
                            // all the notifications below.
                            if (main && main.bonusWorker == this && !BonusController.instance.IsActiveBonus(BonusType.more_workers))
                            {
                                main.DelBonusWorker();
                                UnitsController.instance.CalculateWorkers();
                                return;
                            }
                        }
                        // A worker without a home building is removed once it reaches Wait.
                        if (!ownbuilding)
                            UnitsController.instance.DelUnit(this);

				}
                    break;
				case State.Idle: 
				{
                    animator.Play("Idle");
				}
                    break;
				case State.Run: 
				{
                    // The Run state plays the Walk clip and hides every tool and the bag.
                    animator.Play("Walk");
                    _showel.active = false;
                    _hammer.active = false;
                    _flask.active = false;
                    _pick.active = false;
                    _ax.active = false;
                    _bag.active = false;
				}
                    break;
                case State.WaitCompany: 
				{
                    // ожидает подельника
                    animator.Play("Idle");
				}
                    break;
				// Hammer, pick and ax all use the Kick clip. Only the visible tool tells them
				// apart.
				case State.WorkHammer: 
				{
                    animator.Play("Kick");
                    _hammer.active = true;
                    _showel.active = false;
                    _flask.active = false;
                    _pick.active = false;
                    _ax.active = false;
				}
                    break;
				case State.WorkShovel: 
				{
                    animator.Play("Dig");
                    _hammer.active = false;
                    _showel.active = true;
                    _flask.active = false;
                    _pick.active = false;
                    _ax.active = false;
				}
                    break;
                case State.WorkWater:
                    {
                        animator.Play("Stew");
                        _hammer.active = false;
                        _showel.active = false;
                        _flask.active = true;
                        _pick.active = false;
                        _ax.active = false;
                    }
                    break;
                case State.WorkPick:
                    {
                        animator.Play("Kick");
                        _hammer.active = false;
                        _showel.active = false;
                        _flask.active = false;
                        _pick.active = true;
                        _ax.active = false;
                    }
                    break;
                case State.WorkAx:
                    {
                        animator.Play("Kick");
                        _hammer.active = false;
                        _showel.active = false;
                        _flask.active = false;
                        _pick.active = false;
                        _ax.active = true;
                    }
                    break;
				case State.Use: 
				{
                    animator.Play("Using");
				}
                    break;
                case State.Fear:
                    {
                        animator.Play("Fear");
                        // Plays the short fear effect above the head, next to the Fear clip.
                        playFearEffects();
                    }
                    break;
				case State.Happy:
				{
					// Coming from Wait, the worker is still inside its building, so
					// GetOutOfOwnBuildingAnd is started with three callbacks. The first turns the
					// worker and plays Happy, the second plays Walk, and the third only prints a
					// message.
					if (prev == State.Wait) {
						StartCoroutine(GetOutOfOwnBuildingAnd(()=>{
							StartCoroutine(Rotate(-1,180,5f));
		                    animator.Play("Happy");
						},()=>animator.Play("Walk"), ()=> {print("не смог выйти");}));
						
					} else {
						animator.Play("Happy");
						StartCoroutine(Rotate(-1,180,5f));
					}
					
				}
                break;
				case State.Inside: 
				{
					// Inside hides the model and shadow and shows the icon above TargetBuilding
					// instead.
					Model.active = false;
					Shadow.active = false;
					
					ShowIcon(true);
				}
                break;
				case State.GoBack: 
				{
                    // The bag and the Bag clip appear only when something is carried; an empty
                    // worker plays Walk.
                    _bag.active = !_resources.SequenceEqual(new int[6]);
                    animator.Play(_bag.active ? "Bag" : "Walk");
                    _hammer.active = false;
                    _showel.active = false;
                    _flask.active = false;
                    _pick.active = false;
                    _ax.active = false;
				}
                    break;
            }
            // The new state is stored only after the switch, so code inside the switch still sees
            // the old state through CurrentState.
            _currentState = value;
            if (_currentState == State.Idle)
            {
                GameController.instance.UpdateGameState(GameState.unitidle, this);
                UnitStack.instance.RunFreeUnitWork();
            }
            else if (_currentState == State.Run)
            {
                // Only a worker with an empty bag is offered to the free-work queue when it starts
                // running.
                if (_resources.SequenceEqual(new int[6]))
                    UnitStack.instance.RunFreeUnitWork();
                GameController.instance.UpdateGameState(GameState.unitrun, this, TargetBuilding);
            }
            if (_currentState == State.Wait)
            {
                // Entering Wait calls UnitIn, and leaving Wait for any other state calls UnitOut
                // on the same home building.
                if (ownbuilding)
                    ownbuilding.UnitIn(this);
                GameController.instance.UpdateGameState(GameState.unitback, this);
                UnitStack.instance.RunFreeUnitWork();
            }
            else if (prev == State.Wait)
                ownbuilding.UnitOut(this);
            // Workers are recounted after every change that reaches this point.
            UnitsController.instance.CalculateWorkers();
        }
    }

    /// <summary>
    /// When base.Run accepts the target, this sets the new state and plays a voice line for work
    /// runs.
    /// </summary>
    public override bool Run(BuildingComponent b, bool work)
    {
		if ( base.Run(b,work) )  {
			if (work) VoiceOver();
		    // The target counts as home when its type matches the home building type (Main for a
		    // worker without one); without work it returns with the bag (GoBack), and with work it
		    // runs normally.
		    if (TargetBuilding.GetType() == (ownbuilding ? ownbuilding.GetType() : typeof(Main)))
		    // мы вернулись в главный дом и заходим (заходим по чуть-чуть) в него
			{
		        if (work)
		            CurrentState = State.Run;
		        else
		            CurrentState = State.GoBack;
		    }
		    else
				CurrentState = State.Run;
        }
        // Always returns false, even when base.Run accepted the target.
        return false;
    }

    public override void UpdatePosition()
    {
        // The worker moves only while in Run, GoBack or Happy; every other state holds position.
        if (CurrentState != State.Run && CurrentState != State.GoBack && CurrentState != State.Happy)
            return;
        base.UpdatePosition();
    }

    public override void StartWork(BuildingComponent b)
    {

        // A burning building uses the current level's FirePoints instead of its WorkPoints.
        WorkPoint[] points = (!b.Fire ? b.building.LevelParams[b.Level].WorkPoints : b.building.LevelParams[b.Level].FirePoints);
        if (points.Length > 0)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // A non-null WaitingFor marks an occupied point. If a partner holding one is still
                // in Run or Idle, this worker parks in WaitCompany and returns. The partner's own
                // StartWork later restarts it.
                if (points[i].WaitingFor)
                {

                    if (points[i].WaitingFor != this)
                    {
						if ( (points[i].WaitingFor as Worker).CurrentState == State.Run 
                            || (points[i].WaitingFor as Worker).CurrentState == State.Idle)
                        {
                            CurrentState = State.WaitCompany;
                            return;
                        }
                    }
                    else
                    {
                        // On its own point, the worker turns to the point's angle plus 180
                        // degrees.
                        if (CurrentState != State.WaitCompany)
                            StartCoroutine(Rotate(-1, points[i].angle + 180, 5f));
                    }
                }
            }
        }
        else if (TargetBuilding.GetType() == (ownbuilding ? ownbuilding.GetType() : typeof(Main)) && TargetBuilding.WaitingFor != this)
        {
            // With no work points, reaching a home-type building that is not waiting for this
            // worker just means going into Wait.
            CurrentState = State.Wait;
            return;
        }


        if (b.Fire)
        {
            // Firefighting always uses WorkWater, whatever the level's Time is.
            CurrentState = State.WorkWater;
            StartCoroutine(AnimFX(b));
        }
        else
        {
            // With a Time of zero or less, the state is left unchanged and workedBuilding stays
            // unset.
            int time = b.building.LevelParams[b.Level].Time;
            if (time > 0)
            {

                string unitAnim = b.building.LevelParams[b.Level].UnitAnim;
                // Matches UnitAnim by enum name. For example, "WorkShovel" is found at index 7 and
                // becomes State.WorkShovel, while an unknown name keeps WorkHammer.
                var i = 0;
                var state = State.WorkHammer;

                foreach (string stateName in Enum.GetNames(typeof(State)))
                {
					if (stateName == unitAnim)
                    {
                        state = (State)i;
                        break;
                    }

                    i++;
                }
				

				
                CurrentState = state;
                workedBuilding = b;
                StartCoroutine(AnimFX(b));
            }
        }

        // The base work logic runs only after the work state and workedBuilding are set.
        base.StartWork(b);

		// Restarts each partner parked in WaitCompany on these points. Because this worker is no
		// longer in Run or Idle, the partner passes its wait check and starts working.
		if (points.Length > 0) {
			for (int i = 0; i < points.Length; i++) {
				if (points[i].WaitingFor 
				    && points[i].WaitingFor!=this
				    && (points[i].WaitingFor as Worker).CurrentState == State.WaitCompany
				    ) 
						(points[i].WaitingFor as Worker).StartWork(b);
			}
		}

    }

	public virtual IEnumerator AnimFX(BuildingComponent b)
   {
	    // The state captured at start ends the effect as soon as the worker changes state.
	    State fxState = CurrentState;
	    GameObject fx = GetFXFor(b);
	    if (!fx)
	        yield break;
	    // The effect sits at the building position, 10 units lower on z than the building
	    // transform.
	    sfx = ((GameObject)Instantiate(fx)).transform;
	    sfx.position = b.PosBuilding;
	    float z = b.transform.position.z - 10;
	    sfx.position = new Vector3(sfx.position.x, sfx.position.y, z);
	    ((ParticleSystem)sfx.GetComponentInChildren(typeof(ParticleSystem))).Play();
	    // Checks the worker's state once per frame.
	    while (true)
	    {
	        yield return null;

	        if (CurrentState != fxState)
	        {
	            break;
	        }
	    }
	    ((ParticleSystem)sfx.GetComponentInChildren(typeof (ParticleSystem))).Stop();
	    // Stopped particles get two seconds before the object is destroyed.
	    Destroy(sfx.gameObject, 2f);

	    // Finishing particles follow every effect end, including work interrupted by another state
	    // change.
	    StartCoroutine(playFinishedParticlesAndDie(b));
	}

    public override void StopWork(BuildingComponent b)
    {

        // Fire work yields no resources, so the worker goes straight to the idle-then-return
        // routine.
        if (b.Fire)
        {
            base.StopWork(b);
            StartCoroutine(Wait());
            return;
        }
        // b.Fire is false here, so this always picks WorkPoints.
        var points = (!b.Fire ? b.building.LevelParams[b.Level].WorkPoints : b.building.LevelParams[b.Level].FirePoints);
        bool freeput = true;
        if (points.Length > 0)
        {
            int freeP = 0;
            // Releases this worker's point and counts the free ones. freeput stays true only if
            // every point is free afterwards, so with two points and a partner still on one, freeP
            // is 1 and nothing is carried.
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i].WaitingFor == null)
                    freeP++;
                else if (points[i].WaitingFor == this)
                {
                    points[i].WaitingFor = null;
                    freeP++;
                }
            }
            if (freeP < points.Length)
                freeput = false;
        }


		// When Give has six slots and the last one is positive, nothing is assigned to _resources
		// and IncResources is skipped.
		if ( b.Give.Length==6 && b.Give[5]>0 ) {

		} else {

	        if (points.Length > 0)
	        {
	            if (freeput) _resources = b.Give; // Отдаём
	        }
	        else
	            _resources = b.Give; // Отдаём

			// Counts whatever _resources holds, which is still the old, normally empty, array when
			// freeput is false.
			Achievements.instance.IncResources(_resources); 
		}

	    base.StopWork(b);
	    workedBuilding = null;
        // With something to carry, the worker runs to its home building, or to the Main building,
        // with work false, so it arrives in GoBack; otherwise it idles through Wait.
        if (!_resources.SequenceEqual(new int[6]))
            Run(!ownbuilding ? (BuildingsController.instance.GetBuilding(typeof (Main))) : ownbuilding, false);
        else
            StartCoroutine(Wait());

    }

	public virtual void _Wait()
	{
		// Starts the Wait coroutine on this worker.
		StartCoroutine(Wait());
	}

    /// <summary>
    /// Idles for about one second, then heads home if still Idle. Setting Idle calls
    /// RunFreeUnitWork, and work assigned in that second moves the worker out of Idle, which
    /// cancels the return.
    /// </summary>
    public virtual IEnumerator Wait()
    {

        if (UnitsController.instance.AnimHappy)
            yield break;

        CurrentState = State.Idle;

        
        float tmr = 0f;
        while (tmr < 1f)
        {
            tmr += Time.deltaTime;
            yield return null;
        }

        if (CurrentState == State.Idle)
            Run(!ownbuilding ? (BuildingsController.instance.GetBuilding(typeof(Main))) : ownbuilding, false);
    }

    public virtual GameObject GetFXFor(BuildingComponent b)
    {
        GameObject effect = null;
        // Names are lowercased before matching. Listed names get no effect and leave FXAnim
        // unchanged.
        switch (b.building.Name.ToLower())
        {
         
            case "tree":
            case "woodblock":
            case "berrybush":
            case "field":
            case "rock":
            case "rockmountain":
                {
                }
                break;
            default:
                {

                    // Hammer or ax work picks the small or big effect by the "c0" collider width;
                    // for example, 120 selects small and 200 selects big. The repair sound plays
                    // even without a "c0" collider.
                    if (CurrentState == State.WorkHammer || CurrentState == State.WorkAx)
                    {
                        foreach (BoxCollider collider in b.Colliders)
                        {
                            if (collider.name == "c0")
                            {
                                colliderSizeForParticles = (int)collider.size.x;
                                if (colliderSizeForParticles < 150)
                                    effect = Res.instance.SFX_BuildInProgressSmall;
                                else
                                    effect = Res.instance.SFX_BuildInProgressBig;

                            }
                        }
                        bgMusic.inst.play("repair");
                    }
                    else if (CurrentState == State.WorkWater)
                    {
                    }

                    FXAnim = FXAnims.Wood;
                }
                break;
        }
        return effect;
    }

	public virtual void VoiceOver() {
		// Random.value times 5 plus 1, truncated, gives 1 to 5 (0.43 gives 3), or 6 only when the
		// value is exactly 1.
		var r = (int)(Random.value * 5 + 1);
		bgMusic.inst.play((Skin=="worker" ? "man" : "woman")+"_voice"+r.ToString());
	}

    public virtual GameObject Icon
    {
        get
        {
            // The icon is created once, named worker_icon, given the sprite of that name from
            // Resources, parented to the worker's parent and put on the UI layer.
            if (!icon)
            {
                icon = (GameObject)Instantiate(Res.instance.prefabUnitIcon);
                icon.name = "worker_icon";
                Sprite sprite = (Sprite)UnityEngine.Resources.Load("Art/GUI/Icons/units/" + icon.name, typeof(Sprite));
                (icon.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = sprite;
                icon.transform.SetParent(transform.parent);
                icon.layer = LayerMask.NameToLayer("UI");
            }

            return icon;
        }
    }

    public virtual void ShowIcon(bool show)
    {
        if (show)
            Icon.transform.position = TargetBuilding.InfoPos - new Vector2(0, 26);
        Icon.SetActive(show);
    }



    public override void OnDestroy()
    {
        base.OnDestroy();

        // The effect and the icon are not children of the worker, so they are destroyed
        // explicitly.
        if (sfx)
            Destroy(sfx.gameObject);
        Destroy(icon);

    }
    public virtual void playFearEffects()
    {
        var trf = ((GameObject)Instantiate(Res.instance.SFX_Fear) ).transform;
        trf.SetParent(transform);
        // Fear particles sit 68 units above the worker and last half a second.
        trf.localPosition = new Vector2(0.0f, 68.0f);
        Destroy(trf.gameObject, 0.5f);

    }

	public virtual IEnumerator playFinishedParticlesAndDie(BuildingComponent b) {
		// Size follows the collider width recorded by the last GetFXFor.
		if (colliderSizeForParticles < 150)
			particlesFinished = (Instantiate(Res.instance.SFX_BuildFinishedSmall) as GameObject).transform;
		else
			particlesFinished = (Instantiate(Res.instance.SFX_BuildFinishedBig) as GameObject).transform;
		particlesFinished.SetParent(b.transform);
		particlesFinished.localPosition = Vector3.zero;
		
		yield return new WaitForSeconds (1f);
		// Skips Destroy when the instance is already gone, for example together with its building.
		if (particlesFinished != null && particlesFinished.gameObject) Destroy(particlesFinished.gameObject);

}
    public virtual void playTalkEffect()
    {
        var trf = ((GameObject)Instantiate(Res.instance.SFX_Talk) ).transform;
        trf.SetParent(transform);
        // The name lets stopTalkEffect find it. The effect has no timer and stays until removed.
        trf.name = "talkAnim";
        trf.localPosition = new Vector2(0.0f, 68.0f);

    }
    public virtual void stopTalkEffect()
    {
        // FindChild returns one match, so each call removes at most one talk effect.
        var trf = transform.FindChild("talkAnim");
        if (trf)
            Destroy(trf.gameObject);
    }
}
