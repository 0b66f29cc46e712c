/*
 * Runs a gold-producing building staffed by up to three Taxman units. With no staff, a click runs
 * the base click and arms the add command. With staff, a click toggles the UI, where add goes
 * through GameController and ends in UnitStartWork, and delete sends the oldest Taxman back to its
 * previous building. updateLevel installs updateState, which counts time and drops Res every ten
 * seconds. It also installs a progress-slider hook. ResDropPoint indexes _avaliablePoints, which
 * is rebuilt on waypoint connect and saved through the attribute methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;

[Serializable]
public class Bank : BuildingComponent
{
	/// <summary>
	/// Seconds toward the next drop; updateState keeps it in the range 0 to 10, and the slider
	/// shows time / 10.
	/// </summary>
	public float time;
	private bool highlighted;
	/// <summary>
	/// Index into _avaliablePoints; 0 means no fixed drop point, so the nearest connected waypoint
	/// is searched.
	/// </summary>
	private int _resDropPoint;
	/// <summary>
	/// Slot 0 holds -1; slots 1..n hold the indices of connected waypoints.
	/// </summary>
	private int[] _avaliablePoints;
	/// <summary>
	/// Taxmen working here, oldest first; kept parallel with ownbuildings.
	/// </summary>
	private Taxman[] units = new Taxman[0];
	private bool uishow;
	private string cmd = string.Empty;
	/// <summary>
	/// ownbuildings[i] is the building units[i] belonged to before joining, restored when that
	/// Taxman is removed.
	/// </summary>
	private BuildingComponent[] ownbuildings = new BuildingComponent[0];
	private IconsController icons;
	private bool firstTimeClick = true;
	private Animator animator;

	public override void Awake ()
	{
		base.Awake ();
		UpdateLevel = updateLevel;
	}

	public override void Start ()
	{
		animator = (Animator)transform.FindChild ("Bank").GetComponent (typeof (Animator));
		// The current level's unit type is set to taxman, so the unit sent to this building is a
		// Taxman.
		if (building != null)
			building.LevelParams [Level].Unit = UnitType.taxman;
	}

	public override void UIButtonClick (GameObject btn)
	{
		// Buttons whose inact child is shown by UpdateButtonState do nothing.
		if (btn.transform.FindChild ("inact").active)
			return;
		cmd = btn.name;
		// Delete takes units[0], gives it back its earlier owner building and sends it to wait.
		// cmd is then left as btn_add, so the next unit that starts work is added.
		if (cmd == "btn_del") {
			Taxman u = units [0];
			u.ownbuilding = ownbuildings [0];
			units = units.Skip (1).ToArray ();
			ownbuildings = ownbuildings.Skip (1).ToArray ();
			u._Wait ();
			
			updateLevel ();
			icons.Out (u);
			cmd = "btn_add";
		} else
			GameController.instance.BuildingClick (this);
		// Every accepted button click closes the UI.
		ShowUI = false;
	}

	public override bool isAccessible {
		get {
			bool v = base.isAccessible;
			// The bank stays accessible while fewer than three Taxmen work here, even when the
			// base class says no.
			if (!v && units.Length < 3)
				v = true;
			return v;
		}
	}

	public override bool UnitStartWork (Unit unit)
	{
		bool retval = base.UnitStartWork (unit);
		// The command from the last click decides what an arriving unit does; btn_up and any other
		// command keep the base result.
		switch (cmd) {
		case "btn_up":
			break;
		case "btn_add":
			firstTimeClick = false;
			ownbuildings = ownbuildings.Concat (new BuildingComponent[] { unit.ownbuilding }).ToArray ();
			unit.ownbuilding = this;
			(unit as Taxman).CurrentState = Taxman.State.Inside;
			WaitingFor = null;
			units = units.Concat (new Taxman[] { unit as Taxman }).ToArray ();
			// Once the unit is taken in, the base result is replaced with false.
			retval = false;
			updateLevel ();
			GameController.instance.UpdateGameState (GameState.unitfinished,unit, this);
			// The IconsController is fetched or added on demand, then rebuilt from the full units
			// list before the new unit animates in.
			icons = (IconsController)GetComponent (typeof (IconsController));
			if (!icons)
				icons = (IconsController)gameObject.AddComponent (typeof (IconsController));
			icons.Setup (units.Cast<Unit> ().ToArray (), new Vector2 (0, 100));
			icons.In (unit);
			break;
		}
		return retval;
	}

	public override int[] Cost {
		get {
			int[] cost = base.Cost;
			// With fewer than three Taxmen the cost is a six-entry array of zeros.
			if (units.Length < 3)
				cost = new int[6];
			return cost;
		}
	}

	public override void UpdateButtonState (GameObject button)
	{
		bool inact = true;
		switch (button.name) {
		case "btn_up":
			if (LevelMax == 1)
				button.active = Level != LevelMax;
			else
				inact = true;
			button.active = false;
			break;
		case "btn_add":
			// Add is disabled at three Taxmen; delete is disabled when there are none.
			inact = units.Length >= 3;
			break;
		case "btn_del":
			inact = units.Length <= 0;
			break;
		}
		button.transform.FindChild ("inact").active = inact;
		((Button)button.GetComponent (typeof (Button))).interactable = !inact;
	}

	public override void BuildingClick (GameObject ob)
	{
		// With no staff, the click goes straight to the base class and sets btn_add, so the unit
		// that starts work is added.
		if (units.Length == 0) {
			base.BuildingClick (ob);
			cmd = "btn_add";
		} else
			ShowUI = !ShowUI;
	}

	public override void OnWayPointConnect ()
	{
		int i;
		WayPoint[] wps = ConnectedPoint.ConnectedWayPoints;
		// Example: two connected waypoints with indices 7 and 9 give [-1, 7, 9], and ResDropPoint
		// is reset to 0.
		_avaliablePoints = new int[wps.Length + 1];
		_avaliablePoints [0] = -1;
		ResDropPoint = 0;
		for (i=0; i<wps.Length; i++)
			_avaliablePoints [i + 1] = wps [i].Index;
	}

	public virtual void updateLevel ()
	{
		UpdateState = null;
		InfoProgressHook = null;
		// updateState runs only while at least one Taxman works; the animation switches between
		// mint and Idle to match.
		if (units.Length > 0) {
			UpdateState = updateState;
			animator.Play ("mint");
		} else
			animator.Play ("Idle");
		InfoProgressHook = updateProgress;
	}

	public virtual void updateState ()
	{
		WayPoint wp = null;
		// With the alternative animation, a building connected at the drop waypoint stops
		// production and resets time to 0. The drop waypoint is either the fixed one chosen by
		// _resDropPoint or the nearest connected waypoint within 150 of ConnectedPoint.
		if (building.AlternativeResGenAnim) {
			wp = null;
			BuildingComponent bc = null;
			if (_resDropPoint != 0) {
				wp = WayPointsController.instance.GetByIndex (_avaliablePoints [_resDropPoint]);
				if (wp != null)
					bc = BuildingsController.instance.GetConnected (wp);
				if (bc != null) {
					time = 0;
					return;
				}
			} else {
				wp = WayPointsController.instance.GetNearestInRange (ConnectedPoint, 150);
				if (wp != null && WayPointsController.instance.Connected (wp, ConnectedPoint)) {
					bc = BuildingsController.instance.GetConnected (wp);
					if (bc != null) {
						time = 0;
						return;
					}
				}
			}

		}
		time += Time.deltaTime;
		if (time > 10) {
			// Subtracting 10 instead of resetting keeps the overshoot: 10.3 becomes 0.3.
			time -= 10;
			
			if (!building.AlternativeResGenAnim)
				UIAnim.instance.ResourceFly (Res, this, true, 5);
			else
				StartCoroutine (GameController.instance.AlternativeDropResources ("restree", this, Res, wp));
		}
		// The highlight starts once per cycle after 9 seconds; the flag clears after time wraps
		// below 9.
		if (time > 9 && !highlighted) {
			highlighted = true;
			StartCoroutine (BuildingsController.instance.HighlightObject (gameObject, true));
		} else if (time < 9 && highlighted)
			highlighted = false;
	}

	public virtual int[] Res {
		get {
			// Example: three Taxmen give 45 gold, or 90 under the buildings_x2 bonus, placed at
			// resource index 4.
			int gold = units.Length * 15;
			int factor = BonusController.instance.IsActiveBonus (BonusType.buildings_x2) ? 2 : 1;
			return new int[] { 0, 0, 0, 0, gold * factor, 0 };
		}
	}

	public override string GetInfoDesc ()
	{
		// The text depends on which UI button is hovered; with none hovered and no staff, the text
		// is empty.
		if (overUIbtn && overUIbtn.name == "btn_add")
			return "NeedUnit";
		if (overUIbtn && overUIbtn.name == "btn_del")
			return "FreeUnit";
		if (overUIbtn && overUIbtn.name == "btn_up")
			return base.GetInfoDesc ();
		if (units.Length == 0)
			return string.Empty;
		return base.GetInfoDesc ();
	}

	public override string GetInfoDescValue (string val)
	{
		if (val == "%gen") {
			return iUI.instance.ResourcesToString (Res);
		}
		return base.GetInfoDescValue (val);
	}

	public virtual void updateProgress (Slider slider)
	{
		StartCoroutine (updateProgressAnim (slider));
	}

	public virtual IEnumerator updateProgressAnim (Slider slider)
	{
		// Updates the slider every frame until it is hidden or another building becomes active.
		for (;;) {
			slider.value = time / 10;
			yield return null;
			if (!slider.active || GameController.instance.activeBuilding != this) {
				break;
			}
		}
	}

	public virtual int ResDropPoint {
		get { return _resDropPoint; }
		set {
			if (_resDropPoint == value)
				return;
			_resDropPoint = value;
		}
	}

	public virtual int[] AvaliablePoints {
		get { return _avaliablePoints; }
	}

	public override bool SetAttribute (string k, string v)
	{
		bool retval = true;
		// Only the ResDropPoint key is recognised; any other key returns false.
		switch (k) {
		case "ResDropPoint":
			_resDropPoint = UnityScript.Lang.UnityBuiltins.parseInt (v);
			break;
		default:
			retval = false;
			break;
		}
		return retval;
	}

	public override System.Collections.Generic.Dictionary<string, string> GetAttributes ()
	{
		System.Collections.Generic.Dictionary<string, string> vals = new System.Collections.Generic.Dictionary<string, string> ();
		vals ["ResDropPoint"] = _resDropPoint.ToString ();
		return vals;
	}

	public override bool UpdateStatusIcon ()
	{
		base.UpdateStatusIcon ();
		// The build icon is cleared, and a fire icon is kept with an early return. Otherwise
		// addworker shows while Level is not negative, the bank is accessible and fewer than three
		// Taxmen work here; both return paths give false.
		if (CurrentStatus == StatusIconType.build)
			CurrentStatus = StatusIconType.none;
		else if (CurrentStatus == StatusIconType.fire)
			return false;
		if (Level >= 0 && isAccessible && units.Length < 3)
			CurrentStatus = StatusIconType.addworker;
		return false;
	}
}
