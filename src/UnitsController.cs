/*
 * Keeps the scene's list of game units and manages it: it spawns unit prefabs, deletes units by
 * owner building and type, and reports worker counts to the UI. The two CanRun overloads check
 * unit availability against the waypoint graph. The parameterless-unit version also stores the
 * chosen unit in CanRunUnit and BusyUnit for callers to read afterwards, and leaves a broken-road
 * path in WayPointsController when no working road exists. HappyAnim plays the celebration and
 * then starts the win coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class UnitsController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null until this component has woken.
	/// </summary>
	[System.NonSerialized]
	public static UnitsController instance = null;
	
	/// <summary>
	/// Every mutation builds a new array with Concat, so any array handed out earlier is a snapshot
	/// that later changes do not touch.
	/// </summary>
	private Unit[] _units;
	
	/// <summary>
	/// Written only by CanRun(BuildingComponent), which resets both this field and _busyUnit to
	/// null at the start of each call.
	/// </summary>
	private Unit _canRunUnit;
	private Unit _busyUnit;
	private Unit[] _canRunUnits;
	
	private bool _animHappy = false;
	
	/// <summary>
	/// Stays null until Clear runs for the first time, so LastWalk returns null before that.
	/// </summary>
	private Dictionary<BuildingComponent, WayPoint[]> _lastwalk;
	public Dictionary<BuildingComponent, WayPoint[]> LastWalk { get { return _lastwalk; } }
	
	/// <summary>
	/// Starting with an empty array lets every foreach in this class run before any unit is added.
	/// </summary>
	public UnitsController()
	{
		_units = new Unit[0];
	}
	
	public void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Reuses the dictionary if it exists and creates it otherwise, so LastWalk is non-null after
	/// this call.
	/// </summary>
	public void Clear()
	{
		DelUnits();
		AnimHappy = false;
		if(_lastwalk != null)
			_lastwalk.Clear();
		else
			_lastwalk = new Dictionary<BuildingComponent, WayPoint[]>();
	}
	
	/// <summary>
	/// Counts every Worker and the subset that is free, then pushes both totals to the UI.
	/// </summary>
	public void CalculateWorkers()
	{
		int _wc=0, _waitwc=0;
		foreach(Unit u in _units)
		{
			Worker w = u as Worker;
			if(w)
			{
				// A worker counts as free when it is Idle or Wait, or when it is GoBack with all
				// six resource slots at zero.
				if(w.CurrentState == Worker.State.Idle || (w.CurrentState == Worker.State.GoBack && w.Resources.SequenceEqual(new int[6] { 0,0,0,0,0,0 }) || w.CurrentState == Worker.State.Wait))
					_waitwc++;
				_wc++;
			}
		}
		iUI.instance.UpdateWorkerInformation(_waitwc, _wc);
	}
	
	public Unit[] GetAllUnits(UnitType ut)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u.unitType == ut)
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		return retVal;
	}
	
	public Unit[] Units(BuildingComponent own)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u.ownbuilding == own)
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		return retVal;
	}
	
	public void UpdateUnits()
	{
		foreach(Unit u in _units)
			u.UpdatePosition();
	}
	
	// Задать определенное количество юнитов, создать, удалить лишних
	public Unit[] SetUnits(UnitType ut, BuildingComponent own, int count)
	{
		// Only the growth branch fills retVal. When the count shrinks, the return is empty.
		// Example: with 3 units and count 5, two are added and returned; with count 1, all 3 are
		// destroyed, 1 is re-added, and an empty array is returned.
		Unit[] retVal = new Unit[0];
		int i=0;
		if(count < GetUnits(own,ut).Length)
		{
			DelUnits(own, ut);
			
			for(i=0;i<count;i++)
				AddUnit(ut, own);
		}
		else
		if(count > GetUnits(own,ut).Length)
		{
			for(i=GetUnits(own,ut).Length; i<count; i++)
				retVal = retVal.Concat(new Unit[] { AddUnit(ut, own) }).ToArray();
		}
		// Refreshes the UI worker totals after any change, and also when nothing changed.
		CalculateWorkers();
		return retVal;
	}
	
	public Unit AddUnit(UnitType ut, BuildingComponent own)
	{
		// The prefab name is the enum name. A tillian gets "_alt" when the UI option is set, and a
		// worker picks one of two prefabs, because the int Random.Range excludes its upper bound
		// and so yields 0 or 1.
		bool bp = false;
		string obj_name = ut.ToString();
		if(ut == UnitType.tillian)
		{
			obj_name += iUI.instance.AlternativeLookForTillian ? "_alt" : "";
		}
		else if(ut == UnitType.worker)
			obj_name = new string[] { "worker", "woman" }[Random.Range(0, 2)];
		
		GameObject go = Resources.Load("Models/Units/"+ obj_name, typeof(GameObject)) as GameObject;
		go = (GameObject)Instantiate(go);
		// The GameObject is named after the unit type, not the prefab, so both worker looks share
		// the name "worker".
		go.name = ut.ToString();
		Radical.SetParent(go.transform, GameObject.Find("/Level/Units"));
		// The component class is chosen by unit type and attached at runtime instead of being part
		// of the prefab.
		Unit u =  go.AddComponent(
				ut == UnitType.worker		? typeof(Worker) :
				ut == UnitType.aerin		? typeof(Aerin) :
				ut == UnitType.griffin		? typeof(Griffin) :
				ut == UnitType.tillian		? typeof(Tillian) :
				ut == UnitType.taxman		? typeof(Taxman) :
				ut == UnitType.soldier		? typeof(Soldier) :
				ut == UnitType.counselor	? typeof(Counselor) :
				ut == UnitType.doctor		? typeof(Doctor) :
				null
				) as Unit;
		
		// The type and owner are assigned before Init runs.
		u.unitType = ut;
		u.ownbuilding = own;
		if(ut == UnitType.worker)
			(u as Worker).Skin = obj_name;
		u.Init();
		// The unit is registered only after Init returns.
		_units = _units.Concat(new Unit[] { u }).ToArray();
		return u;
	}
	
	/// <summary>
	/// Destroys every entry equal to the given unit and keeps the rest in their original order.
	/// </summary>
	public void DelUnit(Unit unit)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u == unit)
				Destroy(u.gameObject);
			else
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		_units = retVal;
	}
	
	/// <summary>
	/// Destroy is deferred by Unity until the end of the frame, but the list is emptied at once, so
	/// lookups see no units straight away.
	/// </summary>
	public void DelUnits()
	{
		foreach(Unit u in _units)
			Destroy(u.gameObject);
		_units = new Unit[0];
	}
	
	/// <summary>
	/// Removes only units that match both the owner and the type. The next overload matches on
	/// owner alone.
	/// </summary>
	public void DelUnits(BuildingComponent own, UnitType ut)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u.ownbuilding == own && u.unitType == ut)
				Destroy(u.gameObject);
			else
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		_units = retVal;
	}
	public void DelUnits(BuildingComponent own)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u.ownbuilding == own)
				Destroy(u.gameObject);
			else
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		_units = retVal;
	}
	
	/// <summary>
	/// Matches both the owner and the type. GetAllUnits filters by type only, and Units filters by
	/// owner only.
	/// </summary>
	public Unit[] GetUnits(BuildingComponent own, UnitType ut)
	{
		Unit[] retVal = new Unit[0];
		foreach(Unit u in _units)
			if(u.ownbuilding == own && u.unitType == ut)
				retVal = retVal.Concat(new Unit[] { u }).ToArray();
		
		return retVal;
	}
	
	// для текущей производственной постройки - есть юнит, 
	// который сможет дотащить ресурсы до стройки
	public Unit CanRunUnit { get { return _canRunUnit; } }
	public Unit BusyUnit { get { return _busyUnit; } }
	
	/// <summary>
	/// Returns the path length to the building, truncated to int (12.7 becomes 12). It returns -1
	/// when the building has no connected point, the type differs, the unit's home is on fire, no
	/// route exists, or the unit is busy.
	/// </summary>
	public int CanRun(BuildingComponent b, Unit u)
	{
		WayPoint p1 = null;
		WayPoint p2 = b.ConnectedPoint;						// здание, к которому ведет путь
		int retVal = 0;
		if( p2 == null)
			return -1;
		
		bool can = false;
		
		if(u.unitType != b.Unit)
			return -1;
		
		if(u.ownbuilding && u.ownbuilding.Fire)
			return -1;
		
		// A unit without a home keeps p1 null, and that null is passed to the path search.
		if(u.ownbuilding)
			p1 = u.CurrentPosition;
		
		// Standing on the target counts as reachable, and the length stays 0 unless the search
		// also returns two or more points.
		if(p1 == p2)
			can= true;
		
		WayPoint[] wp = WayPointsController.instance.GetShortestPath(p1, p2, u);
		
		if(wp.Length > 1)
		{
			can = true;
			retVal= (int)Distance(wp);
		}
		
		// A unit can help when it is Idle, Wait or GoBack. A returning worker must also be
		// carrying nothing.
		bool canhelp = false;
		switch(b.Unit)
		{
		case UnitType.worker:
			Worker w = u as Worker;
			if(w)
				if(w.CurrentState == Worker.State.Idle || (w.CurrentState == Worker.State.GoBack && w.Resources.SequenceEqual(new int[6] { 0,0,0,0,0,0 })) || w.CurrentState == Worker.State.Wait)
					canhelp = true;
			
			break;
		case UnitType.aerin:
			Aerin a = u as Aerin;
			if(a)
				if(a.CurrentState == Aerin.State.Idle || a.CurrentState == Aerin.State.GoBack || a.CurrentState == Aerin.State.Wait)
					canhelp = true;
			break;
		case UnitType.griffin:
			Griffin g = u as Griffin;
			if(g)
				if(g.CurrentState == Griffin.State.Idle || g.CurrentState == Griffin.State.GoBack || g.CurrentState == Griffin.State.Wait)
					canhelp = true;
			break;
		case UnitType.tillian:
			Tillian t = u as Tillian;
			if(t)
				if(t.CurrentState == Tillian.State.Idle || t.CurrentState == Tillian.State.GoBack || t.CurrentState == Tillian.State.Wait)
					canhelp = true;
			break;
		case UnitType.taxman:
			Taxman ta = u as Taxman;
			if(ta)
				if(ta.CurrentState == Taxman.State.Idle || ta.CurrentState == Taxman.State.GoBack || ta.CurrentState == Taxman.State.Wait)
					canhelp = true;
			break;
		case UnitType.soldier:
			Soldier so = u as Soldier;
			if(so)
				if(so.CurrentState == Soldier.State.Idle || so.CurrentState == Soldier.State.GoBack || so.CurrentState == Soldier.State.Wait)
					canhelp = true;
			break;
		case UnitType.counselor:
			Counselor co = u as Counselor;
			if(co)
				if(co.CurrentState == Counselor.State.Idle || co.CurrentState == Counselor.State.GoBack || co.CurrentState == Counselor.State.Wait)
					canhelp = true;
			break;
		case UnitType.doctor:
			Doctor dc = u as Doctor;
			if(dc)
				if(dc.CurrentState == Doctor.State.Idle || dc.CurrentState == Doctor.State.GoBack || dc.CurrentState == Doctor.State.Wait)
					canhelp = true;
			break;
		}
		
		return (can && canhelp) ? retVal : -1;
	}
	
	// проверяем, может ли хоть один юнит добраться до
	// указанного здания
	// а еще найдем самый короткий путь и запомним соответствующий юнит
	public bool CanRun(BuildingComponent b)
	{
		// The free-unit checks below read w, which is set only in the worker case.
		Worker w = null;
		_canRunUnit = null;
		_busyUnit = null;
		WayPoint p1 = null;
		WayPoint p2 = b.ConnectedPoint;						// здание, к которому ведет путь
		
		if( p2 == null)
			return false;
		
		bool can = false;
		Unit[] u = new Unit[0];
		float[] distance = new float[0];
		BuildingComponent[] passingBuildings = new BuildingComponent[0];
		
		// Reset on every call, so the broken path left afterwards belongs to this building only.
		WayPointsController.instance.broken_path = new WayPoint[0];			// точки разрушенного пути, в случае если путь ищется (это будет учтено, если путь будет только через разрушенную точку)
		// Only broken paths shorter than this start value are recorded.
		float minbrokendist = 10000;										// минимальное расстояние до разрушенной точки
		
		// Stays true only if no unit of the right type passes the filters below. Then the method
		// returns true while CanRunUnit stays null.
		bool can_availabe = true;							// является ли здание первым на пути (для возможности постройки здания, когда все юниты заняты)
		
		foreach(Unit us in _units)
		{
			if(us.unitType != b.Unit)
				continue;
			
			// есть юнит, который занят работой на другой (не production) стройке
			// юнит может заниматься починкой дороги или лагеря юниты
			if(us.ownbuilding && (
					us.ownbuilding.GetType() == typeof(Farm) || 
					us.ownbuilding.GetType() == typeof(Sawmill) || 
					us.ownbuilding.GetType() == typeof(Well) ||
					us.ownbuilding.GetType() == typeof(Mine)
				))
				continue;
			
			if(us.ownbuilding && us.ownbuilding.Fire)
				continue;
			// The type comparison is exact, so subclasses of the four excluded building types
			// still pass the filter.
			can_availabe = false;
			
			// Uses PreviousPosition, while the single-unit overload uses CurrentPosition.
			p1 = us.PreviousPosition;
			
			BuildingComponent tmpNearestBuilding = null;					// ближайшее здание на пути к р. к вершине р2
			
			// A unit already at the target is recorded with distance 0, and it can be recorded a
			// second time if the path search below also succeeds.
			if(p1 == p2)
			{
				u = u.Concat(new Unit[]{us}).ToArray();
				distance = distance.Concat(new float[1] {0}).ToArray();
				passingBuildings = passingBuildings.Concat(new BuildingComponent[] { tmpNearestBuilding }).ToArray();
				can = true;
			}
			
			WayPoint[] wp = WayPointsController.instance.GetShortestPath(p1, p2, us);
			
			// если все таки есть пути
			if(wp.Length > 1)
			{
				u = u.Concat(new Unit[]{us}).ToArray();
				distance = distance.Concat(new float[] { Distance(wp) }).ToArray();
				// Records the enemy building the last search crossed, or null when it crossed
				// none, so that the selection step can rank routes that avoid enemies.
				passingBuildings = passingBuildings.Concat(new BuildingComponent[] { WayPointsController.instance.enemyCross == null ? tmpNearestBuilding : WayPointsController.instance.enemyCross.enemy }).ToArray();
				can = true;
				continue;
			}
			
			// если пути не найдены, поищем до сломанной точки
			// A unit without a home searches from where it stands.
			WayPoint from = us.ownbuilding ? us.ownbuilding.ConnectedPoint : p1;
			// With a null start, the broken-path search is still attempted after the warning.
			if(from == null)
				Debug.LogWarning("здание не привязано");
			
			// Runs only when no intact path exists. Across all such units, the shortest broken
			// path is kept.
			WayPoint[] bp = WayPointsController.instance.GetBrokenPath(from, p2);
			float d = Distance(bp);
			
			if (minbrokendist > d)
			{
				WayPointsController.instance.broken_path = bp;
				minbrokendist = d;
			}
		}
		
		if(can_availabe)
			return true;
		
		float _lastdist = 0;
		bool _passedenemy = false;
		// The three lists stay parallel: index i holds a unit, its distance and the enemy building
		// it passes, if any.
		if(u.Length > 0)
		{
			_lastdist = distance[0];
			_passedenemy = passingBuildings[0];			// если юнит идет через здание врага, то необязательно выбирать именно его - даже если до него путь короче
			
			// Only units in a free state are ranked here. For tillians, a busy unit is kept in
			// BusyUnit instead, and the last busy one seen is what remains.
			for(int i=0; i<u.Length; i++)
			{
				Unit us = u[i];
				bool canhelp = false;
				switch(b.Unit)
				{
				case UnitType.worker:
					w = us as Worker;
					if(w)
						if(w.CurrentState == Worker.State.Idle || (w.CurrentState == Worker.State.GoBack && w.Resources.SequenceEqual(new int[6] { 0,0,0,0,0,0 })) || w.CurrentState == Worker.State.Wait)
							canhelp = true;
					break;
				case UnitType.aerin:
					Aerin a = us as Aerin;
					if(a)
						if(a.CurrentState == Aerin.State.Idle || a.CurrentState == Aerin.State.GoBack || a.CurrentState == Aerin.State.Wait)
							canhelp = true;
					break;
				case UnitType.griffin:
					Griffin g = us as Griffin;
					if(g)
						if(g.CurrentState == Griffin.State.Idle || g.CurrentState == Griffin.State.GoBack || g.CurrentState == Griffin.State.Wait)
							canhelp = true;
					break;
				case UnitType.tillian:
					Tillian t = us as Tillian;
					if(t)
						if(t.CurrentState == Tillian.State.Idle || t.CurrentState == Tillian.State.GoBack || t.CurrentState == Tillian.State.Wait)
							canhelp = true;
						else
							_busyUnit = t;
					break;
				case UnitType.taxman:
					Taxman ta = us as Taxman;
					if(ta)
						if(ta.CurrentState == Taxman.State.Idle || (ta.CurrentState == Taxman.State.GoBack && ta.Resources.SequenceEqual(new int[6] { 0,0,0,0,0,0 })) || ta.CurrentState == Taxman.State.Wait)
							canhelp = true;
					break;
				case UnitType.soldier:
					Soldier so = us as Soldier;
					if(so)
						if(so.CurrentState == Soldier.State.Idle || so.CurrentState == Soldier.State.GoBack || so.CurrentState == Soldier.State.Wait)
							canhelp = true;
					break;
				case UnitType.counselor:
					Counselor co = us as Counselor;
					if(co)
						if(co.CurrentState == Counselor.State.Idle || co.CurrentState == Counselor.State.GoBack || co.CurrentState == Counselor.State.Wait)
							canhelp = true;
					break;
				case UnitType.doctor:
					Doctor dc = us as Doctor;
					if(dc)
						if(dc.CurrentState == Doctor.State.Idle || dc.CurrentState == Doctor.State.GoBack || dc.CurrentState == Doctor.State.Wait)
							canhelp = true;
					break;
				}
				
				if(canhelp)
				{
					// The first free unit is taken whatever its route, so a result exists even
					// when every path crosses an enemy.
					if(!_canRunUnit)
					{
						_canRunUnit = w ? w as Unit : (us ? us : null);
						_lastdist = distance[i];
						_passedenemy = passingBuildings[i];
					}
					else
					{
						// юнит, для которого путь при следовании минует здание врага
						// обладает наивысшим приоритетом
						// если он еще не найден, сравнивай путь напрямик
						if(!passingBuildings[i])
						{
							// A clean route replaces the current pick if it is shorter or if the
							// current pick crosses an enemy. Example: A crosses an enemy at 5, and
							// clean B at 9 replaces it.
							if(_lastdist > distance[i] || _passedenemy)
							{
								_canRunUnit = w ? w as Unit : (us ? us : null);
								_lastdist = distance[i];
								_passedenemy = passingBuildings[i];
							}
						}
					}
				}
			}
		}
		
		// True when any unit can reach the building, even if none is free. In that case CanRunUnit
		// is null.
		return can;
	}
	
	/// <summary>
	/// Adds the 2D lengths of consecutive segments. Example: (0,0), (3,4), (3,10) gives 5 + 6 = 11.
	/// An array with fewer than two points gives 0.
	/// </summary>
	public float Distance(WayPoint[] p)
	{
		float _dist = 0;
		for(int i=1; i<p.Length; i++)
			_dist += Vector2.Distance(p[i-1].Pos, p[i].Pos);
		
		return _dist;
	}
	
	public bool AnimHappy 					{ get { return _animHappy; } set { _animHappy = value; } }
	
	/// <summary>
	/// Griffins are set to Idle, not Happy. The other unit classes switch to Happy.
	/// </summary>
	public IEnumerator HappyAnim()
	{
		foreach(Unit u in _units)
		{
			Worker w = u as Worker;
			Aerin a = u as Aerin;
			Griffin g = u as Griffin;
			Tillian t = u as Tillian;
			Taxman tax = u as Taxman;
			Soldier sold = u as Soldier;
			Counselor couns = u as Counselor;
			Doctor doct = u as Doctor;
			if(w)
				w.CurrentState = Worker.State.Happy;
			else if(a)
				a.CurrentState = Aerin.State.Happy;
			else if(g)
				g.CurrentState = Griffin.State.Idle;
			else if(t)
				t.CurrentState = Tillian.State.Happy;
			else if(tax)
				tax.CurrentState = Taxman.State.Happy;
			else if(sold)
				sold.CurrentState = Soldier.State.Happy;
			else if(couns)
				couns.CurrentState = Counselor.State.Happy;
			else if(doct)
				doct.CurrentState = Doctor.State.Happy;
		}
		
		// AnimHappy is raised only after every unit has changed state.
		bgMusic.inst.play("clap");
		AnimHappy = true;
		
		// Waits about four seconds of scaled frame time, one frame per loop, before starting the
		// win sequence.
		float tmr = 0;
		while(tmr < 4)
		{
			tmr += Time.deltaTime;
			
			yield return null;
		}
		
		// The win coroutine runs on this component, not on GameController.
		StartCoroutine(GameController.instance.Win());
	}
	
	/// <summary>
	/// Calls OnDisable directly on each worker without disabling the component.
	/// </summary>
	public void turnOFFBonusParticles()
	{
		foreach(Unit u in _units)
		{
			Worker w = u as Worker;
			if(w)
				w.OnDisable();
		}
	}
}
