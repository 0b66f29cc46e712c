// Stand-in for the engine's Transform and RectTransform: hierarchy, sibling order, find by path, positions as sums.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();
		Vector3 euler;
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		// World values are the parent's plus the local ones (no rotation or scale in the sum).
		public Vector3 position
		{
			get => par == null ? localPosition : par.position + localPosition;
			set => localPosition = par == null ? value : value - par.position;
		}
		public Vector3 localEulerAngles { get => euler; set => euler = new Vector3(Angle(value.x), Angle(value.y), Angle(value.z)); }
		public Vector3 eulerAngles
		{
			get => par == null ? euler : par.eulerAngles + euler;
			set => localEulerAngles = par == null ? value : value - par.eulerAngles;
		}
		public Quaternion localRotation { get => Quaternion.Euler(euler); set => localEulerAngles = value.eulerAngles; }
		public Matrix4x4 localToWorldMatrix => new Matrix4x4();
		static float Angle(float a) => ((a % 360) + 360) % 360;

		public Transform parent { get => par; set => SetParent(value); }

		// Keeps the world position, as the engine does.
		public void SetParent(Transform p)
		{
			if (p == par) return;
			var world = position;
			var angles = eulerAngles;
			Engine.Activate(gameObject, () =>
			{
				par?.kids.Remove(this);
				par = p;
				p?.kids.Add(this);
				if (p != null && p.gameObject.scene && !gameObject.scene) foreach (var g in Engine.Subtree(gameObject)) Engine.Register(g);
			});
			position = world;
			eulerAngles = angles;
		}

		public int childCount => kids.Count;
		public int GetChildCount() => kids.Count;
		// A blank placeholder makes the missing children up to the index (named by their index).
		public Transform GetChild(int index)
		{
			while (gameObject.blank && index >= kids.Count) Make(kids.Count.ToString());
			return kids[index];
		}
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
		public int GetSiblingIndex() => par == null ? Engine.Roots().IndexOf(gameObject) : par.kids.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (par == null) return;
			par.kids.Remove(this);
			par.kids.Insert(Mathf.Clamp(index, 0, par.kids.Count), this);
		}

		// A relative path "a/b"; inactive children are found too. A blank placeholder makes the missing children.
		public Transform Find(string name)
		{
			var t = this;
			foreach (var step in name.Split('/'))
				if (step != "" && (t = t.Step(step, false)) == null) return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		internal Transform Step(string name, bool activeOnly)
		{
			Transform any = null;
			foreach (var k in kids)
				if (!k.destroyed && k.name == name)
				{
					if (!activeOnly || k.gameObject.self) return k;
					any = k;
				}
			if (any != null || !gameObject.blank) return null;
			return Make(name);
		}

		Transform Make(string name)
		{
			var g = new GameObject(name, true, true);
			g.transform.par = this;
			kids.Add(g.transform);
			if (gameObject.scene) Engine.Register(g);
			return g.transform;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax, anchoredPosition, sizeDelta;
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}
}
