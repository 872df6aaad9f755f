// Stand-in for Unity's legacy Animation (UnityEngine): keeps the playing clip and its time, queues, fires clip events by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationEvent
	{
		public string functionName;
		public float time, floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		// No clip files exist: a clip the model would hold is a blank one of one second.
		public float length { get; internal set; } = 1f;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) => events.Add(evt);
	}

	public class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; }
		public string name => clip.name;
		public float speed = 1f, time, weight = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip.length;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		// The clips the model holds (the component's saved Animations list): a copy shares them, with their events.
		List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> states;
		[NonSerialized] AnimationState current;
		[NonSerialized] readonly List<AnimationState> queue = new List<AnimationState>();

		// A clip the prefab would hold: made blank on first use of its name.
		public AnimationState this[string name]
		{
			// Unity's indexer returns null for a name the component holds no clip for. This one
			// never returns null.
			get
			{
				states ??= new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out var s))
				{
					var c = clips.FirstOrDefault(x => x.name == name);
					if (c == null) clips.Add(c = new AnimationClip { name = name });
					states[name] = s = new AnimationState(c);
				}
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name].clip;
		public System.Collections.IEnumerator GetEnumerator() => clips.ToList().Select(c => this[c.name]).ToList().GetEnumerator();
		public bool isPlaying => current != null;
		public bool IsPlaying(string name) => current != null && current.name == name;

		public bool Play() => clip != null && Play(clip.name);
		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		/// <summary>
		/// Unity returns false when the clip cannot be played, and it stops other states by layer
		/// as PlayMode says. Here the mode is ignored and the result is always true.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (current != s) { if (current != null) current.enabled = false; s.time = 0; }
			current = s; s.enabled = true; queue.Clear();
			return true;
		}
		/// <summary>
		/// Unity blends over fadeLength, which is 0.3 seconds by default. These overloads switch at
		/// once, as Play does.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			if (queue == QueueMode.PlayNow || current == null) { Play(animation); return current; }
			var s = this[animation];
			this.queue.Add(s);
			return s;
		}
		public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => PlayQueued(animation, queue, mode);
		public void Stop() { if (current != null) { current.enabled = false; current.time = 0; } current = null; queue.Clear(); }
		public void Stop(string name) { if (IsPlaying(name)) Stop(); }

		void Update()
		{
			var s = current;
			if (s == null) return;
			float from = s.time, to = from + Time.deltaTime * s.speed, len = s.length;
			var wrap = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip.wrapMode;
			if (to < len || wrap == WrapMode.ClampForever) { s.time = to; Fire(s, from, to); return; }
			Fire(s, from, float.PositiveInfinity);
			// PingPong runs as Loop here, restarting from the clip's start. Unity plays the clip
			// backwards on every other pass.
			if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong)
			{
				s.time = len > 0 ? to % len : 0;
				Fire(s, -1f, s.time);
				return;
			}
			s.enabled = false; s.time = 0;
			if (current == s) current = null;
			if (current == null && queue.Count > 0) { var next = queue[0]; queue.RemoveAt(0); var rest = queue.ToList(); Play(next.name); queue.AddRange(rest); }
		}

		// Events whose time falls in [from, to) go to the object's scripts by SendMessage, with the parameter the method takes.
		void Fire(AnimationState s, float from, float to)
		{
			foreach (var e in s.clip.events.OrderBy(e => e.time).ToList())
			{
				var t = Math.Max(e.time, 0f);
				if (t < from || t >= to || current != s) continue;
				object Arg(Type pt) => pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(string) ? e.stringParameter
					: pt == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
				if (gameObject.Deliver(e.functionName, null, false, Arg) == 0) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length => keys.Length;
		// Linear between keys, held flat outside them.
		public float Evaluate(float time)
		{
			// Unity interpolates with each key's tangents, which Keyframe(time, value) leaves at
			// zero. Between two keys Unity therefore gives an eased curve, not the straight line
			// given here.
			if (keys.Length == 0) return 0;
			var k = keys.OrderBy(x => x.time).ToArray();
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time) return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].value;
		}
	}
}
