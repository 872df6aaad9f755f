// Stand-in for Unity's GameObject (UnityEngine): components, activation, tags, messages, Find with the placeholder rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] readonly Transform tr;
		// placeholder: made by the placeholder rules or marked as a scene/prefab object, so GetComponent<T> adds a missing T.
		internal bool activeSelfValue = true, placeholder, asset, dontDestroy, dying;
		// Game scripts the prefab is known not to hold (Engine.NotHeld): GetComponent<T> finds none, as on a device.
		internal HashSet<Type> notHeld;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			tr = new Transform { go = this };
			components.Add(tr);
			if (register) Engine.roots.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => tr;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && !dying && !destroyed && (tr.parentT == null ? !asset : tr.parentT.gameObject.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Refresh();
		}
		// Brings every behaviour under this object in line with its active/enabled state (Awake, OnEnable, OnDisable).
		internal void Refresh()
		{
			foreach (var t in tr.Subtree().ToList())
				foreach (var c in t.gameObject.components.ToList()) if (c is Behaviour b) b.Reconcile();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		// Saved references are filled for what the host's builders place, not for what game code adds at run time.
		public Component AddComponent(Type type) => AddComponent(type, Engine.building ? new HashSet<Type>() : null);
		internal Component AddComponent(Type type, HashSet<Type> filling)
		{
			if (type == typeof(Transform)) return tr;
			var c = AddRaw(type);
			if (filling != null && placeholder && type.Assembly != typeof(GameObject).Assembly) FillSavedReferences(c, filling);
			if (c is Behaviour b) b.Reconcile();
			return c;
		}
		internal Component AddRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}
		// A scene's saved references: a game script's null (in Unity's sense) public/[SerializeField] fields of a GameObject or component type get a blank child named after the field; arrays and lists an empty one.
		void FillSavedReferences(Component c, HashSet<Type> filling)
		{
			filling.Add(c.GetType());
			foreach (var f in SavedFields(c.GetType()))
			{
				var ft = f.FieldType;
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || (f.GetValue(c) is Object v && v != null)) continue;
				if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					// Unity deserializes a saved array or list as empty at least, never null.
					if (f.GetValue(c) == null) f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
				}
				else if (ft == typeof(GameObject)) f.SetValue(c, NewChild(f.Name));
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !filling.Contains(ft))
				{
					// A saved reference to one of the game's scripts points at the one the scene already holds, if any.
					var held = ft.Assembly != typeof(GameObject).Assembly ? FindObjectOfType(ft) : null;
					if (held != null) { f.SetValue(c, held); continue; }
					var child = NewChild(f.Name);
					f.SetValue(c, ft == typeof(Transform) ? child.transform : child.AddComponent(ft, new HashSet<Type>(filling)));
				}
			}
		}
		internal GameObject NewChild(string name)
		{
			var g = new GameObject(name, false) { placeholder = true };
			g.tr.parentT = tr; tr.children.Add(g.tr);
			return g;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			var c = components.FirstOrDefault(x => type.IsInstanceOfType(x));
			// Unity returns null for a component the object lacks. On a placeholder this adds one
			// instead, unless Engine.NotHeld names the type.
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && notHeld?.Contains(type) != true) c = AddComponent(type, new HashSet<Type>());
			return c;
		}
		public Component GetComponent(string type) => components.FirstOrDefault(x => x.GetType().Name == type);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			var c = InChildren(type, includeInactive).FirstOrDefault();
			// As in GetComponent, a placeholder gets a missing type added to itself, where Unity
			// returns null. Unlike GetComponent, the notHeld list is not checked here.
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddComponent(type, new HashSet<Type>());
			return c;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			foreach (var t in tr.Subtree(includeInactive))
				foreach (var c in t.gameObject.components) if (type.IsInstanceOfType(c)) yield return c;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parentT)
				if (t.gameObject.activeInHierarchy) { var c = t.gameObject.components.FirstOrDefault(type.IsInstanceOfType); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = tr; t != null; t = t.parentT) if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.components.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) => Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, true, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			int n = 0;
			foreach (var t in tr.Subtree().ToList()) n += t.gameObject.Deliver(methodName, parameter, parameter != null);
			if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			int n = 0;
			for (var t = tr; t != null; t = t.parentT) n += t.gameObject.Deliver(methodName, value, value != null);
			if (n == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (Deliver(methodName, value, hasValue) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// Calls methodName on every script of this object (disabled ones too, as Unity does); returns how many had it.
		internal int Deliver(string methodName, object value, bool hasValue, Func<Type, object> argFor = null)
		{
			if (!activeInHierarchy) return 0;
			int n = 0;
			foreach (var c in components.ToList())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				var ms = Engine.FindMethods(c.GetType(), methodName);
				if (ms.Length == 0) continue;
				n++;
				bool Fits(MethodInfo m) => hasValue && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
				var mi = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (argFor != null || Fits(m))) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms[0];
				object[] args = null;
				if (mi.GetParameters().Length == 1)
				{
					var pt = mi.GetParameters()[0].ParameterType;
					var arg = argFor != null ? argFor(pt) : Fits(mi) ? value : null;
					args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				Engine.Guard(() => mi.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null));
			}
			return n;
		}

		public static GameObject Find(string name) => FindOrCreate(name, false);
		internal static GameObject FindOrCreate(string path, bool sceneBuild)
		{
			var parts = path.Trim('/').Split('/');
			// Unity's Find returns only active objects. This search tries active ones first, then
			// falls back to inactive ones.
			if (!sceneBuild && !path.StartsWith("/"))
				foreach (var activeOnly in new[] { true, false })
					foreach (var g in Everything().Where(g => g.name == parts[0] && (!activeOnly || g.activeInHierarchy)).ToList())
					{
						var found = g.transform.Walk(parts.Skip(1), activeOnly);
						if (found != null) return found.gameObject;
					}
			// A lone name that no object holds: null, as Unity (the code tests it: GameObject.Find("GameResultManager") == null).
			if (!sceneBuild && parts.Length == 1 && !Everything().Any(g => g.name == parts[0] && !g.destroyed))
				return null;
			// A path of several names that the search did not find is built here from placeholder
			// objects, reusing a root of that name if one exists. Unity's Find returns null for
			// such a path. A path starting with '/' skips the search and is resolved from the
			// roots only.
			var root = Engine.roots.FirstOrDefault(r => r.name == parts[0] && !r.destroyed) ?? new GameObject(parts[0]) { placeholder = true };
			return root.transform.Walk(parts.Skip(1), false, true).gameObject;
		}
		internal static IEnumerable<GameObject> Everything() => Engine.roots.ToList().SelectMany(r => r.transform.Subtree(true)).Select(t => t.gameObject);
		/// <summary>
		/// Unity throws for a tag missing from its tag list. Here an unknown tag gives null, or an
		/// empty array in the method below.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Everything().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Everything().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
