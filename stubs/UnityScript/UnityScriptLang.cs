// Stand-in for the runtime library of the engine's JavaScript-like scripting language (UnityScript.Lang).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
	// The language's growable untyped array.
	public class Array : IList
	{
		readonly List<object> items = new List<object>();

		public Array() { }
		public Array(params object[] values) { items.AddRange(values); }
		public static implicit operator Array(System.Array values) { var a = new Array(); foreach (object v in values) a.items.Add(v); return a; }

		/// <summary>
		/// This length is read-only here, unlike the language's own Array, whose length can also be
		/// set to grow or shrink it.
		/// </summary>
		public int length => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public int Add(object value) { items.Add(value); return items.Count - 1; }
		public int Push(object value) { items.Add(value); return items.Count; }
		public void Insert(int index, object value) { items.Insert(index, value); }
		public void Remove(object value) { items.Remove(value); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public int IndexOf(object value) => items.IndexOf(value);
		public bool Contains(object value) => items.Contains(value);
		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() => items.GetEnumerator();

		// A new array: these elements, then those of value, then each of items (collections spread).
		public Array Concat(ICollection value, params object[] more)
		{
			var a = new Array();
			a.items.AddRange(items);
			foreach (object v in value) a.items.Add(v);
			foreach (object m in more) if (m is ICollection c) foreach (object v in c) a.items.Add(v); else a.items.Add(m);
			return a;
		}

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}

		bool IList.IsFixedSize => false;
		bool IList.IsReadOnly => false;
		int ICollection.Count => items.Count;
		bool ICollection.IsSynchronized => false;
		object ICollection.SyncRoot => this;
		void ICollection.CopyTo(System.Array array, int index) { ((ICollection)items).CopyTo(array, index); }
	}

	public static class UnityBuiltins
	{
		// As in JavaScript: the leading number of the string; no number gives 0.
		public static int parseInt(string value) { Match m = Regex.Match(value, @"^\s*[+-]?\d+"); return m.Success ? (int)long.Parse(m.Value, CultureInfo.InvariantCulture) : 0; }
		public static int parseInt(int value) => value;
		public static float parseFloat(string value) { Match m = Regex.Match(value, @"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?"); return m.Success ? float.Parse(m.Value, CultureInfo.InvariantCulture) : 0f; }
		public static float parseFloat(int value) => value;
	}

	public static class UnityRuntimeServices
	{
		public static Type GetTypeOf(object value) => value?.GetType();

		// Over a list, Update writes the loop variable back to the current element, as the language's for-in does.
		public static IEnumerator GetEnumerator(object collection) =>
			collection == null ? new object[0].GetEnumerator() : collection is IList list ? new ListEnumerator(list) :
			collection as IEnumerator ?? ((IEnumerable)collection).GetEnumerator();

		public static void Update(IEnumerator enumerator, object value) { if (enumerator is ListEnumerator e) e.list[e.index] = value; }

		class ListEnumerator : IEnumerator
		{
			public readonly IList list;
			public int index = -1;
			public ListEnumerator(IList list) { this.list = list; }
			public object Current => list[index];
			public bool MoveNext() => ++index < list.Count;
			public void Reset() { index = -1; }
		}
	}
}
