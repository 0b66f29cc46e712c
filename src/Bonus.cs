/*
 * Holds one bonus's type, state, duration and on-screen marker, and reacts when its state changes.
 * Moving to accessible or active plays a sound through bgMusic.inst, and entering active also asks
 * BonusController.instance to run a timer of _bonusTime seconds for this bonus. The one-argument
 * constructor sets no transform or image, so FillImage returns null for such bonuses.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Bonus {
	private int _pos;
	private BonusType _type;
	private bool _active;
	private Transform _t;
	private Transform _t_color;
	private Image _t_color_image;
	private BonusState _state;
	
	private int _bonusTime;
	
	/// <summary>
	/// Child 0 of t must carry an Image, which becomes the fill. Pos = 50 places the marker at 50 *
	/// 0.01 * 156 = 78 units up.
	/// </summary>
	public Bonus(BonusType type, Transform t) {
        _t = t;
        _t_color = _t.GetChild(0);
        _t_color_image = _t_color.GetComponent<Image>();
        
        _state = BonusState.undefined;
	
		Type = type;
        _bonusTime = 20;
        Pos = 50;
	}
	
	public Bonus(BonusType type) {
		_state = BonusState.undefined;
	
		Type = type;
        _bonusTime = 20;
	}
	
	public virtual Image FillImage {
		get { return _t_color_image; }
	}
	
	public virtual BonusState State {
		get { return _state; }
		set {
			// Assigning the current state again returns here, so no sound replays and no second
			// timer starts.
			if(_state == value)
				return;
		
			_state = value;
			
			switch(_state) {
				case BonusState.inaccessible:
					break;
				case BonusState.paint:
					break;
	 			case BonusState.accessible:
	 				Debug.Log("1");
	 				 bgMusic.inst.play("bonusaccessable");
	 				break;
				case BonusState.active:
					Debug.Log("2");
					 bgMusic.inst.play("bonuson");
					// Each listed type starts the same timer; a type not listed would get the
					// sound but no timer.
					switch(_type) {
						case BonusType.buildings_x2:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
						case BonusType.freeze_time:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
						case BonusType.haste:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
						case BonusType.more_from_workers:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
						case BonusType.more_workers:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
						case BonusType.speedup_x4:
	                        BonusController.instance.AnimTimer(_bonusTime, this);
						break;
					}
					break;
			}
		}
	}
	
	public virtual int Pos {
		get { return _pos; }
		set {
			_pos = value;
			// Pos is a percentage of a 156-unit track, e.g. Pos 100 gives y = 156, with z fixed at
			// -1.
			_t.localPosition = new Vector3(0, _pos * 0.01f * 156, -1);
		}
	}
	
	public virtual BonusType Type {
		get { return _type; }
		set { _type = value; }
	}
	
	/// <summary>
	/// The base version reports false for every time and limit.
	/// </summary>
	public virtual bool CheckState(float time, float limit) {
			return false;
	}
	
	public virtual int bonusTime {
		get { return _bonusTime; }
		set {
			// Negative values are ignored, while zero is accepted.
			if (_bonusTime==value || value<0) return;
			_bonusTime = value;
		}
	}
}
