/*
 * Runs level-specific tutorial hints that point arrows at buildings or screen spots and wait for
 * the player. Check receives game-state events with a parameter array and, by level name and
 * event, calls one of the L-numbered steps. Those steps look up buildings or positions and call a
 * Show overload. Every overload starts the Show coroutine, which fills and opens the window,
 * spawns arrows, then waits for a click on a target, any click, or ownbreak. It then runs the
 * chained step and hands the arrows to DestroyArrow. triggers and DelStack hold per-level progress
 * and are cleared by Reset; dontShowAgain silences Check, Show, L01_4 and L07_6.
 */
using UnityEngine;
using System;
using System.Runtime.Remoting;
using UnityEngine.UI;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Tutorial : MonoBehaviour
{
/// <summary>
/// Set in Awake, so the component whose Awake ran last is the one other code reaches.
/// </summary>
[System.NonSerialized]
public static Tutorial instance;

/// <summary>
/// Set by DontShowAgainAgree; Check, the Show coroutine, L01_4 and L07_6 return at once while it is
/// true, and no chained step runs.
/// </summary>
public bool dontShowAgain = false;

/// <summary>
/// The tutorial window under the iUI root; its active flag is isShown, and SetOrientation moves and
/// mirrors its parent.
/// </summary>
private Transform root;

/// <summary>
/// Buildings of the hint currently open; set by Show and emptied by Close.
/// </summary>
private BuildingComponent[] _blocked = new BuildingComponent[0];

/// <summary>
/// Arrows of the hint on screen; L02_3_rotateArrow and the L07_6 callback index into it. Close and
/// UIPanel_BP_Click empty it without destroying anything, since DestroyArrow destroys from its own
/// array.
/// </summary>
private GameObject[] _arrows = new GameObject[0];

/// <summary>
/// While true, the waiting loop in Show and the click wait in DestroyArrow stop. Show pulses it for
/// one frame to end an older hint, DestroyArrow clears it, and Reset, DontShowAgainAgree,
/// closeFromUIButton, L03_4 and L07_6 set it to end the open hint.
/// </summary>
private bool ownbreak = false;

/// <summary>
/// Counts L02_2 runs; Check only calls L02_2 while this is zero, so that hint shows once per Reset.
/// </summary>
private int UnitBack = 0;

private bool BonusReady = false;

/// <summary>
/// Per-level list of buildings whose meaning depends on the level: the second restree on level 1,
/// the upgraded Field on level 3 (its length doubles as a step counter), the tavern on level 4,
/// burning buildings and then upgraded WorkerHouses on level 5, and the returning bandit on level
/// 8.
/// </summary>
private BuildingComponent[] DelStack;

private bool itempickup = false;

/// <summary>
/// One-shot flags per level. On levels 5 and 7 the array length is also a step counter: level 5
/// starts at 2 and grows to 3 and 4, and level 7 starts at 0, becomes 1 in Check and 2 in L07_6.
/// </summary>
private bool[] triggers;

/// <summary>
/// False only when the level is "mslevel2", as set in Reset.
/// </summary>
private bool L02_ResDropped = false;

private int L02_Herbs = 0;

private bool L03_ResGen = false;

private bool L03_BuildFarm = false;

private bool L03_Resources40 = false;

private BuildingComponent L03_waitForPit = null;

private bool L01_WorkerHouse = false;

private bool L01_resalchemy;

private int L03_bp = 0;

private bool L03_resCrystal = false;

private int L05_ground_fire = 0;

/// <summary>
/// The object a Show(text, GameObject, next) hint points at; DestroyArrow keeps the arrows until
/// UIPanel_BP_Click reports this object.
/// </summary>
public GameObject UIButton = null;

/// <summary>
/// Result of the last UIPanel_BP_Click comparison; it stays set until the next call.
/// </summary>
private bool UIButtonClicked = false;

/// <summary>
/// Set by BlockAll, cleared by UnblockAll or two frames after DontShowAgainAgree.
/// </summary>
private bool _blockAll = false;

public virtual void Awake()
    {
        instance = this;
    }

public virtual void Start()
    {
        // root must be found before Reset, because Reset reads isShown, which uses root.
        root = iUI.instance.root.FindChild("Tutorial/root");
		// The click label's current text serves as its own lookup key, so it is replaced by the
		// translation once.
		var t = root.FindChild("window/click").GetComponent(typeof(Text)) as Text;
		t.text = LanguageManager_js.GetText(t.text);
        Reset();
    }

/// <summary>
/// Returns all level progress to its start values; Check's start branch then sets triggers and
/// DelStack for the level where needed.
/// </summary>
public virtual void Reset()
    {
        _blocked = new BuildingComponent[0];
        UnitBack = 0;
        BonusReady = false;
        DelStack = new BuildingComponent[0];
        triggers = new bool[0];
        L01_WorkerHouse = false;
        // Starts true, unlike its field initializer.
        L01_resalchemy = true;
        L02_ResDropped = GameController.instance.LevelName != "mslevel2";
        L02_Herbs = 0;
        L03_ResGen = false;
        L03_BuildFarm = false;
        L03_Resources40 = false;
        L03_waitForPit = null;
        L03_resCrystal = false;
        L03_bp = 0;
        L05_ground_fire = 0;
        // A hint already on screen is told to end its waiting loop, so its arrows are removed.
        if (isShown) ownbreak = true;
    }

/// <summary>
/// L01_3, L01_4 and L07_6 poll this to wait until the window is hidden, so hints do not overlap.
/// </summary>
public virtual bool isShown
	{
			get
			{
				return root.active;
			}
	}

/// <summary>
/// Answers false for any building; DestroyArrow consults it before it accepts a clicked target.
/// </summary>
public virtual bool Blocked(BuildingComponent b)
    {
        return false;
    }

/// <summary>
/// Coroutine run per game event. param carries the building for delete, upgrade, fire and
/// bandit-return events, a Worker for unitback, a Worker and a building for unitfinished, an Item
/// for itempickup, and a name for showhiddentask. Events wait here while a cinema plays, so a hint
/// never opens during one.
/// </summary>
public virtual IEnumerator Check(GameState gs, object[] param)
    {
        if (dontShowAgain) yield break;
        while (CinemaController.instance.IsPlaying)
        {
            yield return null;
        }
        BuildingComponent b = null;
        {
		    GameState state = gs;
		    // Opens each level's first hint. Level 5 only prepares its two flags, and level 10
		    // uses L10_1.
		    if (state == GameState.start)
		    {
		        if (GameController.instance.LevelName == "mslevel1")
		        {
		            // Stores the second restree in list order for L01_2; it is null, with a
		            // printed message, when fewer than two exist.
		            DelStack = new BuildingComponent[]{GetBuilding("restree", 1)};
		            // On level 1, triggers[0] guards L01_2 and triggers[1] guards L01_4.
		            triggers = new bool[]{true, true};
		            L01_1();
		        }
		        else
		        {
		            if (GameController.instance.LevelName == "mslevel2") L02_1(); else if (GameController.instance.LevelName == "mslevel3")
		            {
		                triggers = new bool[]{true};
		                L03_1();
		            }
		            else
		            {
		                if (GameController.instance.LevelName == "mslevel4") L04_1(); else if (GameController.instance.LevelName == "mslevel5") triggers = new bool[]{true, true}; else if (GameController.instance.LevelName == "mslevel6") L06_1(); else if (GameController.instance.LevelName == "mslevel7") L07_3(); else if (GameController.instance.LevelName == "mslevel10")
		                {
		                    triggers = new bool[]{true};
		                    L10_1();
		                }
		                else
		                {
		                    if (GameController.instance.LevelName == "mslevel8") L08_1();
		                }
		            }
		        }
		    }
		    else
		    {
		        if (state == GameState.stop)
		        {
		            yield break;
		        }
		        if (state == GameState.buildingdelete)
		        {
		            b = param[0] as BuildingComponent;
		            if (GameController.instance.LevelName == "mslevel1")
		            {
		                // Fires when the list from GetBuildingAll holds exactly one restree; L01_3
		                // then waits for the open hint to close before pointing at berry bushes.
		                if (b.building.Name == "restree" && GetBuildingAll("restree").Length == 1) StartCoroutine_Auto(L01_3());
		            }
		            else
		            {
		                // Level 5 step counter: a rockmountain delete moves triggers from length 2
		                // to 3, which the unitback branch then waits for.
		                if (GameController.instance.LevelName == "mslevel5" && b.building.Name == "rockmountain" && triggers.Length == 2) triggers = (bool[])RuntimeServices.AddArrays(typeof(bool), triggers, new bool[]{true});
		            }
		        }
		        else
		        {
		            if (state == GameState.buildingupgrade)
		            {
		                b = param[0] as BuildingComponent;
		                if (GameController.instance.LevelName == "mslevel1")
		                {
		                    // triggers[0] is cleared inside L01_2, so only the first WorkerHouse
		                    // upgrade shows it.
		                    if (b.building.Name == "WorkerHouse" && triggers[0]) L01_2();
		                }
		                else
		                {
		                    if (GameController.instance.LevelName == "mslevel3")
		                    {
		                        if (b.building.Name == "Main")
		                        {
		                            // Main upgrades show L03_2 only before any Field has been
		                            // recorded.
		                            if (DelStack.Length == 0) L03_2();
		                        }
		                        else
		                        {
		                            // The first Field upgrade is stored, so DelStack length 1
		                            // marks this step as done.
		                            if (DelStack.Length == 0 && b.building.Name == "Field")
		                            {
		                                DelStack = new BuildingComponent[]{param[0] as BuildingComponent};
		                                L03_3();
		                            }
		                            else
		                            {
		                                if (DelStack.Length == 1 && b == DelStack[0])
		                                {
		                                    // A second upgrade of the same Field duplicates the
		                                    // entry, making the length 2, so none of these three
		                                    // branches fire again; L03_4 then chains L03_5.
		                                    DelStack = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), DelStack, new BuildingComponent[]{DelStack[0]});
		                                    StartCoroutine_Auto(L03_4());
		                                }
		                            }
		                        }
		                    }
		                    else
		                    {
		                        if (GameController.instance.LevelName == "mslevel4")
		                        {
		                            // An upgrade of the first bridge shows L04_2, which stores the
		                            // tavern; a tavern upgrade at Level 0 shows L04_3, which reads
		                            // that stored tavern.
		                            if (b == GetBuilding("bridge", 0)) L04_2(); else if (b.building.Name == "tavern" && b.Level == 0) L04_3();
		                        }
		                        else
		                        {
		                            if (GameController.instance.LevelName == "mslevel5")
		                            {
		                                // The else belongs to the Level == 1 test, so both
		                                // branches concern WorkerHouse upgrades only.
		                                if (b.building.Name == "WorkerHouse") if (b.Level == 1)
		                                {
		                                    // DelStack was emptied once the third fire was seen;
		                                    // the second WorkerHouse upgraded at Level 1 brings it
		                                    // to length 2 and shows L05_5.
		                                    DelStack = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), DelStack, new BuildingComponent[]{b});
		                                    if (DelStack.Length == 2) L05_5();
		                                }
		                                else
		                                {
		                                    // triggers[1] makes the Level 2 WorkerHouse hint show
		                                    // once.
		                                    if (b.Level == 2 && triggers[1])
		                                    {
		                                        triggers[1] = false;
		                                        L05_7();
		                                    }
		                                }
		                            }
		                            else
		                            {
		                                if (GameController.instance.LevelName == "mslevel6")
		                                {
		                                    // No flag guards this, so each Barrack upgrade shows
		                                    // L06_2 again.
		                                    if (b.building.Name == "Barrack") L06_2();
		                                }
		                                else
		                                {
		                                    if (GameController.instance.LevelName == "mslevel7")
		                                    {
		                                        if (b.building.Name == "Sawmill") L07_4();
		                                    }
		                                    else
		                                    {
		                                        // triggers[0] limits the Level 1 market hint to one
		                                        // showing.
		                                        if (GameController.instance.LevelName == "mslevel10") if (b.building.Name == "market" && b.Level == 1 && triggers[0])
		                                        {
		                                            triggers[0] = false;
		                                            L10_2();
		                                        }
		                                    }
		                                }
		                            }
		                        }
		                    }
		                }
		            }
		            else
		            {
		                if (state == GameState.unitidle)
		                {
		                    yield break;
		                }
		                if (state == GameState.unitrun)
		                {
		                    yield break;
		                }
		                if (state == GameState.unitback)
		                {
		                    if (!GameController.instance.gameEnd && GameController.instance.LevelName == "mslevel2")
		                    {
		                        // The as-cast yields null for anything but a Worker, so only a
		                        // worker returning on level 2 opens L02_2, and only the first
		                        // time.
		                        if (UnitBack == 0 && (param[0] as Worker)) L02_2();
		                    }
		                    else
		                    {
		                        // Needs length 3, which the rockmountain delete sets; appending
		                        // makes 4, so L05_6 runs once.
		                        if (!GameController.instance.gameEnd && GameController.instance.LevelName == "mslevel5" && triggers.Length == 3)
		                        {
		                            triggers = (bool[])RuntimeServices.AddArrays(typeof(bool), triggers, new bool[]{true});
		                            L05_6();
		                        }
		                    }
		                }
		                else
		                {
		                    if (state == GameState.unitreached)
		                    {
		                        yield break;
		                    }
		                    if (state == GameState.unitfinished)
		                    {
		                        if (GameController.instance.LevelName == "mslevel7")
		                        {
		                            b = param[1] as BuildingComponent;
		                            // Length 0 means the Sawmill hint was not yet shown. Growing
		                            // to 1 both blocks a repeat and enables L07_6.
		                            if (triggers.Length == 0 && b.building.Name == "Sawmill" && (param[0] as Worker).CurrentState == Worker.State.Inside)
		                            {
		                                triggers = (bool[])RuntimeServices.AddArrays(typeof(bool), triggers, new bool[]{true});
		                                L07_5();
		                            }
		                        }
		                    }
		                    else
		                    {
		                        if (state == GameState.timelimit)
		                        {
		                            yield break;
		                        }
		                        if (state == GameState.itempickup)
		                        {
		                            // The as-cast assumes param[0] is an Item; only one with id
		                            // "papers" shows L08_2.
		                            if (GameController.instance.LevelName == "mslevel8" && (param[0] as Item).id == "papers") L08_2();
		                        }
		                        else
		                        {
		                            if (state == GameState.collectresources)
		                            {
		                                yield break;
		                            }
		                            if (state == GameState.itemcraftcollect)
		                            {
		                                yield break;
		                            }
		                            if (state == GameState.spendresources)
		                            {
		                                yield break;
		                            }
		                            if (state == GameState.dialogevent)
		                            {
		                                yield break;
		                            }
		                            if (state == GameState.taskcomplete)
		                            {
		                                yield break;
		                            }
		                            if (state == GameState.showhiddentask)
		                            {
		                                if (GameController.instance.LevelName == "mslevel1")
		                                {
		                                    print(param[0]);
		                                    // Compared through RuntimeServices, so a string param
		                                    // equal to "WorkerHouse" matches.
		                                    if (RuntimeServices.EqualityOperator(param[0], "WorkerHouse")) L01_5();
		                                }
		                            }
		                            else
		                            {
		                                if (state == GameState.readytostart)
		                                {
		                                    yield break;
		                                }
		                                if (state == GameState.bonusactivate)
		                                {
		                                    yield break;
		                                }
		                                if (state == GameState.bonusready)
		                                {
		                                    // triggers[0] is cleared after showing, so the bonus
		                                    // hint appears once on level 3.
		                                    if (GameController.instance.LevelName == "mslevel3" && triggers[0])
		                                    {
		                                        L03_6();
		                                        triggers[0] = false;
		                                    }
		                                }
		                                else
		                                {
		                                    if (state == GameState.fire)
		                                    {
		                                        b = param[0] as BuildingComponent;
		                                        if (GameController.instance.LevelName == "mslevel5")
		                                        {
		                                            // Collects burning buildings. At the third, L05_1
		                                            // receives this array and the field is then replaced
		                                            // by a new empty one, so the shown array is not
		                                            // changed. For example, fires on A, B and C show one
		                                            // hint pointing at all three.
		                                            DelStack = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), DelStack, new BuildingComponent[]{b});
		                                            if (DelStack.Length == 3)
		                                            {
		                                                L05_1();
		                                                DelStack = new BuildingComponent[0];
		                                            }
		                                        }
		                                    }
		                                    else
		                                    {
		                                        if (state == GameState.firestop)
		                                        {
		                                            // The first fire stop on level 5 shows L05_3;
		                                            // triggers[0] blocks repeats.
		                                            if (GameController.instance.LevelName == "mslevel5" && triggers[0])
		                                            {
		                                                triggers[0] = false;
		                                                L05_3();
		                                            }
		                                        }
		                                        else
		                                        {
		                                            if (state == GameState.banditreturn)
		                                            {
		                                                // Only the second bandit in list order counts, and
		                                                // only while DelStack is empty, so L06_3 shows once.
		                                                if (GameController.instance.LevelName == "mslevel8" && DelStack.Length == 0 && GetBuilding("bandit", 1) == (param[0] as BuildingComponent))
		                                                {
		                                                    print(90);
		                                                    DelStack = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), DelStack, new BuildingComponent[]{param[0] as BuildingComponent});
		                                                    L06_3();
		                                                }
		                                            }
		                                            else Debug.Log("Unknown gamestate: " + gs);
		                                        }
		                                    }
		                                }
		                            }
		                        }
		                    }
		                }
		            }
		        }
		    }
		}
    }

