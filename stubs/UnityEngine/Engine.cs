// Stand-in for the engine's player loop: the scene's objects, life-cycle messages by method name, coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly Assembly Assembly = typeof(Object).Assembly;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float due)> pending = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int frame;
		internal static double time, realtime;

		internal static void Register(GameObject g) { g.scene = true; objects.Add(g); }
		internal static List<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.par == null).ToList();

		internal static List<GameObject> Subtree(GameObject g)
		{
			var list = new List<GameObject>();
			void Add(Transform t) { list.Add(t.gameObject); foreach (var k in t.kids) Add(k); }
			Add(g.transform);
			return list;
		}

		// A message by name: public or not, inherited; an IEnumerator result runs as a coroutine. A fault is printed
		// like the engine's console does and the frame goes on.
		internal static void Call(MonoBehaviour b, string name)
		{
			if (!methods.TryGetValue((b.GetType(), name), out var m))
			{
				for (var t = b.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(b.GetType(), name)] = m;
			}
			if (m == null) return;
			try { if (m.Invoke(b, null) is IEnumerator e) StartCoroutine(b, e); }
			catch (TargetInvocationException e) { Debug.LogError(string.Join("\n", e.InnerException.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_")))); }
		}

		internal static void Wake(MonoBehaviour m)
		{
			if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
			if (m.on && !m.destroyed && m.go.activeInHierarchy) Call(m, "OnEnable");
		}

		// Runs a change of active state or parent and sends Awake/OnEnable/OnDisable where activeInHierarchy changed.
		internal static void Activate(GameObject g, Action change)
		{
			var before = Subtree(g).Select(x => (x, x.activeInHierarchy)).ToList();
			change();
			foreach (var (x, was) in before)
				foreach (var c in x.comps.ToArray())
				{
					if (x.activeInHierarchy == was) break;
					if (!(c is MonoBehaviour m) || m.destroyed) continue;
					if (!was) Wake(m);
					else { if (m.on) Call(m, "OnDisable"); StopCoroutines(m); }
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				var all = Subtree(g);
				foreach (var x in all) foreach (var c in x.comps.ToArray())
					if (c is MonoBehaviour m && m.on && !m.destroyed && x.activeInHierarchy) Call(m, "OnDisable");
				foreach (var x in all) foreach (var c in x.comps.ToArray())
					if (c is MonoBehaviour m && m.awoken && !m.destroyed) Call(m, "OnDestroy");
				g.transform.par?.kids.Remove(g.transform);
				foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently ignored here, whereas Unity refuses it with
				// an error message.
				if (c is Transform) return;
				if (c is MonoBehaviour m)
				{
					if (m.on && c.go.activeInHierarchy) Call(m, "OnDisable");
					if (m.awoken) Call(m, "OnDestroy");
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		// The first step runs at once; then one step a frame after Update (or at the end of the frame, or when the
		// seconds in scaled time or the nested coroutine are over).
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner) { foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true; }

		static void Step(Coroutine c)
		{
			c.frame = frame;
			c.wait = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more || c.done) { c.done = true; return; }
			var y = c.routine.Current;
			if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
			if (y is WaitForSeconds w) c.until = (float)time + w.seconds;
			c.wait = y;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				bool ready = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < frame && (c.wait switch
				{
					WaitForSeconds _ => time >= c.until - 1e-4,
					Coroutine n => n.done,
					_ => true,
				});
				if (ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.on && b.go.activeInHierarchy;

		internal static void Frame()
		{
			frame++;
			// Time advances by a fixed step each frame, scaled by timeScale. In Unity, deltaTime
			// is the measured length of the last frame instead.
			Time.deltaTime = UnityHost.Host.FrameStep * Time.timeScale;
			time += Time.deltaTime;
			realtime += UnityHost.Host.FrameStep;
			// Each frame sends only Start, Update and LateUpdate and runs coroutines; unlike
			// Unity, FixedUpdate is never called.
			foreach (var b in behaviours.ToArray()) if (!b.started && b.awoken && Live(b)) { b.started = true; Call(b, "Start"); }
			foreach (var b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "Update");
			RunCoroutines(false);
			foreach (var b in behaviours.ToArray()) if (b.started && Live(b)) Call(b, "LateUpdate");
			RunCoroutines(true);
			var due = pending.Where(p => p.due <= time + 1e-4).ToList();
			pending.RemoveAll(p => p.due <= time + 1e-4);
			foreach (var p in due) DestroyNow(p.obj);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Input.EndFrame();
		}

		internal static void Reset()
		{
			foreach (var b in behaviours.ToArray()) if (Live(b)) Call(b, "OnApplicationQuit");
			foreach (var g in Roots()) DestroyNow(g);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pending.Clear();
			frame = 0;
			time = realtime = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
		}
	}
}
