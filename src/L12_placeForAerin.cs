/*
 * Starting work here switches the Aerin unit to its Ghost state and launches CrowdAway. CrowdAway
 * collects the Crowd buildings, waits one second of unpaused time, makes each of them run, and
 * then waits two real seconds before releasing the unit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class L12_placeForAerin : BuildingComponent
{
	
	public override bool UnitStartWork (Unit unit){
		var aerin = unit as Aerin;
		aerin.CurrentState = Aerin.State.Ghost;
		
		StartCoroutine(CrowdAway(unit));
		
		return false;

	}

	public virtual IEnumerator  CrowdAway (Unit unit){
		
		
		BuildingComponent[] crowds = BuildingsController.instance.GetBuildings(typeof(Crowd),0);
		
		var tmr = 0.0f;
		while(tmr<1){
			if(!GameController.instance.gamePaused) tmr+=Time.deltaTime;
			yield return null;
		}
		
		foreach(Crowd c in crowds) c.Run();
		
		yield return new WaitForSeconds(2);

		unit.StopWork(this);	
	}
}
