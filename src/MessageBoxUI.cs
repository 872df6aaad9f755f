/*
 * Runs one persistent modal message box with three button layouts: OK only, OK and Cancel, and OK
 * and Quit. Each Show method picks a layout, enables the blocking collider behind the panel and
 * stores the callback object and method names. It also moves the lobby UI camera's event mask to
 * the UI_System layer so only the box takes input. OKClick and CancelClick hide the box, put back
 * the saved event mask and then call the stored method by SendMessage, while tutorial mode moves
 * the box to the UI_0 layer instead.
 */
using UnityEngine;

public class MessageBoxUI : Singleton<MessageBoxUI>
{
	public GameObject m_MessageboxUIRoot = null;
	public UILabel m_Text = null;
	public GameObject OnCancle;
	public GameObject NonCancle;
	public GameObject OnQuit;

	/// <summary>
	/// Target and method names that SendMessage calls when the box is closed; each Show call
	/// overwrites them.
	/// </summary>
	private GameObject m_CallBackObj = null;
	private string m_CallbackFunctionName = null;

	private string m_CallbackCancelName = null;	

	public UIPanel m_rootPanel = null;
	
	/// <summary>
	/// Which button layout is open; it is _OFF after any close.
	/// </summary>
	public enum MESSAGE_STATE
	{
		_OFF = 0,
		_NONCANCLE,
		_ONCANCLE,
		_ONQUIT,
		_MAX
	}

	public MESSAGE_STATE state;

	Vector3 localStartPos;

	/// <summary>
	/// Event mask to restore on close, as a bit mask; Awake starts it as the UI_0 bit.
	/// </summary>
	private int layerMaskToReturn = 0;
	public bool openMessge = false;
	/// <summary>
	/// Keeps the box across scene loads and puts it on the UI_System layer. The panel's local
	/// position is saved so ResetPos can return to it.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		GlobalUtils.MoveToLayer(transform, LayerMask.NameToLayer("UI_System"));

