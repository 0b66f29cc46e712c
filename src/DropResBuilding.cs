using UnityEngine;
using System.Collections;

[System.Serializable]
public class DropResBuilding : BuildingComponent 
{

	/// <summary>
	/// A tavern above level 0 starts its music animation when a unit arrives.
	/// </summary>
	public override void UnitReached(Unit unit)
	{
		base.UnitReached(unit);
		string tname = transform.name;
		if(tname == "tavern") {
			if(Level != 0)
			transform.FindChild("Level1/tavern_music_anim").active = true;

		}
		else if(tname == "theatre") {
		}

	}

	public override bool UnitStartWork(Unit unit)
	{
		string tname = transform.name;
		if(tname == "tavern") {
		}
		else if(tname == "theatre") {
			// A theatre above level 0 shows its audience and fades it in when a unit starts work.
			if(Level != 0) {
				transform.FindChild("Level1/public").active = true;
				StartCoroutine(switchTheatreAnimation(true));
			}
		}
		return base.UnitStartWork(unit);
	}
	public override void UnitStopWork(Unit unit)
	{ 
		int[] gt = Give;
		
		base.UnitStopWork(unit);

		string tname = transform.name;
		if(tname == "tavern") {
			if(Level != 0)
			transform.FindChild("Level1/tavern_music_anim").active = false;

		}
		else if(tname == "theatre") {
			StartCoroutine(switchTheatreAnimation(false));
		}

	}

	/// <summary>
	/// Fades the _Cutoff value of every skinned renderer over about one second. It goes from 0 to 1
	/// when showing and from 1 to 0 when hiding, as BuildingsController.DelAnimFade lowers it with
	/// the alpha to fade a removed building out. The audience object is switched on or off at the
	/// end.
	/// </summary>
	public virtual IEnumerator switchTheatreAnimation(bool show)
	{ 
		Component[] skms = transform.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
		Transform p = transform.FindChild("Level1/public");
		float tmr = 0;
		while(tmr < 1) 
		{
			tmr += Time.deltaTime; 

			
			if(skms.Length > 0) {
				foreach(SkinnedMeshRenderer skm in skms)
					if(skm.material.HasProperty("_Cutoff"))
						skm.material.SetFloat("_Cutoff", !show ? 1 - tmr : 0 + tmr);
			}
			
			yield return null;
		}
		
		p.active = show;

 

	}
}
