/*
 * Runs a timed fire cycle over buildings. Each UpdateFire call adds Time.deltaTime to a total
 * timer and a state timer. The first fire starts after FiresFirstDelay, and one more starts after
 * each FiresNextDelay until FiresMax are burning. NewFire attaches a fire prefab and reports
 * GameState.fire. StopFire removes it, reports firestop, restarts the cycle and records the stop
 * time. CanFireAgain compares that time with the level's FireAgain interval when GetBuilding picks
 * a random eligible building.
 */
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Records a building together with the total timer value at which its fire was last stopped.
/// </summary>
[Serializable]
public class BuildingFired
{
    public BuildingComponent b;
    public float time;
}

[Serializable]
public class FireController : MonoBehaviour
{
    [NonSerialized]
    public static FireController instance;

    public enum State
    {
        first,          // первый пожар
        next,           // последующие пожары
        wait            // ждем ликвидации пожара чтобы начать новый
    }
    State state;

    BuildingComponent[] buildings;  // горящие здания
    /// <summary>
    /// Holds one record per extinguished building, used by CanFireAgain.
    /// </summary>
    BuildingFired[] buildingsFired; // склероз 
    /// <summary>
    /// Total seconds accumulated by UpdateFire, used as the clock for stop times.
    /// </summary>
    float timer;        // таймер
    /// <summary>
    /// Delay timer for the current state, reset when a fire starts and on each StopFire.
    /// </summary>
    float tmr;          // таймер состояний

    public void Awake()
    {
        instance = this;
        Reset();
    }

    public void Reset()
    {
        state = State.first;
        buildings = new BuildingComponent[0];
        buildingsFired = new BuildingFired[0];
        tmr = (timer = 0);
    }

    public void StopSounds()
    {
        bgMusic.inst.stop("fire");
    }

    public void NewFire(BuildingComponent b)
    {
        if (!b) return;
        Transform t = null;
        // Only a collider named c0 sets t. A width under 150 picks the small fire prefab,
        // otherwise the big one.
        foreach (var c in b.Colliders) if (c.name == "c0")
                if (c.size.x < 150) t = ((GameObject)Instantiate(Res.instance.prefabBuildingFireSmall)).transform;
                else t = ((GameObject)Instantiate(Res.instance.prefabBuildingFireBig)).transform;
        t.name = "BuildingFire";
        t.SetParent(b.transform);
        t.localPosition = Vector3.zero;
        buildings = buildings.Concat(new BuildingComponent[] { b }).ToArray();
        b.Fire = true;
        GameController.instance.UpdateGameState(GameState.fire, b);
        bgMusic.inst.play("fire", true);
    }

    public void StopFire(BuildingComponent b)
    {
        // A building missing from the list only logs a warning, and the method carries on.
        if (!buildings.Contains(b)) Debug.LogWarning("Этого здание нет в списке горящих: " + b);
        Destroy(b.transform.FindChild("BuildingFire").gameObject);
        var list = buildings.ToList();
        list.Remove(b);
        buildings = list.ToArray();
        // Any extinguish, even while waiting, returns the cycle to next and restarts its delay.
        state = State.next;
        b.Fire = false;
        tmr = 0;
        GameController.instance.UpdateGameState(GameState.firestop, b);
        // Fire music stops only once the last burning building is out.
        if (buildings.Length == 0) bgMusic.inst.stop("fire");

        // An existing record is updated and the method returns, so each building has at most one
        // entry.
        foreach (var bf in buildingsFired) if (bf.b == b)
            {
                bf.time = timer;
                return;
            }
        BuildingFired fired = new BuildingFired();
        fired.b = b;
        fired.time = timer;
        buildingsFired = buildingsFired.Concat(new BuildingFired[] { fired }).ToArray(); 
    }

    // обновление состояний тушения
    public void UpdateFire()
    {
        timer += Time.deltaTime;
        switch (state)
        {
            case State.first:
                tmr += Time.deltaTime;
                // With FiresFirstDelay 10, the first fire starts on the call where tmr reaches 10.
                if (tmr >= iUI.instance.FiresFirstDelay) 
                {
                    tmr = 0;
                    // NewFire ignores a null building from GetBuilding, but the state still moves
                    // to next.
                    NewFire(GetBuilding);
                    state = State.next;
                }
                break;

            case State.next:
                tmr += Time.deltaTime;
                if (tmr >= iUI.instance.FiresNextDelay) 
                {
                    tmr = 0;
                    NewFire(GetBuilding);
                    // Waiting begins only when the count equals FiresMax exactly. With FiresMax 3
                    // and three burning after this fire, state becomes wait.
                    state = (buildings.Length == iUI.instance.FiresMax) ? State.wait : State.next;
                }
                break;
        }
    }

    // проверяет можно ли загореться еще раз
    public bool CanFireAgain(BuildingComponent b)
    {
        bool can = true;

        // если в здании непотушенный пожар пусть еще поартусит
        // или сохрани в склерозе время и проверяй

        foreach (var fired in buildingsFired) if (fired.b == b)
            {
                int t = b.building.LevelParams[b.Level].FireAgain;
                // FireAgain 0 forbids a repeat fire. Otherwise more than t seconds must pass since
                // the stop: with t 30 and a stop at 100, a timer of 131 allows it but 130 does
                // not.
                can = (t == 0) ? false : ((timer - fired.time > t) ? true : false);
                break;
            }

        // тушится ли пожар
        Unit[] units = UnitsController.instance.Units(b);
        foreach (Unit u in units)
        {
            Worker w = u as Worker;
            Taxman tax = u as Taxman;
            Soldier soldier = u as Soldier;
            Counselor counselor = u as Counselor;
            Doctor doctor = u as Doctor;

            if (w && w.CurrentState != Worker.State.Wait) can = false;
            else
            if (tax && tax.CurrentState != Taxman.State.Wait) can = false;
            else
            if (soldier && soldier.CurrentState != Soldier.State.Wait) can = false;
            else
            if (counselor && counselor.CurrentState != Counselor.State.Wait) can = false;
            else
            if (doctor && doctor.CurrentState != Doctor.State.Wait) can = false;
        }

        return can;
    }

    // случайное строение, исключая горящие
    public BuildingComponent GetBuilding
    {
        get
        {
            BuildingComponent[] cs = BuildingsController.instance.Buildings;
            // Too few buildings only logs a warning.
            if (cs.Length < iUI.instance.FiresMax) Debug.LogWarning("Зданий меньше чем возможно максимально горящих");
            // With no buildings there is nothing to set on fire.
            if (cs.Length == 0) return null;
            BuildingComponent b = cs[UnityEngine.Random.Range(0, cs.Length)];
            int sp = 0;     // бесконечный цикл
            // Up to 50 random redraws are tried before giving up, so a city where no building
            // qualifies returns null instead of looping forever; the last redraw is checked too.
            while ((buildings.Contains(b) || b.WaitingFor != null || !b.building.LevelParams[b.Level].CanFire || !CanFireAgain(b)) && ++sp <= 50)
            {
                b = cs[UnityEngine.Random.Range(0, cs.Length)];
            }
            // sp exceeds 50 only when the fiftieth redraw was rejected too.
            if (sp > 50) b = null;
            return b;
        }
    }

    // кто будет тушить
    public UnitType Fireman(BuildingComponent b)
    {
        // Returns worker for every building.
        return UnitType.worker;
    }
}
