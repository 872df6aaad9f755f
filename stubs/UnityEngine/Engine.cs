// Stand-in for Unity's player loop (UnityEngine): the hook the host and tests drive — settings, scenes, frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
		public static string Setting(string key, string fallback)
		{
			if (Settings.TryGetValue(key, out var v)) return v;
			return Environment.GetEnvironmentVariable("GOH_" + key.ToUpperInvariant()) ?? fallback;
		}

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		// While a builder runs, the components it adds are the scene's or prefab's own, whose saved references get filled.
		public static void RegisterScene(string name, Action build) { scenes[name] = () => { building = true; try { build(); } finally { building = false; } }; }
		internal static bool building;
		public static void LoadScene(string name) { pendingLoads.Add((name, false)); }
		public static bool QuitRequested { get; internal set; }
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		// The app sent to the background (true) or back (false): OnApplicationPause to the scripts of every active object.
		public static void Pause(bool paused) { foreach (var r in Roots) r.BroadcastMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver); }
		public static IEnumerable<GameObject> Roots => roots.Where(g => !g.destroyed).ToList();
		public static string LastOpenedUrl { get; internal set; }
		// Exceptions thrown by game code inside the loop (Unity logs them and goes on; so does this, keeping them here).
		public static readonly List<Exception> Exceptions = new List<Exception>();
		// The host's scene builders mark their objects with this: a scene object behaves as a placeholder (GetComponent<T> adds a missing T).
		public static GameObject SceneObject(string path) { var go = GameObject.FindOrCreate(path, true); go.placeholder = true; return go; }
		// The host's prefab rules name the game scripts a prefab does not hold (the game adds them itself): GetComponent<T> on it and its copies finds none.
		public static void NotHeld(GameObject prefab, params Type[] types) { (prefab.notHeld ??= new HashSet<Type>()).UnionWith(types); }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
		static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		internal static int frameCount;
		internal static double time, realTime;
		internal static string loadedLevelName = "";
		internal static bool inEndOfFrame;

		internal static void LoadLevel(string name, bool additive) { pendingLoads.Add((name, additive)); }

		public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

		public static void Frame()
		{
			frameCount++;
			keysNow.Clear(); keysNow.UnionWith(keysNext); keysNext.Clear();
			var all = AllBehaviours();
			foreach (var b in all) if (!b.started && b.enabledState) { b.started = true; var r = Call(b, "Start"); if (r is System.Collections.IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e); }
			foreach (var b in all) if (b.enabledState && b.started) Call(b, "FixedUpdate");
			Physics.Contacts();
			RunCoroutines(c => c.wait is WaitForFixedUpdate);
			foreach (var b in all) if (b.enabledState && b.started) Call(b, "Update");
			RunInvokes();
			RunCoroutines(Ready);
			foreach (var b in all) if (b.enabledState && b.started) Call(b, "LateUpdate");
			inEndOfFrame = true;
			RunCoroutines(c => c.wait is WaitForEndOfFrame);
			inEndOfFrame = false;
			for (int i = 0; i < pendingDestroy.Count; i++)
				if (pendingDestroy[i].at <= time + 1e-6) { var o = pendingDestroy[i].obj; pendingDestroy.RemoveAt(i--); Object.DestroyNow(o); }
			var loads = pendingLoads.ToList(); pendingLoads.Clear();
			foreach (var (name, additive) in loads)
			{
				if (!additive) foreach (var r in roots.ToList()) if (!r.dontDestroy) Object.DestroyNow(r);
				loadedLevelName = name;
				if (scenes.TryGetValue(name, out var build)) Guard(build); else Debug.LogError("Scene '" + name + "' has no builder");
			}
			time += Time.deltaTime; realTime += Time.unscaledDeltaTime;
		}

		public static void Reset()
		{
			foreach (var r in roots.ToList()) Object.DestroyNow(r);
			roots.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); coroutines.Clear(); invokes.Clear();
			keysNow.Clear(); keysNext.Clear(); Exceptions.Clear(); Resources.cache.Clear();
			frameCount = 0; time = realTime = 0; Time.timeScale = 1; loadedLevelName = ""; QuitRequested = false; LastOpenedUrl = null;
			Random.seed = 0; Social.signedIn = false; Input.touches = new Touch[0]; Input.mousePosition = Vector3.zero;
		}

		static List<Behaviour> AllBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (var r in roots.ToList()) foreach (var t in r.transform.Subtree()) foreach (var c in t.gameObject.components) if (c is Behaviour b) list.Add(b);
			return list;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case null: return true;
				case WaitForSeconds _: return time + 1e-6 >= c.until;
				case WaitWhile w: return !w.predicate();
				case WWW w: return w.isDone;
				case Coroutine _: case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
				default: return true;
			}
		}

		static void RunCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToList())
				if (!c.done && c.frame < frameCount + (inEndOfFrame ? 1 : 0) && ready(c)) c.Step();
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToList())
			{
				if (inv.cancelled || inv.at > time + 1e-6) continue;
				if (inv.rate > 0) inv.at += inv.rate; else inv.cancelled = true;
				if (!inv.owner) { inv.cancelled = true; continue; }
				var m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Guard(() => m.Invoke(inv.owner, BindingFlags.DoNotWrapExceptions, null, null, null));
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e)
			{
				// As Unity's console: the message and the game's frames, not the engine's own.
				Exceptions.Add(e);
				var frames = (e.StackTrace ?? "").Split('\n').Where(l => l.Contains(" at ") && !l.Contains("System.") && !l.Contains("UnityEngine.")).Take(3);
				Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames));
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Type[] bases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };
		// The methods a message reaches: by name on the class or the nearest base declaring it, private ones too, with 0 or 1 parameter.
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var ms)) return ms;
			ms = new MethodInfo[0];
			for (var t = type; ms.Length == 0 && t != null && Array.IndexOf(bases, t) < 0; t = t.BaseType)
				ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length <= 1).ToArray();
			return methods[(type, name)] = ms;
		}
		internal static MethodInfo FindMethod(Type type, string name, int argc) => FindMethods(type, name).FirstOrDefault(m => m.GetParameters().Length == argc);

		internal static object Call(Behaviour b, string name)
		{
			var m = FindMethod(b.GetType(), name, 0);
			object r = null;
			if (m != null) Guard(() => r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null));
			return r;
		}
	}

	internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; public bool cancelled; }
}
