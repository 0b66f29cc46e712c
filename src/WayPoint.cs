using UnityEngine;

/// <summary>
/// A road point of the level graph. Units and figures walk from point to point along
/// ConnectedWayPoints; buildings stand on a point (BuildingComponent.ConnectedPoint).
/// </summary>
[System.Serializable]
public class WayPoint {
	private Vector2 _pos = Vector2.zero;
	private WayPoint[] _connected = new WayPoint[0];
	public int Index;
	public int Order;//глубина (z-сортировка)
	// Road geometry for the road texture (GLPath): radius, offset, and a break of the road.
	public int pathRadius;
	public int pathDx;
	public int pathDy;
	public bool pathBreak;
	public virtual Vector2 Pos{
		get{return _pos;}
		set{_pos=value;}
	}
	/// <summary>
	/// Links are one-way as listed; the level file lists both directions.
	/// </summary>
	public virtual WayPoint[] ConnectedWayPoints{
		get{return _connected;}
		set{_connected=value;}
	}
}
