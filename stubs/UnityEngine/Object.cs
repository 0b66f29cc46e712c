// Stand-in for the engine's base object: name, null-like destroyed objects, Destroy and Instantiate (deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) Engine.pending.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			// Loaded resource assets are returned too, unlike Unity, whose FindObjectsOfType
			// returns no assets.
			foreach (var a in Resources.loaded.Values) if (a && type.IsInstanceOfType(a) && !(a is GameObject)) found.Add(a);
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		// A copy of a GameObject's hierarchy (or of the one a component is on) with every component's fields; references
		// into the copied hierarchy are remapped to the copies. The copy is a root, active as the original, and is woken.
		public static Object Instantiate(Object original)
		{
			if (original is Component oc) return new Cloner().Clone(oc.gameObject).map[oc] as Object;
			if (!(original is GameObject og))
			{
				var a = (Object)MemberwiseCloneMethod.Invoke(original, null);
				a.name = original.name + "(Clone)";
				return a;
			}
			return new Cloner().Clone(og).root;
		}

		internal static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		class Cloner
		{
			internal readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			internal GameObject root;
			static readonly Assembly engine = typeof(Object).Assembly;

			internal Cloner Clone(GameObject original)
			{
				var olds = Engine.Subtree(original);
				foreach (var o in olds)
				{
					var g = new GameObject(o.name, o.blank, false) { layer = o.layer, self = o.self };
					map[o] = g;
					foreach (var c in o.comps) if (!c.destroyed)
					{
						var k = (Component)Activator.CreateInstance(c.GetType(), true);
						k.gameObject = g;
						g.comps.Add(k);
						if (c == o.transform) g.transform = (Transform)k;
						map[c] = k;
					}
				}
				foreach (var o in olds) foreach (var c in o.comps) if (!c.destroyed) CopyFields(c, map[c], true);
				root = (GameObject)map[original];
				root.name = original.name + "(Clone)";
				root.transform.par = null;
				root.transform.localPosition = original.transform.position;
				root.transform.localEulerAngles = original.transform.eulerAngles;
				var news = Engine.Subtree(root);
				foreach (var g in news) { Engine.Register(g); foreach (var c in g.comps) if (c is MonoBehaviour m) Engine.behaviours.Add(m); }
				foreach (var g in news) if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m) Engine.Wake(m);
				return this;
			}

			// All instance fields below the engine's own base classes, but delegates (listeners are not copied, as in the
			// engine); Behaviour.enabled is copied by hand.
			void CopyFields(object from, object to, bool component)
			{
				if (from is Behaviour b) ((Behaviour)to).on = b.on;
				for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				{
					if (component && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Object))) break;
					// Every instance field is copied, private and NonSerialized ones included.
					// Unity's Instantiate carries only serialized fields and leaves the rest at
					// their initial values.
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, Copy(f.GetValue(from)));
				}
			}

			// Objects of the hierarchy map to their copies; arrays, lists, dictionaries and the engine's plain objects (such
			// as UI events) are copied; anything else is kept.
			object Copy(object v)
			{
				if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v is Delegate ? null : v;
				if (map.TryGetValue(v, out var done)) return done;
				if (v is Object) return v;
				if (v is Array arr)
				{
					var n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
					map[v] = n;
					for (int i = 0; i < arr.Length; i++) n.SetValue(Copy(arr.GetValue(i)), i);
					return n;
				}
				var type = v.GetType();
				if ((v is IList || v is IDictionary) && type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null)
				{
					var n = Activator.CreateInstance(type);
					map[v] = n;
					if (v is IList l) foreach (var e in l) ((IList)n).Add(Copy(e));
					else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[Copy(e.Key)] = Copy(e.Value);
					return n;
				}
				// An object of a type outside this assembly is shared by the original and the
				// copy, whereas Unity's Instantiate gives the copy its own instance of a
				// serializable class.
				if (type.Assembly != engine) return v;
				var c = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : MemberwiseCloneMethod.Invoke(v, null);
				map[v] = c;
				CopyFields(v, c, false);
				return c;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
