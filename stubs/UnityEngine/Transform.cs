// Stand-in for Unity's Transform (UnityEngine): parent/children, path Find (missing paths become blank children), local/world TRS.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			Detach();
			parentT = p;
			if (p != null) p.children.Add(this); else if (!gameObject.asset) Engine.roots.Add(gameObject);
			if (worldPositionStays) { position = pos; rotation = rot; localScale = p == null ? scale : Div(scale, p.lossyScale); }
			gameObject.Refresh();
		}
		internal void Detach()
		{
			if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
			parentT = null;
		}
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount => children.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
		/// Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		// Find by "a/b/c" path among children (inactive ones too); a missing path is created as blank children, as the scene would have held them.
		public Transform Find(string name) => Walk(name.Split('/'), false, true);
		public Transform FindChild(string name) => Find(name);
		internal Transform Walk(IEnumerable<string> parts, bool activeOnly, bool create = false)
		{
			var cur = this;
			foreach (var p in parts)
			{
				if (p.Length == 0) continue;
				var next = cur.children.FirstOrDefault(c => c.gameObject.name == p && !c.destroyed && (!activeOnly || c.gameObject.activeInHierarchy));
				if (next == null) { if (!create) return null; next = cur.gameObject.NewChild(p).transform; }
				cur = next;
			}
			return cur;
		}
		internal IEnumerable<Transform> Subtree(bool includeInactive = true)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (var c in children.ToList()) foreach (var t in c.Subtree(includeInactive)) yield return t;
		}

		/// <summary>
		/// The scale is the parents' local scales multiplied component by component, with rotations
		/// ignored, whereas Unity also folds in the skew that rotated parents cause. So for a child
		/// of a rotated, non-uniformly scaled parent, this value and the InverseTransformPoint and
		/// SetParent results built on it can differ from Unity's.
		/// </summary>
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? rotation * translation : translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
