using UnityEngine;

/// <summary>
/// The level map (child 0 is its root). Locations are the active player's levels: first the
/// seLevelCount main levels, named SeLevelName + 1.., then the ceLevelCount bonus levels of the
/// collector's edition, "el4celevel" + 1... Only the first is open at the start; winning a level
/// opens the next one.
/// </summary>
[System.Serializable]
public class MapController : MonoBehaviour {

	[System.NonSerialized]
	public static MapController instance;

	public string SeLevelName = "el4level";
	public int seLevelCount = 40;
	public int ceLevelCount = 10;
	/// <summary>
	/// Set when a level is finished: the next way back to the map goes through the survey (when the
	/// build has one); cleared when the map opens.
	/// </summary>
	public bool SurveyOpen;

	public virtual void Awake() {
		instance = this;
	}

	public virtual Location[] Locations {
		get {
			Players.User u = Players.instance.ActiveUser;
			if (u.locations == null) {
				u.locations = new Location[seLevelCount + ceLevelCount];
				for (int i = 0; i < u.locations.Length; i++) {
					u.locations[i].name = i < seLevelCount ? SeLevelName + (i + 1) : "el4celevel" + (i - seLevelCount + 1);
					u.locations[i].locked = i > 0;
				}
			}
			return u.locations;
		}
	}

	/// <summary>
	/// A map button: plays an open level, through its story-book intro when there is one and the
	/// player wants intros.
	/// </summary>
	public virtual void btnLevel(string levelName) {
		foreach (Location l in Locations) {
			if (l.name != levelName) continue;
			if (l.locked) return;
			GameController.instance.LevelName = levelName;
			if (config.showIntro && IntroController.instance.isPlayable(levelName)) SceneController.instance.SetScene(Scene.Intro);
			else SceneController.instance.SetScene(Scene.Loading);
			return;
		}
	}

	public virtual void btnBack() {
		SceneController.instance.SetScene(Scene.MainMenu);
	}

	/// <summary>
	/// A finished level keeps its best stars and score and opens the next level; the map
	/// achievements are checked and the player saved.
	/// </summary>
	public virtual void UpdateInfo(string levelName, int stars, int score) {
		Location[] l = Locations;
		for (int i = 0; i < l.Length; i++) {
			if (l[i].name != levelName) continue;
			if (stars > l[i].stars) l[i].stars = stars;
			if (score > l[i].score) l[i].score = score;
			if (i + 1 < l.Length) l[i + 1].locked = false;
		}
		SurveyOpen = true;
		Achievements.instance.CheckWinner();
		Achievements.instance.CheckExcellence();
		Achievements.instance.CheckLevels();
		Achievements.instance.CheckCELevels();
		Players.instance.SaveXml();
	}

	public virtual void OnOpenBegin() {
		SurveyOpen = false;
	}

	public virtual void OnOpenEnd() {
	}

	public virtual void OnCloseBegin() {
	}

	public virtual void OnCloseEnd() {
	}
}
