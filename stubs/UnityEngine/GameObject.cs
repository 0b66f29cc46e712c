// Stand-in for the engine's GameObject: components, active state, layer, Find; blank placeholders make up the engine
// components and children that the missing scene would have had.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, scene, blank;
		public int layer;
		public Transform transform { get; internal set; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, false, true) => Engine.Register(this);

		internal GameObject(string name, bool blank, bool withTransform)
		{
			this.name = name;
			this.blank = blank;
			if (!withTransform) return;
			transform = blank ? new RectTransform() : new Transform();
			transform.gameObject = this;
			comps.Add(transform);
		}

		public bool activeSelf => self;
		public bool activeInHierarchy => scene && !destroyed && Chain;
		internal bool Chain => self && (transform.par == null || transform.par.gameObject.Chain);
		public bool active { get => self; set => SetActive(value); }
		public void SetActive(bool value) { if (self != value) Engine.Activate(this, () => self = value); }
		public void SetActiveRecursively(bool state) => Engine.Activate(this, () => { foreach (var g in Engine.Subtree(this)) g.self = state; });

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();

		public Component AddComponent(Type componentType)
		{
			// A UI graphic needs a RectTransform: the engine swaps the plain Transform of a new object for one.
			if (typeof(UI.Graphic).IsAssignableFrom(componentType) && !(transform is RectTransform) && transform.par == null && transform.kids.Count == 0)
			{
				comps.Remove(transform);
				transform = new RectTransform { gameObject = this };
				comps.Insert(0, transform);
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			comps.Add(c);
			if (componentType.Assembly != Engine.Assembly) Serialized(c);
			if (c is MonoBehaviour m)
			{
				Engine.behaviours.Add(m);
				if (activeInHierarchy) Engine.Wake(m);
			}
			return c;
		}

		public Component GetComponent(Type type) => Own(type) ?? MakeUp(type);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type)
		{
			foreach (var c in comps) if (!c.destroyed && c.GetType().Name == type) return c;
			var t = Engine.Assembly.GetTypes().FirstOrDefault(x => x.Name == type);
			return t == null ? null : MakeUp(t);
		}

		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.par) if (t.gameObject.Chain && t.gameObject.Own(type) is Component c) return c;
			return MakeUp(type);
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (var g in Engine.Subtree(this)) if (g.Chain && g.Own(type) is Component c) return c;
			return MakeUp(type);
		}

		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => (Component[])Found(type, Engine.Subtree(this).Where(g => includeInactive || g.Chain));
		public T[] GetComponentsInChildren<T>() => (T[])Found(typeof(T), Engine.Subtree(this).Where(g => g.Chain));
		public T[] GetComponents<T>() => (T[])Found(typeof(T), new[] { this });

		// "/a/b" starts at a root, "a/b" at any object named a; only active objects are found.
		public static GameObject Find(string name)
		{
			var steps = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (steps.Length == 0) return null;
			foreach (var g in name.StartsWith("/") ? Engine.Roots() : Engine.objects.ToList())
			{
				if (g.name != steps[0] || !g.activeInHierarchy || name.StartsWith("/") && g.transform.par != null) continue;
				var t = g.transform;
				for (int i = 1; i < steps.Length && t != null; i++) t = t.Step(steps[i], true);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		internal Component Own(Type type)
		{
			foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		static Array Found(Type type, IEnumerable<GameObject> objects)
		{
			var found = objects.SelectMany(g => g.comps).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return arr;
		}

		// A blank placeholder gets the engine component it is asked for (not Transform, not an abstract base).
		Component MakeUp(Type t)
		{
			if (!blank || destroyed || t.Assembly != Engine.Assembly || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)
				|| typeof(Transform).IsAssignableFrom(t) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			return AddComponent(t);
		}

		// As Unity's serializer leaves a new game component: its serialized str		// As Unity's serializer leaves a new game component: its serialized strings, arrays and lists are never null. On a
		// blank placeholder, its fields of an engine asset or component type that are still null get blank placeholders
		// named after the field, as the scene's inspector would have set them.
		void Serialized(Component c)
		{
			for (var t = c.GetType(); t != null && t.Assembly != Engine.Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (blank && typeof(Object).IsAssignableFrom(ft) && ft.Assembly == Engine.Assembly && !ft.IsAbstract && ft != typeof(Object))
					{
						object v;
						if (ft == typeof(GameObject)) v = transform.Step(f.Name, false).gameObject;
						else if (typeof(Component).IsAssignableFrom(ft)) v = transform.Step(f.Name, false).gameObject.GetComponent(ft);
						else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
						else { var a = (Object)Activator.CreateInstance(ft, true); a.name = f.Name; v = a; }
						if (v != null) f.SetValue(c, v);
					}
				}
		}
	}
}
