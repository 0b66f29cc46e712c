/*
 * Keeps a queue of buildings for each unit type and shows each building's place in its queue with
 * number markers parented to the building. Add appends a building and attaches a numbered
 * "stackNext" marker. Next pops the head of a queue and SoftNext only peeks at it. Del removes a
 * building and its markers, and Sort then renumbers the markers that are left. RunFreeUnitWork
 * hands every queued building that the UnitsController accepts to its runnable unit, takes those
 * buildings out of the queues, and puts a "stackNow" marker on the ones whose unit is running.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UnitStack : MonoBehaviour
{
    [NonSerialized]
    public static UnitStack instance;
    /// <summary>
    /// Queues keyed by unit type, in order, with index 0 as the head; arrays are replaced rather
    /// than resized on every change.
    /// </summary>
    private Dictionary<UnitType, BuildingComponent[]> buildings;
    /// <summary>
    /// Guard so that a call made while a pass is running returns at once instead of walking the
    /// queues again.
    /// </summary>
    private bool _runFreeUnitWork;

    public UnitStack()
    {
        buildings = new Dictionary<UnitType, BuildingComponent[]>();
    }

    public virtual void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Works in three passes so the queues are not edited while they are walked: first collect the
    /// runnable buildings and their distinct unit types, then remove them and add markers, then
    /// renumber each touched queue once.
    /// </summary>
    public virtual void RunFreeUnitWork()
    {
        if (_runFreeUnitWork)
        {
            return;
        }
        _runFreeUnitWork = true;
        var usedBuildings = new BuildingComponent[0];
        var uts = new UnitType[0];
        var enumerator = UnityRuntimeServices.GetEnumerator(buildings);
        while (enumerator.MoveNext())
        {
            var kvp = (KeyValuePair<UnitType, BuildingComponent[]>) enumerator.Current;
            var i = 0;
            var bs = kvp.Value;
            var l = bs.Length;
            while (i < l)
            {
                // A building is taken only if the controller accepts it and CanRunUnit is present,
                // since that unit is the one that is run.
                if (UnitsController.instance.CanRun(bs[i]) && UnitsController.instance.CanRunUnit)
                {
                    UnitsController.instance.CanRunUnit.Run(bs[i], true);
                    usedBuildings = (BuildingComponent[]) RuntimeServices.AddArrays(typeof (BuildingComponent),
                        usedBuildings, new[] {bs[i]});
                    if (!axiTools.Contains((UnityScript.Lang.Array) uts, bs[i].Unit))
                    {
                        uts = (UnitType[]) RuntimeServices.AddArrays(typeof (UnitType), uts, new[] {bs[i].Unit});
                    }
                }
                i++;
            }
        }
        var j = 0;
        var len = usedBuildings.Length;
        while (j < len)
        {
            // Del comes before AddStackNow because Del destroys both markers on the building, and
            // it would also remove a freshly added "stackNow" marker.
            Del(usedBuildings[j]);
            var worker = usedBuildings[j].WaitingFor as Worker;
            var aerin = usedBuildings[j].WaitingFor as Aerin;
            var griffin = usedBuildings[j].WaitingFor as Griffin;
            var taxman = usedBuildings[j].WaitingFor as Taxman;
            // The "stackNow" marker appears only when the waiting unit is one of these four types
            // and is in its Run state; other buildings are just dequeued.
            if (worker && worker.CurrentState == Worker.State.Run)
            {
                AddStackNow(usedBuildings[j]);
            }
            else if (aerin && aerin.CurrentState == Aerin.State.Run)
            {
                AddStackNow(usedBuildings[j]);
            }
            else if (griffin && griffin.CurrentState == Griffin.State.Run)
            {
                AddStackNow(usedBuildings[j]);
            }
            else if (taxman && taxman.CurrentState == Taxman.State.Run)
            {
                AddStackNow(usedBuildings[j]);
            }
            j++;
        }
        int k = 0;
        int unitCount = uts.Length;
        while (k < unitCount)
        {
            Sort(uts[k]);
            k++;
        }
        c_RunFreeUnitWork();
    }

    public virtual void c_RunFreeUnitWork()
    {
        _runFreeUnitWork = false;
    }

    public virtual void Reset()
    {
        buildings.Clear();
    }

    /// <summary>
    /// Looks only in the queue stored under b.Unit, so it matches a building only if it sits in the
    /// queue for its current unit type.
    /// </summary>
    public virtual bool InStack(BuildingComponent b)
    {
        var enumerator = UnityRuntimeServices.GetEnumerator(buildings);
        while (enumerator.MoveNext())
        {
            var kvp = (KeyValuePair<UnitType, BuildingComponent[]>) enumerator.Current;
            var i = 0;
            var bs = kvp.Value;
            var l = bs.Length;
            while (i < l)
            {
                if (kvp.Key == b.Unit && bs[i] == b)
                {
                    return true;
                }
                i++;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the head without removing it; it returns null when the type has no queue or an empty
    /// one.
    /// </summary>
    public virtual BuildingComponent SoftNext(UnitType unit)
    {
        if (!buildings.ContainsKey(unit))
        {
            return null;
        }
        var bs = buildings[unit];
        return bs.Length == 0 ? null : bs[0];
    }

    public virtual BuildingComponent Next(UnitType unit)
    {
        if (!buildings.ContainsKey(unit))
        {
            return null;
        }
        // Removes the head through Del, so its markers go and the rest of the queue is renumbered
        // from 1.
        var bs = buildings[unit];
        if (bs.Length == 0)
        {
            return null;
        }
        var b = bs[0];
        Del(bs[0]);
        Sort(unit);
        return b;
    }

    public virtual void Add(BuildingComponent b)
    {
        if (InStack(b))
        {
            Debug.LogWarning("already in stack : " + b.building.Name);
            return;
        }
        // Makes an empty queue the first time a unit type is seen.
        if (!buildings.ContainsKey(b.Unit))
        {
            buildings[b.Unit] = new BuildingComponent[0];
        }
        buildings[b.Unit] = (BuildingComponent[]) RuntimeServices.AddArrays(typeof (BuildingComponent),
            buildings[b.Unit], new[] {b});
        // The new length is the building's 1-based position: appending to a queue of 2 gives
        // length 3 and label "3".
        AddStackNext(b, buildings[b.Unit].Length);
    }

    /// <summary>
    /// Rebuilds the first queue that holds b without any copy of b, clears the markers of each
    /// removed copy, then renumbers; it returns false if no queue holds b.
    /// </summary>
    public virtual bool Del(BuildingComponent b)
    {
        var enumerator = UnityRuntimeServices.GetEnumerator(buildings);
        while (enumerator.MoveNext())
        {
            var kvp = (KeyValuePair<UnitType, BuildingComponent[]>) enumerator.Current;
            var i = 0;
            var bs = kvp.Value;
            var l = bs.Length;
            while (i < l)
            {
                if (bs[i] == b)
                {
                    var line = buildings[kvp.Key];
                    UnityRuntimeServices.Update(enumerator, kvp);
                    var kept = new BuildingComponent[]
                    {
                    };
                    for (int j = 0; j < line.Length; j++)
                    {
                        if (line[j] == b)
                        {
                            DelStackInfo(b);
                        }
                        else
                        {
                            kept = (BuildingComponent[]) RuntimeServices.AddArrays(typeof (BuildingComponent),
                                kept, new BuildingComponent[] {line[j]});
                        }
                    }
                    buildings[kvp.Key] = kept;
                    UnityRuntimeServices.Update(enumerator, kvp);
                    Sort(kvp.Key);
                    UnityRuntimeServices.Update(enumerator, kvp);
                    // Returns straight after the change, so the loop over the dictionary does not
                    // continue.
                    return true;
                }
                i++;
            }
        }
        return false;
    }

    public virtual void AddStackNow(BuildingComponent b)
    {
        // The object names set here and below are how DelStackInfo and Sort find the markers
        // again.
        var clone = (GameObject) UnityEngine.Object.Instantiate(Res.instance.prefabStackNow);
        clone.name = "stackNow";
        var now = clone.transform;
        now.SetParent(b.transform);
        StartCoroutine(iUI.instance.AnimBulk(now, 0.2f, 5));
        now.localPosition = b.StackPosition();
    }

    public virtual void AddStackNext(BuildingComponent b, int idx)
    {
        bgMusic.inst.play("queue");
        var clone = (GameObject) UnityEngine.Object.Instantiate(Res.instance.prefabStackNext);
        clone.name = "stackNext";
        var next = clone.transform;
        next.SetParent(b.transform);
        StartCoroutine(iUI.instance.AnimBulk(next, 0.2f, 5));
        next.localPosition = b.StackPosition();
        // Expects the prefab to have a child named "txt" with a TextMesh.
        TextMesh txt = (TextMesh) next.FindChild("txt").GetComponent(typeof (TextMesh));
        txt.text = idx.ToString();
    }

    public virtual void DelStackInfo(BuildingComponent b)
    {
        // Unity's bool check also skips destroyed buildings.
        if (!b)
        {
            return;
        }
        var oldNow = b.transform.FindChild("stackNow");
        if (oldNow)
        {
            // The marker is destroyed immediately, so a FindChild later in the same frame, such as
            // in Sort, no longer finds it.
            UnityEngine.Object.DestroyImmediate(oldNow.gameObject);
        }
        oldNow = b.transform.FindChild("stackNext");
        if (oldNow)
        {
            UnityEngine.Object.DestroyImmediate(oldNow.gameObject);
        }
    }

    public virtual void ReplaceByCheck(BuildingComponent b)
    {
    }

    /// <summary>
    /// Does not reorder the queue; it only relabels the markers 1, 2, … in queue order. A building
    /// with no label is skipped and does not take a number, so [A, B without label, C] becomes A
    /// "1" and C "2". The unit must already have a queue, because the dictionary indexer throws on
    /// a missing key.
    /// </summary>
    public virtual void Sort(UnitType unit)
    {
        var bs = buildings[unit];
        int idx = 1;
        int i = 0;
        int l = bs.Length;
        while (i < l)
        {
            Transform stackNext = bs[i].transform.FindChild("stackNext/txt");
            if (stackNext)
            {
                TextMesh txt = (TextMesh) stackNext.GetComponent(typeof (TextMesh));
                txt.text = idx.ToString();
                idx++;
            }
            else
            {
                Debug.LogWarning("Builidnig in stack. But without info : " +
                    bs[i].name);
            }
            i++;
        }
    }

    public virtual void Main()
    {
    }
}