/// <summary>
/// Scans BuildingsController's list in order, keeps exact name matches, and returns the one at pos.
/// For three "restree" entries, pos 1 returns the second; a negative pos or pos ≥ 3 prints a
/// message and returns null.
/// </summary>
public virtual BuildingComponent GetBuilding(string name, int pos)
    {
		BuildingComponent[] found = new BuildingComponent[0];
		int i = 0;
		BuildingComponent[] all = BuildingsController.instance.Buildings;
		for (int count = all.Length; i < count; i++) if (all[i].building.Name == name) found = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), found, new BuildingComponent[]{all[i]});
		BuildingComponent result;
		if (pos >= 0 && pos < found.Length) result = found[pos]; else
		{
		    print("building \"" + name + "\" not found");
		    result = null;
		}
		return result;
    }

/// <summary>
/// Every building with that exact name, in list order; an empty array when none match.
/// </summary>
public virtual BuildingComponent[] GetBuildingAll(string name)
    {
		BuildingComponent[] found = new BuildingComponent[0];
		int i = 0;
		BuildingComponent[] all = BuildingsController.instance.Buildings;
		for (int count = all.Length; i < count; i++) if (all[i].building.Name == name) found = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), found, new BuildingComponent[]{all[i]});
		return found;
    }

/// <summary>
/// Like the name-only version, but a building must also have exactly this Level.
/// </summary>
public virtual BuildingComponent[] GetBuildingAll(string name, int level)
    {
		BuildingComponent[] found = new BuildingComponent[0];
		int i = 0;
		BuildingComponent[] all = BuildingsController.instance.Buildings;
		for (int count = all.Length; i < count; i++) if (all[i].building.Name == name && all[i].Level == level) found = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), found, new BuildingComponent[]{all[i]});
		return found;
    }

