/*
 * Builds one sprite icon per distinct unit type for a group of units, placed under a child root
 * that is created on first use. It then keeps each icon's visibility, count badge and horizontal
 * position in step with how many of that type are currently at rest. Setup destroys the previous
 * icon objects, groups the units by type into UnitIcon entries and ends by calling Sort; In and
 * Out only call Sort. Sort recounts every entry, records in AllHome whether each unit it checked
 * was counted, shows only icons with a nonzero count and centres the shown ones 50 units apart.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine.UI;

[Serializable]
public class UnitIcon{

	/// <summary>
	/// Units grouped under this icon; the first element's type decides which group later units of
	/// the same type join.
	/// </summary>
	public Unit[] u;
	public Transform t;
	/// <summary>
	/// Number of units in u that the last Sort counted as at rest; zero hides the icon, and the
	/// badge shows only from two up.
	/// </summary>
	public int count;
}

[Serializable]
public class IconsController: MonoBehaviour{
	

	private UnitIcon[] icons = new UnitIcon[]{};
	/// <summary>
	/// Set by Sort: true unless some unit of a listed type was not in its resting state.
	/// </summary>
	private bool _allHome;
	public virtual bool AllHome(){
		return _allHome;
	}
	/// <summary>
	/// Parent of all icon objects; Setup creates it on first use at the given position, and
	/// OnDestroy destroys it.
	/// </summary>
	public Transform root;

	public virtual void Setup(Unit[] units, Vector2 pos){
	    foreach (var u in icons) {
	        if ((u != null) && u.t)Destroy(u.t.gameObject);
	    }        
		// Null or empty input returns once the old icon objects are destroyed, before icons is
		// replaced and before Sort runs.
		if (((units == null) || RuntimeServices.op_Equality(units, new Unit[]{}))) return;
		icons = new UnitIcon[]{};
		string[] names = new string[]{};
		foreach (Unit ut in units) {
			string name = string.Empty;
			// Index into Res.instance.unitIcons; types given no explicit index use sprite 0.
			int image = 0;
			Type t = UnityRuntimeServices.GetTypeOf(ut);
			if (RuntimeServices.EqualityOperator(t, typeof(Worker))) {
				name = "worker";
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Aerin))) {
				name = "aerin";
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Griffin))) {
				name = "griffin";
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Tillian))) {
				name = "tillian";
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Taxman))) {
				name = "taxman";
				image = 1;
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Soldier))) {
				name = "soldier";
				image = 2;
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Doctor))) {
				name = "doctor";
				image = 3;
			}
			else if (RuntimeServices.EqualityOperator(t, typeof(Counselor))) {
				name = "counselor";
			}
			// Units whose exact runtime type is none of the listed ones are logged and get no
			// icon; the checks compare types for equality, so subclasses also land here.
			if (name == string.Empty) {
				Debug.LogWarning("Unknown unit icon");
			}
			else {
				if (!root) {
					root = new GameObject("unitIcons").transform;
					root.SetParent(transform);
					root.localPosition = pos;
					// Z is set to -100 after placing at pos, because assigning the Vector2 to
					// localPosition leaves z at 0.
					root.localPosition = new Vector3(root.localPosition.x, root.localPosition.y, -100);
				}
				// names holds the type names that already have an icon, so the first unit of a
				// type creates the icon and later units join its entry.
				if (!axiTools.Contains((UnityScript.Lang.Array)names, name)) {
					names = (string[])RuntimeServices.AddArrays(typeof(string), names, new string[]{name});
					GameObject uc = (GameObject)Instantiate(Res.instance.prefabUnitIconNew);
					uc.name = name;
					uc.GetComponent<SpriteRenderer>().sprite = Res.instance.unitIcons[image];
					uc.transform.SetParent(root);
					UnitIcon ui = new UnitIcon();
					ui.u = new Unit[]{ut};
					ui.t = uc.transform;
					icons = (UnitIcon[])RuntimeServices.AddArrays(typeof(UnitIcon), icons, new UnitIcon[]{ui});
				}
				else {
			        foreach (var ui in icons) {
						// The existing entry is found by lowercasing its first unit's type name
						// and comparing it with name; a type named Worker gives "worker".
						if (UnityRuntimeServices.GetTypeOf(ui.u[0]).ToString().ToLower() == name) {
							ui.u = (Unit[])RuntimeServices.AddArrays(typeof(Unit), ui.u, new Unit[]{ut});
							if (ui.t){
								ui.t.FindChild("count").gameObject.active = true;
								ui.t.FindChild("count").GetChild(0).GetComponent<Text>().text = ui.count.ToString();
							}
						}
			        }
				}
			}
		}
		Sort();
	}
	
	public virtual void In(Unit unit){
		Sort();
	}
	
	public virtual void Out(Unit unit){
		Sort();
	}

	public virtual void Sort(){
	    _allHome = true;
		BuildingComponent building = (BuildingComponent)this.GetComponentInParent(typeof(BuildingComponent));
	    foreach (var ui in icons) {
	        // Counts are rebuilt from zero on each call, so they reflect only the units' current
	        // states.
	        ui.count = 0;
	    }
	    
	    foreach (var ui in icons) {
		    foreach (var uaa in ui.u) {
				Type t = UnityRuntimeServices.GetTypeOf(uaa);
				if (RuntimeServices.EqualityOperator(t, typeof(Worker))) {
					Worker worker = uaa as Worker;
					// A worker counts in Wait or Inside only when its ownbuilding is the
					// BuildingComponent found among this object's parents; otherwise it clears
					// _allHome.
					if ((worker.ownbuilding == building) && ((worker.CurrentState == Worker.State.Wait) || (worker.CurrentState == Worker.State.Inside))) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Aerin))) {
					Aerin worker = uaa as Aerin;
					if (worker.CurrentState == Aerin.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Griffin))) {
					Griffin worker = uaa as Griffin;
					if (worker.CurrentState == Griffin.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Tillian))) {
					Tillian worker = uaa as Tillian;
					if (worker.CurrentState == Tillian.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Taxman))) {
					Taxman worker = uaa as Taxman;
					// Taxman, like Worker, also counts while Inside, but without the building
					// check.
					if ((worker.CurrentState == Taxman.State.Wait) || (worker.CurrentState == Taxman.State.Inside)) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Soldier))) {
					Soldier worker = uaa as Soldier;
					if (worker.CurrentState == Soldier.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Doctor))) {
					Doctor worker = uaa as Doctor;
					if (worker.CurrentState == Doctor.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
				else if (RuntimeServices.EqualityOperator(t, typeof(Counselor))) {
					Counselor worker = uaa as Counselor;
					if (worker.CurrentState == Counselor.State.Wait) {
						ui.count++;
					}
					else {
						_allHome = false;
					}
				}
		    }
	    }
	    
		int real = 0;
		
	    foreach (var ui in icons) {
	        if ((ui != null) && ui.t){
				// An icon with count 0 is hidden; real counts the shown icons for the layout
				// below.
				ui.t.gameObject.active = ui.count > 0;
				ui.t.FindChild("count").gameObject.active = ui.count > 1;
				ui.t.FindChild("count").GetChild(0).GetComponent<Text>().text = ui.count.ToString();
				real += (ui.t.gameObject.active ? 1 : 0);
			}
	    }
	    
		float stepUI = 50;
		int pos = 0;
    	// The offset centres the row: for 3 shown icons it is -3*25+25 = -50, giving x positions
    	// -50, 0 and 50.
    	int offUI = (-real * ((int)(stepUI / 2))) + (int)(stepUI / 2);
	    foreach (var ui in icons) {
	        // Hidden icons keep their old position and do not take up a slot, because pos only
	        // advances for icons that are shown.
	        if ((ui != null) && ui.t && ui.t.gameObject.active){
				ui.t.localPosition = new Vector2(offUI + ((pos++) * ((int)(stepUI))), 0);
			}
	    }
	}

	public virtual void OnDestroy(){
		// Destroying root also removes every icon object parented to it.
		if (root)Destroy(root.gameObject);
	}
	public virtual void Main(){}
}
