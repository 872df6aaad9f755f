/*
 * Runs the lobby settings panel. Start localizes labels, binds each button of the mobile layout,
 * hides the TV layout, restores the sound toggle from PlayerPrefs and picks the community link by
 * system language. Buttons open child popups under this object, start account withdrawal through a
 * confirm box, switch between normal and VR cameras, or open external pages. Coupon entry posts to
 * the server and locks its buttons until a reply arrives or a ten-second timer unlocks them.
 * OpenSetting tracks whether the panel is shown: it is set on enable and cleared by
 * CloseSettingbox.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using LitJson;
public class SettingManager : HLobbyUIBase
{
    /// <summary>
    /// Popup instance created by OpenRating and destroyed by CloseRating.
    /// </summary>
    GameObject ratingPopup;
    /// <summary>
    /// Becomes true in OnEnable and false in CloseSettingbox.
    /// </summary>
    public bool OpenSetting = false;
    public bool isOpenRating = false;

	public override void InitialSetup(LobbyManager lobbyManager)
	{
        // Calls after the first setup are ignored.
        if (mInitialized) return;
		base.InitialSetup(lobbyManager);
	}

	void Start()
	{
		Transform settingPanel = transform.Find("Setting_Mobile");

		// temp language apply.
		settingPanel.Find("Title_Label").GetComponent<UILabel>().text = ("t_setting_title");

        transform.Find("Setting_TV").gameObject.SetActive(false);

        EventDelegate.Set(settingPanel.Find("Btns/03_Leave").GetComponent<UIButton>().onClick, RemoveMembershipInfo);
        EventDelegate.Set(settingPanel.Find("Btns/01_Sounds").GetComponent<UIToggle>().onChange, SoundToggle);
        EventDelegate.Set(settingPanel.Find("Btns/04_Info").GetComponent<UIButton>().onClick, OpenRating);
        EventDelegate.Set(settingPanel.Find("Btns/05_CameraMode").GetComponent<UIButton>().onClick, ChangeCameraMode);
        EventDelegate.Set(settingPanel.Find("Btns/06_FAQ").GetComponent<UIButton>().onClick, OpenFAQ);
        EventDelegate.Set(settingPanel.Find("Btns/07_ServiceCenter").GetComponent<UIButton>().onClick, OpenServiceCenter);
        EventDelegate.Set(settingPanel.Find("Btns/08_COUPON").GetComponent<UIButton>().onClick, OpenCouponInput);
        EventDelegate.Set(settingPanel.Find("Btns/11_ID").GetComponent<UIButton>().onClick, OpenMyID);

        SetButton("Setting_Mobile/Btns/99_CloseBtn", CloseSettingbox);

        SetLabelText("Setting_Mobile/Btns/01_Sounds/Label", "t_Sound_Setting");
		SetLabelText("Setting_Mobile/Btns/03_Leave/Label", "t_setting_withdraw");
        SetLabelText("Setting_Mobile/Btns/04_Info/Label", "t_Rating_Category");
        SetLabelText("Setting_Mobile/Btns/08_COUPON/Label", "t_setting_coupon");
        SetLabelText("Setting_Mobile/Btns/06_FAQ/Label", "F A Q");
        SetLabelText("Setting_Mobile/Btns/07_ServiceCenter/Label", "t_service_Center");
		SetLabelText("Setting_Mobile/Btns/11_ID/Label", "t_Setting_Myid");

		// A missing key defaults to 1, sound on. A stored 0 means muted and turns the toggle on,
		// matching SoundToggle, where a checked toggle mutes.
		int gameSoundOff = PlayerPrefs.GetInt(Singleton<StaticObject>.Instance.SoundSetKey, 1);
		if( gameSoundOff == 0 )
		{
			transform.Find("Setting_Mobile/Btns/01_Sounds").GetComponent<UIToggle>().value = true;
		}

        // The camera mode button is shown only when GlobalUtils.UseCameraVR returns true.
        transform.Find("Setting_Mobile/Btns/05_CameraMode").gameObject.SetActive(GlobalUtils.UseCameraVR());
        

		// On non-Korean systems the rating button is hidden and the notice button opens a social
		// page. On Korean systems the rating button is shown and the notice button opens the
		// community page.
		if (Application.systemLanguage != SystemLanguage.Korean)
		{
			transform.Find("Setting_Mobile/Btns/04_Info").gameObject.SetActive(false);
            EventDelegate.Set(settingPanel.Find("Btns/09_Notice").GetComponent<UIButton>().onClick, OpenFacebook);
            SetLabelText("Setting_Mobile/Btns/09_Notice/Label", "t_facebook_page");
        }
		else
		{
			transform.Find("Setting_Mobile/Btns/04_Info").gameObject.SetActive(true);
            EventDelegate.Set(settingPanel.Find("Btns/09_Notice").GetComponent<UIButton>().onClick, OpenMobirum);
            SetLabelText("Setting_Mobile/Btns/09_Notice/Label", "t_mobirum_community");
        }
	}


	void OnEnable()
	{
		OpenSetting = true;
    }

	void Update()
	{
	}

	/**
	 *	public Method.
	 */

	public void CloseSettingbox()
	{
		OpenSetting = false;
		// Hiding the object closes the panel. Start does not run again when the panel is reshown,
		// so the button bindings persist.
		gameObject.SetActive(false);
	}

	public void RemoveMembershipInfo()
	{
		string message = "t_lobby_confirm_remove_account";
		// The confirm box invokes UserWithdrawReq or UserWithdrawCancel on this GameObject by
		// name, so these private methods must keep those names.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle(message, gameObject, "UserWithdrawReq", "UserWithdrawCancel");

	}

	/**
	 *	private Method.
	 */

	private void UserWithdrawReq()
	{
		CloseSettingbox();
		// Closes the panel first, then hands the withdrawal request to the lobby home.
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.UserWithdrawReq();
	}

	private void UserWithdrawCancel()
	{
	}

	private void SoundToggle()
	{
		// A checked toggle means sound off: it pauses and silences the audio listener and stores
		// 0. Unchecked resumes at full volume and stores 1, the value Start reads back.
		if (UIToggle.current.value)
		{
			AudioListener.pause = true;
			AudioListener.volume = 0f;
            PlayerPrefs.SetInt(Singleton<StaticObject>.Instance.SoundSetKey, 0);
		}
		else
		{
			AudioListener.pause = false;
			AudioListener.volume = 1f;
            PlayerPrefs.SetInt(Singleton<StaticObject>.Instance.SoundSetKey, 1);
        }
	}

	private void OpenRating()
	{
        // Instantiates the popup under this panel at its local origin with unit scale. ratingPopup
        // keeps it for CloseRating.
        GameObject pop = GameObject.Instantiate(Resources.Load("Prefab/UI_renewal/ReviewRating_popup")) as GameObject;
        pop.transform.parent = transform;
        pop.transform.localPosition = Vector3.zero;
        pop.transform.localScale = Vector3.one;
        ratingPopup = pop;

        UISprite SP_icon = pop.transform.Find("Main_BG/Rating_BG/age").GetComponent<UISprite>();
        UILabel Label_Info = pop.transform.Find("Title_BG/Label").GetComponent<UILabel>();
        Label_Info.text = GlobalUtils.GetText("t_Rating_Category");

        SP_icon.spriteName = "15";
        isOpenRating = true;

        UIButton OK_Btn = pop.transform.Find("Main_BG/OK_Btn").GetComponent<UIButton>();
        EventDelegate.Set(OK_Btn.onClick, CloseRating);
    }

    public void CloseRating()
    {
        isOpenRating = false;
        Destroy(ratingPopup);
    }
    
	private void OpenFAQ()
	{
		Application.OpenURL("http://support.example/faq/list_view/goh");
	}

	private void OpenServiceCenter()
	{
		Application.OpenURL("http://support.example/qna/list_view/goh");
	}
    
	private void OpenMobirum()
	{
		// English systems get one community link and all other languages get another.
		if (Application.systemLanguage == SystemLanguage.English)
			Application.OpenURL("http://www.mobirum.com/gunsofheroes");
		else
			Application.OpenURL("http://cafe.naver.com/gunsofheroes");
	}

	private void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com/GunsofHeroes");
	}
	private void ChangeCameraMode()
	{
		// Falls back to the lobby manager from StaticObject when InitialSetup has not set one.
		if (null == mLobbyManager)
		{
			mLobbyManager = Singleton<StaticObject>.Instance.lobbyManager;	
		}

		//시네 -> VR
		if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_NORMAL)
		{
			Singleton<StaticObject>.Instance.SetCameraMode(StaticObject.CAMERA_MODE.MODE_VR);

			mLobbyManager.SetVRCamera();


			GameObject cursor = GameObject.Find("OutGameCursor");
			if (null == cursor)
			{
				// Reuses a cursor found by name and creates one under this panel's parent only
				// when none exists.
				cursor = GlobalUtils.CreateInstObject("Prefab/UI/OutGameCursorUI", "OutGameCursor", transform.parent);	
			}
			
			cursor.GetComponent<OutGameCursor>().SetCameraMode();
			cursor.GetComponent<OutGameCursor>().SetCursorCenter(0.25f);

			//카메라 마스크 변경
			Camera MonoCamera = GameObject.Find("Lobby_Main/Camera").GetComponent<Camera>();
			var camera_R = GameObject.Find("Lobby_Main/Camera/Camera_R").GetComponent<Camera>();
			// The right-eye camera copies the main camera's culling mask, so both render the same
			// layers.
			camera_R.cullingMask = MonoCamera.cullingMask;
		}
		//VR -> 시네
		else if(Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
		{
			Singleton<StaticObject>.Instance.SetCameraMode(StaticObject.CAMERA_MODE.MODE_NORMAL);

			mLobbyManager.SetNorCamera();

			GameObject cursor = GameObject.Find("OutGameCursor");
			if (cursor)
			{
				// Leaving VR removes the out-game cursor.
				Destroy(cursor);
			}
		}

		// The label shows what GetNextCameraModeStr returns after the switch.
		this.transform.Find("Setting_Mobile/Btns/05_CameraMode/Label").GetComponent<UILabel>().text = Singleton<StaticObject>.Instance.GetNextCameraModeStr();
	}
	private void OpenCouponInput()
	{
		// The popup is named CouponInput under this panel, and the button bindings and every later
		// Find rely on that path.
		GameObject inputObj = GlobalUtils.CreateInstObject("Prefab/UI_renewal/Coupon_popup", "CouponInput", transform);
		SetButton("CouponInput/X_Btn", CloseCouponWindow);
		SetButton("CouponInput/OK_Btn", CouponInputOK);

		SetLabelText("CouponInput/Main_BG/ExLabel", "t_CouponInput");
	}
	private void CloseCouponWindow()
	{
		GameObject inputObj = transform.Find("CouponInput").gameObject;
		Destroy(inputObj);

		// Closing the coupon window also hides the whole settings panel.
		gameObject.SetActive(false);
	}
	private void CouponInputOK()
	{
		string coupon = transform.Find("CouponInput/Main_BG/Input_BG/Input_label").GetComponent<UILabel>().text;

		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
		// Both buttons lose their colliders while the request is pending, which blocks a second
		// submit or a close.
		transform.Find("CouponInput/X_Btn").GetComponent<BoxCollider>().enabled = false;
		transform.Find("CouponInput/OK_Btn").GetComponent<BoxCollider>().enabled = false;

		// The code is upper-cased before sending. For example, "ab12" becomes "AB12".
		coupon = coupon.ToUpper();

		//ChangeCoupon
		GOGWebMsg msg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string UserAccessKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL()+"GOG/coupon/regist/" + userSN + "/" + UserAccessKey);
		msg.SetCallbackInfo(this.gameObject, "CouponRegistOK", "CouponRegistFail");
		msg.AddKeyValue("szCouponCode", coupon);

		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(msg, GOGNetwork.WebMessageType.POST);

		// If no reply arrives within 10 seconds, ReqCouponCheckServer hides the loading circle and
		// unlocks the buttons. Both reply callbacks cancel this timer.
		Invoke("ReqCouponCheckServer", 10);
	}
	private void ReqCouponCheckServer()
	{
		// Does nothing when the panel has already been hidden.
		if (gameObject.activeSelf)
		{
			GameObject inputWindow = transform.Find("CouponInput").gameObject;
			if (null != inputWindow)
			{
				Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
				transform.Find("CouponInput/X_Btn").GetComponent<BoxCollider>().enabled = true;
				transform.Find("CouponInput/OK_Btn").GetComponent<BoxCollider>().enabled = true;
			}
		}
	}
	private void CouponRegistOK(WWW www)
	{
		CancelInvoke("ReqCouponCheckServer");

        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		transform.Find("CouponInput/X_Btn").GetComponent<BoxCollider>().enabled = true;
		transform.Find("CouponInput/OK_Btn").GetComponent<BoxCollider>().enabled = true;

		JsonData jResult = LitJson.JsonMapper.ToObject(www.text);
		int resultCode = JsonUtil.GetSafeInt32(jResult, "result");
		// Codes 102 and 901 to 903 replace the server message with localized text. Any other
		// failure shows the server message as is.
		if (resultCode != 1)
		{
			string serverString = JsonUtil.GetSafeString(jResult, "message");
			string message = serverString;
			switch (resultCode)
			{
			case 102:
				message = GlobalUtils.GetText("t_Nickname_Banword_desc");
				break;
			case 901:
				message = GlobalUtils.GetText("t_coupon_notexists");
				break;
			case 902:
				message = GlobalUtils.GetText("t_coupon_aleadyreward");
				break;
			case 903:
				message = GlobalUtils.GetText("t_coupon_aleadysametype ");
				break;
			}
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox(message);
		}
		else
		{
			// Reward entries are only logged here. The method then calls StaminaTime, shows a
			// confirmation and closes the coupon window, which also hides the panel.
			JsonData jList = JsonUtil.GetSafeJsonObj(jResult, "list");
			GlobalUtils.DebugLog("list Count : " + jList.Count);
			for (int i = 0; i < jList.Count; i++)
			{
				int itemType = JsonUtil.GetSafeInt32(jList[i], "RewardItemType");
				int itemSN = JsonUtil.GetSafeInt32(jList[i], "RewardItemSN");
				GlobalUtils.DebugLog("Use Coupon itemType :" + itemType + " , ItemSn :" + itemSN);
			}
            Singleton<UserManager>.Instance.StaminaTime();
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_coupon_reward_mail");
			CloseCouponWindow();
		}
	}
	private void CouponRegistFail(WWW www)
	{
		CancelInvoke("ReqCouponCheckServer");

        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		transform.Find("CouponInput/X_Btn").GetComponent<BoxCollider>().enabled = true;
		transform.Find("CouponInput/OK_Btn").GetComponent<BoxCollider>().enabled = true;


		JsonData jResult = LitJson.JsonMapper.ToObject(www.text);
		int resultCode = JsonUtil.GetSafeInt32(jResult, "result");
		// Only result 0 shows the raw response. Other codes end with just the buttons unlocked and
		// the loading circle hidden.
		if (resultCode == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Coupon Failed : " + www.text);
		}
    }

    #region ID copy
    public void OpenMyID()
    {
        // Shows the stored user ID in a plain message box.
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox(Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserID);
    }
    #endregion
}
