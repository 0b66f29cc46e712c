/*
 * Sets up a faster unit, at speed 250, with the states Idle, Run and Happy; each state plays its
 * own Animator clip, and Run plays Walk.
 */
using UnityEngine;

[System.Serializable]
public class scout : UnitComponent {

	 

	// Use this for initialization
	public override void Start () {
		base.Start();

		speed = 250;

		UnitStates = new string[3] { "Idle", "Run", "Happy"};


	}
	
	public override string CurrentState  {
		
		set {

			// Setting an unchanged state is ignored.
			if (unitState == value) return;


			Animator anim = (Animator) GetComponentInChildren(typeof(Animator));
			unitState = value;
			if ( unitState == "Idle" ) anim.Play("Idle");
			else if ( unitState == "Run" ) anim.Play("Walk");
			else if ( unitState == "Happy" ) anim.Play("Happy");
		}
	}

}
