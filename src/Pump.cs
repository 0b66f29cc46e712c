/*
 * When Level becomes 1, swings the plank child back and forth for as long as Level stays 1 and,
 * two seconds later, starts the level map's el4L27_watergone coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Pump : BuildingComponent
{
	public Pump()
	{}
	
	public override void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}
	public virtual void updateLevel()
	{
		if(this.Level==1)
			StartCoroutine(this.Animate());
	}
	public virtual IEnumerator Animate()
	{
		StartCoroutine(this.WaterGone());
		Transform t = this.transform.FindChild("img/plank");
		float a;
		Vector3 e;
		
		while(this.Level==1)
		{
			// The sine term keeps z between 260 and 360 degrees, with about one full swing every
			// 2.1 seconds.
			a = 310+Mathf.Sin(Time.realtimeSinceStartup*3)*50;
			e = t.eulerAngles;
			e.z = a;
			t.eulerAngles = e;
			yield return null;
		}		
		e = t.eulerAngles;
		e.z = 0;
		t.eulerAngles = e;
	}
	public virtual IEnumerator WaterGone()
	{
		yield return new WaitForSeconds(2);
		StartCoroutine(LayerMapController.instance.el4L27_watergone());
	}
}
