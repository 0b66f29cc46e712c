/*
 * Walks the crowd model along the shortest waypoint path, from its connected point to the waypoint
 * numbered by @out, and sets Level to 1 when it arrives. The out attribute is read and written
 * through SetAttribute and GetAttributes, and it stays -1 until set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class Crowd : BuildingComponent
{

	public int @out;

	override public void Init()
	{
		base.Init();
	}

	public Crowd()
	{
		@out=-1;
	}

	virtual public void _print(object s)
	{
	}

	virtual public  void Run()
	{
		StartCoroutine(_run());
	}

	virtual public IEnumerator _run()
	{
		
		var wp=WayPointsController.instance.GetByIndex(@out);
		if (wp==null)
		{
			print ("** no way point" );
			yield break;
		}
		
		var path=WayPointsController.instance.GetShortestPath(ConnectedPoint,wp);
		// A path with fewer than two points has no segment to walk, so the coroutine ends without
		// changing Level.
		if (path.Length<2)
		{
			print ("** no path" );
			yield break;
		}
		
		float length=0;
		for (var i = 1; i < path.Length; i++)
			length+=Vector3.Distance(path[i].Pos,path[i-1].Pos);
		
		var model=ob3D;
		float pos=0;
		WayPoint segmentFrom=null;
		WayPoint segmentTo=null;
		
		((Animator)GetComponentInChildren(typeof(Animator))).Play("Walk");
		
		_print(path.Length);
		_print(path[path.Length-1].Index);
		
		while (true)
		{
			
			// Moves 80 units per second along the total path length. The value is clamped so that
			// reaching the end exits the loop.
			pos+=Time.deltaTime*80;
			pos=Mathf.Clamp(pos,0,length);
			_print(pos);
			if (pos==length)
			{
				_print("end");
				break;
			}
			
			Vector2 p1=new Vector2();
			Vector2 p2=new Vector2();
			float lastLength=0;
			
			// Finds the segment whose cumulative span contains pos, leaving lastLength as the
			// distance at that segment's start.
			for (var i = 1; i < path.Length; i++)
			{
				var newLength=lastLength + Vector2.Distance(path[i].Pos, path[i-1].Pos);
				//если подходит
				if (pos>lastLength && pos<newLength )
				{
					var prevFrom=segmentFrom;
					var prevTo=segmentTo;
					
					segmentFrom=path[i-1];
					segmentTo=path[i];
					
					p1=path[i-1].Pos;
					p2=path[i].Pos;
					break;
				}
				lastLength=newLength;
			}
			
			// When no segment strictly contains pos (pos sits exactly on a waypoint or is still
			// 0), p1 and p2 stay zero and the walk ends.
			if (p1==p2)
			{
				_print("p1==p2");
				break;
			}
			
			var dt=pos-lastLength;
			
			
			model.position=Vector2.Lerp(p1,p2,(dt/Vector2.Distance(p1,p2)));
			
			var lp=model.localPosition;
			lp.z=90;
			model.localPosition=lp;
			
			var a1=model.localEulerAngles.y;
			var a2=axiTools.Angle(p1,p2);
			
			// Puts both angles on the same side of the wrap. For example, a1=350 and a2=10 differ
			// by 340, so a1 becomes -10 and the turn passes through 0.
			if ((Mathf.Abs(a1-a2)>180))
			{
				if (a1==Mathf.Max(a1,a2))
					a1-=360;
				else
					a2-=360;
			}
			
			var ang=Mathf.Lerp(a1,a2,Time.deltaTime*10);
			
			model.localEulerAngles=new Vector3(0,ang,0);

			yield return null;
		}
		
		_print(this.@out);
		Level=1;
		
		
	}
	
	override public void FastLevelChange()
	{
	}
	

	override public void AnimLevelChange(int from)
	{
	}

	override public bool SetAttribute(string k, string v)
	{
		bool r=true;
		if (k=="out") @out=int.Parse(v);
		else r=false;
		return r;
	}
	
	override public Dictionary<String,String> GetAttributes()
	{
		Dictionary<String,String> r=new Dictionary<String,String>();
		r["out"]=""+@out;
		return r;
	}
}
