// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): lifecycle, coroutines, Invoke, messages.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		internal override bool dead => destroyed || go == null;
		public Transform transform => go?.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
		internal virtual void Destroyed() { destroyed = true; }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		[NonSerialized] internal bool awoken, enabledState, started;
		public bool enabled { get => enabledValue; set { if (enabledValue == value) return; enabledValue = value; if (go != null) Reconcile(); } }
		public bool isActiveAndEnabled => enabledState;
		internal void Reconcile()
		{
			if (destroyed) return;
			if (!awoken && go.activeInHierarchy) { awoken = true; Engine.Call(this, "Awake"); }
			bool should = go.activeInHierarchy && enabledValue && !destroyed;
			if (should && !enabledState) { enabledState = true; Engine.Call(this, "OnEnable"); }
			else if (!should && enabledState) { enabledState = false; Engine.Call(this, "OnDisable"); }
			if (!go.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
		}
		internal override void Destroyed()
		{
			if (destroyed) return;
			if (enabledState) { enabledState = false; Engine.Call(this, "OnDisable"); }
			if (this is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
			if (awoken) Engine.Call(this, "OnDestroy");
			destroyed = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethods(GetType(), methodName).FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? Engine.FindMethods(GetType(), methodName).FirstOrDefault();
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Start((IEnumerator)m.Invoke(this, System.Reflection.BindingFlags.DoNotWrapExceptions, null, args, null), methodName);
		}
		Coroutine Start(IEnumerator routine, string name)
		{
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this, routine = routine, name = name };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines) if (c.owner == this && c.routine == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (c.owner == this && c.name == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.Stop(); }

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
			=> Engine.invokes.Add(new Invocation { owner = this, method = methodName, at = Engine.time + Math.Max(time, 0f), rate = repeatRate });
		public void CancelInvoke() { foreach (var i in Engine.invokes) if (i.owner == this) i.cancelled = true; }
		public void CancelInvoke(string methodName) { foreach (var i in Engine.invokes) if (i.owner == this && i.method == methodName) i.cancelled = true; }
		public bool IsInvoking() => Engine.invokes.Any(i => i.owner == this && !i.cancelled);
		public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == this && i.method == methodName && !i.cancelled);
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	/// <summary>
	/// Unlike Unity, where WaitWhile is a CustomYieldInstruction and therefore an IEnumerator, this
	/// one is a plain YieldInstruction. Coroutine.Step keeps it as the wait rather than starting it
	/// as a nested routine, and Engine.Ready resumes the coroutine once the predicate returns
	/// false.
	/// </summary>
	public sealed class WaitWhile : YieldInstruction { internal readonly Func<bool> predicate; public WaitWhile(Func<bool> predicate) { this.predicate = predicate; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
		internal Coroutine parent;

		internal void Stop() { done = true; }
		// Runs the routine to its next yield and records what it waits for.
		internal void Step()
		{
			if (done) return;
			if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
			bool more = false, failed = true;
			Engine.Guard(() => { more = routine.MoveNext(); failed = false; });
			if (done) return;
			if (failed || !more) { Finish(); return; }
			frame = Engine.frameCount;
			wait = routine.Current;
			if (wait is WaitForSeconds w) until = Engine.time + w.seconds;
			else if (wait is IEnumerator e) { var child = new Coroutine { owner = owner, routine = e, parent = this }; wait = child; Engine.coroutines.Add(child); child.Step(); }
			else if (wait is Coroutine c) { if (c.done) wait = null; else c.parent = this; }
		}
		void Finish()
		{
			done = true;
			if (parent != null && !parent.done && parent.wait == this) { parent.wait = null; parent.Step(); }
		}
	}
}
