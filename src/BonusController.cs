/*
 * Keeps the list of bonuses, a charge meter that fills over time, and the bonus types currently
 * running. UpdateBonnus advances BonusTime by frame time up to BonusTimeLimit, and the BonusTime
 * setter resizes the fill bar. Activation handlers require an accessible bonus, empty the meter
 * and set the bonus active, which makes Bonus call AnimTimer. _AnimTimer keeps the type in
 * _activatedBonuses for the bonus's length, counting only unpaused frames, then removes it and
 * clears the bonus particles. Awake sets instance and looks up fill, which Reset and the BonusTime
 * setter need.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BonusController : MonoBehaviour {
	[System.NonSerialized]
	public static BonusController instance;

	/// <summary>
	/// Replaced by a new array on every add or delete rather than changed in place.
	/// </summary>
	private Bonus[] _bonuses;
	/// <summary>
	/// Overlapping timers of one type leave that type listed more than once.
	/// </summary>
	private BonusType[] _activatedBonuses;

	private int _bonusTimeLimit;
	private float _bonusTime;

	private RectTransform fill;
	
	private bool _gamePaused=false;

	public BonusController() {
		_activatedBonuses = new BonusType[0];
		// Starting at -1 lets the BonusTime = 0 in Reset pass the equality check and size the bar.
		_bonusTime = -1;
	}

	/// <summary>
	/// Copies into a new array one longer, so each add costs time proportional to the length.
	/// </summary>
	private static T[] AddToArray<T>(T[] arr, T item) {
		var result = new T[arr.Length + 1];
		System.Array.Copy(arr, result, arr.Length);
		result[arr.Length] = item;
		return result;
	}

	public void Awake() {
		instance = this;

		fill = iUI.instance.root.FindChild("bonuses/fill").GetComponent<RectTransform>();
	}

	public void Start() {
		Reset();
	}

	/// <summary>
	/// Del swaps in a new array, so the loop keeps walking the old one undisturbed.
	/// </summary>
	public void Reset() {
		if(_bonuses != null)
			foreach (var b in _bonuses)
				Del(b);

		_bonuses = new Bonus[0];
		_activatedBonuses = new BonusType[0];

		BonusTimeLimit = 10;
		BonusTime = 0;
	}
	
	public bool gamePaused {
		get { return _gamePaused; }
		set { _gamePaused = value; }
	}

	public Bonus[] Bonuses {
		get { return _bonuses; }
	}
	
	/// <summary>
	/// Caps at the limit, e.g. limit 10 and time 9.98 plus a 0.05 frame gives 10.03, clamped to 10.
	/// </summary>
	public void UpdateBonnus() {
		if(BonusTime < BonusTimeLimit)
			BonusTime += Time.deltaTime;
		
		if(BonusTime > BonusTimeLimit) // если достигли лимита
			BonusTime = BonusTimeLimit;
	}

	public int BonusTimeLimit {
		get { return _bonusTimeLimit; }
		set { _bonusTimeLimit = value; }
	}
	
	public float BonusTime {
		get { return _bonusTime; }
		set {
			if(_bonusTime == value)
				return;

			_bonusTime = value;

			// Bar height is the charge fraction of 216 units, e.g. time 5 of limit 10 gives 108.
			var height = _bonusTime / _bonusTimeLimit * 216f;
			var size = fill.sizeDelta;
			size.y = height;
			fill.sizeDelta = size;
		}
	}

	/// <summary>
	/// Returns how many bonuses report true from CheckState for the current charge and limit.
	/// </summary>
	public int UpdateBonuses() {
		var countAccessibleBonuses = 0;

		foreach (var b in _bonuses)
			if(b.CheckState(_bonusTime, _bonusTimeLimit))
				countAccessibleBonuses++;

		return countAccessibleBonuses;
	}

	public Bonus Add(BonusType type) {
		Bonus bonus = new Bonus(type);

		_bonuses = AddToArray(_bonuses, bonus);

		return bonus;
	}

	/// <summary>
	/// Keeps every entry not the same reference, so a bonus that isn't present leaves the contents
	/// unchanged.
	/// </summary>
	public void Del(Bonus bonus) {
		Bonus[] arr = new Bonus[0];

		foreach (var b in _bonuses)
			if(b!=bonus)
				arr = AddToArray(arr, b);

		_bonuses = arr;
	}

	/// <summary>
	/// Returns the first bonus of this type, or null if there is none.
	/// </summary>
	public Bonus GetBonus(BonusType type) {
		foreach (var b in _bonuses)
			if(b.Type == type)
				return b;

		return null;
	}

	/// <summary>
	/// An empty string hides the panel; otherwise it moves to height y and shows the text looked up
	/// through LanguageManager_js.
	/// </summary>
	public void ShowMessage(string s, int y) {
		Transform t = fill.transform.parent.FindChild("InfoBonus");
		Text text = t.GetChild(0).GetComponent<Text>();

		t.gameObject.active = s != string.Empty;
		if(t.gameObject.active) {
			var position = t.position;
			position.y = y;
			t.position = position;

			text.text = LanguageManager_js.GetText(s);
		}
	}

	public void AnimBulk(Transform t) {
		StartCoroutine(_AnimBulk(t));
	}

	/// <summary>
	/// tmr rises 5 per second, so the pulse lasts about 0.2 s, peaking at an extra 0.1 scale at tmr
	/// 0.5.
	/// </summary>
	public IEnumerator _AnimBulk(Transform t) {
		float tmr = 0;
		while(tmr < 1) {
			tmr += Time.deltaTime * 5;
			float scale = Mathf.Sin(tmr * Mathf.PI) * 0.1f;

			t.GetChild(0).localScale = Vector3.one + new Vector3(scale, scale, 1);

			yield return null;
		}

		t.GetChild(0).localScale = Vector3.one;
	}

	public void AnimTimer(int length, Bonus b) {
		StartCoroutine(_AnimTimer(length, b));
	}

	public IEnumerator _AnimTimer(int length, Bonus b) {
		_activatedBonuses = AddToArray(_activatedBonuses, b.Type);

		float tmr = 0;
		while(tmr < length) {
			//patch: пауза не учитывается во времени бонуса
 			if (!gamePaused) tmr += Time.deltaTime;

			yield return null;
		}

		// List.Remove drops only the first match, so a type started twice stays active until both
		// timers end.
		var remaining = new List<BonusType>(_activatedBonuses);
		remaining.Remove(b.Type);
		_activatedBonuses = remaining.ToArray();

		// Only the first Main whose bonus worker is waiting loses it; a worker in another state is
		// left in place.
		if(b.Type == BonusType.more_workers) {
			var i = 0;
			BuildingComponent[] bc = BuildingsController.instance.Buildings;
			while(i < bc.Length) {
				var main = bc[i] as Main;
				if(main && main.bonusWorker && main.bonusWorker.CurrentState == Taxman.State.Wait) {
					main.DelBonusWorker();
					UnitsController.instance.CalculateWorkers();
					break;
				}

				i++;
			}
		}

		UnitsController.instance.turnOFFBonusParticles();
	}

public void BonusIn(GameObject ob) {
	// The clickable's command string is the text key, shown 30 units above the object.
	ShowMessage(ob.GetComponent<clickable>().command, (int)(ob.transform.position.y + 30));
}

public void BonusOut(GameObject ob) {
	ShowMessage("", 0);
}

/// <summary>
/// All per-type handlers follow this pattern: the charge empties only when the bonus was
/// accessible.
/// </summary>
public void Activate_buildings_x2(GameObject ob) {
		var b = GetBonus(BonusType.buildings_x2);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

public void Activate_freeze_time(GameObject ob) {
		var b = GetBonus(BonusType.freeze_time);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

public void Activate_haste(GameObject ob) {
		var b = GetBonus(BonusType.haste);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

public void Activate_more_from_workers(GameObject ob) {
		var b = GetBonus(BonusType.more_from_workers);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

public void Activate_more_workers(GameObject ob) {
		var b = GetBonus(BonusType.more_workers);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;

			// The worker goes to the first Main found, before the state becomes active.
			foreach (var building in BuildingsController.instance.Buildings)
				if(building as Main) {
					(building as Main).AddBonusWorker();
					break; // just one building
				}

			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

public void Activate_speedup_x4(GameObject ob) {
		var b = GetBonus(BonusType.speedup_x4);
		if(b.State == BonusState.accessible) {
			BonusTime = 0;
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

/// <summary>
/// Unlike the per-type handlers, this one leaves BonusTime unchanged.
/// </summary>
public void Activate_bonus_universal(Bonus b) {
			if(b.State == BonusState.accessible) {
			b.State = BonusState.active;
			Achievements.instance.CheckWizard();
		}
	}

/// <summary>
/// True while at least one timer of this type is still running.
/// </summary>
public bool IsActiveBonus(BonusType bonus) {
	foreach (var b in _activatedBonuses)
		if(b == bonus)
			return true;

	return false;
}

/// <summary>
/// The panel is the parent of the fill bar.
/// </summary>
public void HideBonusPanel() {
	(fill.parent as RectTransform).gameObject.SetActive(false);
}

public void ShowBonusPanel() {
	(fill.parent as RectTransform).gameObject.SetActive(true);
}
}
