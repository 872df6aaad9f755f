// Stand-in for Unity's Object (UnityEngine): identity, null-when-destroyed, Instantiate (hierarchy copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal readonly int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => id;
		// Unity's null: destroyed, or (a component made with `new`) never attached to a GameObject.
		internal virtual bool dead => destroyed;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && dead;
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.dead;
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null) || a.dead) return ReferenceEquals(b, null) || b.dead;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original) => Clone(original, null, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, null, null, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Engine.pendingDestroy.Add((obj, t > 0 ? Engine.time + t : 0));
		}
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var r in Engine.roots.ToList())
				foreach (var t in r.transform.Subtree())
				{
					if (!t.gameObject.activeInHierarchy) continue;
					if (type.IsInstanceOfType(t.gameObject)) found.Add(t.gameObject);
					foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c)) found.Add(c);
				}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				var all = go.transform.Subtree().Select(t => t.gameObject).ToList();
				go.dying = true;
				go.Refresh();
				foreach (var g in all) foreach (var c in g.components.ToList()) c.Destroyed();
				foreach (var g in all) g.destroyed = true;
				go.transform.Detach();
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) { c.Destroyed(); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) { var copy = (Object)Activator.CreateInstance(original.GetType(), true); CopyFields(original, copy, new Dictionary<Object, Object>()); copy.name = original.name + "(Clone)"; return copy; }
			var map = new Dictionary<Object, Object>();
			var go = CloneTree(srcGo, map);
			go.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToList()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
			var tr = go.transform;
			if (parent != null) { tr.parentT = parent; parent.children.Add(tr); }
			else if (srcGo.transform.parentT != null) { pos = pos ?? srcGo.transform.position; rot = rot ?? srcGo.transform.rotation; }
			if (tr.parentT == null) Engine.roots.Add(go);
			if (pos.HasValue) tr.position = pos.Value;
			if (rot.HasValue) tr.rotation = rot.Value;
			go.Refresh();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelf, placeholder = src.placeholder, notHeld = src.notHeld };
			map[src] = go; map[src.transform] = go.transform;
			var st = src.transform; var t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (var c in src.components) if (!(c is Transform)) { var nc = go.AddRaw(c.GetType()); map[c] = nc; }
			foreach (var ch in st.children)
			{
				var cg = CloneTree(ch.gameObject, map);
				cg.transform.parentT = t; t.children.Add(cg.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// The fields a scene or prefab saves, as Unity serializes them: public or [SerializeField]; every field of the stand-ins' own classes.
		internal static FieldInfo[] SavedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool stub = t.Assembly == typeof(Object).Assembly;
					if (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !typeof(IDictionary).IsAssignableFrom(f.FieldType)) list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			// Object references into the copied tree go to their copies, and arrays, generic lists
			// and dictionaries are rebuilt. Any other value is handed over as the same reference,
			// and so is each such element of an array. An instance of a plain [Serializable] class
			// is therefore shared by original and clone. Unity instead copies such an instance by
			// value on Instantiate, so each clone gets its own.
			object Remap(object v) => v is Object o && map.TryGetValue(o, out var n) ? n : v is EventDelegate ed ? ed.Remap(Remap) : v;
			foreach (var f in SavedFields(src.GetType()))
			{
				var v = f.GetValue(src);
				if (v is Array a) { var na = (Array)a.Clone(); for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i)), i); v = na; }
				else if (v is IList l && v.GetType().IsGenericType) { var nl = (IList)Activator.CreateInstance(v.GetType()); foreach (var e in l) nl.Add(Remap(e)); v = nl; }
				else if (v is IDictionary d) { var nd = (IDictionary)Activator.CreateInstance(v.GetType()); foreach (DictionaryEntry e in d) nd[e.Key] = Remap(e.Value); v = nd; }
				else v = Remap(v);
				f.SetValue(dst, v);
			}
		}
	}
}
