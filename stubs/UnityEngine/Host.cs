// Stand-in for the engine's host: the handle the player program and the tests use to start, run and reset the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
	public static class Host
	{
		public const float FrameStep = 1f / 30;
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool Quitted;

		// Resets the engine, takes the data folder (else UNITY_DATA_PATH, else found upward) and calls every static
		// [RuntimeInitializeOnLoadMethod] of the game and of the other loaded assemblies that use the engine.
		public static void Start(string dataPath = null)
		{
			Reset();
			Application.data = dataPath;
			Application.persistent = null;
			Assembly game = null;
			try { game = Assembly.Load("Game"); } catch (System.IO.FileNotFoundException) { }
			string engine = typeof(UnityEngine.Object).Assembly.GetName().Name;
			var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != game && a.GetReferencedAssemblies().Any(r => r.Name == engine)).Prepend(game).Where(a => a != null);
			foreach (var a in assemblies)
				foreach (var t in a.GetTypes())
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
						{
							try { m.Invoke(null, null); }
							catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
						}
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
		public static void Seconds(float s) => Frames((int)Math.Ceiling(s / FrameStep - 1e-3));

		// The mouse over the object, pressed, a frame, released, as a player clicks; then its Button and EventTrigger.
		public static void Click(GameObject go)
		{
			if (!go.activeInHierarchy) Console.WriteLine("(not active: " + go.name + ")");
			Press(go, () => { }, true);
		}

		// Pressed over the object, the mouse moved by (dx, dy) in ten frames of OnMouseDrag, released; a drag is no click.
		public static void Drag(GameObject go, Vector3 by)
		{
			Vector3 from = go.transform.position;
			Press(go, () =>
			{
				for (int i = 1; i <= 10; i++)
				{
					Input.mousePosition = from + by * (i / 10f);
					Send(go, "OnMouseDrag", null);
					Frames(1);
				}
			}, false);
		}

		// The mouse enters the object, a frame, is pressed, a frame, does what it does while held, is released (a click
		// when asked), a frame, and leaves.
		static void Press(GameObject go, Action held, bool click)
		{
			Input.mousePosition = go.transform.position;
			Send(go, "OnMouseEnter", EventTriggerType.PointerEnter);
			Frames(1);
			Send(go, "OnMouseDown", null);
			Frames(1);
			held();
			Input.mouseUp[0] = true;
			Send(go, "OnMouseUp", null);
			if (click)
			{
				Send(go, "OnMouseUpAsButton", EventTriggerType.PointerClick);
				if (go.activeInHierarchy) foreach (var b in go.GetComponents<Button>()) if (b.enabled && b.interactable) Guard(() => b.onClick.Invoke());
			}
			Frames(1);
			Send(go, "OnMouseExit", EventTriggerType.PointerExit);
		}

		static void Send(GameObject go, string message, EventTriggerType? trigger)
		{
			if (!go.activeInHierarchy) return;
			foreach (var m in go.GetComponents<MonoBehaviour>()) if (m) Engine.Call(m, message);
			if (trigger != null && go.activeInHierarchy)
				foreach (var t in go.GetComponents<EventTrigger>()) if (t.enabled && t.delegates != null)
					foreach (var e in t.delegates.ToArray()) if (e.eventID == trigger) Guard(() => e.callback.Invoke(new BaseEventData()));
		}

		// A fault in a listener is printed like the engine's console does; the click goes on.
		static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogError(e); } }

		// Held down together for one frame (GetKeyDown true then), then released.
		public static void Key(params KeyCode[] keys)
		{
			foreach (var k in keys) { Input.held.Add(k); Input.down.Add(k); }
			Frames(1);
			foreach (var k in keys) Input.held.Remove(k);
		}

		// "/a/b[2]/c": the index picks the nth same-named sibling (1-based); inactive objects are found too.
		public static GameObject Find(string path)
		{
			IEnumerable<Transform> level = Roots().Select(g => g.transform);
			Transform found = null;
			foreach (var step in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
			{
				string name = step;
				int index = 1, open = step.LastIndexOf('[');
				if (open > 0 && step.EndsWith("]") && int.TryParse(step.Substring(open + 1, step.Length - open - 2), out int i)) { name = step.Substring(0, open); index = i; }
				found = level.Where(t => t.name == name).Skip(index - 1).FirstOrDefault();
				if (found == null) return null;
				level = found.kids.Where(t => t);
			}
			return found?.gameObject;
		}

		public static List<GameObject> Roots() => Engine.Roots();

		// OnApplicationQuit, then every object destroyed (OnDisable/OnDestroy) and the engine's own statics cleared.
		public static void Reset()
		{
			Engine.Reset();
			Input.Reset();
			Resources.loaded.Clear();
			Screen.Reset();
			UnityEngine.Random.InitState(0);
			OpenedUrls.Clear();
			Quitted = false;
			StandInStatics.Reset();
		}
	}
}
