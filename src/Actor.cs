/*
 * Gives a unit speed 200 and the states Idle and Run, and plays the Idle or Walk clip on each
 * state change.
 */
using UnityEngine;

[System.Serializable]
public class actor : UnitComponent {

	 

	// Use this for initialization
	public override void Start () {

		base.Start();

		speed = 200;

		UnitStates = new string[2] { "Idle", "Run"};
	

	}

	public override string CurrentState  {

		set {

			// Setting the same state again returns early, so the clip is not restarted.
			if (unitState == value) return;


			Animator anim = (Animator) GetComponentInChildren(typeof(Animator));
			unitState = value;
			if ( unitState == "Idle" ) anim.Play("Idle");
			else if ( unitState == "Run" ) anim.Play("Walk");

		}
	}

}
