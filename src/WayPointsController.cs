using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The road graph of the level (built by XmlController.LevelLoad) and the path finder over it.
/// A point with a building whose current level is not walkthrough is broken (impassable) for
/// units; a point held by a bandit (MoveComponent) can be passed, but frightens the unit.
/// </summary>
[System.Serializable]
public class WayPointsController : MonoBehaviour {
	[System.NonSerialized]
	public static WayPointsController instance;
	[System.Serializable]
	public class EnemyCrossInfo {
		public BuildingComponent enemy;
	}
	public WayPoint[] WayPoints = new WayPoint[0];
	public WayPoint[] broken_path = new WayPoint[0];//путь до разрушенной точки
	public EnemyCrossInfo enemyCross;//враг на последнем найденном пути юнита
	float _brokenTill = -1;
	public virtual void Awake(){
		instance=this;
	}
	public virtual WayPoint Add(){
		WayPoint p=new WayPoint();
		p.Index=WayPoints.Length;
		WayPoints=WayPoints.Concat(new WayPoint[]{p}).ToArray();
		return p;
	}
	public virtual void Clear(){
		WayPoints=new WayPoint[0];
		broken_path=new WayPoint[0];
		enemyCross=null;
	}
	public virtual WayPoint GetByIndex(int index){
		foreach(WayPoint p in WayPoints) if(p.Index==index) return p;
		return null;
	}
	/// <summary>
	/// The building standing on the point, or null.
	/// </summary>
	public virtual BuildingComponent Connected(WayPoint wp){
		return BuildingsController.instance.GetConnected(wp);
	}
	/// <summary>
	/// True when the two points are linked directly (in either direction).
	/// </summary>
	public virtual bool Connected(WayPoint a, WayPoint b){
		if(a==null || b==null) return false;
		return System.Array.IndexOf(a.ConnectedWayPoints,b)>=0 || System.Array.IndexOf(b.ConnectedWayPoints,a)>=0;
	}
	/// <summary>
	/// The nearest other point within range, or null.
	/// </summary>
	public virtual WayPoint GetNearestInRange(WayPoint wp, float range){
		WayPoint result=null;
		float best=0;
		foreach(WayPoint p in WayPoints){
			if(p==wp) continue;
			float d=Vector2.Distance(p.Pos,wp.Pos);
			if(d<=range && (result==null || d<best)){best=d;result=p;}
		}
		return result;
	}
	public virtual bool IsBroken(WayPoint wp){
		BuildingComponent b=Connected(wp);
		return b && !b.building.LevelParams[b.Level].Walkthrough && !b.GetComponent(typeof(MoveComponent));
	}
	public virtual bool IsEnemy(WayPoint wp){
		BuildingComponent b=Connected(wp);
		return b && b.GetComponent(typeof(MoveComponent));
	}
	/// <summary>
	/// Dijkstra over ConnectedWayPoints by distance. The result starts at from and ends at to;
	/// fewer than two points means no way (one point when from is to). Points that fail pass are
	/// not entered, except to itself.
	/// </summary>
	public virtual WayPoint[] Search(WayPoint from, WayPoint to, System.Func<WayPoint,bool> pass){
		if(from==null || to==null) return new WayPoint[0];
		if(from==to) return new WayPoint[]{from};
		Dictionary<WayPoint,float> dist=new Dictionary<WayPoint,float>();
		Dictionary<WayPoint,WayPoint> prev=new Dictionary<WayPoint,WayPoint>();
		List<WayPoint> open=new List<WayPoint>();
		dist[from]=0;
		open.Add(from);
		while(open.Count>0){
			WayPoint p=open[0];
			foreach(WayPoint q in open) if(dist[q]<dist[p]) p=q;
			open.Remove(p);
			if(p==to) break;
			foreach(WayPoint n in p.ConnectedWayPoints){
				if(n==null || (n!=to && !pass(n))) continue;
				float d=dist[p]+Vector2.Distance(p.Pos,n.Pos);
				float old;
				if(dist.TryGetValue(n,out old) && old<=d) continue;
				dist[n]=d;
				prev[n]=p;
				if(!open.Contains(n)) open.Add(n);
			}
		}
		if(!prev.ContainsKey(to)) return new WayPoint[0];
		List<WayPoint> path=new List<WayPoint>();
		for(WayPoint w=to;w!=from;w=prev[w]) path.Insert(0,w);
		path.Insert(0,from);
		return path.ToArray();
	}
	/// <summary>
	/// Shortest way over the whole graph (figures, crowds, cinema units).
	/// </summary>
	public virtual WayPoint[] GetShortestPath(WayPoint from, WayPoint to){
		return Search(from,to,delegate(WayPoint w){return true;});
	}
	/// <summary>
	/// Shortest way for a unit: never through a broken point; around bandits if it can be (a
	/// soldier does not care). enemyCross is set to the first bandit on the way, or null.
	/// </summary>
	public virtual WayPoint[] GetShortestPath(WayPoint from, WayPoint to, Unit u){
		enemyCross=null;
		WayPoint[] p=new WayPoint[0];
		if(!(u as Soldier)) p=Search(from,to,delegate(WayPoint w){return !IsBroken(w) && !IsEnemy(w);});
		if(p.Length<2) p=Search(from,to,delegate(WayPoint w){return !IsBroken(w);});
		foreach(WayPoint w in p){
			if(w==from || !IsEnemy(w)) continue;
			enemyCross=new EnemyCrossInfo();
			enemyCross.enemy=Connected(w);
			break;
		}
		return p;
	}
	/// <summary>
	/// The shortest way ignoring broken points, cut after the first broken point on it.
	/// </summary>
	public virtual WayPoint[] GetBrokenPath(WayPoint from, WayPoint to){
		WayPoint[] p=GetShortestPath(from,to);
		for(int i=1;i<p.Length;i++) if(IsBroken(p[i])) return p.Take(i+1).ToArray();
		return p;
	}
	/// <summary>
	/// The road as pairs of points, one pair per link; links at a break point are left out.
	/// </summary>
	public virtual WayPoint[] GetRoadPath(){
		List<WayPoint> road=new List<WayPoint>();
		foreach(WayPoint a in WayPoints)
			foreach(WayPoint b in a.ConnectedWayPoints){
				if(b==null || a.pathBreak || b.pathBreak) continue;
				bool dup=false;
				for(int i=0;i<road.Count;i+=2) if(road[i]==b && road[i+1]==a) dup=true;
				if(!dup){road.Add(a);road.Add(b);}
			}
		return road.ToArray();
	}
	/// <summary>
	/// Shows broken_path for two seconds (drawn by OnDrawGizmos1).
	/// </summary>
	public virtual IEnumerator DrawBrokenPath(){
		_brokenTill=Time.time+2;
		yield break;
	}
	/// <summary>
	/// Called while rendering (lines.OnPostRender): the graph in the editor, the broken path after a
	/// nopath click.
	/// </summary>
	public virtual void OnDrawGizmos1(){
		if(EditorController.instance && EditorController.instance.Active){
			List<Line> all=new List<Line>();
			foreach(WayPoint a in WayPoints) foreach(WayPoint b in a.ConnectedWayPoints) if(b!=null) all.Add(ToLine(a,b));
			lines.instance.Gizmos_DrawLine(all.ToArray(),Color.white);
		}
		if(Time.time<_brokenTill && broken_path.Length>1){
			Line[] l=new Line[broken_path.Length-1];
			for(int i=1;i<broken_path.Length;i++) l[i-1]=ToLine(broken_path[i-1],broken_path[i]);
			lines.instance.Gizmos_DrawLine(l,Color.red);
		}
	}
	Line ToLine(WayPoint a, WayPoint b){
		Line l=new Line();
		l.from=a.Pos;
		l.to=b.Pos;
		return l;
	}
}
