// Stand-in for iTween (Pixelplacement): tweens position, rotation and values over frames and sends the oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only five of iTween's ease types are here. iTween has many more, such as easeInOutQuad,
	/// spring and easeOutBounce. Any other name given as easetype makes Enum.Parse throw in Launch.
	/// </summary>
	public enum EaseType { easeInQuad, easeInCubic, easeOutSine, easeOutExpo, linear }

	string type;                // "move", "rotate", "look" or "value": a new tween of a type stops the older one (not "value")
	Hashtable args;
	Vector3 from, to;
	float fromValue, toValue;
	float time, delay, elapsed;
	EaseType ease;
	bool begun, paused, done;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "moveadd", args); }
	public static void RotateAdd(GameObject target, Vector3 amount, float time) { Launch(target, "rotate", Hash("amount", amount, "time", time)); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { Launch(target, "look", Hash("looktarget", looktarget, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = true;
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		string kind = type == "moveadd" ? "move" : type;
		if (kind != "value")
			foreach (iTween old in target.GetComponents<iTween>())
				if (old.type == kind || (old.type == "moveadd" && kind == "move")) old.Finish();
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		// Of the keys iTween reads, this stub keeps only time, delay, easetype, speed, the ones
		// named in Begin, and the onupdate and oncomplete callbacks. Other keys iTween takes, such
		// as looptype, islocal and orienttopath, are ignored.
		t.args = args;
		t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		object ease = args["easetype"];
		t.ease = ease == null ? EaseType.easeOutExpo : ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
	}

	void Finish()
	{
		done = true;
		Destroy(this);
	}

	void Begin()
	{
		Transform tr = transform;
		switch (type)
		{
			// Only the position key is read here. A MoveTo given x, y, z or a path, which iTween
			// accepts, throws when the missing args["position"] is unboxed to Vector3.
			case "move": from = tr.position; to = (Vector3)args["position"]; break;
			case "moveadd": from = tr.position; to = from + tr.rotation * (Vector3)args["amount"]; break;
			case "rotate": from = tr.eulerAngles; to = from + (Vector3)args["amount"]; break;
			case "look":
				from = tr.eulerAngles;
				tr.LookAt((Vector3)args["looktarget"]);
				to = tr.eulerAngles;
				tr.eulerAngles = from;
				to = new Vector3(from.x + Turn(from.x, to.x), from.y + Turn(from.y, to.y), from.z + Turn(from.z, to.z));
				break;
			case "value": fromValue = Convert.ToSingle(args["from"]); toValue = Convert.ToSingle(args["to"]); break;
		}
		if (args.ContainsKey("speed") && type != "value") time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		begun = true;
	}

	static float Turn(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

	void Update()
	{
		if (done || paused) return;
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float p = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
		float f = Ease(ease, p);
		if (type == "value")
		{
			float v = fromValue + (toValue - fromValue) * f;
			if (args.ContainsKey("onupdate")) Send("onupdate", v);
		}
		else
		{
			Vector3 now = from + (to - from) * f;
			if (type == "rotate" || type == "look") transform.eulerAngles = now; else transform.position = now;
		}
		if (p >= 1f)
		{
			Finish();
			if (args.ContainsKey("oncomplete")) Send("oncomplete", args["oncompleteparams"]);
		}
	}

	void Send(string callback, object value)
	{
		GameObject target = args[callback + "target"] as GameObject ?? gameObject;
		if (value == null) target.SendMessage((string)args[callback], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)args[callback], value, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType e, float v)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return v * v;
			case EaseType.easeInCubic: return v * v * v;
			case EaseType.easeOutSine: return (float)Math.Sin(v * Math.PI / 2);
			case EaseType.easeOutExpo: return v >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * v);
		}
		return v;
	}

	// iTween's Catmull-Rom path through the points, its ends extended (or joined when the path is closed).
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		Vector3[] pts = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++) pts[i] = path[i].position;
		return PointOnPath(pts, percent);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int n = path.Length;
		Vector3[] v = new Vector3[n + 2];
		Array.Copy(path, 0, v, 1, n);
		v[0] = v[1] + (v[1] - v[2]);
		v[n + 1] = v[n] + (v[n] - v[n - 1]);
		if (v[1] == v[n])
		{
			v[0] = v[n - 1];
			v[n + 1] = v[2];
		}
		int sections = v.Length - 3;
		int cur = Math.Min((int)Math.Floor(percent * sections), sections - 1);
		float u = percent * sections - cur;
		return new Vector3(CatmullRom(v[cur].x, v[cur + 1].x, v[cur + 2].x, v[cur + 3].x, u),
			CatmullRom(v[cur].y, v[cur + 1].y, v[cur + 2].y, v[cur + 3].y, u),
			CatmullRom(v[cur].z, v[cur + 1].z, v[cur + 2].z, v[cur + 3].z, u));
	}

	static float CatmullRom(float a, float b, float c, float d, float u)
	{
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}
}
