using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "fire" setting of a building: fire points per level, and fireagain pairs (x = level,
/// y = FireAgain of that level).
/// </summary>
[System.Serializable]
public class FireParam {
	public Dictionary<int,WorkPoint[]> firePoints = new Dictionary<int,WorkPoint[]>();
	public Vector2[] fireagain = new Vector2[0];
	public FireParam(){
	}
}
