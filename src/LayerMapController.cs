/*
 * Drives scripted visual effects on one child of this object, chosen by the layer name passed to
 * Init, and exposes the last woken component through a static instance. Each effect finds that
 * child through root, and most of them do nothing when it is missing. Coroutines fade sprite alpha
 * over time, stop particle systems after a delay that respects pausing, or reveal objects after a
 * wait. Other methods set animator states or switch child objects on and off. Init must run before
 * any effect so that root can find the child.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LayerMapController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so it refers to whichever instance woke last.
	/// </summary>
	[System.NonSerialized]    public static LayerMapController instance;
	
	/// <summary>
	/// Name of the child that root looks up, unset until Init runs.
	/// </summary>
	string layer;
	
	public void Awake ()
	{
		instance = this;
	}
	
	public void Init (string _layer)
	{
		layer = _layer;
		
		switch(layer)
		{
			case "el4level4":
				break;
			
			case "el4level10":
				break;
			
			case "el4level26":
				break;
			
			case "el4level27":
				break;
			
			case "el4level35":
				break;
			
			case "el4level40":
				break;
		}
	}
	
	/// <summary>
	/// Searched on every access, so it is null when no child has the layer's name.
	/// </summary>
	public Transform root
	{get{return transform.FindChild(layer);}}
	
	/// <summary>
	/// The timer advances only while GameController reports the game as unpaused, so a pause
	/// lengthens the two-second wait.
	/// </summary>
	public IEnumerator Arch_DelayedOff()
	{
		float tmr = 0;
		while(tmr < 2)
		{
			if(!GameController.instance.gamePaused)tmr += Time.deltaTime;
			yield return null;
		}
		
		if(root)
		{
			// Passing true includes particle systems on inactive children.
			foreach(ParticleSystem p in root.GetComponentsInChildren(typeof(ParticleSystem), true))
				p.Stop();
		}
	}
	
	public void Arch_On()
	{
		// root is used without a check here, so Init must already have named an existing child.
		foreach(ParticleSystem p in root.GetComponentsInChildren(typeof(ParticleSystem), true))
		{p.Play();}
	}
	
	public void el4L4_waterInit()
	{
		if(root)
			((Animator)root.FindChild("water").GetComponent(typeof(Animator))).SetBool("water", false);
	}
	
	public void el4L4_water()
	{
		if(root)
			((Animator)root.FindChild("water").GetComponent(typeof(Animator))).SetBool("water", true);
	}
	
	public IEnumerator el4L10_watergone()
	{
		if(root)
		{
			SpriteRenderer ground = (SpriteRenderer)root.FindChild("el4level10_back").GetComponent(typeof(SpriteRenderer));
			float tmr = 0;
			// tmr grows by elapsed seconds, so alpha rises from 0 to 1 in about one second, and
			// Lerp clamps any overshoot on the last frame.
			while(tmr < 1)
			{
				tmr += Time.deltaTime;
				float alpha = Mathf.Lerp(0, 1, tmr);
				Color color = ground.color;
				color.a = alpha;
				ground.color = color;
				yield return null;
			}
		}
	}
	
	public void el4L23_Swim()
	{
		if(root)
			((Animator)root.GetChild(0).GetComponent(typeof(Animator))).Play("Swim");
	}
	
	public void el4L26_Jammed_Mechanism_Fix()
	{
		if(root)
		{
			root.FindChild("gear_anim1").active = true;
			root.FindChild("gear_anim2").active = false;
		}
	}
	
	public IEnumerator el4L27_watergone()
	{
		if(root)
		{
			SpriteRenderer ground = (SpriteRenderer)root.FindChild("el4level27_back").GetComponent(typeof(SpriteRenderer));
			float tmr = 0;
			while(tmr < 1)
			{
				// Scaling by 0.3 stretches the fade to about 1 / 0.3 ≈ 3.3 seconds.
				tmr += Time.deltaTime * 0.3f;
				float alpha = Mathf.Lerp(0, 1, tmr);
				Color color = ground.color;
				color.a = alpha;
				ground.color = color;
				yield return null;
			}
		}
	}
	
	public void el4L31_Broken_gear_Fix()
	{
		if(root)
			((Animator)root.FindChild("gear_anim3_broken_Object/gear_anim3_broken").GetComponent(typeof(Animator))).Play("gear_anim3");
	}
	
	public IEnumerator el4L35_lava1()
	{
		if(root)
		{
			SpriteRenderer ground = (SpriteRenderer)root.FindChild("el4level35_bottom1").GetComponent(typeof(SpriteRenderer));
			SpriteRenderer lava = (SpriteRenderer)root.FindChild("el4level35_lava1_coast").GetComponent(typeof(SpriteRenderer));
			float tmr = 0;
			while(tmr < 1)
			{
				tmr += Time.deltaTime * 0.3f;
				// The bottom sprite fades out while the lava coast fades in, and el4L35_lava2 runs
				// the same fade in reverse.
				float alpha1 = Mathf.Lerp(1, 0, tmr);
				Color color = ground.color;
				color.a = alpha1;
				ground.color = color;
				
				float alpha2 = Mathf.Lerp(0, 1, tmr);
				Color color2 = lava.color;
				color2.a = alpha2;
				lava.color = color2;
				yield return null;
			}
		}
	}
	
	public IEnumerator el4L35_lava2()
	{
		if(root)
		{
			SpriteRenderer ground = (SpriteRenderer)root.FindChild("el4level35_bottom2").GetComponent(typeof(SpriteRenderer));
			SpriteRenderer lava = (SpriteRenderer)root.FindChild("el4level35_lava2_coast").GetComponent(typeof(SpriteRenderer));
			float tmr = 0;
			while(tmr < 1)
			{
				tmr += Time.deltaTime * 0.3f;
				float alpha1 = Mathf.Lerp(0, 1, tmr);
				Color color = ground.color;
				color.a = alpha1;
				ground.color = color;
				
				float alpha2 = Mathf.Lerp(1, 0, tmr);
				Color color2 = lava.color;
				color2.a = alpha2;
				lava.color = color2;
				yield return null;
			}
		}
	}
	
	public IEnumerator el4L40_dragon_apear()
	{
		if(root)
		{
			root.FindChild("dragon_reveal_parent").active = true;
			// WaitForSeconds follows scaled time rather than the pause flag, so this delay runs
			// differently from the one in Arch_DelayedOff.
			yield return new WaitForSeconds(6);
			root.FindChild("dragon_parent").active = true;
			Tutorial.instance.GetBuilding("L40_dragon",0).Level = 1;
		}
	}
	
	public void el4L40_dragon_death()
	{
		if(root)
			((Animator)root.FindChild("dragon_parent").GetComponent(typeof(Animator))).Play("dragon_death");
	}

	public void Main () {}
}
