/*
 * Runs one level of a Unity building-and-units game as a scene-wide singleton. Awake registers the
 * instance and Start calls Reset, which clears every other controller and the loaded scene
 * objects; ReadyToStartGame waits for the start cinematic, StartGame enters readytostart, and the
 * first Click moves the state to start. Each frame, Update handles cheat and editor keys and,
 * unless gamePaused finds a reason to stop, ticks buildings, units, timer, bonuses and fire.
 * BuildingIn and BuildingClick both call TryReach, which classifies whether a building can be
 * worked and fills the workUnits, workUnitsDist and workUnitsFear arrays that BuildingClick and
 * workUnitsSort then read, so TryReach must run for the same building first. UpdateGameState is
 * the central event sink that drives scripted level reactions, task, tutorial and ActionTrigger
 * checks, and forwards the state to gameManager.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the last GameController to wake is the one every caller reaches,
	/// including this class's own ExportBackgroundsWithPath and SaveTexturePath.
	/// </summary>
	[NonSerialized]
	public static GameController instance;
	/// <summary>
	/// Optional; UpdateGameState forwards each state to it only when it is assigned.
	/// </summary>
	public GameManager gameManager;
	/// <summary>
	/// The building the pointer left most recently. BuildingOut copies activeBuilding here and
	/// LateNull clears it one frame later, so BuildingIn can recognise a quick re-entry into the
	/// same building and skip its refresh.
	/// </summary>
	private BuildingComponent _activeBuilding;
	/// <summary>
	/// True after Reset and TimeLimit and false after StartGame. While true, gamePaused reports a
	/// pause, so the Update loop stops ticking the simulation.
	/// </summary>
	private bool _gameEnd;
	/// <summary>
	/// Units that TryReach found able to reach the clicked building. It is parallel to
	/// workUnitsDist and workUnitsFear: the same index refers to the same unit in all three, and
	/// workUnitsSort swaps and trims them together to keep that alignment.
	/// </summary>
	private Unit[] workUnits;
	/// <summary>
	/// Distance returned by UnitsController.CanRun(building, unit) for each entry of workUnits;
	/// workUnitsSort orders by it.
	/// </summary>
	private int[] workUnitsDist;
	/// <summary>
	/// For each entry of workUnits, the building that unit fears, or null when it fears nothing. A
	/// non-null entry both counts against the units needed in TryReach and excludes the unit when
	/// workUnitsSort trims.
	/// </summary>
	private BuildingComponent[] workUnitsFear;
	/// <summary>
	/// Written only when TryReach returns notenoughunits. It holds the candidate units, or a
	/// one-element array with the first unit of the building's own type. BuildingClick reads the
	/// home building of its first element to pick buildings to highlight.
	/// </summary>
	private Unit[] workUnits2;
	private bool _FastGameplay;
	private int _firstClick;
	/// <summary>
	/// The ClickToStart child of ui_helper. While it is active, gamePaused is true; readytostart
	/// shows it and the first Click hides it.
	/// </summary>
	private Transform _firstClickMenu;
	/// <summary>
	/// The value gamePaused computed last; the globalPause setter compares against it to detect
	/// changes.
	/// </summary>
	private bool _globalPause;
	/// <summary>
	/// The building under the pointer now. BuildingIn sets it and BuildingOut clears it;
	/// UpdateGameState re-runs TryReach for it after every event so its info stays current.
	/// </summary>
	public BuildingComponent activeBuilding;
	public WayPoint WayOut;
	public string LevelName;
	private Sprite BackgroundImageSprite;
	/// <summary>
	/// Created by SetBackground as the base background sprite; Reset and SetBackground destroy it
	/// together with its main texture.
	/// </summary>
	public GameObject BackgroundImage;
	/// <summary>
	/// The last TryReach result, for the building last clicked, hovered or refreshed in
	/// UpdateGameState. BuildingIn uses it to decide on the block icon.
	/// </summary>
	public ReachableType reachableType = ReachableType.undefined;
	public bool levelLoaded;
	/// <summary>
	/// Set by LoadBackGroundTexture when the base image came from the Backgrounds/bg folder. Each
	/// load resets it, so SetBackground reads it right after the first load, before the _water and
	/// _sky loads overwrite it.
	/// </summary>
	public bool backgroundpath;
	public string[] noitems = new string[0];
	private MaterialPropertyBlock propBlock;
	/// <summary>
	/// Set at the top of UpdateGameState; Click compares it with readytostart.
	/// </summary>
	public GameState currentGameState;
	/// <summary>
	/// Triggers that CheckActionEvent scans on building events; Reset replaces them with an empty
	/// array.
	/// </summary>
	private ActionTrigger[] _actions;

	public virtual bool FastGameplay
	{
		get
		{
			return _FastGameplay;
		}
		set
		{
			// The setter pushes TimeScale into Time.timeScale at once, so everything driven by
			// Time.deltaTime speeds up or slows down as soon as the flag flips.
			_FastGameplay = value;
			Time.timeScale = this.TimeScale;

		}
	}

	public virtual float TimeScale
	{
		get
		{
			// Fast mode triples game time: one real second advances three seconds of
			// Time.deltaTime.
			return !FastGameplay ? 1f : 3f;
		}
	}

	public virtual void Awake()
	{
		instance = this;
		propBlock = new MaterialPropertyBlock();
		// Looked up once here and read on every gamePaused call, so ui_helper.instance must
		// already be set when this Awake runs.
		_firstClickMenu = ui_helper.instance.transform.FindChild("ClickToStart");

	}

	public virtual void Start()
	{
		// Every level begins from the cleared, ended state that Reset leaves.
		Reset();
	}

	/// <summary>
	/// Tears the level down: marks the game ended, resets or clears each singleton controller,
	/// removes multi items and dropped resources and items, hides the water and every map child,
	/// destroys the background, then unloads unused assets and forces a garbage collection.
	/// </summary>
	public virtual void Reset()
	{

		EditorController.instance.Reset();
		// Leaving the game ended keeps gamePaused true until StartGame clears it.
		_gameEnd = true;
		levelLoaded = false;

		iUI.instance.Reset();
		Inventory.instance.Reset();
		TimerController.instance.Reset();
		TasksController.instance.Reset();
		BonusController.instance.Reset();
		WayPointsController.instance.Clear();
		BuildingsController.instance.Clear();
		EnvController.instance.Clear();
		UnitsController.instance.Clear();
		UnitStack.instance.Reset();
		Tutorial.instance.Reset();
		ScoreController.instance.Reset();
		CraftingPanel.instance.Reset();
		FireController.instance.Reset();
		Actions = new ActionTrigger[0];
		// Each item's GameObject is destroyed before the array is replaced, so no panel entries
		// are left in the scene without a reference.
		foreach (MultyItem m in MultyItemPanel.instance.MultyItems) Destroy(m.T.gameObject);
		MultyItemPanel.instance.MultyItems = new MultyItem[0];
		// FindObjectsOfType scans the whole scene. Dropped resources are removed through their own
		// Destroy method, while dropped items have their GameObject destroyed directly.
		ResDropped[] droppedResources = (ResDropped[])FindObjectsOfType(typeof(ResDropped));
		var resourceIndex = 0;
		while (resourceIndex < droppedResources.Length)
		{
			ResDropped droppedResource = droppedResources[resourceIndex];
			droppedResource.Destroy();
			resourceIndex++;
		}

		ItemDropped[] droppedItems = (ItemDropped[])FindObjectsOfType(typeof(ItemDropped));
		var itemIndex = 0;
		while (itemIndex < droppedItems.Length)
		{
			ItemDropped droppedItem = droppedItems[itemIndex];
			Destroy(droppedItem.gameObject);
			itemIndex++;
		}

		// Requires /Level/Background to exist with a water child. Water starts hidden here, and
		// SetBackground shows it again only when a _water image exists.
		Transform Background = GameObject.Find("/Level/Background").transform;
		Transform water = Background.FindChild("water");
		water.active = false;
		if (BackgroundImage)
		{
			// A texture created at runtime is an asset that outlives its GameObject, so the main
			// texture is destroyed explicitly before the object.
			Destroy(BackgroundImage.renderer.material.mainTexture);
			Destroy(BackgroundImage);

		}

		// Every child under /Level/Map is deactivated; SetBackground later reactivates only the
		// child named after the loaded file.
		IEnumerator mapenumerator = UnityRuntimeServices.GetEnumerator(GameObject.Find("/Level/Map").transform);
		while (mapenumerator.MoveNext())
		{
			Transform child = (Transform)mapenumerator.Current;
			child.gameObject.SetActive(false);
			UnityRuntimeServices.Update(mapenumerator, child);
		}

		// Runs last, so that the textures and objects released above can actually be freed.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}


	/// <summary>
	/// Checks the reasons to pause in a fixed order and stops at the first true one: game ended,
	/// any window on the ui_helper stack, the units' happy animation, a playing cinematic,
	/// CEController open, or the click-to-start menu visible. Every read also pushes the result
	/// into BonusController and globalPause, so the per-frame read in Update keeps both in sync.
	/// </summary>
	public virtual bool gamePaused
	{
		get
		{
			bool paused = false;
			if (gameEnd)
			{
				paused = gameEnd;
			}

			if (!paused)
			{
				paused = ui_helper.instance.windowStack > 0;
			}

			if (!paused)
			{
				paused = UnitsController.instance.AnimHappy;
			}

			if (!paused)
			{
				paused = CinemaController.instance.IsPlaying;
			}

			if (!paused)
			{
				paused = CEController.instance.IsOpened;
			}

			if (!paused)
			{
				paused = _firstClickMenu.active;
			}

			BonusController.instance.gamePaused = paused;
			globalPause = paused;
			return paused;
		}
	}


	/// <summary>
	/// Runs the same checks with the same side effects as gamePaused.
	/// </summary>
	public virtual bool gamePaused2
	{
		get
		{
			bool paused = false;
			if (gameEnd)
			{
				paused = gameEnd;
			}

			if (!paused)
			{
				paused = ui_helper.instance.windowStack > 0;
			}

			if (!paused)
			{
				paused = UnitsController.instance.AnimHappy;
			}

			if (!paused)
			{
				paused = CinemaController.instance.IsPlaying;
			}

			if (!paused)
			{
				paused = CEController.instance.IsOpened;
			}

			if (!paused)
			{
				paused = _firstClickMenu.active;
			}

			BonusController.instance.gamePaused = paused;
			globalPause = paused;
			return paused;
		}
	}

	public virtual bool globalPause
	{
		get
		{
			return _globalPause;
		}
		set
		{
			// Compares with the stored value before overwriting it, so
			// BuildingsController.onPauseChange fires once per transition, although gamePaused
			// assigns this on every read.
			if (globalPause != value) BuildingsController.instance.onPauseChange(value);
			_globalPause = value;
		}
	}


	public virtual bool gameEnd
	{
		get
		{
			return _gameEnd;
		}
	}


	/// <summary>
	/// Marks the level loaded, sorts hidden tasks and creates building status icons; Reset undoes
	/// levelLoaded.
	/// </summary>
	public virtual void SetupGame()
	{

		levelLoaded = true;
		TasksController.instance.SortHiddenTasks();
		BuildingsController.instance.CreateStatusIcons();
	}


	/// <summary>
	/// Coroutine: plays the start cinematic, polls once per frame until it stops, then calls
	/// StartGame.
	/// </summary>
	public virtual IEnumerator ReadyToStartGame()
	{
		CinemaController.instance.Show("start");

		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}

		StartGame();
	}

	public virtual void StartGame()
	{
		// Clearing the end flag stops gamePaused from reporting an ended game, but the
		// click-to-start menu that readytostart shows still holds the pause until the first Click.
		_gameEnd = false;
		UpdateGameState(GameState.readytostart);
	}

	public virtual void Click(GameObject ob)
	{
		if (!(gamePaused))
		{
		}

		// Acts only while the game is running and waiting in readytostart: the state moves to
		// start and the menu hides, which removes the last pause reason.
		if (!_gameEnd)
		{
			if (currentGameState == GameState.readytostart)
			{
				UpdateGameState(GameState.start);
				_firstClickMenu.active = false;
			}
		}
	}

	public virtual void Update()
	{
		// Cheat keys work only when GameModes allows cheating, and the F11 toggle must be on
		// before any other cheat key responds.
		if (GameModes.instance.Cheater)
		{
			if (Input.GetKeyDown(KeyCode.F11))
			{
				GameModes.instance.CheaterOn = !(GameModes.instance.CheaterOn);
				// The cheater marker under the iUI root is shown exactly while cheat mode is on.
				iUI.instance.transform.FindChild("root/cheater").active = GameModes.instance.CheaterOn;
			}

			if (GameModes.instance.CheaterOn)
			{
				// Priority order: keypad plus toggles fast mode; Ctrl+F1, F2 or F3 set the timer
				// and run Win; without Shift, F1 to F6 add 100 of resource slot 0 to 5 and F7 adds
				// 10 money; with Shift, F1 to F6 remove 1 from that slot and F7 removes 10 money.
				// The Ctrl branches come first, so Ctrl+F1 never adds resources.
				if (Input.GetKeyDown(KeyCode.KeypadPlus))
				{
					FastGameplay = !(FastGameplay);
				}
				else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F1))
				{
					// Puts the timer 5 seconds before the limit; with a limit of 600 it becomes
					// 595.
					TimerController.instance.TimeCurrent = (float)(TimerController.instance.TimeLimit - 5);
					TimerController.instance.UpdateTimer();
					StartCoroutine_Auto(Win());

				}
				else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F2))
				{
					// Star2 is taken as a percentage of TimeLimit: a limit of 600 with Star2 of 50
					// gives 300, and this sets 305, five seconds past that mark. Ctrl+F3 below
					// sets 295 instead.
					TimerController.instance.TimeCurrent = TimerController.instance.TimeLimit / 100f * TimerController.instance.Star2 + 5;
					TimerController.instance.UpdateTimer();
					StartCoroutine_Auto(Win());
				}
				else if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F3))
				{
					TimerController.instance.TimeCurrent = TimerController.instance.TimeLimit / 100f * TimerController.instance.Star2 - 5;
					TimerController.instance.UpdateTimer();
					StartCoroutine_Auto(Win());
				}
				else if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
				{
					if (Input.GetKeyDown(KeyCode.F1))
					{
						// Resources are a six-slot vector, and the position of the 100 selects the
						// slot.
						var re = new int[] { 100, 0, 0, 0, 0, 0 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F2))
					{
						var re = new int[] { 0, 100, 0, 0, 0, 0 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F3))
					{
						var re = new int[] { 0, 0, 100, 0, 0, 0 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F4))
					{
						var re = new int[] { 0, 0, 0, 100, 0, 0 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F5))
					{
						var re = new int[] { 0, 0, 0, 0, 100, 0 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F6))
					{
						var re = new int[] { 0, 0, 0, 0, 0, 100 };
						iUI.instance.AddResources(re);
					}
					else if (Input.GetKeyDown(KeyCode.F7))
					{
						ShopController.instance.AddMoney(10);
						ShopController.instance.SetMoney();
					}
				}
				else if (Input.GetKeyDown(KeyCode.F1))
				{
					// The guard keeps a slot from dropping below zero when one unit is removed.
					if (iUI.instance.Resources[0] > 0)
					{
						var re = new int[] { 1, 0, 0, 0, 0, 0 };
						iUI.instance.DelResources(re);
					}

				}
				else if (Input.GetKeyDown(KeyCode.F2))
				{
					if (iUI.instance.Resources[1] > 0)
					{
						var re = new int[] { 0, 1, 0, 0, 0, 0 };
						iUI.instance.DelResources(re);
					}
				}
				else if (Input.GetKeyDown(KeyCode.F3))
				{
					if (iUI.instance.Resources[2] > 0)
					{
						var re = new int[] { 0, 0, 1, 0, 0, 0 };
						iUI.instance.DelResources(re);
					}
				}
				else if (Input.GetKeyDown(KeyCode.F4))
				{
					if (iUI.instance.Resources[3] > 0)
					{
						var re = new int[] { 0, 0, 0, 1, 0, 0 };
						iUI.instance.DelResources(re);
					}
				}
				else if (Input.GetKeyDown(KeyCode.F5))
				{
					if (iUI.instance.Resources[4] > 0)
					{
						var re = new int[] { 0, 0, 0, 0, 1, 0 };
						iUI.instance.DelResources(re);
					}
				}
				else if (Input.GetKeyDown(KeyCode.F6))
				{
					if (iUI.instance.Resources[5] > 0)
					{
						var re = new int[] { 0, 0, 0, 0, 0, 1 };
						iUI.instance.DelResources(re);
					}
				}
				else if (Input.GetKeyDown(KeyCode.F7))
				{
					ShopController.instance.AddMoney(-10);
					ShopController.instance.SetMoney();

				}
			}
		}

		// F12 toggles the level editor unless GameModes disables it.
		if (!GameModes.instance.EditorDisabled)
		{
			if (Input.GetKeyDown(KeyCode.F12))
			{
				EditorController.instance.Active = !(EditorController.instance.Active);
			}

			// While the editor is active the frame ends here: the simulation does not tick, and
			// gamePaused is not read, so BonusController and globalPause keep their previous
			// values. A playing cinematic still updates its unit buildings.
			if (EditorController.instance && EditorController.instance.Active)
			{
				if (CinemaController.instance.IsPlaying)
				{
					CinemaController.instance.UpdateUnitBuildings();
				}

				return;
			}
		}


		// This read of gamePaused is what refreshes the pause state each frame. While paused, only
		// a playing cinematic keeps its unit buildings moving.
		if (gamePaused)
		{
			if (CinemaController.instance.IsPlaying)
			{
				CinemaController.instance.UpdateUnitBuildings();
			}
		}
		else
		{
			// Ticks in a fixed order: buildings, units, the level timer, the achievements timer,
			// bonuses, and fire only when iUI has fires enabled.
			BuildingsController.instance.UpdateBuildings();
			UnitsController.instance.UpdateUnits();
			TimerController.instance.UpdateTimer();
			Achievements.instance.UpdateTimer();
			BonusController.instance.UpdateBonnus();
			if (iUI.instance.Fires)
			{
				FireController.instance.UpdateFire();
			}
		}
	}

	/// <summary>
	/// Returns the first matching reason, checked in this order: forced value, no path unless
	/// burning, waiting, resources without reachable units, no free units, no resources, missing
	/// cost item, missing required items, then unit counts for work points or per-type unit
	/// availability; otherwise the building's own GetReachable. It also rebuilds the workUnits
	/// arrays as a side effect.
	/// </summary>
	public virtual ReachableType TryReach(BuildingComponent building)
	{
		// A queued building has already been paid for, since BuildingClick takes its cost before
		// adding it to UnitStack, so the resource and item checks below skip queued buildings.
		bool inStack = UnitStack.instance.InStack(building);
		ReachableType forceReachable = building.GetForceReachable();
		// A forced value overrides every other check.
		if (forceReachable != ReachableType.undefined)
		{
			return forceReachable;
		}

		// An inaccessible building still counts as reachable while it is on fire.
		if (!building.isAccessible && !building.Fire)
		{
			return ReachableType.nopath;
		}

		if (building.WaitingFor)
		{
			return ReachableType.working;
		}

		// With resources available and CanRun false, the result is notenoughaccessableunits; every
		// other case with CanRun false, including a queued building, falls through to
		// notenoughfreeunits below.
		if (!inStack && iUI.instance.IsEnaughResources(building.Cost) && !UnitsController.instance.CanRun(building))
		{
			return ReachableType.notenoughaccessableunits;
		}

		if (!UnitsController.instance.CanRun(building))
		{
			return ReachableType.notenoughfreeunits;
		}

		if (!inStack && !iUI.instance.IsEnaughResources(building.Cost))
		{
			return ReachableType.noresouces;
		}

		// For a selected item whose CostType is 1, only the presence of CostItem in the inventory
		// is checked here, not its count.
		if (!inStack && building.selectedItem != null && building.selectedItem.CostType == 1 && Inventory.instance.Get(building.selectedItem.CostItem) == null)
		{
			return ReachableType.noitem;
		}

		// ItemNeed is split on semicolons, and empty pieces such as the one after a trailing
		// semicolon are skipped. Each remaining piece is parsed by ItemParam into an id and a
		// count, and the inventory must hold at least that count of every id.
		if (building.building.LevelParams[building.Level].ItemNeed != string.Empty)
		{
			string[] itemNeeds = building.building.LevelParams[building.Level].ItemNeed.Split(new char[1] { ';' });
			bool hasItems = true;
			var index = 0;
			while (index < itemNeeds.Length)
			{
				string itemSpec = itemNeeds[index];
				if (itemSpec == string.Empty)
				{
					index++;
					continue;
				}

				ItemParam itemParam = new ItemParam(itemSpec);
				Item item = Inventory.instance.Get(itemParam.id);
				// A missing item or a short count clears hasItems; the loop keeps going, but one
				// failure is enough for noitem.
				if (item == null || item != null && item.count < itemParam.count)
				{
					hasItems = false;
				}
				index++;
			}

			if (!hasItems)
			{
				return ReachableType.noitem;
			}
		}

		ReachableType reachable = building.GetReachable();
		// A burning building is served at its FirePoints instead of its WorkPoints. The point
		// count is the number of units required at once.
		WorkPoint[] points = (!building.Fire) ? building.building.LevelParams[building.Level].WorkPoints : building.building.LevelParams[building.Level].FirePoints;
		// Cleared on every call that reaches this point; calls that return above leave the arrays
		// as the previous call set them.
		workUnits = new Unit[0];
		workUnitsDist = new int[0];
		workUnitsFear = new BuildingComponent[0];
		if (points.Length > 0)
		{
			Unit[] allUnits = UnitsController.instance.GetAllUnits(building.Unit);
			int fearCount = 0;
			Unit unit = null;
			var index = 0;
			while (index < allUnits.Length)
			{
				Unit candidate = allUnits[index];
				// Records the first candidate of the building's own unit type, whether it can
				// reach or not, as the fallback stored in workUnits2.
				if (!unit && building.Unit == candidate.unitType)
				{
					unit = candidate;
				}

				// CanRun returns -1 when this unit cannot reach the building; any other value is
				// its distance, later used for sorting.
				int distance = UnitsController.instance.CanRun(building, candidate);
				if (distance != -1)
				{
					// AddArrays returns a new array with the element appended, so each append
					// copies the arrays.
					workUnits = (Unit[])RuntimeServices.AddArrays(typeof(Unit), workUnits, new Unit[1] { candidate });
					workUnitsDist = (int[])RuntimeServices.AddArrays(typeof(int), workUnitsDist, new int[1] { distance });
					// Non-soldier units get the building stored in enemyCross.enemy as their fear
					// entry, if one is set. Soldiers never get one. fearCount counts the units that have
					// a fear entry.
					BuildingComponent fear = (!(candidate as Soldier)) ? ((!(WayPointsController.instance.enemyCross == null)) ? WayPointsController.instance.enemyCross.enemy : null) : null;
					fearCount += ((!fear) ? 0 : 1);
					workUnitsFear = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), workUnitsFear, new BuildingComponent[1] { fear });

				}
				index++;
			}

			// Fewer reachable units than points fails outright: with 3 points and 2 reachable
			// units the result is notenoughunits. The candidates are saved in workUnits2 for
			// highlighting, and the three arrays are emptied.
			if (workUnits.Length < points.Length)
			{
				workUnits2 = ((workUnits.Length <= 0) ? new Unit[1] { unit } : workUnits);
				workUnits = new Unit[0];
				workUnitsDist = new int[0];
				workUnitsFear = new BuildingComponent[0];
				return ReachableType.notenoughunits;
			}

			// Afraid units don't count: with 3 points, 4 reachable units and 2 of them afraid, 4 -
			// 2 = 2 < 3 gives notenoughunitsfear. The arrays are kept here, because BuildingClick
			// reads their fear entries to highlight buildings.
			if (workUnits.Length - fearCount < points.Length)
			{
				return ReachableType.notenoughunitsfear;
			}
		}
		else if (reachable == ReachableType.reachable)
		{
			UnitType unitType = building.Unit;
			if (unitType == UnitType.worker)
			{
				Worker worker = UnitsController.instance.CanRunUnit as Worker;
				if (!worker)
				{
					return ReachableType.noworkers;
				}
			}
			else if (unitType == UnitType.taxman)
			{
				// A taxman order also requires a Main building to exist.
				BuildingComponent main = BuildingsController.instance.GetBuilding(typeof(Main));
				if (!main)
				{
					return ReachableType.notaxman;
				}

				Taxman taxman = UnitsController.instance.CanRunUnit as Taxman;
				if (!taxman)
				{
					return ReachableType.notaxman;
				}
			}
			else if (unitType == UnitType.counselor)
			{
				Counselor counselor = UnitsController.instance.CanRunUnit as Counselor;
				if (!counselor)
				{
					return ReachableType.nocounselor;
				}
			}
			else if (unitType == UnitType.soldier)
			{
				BuildingComponent barrack = BuildingsController.instance.GetBuilding(typeof(Barrack));
				// A barrack at level 0 means soldiers are not ready; with no barrack at all, the
				// check falls through to the soldier availability test. The hospital and griffin
				// place checks below follow the same rule.
				if (barrack && barrack.Level == 0)
				{
					return ReachableType.noplacereadysoldier;
				}

				Soldier soldier = UnitsController.instance.CanRunUnit as Soldier;
				if (!soldier)
				{
					return ReachableType.nosoldier;
				}
			}
			else if (unitType == UnitType.doctor)
			{
				BuildingComponent hospital = BuildingsController.instance.GetBuilding(typeof(Hospital));
				if (hospital && hospital.Level == 0)
				{
					return ReachableType.noplacereadydoctor;
				}

				Doctor doctor = UnitsController.instance.CanRunUnit as Doctor;
				if (!doctor)
				{
					return ReachableType.nodoctor;
				}
			}
			else if (unitType == UnitType.aerin)
			{
				Aerin aerin = UnitsController.instance.CanRunUnit as Aerin;
				if (!aerin)
				{
					return ReachableType.noaerin;
				}
			}
			else if (unitType == UnitType.griffin)
			{
				BuildingComponent griffinPlace = BuildingsController.instance.GetBuilding(typeof(GriffinPlace));
				if (griffinPlace && griffinPlace.Level == 0)
				{
					return ReachableType.noplacereadygriffin;
				}

				Griffin griffin = UnitsController.instance.CanRunUnit as Griffin;
				if (!griffin)
				{
					return ReachableType.nogriffin;
				}
			}
			else if (unitType == UnitType.tillian)
			{
				BuildingComponent tillianBuilding = BuildingsController.instance.GetBuilding(typeof(TillianHouse));
				BuildingComponent mainBuilding = BuildingsController.instance.GetBuilding(typeof(Main));
				// A tillian order needs a TillianHouse or a Main, and some tillian-capable unit,
				// free or busy; both failures give noplacereadytillian. A unit that exists but is
				// only busy gives notillian.
				Unit availableUnit = ((!UnitsController.instance.CanRunUnit) ? UnitsController.instance.BusyUnit : UnitsController.instance.CanRunUnit);
				if (!tillianBuilding && !mainBuilding)
				{
					return ReachableType.noplacereadytillian;
				}

				if (!availableUnit)
				{
					return ReachableType.noplacereadytillian;
				}

				if (!UnitsController.instance.CanRunUnit)
				{
					return ReachableType.notillian;
				}
			}
		}

		return reachable;
	}

	/// <summary>
	/// Handles a click on a building and returns true only when an order was placed, meaning a unit
	/// was sent or the building was queued. Pending choices open their panels first; otherwise the
	/// TryReach result selects either an order or feedback, such as highlights and messages. The
	/// iUI panel is hidden at the end unless the no-resources feedback needs it.
	/// </summary>
	public virtual bool BuildingClick(BuildingComponent building)
	{
		bool ordered;
		if (gamePaused)
		{
			return false;
		}

		if (Tutorial.instance.Blocked(building))
		{
			print(":(");
			return false;
		}

		// An open speech cloud absorbs the click and advances to its next part.
		if (iUI.instance.ActiveCloud)
		{
			iUI.instance.ShowCloudNext();
			return false;
		}

		// Level-1 buildings whose name contains BRIDGE, in any letter case, ignore clicks.
		if (building.Level == 1 && building.building.Name.ToUpper().IndexOf("BRIDGE") != -1)
		{
			return false;
		}

		building.EventAutoAnim(AutoAnimEventType.buildingClick);
		ordered = false;
		// Refreshes reachableType and the workUnits arrays that the branches below read.
		reachableType = TryReach(building);
		bool inStack = UnitStack.instance.InStack(building);
		CallSound.buildingClick(building);
		// A null GiveItems list means nothing more can be given, and the click stops there; an
		// empty list falls through.
		if (building.building.LevelParams[building.Level].GiveItems == null)
		{
			iUI.instance.ShowNoMoreItems(building);
			return false;
		}

		// Both branches open the same items panel. Whenever an item, exchange or building choice
		// is still open, the method returns false without ordering.
		if (building.building.LevelParams[building.Level].GiveItems.Length > 0 && building.selectedItem == null && !inStack)
		{
			if (!building.buildingPlace)
			{
				UIPanel_items.instance.ShowUI(building);
			}
			else
			{
				UIPanel_items.instance.ShowUI(building);
			}

			return ordered;
		}

		// A choice of exchanges opens the exchange panel; its click comes back here with the choice.
		if (building.building.LevelParams[building.Level].ExchangeResources.Length > 1 && building.selectedResource == null && !inStack)
		{
			UIPanel_exchange.instance.ShowUI(building);
			return ordered;
		}

		// A BuildingPlace with no chosen building opens the build panel, unless no path leads to
		// it.
		if ((building as BuildingPlace) && !building.selectedBuilding && !inStack && reachableType != ReachableType.nopath)
		{
			UIPanel_buildingPlace.instance.ShowUI(building);
			return ordered;
		}

		// A building attached to a place opens that place's panel, but not while the pointer is on
		// a UI panel button, and not while the building is waiting.
		if (building.buildingPlace && !iUI.instance.MouseAtUIPanelButton && !inStack)
		{
			if (!building.WaitingFor)
			{
				UIPanel_buildingPlace.instance.ShowUI(building);
			}
			else
			{
				print("!22");
			}

			return ordered;
		}

		// Collects the distinct home buildings of the afraid units and the distinct buildings they
		// fear, then animates each one. A non-null fear entry marks a unit as afraid.
		if (reachableType == ReachableType.notenoughunitsfear)
		{
			BuildingComponent[] buildings = new BuildingComponent[0];
			BuildingComponent[] allfear = new BuildingComponent[0];
			var i = 0;
			while (i < workUnits.Length)
			{
				if (!workUnitsFear[i])
				{
					i++;
					continue;
				}

				if (!axiTools.Contains((UnityScript.Lang.Array)(System.Array)buildings, workUnits[i].ownbuilding))
				{
					buildings = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), buildings, new BuildingComponent[1] { workUnits[i].ownbuilding });
				}

				if (!axiTools.Contains((UnityScript.Lang.Array)(System.Array)allfear, workUnitsFear[i]))
				{
					allfear = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), allfear, new BuildingComponent[1] { workUnitsFear[i] });
				}

				i++;
			}

			var i2 = 0;
			while (i2 < allfear.Length)
			{
				BuildingComponent fear = allfear[i2];
				BuildingsController.instance.AnimBulk(fear);
				i2++;
			}

			var i3 = 0;
			while (i3 < buildings.Length)
			{
				BuildingComponent owner = buildings[i3];
				BuildingsController.instance.AnimBulk(owner);
				i3++;
			}

			return ordered;
		}

		bool keepUIPanel = false;
		// These results mean no unit of the needed type is free right now. Clicking a queued
		// building cancels it: the cost is refunded, the building is unqueued and its selections
		// are cleared. Otherwise the cost is taken and the building is queued, and only this
		// counts as ordered.
		if (reachableType == ReachableType.noworkers || reachableType == ReachableType.noaerin || reachableType == ReachableType.nogriffin || reachableType == ReachableType.notillian || reachableType == ReachableType.notaxman)
		{
			if (inStack)
			{
				AddResources(building);
				UnitStack.instance.Del(building);
				building.selectedItem = null;
				building.selectedBuilding = null;
				building.selectedResource = null;
			}
			else
			{
				DelResources(building);
				UnitStack.instance.Add(building);
				if (BuildingsController.instance.SlowBulk(building))
				{
					StartCoroutine_Auto(BuildingsController.instance.AnimBulk(building, false));
				}

				ordered = true;
			}
		}
		else if (reachableType == ReachableType.reachable)
		{
			// Takes the cost first, then sends the matching unit or units.
			WorkPoint[] points = null;
			if (BuildingsController.instance.SlowBulk(building))
			{
				StartCoroutine_Auto(BuildingsController.instance.AnimBulk(building, false));
			}

			UnitType unit = building.Unit;
			if (unit == UnitType.worker)
			{
				DelResources(building);
				// With work points, the reachable units are sorted by distance and trimmed to the
				// nearest unafraid ones; they are sent only when the trimmed list matches the
				// point count. The cost is taken before that check.
				if (workUnits.Length > 0)
				{
					points = ((!building.Fire) ? building.building.LevelParams[building.Level].WorkPoints : building.building.LevelParams[building.Level].FirePoints);
					workUnitsSort(points.Length);
					if (workUnits.Length == points.Length)
					{
						var e = workUnits.GetEnumerator();
						while (e.MoveNext())
						{
							Unit workUnit = (Unit)e.Current;
							workUnit.Run(building, true);
						}
					}
					else
					{
						print("кто-то боится");
					}

				}
				else
				{
					// With no work points, the single unit returned by CanRunUnit is sent.
					Worker worker = UnitsController.instance.CanRunUnit as Worker;
					worker.Run(building, true);
				}

				ordered = true;

			}
			else if (unit == UnitType.aerin)
			{
				Aerin aerin = UnitsController.instance.CanRunUnit as Aerin;
				DelResources(building);
				aerin.Run(building, true);
				ordered = true;
			}
			else if (unit == UnitType.griffin)
			{
				Griffin griffin = UnitsController.instance.CanRunUnit as Griffin;
				DelResources(building);
				griffin.Run(building, true);
				ordered = true;
			}
			else if (unit == UnitType.tillian)
			{
				Tillian tillian = UnitsController.instance.CanRunUnit as Tillian;
				DelResources(building);
				tillian.Run(building, true);
				ordered = true;
			}
			else if (unit == UnitType.taxman)
			{
				Taxman taxman = UnitsController.instance.CanRunUnit as Taxman;
				DelResources(building);
				taxman.Run(building, true);
				ordered = true;
			}
			else if (unit == UnitType.counselor)
			{
				Counselor counselor = UnitsController.instance.CanRunUnit as Counselor;
				DelResources(building);
				counselor.Run(building, true);
				ordered = true;
			}
			else if (unit == UnitType.soldier)
			{
				DelResources(building);
				if (workUnits.Length > 0)
				{
					// Soldiers use the WorkPoints even when the building burns, unlike workers
					// above.
					points = building.building.LevelParams[building.Level].WorkPoints;
					workUnitsSort(points.Length);
					if (workUnits.Length == points.Length)
					{
						var e2 = workUnits.GetEnumerator();
						while (e2.MoveNext())
						{
							Unit workUnit = (Unit)e2.Current;
							workUnit.Run(building, true);
						}
					}
					else
					{
						print("кто-то не может???");
					}

				}
				else
				{
					Soldier soldier = UnitsController.instance.CanRunUnit as Soldier;
					soldier.Run(building, true);
				}

				ordered = true;

			}
			else if (unit == UnitType.doctor)
			{
				Doctor doctor = UnitsController.instance.CanRunUnit as Doctor;
				DelResources(building);
				doctor.Run(building, true);
				ordered = true;
			}
		}
		else if (reachableType == ReachableType.notenoughaccessableunits)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.notenoughaccessableunits");
		}
		else if (reachableType == ReachableType.notenoughfreeunits)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.notenoughfreeunits");
		}
		else if (reachableType == ReachableType.notenoughunits)
		{
			var i2 = 0;
			// Highlights what Tutorial.GetBuildingAll returns for the home building of the first
			// saved candidate, then the clicked building.
			BuildingComponent[] tutorialBuildingAll = Tutorial.instance.GetBuildingAll(workUnits2[0].ownbuilding, 0);
			while (i2 < tutorialBuildingAll.Length)
			{
				BuildingComponent tutorialBuilding = tutorialBuildingAll[i2];
				BuildingsController.instance.AnimBulk(tutorialBuilding);
				i2++;
			}

			BuildingsController.instance.AnimBulk(building);
			iUI.instance.AnimNoWorkers();
			iUI.instance.UpdateInfo("Messages.notenoughunits");
		}
		else if (reachableType == ReachableType.nopath || reachableType == ReachableType.haverescantreach)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.nopath");
			iUI.instance.ShowNoPath();
		}
		else if (reachableType == ReachableType.noresouces)
		{
			BuildingsController.instance.AnimBulk(building);
			// AnimNoResources returns the missing amount per resource slot. That vector drives the
			// info text and GetBuildingsByRes, which supplies the buildings to highlight.
			// keepUIPanel stays true so the info panel remains visible.
			int[] missingResources = iUI.instance.AnimNoResources(building.Cost);
			iUI.instance.UpdateInfo("Messages.noresouces");
			iUI.instance.SetupInfoPanelDesk(iUI.instance.ReplaceImageInText(iUI.instance.ResourcesToString(missingResources)));
			keepUIPanel = true;
			var i3 = 0;
			BuildingComponent[] buildingsByRes = BuildingsController.instance.GetBuildingsByRes(missingResources);
			while (i3 < buildingsByRes.Length)
			{
				BuildingComponent resBuilding = buildingsByRes[i3];
				BuildingsController.instance.AnimBulk(resBuilding);
				i3++;
			}

		}
		else if (reachableType == ReachableType.noitem)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.noitem");
			ItemParam itemParam = null;
			string missingItemId = string.Empty;
			// The item shown is the selected item's cost item when CostType is 1; otherwise it is
			// the first ItemNeed piece that the inventory cannot cover.
			if (building.selectedItem != null && building.selectedItem.CostType == 1)
			{
				iUI.instance.SetupInfoPanelDesk(iUI.instance.ReplaceImageInText("!" + building.selectedItem.CostItem));
				itemParam = new ItemParam(building.selectedItem.CostItem);
			}
			else if (building.building.LevelParams[building.Level].ItemNeed != string.Empty)
			{
				string[] items = building.building.LevelParams[building.Level].ItemNeed.Split(new char[1] { ';' });
				var i4 = 0;
				while (i4 < items.Length)
				{
					string itemSpec = items[i4];
					if (itemSpec == string.Empty)
					{
						i4++;
						continue;
					}

					itemParam = new ItemParam(itemSpec);
					Item item = Inventory.instance.Get(itemParam.id);
					if (item == null || item != null && item.count < itemParam.count)
					{
						missingItemId = itemParam.id;
						break;
					}
					i4++;
				}

				if (itemParam.id != string.Empty)
				{
					// The count prefix appears only for counts above 1: id X with count 3 yields
					// "3!X", and count 1 yields "!X".
					iUI.instance.SetupInfoPanelDesk(iUI.instance.ReplaceImageInText(((itemParam.count <= 1) ? string.Empty : itemParam.count.ToString()) + "!" + itemParam.id));
				}
			}

			var i5 = 0;
			// Uses the id of the missing piece when one was found; otherwise the id of the last
			// parsed ItemParam.
			BuildingComponent[] buildingsByItem = BuildingsController.instance.GetBuildingsByItem(string.IsNullOrEmpty(missingItemId) ? itemParam.id : missingItemId);
			while (i5 < buildingsByItem.Length)
			{
				BuildingComponent itemBuilding = buildingsByItem[i5];
				BuildingsController.instance.AnimBulk(itemBuilding);
				i5++;
			}

		}
		else if (reachableType == ReachableType.noplacereadygriffin)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.noplacereadygriffin");
		}
		else if (reachableType == ReachableType.noplacereadytillian)
		{
			BuildingsController.instance.AnimBulk(building);
			iUI.instance.UpdateInfo("Messages.noplacereadytillian");
		}
		else if (reachableType == ReachableType.noplacereadysoldier)
		{
			BuildingsController.instance.AnimBulk(building);

			// Also highlights the barrack, since it is the building that isn't ready.
			BuildingsController.instance.AnimBulk(BuildingsController.instance.GetBuilding(typeof(Barrack)));
			iUI.instance.UpdateInfo("Messages.noplacereadysoldier");
		}
		else if (reachableType == ReachableType.noplacereadydoctor)
		{
			BuildingsController.instance.AnimBulk(building);
			BuildingsController.instance.AnimBulk(BuildingsController.instance.GetBuilding(typeof(Hospital)));
			iUI.instance.UpdateInfo("Messages.noplacereadydoctor");
		}
		else
		{
			BuildingsController.instance.AnimBulk(building);
		}

		// The cast to object makes this a plain reference test, bypassing Unity's destroyed-object
		// comparison.
		if ((object)iUI.instance != null)
		{
			if (!keepUIPanel)
			{
				iUI.instance.HideUIPanel();
			}
		}

		return ordered;
	}

	/// <summary>
	/// Refund, the counterpart of DelResources: returns the cost to the player and removes it from
	/// the resources saved on the place, which is the attached place or the building itself when it
	/// is a BuildingPlace. Unlike DelResources, it also refreshes the status icons.
	/// </summary>
	public virtual void AddResources(BuildingComponent building)
	{
		iUI.instance.ReAddResources(building.Cost);
		if (building.buildingPlace)
		{
			building.buildingPlace.DelSaveResources(building.Cost);

		}
		else if (building as BuildingPlace)
		{
			(building as BuildingPlace).DelSaveResources(building.Cost);
		}

		BuildingsController.instance.UpdateStatusIcons();
	}

	/// <summary>
	/// Charges the cost to the player and records it as saved resources on the building's place, so
	/// that AddResources can later reverse the same amounts.
	/// </summary>
	public virtual void DelResources(BuildingComponent building)
	{
		iUI.instance.DelResources(building.Cost);
		if (building.buildingPlace)
		{
			building.buildingPlace.AddSaveResources(building.Cost);

		}
		else if (building as BuildingPlace)
		{
			(building as BuildingPlace).AddSaveResources(building.Cost);


		}
	}

	public virtual BuildingComponent PrevActiveBuilding
	{
		get
		{
			return _activeBuilding;
		}
	}


	/// <summary>
	/// Ordinary hover entry, which skips the refresh for a quick re-entry.
	/// </summary>
	public virtual void BuildingIn(BuildingComponent building) => BuildingIn(building, false);

	/// <summary>
	/// Pointer-enter handler with the same guards as a click, plus buildings that show their own UI
	/// and level-1 bridge or tree buildings. It then sets the active building, highlight, hover
	/// effect and cursor.
	/// </summary>
	public virtual void BuildingIn(BuildingComponent building, bool force)
	{
		if (gamePaused)
		{
			return;
		}

		if (Tutorial.instance.Blocked(building))
		{
			return;
		}

		if (iUI.instance.ActiveCloud)
		{
			return;
		}

		if (building.ShowUI)
		{
			return;
		}

		if (building.Level == 1 && building.building.Name.ToUpper().IndexOf("BRIDGE") != -1 || building.Level == 1 && building.building.Name.ToUpper().IndexOf("TREE") != -1)
		{
			return;
		}

		// A quick re-entry into the building left within the last frame only restores
		// activeBuilding; force makes it refresh anyway.
		if (!force && _activeBuilding == building)
		{
			activeBuilding = building;
		}
		else
		{
			activeBuilding = building;
			// A new building gets fresh reachability before the info panel and selection display
			// read it.
			reachableType = TryReach(building);

			InfoPanel.inst.Show(activeBuilding);

			StartCoroutine_Auto(iUI.instance.UpdateSelectBuilding());
		}

		iUI.instance.HighLightOn(building.gameObject);
		StartCoroutine_Auto(ShowMouseOverFX(activeBuilding));
		building.EventAutoAnim(AutoAnimEventType.buildingIn);
		// An explicit cursor index picks from the array: 0 arrow, 1 hammer, 2 hand, 3 lense. The
		// value -1 defers to the per-unit-type defaults below.
		if (building.building.LevelParams[building.Level].Cursor != -1)
		{
			cursor.instance.ActiveCursor = (new CursorState[4] { CursorState.arrow, CursorState.hammer, CursorState.hand, CursorState.lense })[building.building.LevelParams[building.Level].Cursor];
		}

		UnitType unitType = building.Unit;
		if (unitType == UnitType.worker)
		{
			// For workers: hammer when Cost differs from six zeros and the building can still
			// level up (LevelMax of -1 or above Level), or when it is a BuildingPlace. Otherwise
			// the hand applies to ResGen or to any Give that differs from six zeros.
			if (!RuntimeServices.EqualityOperator(building.Cost, new int[6]) && (building.LevelMax == -1 || building.LevelMax > building.Level) || building.building.Name == "BuildingPlace")
			{
				if (building.building.LevelParams[building.Level].Cursor == -1)
				{
					cursor.instance.ActiveCursor = CursorState.hammer;
				}
			}
			else if (building.building.Name == "ResGen" || !RuntimeServices.EqualityOperator(building.Give, new int[6]))
			{
				if (building.building.LevelParams[building.Level].Cursor == -1)
				{
					cursor.instance.ActiveCursor = CursorState.hand;
				}
			}
		}
		else if (unitType == UnitType.aerin)
		{
			if (building.building.LevelParams[building.Level].Cursor == -1)
			{
				cursor.instance.ActiveCursor = CursorState.aerin;
			}
		}
		else if (unitType == UnitType.griffin)
		{
			if (building.building.LevelParams[building.Level].Cursor == -1)
			{
				cursor.instance.ActiveCursor = CursorState.gryphon;
			}
		}
		else if (unitType == UnitType.tillian)
		{
			if (building.building.LevelParams[building.Level].Cursor == -1)
			{
				cursor.instance.ActiveCursor = CursorState.tillian;
			}
		}

		// The block icon appears only for an unreachable building that UIAnim considers neutral.
		if (reachableType == ReachableType.nopath && UIAnim.instance.isNeutral(building))
		{
			iUI.instance.IconBlock(building);
		}

		// Records which building set the cursor, so BuildingOut resets only a cursor that this
		// building set.
		cursor.instance.eventSender = building;
	}



	/// <summary>
	/// Standard pointer exit, which also clears any block icon.
	/// </summary>
	public virtual void BuildingOut(BuildingComponent building)
	{
		BuildingOut(building, false);
		iUI.instance.IconBlock(null);
	}

	/// <summary>
	/// Moves activeBuilding into _activeBuilding and clears it. A forced exit forgets the previous
	/// building at once; otherwise LateNull forgets it one frame later, which leaves time to detect
	/// a quick re-entry.
	/// </summary>
	public virtual void BuildingOut(BuildingComponent building, bool force)
	{
		iUI.instance.HighLightOff(building.gameObject);
		_activeBuilding = activeBuilding;
		activeBuilding = null;
		if (force)
		{
			_activeBuilding = null;
		}
		else
		{
			StartCoroutine_Auto(LateNull());
		}

		// A building with its own UI open keeps the info panel and cursor.
		if (building.ShowUI)
		{
			return;
		}

		InfoPanel.inst.Hide();
		if (cursor.instance.eventSender == building)
		{
			cursor.instance.ActiveCursor = CursorState.arrow;

		}
	}


	/// <summary>
	/// Previews the next level of certain named buildings while they are hovered and not waiting.
	/// The next-level sprites fade in, then pulse until the pointer leaves or the level changes. At
	/// level 0 they fade out again. Finally alpha returns to 1, the preview hides unless an upgrade
	/// happened, and the current level's z returns to 0.
	/// </summary>
	public virtual IEnumerator ShowMouseOverFX(BuildingComponent ob)
	{
		yield return null;
		// Buildings already at their top level get no preview: LevelMax caps when it is at least
		// 0, otherwise the last of Levels does.
		if (ob.LevelMax >= 0 && ob.Level == ob.LevelMax)
		{
			yield break;
		}

		if (ob.LevelMax < 0 && ob.Level == ob.Levels - 1)
		{
			yield break;
		}

		if (!ob.WaitingFor && (ob.building.Name.ToLower() == "barrack" || ob.building.Name.ToLower() == "hospital" || ob.building.Name.ToLower() == "bigworkerhouse" || ob.building.Name.ToLower() == "market" || ob.building.Name.ToLower() == "tavern" || ob.building.Name.ToLower() == "theatre" || ob.building.Name.ToLower() == "workerhouse" || ob.building.Name.ToLower() == "garden" || ob.building.Name.ToLower() == "flowerbed"))
		{
			int prevLev = ob.Level;
			// Requires children named Level followed by the current and next level numbers, such
			// as Level0 and Level1.
			GameObject Level_Next = ob.transform.FindChild("Level" + (ob.Level + 1).ToString()).gameObject;
			Level_Next.SetActive(true);
			Vector3 localPosition2 = ob.transform.FindChild("Level" + ob.Level.ToString()).localPosition;
			// Pushes the current level's sprites to z 1 while the preview shows; the end of the
			// coroutine restores z 0.
			localPosition2.z = 1;
			ob.transform.FindChild("Level" + ob.Level.ToString()).localPosition = localPosition2;
			SpriteRenderer spr = null;
			Component[] sprs = Level_Next.GetComponentsInChildren(typeof(SpriteRenderer));
			int state = 0;
			float alpha;
			float tmr = 0;
			while (ob == activeBuilding && ob.Level == prevLev)
			{
				// The fade-in rate is 2.2 per second, so tmr reaches 1 after about 0.45 seconds;
				// the pulse then advances its phase at 4 radians per second.
				tmr += Time.deltaTime * ((state != 0) ? 4 : 2.2f);
				if (state == 0)
				{
					if (!(tmr >= 1))
					{
						var fadeIn = sprs.GetEnumerator();
						while (fadeIn.MoveNext())
						{
							spr = (SpriteRenderer)fadeIn.Current;
							if (spr)
							{
								alpha = Mathf.Lerp(0, 1, tmr);
								Color spriteColor = spr.color;
								spriteColor.a = alpha;
								spr.color = spriteColor;
							}
						}
					}
					else
					{
						// Starting the pulse phase at pi/2 makes sin equal 1, so alpha continues
						// from 0.75 + 0.25 = 1 without a jump. From there it swings between 0.5
						// and 1.
						tmr = Mathf.PI / 2;
						state = 1;
					}
				}
				else if (state == 1)
				{
					var pulse = sprs.GetEnumerator();
					while (pulse.MoveNext())
					{
						spr = (SpriteRenderer)pulse.Current;
						if (spr)
						{
							alpha = 0.75f + Mathf.Sin(tmr) * 0.25f;
							Color spriteColor = spr.color;
							spriteColor.a = alpha;
							spr.color = spriteColor;
						}
					}
				}

				yield return null;
			}

			// Only level-0 buildings fade out, from the current pulse alpha down to 0. The fade
			// stops early if the building becomes active again.
			if (ob.Level == 0)
			{
				tmr = 0.75f + Mathf.Sin(tmr) * 0.25f;
				while (!(tmr <= 0) && ob != activeBuilding)
				{
					tmr -= Time.deltaTime * (2.2f);
					var fadeOut = sprs.GetEnumerator();
					while (fadeOut.MoveNext())
					{
						spr = (SpriteRenderer)fadeOut.Current;
						if (spr)
						{
							alpha = tmr;
							Color spriteColor = spr.color;
							spriteColor.a = alpha;
							spr.color = spriteColor;
						}
					}

					yield return null;
				}
			}

			var restore = sprs.GetEnumerator();
			while (restore.MoveNext())
			{
				spr = (SpriteRenderer)restore.Current;
				if (spr)
				{
					alpha = 1;
					Color spriteColor = spr.color;
					spriteColor.a = alpha;
					spr.color = spriteColor;
				}
			}

			// The building may have been destroyed during the waits; Unity's bool test skips the
			// cleanup in that case.
			if (ob)
			{
				// After an upgrade during the hover, the next-level child stays visible as the new
				// level.
				if (ob.Level == prevLev)
				{
					Level_Next.SetActive(false);
				}

				Vector3 localPosition = ob.transform.FindChild("Level" + ob.Level.ToString()).localPosition;
				localPosition.z = 0;
				ob.transform.FindChild("Level" + ob.Level.ToString()).localPosition = localPosition;
			}
		}
	}

	/// <summary>
	/// Forgets the previous hovered building one frame after BuildingOut.
	/// </summary>
	public virtual IEnumerator LateNull()
	{
		yield return null;
		_activeBuilding = null;
	}

	public virtual void DropResources(int[] a, BuildingComponent building) => UIAnim.instance.ResourceFly(a, building, true);

	/// <summary>
	/// Spawns a new building of kind res at point, but only when point is connected to the source
	/// building's point. The new building gets the given Give on its level-0 params and carries
	/// creation particles for one second. A null point does nothing, and an unconnected point logs
	/// an error.
	/// </summary>
	public virtual IEnumerator AlternativeDropResources(string res, BuildingComponent building, int[] give, WayPoint point)
	{
		bool mkFunc_tillianCheck = true;
		if (point != null)
		{
			if (WayPointsController.instance.Connected(point, building.ConnectedPoint))
			{
				BuildingComponent newRes = BuildingsController.instance.Add(res);
				newRes.ConnectedPoint = point;
				newRes.building.LevelParams[0].Give = give;
				var resParticles = ((GameObject)Instantiate(Res.instance.SFX_ResCreation)).transform;
				resParticles.SetParent(newRes.transform);
				resParticles.localPosition = Vector3.zero;
				if (res == "resalchemy")
				{
					// Compares the GameObject name, not building.Name. For resalchemy, source
					// level 1 to 3 gives skin 0 to 2 for other sources and 3 to 5 for
					// bigworkerhouse; any other level gives 0.
					bool isBigWorkerHouse = building.name == "bigworkerhouse";
					int level = building.Level;
					int idx = default(int);
					switch (level)
					{
						case 1:
							{
								if ((isBigWorkerHouse != mkFunc_tillianCheck))
								{
									idx = 0;
								}
								else
								{
									idx = 3;
								}
								break;

							}
						case 2:
							{
								if ((isBigWorkerHouse != mkFunc_tillianCheck))
								{
									idx = 1;
								}
								else
								{
									idx = 4;
								}
								break;

							}
						case 3:
							{
								if ((isBigWorkerHouse != mkFunc_tillianCheck))
								{
									idx = 2;
								}
								else
								{
									idx = 5;
								}
								break;
							}

						default:
							{
								idx = 0;
								break;
							}
					}
					newRes.Skin = idx;
				}

				yield return new WaitForSeconds(1);
				Destroy(resParticles.gameObject);

			}
			else
			{
				Debug.LogError("Точка не соеденина со зданием");
			}

		}
	}



	public virtual void SetBackground(string file)
	{
		Transform Background = GameObject.Find("/Level/Background").transform;
		Transform water = Background.FindChild("water");
		water.active = false;
		if (BackgroundImage)
		{
			Destroy(BackgroundImage.renderer.material.mainTexture);
			Destroy(BackgroundImage);
		}

		IEnumerator mapenumerator = UnityRuntimeServices.GetEnumerator(GameObject.Find("/Level/Map").transform);
		while (mapenumerator.MoveNext())
		{
			Transform child = (Transform)mapenumerator.Current;
			child.gameObject.SetActive(false);
			UnityRuntimeServices.Update(mapenumerator, child);
		}

		// An empty name leaves the level with no background and no map child.
		if (file == string.Empty)
		{
			return;
		}

		Transform mapTransform = Background.parent.FindChild("Map/" + file);
		if (mapTransform)
		{
			mapTransform.gameObject.SetActive(true);
		}


		LayerMapController.instance.Init(file);

		Sprite sprite = LoadBackGroundTexture(file);
		SpriteRenderer backgroundSpriteRenderer = (SpriteRenderer)new GameObject(file).AddComponent(typeof(SpriteRenderer));
		float scale = (float)1;


		if (sprite)
		{
			BackgroundImageSprite = sprite;
			backgroundSpriteRenderer.sprite = BackgroundImageSprite;
			backgroundSpriteRenderer.sortingLayerName = "bg_front";
			backgroundSpriteRenderer.transform.SetParent(Background);
			Vector3 localPosition = backgroundSpriteRenderer.transform.localPosition;
			localPosition.z = 0;
			backgroundSpriteRenderer.transform.localPosition = localPosition;
			BackgroundImage = backgroundSpriteRenderer.gameObject;
			// Scales the image so its width becomes 1366: bounds 2732 wide give a scale of 0.5.
			scale = 1366f / backgroundSpriteRenderer.renderer.bounds.size.x;
			backgroundSpriteRenderer.transform.localScale = new Vector3(scale, scale, (float)1);
			backgroundSpriteRenderer.renderer.material = Res.instance.MaterialDaulMaps;
			backgroundSpriteRenderer.renderer.material.SetTexture("_MainTex", BackgroundImageSprite.texture);
			// The second texture and path are used only when the editor's TexturePath is on and a
			// second texture is named. Drawing the path is skipped when the image came from the bg
			// folder.
			if (EditorController.instance.TexturePath && EditorController.instance.TexturePathSecondTexture != string.Empty)
			{
				UpdateTextureSec();
				if (!backgroundpath)
				{
					UpdateTexturePath();
				}
			}
		}
		else
			Destroy(backgroundSpriteRenderer.gameObject);

		// A water image also turns the water object on; a sky image is tried only when there is no
		// water image.
		sprite = LoadBackGroundTexture(file + "_water");
		if (sprite)
		{
			water.active = true;

		}
		else
		{
			sprite = LoadBackGroundTexture(file + "_sky");
		}

		if (!sprite)
		{
			return;
		}

		// The object is named with _water even when it holds the sky image. As a child of
		// BackgroundImage it inherits that scale, so its own local scale stays one.
		backgroundSpriteRenderer = (SpriteRenderer)new GameObject(file + "_water").AddComponent(typeof(SpriteRenderer));
		backgroundSpriteRenderer.sprite = sprite;
		backgroundSpriteRenderer.sortingLayerName = "bg_water";
		backgroundSpriteRenderer.transform.SetParent(BackgroundImage.transform);
		Vector3 localPosition2 = backgroundSpriteRenderer.transform.localPosition;
		localPosition2.z = 0;
		backgroundSpriteRenderer.transform.localPosition = localPosition2;
		backgroundSpriteRenderer.renderer.material = Res.instance.MaterialMasked;
		scale = 1366f / backgroundSpriteRenderer.renderer.bounds.size.x;
		backgroundSpriteRenderer.transform.localScale = (Vector3.one);
	}

	public virtual Sprite LoadBackGroundTexture(string file)
	{
		Transform Background = GameObject.Find("/Level/Background").transform;
		Texture2D texture = null;
		Texture2D mask = null;
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] array = null;
		backgroundpath = false;
		try
		{
			fileStream = new FileStream(Application.streamingAssetsPath + "/Backgrounds/bg/" + file + ".jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
			binaryReader = new BinaryReader(fileStream);
			// ReadBytes reads at most 10,000,000 bytes, so anything longer is cut at that length.
			array = binaryReader.ReadBytes(10000000);
			fileStream.Close();
			// LoadImage resizes the 1x1 placeholder to the decoded image's size.
			texture = new Texture2D(1, 1);
			texture.LoadImage(array);
		}
		catch (Exception)
		{
			// Any exception, such as a missing file, counts as no image.
			texture = null;
		}

		if (texture)
		{
			backgroundpath = true;
		}
		else
		{
			try
			{
				fileStream = new FileStream(Application.streamingAssetsPath + "/Backgrounds/" + file + ".jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
				binaryReader = new BinaryReader(fileStream);
				array = binaryReader.ReadBytes(10000000);
				fileStream.Close();
				texture = new Texture2D(1, 1);
				texture.LoadImage(array);
			}
			catch (Exception)
			{
				texture = null;
			}
		}

		try
		{
			fileStream = new FileStream(Application.streamingAssetsPath + "/Backgrounds/" + file + "_.jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
			binaryReader = new BinaryReader(fileStream);
			array = binaryReader.ReadBytes(10000000);
			fileStream.Close();
			mask = new Texture2D(1, 1);
			mask.LoadImage(array);
		}
		catch (Exception)
		{
			mask = null;
		}

		if (texture == null)
		{

			return null;
		}
		else
		{
			if (texture != null && mask == null)
			{


				return Sprite.Create(texture, new Rect(0, 0, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 1);
			}

			// The mask must have the same pixel count as the base image.
			Color[] pixels = texture.GetPixels();
			Color[] maskPixels = mask.GetPixels();
			Color[] masked = new Color[pixels.Length];
			var i = 0;
			while (i < pixels.Length)
			{
				masked[i] = new Color(pixels[i].r, pixels[i].g, pixels[i].b, maskPixels[i].r);
				i++;
			}

			Texture2D texture2D = new Texture2D(texture.width, texture.height);
			texture2D.SetPixels(masked);
			texture2D.Apply();
			Sprite result = Sprite.Create(texture2D, new Rect(0, 0, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f), 1);
			GC.Collect();

			return result;
		}
	}

	public virtual Texture2D LoadRoadTexture(string file)
	{
		Texture2D texture = null;
		FileStream fileStream = null;
		BinaryReader binaryReader = null;
		byte[] array = null;
		try
		{
			fileStream = new FileStream(Application.streamingAssetsPath + "/Path/road/" + file + ".jpg", FileMode.Open, FileAccess.Read, FileShare.Read);
			binaryReader = new BinaryReader(fileStream);
			array = binaryReader.ReadBytes(10000000);
			fileStream.Close();
			texture = new Texture2D(1, 1);
			texture.LoadImage(array);
		}
		catch (Exception)
		{
			texture = null;
		}

		if (texture == null)
		{

			return null;
		}
		else
		{
			return texture;
		}
	}

	/// <summary>
	/// Binds the editor's second road texture to _SecTex on the background material, with unit
	/// scale and zero offset. A missing file leaves the material unchanged.
	/// </summary>
	public virtual void UpdateTextureSec()
	{
		Texture2D texture = LoadRoadTexture(EditorController.instance.TexturePathSecondTexture);
		if (texture)
		{
			BackgroundImage.renderer.material.SetTexture("_SecTex", texture);
			BackgroundImage.renderer.material.SetTextureScale("_SecTex", new Vector2((float)1, (float)1));
			BackgroundImage.renderer.material.SetTextureOffset("_SecTex", new Vector2((float)0, (float)0));
		}
	}

	/// <summary>
	/// Asks GLPath to render the road path from WayPointsController at the editor's thickness.
	/// </summary>
	public virtual void UpdateTexturePath() => GLPath.instance.RenderGLpath(WayPointsController.instance.GetRoadPath(), EditorController.instance.TexturePathThikness);

	/// <summary>
	/// Blurs the texture and binds it to _FilTex. The previous _FilTex is destroyed first, so
	/// repeated updates don't pile up textures.
	/// </summary>
	public virtual void UpdateTexturePath(Texture2D texture)
	{
		if (!(BackgroundImage)) return;
		Texture preTexture = BackgroundImage.renderer.material.GetTexture("_FilTex");
		if (preTexture)
		{
			DestroyImmediate(preTexture);

		}

		LinearBlur blur = new LinearBlur();
		texture = blur.Blur(texture, EditorController.instance.TexturePathBlur, 1);
		blur = null;
		BackgroundImage.renderer.material.SetTexture("_FilTex", texture);
		BackgroundImage.renderer.material.SetTextureScale("_FilTex", new Vector2((float)1, (float)1));
		BackgroundImage.renderer.material.SetTextureOffset("_FilTex", new Vector2((float)0, (float)0));
	}

	/// <summary>
	/// Exports levels 1 to 60: each pass sets LevelName to SeLevelName plus the index, loads the
	/// level with GetTexturePath as the callback, and waits three frames. The log line prints the
	/// name before it is reassigned.
	/// </summary>
	public virtual IEnumerator ExportBackgroundsWithPath()
	{
		int levelIndex = 1;
		while (levelIndex <= 60)
		{
			Debug.Log("export: " + GameController.instance.LevelName);
			GameController.instance.LevelName = MapController.instance.SeLevelName + levelIndex;
			XmlController.instance.LevelLoad(GetTexturePath);
			yield return null;
			yield return null;
			yield return null;
			levelIndex++;
		}

		print("finish");
	}

	public virtual void GetTexturePath() => StartCoroutine_Auto(_GetTexturePath());

	/// <summary>
	/// Waits one frame, then saves whatever path texture _FilTex holds.
	/// </summary>
	public virtual IEnumerator _GetTexturePath()
	{
		yield return null;
		print("+");
		Texture texture = BackgroundImage.renderer.material.GetTexture("_FilTex");
		SaveTexturePath((Texture2D)texture);
	}

	/// <summary>
	/// Uses the path texture's red as alpha, scales it to 1920x1080, and per pixel blends the
	/// background toward the road texture by that alpha. The JPG goes to
	/// Backgrounds/bg/&lt;BackgroundImage name&gt;.jpg, the folder LoadBackGroundTexture tries
	/// first. The loop indexes background and road by the same index, so both must hold at least
	/// 1920x1080 pixels.
	/// </summary>
	public virtual void SaveTexturePath(Texture2D texture)
	{
		Color[] background = ((SpriteRenderer)instance.BackgroundImage.GetComponent(typeof(SpriteRenderer))).sprite.texture.GetPixels();
		Color[] road = LoadRoadTexture(EditorController.instance.TexturePathSecondTexture).GetPixels();
		Color[] path = texture.GetPixels();
		Color[] pathAlpha = new Color[path.Length];
		var i = 0;
		while (i < path.Length)
		{
			pathAlpha[i] = new Color(1, 1, 1, path[i].r);
			i++;
		}

		Texture2D sizing = new Texture2D(texture.width, texture.height);
		sizing.SetPixels(pathAlpha);
		sizing.Apply();
		TextureScale.Bilinear(sizing, 1920, 1080);
		path = sizing.GetPixels();
		var blended = new Color[background.Length];
		var i2 = 0;
		while (i2 < path.Length)
		{
			// At alpha 0.25 the result is 75% background and 25% road.
			blended[i2] = Color.Lerp(background[i2], road[i2], path[i2].a);
			i2++;
		}

		sizing = new Texture2D(1920, 1080);
		sizing.SetPixels(blended);
		sizing.Apply();
		byte[] bytes = sizing.EncodeToJPG();
		FileStream fs = File.Open(string.Format(Application.streamingAssetsPath + "/Backgrounds/bg/{0}.jpg", BackgroundImage.name), FileMode.Create);
		BinaryWriter writer = new BinaryWriter(fs);
		writer.Write(bytes);
		fs.Close();

	}

	/// <summary>
	/// Only closes the info panel; it does not mark the game as ended.
	/// </summary>
	public virtual void GameEnd() => iUI.instance.CloseInfoPanel();

	/// <summary>
	/// Records gs and applies its own reactions. For building events it then runs task checks,
	/// ActionTriggers, the all-bandits check and hidden tasks. Every call refreshes the hovered
	/// building's reachability, runs the tutorial check, updates status icons and the build panel,
	/// and forwards to gameManager.
	/// </summary>
	public virtual void UpdateGameState(GameState gs, params object[] param)
	{
		currentGameState = gs;
		BuildingComponent ob = null;
		string itemid = string.Empty;
		string res = string.Empty;
		switch (gs)
		{
			case GameState.readytostart:
				{
					_firstClick = 0;
					_firstClickMenu.active = true;
					break;
				}
			case GameState.start:
				{
					StartCoroutine_Auto(BuildingsController.instance.HighlightMain());
					break;
				}
			case GameState.stop:
				{
					GameEnd();
					CinemaController.instance.Show(gs.ToString());
					break;
				}
			case GameState.buildingdelete:
				{
					// buildingdelete expects a BuildingComponent in param[0]; buildingupgrade
					// below does the same.
					ob = param[0] as BuildingComponent;
					if (ob.building.Name == "Jammed_Mechanism")
					{
						LayerMapController.instance.el4L26_Jammed_Mechanism_Fix();
					}
					else if (ob.building.Name == "L40_stranger")
					{
						StartCoroutine_Auto(LayerMapController.instance.el4L40_dragon_apear());
					}
					else if (ob.building.Name == "L40_dragon")
					{
						LayerMapController.instance.el4L40_dragon_death();

					}
					break;
				}
			case GameState.buildingupgrade:
				{
					ob = param[0] as BuildingComponent;
					if (ob.building.Name == "L08_BrokenTower" && ob.Level == 2)
					{
						LayerMapController.instance.Arch_On();
					}
					else if (ob.building.Name == "L35_dam" && ob.Level == 1)
					{
						StartCoroutine_Auto(LayerMapController.instance.el4L35_lava2());
					}
					else if (ob.building.Name == "L35_pit_for_blast" && ob.Level == 2)
					{
						StartCoroutine_Auto(LayerMapController.instance.el4L35_lava1());
					}

					Achievements.instance.BuildingUpgrade(ob);
					// Runs on every upgrade; it fires when GetBuildingAll with argument 1 returns
					// exactly one building for each of the three gear names.
					if (Tutorial.instance.GetBuildingAll("Broken_gear1", 1).Length == 1 && Tutorial.instance.GetBuildingAll("Broken_gear2", 1).Length == 1 && Tutorial.instance.GetBuildingAll("Broken_gear3", 1).Length == 1)
					{
						LayerMapController.instance.el4L31_Broken_gear_Fix();
					}

					break;
				}
			case GameState.unitidle :
			case GameState.unitrun :
			case GameState.unitback:
				{
					break;
				}
			case GameState.unitreached:
				{
					// unitreached expects the Unit in param[0] and the building in param[1].
					CallSound.instance.UnitReached(param[0] as Unit, param[1] as BuildingComponent);
					break;
				}
			case GameState.unitfinished:
				{
					ob = param[1] as BuildingComponent;
					// Builds a cinematic key from the state, the unit's type, the building name
					// with its level, and the connected point index, for example
					// "unitfinished:Worker:Tower(2):5".
					CinemaController.instance.Show(gs + ":" + UnityRuntimeServices.GetTypeOf(param[0]) + ":" + ob.building.Name + "(" + ob.Level.ToString() + "):" + ob.ConnectedPoint.Index);
					if (gs == GameState.unitfinished)
					{
						ScoreController.instance.Add(ob);
					}

					break;
				}
			case GameState.timelimit:
				{
					GameEnd();
					bgMusic.inst.play("loser");
					break;
				}
			case GameState.itempickup:
				{
					// Item pickups feed both visible and hidden tasks under the key PICKUP:
					// followed by the item id.
					if (TasksController.instance.CheckEvent("PICKUP:" + (param[0] as Item).id))
					{

					}

					if (TasksController.instance.CheckHiddenEvent("PICKUP:" + (param[0] as Item).id))
					{

					}

					break;
				}
			case GameState.collectresources:
				{
					if (TasksController.instance.CheckEvent("COLLECTRESOURCES:"))
					{

					}

					break;
				}
			case GameState.itemcraftcollect:
				{
					// Crafted items use param[1] as the id in the same PICKUP key.
					if (TasksController.instance.CheckEvent("PICKUP:" + param[1]))
					{

					}

					if (TasksController.instance.CheckHiddenEvent("PICKUP:" + param[1]))
					{

					}

					break;
				}
			case GameState.dialogevent:
				{
					// Closes the info panel, then passes the item id and res strings from param to
					// the dialog events.
					GameEnd();
					itemid = (string)param[0];
					res = (string)param[1];
					Cutscenes.instance.DialogEvents(itemid, res);
					break;
				}
			case GameState.taskcomplete:
				{
					break;
				}
			case GameState.spendresources:
				{
					if (TasksController.instance.CheckEvent("COLLECTRESOURCES:"))
					{

					}

					break;
				}
			case GameState.showhiddentask:
			case GameState.bonusactivate:
			case GameState.bonusready:
			case GameState.fire:
			case GameState.firestop:
			case GameState.banditreturn:
				{
					break;
				}
			default:
				{
					Debug.Log("Unknown gamestate: " + gs);

					break;
				}
		}

		// Only buildingdelete, buildingupgrade and unitfinished set ob, so this block runs only
		// for building events.
		if (ob)
		{
			TasksController.instance.CheckEvent(ob, gs);
			CheckAction(ob, gs);
			// When every bandit that has a MoveComponent has a home other than -1, this raises the
			// task event bandit:DELETE:ALL. Bandits without a MoveComponent never block it.
			if (ob.building.Name == "bandit")
			{
				bool flag = true;
				BuildingComponent[] banditits = Tutorial.instance.GetBuildingAll("bandit");
				var i = 0;
				while (i < banditits.Length)
				{
					BuildingComponent bandit = banditits[i];
					if (bandit.GetComponent(typeof(MoveComponent)) && ((MoveComponent)bandit.GetComponent(typeof(MoveComponent))).home == -1)
					{
						flag = false;
					}

					i++;
				}

				if (flag)
				{
					TasksController.instance.CheckEvent(ob.building.Name + ":DELETE:ALL");
				}
			}

			TasksController.instance.CheckHiddenEvent(ob, gs);
		}

		// Any event can change whether the hovered building is reachable, so its result and
		// selection display are recomputed.
		if (activeBuilding)
		{
			reachableType = TryReach(activeBuilding);
			StartCoroutine_Auto(iUI.instance.UpdateSelectBuilding());
		}

		StartCoroutine_Auto(Tutorial.instance.Check(gs, param));
		BuildingsController.instance.UpdateStatusIcons();
		var buildingPlacePanel = iUI.instance.uiPanel as UIPanel_buildingPlace;
		if (buildingPlacePanel)
		{
			buildingPlacePanel.CheckInactive();

		}

		if (gameManager)
		{
			gameManager.UpdateGameState(LevelName, gs, param);
		}
	}

	/// <summary>
	/// The state change comes first: it closes the info panel and plays the loser music. Marking
	/// the game ended then pauses it, and the loser window opens.
	/// </summary>
	public virtual void TimeLimit()
	{
		UpdateGameState(GameState.timelimit);
		_gameEnd = true;
		windowLooser.instance.Show();
	}

	/// <summary>
	/// Reads and writes _gameEnd directly; setting it false resumes ticking without StartGame's
	/// state change.
	/// </summary>
	public virtual bool ContinueGame
	{
		get
		{
			return _gameEnd;
		}
		set
		{
			_gameEnd = value;
		}
	}


	/// <summary>
	/// Waits for the info window to close and the stop cinematic to finish, and for the crystal window it
	/// opened to close, before showing the win window. Otherwise the windows would overlap.
	/// </summary>
	public virtual IEnumerator Win()
	{
		// Waits for the info window before raising stop, since stop plays its own cinematic.
		while ((windowInfoMorph.instance.windowState) != WindowState.closed)
		{
			yield return null;
		}

		UpdateGameState(GameState.stop);

		while (CinemaController.instance.IsPlaying)
		{
			yield return null;
		}

		while ((windowInfoMorph.instance.windowState) != WindowState.closed || (windowCrystall.instance.windowState) != WindowState.closed)
		{
			yield return null;
		}

		StartCoroutine_Auto(windowWinner.instance.ShowWellDone());
		CallSound.instance.StopLevelMusic();
	}

	/// <summary>
	/// Bubble-sorts the three parallel arrays by ascending distance, swapping all three together.
	/// With more units than count, it keeps the first count unafraid units in that order. For
	/// example, distances 7, 3, 5 with the unit at 3 afraid and count 2 keep the units at 5 and 7.
	/// When the lengths are equal, no trim happens and afraid units stay.
	/// </summary>
	public virtual void workUnitsSort(int count)
	{
		bool flag;
		while (true)
		{
			flag = true;
			int j = 1;
			for (; j < workUnitsDist.Length; j++)
			{
				if (workUnitsDist[j] < workUnitsDist[j - 1])
				{
					int distance = workUnitsDist[j - 1];
					workUnitsDist[j - 1] = workUnitsDist[j];
					workUnitsDist[j] = distance;
					Unit unit = workUnits[j - 1];
					workUnits[j - 1] = workUnits[j];
					workUnits[j] = unit;
					BuildingComponent fear = workUnitsFear[j - 1];
					workUnitsFear[j - 1] = workUnitsFear[j];
					workUnitsFear[j] = fear;
					flag = false;

				}
			}

			if (flag)
			{
				break;
			}
		}

		if (count < workUnits.Length)
		{
			Unit[] wUnits = new Unit[0];
			int[] wUnitsDist = new int[0];
			BuildingComponent[] wUnitsFear = new BuildingComponent[0];
			int i = 0;
			while (true)
			{
				if (!workUnitsFear[i])
				{
					wUnits = (Unit[])RuntimeServices.AddArrays(typeof(Unit), wUnits, new Unit[1] { workUnits[i] });
					wUnitsDist = (int[])RuntimeServices.AddArrays(typeof(int), wUnitsDist, new int[1] { workUnitsDist[i] });
					wUnitsFear = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), wUnitsFear, new BuildingComponent[1] { workUnitsFear[i] });

				}

				i++;
				if (wUnits.Length >= count || i >= workUnits.Length)
				{
					break;
				}
			}

			workUnits = wUnits;
			workUnitsDist = wUnitsDist;
			workUnitsFear = wUnitsFear;

		}
	}

	public virtual ActionTrigger[] Actions
	{
		get
		{
			return _actions;
		}
		set
		{
			_actions = value;
		}
	}


	/// <summary>
	/// Deleting the last building of a kind (CountOf equal to 0) first runs DELETE:ALL actions,
	/// then DELETE. An upgrade that leaves every building of the kind at or above its level runs
	/// LEVEL:n:ALL, then LEVEL:n. The second call assigns result, so the return value reflects only
	/// the plain condition.
	/// </summary>
	public virtual bool CheckAction(BuildingComponent b, GameState gs)
	{
		bool result = false;
		switch (gs)
		{
			case GameState.buildingdelete:
				{
					if (BuildingsController.instance.CountOf(b) == 0)
					{
						result = CheckActionEvent(b, "DELETE:ALL");
					}

					result = CheckActionEvent(b, "DELETE");
					break;
				}
			case GameState.buildingupgrade:
				{
					if (BuildingsController.instance.AllBuildingSameOrAboveLevel(b))
					{
						result = CheckActionEvent(b, "LEVEL:" + b.Level.ToString() + ":ALL");
					}

					result = CheckActionEvent(b, "LEVEL:" + b.Level.ToString());
					break;
				}
		}

		return result;
	}

	/// <summary>
	/// Three match modes: with b null or destroyed, triggers without a building match when their
	/// item equals condition; conditions containing :ALL match by building name, taken from
	/// action.b or else buildingType; anything else needs the same building and an exact condition.
	/// Every matching trigger runs its events, so several can fire for one call.
	/// </summary>
	public virtual bool CheckActionEvent(BuildingComponent b, string condition)
	{
		bool result = false;
		int i = 0;
		ActionTrigger[] actions = Actions;
		while (i < actions.Length)
		{
			ActionTrigger action = actions[i];
			if (!b && !action.b && action.item != null)
			{

				if (action.item == condition)
				{
					result = true;
					RunEvents(action.events);
				}

				i++;
				continue;

			}

			if (condition.IndexOf(":ALL") != -1)
			{
				if (((!action.b) ? action.buildingType : action.b.building.Name) == b.building.Name && action.condition == condition)
				{
					result = true;
					RunEvents(action.events);
				}

				i++;
				continue;

			}

			if (action.b == b && action.condition == condition)
			{
				result = true;
				RunEvents(action.events);
			}

			i++;
		}


		return result;
	}

	/// <summary>
	/// Event strings: an integer sets that level, for example "3" gives level 3; "↑" adds one
	/// level; "↓" removes one if the level is above 0; "x" deletes the building. Each level change
	/// re-enters UpdateGameState as buildingupgrade, so actions can chain into further actions. The
	/// method always returns false.
	/// </summary>
	public virtual bool RunEvents(ActionEvent[] events)
	{
		int index = 0;
		while (index < events.Length)
		{
			ActionEvent e = events[index];
			int level = 0;
			bool isLevel = int.TryParse(e.@event, out level);
			if (isLevel)
			{
				e.b.Level = level;
				UpdateGameState(GameState.buildingupgrade, e.b);
			}
			else
			{
				string text = e.@event;
				if (text == "↑")
				{
					e.b.Level = e.b.Level + 1;
					UpdateGameState(GameState.buildingupgrade, e.b);
				}
				else if (text == "↓")
				{
					if (e.b.Level > 0)
					{
						e.b.Level = e.b.Level - 1;
						UpdateGameState(GameState.buildingupgrade, e.b);
					}
				}
				else if (text == "x")
				{
					BuildingsController.instance.Del(e.b, true);
				}
			}

			index++;
		}

		return false;
	}

	public GameController()
	{

	}
}
