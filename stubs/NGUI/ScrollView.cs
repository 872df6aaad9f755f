// Stand-in for NGUI (Tasharen's Unity UI kit): scroll view, drag forwarder and the springs that move a panel or object over frames.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;

	Vector3 mStartPos;

	void Awake() { mStartPos = transform.localPosition; }

	// Back to the top: stops a running spring and puts the view where it started.
	public void ResetPosition()
	{
		SpringPanel sp = NGUIFind.First<SpringPanel>(this);
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPos;
	}
}

public class UIDragScrollView : MonoBehaviour
{
}

// What SpringPanel and SpringPosition share: move the object's local position toward the target each frame
// (NGUIMath.SpringLerp: 1 ms steps of strength/1000 of the way), stop there and call onFinished.
public abstract class UISpring : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected void Update()
	{
		float dt = Time.deltaTime > 1f ? 1f : Time.deltaTime;
		float f = 1f - (float)System.Math.Pow(1.0 - System.Math.Min(1.0, 0.001 * strength), Mathf.RoundToInt(dt * 1000f));
		Vector3 pos = transform.localPosition;
		Vector3 after = pos + (target - pos) * f;
		Vector3 d = after - target;
		bool done = d.x * d.x + d.y * d.y + d.z * d.z < 0.01f;
		if (done) { after = target; enabled = false; }
		transform.localPosition = after;
		if (done && onFinished != null) onFinished();
	}

	protected static T Begin<T>(GameObject go, Vector3 pos, float strength) where T : UISpring, new()
	{
		T sp = NGUIFind.First<T>(go.transform);
		if (sp == null) sp = go.AddComponent<T>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class SpringPanel : UISpring
{
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) { return Begin<SpringPanel>(go, pos, strength); }
}

public class SpringPosition : UISpring
{
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) { return Begin<SpringPosition>(go, pos, strength); }
}