/// <summary>
/// type is used only for its runtime type; each building of the same type and Level is returned.
/// </summary>
public virtual BuildingComponent[] GetBuildingAll(BuildingComponent type, int level)
    {
		BuildingComponent[] found = new BuildingComponent[0];
		int i = 0;
		BuildingComponent[] all = BuildingsController.instance.Buildings;
		for (int count = all.Length; i < count; i++) if (RuntimeServices.EqualityOperator(UnityRuntimeServices.GetTypeOf(all[i]), UnityRuntimeServices.GetTypeOf(type)) && all[i].Level == level) found = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), found, new BuildingComponent[]{all[i]});
		return found;
    }

/// <summary>
/// Places an arrow prefab under the iUI root at pos as local coordinates. It is flipped vertically
/// when pos.y &gt; 290: (260, 310) gives scale.y −1, while (260, 200) keeps 1.
/// </summary>
public virtual GameObject NewArrow(Vector2 pos)
    {
        int orientation = pos.y > 290 ? -1 : 1;
        Transform arrow = ((GameObject)(UnityEngine.Object.Instantiate(Res.instance.tutorialArrow))).transform;
        arrow.SetParent(iUI.instance.root);
        arrow.localPosition = pos;
		Vector3 scale = arrow.localScale;
		scale.y = orientation;
        arrow.localScale = scale;
        // Taking InfoPanel's sibling index puts the arrow just before it, so the panel is drawn
        // over the arrow.
        arrow.SetSiblingIndex(iUI.instance.InfoPanel.GetSiblingIndex());
        return arrow.gameObject;
    }

