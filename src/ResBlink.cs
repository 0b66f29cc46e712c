/*
 * Every two seconds asks GameController whether this building is reachable and, if it is, flashes
 * all child sprites: it swaps in the highlight material, pulses the tint along a curve for 1.2
 * seconds, then restores the default material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ResBlink : BuildingComponent
{
	AnimationCurve HighlightCurve;
	
	public ResBlink()
	{}
	
	public override void Start () 
	{
		// The curve rises from 0.5 to 1 at half a second and falls back to 0.5 at one second.
		HighlightCurve= new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0.5f));
		StartCoroutine(this.blinkIfReachable());
	}
	
	public virtual IEnumerator blinkIfReachable()
	{
		ReachableType rt;
		while(true)
		{			
			rt = GameController.instance.TryReach(this);			
			if(rt==ReachableType.reachable)
				StartCoroutine( HighlightObject(this.gameObject,true));
			
			yield return new WaitForSeconds(2);
		}
	}
	
	public virtual IEnumerator HighlightObject(GameObject ob, bool hl)
	{
		SpriteRenderer spr = null;
		Component[] sprs = ob.GetComponentsInChildren(typeof(SpriteRenderer));
		foreach(SpriteRenderer  _spr in sprs)
		{	
			spr = _spr;
			spr.material = BuildingsController.instance.SpriteHighlightMaterial;
		}

		if(!hl)
			yield break;
		
		float color;
		float tmr=0;
		
		// The timer runs past the curve's last key at 1, where Evaluate holds the final value of
		// 0.5 by default.
		while(tmr<1.2f)
		{
			tmr+=Time.deltaTime;
			color =  HighlightCurve.Evaluate(tmr);

			foreach(SpriteRenderer  _spr in sprs)
			{	
				spr = _spr;
				if(spr)
					spr.material.SetColor("_TintColor", new Color(color,color,color, 0.5f));
			}
			yield return null;
		}
		foreach(SpriteRenderer  _spr in sprs)
		{	
			spr = _spr;
			if((spr==null)||(!spr))
				continue;
			spr.material = BuildingsController.instance.SpriteDefaultMaterial;
		}
		
	}
}
