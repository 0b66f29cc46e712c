/*
 * Keeps an ordered array of tasks, each shown as a text label with a stroke child in a horizontal
 * bar, and ticks tasks off as game events arrive. Events are strings of the form
 * building:condition, passed in directly or built from a BuildingComponent and a GameState.
 * CheckEvent matches them against each task and starts AnimCheckOut. CheckHiddenEvent matches them
 * against hidden triggers and reveals the task instead. Any change to the array is followed by
 * Rearange, which lays the labels out again from their measured widths. Awake sets the static
 * instance and calls Reset, which gives _tasks a non-null array before the other methods use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class TasksController : MonoBehaviour
{
	[NonSerialized]
	public static TasksController instance;
	/// <summary>
	/// Array order is display order. Add, Del and SortHiddenTasks replace the whole array, so
	/// references to the old array go stale after those calls.
	/// </summary>
	private Task[] _tasks;

	private float pause;

	private ParticleSystem particle;

	/// <summary>
	/// Running x offset of the next label in the bar, set back to zero before each layout pass.
	/// </summary>
	private Vector2 currentline;

	/// <summary>
	/// Width in pixels that CurrentLine compares the running offset against.
	/// </summary>
	private int panelWidth;

	public TasksController()
	{
		panelWidth = 768;
	}

	public virtual void Awake()
	{
		instance = this;
		Reset();
	}

	public virtual void Reset()
	{
		// The first call creates an empty array; later calls destroy the existing task objects
		// through ClearTasks.
		if (_tasks == null)
		{
			_tasks = new Task[0];
		}
		else
		{
			ClearTasks();
		}
		currentline = Vector2.zero;
	}

	/// <summary>
	/// Measures the preferred width of the label text using the Text's own generation settings at
	/// its rect size, then adds a 22-pixel margin. For example, a preferred width of 100.6 gives
	/// (int)122.6 = 122, which is used as the slot width.
	/// </summary>
	public virtual int CalculateLengthOfMessage(Text chatText)
	{
		string text = chatText.text;
		RectTransform component = (RectTransform)chatText.GetComponent(typeof(RectTransform));
		TextGenerator textGenerator = new TextGenerator();
		TextGenerationSettings generationSettings = chatText.GetGenerationSettings(component.rect.size);
		float preferredWidth = textGenerator.GetPreferredWidth(text, generationSettings);
		return (int)(preferredWidth + 22);
	}

	/// <summary>
	/// Sizes the label and its first child, the stroke, to the measured width, then advances
	/// currentline by that width and recentres the tasks root. It returns the offset from before
	/// the advance. For example, currentline.x 200 and width 122 return (200,0), leave currentline
	/// at 322 and set the root x to -161.
	/// </summary>
	public virtual Vector2 CurrentLine(Text txt)
	{
		Vector2 result = currentline;
		int length = CalculateLengthOfMessage(txt);
		RectTransform textRect = (RectTransform)txt.transform.GetComponent(typeof(RectTransform));
		Vector2 sizeDelta = textRect.sizeDelta;
		sizeDelta.x = length;
		textRect.sizeDelta = sizeDelta;
		RectTransform strokeRect = (RectTransform)txt.transform.GetChild(0).GetComponent(typeof(RectTransform));
		Vector2 strokeSize = strokeRect.sizeDelta;
		strokeSize.x = length;
		strokeRect.sizeDelta = strokeSize;
		if (currentline.x + (float)length >= (float)panelWidth)
		{
			result = currentline;
		}
		currentline += new Vector2((float)length, 0f);
		Transform tasksRoot = iUI.instance.transform.FindChild("root/upperPanel/panel/tasksBar/tasks");
		Vector3 localPosition = tasksRoot.localPosition;
		// Moves the root left by half the total row width, so the middle of the row sits at x = 0
		// in the root's parent.
		localPosition.x = 0f - currentline.x / 2f;
		tasksRoot.localPosition = localPosition;
		return result;
	}

	// TASK COMPLEETE ANIM
	public virtual IEnumerator AnimCheckOut(Task s)
	{
		// PreCheckWin excludes s by identity, so it reports the bar as complete when s is the last
		// unchecked task.
		PreCheckWin(s);
		Check(s, true);
		GameController.instance.UpdateGameState(GameState.taskcomplete, s.text);
		bgMusic.inst.play("taskfinished");
		Transform stroke = s.go.transform.GetChild(0);
		// The stroke-out effect is parented beside the label, starts at the label's position and
		// is pushed to local z -100.
		Transform fx = ((GameObject)Instantiate(global::Res.instance.SFX_TaskStrokeOut)).transform;
		fx.SetParent(s.go.transform.parent);
		fx.position = s.go.transform.position;
		Vector3 fxLocalPosition = fx.localPosition;
		fxLocalPosition.z = -100f;
		fx.localPosition = fxLocalPosition;
		float from = s.go.transform.position.x;
		// The effect travels from the label's x to that x plus the stroke's width.
		float to = s.go.transform.position.x + ((RectTransform)s.go.transform.GetChild(0).GetComponent(typeof(RectTransform))).sizeDelta.x;
		((ParticleSystem)fx.GetComponent(typeof(ParticleSystem))).renderer.sortingLayerName = "particles";
		((ParticleSystem)fx.GetComponent(typeof(ParticleSystem))).Play();
		float tmr = 0f;
		// tmr climbs from 0 to just over 1 in frame-time steps, about one second. The stroke's x
		// scale follows tmr, so the stroke may end slightly above 1, such as 1.016. Mathf.Lerp
		// clamps at 1, which keeps the effect in step with the stroke's growing edge.
		while (tmr < 1)
		{
			tmr += Time.deltaTime;
			// SCALE ANIM
			Vector3 strokeScale = stroke.localScale;
			strokeScale.x = tmr;
			stroke.localScale = strokeScale;
			// STROKE
			Vector3 fxPosition = fx.position;
			fxPosition.x = Mathf.Lerp(from, to, tmr);
			fx.position = fxPosition;
			yield return null;
		}
		((ParticleSystem)fx.GetComponent(typeof(ParticleSystem))).Stop();
		// The 3-second delay lets particles already emitted fade out after Stop.
		Destroy(fx.gameObject, 3f);
	}

	/// <summary>
	/// Clears the flag at once, then shrinks the stroke's x scale from 1 to at or just below 0 over
	/// about a second.
	/// </summary>
	public virtual IEnumerator AnimUncheck(Task s)
	{
		Check(s, false);
		Transform stroke = s.go.transform.GetChild(0);
		float tmr = 1f;
		while (tmr > 0)
		{
			tmr -= Time.deltaTime;
			Vector3 strokeScale = stroke.localScale;
			strokeScale.x = tmr;
			stroke.localScale = strokeScale;
			yield return null;
		}
	}

	public virtual void ClearTasks()
	{
		// Del replaces _tasks on each call, but foreach reads the array captured at the start of
		// the loop, so each original task is still visited.
		foreach (Task t in _tasks)
		{
			Del(t);
		}
		currentline = Vector2.zero;
	}

	public virtual int GetTasksCount()
	{
		return _tasks.Length;
	}

	public virtual float GetTasksWidth(Task t)
	{
		// Returns the world-space right edge of the label's renderer bounds, not its layout width.
		return ((Text)t.go.GetComponent(typeof(Text))).renderer.bounds.max.x;
	}

	public virtual Task GetTask(int n)
	{
		// Only the upper bound is checked, so a negative n throws an IndexOutOfRangeException.
		if (n >= _tasks.Length)
		{
			return null;
		}
		return _tasks[n];
	}

	/// <summary>
	/// Both indexes must be valid; the layout is redone after the exchange.
	/// </summary>
	public virtual void Swap(int n1, int n2)
	{
		Task task = _tasks[n1];
		_tasks[n1] = _tasks[n2];
		_tasks[n2] = task;
		Rearange();
	}

	public virtual int GetBuildingCount(string b)
	{
		int count = 0;
		foreach (Task task in _tasks)
		{
			if (b == task.building)
			{
				count++;
			}
		}
		return count;
	}

	public virtual void Add(string building, string condition, string text, int counter, string hiddentaskbuilding, string hiddentaskcondition)
	{
		// Wraps the array, appends the task and converts back, so each Add allocates a new array.
		// Add does not call Rearange, so the new task is not placed by this method.
		UnityScript.Lang.Array list = (UnityScript.Lang.Array)_tasks;
		list.Add(new Task(building, condition, text, counter, hiddentaskbuilding, hiddentaskcondition));
		_tasks = (Task[])list.ToBuiltin(typeof(Task));
	}

	/// <summary>
	/// Stable partition: visible tasks keep their order, followed by tasks that still have a hidden
	/// trigger. For example, [A, hiddenB, C] becomes [A, C, hiddenB].
	/// </summary>
	public virtual void SortHiddenTasks()
	{
		UnityScript.Lang.Array list = (UnityScript.Lang.Array)_tasks;
		UnityScript.Lang.Array visible = new UnityScript.Lang.Array();
		UnityScript.Lang.Array hidden = new UnityScript.Lang.Array();
		int i = 0;
		while (i < list.length)
		{
			object item = list[i];
			// Array elements come back as object, so each one is coerced to Task before its fields
			// are read.
			if (!(item is Task))
			{
				item = RuntimeServices.Coerce(item, typeof(Task));
			}
			Task task = (Task)item;
			if (task.hiddenTaskBuilding != string.Empty)
			{
				hidden.Push(list[i]);
			}
			else
			{
				visible.Push(list[i]);
			}
			i++;
		}
		UnityScript.Lang.Array sorted = visible.Concat(hidden);
		_tasks = (Task[])sorted.ToBuiltin(typeof(Task));
		Rearange();
	}

	/// <summary>
	/// Destroys and removes the first task equal to t. If nothing matches, the array is rebuilt
	/// unchanged and the layout is still redone.
	/// </summary>
	public virtual void Del(Task t)
	{
		UnityScript.Lang.Array list = (UnityScript.Lang.Array)_tasks;
		Task[] array = _tasks;
		for (int i = 0; i < array.Length; i++)
		{
			if (RuntimeServices.EqualityOperator(array[i], t))
			{
				Destroy(array[i].go);
				list.Remove(array[i]);
				break;
			}
		}
		_tasks = (Task[])list.ToBuiltin(typeof(Task));
		Rearange();
	}

	// UPDADE TASKLIST
	public virtual void Rearange()
	{
		// Each label is placed at the running offset, and its stroke gets the slot width minus the
		// 22-pixel margin. For example, widths 122 and 80 put labels at x 0 and 122, make the
		// total 202 and set the root x to -101.
		currentline = Vector2.zero;
		foreach (Task task in _tasks)
		{
			int slotWidth = CalculateLengthOfMessage((Text)task.go.GetComponent(typeof(Text)));
			int strokeWidth = slotWidth - 22;
			RectTransform strokeRect = (RectTransform)task.go.transform.GetChild(0).GetComponent(typeof(RectTransform));
			Vector2 sizeDelta = strokeRect.sizeDelta;
			sizeDelta.x = strokeWidth;
			strokeRect.sizeDelta = sizeDelta;
			task.go.transform.localPosition = currentline;
			currentline += new Vector2((float)slotWidth, 0f);
		}
		Transform tasksRoot = iUI.instance.transform.FindChild("root/upperPanel/panel/tasksBar/tasks");
		Vector3 localPosition = tasksRoot.localPosition;
		localPosition.x = 0f - currentline.x / 2f;
		tasksRoot.localPosition = localPosition;
	}

	/// <summary>
	/// Builds event strings from the building's name and either its level or its deletion. The :ALL
	/// variant is tried first, but only when every building of that kind meets the level or none
	/// remain; otherwise, or on no match, the plain form is tried. For example, a Farm at level 3
	/// tries "Farm:LEVEL:3:ALL" and then "Farm:LEVEL:3". Every path returns false.
	/// </summary>
	public virtual bool CheckEvent(BuildingComponent b, GameState gs)
	{
		if (EditorController.instance.Active)
		{
			return false;
		}
		bool matched = false;
		switch (gs)
		{
			case GameState.buildingupgrade:
				if (BuildingsController.instance.AllBuildingSameOrAboveLevel(b))
				{
					matched = CheckEvent(b.building.Name + ":LEVEL:" + b.Level + ":ALL");
				}
				if (!matched)
				{
					matched = CheckEvent(b.building.Name + ":LEVEL:" + b.Level);
				}
				break;
			case GameState.buildingdelete:
			{
				if (BuildingsController.instance.CountOf(b) == 0)
				{
					matched = CheckEvent(b.building.Name + ":DELETE:ALL");
				}
				if (!matched)
				{
					matched = CheckEvent(b.building.Name + ":DELETE");
				}
				break;
			}
			default:
				GameModes.LogDev("unknown situation while checking task : " + gs);
				break;
			case GameState.unitreached:
			case GameState.unitfinished:
				break;
		}
		if (matched)
		{
			// On a match, shows a one-second effect at b.InfoPos and moves the icon's goal
			// particles to z -1. That ends the _AnimTaskIcon loop, which needs z == 0, and so
			// leads to the icon being destroyed.
			Transform effect = ((GameObject)Instantiate(Res.instance.SFX_TaskCompleete)).transform;
			effect.position = b.InfoPos;
			Destroy(effect.gameObject, 1f);
			Transform goalParticles = b.transform.FindChild("icons/TaskIcon/goal_particles");
			if ((bool)goalParticles)
			{
				Vector3 localPosition = goalParticles.localPosition;
				localPosition.z = -1f;
				goalParticles.localPosition = localPosition;
			}
		}
		return false;
	}

	// CHECK TASKS
	public virtual bool CheckEvent(string e)
	{
		if (EditorController.instance.Active)
		{
			return false;
		}
		foreach (Task task in _tasks)
		{
			if (task.check && task.resourceToCollect == -1)
			{
				continue;
			}
			if (e == task.building + ":" + task.condition)
			{
				// A task whose description contains "(" and whose counter is 1 has the counter
				// zeroed, and the layout is redone before the tick animation starts.
				if (task.description.IndexOf("(") != -1 && task.counter == 1)
				{
					task.counter = 0;
					Rearange();
				}
				// DING
				StartCoroutine_Auto(AnimCheckOut(task));
				return true;
			}
			// The task string starts with e. For example, the task "Mill:DELETE:ALL" with counter
			// 3 and the event "Mill:DELETE" lowers the counter to 2 without ticking, but still
			// returns true.
			if ((task.building + ":" + task.condition).IndexOf(e) == 0)
			{
				if (task.condition.EndsWith(":ALL"))
				{
					if (task.counter > 0)
					{
						task.counter--;
					}
					return true;
				}
				// Otherwise the condition reads as item or item:count. For example, "wood:5" gives
				// item "wood" and target "5"; with no colon the target is "1". The task ticks when
				// either the collected count or the current inventory count equals the target
				// exactly.
				string targetCount = "1";
				string itemName = ((task.condition.IndexOf(":") != -1) ? task.condition.Substring(0, task.condition.IndexOf(":")) : task.condition);
				if (task.condition.IndexOf(":") != -1)
				{
					targetCount = task.condition.Substring(task.condition.IndexOf(":") + 1);
				}
				if (Inventory.instance.GetCollectedCount(itemName) == UnityBuiltins.parseInt(targetCount))
				{
					// DING
					StartCoroutine_Auto(AnimCheckOut(task));
					return true;
				}
				if ((Inventory.instance.Get(itemName) != null) && Inventory.instance.Get(itemName).count == UnityBuiltins.parseInt(targetCount))
				{
					StartCoroutine_Auto(AnimCheckOut(task));
					return true;
				}
			}
			else if (!e.EndsWith(":ALL"))
			{
				// Reached only when the task string does not start with e. An event matches a task
				// whose string is e plus ":ALL", and the task's counter is lowered.
				if (e + ":ALL" == task.building + ":" + task.condition)
				{
					if (task.counter > 0)
					{
						task.counter--;
					}
					return true;
				}
				// Collect tasks tick when the event and the task agree up to their last colon and
				// the event's trailing number reaches the task's. For example,
				// "Barn:COLLECT:wood:12" ticks a task "Barn:COLLECT:wood:10".
				if (task.condition.Contains("COLLECT:") && e.Contains(":COLLECT:"))
				{
					string taskEvent = task.building + ":" + task.condition;
					if (e.Substring(0, e.LastIndexOf(":")) == taskEvent.Substring(0, taskEvent.LastIndexOf(":")) && UnityBuiltins.parseInt(e.Substring(e.LastIndexOf(":") + 1)) >= UnityBuiltins.parseInt(taskEvent.Substring(taskEvent.LastIndexOf(":") + 1)))
					{
						StartCoroutine_Auto(AnimCheckOut(task));
						return true;
					}
				}
				else if (task.condition.Contains("COLLECTRESOURCES") && e.Contains("COLLECTRESOURCES"))
				{
					// Recomputes the remaining amount from the live resource total. For example,
					// with an initial 50 and a stock of 20 the counter is 30; with a stock of 60
					// it is -10, so the task ticks and the counter becomes 0. This branch does not
					// return, so the scan goes on to later tasks.
					int[] resources = iUI.instance.Resources;
					task.counter = task.taskInitialCounter - resources[task.resourceToCollect];
					if (task.counter > task.taskInitialCounter)
					{
						task.counter = task.taskInitialCounter;
					}
					if (task.counter <= 0 && !task.check)
					{
						task.counter = 0;
						StartCoroutine_Auto(AnimCheckOut(task));
					}
					else if (task.counter > 0 && task.check)
					{
						// Stock has fallen below the goal again, so the tick is animated back off.
						StartCoroutine_Auto(AnimUncheck(task));
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the same event strings as CheckEvent(BuildingComponent) but sends them to the
	/// hidden-trigger matcher. This path has no editor check, it only prints on a match, and every
	/// path returns false.
	/// </summary>
	public virtual bool CheckHiddenEvent(BuildingComponent b, GameState gs)
	{
		bool matched = false;
		switch (gs)
		{
			case GameState.buildingupgrade:
				if (BuildingsController.instance.AllBuildingSameOrAboveLevel(b))
				{
					matched = CheckHiddenEvent(b.building.Name + ":LEVEL:" + b.Level + ":ALL");
				}
				if (!matched)
				{
					matched = CheckHiddenEvent(b.building.Name + ":LEVEL:" + b.Level);
				}
				break;
			case GameState.buildingdelete:
			{
				if (BuildingsController.instance.CountOf(b) == 0)
				{
					matched = CheckHiddenEvent(b.building.Name + ":DELETE:ALL");
				}
				if (!matched)
				{
					matched = CheckHiddenEvent(b.building.Name + ":DELETE");
				}
				break;
			}
			default:
				GameModes.LogDev("unknown situation while checking task : " + gs);
				break;
			case GameState.unitreached:
			case GameState.unitfinished:
				break;
		}
		if (matched)
		{
			MonoBehaviour.print("HIDDEN TASK COMPLETE");
		}
		return false;
	}

	// CHECK HIDDEN TASKS
	public virtual bool CheckHiddenEvent(string e)
	{
		// Mirrors CheckEvent against hiddenTaskBuilding and hiddenTaskCondition, but skips every
		// checked task and reveals a task instead of ticking it. A match on an :ALL trigger
		// returns true without revealing anything.
		foreach (Task task in _tasks)
		{
			if (task.check)
			{
				continue;
			}
			if (e == task.hiddenTaskBuilding + ":" + task.hiddenTaskCondition)
			{
				ShowHiddenTask(task);
				return true;
			}
			if ((task.hiddenTaskBuilding + ":" + task.hiddenTaskCondition).IndexOf(e) == 0)
			{
				if (task.hiddenTaskCondition.EndsWith(":ALL"))
				{
					return true;
				}
				MonoBehaviour.print(task.building + ":" + task.condition);
				string targetCount = "1";
				string itemName = ((task.hiddenTaskCondition.IndexOf(":") != -1) ? task.hiddenTaskCondition.Substring(0, task.hiddenTaskCondition.IndexOf(":")) : task.hiddenTaskCondition);
				if (task.hiddenTaskCondition.IndexOf(":") != -1)
				{
					targetCount = task.hiddenTaskCondition.Substring(task.hiddenTaskCondition.IndexOf(":") + 1);
				}
				if (Inventory.instance.GetCollectedCount(itemName) == UnityBuiltins.parseInt(targetCount))
				{
					ShowHiddenTask(task);
					return true;
				}
				if ((Inventory.instance.Get(itemName) != null) && Inventory.instance.Get(itemName).count == UnityBuiltins.parseInt(targetCount))
				{
					ShowHiddenTask(task);
					return true;
				}
			}
			else
			{
				// :ALL events that are not prefixes of this trigger are skipped for this task, and
				// the scan continues.
				if (e.EndsWith(":ALL"))
				{
					continue;
				}
				if (e + ":ALL" == task.hiddenTaskBuilding + ":" + task.hiddenTaskCondition)
				{
					return true;
				}
				if (task.hiddenTaskCondition.Contains("COLLECT:") && e.Contains(":COLLECT:"))
				{
					string taskEvent = task.hiddenTaskBuilding + ":" + task.hiddenTaskCondition;
					if (e.Substring(0, e.LastIndexOf(":")) == taskEvent.Substring(0, taskEvent.LastIndexOf(":")) && UnityBuiltins.parseInt(e.Substring(e.LastIndexOf(":") + 1)) >= UnityBuiltins.parseInt(taskEvent.Substring(taskEvent.LastIndexOf(":") + 1)))
					{
						ShowHiddenTask(task);
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Clearing both trigger fields moves the task into the visible group when SortHiddenTasks
	/// partitions the array.
	/// </summary>
	public virtual void ShowHiddenTask(Task t)
	{
		GameController.instance.UpdateGameState(GameState.showhiddentask, t.hiddenTaskBuilding, t.hiddenTaskCondition);
		t.go.active = true;
		t.hiddenTaskBuilding = string.Empty;
		t.hiddenTaskCondition = string.Empty;
		SortHiddenTasks();
	}

	public virtual void Check(Task t, bool check)
	{
		t.check = check;
	}

	/// <summary>
	/// Counts s as done. If every other task is already checked, it starts the happy animation
	/// unless one is running and destroys every ResDropped object in the scene. An empty array
	/// returns early.
	/// </summary>
	public virtual void PreCheckWin(Task s)
	{
		if (_tasks.Length == 0)
		{
			return;
		}

		bool allChecked = true;
		foreach (Task task in _tasks)
		{
			if (!task.check && !RuntimeServices.EqualityOperator(task, s))
			{
				allChecked = false;
			}
		}
		if (allChecked)
		{
			if (!UnitsController.instance.AnimHappy)
			{
				StartCoroutine_Auto(UnitsController.instance.HappyAnim());
			}
			ResDropped[] dropped = (ResDropped[])UnityEngine.Object.FindObjectsOfType(typeof(ResDropped));
			foreach (ResDropped resDropped in dropped)
			{
				Destroy(resDropped.gameObject);
			}
		}
	}

	public virtual void AnimTaskIcon(Transform t)
	{
		StartCoroutine_Auto(_AnimTaskIcon(t));
	}

	/// <summary>
	/// While the icon exists and its local z is 0, replays the particle system every 4 seconds.
	/// When CheckEvent moves the icon to z -1, the loop exits and the object two levels above t is
	/// destroyed. If t is destroyed first, nothing further happens.
	/// </summary>
	public virtual IEnumerator _AnimTaskIcon(Transform t)
	{
		ParticleSystem ps = (ParticleSystem)t.GetComponent(typeof(ParticleSystem));
		float tmr = 0f;
		while (t && t.localPosition.z == 0f)
		{
			if (!(tmr >= 4f))
			{
				tmr += Time.deltaTime;
			}
			else
			{
				tmr = 0f;
				ps.Play();
			}
			if (!t)
			{
				yield break;
			}
			yield return null;
		}
		if ((bool)t)
		{
			UnityEngine.Object.Destroy(t.parent.parent.gameObject);
		}
	}
}
