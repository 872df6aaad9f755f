// Stand-in for NGUI (Tasharen's Unity UI kit): button, event listener, toggle, input, sound and camera; OnClick comes by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color disabledColor = Color.grey;

	Color mDefaultColor = Color.white;
	bool mIsEnabled = true;
	string mNormalSprite;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; UpdateColor(); } }

	// False while the component is disabled or the button was switched off.
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { if (mIsEnabled == value) return; mIsEnabled = value; UpdateColor(); }
	}

	// The sprite shown in the normal state; the object's sprite shows it at once unless the button is off.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = NGUIFind.First<UISprite>(this);
			if (sprite != null && isEnabled) sprite.spriteName = value;
		}
	}

	void UpdateColor()
	{
		UIWidget w = NGUIFind.First<UIWidget>(this);
		if (w != null) w.color = isEnabled ? mDefaultColor : disabledColor;
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = NGUIFind.First<UIEventListener>(go.transform);
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;

	// In a group without optionCanBeNone a toggle cannot be switched off directly, only by another being switched on.
	public bool value
	{
		get { return mIsActive; }
		set { if (group == 0 || value || optionCanBeNone) Set(value); }
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in list.ToArray())
				if (t != null && t != this && t.group == group) t.Set(false);
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle before = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = before; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (mValue == v) return;
			mValue = v;
			if (label == null && gameObject.placeholder)
			{
				// The scene saves the input's label (the UILabel under it); a placeholder input takes that one.
				UILabel[] labels = GetComponentsInChildren<UILabel>(true);
				if (labels.Length > 0) label = labels[0];
			}
			if (label != null) label.text = v;
			Run(onChange);
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public void Submit() { Run(onSubmit); }

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	// Plays the clip through an AudioSource on this object, as NGUITools.PlaySound does through the listener's.
	public void Play()
	{
		if (audioClip == null || volume <= 0.01f) return;
		AudioSource source = NGUIFind.First<AudioSource>(this);
		if (source == null) source = gameObject.AddComponent<AudioSource>();
		source.clip = audioClip;
		source.volume = volume;
		source.Play();
	}
}

public class UICamera : MonoBehaviour
{
	// The layers whose objects receive this camera's touch events.
	public LayerMask eventReceiverMask = -1;
}