public virtual void Show(string text, Vector3[] pos, Action next)
    {
        // Position mode: one arrow per point, and any click ends the hint.
        StartCoroutine_Auto(Show(text, new BuildingComponent[0], pos, next, null));
    }

public virtual void Show(string text, Vector2 pos, Action next)
    {
        // The z is forced to 0; a point equal to the origin would fall to building mode in Show
        // and close at once.
        StartCoroutine_Auto(Show(text, new BuildingComponent[0], new Vector3[]{new Vector3(pos.x, pos.y, 0)}, next, null));
    }

public virtual void Show(string text, BuildingComponent b, Action next)
    {
        // Vector3.zero as the only point makes Show use building mode, so the hint waits for a
        // click on b.
        StartCoroutine_Auto(Show(text, new BuildingComponent[]{b}, new Vector3[]{Vector3.zero}, next, null));
    }

public virtual void Show(string text, GameObject go, Action next)
    {
        // Points at go's position. UIButton is set after the coroutine's first part runs, and
        // DestroyArrow then keeps the arrows until that object is reported clicked.
        StartCoroutine_Auto(Show(text, new BuildingComponent[0], new Vector3[]{go.transform.position}, next, null));
        UIButton = go;
    }

/// <summary>
/// Building mode with several targets; a click on any one of them ends the hint.
/// </summary>
public virtual void Show(string text, BuildingComponent[] bb, Action next)
    {
        StartCoroutine_Auto(Show(text, bb, new Vector3[]{Vector3.zero}, next, null));
    }

