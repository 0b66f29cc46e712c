/*
 * Represents one quest objective, shown as a line in the tasks bar and, while it is not done, as
 * an icon over matching buildings. The constructor builds the line from a prefab and fills it with
 * localized text plus an optional counter suffix. It hides the line when a hidden building is
 * given and asks TasksController where to place it. Changing text or counter rebuilds the label
 * and has TasksController lay the lines out again. Setting check toggles the done mark and adds
 * icons to buildings whose name matches building.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[System.Serializable
]
public class Task
{
	string _task_building;
	string _task_condition;
	string _task_text;
	bool _task_check;
	GameObject _go;

	string _hidden_task_building;
	string _hidden_task_condition;
	int _task_counter;
	int _resource_to_collect;
	int _task_initial_counter;

	// конструктор
	public Task(string building, string condition, string text, int counter, string hiddenbuilding,string hiddencondition)
    {
		_task_building = building;
		_task_condition = condition;
		_task_text = text;

		// создаем объект
		_go = (GameObject)GameObject.Instantiate(Res.instance.prefabTask);
		// позиция
		_go.transform.SetParent(iUI.instance.transform.FindChild("root/upperPanel/panel/tasksBar/tasks"));
		// Reparenting keeps the world scale, so local scale is set back to 1 to match the tasks
		// bar.
		_go.transform.localScale = new Vector3(1, 1, 1);
		
		// текст
		Text tmp_text = (Text)_go.GetComponent(typeof(Text));
		tmp_text.text = LanguageManager_js.GetText(_task_text);

		// скрытая задача
		_hidden_task_building = hiddenbuilding;
		_hidden_task_condition = hiddencondition;

		// счетчик
		_task_counter = counter;
		_task_initial_counter = _task_counter;
		// A counter of zero or less shows no suffix; a counter of 3 turns the label "X" into "X
		// (3)".
		if (_task_counter > 0)
			tmp_text.text += " (" + _task_counter.ToString() + ")";
		
		// если скрытая задача, то скрываем
		if (_hidden_task_building != string.Empty)
			_go.active = false;
		
		// сколько собирать ресурса в случае, со сборкой ресурсов
		_resource_to_collect = -1;

		// сдвигаем вправо на ширину...
		_go.transform.localPosition = TasksController.instance.CurrentLine(tmp_text);
		
		// Assigning through the property rather than the field runs the check setter, which puts
		// task icons over matching buildings for this new, unfinished task.
		check = false;
	}

	// Название постройки
	public string building {
		get{
			// A name that starts with NeutralDruidsAltar, including one with a suffix, is reported
			// as the bare name so the check setter can match it against building names. A name
			// that contains it elsewhere is returned unchanged.
			if (_task_building.IndexOf("NeutralDruidsAltar") == 0)
				return "NeutralDruidsAltar";
			
			return _task_building;
		}
	}

	// условие
	public string condition {
		get { return _task_condition; }
		set {
			if (value == _task_condition) return;
			_task_condition = value;
		}
	}

	// скрытая цель
	public string hiddenTaskBuilding {
		get { return _hidden_task_building; }
		set {
			if (value == _hidden_task_building) return;
			_hidden_task_building = value;
		}
	}
	
	// условие
	public string hiddenTaskCondition {
		get { return _hidden_task_condition; }
		set {
			if (value == _hidden_task_condition) return;
			_hidden_task_condition = value;
		}
	}

	// название задания
	public string text {
		get{ return _task_text; }
		set{
			if (value == _task_text) return;
			_task_text = value;

			// текст
			Text tmp_text = (Text)_go.GetComponent(typeof(Text));
			// The label is rebuilt from the localized text only, so a counter suffix shown before
			// is not added back here.
			tmp_text.text = LanguageManager_js.GetText(_task_text);
			
			// перемещаем текст
			TasksController.instance.Rearange();
		}
	}
	
	// описание
	public string description {
		get{
			// Returns the label as displayed: the localized text plus any counter suffix, not the
			// key held in text.
			Text tmp_text = (Text)_go.GetComponent(typeof(Text));
			return tmp_text.text;
		}
	}
	
	// счетчик
	public int counter {
		get { return _task_counter; }
		set{
			if (value == _task_counter) return;
			_task_counter = value;
			
			// текст
			Text tmp_text = (Text)_go.GetComponent(typeof(Text));
			tmp_text.text = LanguageManager_js.GetText(_task_text);
			
			if (_task_counter > 0)
				tmp_text.text += " ("+_task_counter.ToString()+")";
			
			// перемещаем текст
			TasksController.instance.Rearange();
		}
	}

	// Статус
	public bool check {
		get { return _task_check; }
		set 
		{
			_task_check = value;
			// Child 0 of the task line is the done mark, and it is visible only while the task is
			// checked.
			_go.transform.GetChild(0).active = _task_check;

			foreach (BuildingComponent building_script in BuildingsController.instance.Buildings)
			{			
				Console.WriteLine(building);
				if (building == building_script.building.Name) 
				{
					Transform icons = building_script.transform.FindChild("icons");
					// A building with no icons child gets one, placed at its InfoPos with local z
					// set to -120 before it is parented.
					if(!icons){
						icons = new GameObject("icons").transform;
						icons.position = building_script.InfoPos;
						Vector3 v = icons.localPosition;
						v.z = -120;
						icons.localPosition = v;
						icons.SetParent(building_script.transform);
					}
					Transform taskIcon = icons.FindChild("TaskIcon");
					// An icon is created only for an unchecked task and only if none exists, so
					// repeated sets don't stack icons. Checking the task leaves an existing icon
					// as it is here.
					if (!_task_check && !taskIcon)
					{
						taskIcon = ((GameObject)GameObject.Instantiate(Res.instance.prefabTaskIcon)).transform;
						taskIcon.name = "TaskIcon";
						taskIcon.SetParent(icons);
						taskIcon.localPosition = Vector3.zero;
						TasksController.instance.AnimTaskIcon(taskIcon.GetChild(0));
					}
				}
			}
		}
	}
	
	// геймпласт на объекте
	public GameObject go {
		get { return _go; }
	}

	// Если цель - собрать ресурс, то количество ресурса
	public int resourceToCollect {
		// A value of -1, set in the constructor, means the task has no resource amount.
		get { return _resource_to_collect; }
		set {
			if (value == _resource_to_collect) return;
			_resource_to_collect = value;
		}
	}

	public int taskInitialCounter {
		get { return _task_initial_counter; }
		set {
			if (_task_initial_counter == value) return;
			_task_initial_counter = value;
		}
	}
}
