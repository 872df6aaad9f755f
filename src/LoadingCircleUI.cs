/*
 * Shows a loading indicator of six dots that light up one after another. While it is shown, it
 * narrows the UI camera's event mask to the UI_System layer so that other UI ignores clicks. The
 * object survives scene loads, sits on the UI_System layer and starts hidden, and click blocking
 * needs SetUICamera to have been called.
 */
using UnityEngine;

public class LoadingCircleUI : MonoBehaviour {
	
	UISprite[] dot;
	bool mbActive = false;
	
	/// <summary>
	/// Starts at the last dot so that the first step wraps to dot 0. The index is kept across
	/// SetActive calls.
	/// </summary>
	private int curDotIndex = 5;
	public float timeInterval = 0.22f;
	
	public UICamera uiCam;
	public LayerMask eventLayerMaskToReturn;
	GameObject panel;
	float timer;
	
	// Use this for initialization
	void Awake() {
		DontDestroyOnLoad(this.gameObject);
		
		dot = new UISprite[6];
		for(int i = 0; i < 6; ++i) {
			dot[i] = this.transform.FindChild("Panel/Sprite_dot" + (i+1).ToString()).GetComponent<UISprite>();
			SetActiveDot(i, false);
		}
		GlobalUtils.MoveToLayer(this.transform, LayerMask.NameToLayer("UI_System"));
		SetActive(false);
	}
	
	public void SetUICamera(UICamera uiCamera) {
		uiCam = uiCamera;
		eventLayerMaskToReturn = (1 << LayerMask.NameToLayer("UI_0"));
	}
	
	public void SetActive(bool bActive) {
		mbActive = bActive;
		if(!bActive) {
			SetActiveDot(curDotIndex, false);
		}
		if(panel == null) {
			panel = this.transform.FindChild("Panel").gameObject;
		}
		panel.SetActive(bActive);
		GlobalUtils.DebugLog("Loading Circle Active " + panel.activeSelf);
		SetEnableClick(!bActive);
	}

	void Update () {
		
		if(!mbActive) return;
		
		// The timer only grows in the else branch, so each step takes timeInterval plus about one
		// frame. The index wraps from 5 back to 0.
		if(timer >= timeInterval) {
			timer = 0f;
			SetActiveDot(curDotIndex, false);
			curDotIndex += 1;
			if(curDotIndex >= 6) curDotIndex = 0;
			SetActiveDot(curDotIndex, true);
		}
		else {
			timer += Time.deltaTime;
		}
		
	}
	
	/* show or hide the given dot
	 * a shown dot is opaque white, a hidden dot fully transparent
	 * @param index: dot number
	 * @param bActive: true shown, false hidden.  
	 */
	public void SetActiveDot(int index, bool bActive) {
		// Each change fades over 0.09 seconds, so switching dots is not instant.
		TweenColor.Begin(dot[index].gameObject, 0.09f, (bActive)? Color.white : new Color(1f, 1f, 1f, 0f));
	}
	
	private void SetEnableClick(bool bEnable) {
		if(uiCam != null) {
			if(!bEnable) {
				// The mask is saved only when it is not already UI_System, so activating twice
				// cannot overwrite the saved mask. On release the saved mask is restored unless a
				// message box is open.
				if(uiCam.eventReceiverMask != 1 << LayerMask.NameToLayer("UI_System")) {
					eventLayerMaskToReturn = uiCam.eventReceiverMask;
					uiCam.eventReceiverMask = (1 << LayerMask.NameToLayer("UI_System"));
				}
			}
			else {
				if(uiCam.eventReceiverMask == (1 << LayerMask.NameToLayer("UI_System"))) {
					if(Singleton<MessageBoxUI>.Instance.openMessge == false)
					GlobalUtils.UICameraLayerSet(uiCam, eventLayerMaskToReturn);
				}
			}
		}
	}
}
