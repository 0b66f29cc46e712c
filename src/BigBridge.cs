/*
 * Animates a bridge being built when a unit first starts work on it. It picks one of two looks
 * depending on whether the EL4 skin is active: a single fading cover plank, or four planks
 * revealed in turn. FastLevelChange skips the animation and sets the final look directly from
 * Level.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class BigBridge : BuildingComponent {
	
	/// <summary>
	/// Set by the first worker so that later workers do not restart the animation. It is cleared
	/// only in the four-plank branch of FastLevelChange.
	/// </summary>
	bool firstWorker=false;
	
	public BigBridge()
	{
		
	}
	
	override public bool UnitStartWork(Unit unit)
	{
		if (firstWorker) return true;
		firstWorker=true;

		var sh4=transform.FindChild("_skins/EL4").active;
		if (sh4)
			StartCoroutine(AnimShowPlanks(unit));
		else
			StartCoroutine(AnimBigPlank(unit));
		return true;
	}

	virtual public IEnumerator AnimBigPlank(Unit unit)
	{
		var plank=transform.FindChild("_skins/EL3/Level0/cover")
			.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		
		while (unit.WorkProgress<1)
		{
			// While work runs, alpha rises only to 0.25 (progress 0.5 gives 0.125). It is set to
			// full once progress reaches 1.
			var a=unit.WorkProgress/4.0f;
			var c=plank.color; 
			c.a=a;
			plank.color=c;
			yield return null;
		}
			
		var a1=1;
		var c1=plank.color; 
		c1.a=a1;
		plank.color=c1;
	}

	virtual public IEnumerator AnimShowPlanks(Unit unit)
	{
		var planks=new SpriteRenderer[] {
			transform.FindChild("_skins/EL4/planks/p1").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer,
			transform.FindChild("_skins/EL4/planks/p2").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer,
				transform.FindChild("_skins/EL4/planks/p3").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer,
				transform.FindChild("_skins/EL4/planks/p4").GetComponent(typeof(SpriteRenderer)) as SpriteRenderer
		};
		
		float tmr=0;
		
		while (unit.WorkProgress<1)
		{
			var a=1;
			// Progress maps to a plank index from 0 to 3, so each quarter of the work reveals the
			// next plank. For example, 0.6*4 truncates to 2.
			var c=planks[(int)(unit.WorkProgress*4f)].color; 
			c.a=a;
			planks[(int)(unit.WorkProgress*4f)].color=c;
			yield return null;
		}
		
	}

	override public void FastLevelChange()
	{
		var sh4=transform.FindChild("_skins/EL4").active;
		if (sh4)
		{
			var a=0;
			SpriteRenderer[] all=transform.FindChild("_skins/EL4/planks").GetComponentsInChildren<SpriteRenderer>();
			for (a=0; a < all.Length; a++) {
				var a1=(Level==1?1:0);
				var c=all[a].color;
				c.a=a1;
				all[a].color=c;
			}
			
			firstWorker=false;
		}
		else
		{
			var plank=transform.FindChild("_skins/EL3/Level0/cover")
				.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
			
			var a=Level==1?1:0;
			var c=plank.color; 
			c.a=a;
			plank.color=c;
		}
	}

	override public IEnumerator FadeAnim(int from)
	{
		yield break;
	}
	

}
