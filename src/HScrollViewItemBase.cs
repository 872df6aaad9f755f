/*
 * Base behaviour for scroll-view items. Subclasses call the protected helpers, which find a child
 * component by a path relative to this item through GetComponentInPath and then set its text,
 * color, sprite, visibility or click handler. SetEnable hides or shows the whole item by toggling
 * its components instead of deactivating the GameObject.
 */
using UnityEngine;

public class HScrollViewItemBase : MonoBehaviour {
	
	public virtual void SetEnable(bool bEnable) {
		// Only the first drag script and the first collider found on this object or its children
		// are toggled, but every sprite, label and button below it is switched. The item stays
		// active while drawing nothing and taking no input.
		this.transform.GetComponentInChildren<UIDragScrollView>().enabled = bEnable;
		this.transform.GetComponentInChildren<BoxCollider>().enabled = bEnable;
		
		UISprite[] uiSprites = this.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite uiSprite in uiSprites) {
			uiSprite.enabled = bEnable;
		}
		
		UILabel[] uiLabels = this.transform.GetComponentsInChildren<UILabel>();
		foreach(UILabel uiLabel in uiLabels) {
			uiLabel.enabled = bEnable;
		}
		
		UIButton[] uiButtons = this.transform.GetComponentsInChildren<UIButton>();
		foreach(UIButton uiButton in uiButtons) {
			uiButton.enabled = bEnable;
		}
	}
	
	protected void SetLabelText(string strPath, string strText) {
		UILabel uiLabel = GetComponentInPath<UILabel>(strPath);
		if(uiLabel == null) return;
		uiLabel.text = strText;
	}
	
	protected void SetLabelColor(string strPath, Color newColor) {
		UILabel uiLabel = GetComponentInPath<UILabel>(strPath);
		uiLabel.color = newColor;
	}
	
	protected void SetSpriteName(string strPath, string spriteName) {
		UISprite uiSprite = GetComponentInPath<UISprite>(strPath);
		if(uiSprite == null) {
			Debug.LogError("HScrollViewItemBase::SetSpriteName() => no component!");
			return;
		}
		uiSprite.spriteName = spriteName;
	}
	
	protected void SetSpriteColor(string strPath, Color newColor) {
		UISprite uiSprite = GetComponentInPath<UISprite>(strPath);
		uiSprite.color = newColor;
	}
	
	protected void SetSpriteEnable(string strPath, bool bEnable) {
		UISprite uiSprite = GetComponentInPath<UISprite>(strPath);
		if(uiSprite != null)
			uiSprite.enabled = bEnable;
	}
	
	/// <summary>
	/// An empty or null path targets this object itself. In both cases a UIButton is added when
	/// none is found, and EventDelegate.Set replaces any earlier onClick delegates instead of
	/// adding to them.
	/// </summary>
	protected void SetOnClickButton(string strPath, EventDelegate.Callback onClickFunction) {
		UIButton uiButton = null;
		if(string.IsNullOrEmpty(strPath)) {
			uiButton = this.transform.GetComponent<UIButton>();
			if(uiButton == null) {
				uiButton = this.gameObject.AddComponent<UIButton>();
			}
		}
		else {
			uiButton = GetComponentInPath<UIButton>(strPath);
			if(uiButton == null) {
				uiButton = this.transform.FindChild(strPath).gameObject.AddComponent<UIButton>();
			}
		}
		EventDelegate.Set(uiButton.onClick, onClickFunction);
	}
	
	protected T GetComponentInPath<T>(string strPath) where T: Component {
		return GlobalUtils.GetComponentInPath<T>(this.transform, strPath);
	}
	
}
