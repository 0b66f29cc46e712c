/*
 * Drives an altar that offers one of six resources and regrows it on a timer. Level 0 means the
 * offering was taken: updateLevel then shrinks the resource sprite away, plays the pickup effects
 * and enables updateState, which counts to maxTime and raises Level. At any other level the sprite
 * grows back and ticking stops. LateInit registers updateLevel and starts the altar at Level 1,
 * ready to give. A unit finishing its work sets Level back to 0. Give yields two units of the
 * selected resource.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[System.Serializable]
public class ResGen:BuildingComponent
{
    public float maxTime;
    private float time;
    
    private Transform res;
    private int _resource;
    private Animator animator;
    private Animator animator_fx;
    
    /// <summary>
    /// Default regrow time is 5 seconds; the "maxtime" attribute overrides it.
    /// </summary>
    public ResGen() { maxTime = 5; }
    
    public override void Awake()
    {
    	base.Awake();
    	// Goes through the setter so one sprite is shown and res is set before updateLevel
    	// animates it.
    	resource = 0;
    	animator = (Animator)transform.FindChild("img/elven_altar_light").GetComponent( typeof( Animator ) );
    	
    	animator_fx = (Animator)transform.FindChild("altar_time_effect_parent").GetComponent( typeof( Animator ) );
    }
    
    public override void LateInit()
    {
    	UpdateLevel = updateLevel;
		
		Level = 1;
    }
    
    public virtual int resource
    {
    	get
    	{
    		return _resource;
    	}
    	set
    	{
    		_resource = value;
    		
    		// Shows exactly the sprite r0..r5 matching the selected resource and hides the rest.
    		transform.FindChild("img/r0").active=(_resource==0);
			transform.FindChild("img/r1").active=(_resource==1);
			transform.FindChild("img/r2").active=(_resource==2);
			transform.FindChild("img/r3").active=(_resource==3);
			transform.FindChild("img/r4").active=(_resource==4);
			transform.FindChild("img/r5").active=(_resource==5);
			
			res = transform.FindChild("img/r"+_resource);
    	}
    }
    
    public override int[] Give { get { return Res; } }
    
    public override void UnitStopWork(Unit unit)
    {
    	base.UnitStopWork(unit);
    	
    	Level=0;
    }
    
    public virtual void updateLevel()
    {
    	UpdateState = updateState;
    	InfoProgressHook = updateProgress;
    	// The sprite animation starts first; ticking is then switched off again at any level other
    	// than 0.
    	if(Level==0) StartCoroutine( ResOut(res) );
    	else StartCoroutine( ResIn(res) );
    	
    	if(Level != 0)
    	{
    		UpdateState = null;
    		InfoProgressHook = null;
    	}
    	
    	// The altar light's "renew" flag is set only at Level 1, the effect animator's at every
    	// other level.
    	animator.SetBool("renew", Level == 1);
    	animator_fx.SetBool("renew", Level != 1);
    	
    	if(Level==0) {
    	
    		bgMusic.inst.play("pickupres");
    		
    		((ParticleSystem)animator_fx.transform.FindChild("altar_particles_cycle").GetComponent(typeof(ParticleSystem))).Play();
    	}
    }
    
    public virtual void updateState()
    {
    	time += Time.deltaTime;
    	if( time > maxTime )
    	{
    		// Resets to 0 and drops any overshoot past maxTime.
    		time = 0;
    		Level++;
    		
    		// When the timer controller reads 0, the level still advances but the renew sound and
    		// particles are skipped.
    		if(TimerController.instance.TimeCurrent == 0) return;

            bgMusic.inst.play("renew");
    		((ParticleSystem)animator_fx.transform.FindChild("altar_particles_cycle").GetComponent(typeof(ParticleSystem))).Stop();
    		((ParticleSystem)animator_fx.transform.FindChild("altar_particles_stop").GetComponent(typeof(ParticleSystem))).Play();
    		((ParticleSystem)animator_fx.transform.FindChild("altar_particles_stop2").GetComponent(typeof(ParticleSystem))).Play();
    	}
    }
    
    public virtual int[] Res { get {
    	
    	int[] ar = new int[]{0,0,0,0,0,0};
    	// Example: resource 3 gives {0,0,0,2,0,0}.
    	ar[resource]=2;
    	return ar;
    	
    } }
    
    public override string GetInfoDesc()
    {
    	return building.Name+"_info";
    }
    
	public override string GetInfoDescValue(string val)
	{
		switch(val)
		{
			case "%gen":
				return iUI.instance.ResourcesToString(Res);
			default:
				return base.GetInfoDescValue(val);
		}
	}
	
	public virtual void updateProgress(Slider slider) { StartCoroutine( updateProgressAnim(slider) ); }
	public virtual System.Collections.IEnumerator updateProgressAnim(Slider slider)
	{
		while(true)
		{
			// Shows progress toward maxTime; stops after the frame in which the slider is hidden
			// or another building is active.
			slider.value = time / maxTime;
			yield return null;
			if(!slider.active || GameController.instance.activeBuilding!=this) break;
		}
	}
	
	public override bool SetAttribute(string k, string v)
    {
    	bool b = true;
    	switch(k)
    	{
    		case "maxtime":
    			maxTime=float.Parse(v);
    			break;
    		case "res":
    			resource=int.Parse(v);
    			break;
    		default:
    			b = false;
    			break;
    	}
    	return b;
    }
    
    public override System.Collections.Generic.Dictionary<string,string> GetAttributes()
    {
    	System.Collections.Generic.Dictionary<string,string> r = new System.Collections.Generic.Dictionary<string,string>();
    	
    	r["maxtime"] = maxTime.ToString();
    	// Keys match those read by SetAttribute, so saved values restore maxTime and the shown
    	// resource.
    	r["res"] = resource.ToString();
    	
    	return r;
    }
    
    public virtual System.Collections.IEnumerator ResIn(Transform t)
    {
    	float tmr=0;
    	Vector3 startScale = Vector3.one*0.4f;
    	Vector3 endScale = Vector3.one*0.75f;
    	SpriteRenderer spr = (SpriteRenderer)t.GetComponent(typeof(SpriteRenderer));
    	while( tmr<1 )
    	{
    		// tmr rises three times faster than real time, so the animation lasts about a third of
    		// a second.
    		tmr+=Time.deltaTime*3;
    		// The sine term swells the start scale up to threefold mid-way: at tmr 0.5 the start
    		// is 1.2, lerped halfway to 0.75, giving 0.975. Alpha fades in with tmr.
    		t.localScale = Vector3.Lerp(startScale*(1+Mathf.Sin(tmr*Mathf.PI)*2),endScale,tmr);
    		Color pp = spr.color; pp.a = tmr; spr.color = pp;
    		yield return null;
    	}
    }
    public virtual System.Collections.IEnumerator ResOut(Transform t)
    {
    	float tmr=0;
    	Vector3 startScale = Vector3.one*0.75f;
    	Vector3 endScale = Vector3.one*0.4f;
    	SpriteRenderer spr = (SpriteRenderer)t.GetComponent(typeof(SpriteRenderer));
    	while( tmr<1 )
    	{
    		tmr+=Time.deltaTime*3;
    		// Mirrors ResIn: the swell is applied to the target scale and alpha falls from 1
    		// toward 0.
    		t.localScale = Vector3.Lerp(startScale,endScale*(1+Mathf.Sin(tmr*Mathf.PI)*2),tmr);
    		Color pp = spr.color; pp.a = 1-tmr; spr.color = pp;
    		yield return null;
    	}
    }
}
