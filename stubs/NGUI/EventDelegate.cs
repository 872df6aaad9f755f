// Stand-in for NGUI (Tasharen's Unity UI kit): EventDelegate, the callback lists of buttons, toggles, inputs and tweens.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool isValid { get { return mCallback != null; } }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback) return mCallback != null && mCallback.Equals(obj);
		EventDelegate other = obj as EventDelegate;
		return other != null && (ReferenceEquals(this, other) || (mCallback != null && mCallback.Equals(other.mCallback)));
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

	// NGUI saves an entry as its target and method: Unity's Instantiate points a target inside the copied hierarchy at its copy.
	internal EventDelegate Remap(System.Func<object, object> remap)
	{
		if (mCallback == null || mCallback.Target == null) return this;
		object target = remap(mCallback.Target);
		if (ReferenceEquals(target, mCallback.Target)) return this;
		return new EventDelegate((Callback)System.Delegate.CreateDelegate(typeof(Callback), target, mCallback.Method));
	}

	// Replaces the list's content with this one callback.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	// Runs the list in order as NGUI does: when a callback replaces the entry it came from, the new entry runs next
	// (unless it is the same callback again, which in NGUI would run forever).
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del && !del.Equals(list[i])) continue;
			}
			++i;
		}
	}
}
