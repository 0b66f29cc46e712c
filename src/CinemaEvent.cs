using UnityEngine;

/// <summary>
/// One event of a cinemation (level file, cinemations/cinemation/event). Times are in seconds from
/// the cinemation's start. -1 marks an unset int.
/// </summary>
[System.Serializable]
public class CinemaEvent {
	public cinemaTypes type;
	public int start = 0;
	public int length = 0;
	// dialogue
	public string dialogueText = string.Empty;
	public bool dialogueAutoSwitch = false;
	// cameraMove
	public Vector2 camStartPos = Vector2.zero;
	public Vector2 camEndPos = Vector2.zero;
	public float camStartScale = 1;
	public float camEndScale = 1;
	// unitMove
	public string unitType = string.Empty;
	public unitAnimTypes unitAnimType = unitAnimTypes.stay;
	public int unitStartWP = -1;
	public int unitEndWP = -1;
	public int unitAnimation = -1;
	public int unitRotateFrom = -1;
	public int unitRotateTo = -1;
	public int gptype = -1;
	public int gpback = -1;
	public CinemaEvent(string type){
		this.type=(cinemaTypes)System.Enum.Parse(typeof(cinemaTypes),type);
	}
}