		layerMaskToReturn = 1 << LayerMask.NameToLayer("UI_0");
		openMessge = false;
		localStartPos = m_MessageboxUIRoot.transform.localPosition;
	}
	
	public void SetMsgBoxAnchor(Transform _t)
	{
		if(_t == null)
		{
			Debug.LogError("MessageBox Anchor Transform is Null!");
			return;
		}
		m_rootPanel.SetAnchor(_t);
	}

	/// <summary>
	/// OK-only box. callbackObj may be null, and then closing calls nothing.
	/// </summary>
	public void ShowMessgeBox(string message, GameObject callbackObj = null, string callbackFunc = "")
	{
		OnCancle.SetActive(false);
		NonCancle.SetActive(true);
		
		OnQuit.SetActive(false);

		state = MESSAGE_STATE._NONCANCLE;
		openMessge = true;
		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = true;
		m_MessageboxUIRoot.SetActive(true);
		m_Text.text = message;
		m_CallBackObj = callbackObj;
		m_CallbackFunctionName = callbackFunc;

		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm)
		{
			int epmOld = (int)lm.transform.FindChild("Camera").GetComponent<UICamera>().eventReceiverMask;
			// The old mask is saved only when it is not already UI_System. A second box opened
			// over the first therefore keeps the mask from before the first box, not UI_System.
			if(epmOld != (1 << LayerMask.NameToLayer("UI_System")))
			{
				layerMaskToReturn = epmOld;
			}
			lm.SetUICameraEventMask("UI_System");
		}
	}

	/// <summary>
	/// Result codes with a client-side mapping show the localized text for that key, and codes
	/// without one show the server's message unchanged.
	/// </summary>
	public void ErrorMessage(int resultCode, string defaultMessage, GameObject callbackObj = null, string callbackFunc = "")
	{
		string msg = GogResultMessage.GetMSG(resultCode);
		if (string.IsNullOrEmpty( msg ))
		{
			// GOG에서 정의된 메시지 아님. 백엔드에서 해당 스트링을 내려줌
			ShowMessgeBox(defaultMessage, callbackObj, callbackFunc);
		}
		else
		{
			// GOG 정의
			ShowMessgeBox(GlobalUtils.GetText(msg), callbackObj, callbackFunc);
		}

	}

	public void ShowMessgeBoxOK_Cancle(string message, GameObject callbackObj, string callbackFunc, string callBackCancel = "")
	{
		OnCancle.SetActive(true);
		NonCancle.SetActive(false);

		OnQuit.SetActive(false);

		state = MESSAGE_STATE._ONCANCLE;
		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = true;
		m_MessageboxUIRoot.SetActive(true);
		m_Text.text = message;
		m_CallBackObj = callbackObj;
		m_CallbackFunctionName = callbackFunc;
		m_CallbackCancelName = callBackCancel;

		// While a MatchingTeam instance exists, the box is moved to the UI Root's position instead
		// of its saved local one.
		if( null != EasyFind<MatchingTeam>.instance )
            m_MessageboxUIRoot.transform.position = GameObject.Find("UI Root").transform.position;

		openMessge = true;
		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm)
		{
			int epmOld = (int)lm.transform.FindChild("Camera").GetComponent<UICamera>().eventReceiverMask;
			if(epmOld != (1 << LayerMask.NameToLayer("UI_System")))
			{
				layerMaskToReturn = epmOld;
			}
			lm.SetUICameraEventMask("UI_System");
		}
	}
	
	/// <summary>
	/// Restores position and depths, hides the box and returns the event mask before the callback
	/// runs, so a callback that opens a new box finds this one closed. Depths go back to 30 and 32,
	/// the values SetInGameMessageBox raised.
	/// </summary>
	public void OKClick()
	{
		ResetPos();
		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = false;
		m_MessageboxUIRoot.SetActive(false);
		openMessge = false;
		m_MessageboxUIRoot.GetComponent<UIPanel>().depth = 30;
		OnCancle.GetComponent<UIPanel>().depth = 32;

		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm )	lm.SetUICameraEventMask(layerMaskToReturn);

		state = MESSAGE_STATE._OFF;
		if (null != m_CallBackObj)
		{
			m_CallBackObj.SendMessage(m_CallbackFunctionName, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Same close steps as OKClick, but it calls the cancel method name; during an active tutorial
	/// it also moves the box back to the UI_System layer.
	/// </summary>
	public void CancelClick()
	{
		ResetPos();	
		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = false;
		m_MessageboxUIRoot.SetActive(false);
		openMessge = false;

		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm )	lm.SetUICameraEventMask(layerMaskToReturn);

		state = MESSAGE_STATE._OFF;
		if (null != m_CallBackObj)
		{
			m_CallBackObj.SendMessage(m_CallbackCancelName, SendMessageOptions.DontRequireReceiver);
		}

		if(null != TutorialManager.Instance && 
		   TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT &&
		   TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL)
		{
			TutoReturnLayer();
		}
	}
	
	/// <summary>
	/// Quits the application without hiding the box.
	/// </summary>
	public void QuitClick()
	{
		state = MESSAGE_STATE._OFF;
		GlobalUtils.AppQuit();
	}

	/// <summary>
	/// OK/Cancel box at a given world position, drawn above other panels with depths 101 and 102,
	/// which ResetPos lowers again on close. During an active tutorial it switches to the UI_0
	/// layer, and otherwise this overload leaves the lobby event mask alone.
	/// </summary>
	public void SetInGameMessageBox(Vector3 pos, string message, GameObject callbackObj, string callbackFunc, string callBackCancel)
	{
		OnCancle.SetActive(true);
		NonCancle.SetActive(false);

		OnQuit.SetActive(false);

		state = MESSAGE_STATE._ONCANCLE;
		openMessge = true;
		m_MessageboxUIRoot.transform.position = pos;
		m_MessageboxUIRoot.GetComponent<UIPanel>().depth = 101;
		OnCancle.GetComponent<UIPanel>().depth = 102;

		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = true;
		m_MessageboxUIRoot.SetActive(true);
		m_Text.text = message;
		m_CallBackObj = callbackObj;
		m_CallbackFunctionName = callbackFunc;
		m_CallbackCancelName = callBackCancel;

		if(null != TutorialManager.Instance && 
		   TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT &&
		   TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL)
		{
			TutoLayerMaskChange();			
		}
	}

	/// <summary>
	/// Puts the box on UI_0 and points the lobby camera's events at UI_0, saving the old mask under
	/// the same rule as the Show methods.
	/// </summary>
	public void TutoLayerMaskChange()
	{
		GlobalUtils.MoveToLayer(transform, LayerMask.NameToLayer("UI_0"));

		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm)
		{
			int epmOld = (int)lm.transform.FindChild("Camera").GetComponent<UICamera>().eventReceiverMask;
			if(epmOld != (1 << LayerMask.NameToLayer("UI_System")))
			{
				layerMaskToReturn = epmOld;
			}
			lm.SetUICameraEventMask("UI_0");
		}
	}

	public void TutoReturnLayer()
	{
		GlobalUtils.MoveToLayer(transform, LayerMask.NameToLayer("UI_System"));
	}


	public void ShowMessageBoxOK_Quit(string message, GameObject callbackObj, string callbackFunc)
	{
		if( null != EasyFind<MatchingTeam>.instance )
            m_MessageboxUIRoot.transform.position = GameObject.Find("UI Root").transform.position;
		else
			ResetPos();

		state = MESSAGE_STATE._ONQUIT;
		OnCancle.SetActive(false);
		NonCancle.SetActive(false);
		
		OnQuit.SetActive(true);

		m_MessageboxUIRoot.transform.parent.GetComponent<BoxCollider>().enabled = true;
		m_MessageboxUIRoot.SetActive(true);
		m_Text.text = message;
		m_CallBackObj = callbackObj;
		m_CallbackFunctionName = callbackFunc;

		openMessge = true;
		LobbyManager lm = Singleton<StaticObject>.Instance.lobbyManager;
		if (null != lm)
		{
			int epmOld = (int)lm.transform.FindChild("Camera").GetComponent<UICamera>().eventReceiverMask;
			if(epmOld != (1 << LayerMask.NameToLayer("UI_System")))
			{
				layerMaskToReturn = epmOld;
			}
			lm.SetUICameraEventMask("UI_System");
		}
	}
	
	/// <summary>
	/// Parents the box under the scene's UI Root at zero offset and unit scale. It also adds the
	/// UI_System bit to that camera's culling mask so the box is drawn, and the &amp; 31 keeps the
	/// shift within the 32 layers.
	/// </summary>
	public void SetInGameMessageBox()
	{
		Transform UIRoot = GameObject.Find("UI Root").transform;

		UIRoot.Find("Camera").GetComponent<Camera>().cullingMask |= (1 << (LayerMask.NameToLayer("UI_System") & 31));
		transform.parent = UIRoot;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Returns the panel to the local position saved in Awake and restores the default depths for
	/// all three button groups.
	/// </summary>
	void ResetPos()
	{
		m_MessageboxUIRoot.transform.localPosition = localStartPos;
		m_MessageboxUIRoot.GetComponent<UIPanel>().depth = 30;
		OnCancle.GetComponent<UIPanel>().depth = 32;
		NonCancle.GetComponent<UIPanel>().depth = 32;
		OnQuit.GetComponent<UIPanel>().depth = 32;
	}
}