public virtual void Show(string text, Transform t, Action next, Action f)
    {
        // f is called every frame while the hint waits, as L07_6 uses to move arrows and end the
        // hint.
        StartCoroutine_Auto(Show(text, new BuildingComponent[0], new Vector3[]{t.transform.position}, next, f));
    }

/// <summary>
/// Core hint routine; the public overloads wrap it. Building mode ends when a target is clicked or
/// has been destroyed, and position mode ends on any left mouse release. Either mode also ends when
/// ownbreak is set.
/// </summary>
public virtual IEnumerator Show(string text, BuildingComponent[] bb, Vector3[] p, Action next, Action f)
    {
        if (dontShowAgain) yield break;
        _blocked = bb;
        ((Text)(root.FindChild("window/text").GetComponent(typeof(Text)))).text = LanguageManager_js.GetText("Tutorial." + text);
        GameObject[] arrows = new GameObject[0];
        int orientation = 1;
        // A non-zero first point selects position mode; the building overloads pass Vector3.zero
        // to select building mode.
        if (p.Length > 0 && p[0] != Vector3.zero)
        {
            int i = 0;
            Vector3[] points = p;
            int count = points.Length;
            while (i < count)
            {
                arrows = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), arrows, new GameObject[]{NewArrow((Vector2)points[i])});
                // A point with x < 0 and y < −100 mirrors the whole window. For example, (−50,
                // −150) gives −1, while (−50, −50) leaves it at 1.
                if (!(points[i].x >= 0) && !(points[i].y >= -100)) orientation = -1;
                i++;
            }
        }
        else
        {
            if (bb.Length > 0)
            {
                int i = 0;
                BuildingComponent[] targets = bb;
                // Destroyed or null targets get no arrow; a message is logged instead.
                for (int count = targets.Length; i < count; i++) if (!(bool)(targets[i])) Debug.Log("объект на который должен был указать туториал уже отсутствует"); else
                {
                    arrows = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), arrows, new GameObject[]{NewArrow(targets[i].InfoPos)});
                    // Same mirroring rule, with the y limit at −60 for a building's InfoPos.
                    if (!(targets[i].InfoPos.x >= 0)) if (!(targets[i].InfoPos.y >= -60)) orientation = -1;
                }
            }
            else
            {
                // With nothing to point at, the window closes and the chained step runs at once,
                // so a chain does not stall.
                Close();
                if (next != null) next();
                yield break;
            }
        }
        if (arrows.Length > 0)
        {
            // One frame of ownbreak ends the waiting loop of any older hint before this one takes
            // the window.
            ownbreak = true;
            yield return null;
            ownbreak = false;
        }
        root.active = true;
        _arrows = arrows;
        SetOrientation(orientation);
        // Skips a frame so the release that opened this hint is not counted as its answer.
        yield return null;
        bool find = false;
        BuildingComponent click_b = null;
        while (!ownbreak && !find)
        {
            bool btnUp = Input.GetMouseButtonUp(0);
            if (bb.Length > 0)
            {
                click_b = null;
                if (btnUp)
                {
                    // ClickAt is read one frame after the release.
                    yield return null;
                    find = false;
                    if ((bool)(clickManager.instance.ClickAt)) click_b = (BuildingComponent)(clickManager.instance.ClickAt.GetComponentInParent(typeof(BuildingComponent)));
                }
                int i = 0;
                BuildingComponent[] targets = bb;
                // A destroyed target ends the hint; otherwise the loop looks for the clicked
                // building among the targets.
                for (int count = targets.Length; i < count; i++) if (!(bool)(targets[i])) ownbreak = true; else if (targets[i] == click_b)
                {
                    find = true;
                    break;
                }
            }
            else
            {
                if (btnUp) ownbreak = true;
            }
            if (f != null) f();
            yield return null;
        }
        // The chained step runs before cleanup. DestroyArrow gets no buildings, so it only waits
        // for UIButton, and it skips Close when next is set, leaving the window to the chained
        // hint.
        if (next != null) next();
        StartCoroutine_Auto(DestroyArrow(arrows, new BuildingComponent[0], next));
    }

