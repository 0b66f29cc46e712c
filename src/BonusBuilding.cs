/*
 * Runs a building that charges up a timed bonus and then lets the player fire it. At level 1 the
 * state callback adds up time while a coroutine fills the icon slider, and once the preparation
 * time passes the building moves to level 2 and the bonus is marked accessible. A click at level 2
 * moves it to level 3 and starts a coroutine that drains the slider over the bonus duration, then
 * puts the building back to level 1. The bonus object is registered with BonusController in
 * LateInit and removed again through the delete callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class BonusBuilding : BuildingComponent 
{

	private float time;
	private Transform bonuseIcon;
	private Image sliderImage;
	private Bonus _bonus;
	private int _bonusPrepearTime = 8;
	private int _bonusTime = 10;
	private Transform fxOn;
	private Transform fxOff;

	private BonusType bonusType = BonusType.undefined;

	private Animator animator;
	private ParticleSystem bonusReady;

	public override void Awake()
	{
		base.Awake();
		
	}

	public override void LateInit()
	{
		animator = transform.GetComponentInChildren(typeof(Animator)) as Animator;
		bonuseIcon = transform.FindChild("BonusIcon");
		sliderImage = bonuseIcon.FindChild("Color").GetComponent(typeof(Image)) as Image;
		fxOn = transform.FindChild("bonus_active_particles");
		fxOff = transform.FindChild("bonus_off_particles");
		bonusReady = (transform.FindChild("particles_small_resource").GetComponent(typeof(ParticleSystem)) as ParticleSystem);
		
		bonusReady.renderer.sortingLayerName = "particles";
		fxOn.renderer.sortingLayerName = "particles";
		fxOn.transform.GetChild(0).renderer.sortingLayerName = "particles";
		fxOff.renderer.sortingLayerName = "particles";
		fxOff.transform.GetChild(0).renderer.sortingLayerName = "particles";
		
		UpdateLevel = updateLevel;
		Delete = onDelete;
		
		string tname = transform.name;
		// Only a transform named Coffeemaker gets speedup_x4; every other name, Shoemaker
		// included, gets haste, so bonusType is never left undefined here.
		if(tname == "Shoemaker") bonusType = BonusType.haste;
		else if(tname == "Coffeemaker") bonusType = BonusType.speedup_x4;
		else bonusType = BonusType.haste;
		
		// The null check keeps a repeated LateInit from registering a second bonus. The grey
		// inactive sprite goes on the icon and the coloured one on the slider, so the fill amount
		// shows how much colour covers the grey.
		if(bonusType != BonusType.undefined && _bonus == null) {
			_bonus = BonusController.instance.Add(bonusType);
			Sprite sgray = (Sprite)Resources.Load("Art/GUI/Icons/bonuses/" + bonusType.ToString() + "_inactive", typeof(Sprite));
			Sprite scol = (Sprite)Resources.Load("Art/GUI/Icons/bonuses/" + bonusType.ToString() , typeof(Sprite));
			(bonuseIcon.GetComponent(typeof(Image)) as Image).sprite = sgray;
			sliderImage.sprite = scol;
		}
	}

	/// <summary>
	/// Installs updateState and starts the fill animation only at level 1; at any other level the
	/// callback is cleared, so preparation time stops counting.
	/// </summary>
	public virtual void updateLevel()
	{
		UpdateState = updateState;
		if(Level == 1) 
			StartCoroutine(updateProgressAnim());
		else 
			UpdateState = null;
	}


	public override void BuildingClick(GameObject ob)
	{
		// Level 3 marks the bonus as running, so later clicks go to the base handler until
		// ActivateBonus sets level 1 again.
		if(Level == 2) {
			StartCoroutine(ActivateBonus());
			Level = 3;
		}
		else base.BuildingClick(gameObject);
	}

	public virtual IEnumerator  ActivateBonus ()
	{
		if(_bonus == null) yield break;
		_bonus.bonusTime = _bonusTime;
		BonusController.instance.Activate_bonus_universal(_bonus);
		fxOn.active = true;
		animator.Play("bonusOn");

		float tmr = 0;
		// The timer only advances while the game is unpaused. With bonusTime 10 and 2.5 s elapsed
		// the fill is 0.75; at zero the state becomes paint, which ends the loop. A destroyed
		// slider ends the coroutine before the teardown below.
		while(_bonus.State == BonusState.active) {
			if(!GameController.instance.gamePaused) tmr += Time.deltaTime;
			if(!sliderImage) yield break;
			sliderImage.fillAmount = 1 - tmr / _bonus.bonusTime;
			if(sliderImage.fillAmount <= 0) {
				_bonus.State = BonusState.paint;
				bgMusic.inst.play("bonusoff");
			}
			yield return null;
		}

		(fxOff.GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play(true);
		fxOn.active = false;
		animator.Play("bonusOff");
		Level = 1;
		sliderImage.fillAmount = 0;

	}



	public virtual void updateState()
	{
		time += Time.deltaTime;
		// With the default of 8, the building reaches level 2 on the first call after more than 8
		// s have been added, and time restarts from zero.
		if(time > _bonusPrepearTime) 
		{
			time = 0;
			Level = 2;
			if(TimerController.instance.TimeCurrent == 0) {

			}
		}
	}

	public override string GetInfoDesc()
	{ 
		return base.GetInfoDesc();
	}
	
	public virtual IEnumerator updateProgressAnim()
	{
		// The fill is time over preparation time, so 4 s of 8 gives 0.5. The loop usually ends
		// because updateState resets time and raises the level, not because the fill reaches 1.
		while((sliderImage.fillAmount < 1) && (Level == 1)) {
			sliderImage.fillAmount = time / _bonusPrepearTime;
			yield return null;
		}
		bonusReady.active = true;
		_bonus.State = BonusState.accessible;
		GameController.instance.UpdateGameState(GameState.bonusready, this, _bonus);
	}
	

	public virtual int bonusPrepearTime { 
		get {return _bonusPrepearTime;}
		set {
			// Equal and negative values are ignored.
			if(_bonusPrepearTime == value || value < 0) return;
			_bonusPrepearTime = value;
		}
	}

	public virtual int bonusTime { 
		get {return _bonusTime;}
		set {
			if(_bonusTime == value || value < 0) return;
			_bonusTime = value;
		}
	}

	public override bool SetAttribute(string k, string v) {
		bool res = true;
		switch(k) {
			// Keys match those written by GetAttributes; any other key returns false.
			case "bonusPrepearTime": _bonusPrepearTime = UnityScript.Lang.UnityBuiltins.parseInt(v); break;
			case "bonusTime": _bonusTime = UnityScript.Lang.UnityBuiltins.parseInt(v); break;
			default : res = false;  break;
		}
		return res;
	}

	public override Dictionary<string, string> GetAttributes()
	{
		Dictionary<string, string> res = new Dictionary<string, string>();
		res["bonusPrepearTime"] = _bonusPrepearTime.ToString();
		res["bonusTime"] = _bonusTime.ToString();
		return res;
	}

	public override void BuildingIn(GameObject ob)
	{
		axiTools.SetLayerRecursively(gameObject, LayerMask.NameToLayer("HL"));
		// Hovering moves the building onto the HL layer and enlarges the icon from 0.71 to 0.9;
		// BuildingOut restores both.
		bonuseIcon.localScale = new Vector2(0.9f, 0.9f);
		base.BuildingIn(ob);
	}

	public override void BuildingOut(GameObject ob)
	{
		axiTools.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Default"));
		bonuseIcon.localScale = new Vector2(0.71f, 0.71f);
		base.BuildingOut(ob);
	}

	public virtual void onDelete()
	{
		if(_bonus != null) 
			BonusController.instance.Del(_bonus);
	}
}
