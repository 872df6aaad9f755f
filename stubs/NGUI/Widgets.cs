// Stand-in for NGUI (Tasharen's Unity UI kit): widgets, label, sprite, texture, atlas, panel and text list keep their values.
using System.Collections.Generic;
using UnityEngine;

static class NGUIFind
{
	// The first component of type T on the object, without adding one (GetComponent may add to a placeholder).
	internal static T First<T>(Component c) where T : Component
	{
		T[] all = c.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}
}

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	Color mColor = Color.white;
	int mWidth = 100;
	int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	public int depth;

	public void SetDimensions(int w, int h) { width = w; height = h; }

	// Snaps the position to whole pixels and the scale to 1, as NGUI does.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), (float)System.Math.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(ls.x < 0f ? -1f : 1f, ls.y < 0f ? -1f : 1f, 1f);
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	float mFillAmount = 1f;
	public UIAtlas atlas { get; set; }
	public string spriteName { get; set; }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// Also takes the sprite's own size from its atlas when the atlas has it.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp != null) SetDimensions(sp.width, sp.height);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	List<UISpriteData> mSprites = new List<UISpriteData>();
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in mSprites)
			if (sp != null && sp.name == name) return sp;
		return null;
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth;

	// Anchors the panel to the given transform (no layout runs here, so nothing is done).
	public void SetAnchor(Transform t) { }
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	readonly List<string> mParagraphs = new List<string>();

	public void Clear() { mParagraphs.Clear(); UpdateLabel(); }
	public void Add(string text) { mParagraphs.Add(text ?? ""); UpdateLabel(); }

	void UpdateLabel()
	{
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}
