using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player profiles, kept in Application.persistentDataPath/players.xml (read in Awake, written
/// by SaveXml): &lt;Players&gt;&lt;active&gt;index&lt;/active&gt;&lt;users&gt;&lt;User&gt;... one per
/// profile, with its settings and its map progress.
/// </summary>
[System.Serializable]
public class Players : MonoBehaviour {

	[System.NonSerialized]
	public static Players instance;

	/// <summary>
	/// One profile. Settings are copied from the game by SaveXml and back by UserSettings.Load.
	/// </summary>
	[System.Serializable]
	public class User {
		public string name = string.Empty;
		/// <summary>
		/// iUI.Difficult: -1 not chosen yet, 0 easy, 1 normal, 2 hard.
		/// </summary>
		public int difficult = -1;
		public int volSnd = 75;
		public int volMuz = 75;
		public int volVoi = 75;
		public bool fullScreen = true;
		public bool customCursor;
		public bool showIntro = true;
		public bool dontShowAgain;
		/// <summary>
		/// MapController.Locations of this player, made on first use.
		/// </summary>
		public Location[] locations;
		/// <summary>
		/// Achievements of this player, CE pickups (CEController) and shop purchases and coins (ShopController).
		/// </summary>
		public AchievementScores achievements;
		public bool[] morphs, collects, leafs, shop;
		public int money;
	}

	[System.Serializable]
	[XmlRoot("Players")]
	public class Data {
		public int active;
		public User[] users = new User[0];
	}

	public List<User> Users = new List<User>();
	private int active;
	/// <summary>
	/// The profile picked in the profiles window (by index), which Select and Delete act on.
	/// </summary>
	public int selected;
	/// <summary>
	/// No profile yet: the main menu asks for one when it opens.
	/// </summary>
	public bool lateAdd;
	/// <summary>
	/// Stands in as ActiveUser while no profile exists.
	/// </summary>
	private User noUser = new User();

	private static string path {
		get { return Path.Combine(Application.persistentDataPath, "players.xml"); }
	}

	public virtual void Awake() {
		instance = this;
		if (File.Exists(path)) {
			using (StreamReader r = new StreamReader(path)) {
				Data d = (Data)new XmlSerializer(typeof(Data)).Deserialize(r);
				Users = new List<User>(d.users);
				active = d.active < Users.Count ? d.active : 0;
			}
		}
		selected = active;
		lateAdd = Users.Count == 0;
	}

	/// <summary>
	/// The main menu shows the active player's name; set a frame later, after the menu has
	/// translated its texts in its Start. The profiles window lists the players in rows
	/// window/content/up/list/0..9; a click on a row selects that player and lights its "hl".
	/// </summary>
	public virtual IEnumerator Start() {
		for (int i = 0; i < 10; i++) {
			int n = i;
			((Button)ListRow(i).GetComponent(typeof(Button))).onClick.AddListener(delegate { selected = n; UpdateList(); });
		}
		UpdateList();
		yield return null;
		if (UserCount > 0) SetMainMenuUserName();
	}

	private Transform ListRow(int i) {
		return windowProfiles.instance.transform.FindChild("window/content/up/list/" + i);
	}

	public virtual void UpdateList() {
		for (int i = 0; i < 10; i++) {
			ListRow(i).gameObject.SetActive(i < UserCount);
			if (i < UserCount) ((Text)ListRow(i).GetComponent(typeof(Text))).text = Users[i].name;
			ListRow(i).FindChild("hl").gameObject.SetActive(i == selected);
		}
	}

	public virtual User ActiveUser {
		get { return Users.Count > 0 ? Users[active] : noUser; }
	}

	public virtual int UserCount {
		get { return Users.Count; }
	}

	public virtual void Add() {
		lateAdd = false;
		windowNewPlayer.instance.Show();
	}

	/// <summary>
	/// The new profile is selected; only the first one is active at once (index 0: it takes the
	/// settings in use), the others become active through Select.
	/// </summary>
	public virtual void AddNew(string name) {
		User u = new User();
		u.name = name;
		Users.Add(u);
		selected = Users.Count - 1;
		UpdateList();
		SaveXml();
	}

	public virtual bool AlreadyExist(string name) {
		foreach (User u in Users) if (u.name == name) return true;
		return false;
	}

	/// <summary>
	/// Deletes the selected profile; when it was the active one, the first profile left becomes
	/// active and its settings are loaded.
	/// </summary>
	public virtual void Delete() {
		Users.RemoveAt(selected);
		if (selected == active) {
			active = 0;
			UserSettings.instance.Load();
		} else if (selected < active) active--;
		selected = active;
		UpdateList();
		SaveXml();
	}

	public virtual void SetSelectedAsActive() {
		active = selected;
		UserSettings.instance.Load();
		SaveXml();
	}

	public virtual void SetMainMenuUserName() {
		MenuController.instance.SetUserName(ActiveUser.name);
	}

	/// <summary>
	/// Takes the settings in use into the active profile and writes the file.
	/// </summary>
	public virtual void SaveXml() {
		User u = ActiveUser;
		u.difficult = iUI.instance.Difficult;
		u.volSnd = config.volSnd;
		u.volMuz = config.volMuz;
		u.volVoi = config.volVoi;
		u.fullScreen = config.FullScreen;
		u.customCursor = config.CustomCursor;
		u.showIntro = config.showIntro;
		u.dontShowAgain = Tutorial.instance.dontShowAgain;
		u.achievements = Achievements.instance.Score;
		u.morphs = CEController.instance.MorphObjects;
		u.collects = CEController.instance.CollectObjects;
		u.leafs = CEController.instance.Leafs;
		u.shop = ShopController.instance.builded;
		u.money = ShopController.instance.money;
		Data d = new Data();
		d.active = active;
		d.users = Users.ToArray();
		Directory.CreateDirectory(Application.persistentDataPath);
		using (StreamWriter w = new StreamWriter(path)) new XmlSerializer(typeof(Data)).Serialize(w, d);
	}
}