/// <summary>
/// Optionally waits for a click on one of bb, stopped by game end or ownbreak, then for UIButton.
/// It then clears ownbreak, destroys the arrows, and closes the window only when no chained step
/// follows.
/// </summary>
public virtual IEnumerator DestroyArrow(GameObject[] arrows, BuildingComponent[] bb, Action next)
    {
        if (bb.Length > 0)
        {
            GameObject click = clickManager.instance.ClickAt;
            bool find = false;
            do
            {
                click = clickManager.instance.ClickAt;
                find = false;
                if ((bool)(click))
                {
                    BuildingComponent click_b = (BuildingComponent)(click.GetComponentInParent(typeof(BuildingComponent)));
                    int i = 0;
                    BuildingComponent[] targets = bb;
                    for (int count = targets.Length; i < count; i++) if (targets[i] == click_b && !Blocked(targets[i]))
                    {
                        find = true;
                        break;
                    }
                }
                yield return null;
            }while (!find && !GameController.instance.gameEnd && !ownbreak);
        }
        // Unity's bool conversion also treats a destroyed button as gone, which ends this wait.
        while ((bool)(UIButton) && !UIButtonClicked)
        {
            yield return null;
        }
        // Cleared here so the next hint does not end on a stale flag.
        ownbreak = false;
        int j = 0;
        GameObject[] toDestroy = arrows;
        for (int count = toDestroy.Length; j < count; j++) UnityEngine.Object.Destroy(toDestroy[j]);
        if (next == null) Close();
        if (GameController.instance.gameEnd) yield break;
    }

/// <summary>
/// Returns true when no tutorial button is pending or ob is that button, and false otherwise. For
/// example, with UIButton A, ob B gives false and ob A gives true and clears the pending button.
/// </summary>
public virtual bool UIPanel_BP_Click(GameObject ob)
    {
        UIButtonClicked = (UIButton == ob);
        if (UIButtonClicked)
        {
            UIButton = null;
            _arrows = new GameObject[0];
        }
        return !(UIButton) || UIButtonClicked;
    }

/// <summary>
/// i = 1 puts the panel's parent at x −510 with x scale 1; i = −1 puts it at 510 mirrored. The text
/// and click labels take the same x scale, so under a mirrored parent the two −1 values cancel and
/// they read normally.
/// </summary>
public virtual void SetOrientation(int i)
    {
        int offset = i == 1 ? -510 : 510;
		RectTransform rect = (RectTransform)root.parent.GetComponent(typeof(RectTransform));
		Vector3 position = rect.localPosition;
		position.x = offset;
        rect.localPosition = position;
		Vector3 parentScale = root.parent.localScale;
		parentScale.x = i;
        root.parent.localScale = parentScale;
		Vector3 textScale = root.FindChild("window/text").localScale;
		textScale.x = i;
        root.FindChild("window/text").localScale = textScale;
		Vector3 clickScale = root.FindChild("window/click").localScale;
		clickScale.x = i;
        root.FindChild("window/click").localScale = clickScale;
    }

/// <summary>
/// Hides the window and forgets targets, arrows and the pending button; arrow objects are destroyed
/// only by DestroyArrow.
/// </summary>
public virtual void Close()
    {
        _blocked = new BuildingComponent[0];
        _arrows = new GameObject[0];
        UIButton = null;
        root.active = false;
    }

public virtual void DontShowAgain()
    {
        // Only opens the confirmation window; DontShowAgainAgree applies the choice.
        windowAreYouTutorial.instance.Show();
    }

/// <summary>
/// Stops all later hints, ends the open one's wait, hides the window, and clears _blockAll two
/// frames later.
/// </summary>
public virtual void DontShowAgainAgree()
    {
        dontShowAgain = true;
        ownbreak = true;
        Close();
        StartCoroutine_Auto(_UnblockAll());
    }

public virtual void BlockAll()
    {
        _blockAll = true;
    }

public virtual void UnblockAll()
    {
        _blockAll = false;
    }

public virtual IEnumerator _UnblockAll()
    {
        yield return null;
        yield return null;
        _blockAll = false;
    }

public virtual void closeFromUIButton()
    {
        // Ends the open hint's wait just as a click would.
        ownbreak = true;
    }

public virtual void L01_1()
    {
        BuildingComponent[] bb = GetBuildingAll("WorkerHouse", 0);
        Show("L01_1", bb, null);
    }

