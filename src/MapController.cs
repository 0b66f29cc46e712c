using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map (child 0 is its root). Locations are the active player's levels: first the
/// seLevelCount main levels, named SeLevelName + 1.., then the ceLevelCount bonus levels of the
/// collector's edition, "el4celevel" + 1.., then the tutorial levels, "mslevel" + 1..: the level files that ship,
/// in the order of their numbers. Only the first level and the tutorial levels are open at the start; winning a
/// level opens the next one. Each level has a button back/ui/levels/&lt;name&gt; with a lock, up to three stars
/// and its score.
/// </summary>
[System.Serializable]
public class MapController : MonoBehaviour {

	[System.NonSerialized]
	public static MapController instance;

	public string SeLevelName = "el4level";
	public int seLevelCount;
	public int ceLevelCount;
	/// <summary>
	/// Set when a level is finished: the next way back to the map goes through the survey (when the
	/// build has one); cleared when the map opens.
	/// </summary>
	public bool SurveyOpen;
	private List<string> levels = new List<string>();

	public virtual void Awake() {
		instance = this;
		seLevelCount = Shipped(SeLevelName);
		ceLevelCount = Shipped("el4celevel");
		Shipped("mslevel");
		foreach (string name in levels)
			((Button)transform.FindChild("back/ui/levels/" + name).GetComponent(typeof(Button))).onClick.AddListener(delegate { btnLevel(name); });
	}

	/// <summary>
	/// Adds the numbers of the level files named prefix + number to the map's list, in order.
	/// </summary>
	private int Shipped(string prefix) {
		List<int> n = new List<int>();
		foreach (string f in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Levels"), prefix + "*.xml")) {
			int i;
			if (int.TryParse(Path.GetFileNameWithoutExtension(f).Substring(prefix.Length), out i)) n.Add(i);
		}
		n.Sort();
		foreach (int i in n) levels.Add(prefix + i);
		return n.Count;
	}

	public virtual Location[] Locations {
		get {
			Players.User u = Players.instance.ActiveUser;
			// Made on first use; kept by name when the shipped levels changed since the player was saved.
			if (u.locations == null || u.locations.Length != levels.Count) {
				Location[] l = new Location[levels.Count];
				for (int i = 0; i < l.Length; i++) {
					l[i].name = levels[i];
					l[i].locked = i > 0 && i < seLevelCount + ceLevelCount;
					if (u.locations != null) foreach (Location o in u.locations) if (o.name == levels[i]) l[i] = o;
				}
				u.locations = l;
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
		foreach (Location l in Locations) {
			Transform b = transform.FindChild("back/ui/levels/" + l.name);
			b.FindChild("lock").gameObject.SetActive(l.locked);
			for (int s = 1; s <= 3; s++) b.FindChild("star" + s).gameObject.SetActive(s <= l.stars);
			((Text)b.FindChild("score").GetComponent(typeof(Text))).text = l.score.ToString();
		}
	}

	public virtual void OnOpenEnd() {
	}

	public virtual void OnCloseBegin() {
	}

	public virtual void OnCloseEnd() {
	}
}
