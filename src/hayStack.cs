/*
 * Walks the model along the shortest waypoint path to a target building, then sets Level to 1.
 * Level updates show the magicbook child at every level but 2. Run sniffs for five seconds, keeps
 * state at 1 while walking, then sits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class hayStack : BuildingComponent
{
	public int state; // 0 - idle, 1 - go
	public hayStack()
	{}
	
	public override void Init()
	{
		base.Init();
		UpdateLevel = CheckBook;

	}

	public virtual void CheckBook()
	{
		this.transform.FindChild("magicbook").active = (this.Level != 2);
	}

	public virtual IEnumerator Run(BuildingComponent place)
	{
		this.DisableCloud();
		((Animator)this.GetComponentInChildren(typeof(Animator))).Play("Sniff");
		
		yield return new WaitForSeconds(5);
		
		if(!place)
		{
			print("** циклопу некуда идти");
			yield break;
		}
		WayPoint wp = place.ConnectedPoint;
		if(wp==null)
		{
			print("** no way point");
			yield break;
		}
		WayPoint[] path = WayPointsController.instance.GetShortestPath(this.ConnectedPoint,wp );
		
		if(path.Length<2)
		{
			print("** no path");
			yield break;
		}
		
		state=1;
		
		float length = 0;
		for(int i=1; i<path.Length; i++)
			length+=Vector3.Distance(path[i].Pos,path[i-1].Pos);
		Transform model = this.transform.FindChild("ModelHolder");
		float pos = 0;
		WayPoint segmentFrom=null; WayPoint segmentTo=null;
		
		((Animator)this.GetComponentInChildren(typeof(Animator))).Play("Walk");
		while(true)
		{
			// The model moves 80 units per second along the path, and the clamp ends the walk
			// exactly at its full length.
			pos+=Time.deltaTime*80;
			pos = Mathf.Clamp(pos,0,length);
			if(pos==length)
				break;
			
			Vector2 p1 = new Vector2(); Vector2 p2 = new Vector2();
			float l = 0;
			// l sums the lengths of earlier segments, so on break it holds the start of the
			// segment containing pos; segments of 100 and 50 with pos 120 give l 100 and dt 20.
			for(int i=1; i<path.Length; l+=Vector2.Distance(path[i].Pos, path[i-1].Pos),i++)
			{
				if((pos<l)||(pos>=l+Vector2.Distance(path[i].Pos, path[i-1].Pos)))
					continue;
				
				WayPoint prevFrom = segmentFrom;
				WayPoint prevTo = segmentTo;
				
				segmentFrom = path[i-1];
				segmentTo = path[i];

				p1 = path[i-1].Pos;
				p2 = path[i].Pos;
				
				break;
			}
			// No segment contains pos, so the walk ends.
			if(p1==p2)
				break;
			
			float dt = pos-l;
			model.position = Vector2.Lerp(p1,p2,dt/Vector2.Distance(p1,p2));
			Vector3 localPos =model.localPosition; localPos.z=-90;
			model.localPosition = localPos;
			
			
			float ang1 = model.localEulerAngles.y;
			float ang2 = axiTools.Angle(p1,p2);
			
			// Shifts the larger angle down by 360 when the two differ by more than 180, so the
			// turn takes the short way: 350 and 10 become -10 and 10.
			if(Mathf.Abs(ang1-ang2)>180)
				if(ang1 == Mathf.Max(ang1,ang2))
					ang1-=360;
				else
					ang2-=360;
			
			// A factor of deltaTime times ten eases the heading toward the segment direction each
			// frame rather than snapping to it.
			float ang = Mathf.Lerp(ang1,ang2,Time.deltaTime*10);
			
			model.localEulerAngles = new Vector3(0,ang,0);
			
			yield return null;
		}
		((Animator)this.GetComponentInChildren(typeof(Animator))).Play("Sit");
		
		
		state=0;
		this.Level=1;
	}
	
	public override void FastLevelChange()
	{}
	
	public override void AnimLevelChange(int from)
	{}
}