public virtual void L01_2()
    {
        triggers[0] = false;
        BuildingComponent tree = GetBuilding("restree", 0);
        // Points at the restree stored at level start, or at the first restree if that one is
        // gone; nothing shows when no restree exists.
        if ((bool)(tree)) Show("L01_2", !(bool)(DelStack[0]) ? tree : DelStack[0], null);
    }

/// <summary>
/// Waits for the open hint to close so the berry bush hint does not replace it.
/// </summary>
public virtual IEnumerator L01_3()
    {
        while (isShown)
        {
            yield return null;
        }
        BuildingComponent[] berries = GetBuildingAll("berrybush");
        Show("L01_3", berries, null);
    }

/// <summary>
/// Runs only on level 1, only while triggers[1] is set, and only if a resalchemy building exists,
/// which then clears the flag.
/// </summary>
public virtual IEnumerator L01_4()
    {
        if (dontShowAgain) yield break;
        if (GameController.instance.LevelName != "mslevel1") yield break;
        if (!triggers[1]) yield break;
        while (isShown)
        {
            yield return null;
        }
        BuildingComponent alchemy_2 = GetBuilding("resalchemy", 0);
        if ((bool)(alchemy_2))
        {
            triggers[1] = false;
            Show("L01_4", alchemy_2, null);
        }
    }

public virtual void L01_5()
    {
        // y is 310, above 290, so NewArrow flips this arrow.
        Show("L01_5", new Vector2(260, 310), null);
    }

public virtual void L02_1()
    {
        BuildingComponent[] bb = GetBuildingAll("tree");
        Show("L02_1", bb, null);
    }

public virtual void L02_2()
    {
        UnitBack++;
        // Upper panel hint; L02_3 follows when it ends.
        Show("L02_2", (Vector2)iUI.instance.root.FindChild("upperPanel").position, new Action(this.L02_3));
    }

public virtual void L02_3()
    {
        // Points 50 units to the right of the time element's position.
        Show("L02_3", (Vector2)(iUI.instance.root.FindChild("time").position + new Vector3(50, 0)), null);
        StartCoroutine_Auto(L02_3_rotateArrow());
    }

/// <summary>
/// Waits one frame because Show stores its arrows in _arrows only after its own first yield; it
/// then turns the first arrow to z −90.
/// </summary>
public virtual IEnumerator L02_3_rotateArrow()
    {
        yield return null;
		Vector3 angles = _arrows[0].transform.localEulerAngles;
		angles.z = -90;
        _arrows[0].transform.localEulerAngles = angles;
    }

public virtual void L03_1()
    {
        BuildingComponent c = GetBuilding("Main", 0);
        Show("L03_1", c, null);
    }

public virtual void L03_2()
    {
        BuildingComponent[] bb = GetBuildingAll("Field");
        Show("L03_2", bb, null);
    }

public virtual void L03_3()
    {
        BuildingComponent b = DelStack[0];
        Show("L03_3", b, null);
    }

/// <summary>
/// Ends the L03_3 hint through ownbreak, waits a frame for it to finish, then points at the stored
/// Field again and chains L03_5.
/// </summary>
public virtual IEnumerator L03_4()
    {
        ownbreak = true;
        yield return null;
        BuildingComponent upg = DelStack[0];
        Show("L03_4", upg, new Action(this.L03_5));
    }

public virtual void L03_5()
    {
        BuildingComponent shoe = GetBuilding("Shoemaker", 0);
        Show("L03_5", shoe, null);
    }

public virtual void L03_6()
    {
        BuildingComponent shoe = GetBuilding("Shoemaker", 0);
        Show("L03_6", shoe, null);
    }

public virtual void L04_1()
    {
        BuildingComponent a = GetBuilding("watersource", 0);
        Show("L04_1", a, null);
    }

public virtual void L04_2()
    {
        BuildingComponent a = GetBuilding("tavern", 0);
        DelStack = new BuildingComponent[]{a};
        Show("L04_2", a, null);
    }

public virtual void L04_3()
    {
        // Two arrows: one at the tavern stored by L04_2 and one 360 units right of the upper
        // panel.
        Vector3[] p = new Vector3[]{new Vector3(DelStack[0].InfoPos.x, DelStack[0].InfoPos.y, 0), iUI.instance.root.FindChild("upperPanel").position + new Vector3(360, 0, 0)};
        Show("L04_3", p, null);
    }

public virtual void L05_1()
    {
        // Points at the three burning buildings; L05_2 and the woodblocks follow.
        Show("L05_1", DelStack, new Action(this.L05_2));
    }

public virtual void L05_2()
    {
        BuildingComponent[] bb = GetBuildingAll("woodblock");
        Show("L05_2", bb, null);
    }

public virtual void L05_3()
    {
        BuildingComponent[] bb = GetBuildingAll("flowerbed", 0);
        Vector3[] p = new Vector3[0];
        // The first point, 330 units left of the upper panel, is non-zero, so Show runs in
        // position mode and any click ends it. Each Level 0 flowerbed adds one more arrow.
        p = (Vector3[])RuntimeServices.AddArrays(typeof(Vector3), p, new Vector3[]{iUI.instance.root.FindChild("upperPanel").position - new Vector3(330, 0, 0)});
        {
            int i = 0;
            BuildingComponent[] beds = bb;
            for (int count = beds.Length; i < count; i++)
            {
                p = (Vector3[])RuntimeServices.AddArrays(typeof(Vector3), p, new Vector3[]{new Vector3(beds[i].InfoPos.x, beds[i].InfoPos.y, 0)});
            }
        }
        Show("L05_3", p, new Action(this.L05_4));
    }

