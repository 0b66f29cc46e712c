/*
 * Counts elapsed play time against a limit chosen by difficulty and holds the two star thresholds
 * shown in the UI. Awake publishes the instance and Start calls Reset. Each call to UpdateTimer
 * adds Time.deltaTime, triggers GameController's time-limit handler and updates the UI bar.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable
]
public class TimerController : MonoBehaviour
{
	[System.NonSerialized]
	public static TimerController instance;
	int _default_Star1 = 83; // time level lapping king
	int _default_Star2 = 65; // time level lapping king
	int _timeLimit_Medium;
	int _timeLimit_Hard;
	float _timeCurrent;      // current timer
	int _star1;
	int _star2;
	bool _gameContinue; 
	bool hurryup;

	public TimerController()
	{
		// Fields are set directly, not through the properties, so constructing the component makes
		// no iUI call.
		_star1 = _default_Star1;
		_star2 = _default_Star2;
	}

	public void Awake()
	{ 
	   instance = this;
	}
	
	public void Start()
	{
		Reset();
	} 

	public int default_Star1 {
		get { return _default_Star1; }
	}
	
	public int default_Star2 {
		get { return _default_Star2; }
	}

	public void Reset()
	{   
		TimeLimit_Medium = 300; // 5мин (300 сек.)
		TimeLimit_Hard = 180; // 3мин (180 сек.)
         
		// Going through Star1 and Star2 sends the values to iUI, so iUI.instance must exist by the
		// time Start runs.
		Star1 = default_Star1;
		Star2 = default_Star2;

		// Clearing hurryup lets the warning music play again in the next run.
		hurryup = false;
		_timeCurrent = 0;
		_gameContinue = false;
	}

	// Getters & Setters
	public int TimeLimit { get
						{   
							int difficLevel = iUI.instance.Difficult;
							// After Reset, difficulty 2 gives 180 and difficulty 1 gives 300; 0
							// and any other value give 0.
							switch (difficLevel) // DifficultLevel
							{ 
							case 2:  return _timeLimit_Hard;         	
							case 1:  return _timeLimit_Medium;
							case 0:  return 0;
							}
							return 0;  
						}
	}
	
	public int TimeLimit_Medium { get { return _timeLimit_Medium; }
								  set { _timeLimit_Medium = value; }}

	public int TimeLimit_Hard { get { return _timeLimit_Hard; }
								set { _timeLimit_Hard = value; }}

	public float TimeCurrent { get { return _timeCurrent; }
								set { _timeCurrent = value; }}

	public int Star1 { get { return _star1; }
						set{  
							_star1 = value;
							iUI.instance.SetUIStar1(_star1);
						  } 
						}
	
	public int Star2 {   get { return _star2; }
						set{
							_star2 = value;
							iUI.instance.SetUIStar2(_star2);
						  }
						}
	
	// Timer Update
	public void UpdateTimer()
	{
		//check bonus freeze time
		if(BonusController.instance.IsActiveBonus(BonusType.freeze_time))
			return;

		// With no limit, or after ContinueGame, the count is pinned at 1, and the limit check, the
		// warning and the UI bar are all skipped.
		if ((iUI.instance.Difficult==0)|| (iUI.instance.Difficult==-1) || _gameContinue) {_timeCurrent=1;}// not use softlock timelimit Or bunus max object or score GameContinue is true
		else
		{
			// Once the count reaches the limit it stops growing, so GameController.TimeLimit is
			// called again on every later update.
			if  (_timeCurrent>=TimeLimit)
				{GameController.instance.TimeLimit();}
				else {_timeCurrent+=Time.deltaTime;}
		
			// On Hard with 171 seconds counted, 180-171=9 is under 10, so the music plays once;
			// hurryup stays set until Reset.
			if ((TimeLimit-_timeCurrent)<10 && !hurryup) {
				bgMusic.inst.play("hurryup");
				hurryup=true;
			}

		   // Bar fill as a fraction: 150 seconds of 300 on Medium gives 0.5.
		   iUI.instance.SetUITimer(_timeCurrent/TimeLimit);
		}
	}

	public void ContinueGame()
	{
		// This pins the timer from the next update on and clears GameController's ContinueGame
		// flag.
		_gameContinue = true;
		GameController.instance.ContinueGame = false;
	}

	public bool GameContinue
	{
		get { return _gameContinue; }
	}
}
