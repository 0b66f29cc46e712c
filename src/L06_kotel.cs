/*
 * Shows the kettle's animator object once Level is above 0. At level 2 it sends a soup particle
 * effect to the haystack, then starts the haystack's Run coroutine with this kettle.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class L06_kotel : BuildingComponent {


    public L06_kotel()
    {

    }

	override public void Awake()
	{
		base.Awake();
		UpdateLevel = updateLevel;
	}

	override public void Start()
	{
		updateLevel();
		base.Start();
	}

	virtual public void updateLevel()
	{
		// Inactive children are included so the animator can still be found after it has been
		// hidden.
		var a=GetComponentsInChildren(typeof(Animator),true);
		a[0].gameObject.SetActive  (Level>0);
		if (Level==2)
			StartCoroutine(AnimSmoke());
	}

	virtual public IEnumerator AnimSmoke()
	{
		var hay=(hayStack)BuildingsController.instance.GetBuilding(typeof(hayStack));
		var soup=transform.FindChild("soup_taste");
		((ParticleSystem)soup.GetComponent(typeof(ParticleSystem))).Play();
		soup.localPosition=new Vector3(0,60,-10);
		var p1=soup.position;
		var p2=hay.transform.position +new Vector3(0,60,-10);

		float tmr=0;
		while (tmr<1)
		{
			if (!GameController.instance.gamePaused)
				tmr+=Time.deltaTime*0.2f;
			soup.position=Vector3.Lerp(p1,p2,tmr);
			yield return null;
		}
		((ParticleSystem)soup.GetComponent(typeof(ParticleSystem))).Stop();
		StartCoroutine(hay.Run(this));
	}
}
