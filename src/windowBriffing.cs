/*
 * Fills the pre-game briefing when shown: the brief text and level name come from the current
 * level name, and one task row is shown per task. Ok hides the window, releasing the click lock,
 * and then starts the game. BonusIn and BonusOut show and hide a text tip placed under a hovered
 * bonus.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class windowBriffing : ui_window {
	[System.NonSerialized]
	public static windowBriffing instance;
		
	
	[SerializeField] private Transform info;
	
	public override void Awake () { // загрузка всякого
		base.Awake();
		instance = this;
	}
	
	public override void Show (){

		clickManager.instance.Lock(transform);
		string s = LanguageManager_js.GetText("Brif." + GameController.instance.LevelName);
		Text briefText = (Text)(transform.FindChild("window/content/up/brif_text")).GetComponent(typeof(Text));
        briefText.text = s;
		
		int koltask = 0;
		koltask = TasksController.instance.GetTasksCount();
		Transform taskList = transform.FindChild("window/content/up/frame");
		int i;
		for (i = 0; i < koltask; i++) {
			// Tasks beyond the frame's row count are not shown; only a console message is printed.
			if (taskList.childCount>i){
			Transform taskPoint = taskList.GetChild(i);
				taskPoint.gameObject.SetActive(true);
				Text text = (Text)taskPoint.GetChild(0).GetComponent(typeof(Text));
				text.text = LanguageManager_js.GetText(TasksController.instance.GetTask(i).text);
			}
			else print("увеличте количество строк для задач");
		}
		int levelIndex = 0;
		// If the lookup fails, the error is printed and levelIndex stays 0, so the level number
		// and name both show "-".
		try{
			levelIndex = CEController.instance.GetLevelIndexByName(GameController.instance.LevelName);
		} catch (System.Exception e) {
			print(e);
		}

		var level_text = transform.FindChild("window/content/up/Text").GetComponent(typeof(Text)) as Text;
		// For level names longer than 10 characters, seLevelCount is added. For example, index 3
		// with seLevelCount 20 shows 23.
		level_text.text = levelIndex <= 0 ? "-" : LanguageManager_js.GetText("UI.level") + (GameController.instance.LevelName.Length > 10 ? levelIndex + MapController.instance.seLevelCount : levelIndex).ToString();
		var name_text = transform.FindChild("window/content/up/Name").GetComponent(typeof(Text)) as Text;
		name_text.text = levelIndex <= 0 ? "-" : LanguageManager_js.GetText("LevelName." + GameController.instance.LevelName);

		if (levelIndex <= 0) Debug.LogWarning("не форматный левел");
		base.Show();
	}
	public override void Hide (){
		clickManager.instance.Unlock();	
		base.Hide();
		Transform taskList = transform.FindChild("window/content/up/frame");
		int i;
		// Exactly four rows are reset here, so the frame must have at least four children or
		// GetChild throws.
		for (i = 0; i < 4; i++) {
			Transform taskPoint = taskList.GetChild(i);
			taskPoint.gameObject.SetActive(false);
		}
		
	}

	public virtual void Ok(){
			
			Hide();
		
		GameController.instance.StartGame();
	}
	
	public virtual void BonusIn(GameObject ob){
		tk2dTextMesh text = (tk2dTextMesh)info.FindChild("text").GetComponent(typeof(tk2dTextMesh));
		// The object's name from its fourth character on is parsed as a 1-based bonus number. For
		// example, a suffix of "2" reads Bonuses[1].
		string key = "bonus_info." + BonusController.instance.Bonuses[UnityScript.Lang.UnityBuiltins.parseInt(ob.name.Substring(3))-1].Type.ToString();
		text.text = LanguageManager_js.GetText(key);
		text.Commit();
		// Only x follows the hovered object; the tip keeps its own y and z.
		Vector3 tpos = info.position;
		tpos.x = ob.transform.position.x;
		info.position = tpos;
		info.active = true;
	}
	
	public virtual void BonusOut(GameObject ob){
		info.active = false;
	}

	
}