public virtual void L05_4()
    {
        BuildingComponent coffee = GetBuilding("Coffeemaker", 0);
        // Skipped when no Coffeemaker exists.
        if ((bool)(coffee)) Show("L05_4", coffee, null);
    }

public virtual void L05_5()
    {
        BuildingComponent[] bb = GetBuildingAll("rockmountain");
        Show("L05_5", bb, null);
    }

public virtual void L05_6()
    {
        BuildingComponent[] bb = GetBuildingAll("WorkerHouse", 1);
        // Shown only if a Level 1 WorkerHouse exists.
        if (bb.Length != 0) Show("L05_6", bb, null);
    }

public virtual void L05_7()
    {
        BuildingComponent[] bb = GetBuildingAll("WorkerHouse", 2);
        if (bb.Length != 0) Show("L05_7", bb, null);
    }

public virtual void L06_1()
    {
        BuildingComponent[] bb = GetBuildingAll("bandit");
        // All bandits plus the first Barrack. A missing Barrack adds null, which Show skips for
        // arrows but treats as a vanished target, ending the hint.
        bb = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), bb, new BuildingComponent[]{GetBuilding("Barrack", 0)});
        Show("L06_1", bb, null);
    }

public virtual void L06_2()
    {
        BuildingComponent[] bb = GetBuildingAll("bandit");
        bb = (BuildingComponent[])RuntimeServices.AddArrays(typeof(BuildingComponent), bb, new BuildingComponent[]{GetBuilding("Barrack", 0)});
        Show("L06_2", bb, null);
    }

public virtual void L06_3()
    {
        // The bandit stored by the banditreturn event.
        Show("L06_3", DelStack[0], null);
    }

public virtual void L07_3()
    {
        BuildingComponent h = GetBuilding("Sawmill", 0);
        Show("L07_3", h, null);
    }

public virtual void L07_4()
    {
        BuildingComponent saw = GetBuilding("Sawmill", 0);
        Show("L07_4", saw, null);
    }

public virtual void L07_5()
    {
        BuildingComponent saw = GetBuilding("Sawmill", 0);
        Show("L07_5", saw, null);
    }

/// <summary>
/// Growing triggers from 1 to 2 lets this run once after L07_5. It waits a frame and for the open
/// hint to close, then points at the dropped wood while calling f each frame.
/// </summary>
public virtual IEnumerator L07_6(Func<bool> f)
    {
		ResDropped[] dropped;
		Vector3[] points;
        if (dontShowAgain) yield break;
        if (triggers.Length != 1) yield break;
        triggers = (bool[])RuntimeServices.AddArrays(typeof(bool), triggers, new bool[]{true});
        yield return null;
        while (isShown)
        {
            yield return null;
        }
        // Only dropped wood is pointed at, so the arrows and the items they follow share one index.
        dropped = System.Array.FindAll((ResDropped[])((UnityEngine.Object.FindObjectsOfType(typeof(ResDropped)))), d => d.ResType == 0);
        // With no wood on the ground, triggers returns to length 1 so a later call can try again.
        if (dropped.Length == 0)
        {
            triggers = new bool[]{true};
            yield break;
        }
        points = new Vector3[0];
        {
            int i = 0;
            ResDropped[] items = dropped;
            for (int count = items.Length; i < count; i++) if (items[i].ResType == 0) points = (Vector3[])RuntimeServices.AddArrays(typeof(Vector3), points, new Vector3[]{new Vector3(items[i].transform.position.x, items[i].transform.position.y, 0)});
        }
        // Logs a warning when the count is not three; the hint still opens.
        if (points.Length != 3) Debug.LogWarning("Должно быть три стрелки, а не - " + points.Length.ToString());
        StartCoroutine_Auto(Show("L07_6", new BuildingComponent[0], points, null, () =>
        {
            // Each frame the arrows follow the first child of the dropped objects that still exist.
            // When f returns true, the hint is ended.
            for (int i = 0; i < points.Length; i++) if (dropped[i]) _arrows[i].transform.position = dropped[i].transform.GetChild(0).position;
            if (f())
            {
                ownbreak = true;
            }
        }));
    }

public virtual void L10_1()
    {
        BuildingComponent i = GetBuilding("market", 0);
        // Points at the first market, using the text key L07_1.
        Show("L07_1", i, null);
    }

public virtual void L10_2()
    {
        BuildingComponent i = GetBuilding("market", 0);
        // Same market, with text key L07_2.
        Show("L07_2", i, null);
    }

public virtual void L08_1()
    {
        BuildingComponent papers = GetBuilding("l08_papers", 0);
        Show("L08_1", papers, null);
    }

public virtual void L08_2()
    {
        // Points at the inventory's position.
        Show("L08_2", (Vector2)Inventory.instance.transform.position, null);
    }
}
