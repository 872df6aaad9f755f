/*
 * Drives the title screen through login and data loading as a state machine. Methods and server
 * callbacks set m_CurIntroStatus, and Update starts that state's work once, when it differs from
 * m_LastStatus. The usual path runs from the logo fade to the version check, sign-in, the login
 * request, a tap to start, a chain of table and friend downloads, then user info and character
 * loads, ending in the prologue or the lobby. Requests are GOGWebMsg objects sent through the
 * shared GOGNetwork component, with reply handlers given as method names of this class. Results go
 * into shared singletons such as StaticObject's AppMainInfo, UserManager and Tablesmanager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class IntroManager : MonoBehaviour
{
    /// <summary>
    /// Steps of the intro sequence. DONE_LOADING has no case in Update, so setting it starts no
    /// further work there.
    /// </summary>
    private enum IntroStatus
    {
        NONE,
        SERVER_STATUS,
        SERVER_VER,
        SNS_CONTROLLER,
        LOGIN,
        STATIC_DATALOAD,
        USERINFO_LOAD,
        CHARACTOR_LOAD,
        DONE_LOADING,
    }

    private UILabel m_infoLabel;
	public GameObject m_NickNameUI;
	private AuthLogIn.USER_TYPE authUserType;

    private UITexture bgTexture;
    private UITexture logoTexture;

    /// <summary>
    /// The state requested by the flow; changing it is how each step hands over to the next.
    /// </summary>
    private IntroStatus m_CurIntroStatus;
    /// <summary>
    /// The state Update last acted on. While it equals m_CurIntroStatus, Update does nothing;
    /// RetryCurrentStatus clears it so that Update runs the current state again.
    /// </summary>
    private IntroStatus m_LastStatus;
    /// <summary>
    /// Reset at the start of StaticDataProcess and set only by StaticDataLoadFail; it stops that
    /// coroutine after the first request fails.
    /// </summary>
    private bool m_StaticDataLoadFailed;

    private GameObject clauses;
    public GameObject grbsprite;
    public GameObject goAge;
    public GameObject touchtostart;
    public UILabel serverstatus;

    /// <summary>
    /// Store page address filled in by ServerVerCallOk and opened by OpenStore; it stays empty
    /// until a version check reply has been handled.
    /// </summary>
    private string marketURL = string.Empty;

    /// <summary>
    /// The sound setting defaults to 1 when it has never been saved; a stored 0 pauses and silences
    /// the AudioListener.
    /// </summary>
    void Awake()
    {
        GlobalUtils.SER_URL();
        //check audio setter's pause and volum..
        if (0 == PlayerPrefs.GetInt(Singleton<StaticObject>.Instance.SoundSetKey, 1))
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }

    }
    void Start()
    {
        // Each camera step below is guarded on _camera being non-null.
        Camera _camera = transform.FindChild("UICamera").GetComponent<Camera>();
		if (_camera != null)
			GlobalUtils.CameraLayerModi(_camera, "UI04", 1);

        if (_camera != null)
        {
            // ORs the UI_System layer bit into the event mask and keeps the existing bits. For
            // example, if UI_System were layer 9, the mask would gain 1 << 9 = 512.
            UICamera ui = _camera.GetComponent<UICamera>();
            if (ui != null)
                ui.eventReceiverMask |= 1 << LayerMask.NameToLayer("UI_System");
        }

        bgTexture = transform.FindChild("MenuUIs/0.0_Title/0_Sprite_BG").GetComponent<UITexture>();
        // The public fields serverstatus and touchtostart are reassigned from the hierarchy here,
        // so any inspector values for them are replaced.
        serverstatus = transform.FindChild("MenuUIs/0.0_Title/server_status_label").GetComponent<UILabel>();
        serverstatus.text = string.Empty;

        touchtostart = transform.FindChild("MenuUIs/0.0_Title/TouchToStart").gameObject;
        // Stays hidden until LoginCallOk gets a successful login result.
        touchtostart.SetActive(false);


        bgTexture.mainTexture = Resources.Load("Temp/UI_Textures/UI_Title_MB") as Texture2D;
        // Only a Korean system language shows grbsprite and goAge; every other language hides
        // them.
        if (Application.systemLanguage != SystemLanguage.Korean)
        {
            grbsprite.SetActive(false);
            goAge.SetActive(false);
        }
        else
        {
            grbsprite.SetActive(true);
            goAge.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This check sits before the state guard below, so the quit prompt opens in any state.
        // CallQuit and CallQuitCancel are method names on this object, handed to the message box.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
                Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("게임 종료", gameObject, "CallQuit", "CallQuitCancel");
            else
                Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("Quit Game", gameObject, "CallQuit", "CallQuitCancel");
        }

        // A state's work starts once per entry. After the switch, m_LastStatus records the state,
        // so later frames return here until a new state is set or RetryCurrentStatus clears
        // m_LastStatus.
        if (m_CurIntroStatus == m_LastStatus)
            return;

        switch (m_CurIntroStatus)
        {
            case IntroStatus.NONE:
                break;
            case IntroStatus.SERVER_STATUS:
                // SERVER_STATUS is reached only through ServerStatusCheck; it fetches the status
                // file before the version check.
                StartCoroutine(ServerStatusProcess());
                break;
            case IntroStatus.SERVER_VER:
                    ServerCheckProcess(this.gameObject, "ServerVerCallOk", "ServerVerCallFail");
                break;
            case IntroStatus.SNS_CONTROLLER:
                {
                    // An object named AuthLogIn must exist in the scene. After Init, the flow
                    // waits in this state until UserSignInSuc moves it to LOGIN.
                    GameObject authLogIn = GameObject.Find("AuthLogIn");
                    authLogIn.GetComponent<AuthLogIn>().Init();
                }
                break;
            case IntroStatus.LOGIN:
                GameLoginProcess(this.gameObject, "LoginCallOk", "LoginCallFail");
                break;
            case IntroStatus.STATIC_DATALOAD:
                StartCoroutine(StaticDataProcess()); //static 데이터 로드 
                break;
            case IntroStatus.USERINFO_LOAD:
                LoadUserInfo(this.gameObject, "LoadUserInfoCallOK", "LoadUserInfoCallFail"); //유저 정보 로드
                break;
            case IntroStatus.CHARACTOR_LOAD:
                LoadMyCharactor(this.gameObject, "LoadMyCharactorOK", "LoadMyCharactorFail"); //캐릭터 정보 로드
                break;
        }

        m_LastStatus = m_CurIntroStatus; //마지막 상태 갱신
    }

    /// <summary>
    /// Stores the sign-in type, which GameLoginProcess uses to choose the user fields. It then
    /// switches to LOGIN through WaitNextFrame rather than directly.
    /// </summary>
    public void UserSignInSuc(AuthLogIn.USER_TYPE aut)
    {
        authUserType = aut;
        StartCoroutine(WaitNextFrame());
    }

    IEnumerator WaitNextFrame()
    {
        // Waits for the next fixed-update step before setting LOGIN, so the state change is seen
        // by a later Update, not during the sign-in call.
        yield return new WaitForFixedUpdate();
        m_CurIntroStatus = IntroStatus.LOGIN;
    }

    /// <summary>
    /// Parks the state at NONE and shows the logo. The TweenAlpha finish handler then starts the
    /// version check and hides the logo, so the sequence proceeds once the fade completes.
    /// </summary>
    public void ShowLogo()
    {
        m_CurIntroStatus = IntroStatus.NONE;
        logoTexture = transform.FindChild("MenuUIs/0.0_Title/1_Sprite_LOGO").GetComponent<UITexture>();
        logoTexture.gameObject.GetComponent<TweenAlpha>().SetOnFinished(delegate()
        {
            CheckServerState();
            logoTexture.gameObject.SetActive(false);
        });
        
        logoTexture.gameObject.SetActive(true);
    }

    public void CheckServerState()
    {
        m_CurIntroStatus = IntroStatus.SERVER_VER;
    }

    public void ServerStatusCheck()
    {
        m_CurIntroStatus = IntroStatus.SERVER_STATUS;
    }

    IEnumerator ServerStatusProcess()
    {
        WWW www = new WWW("http://game-server.example/GOH/serverinfo.json");

        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            ServerStatusFail(www);
        else
            ServerStatusOK(www);
    }

    void ServerStatusOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);

        // A server_status of 1 means normal and moves on to the version check. Any other value
        // stops the flow here and at most shows a message.
        int resultCode = JsonUtil.GetSafeInt32(jdata, "server_status");
        
        if (resultCode != 1)
        {
            string strSel = string.Empty;
            string statuscode = string.Empty;
            switch (Application.systemLanguage)
            {
                // Selects the message language key: korean for a Korean system, english otherwise.
                case SystemLanguage.Korean:                    strSel = "korean";
                    break;
                default:                    strSel = "english";
                    break;
            }

            JsonData msg_info = JsonUtil.GetSafeJsonObj(jdata, "string_info");
            // The message object is read by that language key from the top level of the reply, and
            // the text inside it is keyed by the status code as a string.
            JsonData msg_info_sel = JsonUtil.GetSafeJsonObj(jdata, strSel);
            // Only codes 11 and 21 have text. Any other non-1 code leaves the status label empty
            // and sets no new state.
            switch (resultCode)
            {
                case 11:
                    statuscode = JsonUtil.GetSafeString(msg_info_sel, "11");
                    break;
                case 21:
                    statuscode = JsonUtil.GetSafeString(msg_info_sel, "21");
                    break;
            }
            serverstatus.text = statuscode;
        }
        else//정상이면 서버버전체크로
        {
            CheckServerState();
            GlobalUtils.DebugLog("server Status : " + m_CurIntroStatus);
        }
    }

    void ServerStatusFail(WWW www)
    {
        GlobalUtils.DebugLog("ServerStatusFail ");
        // The message box button calls RetryCurrentStatus, which makes Update run
        // ServerStatusProcess again.
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Failed : Server Info", this.gameObject, "RetryCurrentStatus");
    }

    /// <summary>
    /// Leaves the state unchanged and clears only m_LastStatus, so the next Update sees a
    /// difference and restarts the current state's work. For example, a failure in USERINFO_LOAD
    /// followed by retry sends the user info request once more.
    /// </summary>
    private void RetryCurrentStatus()
    {
        m_LastStatus = IntroStatus.NONE;
    }

    /// <summary>
    /// Sends a GET to the serverstatus endpoint; the method names passed in from Update route the
    /// reply to ServerVerCallOk or ServerVerCallFail.
    /// </summary>
    void ServerCheckProcess(GameObject obj, string CallbackSuccess, string CallbackFail)
    {
        GOGWebMsg msg = new GOGWebMsg();

        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/serverinfo/serverstatus");
        msg.SetCallbackInfo(obj, CallbackSuccess, CallbackFail);

        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(msg, GOGNetwork.WebMessageType.GET);
    }

    /// <summary>
    /// Acts only on a result of 1. Then ServerStatus 1 compares versions, while 11 or 21 show a
    /// maintenance message whose OK quits the app. Other values, and other results, leave the state
    /// unchanged.
    /// </summary>
    public void ServerVerCallOk(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);

        int resultCode = JsonUtil.GetSafeInt32(jdata, "result");

        if (resultCode == 1)
        {
            JsonData server_info = JsonUtil.GetSafeJsonObj(jdata, "server_info");
            int serverStatus = JsonUtil.GetSafeInt32(server_info, "ServerStatus");

            string marketVersion = string.Empty;

            // The minimum version the server requires, as a dotted string compared part by part
            // with the app's own version.
            marketVersion = JsonUtil.GetSafeString(server_info, "AndroidLimitVersion");
            marketURL = "https://play.google.com/store/apps/details?id=com.minerel.android.gunsofheroes";

            switch (serverStatus)
            {
                case 1:
                    string currentVersion = GlobalUtils.GetVersionName();       //현재 버전 값
                    string[] marketVersionArr = marketVersion.Split('.');      //인위적 마켓 버전 값
                    string[] currentVersionArr = currentVersion.Split('.');    //현재 버전 배열

                    GlobalUtils.DebugLog("Version Info : " + currentVersion + " : " + marketVersion);
                    // Forces an update when the server's first part is greater, or the first parts
                    // are equal and its second part is greater. For example, server 1.3.0 against
                    // app 1.2.5 gives 1 = 1 and 3 > 2, so the store prompt shows and the method
                    // returns without reaching SNS_CONTROLLER. Both strings need at least three
                    // dot-separated parts for these lookups.
                    if ((0 < CompareVersionPart(marketVersionArr[0], currentVersionArr[0])) || (0 == CompareVersionPart(marketVersionArr[0], currentVersionArr[0]) && 0 < CompareVersionPart(marketVersionArr[1], currentVersionArr[1])))//필수 업데이트
                    {
                        GlobalUtils.DebugLog("(1 == string.Compare(marketVersion[0], currentVersion[0])) || (1 == string.Compare(marketVersion[1], currentVersion[1]))");

                        switch (Singleton<StaticObject>.Instance.m_AppMainInfo.m_szLanguageType)
                        {
                            case "Korean":  Singleton<MessageBoxUI>.Instance.ShowMessageBoxOK_Quit("업데이트 버전이 있습니다. \n 버튼을 누르면 스토어로 이동합니다.", gameObject, "OpenStore");
                                            break;
                            default:        Singleton<MessageBoxUI>.Instance.ShowMessageBoxOK_Quit("Click 'OK' to Update Game", gameObject, "OpenStore");
                                            break;
                        }
                        return;
                    }
                    else if (0 < CompareVersionPart(marketVersionArr[2], currentVersionArr[2]))//선택적 업데이트
                    {
                        // Reached only when no forced update applies and the third part is
                        // greater, e.g. 1.2.7 against 1.2.5. The flow still continues to sign-in
                        // after the button is revealed.
                        GlobalUtils.DebugLog("1 == string.Compare(marketVersion[2], currentVersion[2])");

                        // UpdateButton must exist in the scene. Its label shows the server
                        // version, and its sprite and collider are switched on so that
                        // UpdateButtonClick can be reached.
                        GameObject btn = GameObject.Find("UpdateBtn");
                        btn.transform.Find("Label").GetComponent<UILabel>().text = "version " +  marketVersion;
                        btn.transform.Find("Label").GetComponent<UILabel>().enabled = true;
                        btn.GetComponent<UISprite>().enabled = true;
                        btn.GetComponent<BoxCollider>().enabled = true;                        
                    }

                    // Reached for no update or an optional one; sign-in starts on the next Update.
                    m_CurIntroStatus = IntroStatus.SNS_CONTROLLER; //다음상태로이동
                    break;
                case 11:
                    Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_RegularCheck", this.gameObject, "QuitClient");//정기점검
                    break;
                case 21:
                    Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_EmergencyCheck", this.gameObject, "QuitClient");//긴급점검
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the sign of left versus right. When both parse as integers it compares numerically,
    /// so 10 ranks above 9. Otherwise it falls back to string.Compare, where "10" ranks below "9"
    /// because character order decides.
    /// </summary>
    static int CompareVersionPart(string left, string right)
    {
        int leftNum, rightNum;
        if (int.TryParse(left, out leftNum) && int.TryParse(right, out rightNum))
            return leftNum.CompareTo(rightNum);
        return string.Compare(left, right);
    }

    public void ServerVerCallFail(WWW www)
    {
        GlobalUtils.DebugLog(www.text);
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Failed : Server Status Check", null, "");
    }

    /// <summary>
    /// Named as the OK handler of both maintenance messages.
    /// </summary>
    void QuitClient()
    {
        Application.Quit();
    }

    /// <summary>
    /// Builds the login POST. The sign-in type picks the user fields: the guest case copies the
    /// device ID into m_UserID and sends type 1. Three other types send codes 2, 5 and 6, one of
    /// them using m_uid instead of m_UserID. The remaining types add no user fields. The device,
    /// nation, language and version fields are added for every type.
    /// </summary>
    void GameLoginProcess(GameObject obj, string CallbackSuccess, string CallbackFail)
    {
        GOGWebMsg msg = new GOGWebMsg();
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/login");

        AppMainInfo mainInfo = Singleton<StaticObject>.Instance.m_AppMainInfo;

        switch (authUserType)
        {
            case AuthLogIn.USER_TYPE.NONE:break;
            case AuthLogIn.USER_TYPE.GUEST:
                mainInfo.m_UserID = mainInfo.m_DeviceID;
                msg.AddKeyValue("szUserID", mainInfo.m_UserID);
                msg.AddKeyValue("byUserType", 1);
                break;
            case AuthLogIn.USER_TYPE.FACEBOOK:
                msg.AddKeyValue("szUserID", mainInfo.m_UserID);
                msg.AddKeyValue("byUserType", 2);
                break;
            case AuthLogIn.USER_TYPE.TWITTER:
                break;
            case AuthLogIn.USER_TYPE.KAKO:
                break;
            case AuthLogIn.USER_TYPE.GOOGLE:
                msg.AddKeyValue("szUserID", mainInfo.m_UserID);
                msg.AddKeyValue("byUserType", 5);
                break;
            case AuthLogIn.USER_TYPE.SAMSUNGTV:
                msg.AddKeyValue("szUserID", mainInfo.m_uid);
                msg.AddKeyValue("byUserType", 6);
                break;
            case AuthLogIn.USER_TYPE.ETC:break;
        }
        
        msg.AddKeyValue("byOsType", mainInfo.m_OSType);
        // The device ID is also sent as the token value.
        msg.AddKeyValue("szTokenValue", mainInfo.m_DeviceID);
        msg.AddKeyValue("szNationType", mainInfo.m_szNationType);
        msg.AddKeyValue("szLanguageType", mainInfo.m_szLanguageType);
        // CVer is sent as the app version, while the version check compares against
        // GetVersionName.
        msg.AddKeyValue("szAppVersion", GlobalUtils.CVer);

        msg.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(msg, GOGNetwork.WebMessageType.POST);
        InfoTextOut("Call GameLoginProcess");
    }

    /// <summary>
    /// On result 1, copies the account fields into the shared AppMainInfo, calls AdbrixManager.Init
    /// with the user serial, starts the ad library and shows Touch To Start; the flow then waits
    /// for TouchClick. Any other result shows an error box keyed by the result code and leaves the
    /// state at LOGIN.
    /// </summary>
    public void LoginCallOk(WWW www)
    {
        InfoTextOut("Call LoginCallOk");
        JsonData jdata = JsonMapper.ToObject(www.text);

        int resultCode = JsonUtil.GetSafeInt32(jdata, "result");

        if (resultCode == 1)
        {
            AppMainInfo mainInfo = Singleton<StaticObject>.Instance.m_AppMainInfo;
            InfoTextOut("Call LoginCallOk Result 1");
            mainInfo.m_UserSN = JsonUtil.GetSafeInt32(jdata, "UserSN");
            mainInfo.m_UserAuthCode = JsonUtil.GetSafeString(jdata, "UserAuthCode");
            mainInfo.m_NickName = JsonUtil.GetSafeString(jdata, "NickName");
            mainInfo.m_szNationType = JsonUtil.GetSafeString(jdata, "NationType");

            AdbrixManager.Instance.Init(JsonUtil.GetSafeString(jdata, "UserSN"));
			// LoadBossRaidListRecommandOK reads this later to decide whether the terms and
			// nickname screens are needed.
			mainInfo.m_IsMember = JsonUtil.GetSafeInt32(jdata, "IsMember");

			// initialize the Vungle SDK  
			Vungle.init ("VUNGLE_APP_ID_1", "VUNGLE_APP_ID_2", "VUNGLE_APP_ID_3");
            
            touchtostart.SetActive(true);

            Singleton<StaticObject>.Instance.ReadyToStart();
        }
		else
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(resultCode, "Login Failed", null, "");
		}
    }

    public void LoginCallFail(WWW www)
    {

    }

	/// <summary>
	/// Used for new accounts. It builds the terms panel, choosing the KR prefab or the other one by
	/// nation, fills its title and texts, and hides the loading circle. It also locks the OK button
	/// until the agree toggle is checked; ClauseOK then opens the nickname UI.
	/// </summary>
	private void CreateNickName()
	{
		touchtostart.SetActive(false);
		if ("KR" == Singleton<StaticObject>.Instance.m_AppMainInfo.m_szNationType)
			clauses = GlobalUtils.CreateInstObject("Prefab/UI/7_Clauses_M", "7_Clauses", GameObject.Find("1-UI Root (2D)/Panel").transform);
		else
			clauses = GlobalUtils.CreateInstObject("Prefab/UI/7_Clauses_US_M", "7_Clauses", GameObject.Find("1-UI Root (2D)/Panel").transform);

		clauses.transform.FindChild("Info/Label_Title").GetComponent<UILabel>().text = GlobalUtils.GetText("t_intro_clauses");
		clauses.transform.FindChild("Info/1_Clauses/Label_Check").GetComponent<UILabel>().text = GlobalUtils.GetText("t_intro_clauses_agree");

		clauses.transform.localPosition = new Vector3(0, 0, -100.0f);
		// contents of readme UI
		SetClause();
		// deactivate loading UI
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		// init button UI
		UIToggle _boxValue = clauses.transform.Find("Info/1_Clauses/Sprite_Box").GetComponent<UIToggle>();
		EventDelegate.Set(_boxValue.onChange, ButtonActive);
		UIButton _boxButton = clauses.transform.Find("Info/Button_OK/Sprite_On").GetComponent<UIButton>();
		// The button starts disabled and in its disabled color; ButtonActive keeps its enabled
		// state and color in step with the toggle.
		_boxButton.enabled = false; _boxButton.GetComponent<UISprite>().color = _boxButton.disabledColor;
		EventDelegate.Set(_boxButton.onClick, ClauseOK);
		Singleton<StaticObject>.Instance.isboss = false;
	}

    /// <summary>
    /// Sends the user info POST with the login reply's user serial and auth code in the path. The
    /// placeholder none=none pair is the only form field.
    /// </summary>
    void LoadUserInfo(GameObject obj, string CallbackSuccess, string CallbackFail)
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        string url = GlobalUtils.SER_URL() + "GOG/user/userinfo/" + userSN + "/" + authCode;

        msg.AddKeyValue("none", "none");
        msg.SetUrl(url);
        msg.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);

        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(msg, GOGNetwork.WebMessageType.POST);
    }

    /// <summary>
    /// Turns the user info reply into the local player's records, inventories and tables, then
    /// requests characters. A non-1 result is logged to the info label; a missing userinfo_detail
    /// returns silently. Both leave the flow waiting at USERINFO_LOAD.
    /// </summary>
    void LoadUserInfoCallOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);

        int resultCode = JsonUtil.GetSafeInt32(jdata, "result");

        if (resultCode != 1)
        {
            InfoTextOut("Loading Userinfo...Fail");
            return;
        }

        InfoTextOut("Loading Userinfo...OK");

        JsonData detail = JsonUtil.GetSafeJsonObj(jdata, "userinfo_detail");
        if (detail == null)
            return;

        UserInfo userInfo = new UserInfo();
        userInfo.Name = JsonUtil.GetSafeString(detail, "Name");
        userInfo.Level = JsonUtil.GetSafeInt32(detail, "Level");
        userInfo.CurExpPerLevel = JsonUtil.GetSafeInt32(detail, "CurExpPerLevel");
        userInfo.TotalExpPerLevel = JsonUtil.GetSafeInt32(detail, "TotalExpPerLevel");
        userInfo.LastLoginTime = JsonUtil.GetSafeString(detail, "LastLoginTime");
        userInfo.LastMissionSN = JsonUtil.GetSafeInt32(detail, "LastMissionSN");
        userInfo.LastMissionDifficult = JsonUtil.GetSafeInt32(detail, "LastMissionDifficult");
        userInfo.LastBossMissionSN = JsonUtil.GetSafeInt32(detail, "LastBossMissionSN");
        userInfo.LastBossMissionDifficult = JsonUtil.GetSafeInt32(detail, "LastBossMissionDifficult");
        userInfo.MaxScore = JsonUtil.GetSafeInt32(detail, "MaxScore");
        userInfo.BossMaxScore = JsonUtil.GetSafeInt32(detail, "BossMaxScore");
        userInfo.BossMissionCooltime = JsonUtil.GetSafeInt32(detail, "BossMissionCooltime");
        userInfo.TutoReward = JsonUtil.GetSafeString(detail, "RewardTutorial").Equals("Y");

        // CancelTutorial Y gives _EXIT and anything else gives _NONE; RewardTutorial Y then forces
        // _EXIT. For example, CancelTutorial N with RewardTutorial Y ends at _EXIT.
        TutorialManager.Instance.tutoProgress = JsonUtil.GetSafeString(detail, "CancelTutorial").Equals("Y") ? TutorialManager.TUTO_PROCESS._EXIT : TutorialManager.TUTO_PROCESS._NONE;
        if (userInfo.TutoReward)
            TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._EXIT;

        int myUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN;
        userInfo.UserSN = myUserSN;
        // The serial from the login reply becomes this player's key in UserManager before the user
        // is added.
        Singleton<UserManager>.Instance.SetMyUserSN(myUserSN);
        Singleton<UserManager>.Instance.AddUser(myUserSN, userInfo);

        OwnUserExclusiveInfo exInfo = new OwnUserExclusiveInfo();
        exInfo.CashMoney = JsonUtil.GetSafeInt32(detail, "CashMoney");
        exInfo.GameMoney = JsonUtil.GetSafeInt32(detail, "GameMoney");
        exInfo.SilverCoin = JsonUtil.GetSafeInt32(detail, "SilverCoin");
        exInfo.StarCoin = JsonUtil.GetSafeInt32(detail, "StarCoin");
        exInfo.BioCoin = JsonUtil.GetSafeInt32(detail, "BioCoin");
        exInfo.WrencheCoin = JsonUtil.GetSafeInt32(detail, "WrencheCoin");
        exInfo.Stamina = JsonUtil.GetSafeInt32(detail, "Stamina");
        exInfo.GoldStamina = JsonUtil.GetSafeInt32(detail, "GoldStamina");
        exInfo.SilverStamina = JsonUtil.GetSafeInt32(detail, "SilverStamina");
        exInfo.BronzeStamina = JsonUtil.GetSafeInt32(detail, "BronzeStamina");
        exInfo.SoulInvenCount = JsonUtil.GetSafeInt32(detail, "SoulInvenCount");
        exInfo.AccessaryInvenCount = JsonUtil.GetSafeInt32(detail, "AccessaryInvenCount");
        exInfo.StaminaCooltime = JsonUtil.GetSafeFloat(detail, "StaminaCooltime");
        exInfo.GoldStaminaCooltime = JsonUtil.GetSafeFloat(detail, "GoldStaminaCooltime");
        exInfo.SilverStaminaCooltime = JsonUtil.GetSafeFloat(detail, "SilverStaminaCooltime");
        exInfo.BronzeStaminaCooltime = JsonUtil.GetSafeFloat(detail, "BronzeStaminaCooltime");
        exInfo.firstInAppBuy = JsonUtil.GetSafeString(detail, "IsBuyInapp").Equals("Y");

        // The payment, PvP reward and VIP data come from top-level objects of the reply, not from
        // userinfo_detail.
        JsonData cashPayment = JsonUtil.GetSafeJsonObj(jdata, "cash_payment_info");
        exInfo.CashPaymentDaily = JsonUtil.GetSafeInt32(cashPayment, "CashPayment");
        exInfo.CashPaymentTime = JsonUtil.GetSafeInt32(cashPayment, "CashPaymentDate");

        JsonData pvpReward = JsonUtil.GetSafeJsonObj(jdata, "pvp_reward_info");
        exInfo.PVPRank = JsonUtil.GetSafeInt32(pvpReward, "Rank");
        exInfo.PVPRewardCash = JsonUtil.GetSafeInt32(pvpReward, "RewardCash");
        exInfo.PVPRewardGold = JsonUtil.GetSafeInt32(pvpReward, "RewardGold");
        exInfo.PVPRewardStarCoin = JsonUtil.GetSafeInt32(pvpReward, "RewardStarCoin");

        exInfo.VipInfo = Singleton<Tablesmanager>.Instance.m_VipTableManager.LoadUserVip(JsonUtil.GetSafeJsonObj(jdata, "vip_info"));
        // prevGrade is seeded with the VIP grade just loaded.
        Singleton<Tablesmanager>.Instance.m_VipTableManager.prevGrade = exInfo.VipInfo.vipGrade;

        Singleton<UserManager>.Instance.mOwnerExInfo = exInfo;
        // The info is stored first, then flagged as initialised, and only after that is the
        // stamina cooldown started.
        Singleton<UserManager>.Instance.mOwnerExInfo.mbInitialized = true;
        Singleton<UserManager>.Instance.StartStaminaCoolTime();

        JsonData accessaryList = JsonUtil.GetSafeJsonObj(jdata, "accessary_list");
        Singleton<GogCharacterInven>.Instance.LoadAccessaryList(accessaryList);

        JsonData characterList = JsonUtil.GetSafeJsonObj(jdata, "character_list");
        LoadingMyCharacter(characterList);

        JsonData missionCompleteList = JsonUtil.GetSafeJsonObj(jdata, "mission_complete_list");
        Singleton<Tablesmanager>.Instance.m_MissionTableManager.LoadCompleteMissionList(missionCompleteList);

        JsonData soulList = JsonUtil.GetSafeJsonObj(jdata, "soul_list");
        LoadingMySoul(soulList);

        JsonData bossMissionInfo = JsonUtil.GetSafeJsonObj(jdata, "boss_mission_info");
        Singleton<Tablesmanager>.Instance.m_MissionTableManager.LoadBossMissionInfo(bossMissionInfo);
        Singleton<Tablesmanager>.Instance.BossMissionCoroutineStart();

        // Only a reply that gets this far moves on to the character request.
        m_CurIntroStatus = IntroStatus.CHARACTOR_LOAD;
    }

    /// <summary>
    /// Adds each entry to GogCharacterInven, then runs CheckCurrentSpecialLink once over the full
    /// list. A null list skips both.
    /// </summary>
    void LoadingMyCharacter(JsonData character_list)
    {
        if (character_list == null)
            return;

        for (int i = 0; i < character_list.Count; i++)
        {
            JsonData character = character_list[i];
            Singleton<GogCharacterInven>.Instance.LoadAndAddSingleCharacter(character);
        }

        Singleton<GogCharacterInven>.Instance.CheckCurrentSpecialLink();
    }

    /// <summary>
    /// A null list is logged as an error and adds nothing; otherwise each entry becomes a SoulInfo
    /// added to GogCharacterInven.
    /// </summary>
    void LoadingMySoul(JsonData soul_list)
    {
        if (soul_list == null)
        {
            Debug.LogError("LoadingMySoul : soul_list == null");
            return;
        }

        for (int i = 0; i < soul_list.Count; i++)
        {
            JsonData soul = soul_list[i];
            SoulInfo soulInfo = new SoulInfo();
            soulInfo.ListSN = JsonUtil.GetSafeInt32(soul, "ListSN");
            soulInfo.SoulSN = JsonUtil.GetSafeInt32(soul, "SoulSN");
            soulInfo.Name = JsonUtil.GetSafeString(soul, "Name");
            soulInfo.FileName = JsonUtil.GetSafeString(soul, "FileName");
            soulInfo.Star = JsonUtil.GetSafeInt32(soul, "Star");
            soulInfo.EvolutionType = JsonUtil.GetSafeInt32(soul, "EvolutionType");
            Singleton<GogCharacterInven>.Instance.AddSoul(soulInfo);
        }
    }

    void LoadUserInfoCallFail(WWW www)
    {
        Debug.LogWarning(www.text);
        // Retry makes Update send the user info request again.
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Failed : User Info Load", this.gameObject, "RetryCurrentStatus");
    }

    /// <summary>
    /// Has the same request shape as LoadUserInfo, against the character endpoint. Its reply is
    /// checked only for result; the characters themselves were loaded by LoadingMyCharacter from
    /// the user info reply.
    /// </summary>
    void LoadMyCharactor(GameObject obj, string CallbackSuccess, string CallbackFail)
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        string url = GlobalUtils.SER_URL() + "GOG/gameinfo/character/" + userSN + "/" + authCode;

        msg.AddKeyValue("none", "none");
        msg.SetUrl(url);
        msg.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);

        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(msg, GOGNetwork.WebMessageType.POST);
    }

    void LoadMyCharactorOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);

        int resultCode = JsonUtil.GetSafeInt32(jdata, "result");

        if (resultCode != 1)
        {
            InfoTextOut("LoadingCharacters...Fail");
            return;
        }

        InfoTextOut("LoadingCharacters...OK");

        // DONE_LOADING has no Update case; PrologueCheck takes over from here.
        m_CurIntroStatus = IntroStatus.DONE_LOADING;
        PrologueCheck();
    }

    /// <summary>
    /// Runs six POSTs one after another; each yield waits for the previous send coroutine to
    /// finish. Only the first, the game tables request, can stop the chain through
    /// m_StaticDataLoadFailed; the later requests go ahead whatever their handlers did. The last
    /// request's success handler, LoadBossRaidListRecommandOK, chooses the next step.
    /// </summary>
    IEnumerator StaticDataProcess()
    {
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        m_StaticDataLoadFailed = false;

        GOGWebMsg gameInfoMsg = new GOGWebMsg();
        gameInfoMsg.AddKeyValue("none", "none");
        gameInfoMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/gameinfo/gameinfo/" + userSN + "/" + authCode);
        gameInfoMsg.SetCallbackInfo(this.gameObject, "StaticDataLoadOK", "StaticDataLoadFail");
        yield return StartCoroutine(net.SendPost(gameInfoMsg));
        // The flag is read after the send coroutine completes. StaticDataLoadFail sets it and
        // offers a retry, which reruns this coroutine from the first request.
        if (m_StaticDataLoadFailed)
            yield break;

        GOGWebMsg buildUpMsg = new GOGWebMsg();
        buildUpMsg.AddKeyValue("none", "none");
        buildUpMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/gameinfo/characterbuildupinfo/" + userSN + "/" + authCode);
        buildUpMsg.SetCallbackInfo(this.gameObject, "LoadCharacterBuildUpOK", "LoadCharacterBuildUpFail");
        yield return StartCoroutine(net.SendPost(buildUpMsg));

        GOGWebMsg friendMsg = new GOGWebMsg();
        friendMsg.AddKeyValue("none", "none");
        friendMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/friend/friendlist/" + userSN + "/" + authCode);
        friendMsg.SetCallbackInfo(this.gameObject, "LoadFriendListOK", "LoadFriendListFail");
        yield return StartCoroutine(net.SendPost(friendMsg));

        GOGWebMsg recommendMsg = new GOGWebMsg();
        recommendMsg.AddKeyValue("none", "none");
        recommendMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/friend/friendrecommandlist/" + userSN + "/" + authCode);
        recommendMsg.SetCallbackInfo(this.gameObject, "LoadFriendListRecommandOK", "LoadFriendListRecommandFail");
        yield return StartCoroutine(net.SendPost(recommendMsg));

        GOGWebMsg infiniteMsg = new GOGWebMsg();
        infiniteMsg.AddKeyValue("none", "none");
        infiniteMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/infinite/infinitemission/" + userSN + "/" + authCode);
        infiniteMsg.SetCallbackInfo(this.gameObject, "LoadInfiniteListRecommandOK", "LoadInfiniteListRecommandFail");
        yield return StartCoroutine(net.SendPost(infiniteMsg));

        GOGWebMsg bossRaidMsg = new GOGWebMsg();
        bossRaidMsg.AddKeyValue("none", "none");
        bossRaidMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/bossraid/bossraidlist/" + userSN + "/" + authCode);
        bossRaidMsg.SetCallbackInfo(this.gameObject, "LoadBossRaidListRecommandOK", "LoadBossRaidListRecommandFail");
        yield return StartCoroutine(net.SendPost(bossRaidMsg));
    }

    /// <summary>
    /// Fills the shared table managers from a single game tables reply. Characters are built here
    /// field by field and keyed by CharacterSN, monsters go through SetMonsterList, and each other
    /// list goes to its own manager. A missing character_list skips only that table.
    /// </summary>
    void StaticDataLoadOK(WWW www)
    {
        InfoTextOut("GameTables Load...OK");
        JsonData jdata = JsonMapper.ToObject(www.text);

        JsonData characterList = JsonUtil.GetSafeJsonObj(jdata, "character_list");
        if (characterList != null)
        {
            for (int i = 0; i < characterList.Count; i++)
            {
                JsonData row = characterList[i];
                GogCharacterBase character = new GogCharacterBase();
                character.CharacterSN = JsonUtil.GetSafeInt32(row, "CharacterSN");
                character.Name = JsonUtil.GetSafeString(row, "Name");
                character.FileName = JsonUtil.GetSafeString(row, "File");
                character.Rotation = JsonUtil.GetSafeInt32(row, "Rotation");
                character.Scale = JsonUtil.GetSafeFloat(row, "Scale");
                character.Star = JsonUtil.GetSafeInt32(row, "Star");
                character.EvolutionType = JsonUtil.GetSafeInt32(row, "EvolutionType");
                // Integer codes are cast straight into the enums, so a code with no named member
                // is stored as that raw number.
                character.CharacterType = (GogCharacterBase.CHAR_TYPE)JsonUtil.GetSafeInt32(row, "CharacterType");
                character.MaxHP_notUse = JsonUtil.GetSafeInt32(row, "HP");
                character.MC = JsonUtil.GetSafeString(row, "MC");
                character.AILevel = JsonUtil.GetSafeInt32(row, "AILevel");
                character.AISpeed = JsonUtil.GetSafeInt32(row, "AISpeed");
                character.AttType = (GogCharacterBase.ATT_TYPE)JsonUtil.GetSafeInt32(row, "AttackType");
                character.MaxBullet_base = JsonUtil.GetSafeInt32(row, "MaxBullet");
                character.ReloadBulletDelay_base = JsonUtil.GetSafeFloat(row, "ReloadBulletDelay");
                character.MaxMagazine = JsonUtil.GetSafeInt32(row, "MaxMagazine");
                character.Power_base = JsonUtil.GetSafeInt32(row, "Power");
                character.ShotSpeed_base = JsonUtil.GetSafeFloat(row, "ShotSpeed");
                character.PieceCount = JsonUtil.GetSafeInt32(row, "PieceCount");
                character.ShotRange = JsonUtil.GetSafeFloat(row, "ShotRange");
                character.PassShot = JsonUtil.GetSafeInt32(row, "PassShot");
                character.TargetType = (GogCharacterBase.TARGET_TYPE)JsonUtil.GetSafeInt32(row, "Target");
                character.ChargeSpeed_base = JsonUtil.GetSafeFloat(row, "ChargeSpeed");
                character.Duration_base = JsonUtil.GetSafeFloat(row, "Duration");
                character.Info = JsonUtil.GetSafeString(row, "Info");
                Singleton<Tablesmanager>.Instance.m_CharacterTableManager.AddCharacterTable(character.CharacterSN, character);
            }
        }

        SetMonsterList(JsonUtil.GetSafeJsonObj(jdata, "monster_list"));
        Singleton<Tablesmanager>.Instance.m_MissionTableManager.LoadMissionTable(JsonUtil.GetSafeJsonObj(jdata, "world_list"));
        Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.LoadAccessaryTable(JsonUtil.GetSafeJsonObj(jdata, "accessary_list"));
        Singleton<Tablesmanager>.Instance.m_SellTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "sell_list"));
        Singleton<Tablesmanager>.Instance.m_SoulTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "soul_list"));
        Singleton<Tablesmanager>.Instance.m_SpLinkTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "special_link_list"));
        Singleton<Tablesmanager>.Instance.m_DialogTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "dialog_list"));
        Singleton<Tablesmanager>.Instance.m_TextTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "text_localize_list"));
        Singleton<Tablesmanager>.Instance.m_TutorialTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "tutorial_list"));
        Singleton<Tablesmanager>.Instance.m_VipTableManager.LoadTable(JsonUtil.GetSafeJsonObj(jdata, "vip_info"));

        // Default stamina cooldowns come from the default object and are stored as ints on
        // UserManager.
        JsonData defaults = JsonUtil.GetSafeJsonObj(jdata, "default");
        int staminaCooltime = JsonUtil.GetSafeInt32(defaults, "StaminaCooltime");
        int goldStaminaCooltime = JsonUtil.GetSafeInt32(defaults, "GoldStaminaCooltime");
        int silverStaminaCooltime = JsonUtil.GetSafeInt32(defaults, "SilverStaminaCooltime");
        int bronzeStaminaCooltime = JsonUtil.GetSafeInt32(defaults, "BronzeStaminaCooltime");
        Singleton<UserManager>.Instance.StaminaCooltimeDefault = staminaCooltime;
        Singleton<UserManager>.Instance.GoldStaminaCooltimeDefault = goldStaminaCooltime;
        Singleton<UserManager>.Instance.SilverStaminaCooltimeDefault = silverStaminaCooltime;
        Singleton<UserManager>.Instance.BronzeStaminaCooltimeDefault = bronzeStaminaCooltime;
    }

    void StaticDataLoadFail(WWW www)
    {
        GlobalUtils.DebugLog("Static Data Load Fail");
        m_StaticDataLoadFailed = true;
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Failed : Game Tables Load", this.gameObject, "RetryCurrentStatus");
    }

    /// <summary>
    /// Adds one GogMonsterBase per row, keyed by MonsterSN; null input adds nothing.
    /// </summary>
    void SetMonsterList(JsonData jdata)
    {
        if (jdata == null)
            return;

        for (int i = 0; i < jdata.Count; i++)
        {
            JsonData row = jdata[i];
            GogMonsterBase monster = new GogMonsterBase();
            monster.MonsterSN = JsonUtil.GetSafeInt32(row, "MonsterSN");
            monster.Name = JsonUtil.GetSafeString(row, "Name");
            monster.FileName = JsonUtil.GetSafeString(row, "File");
            monster.MonType = JsonUtil.GetSafeInt32(row, "Type");
            monster.BattleDistance = JsonUtil.GetSafeFloat(row, "BattleDistance");
            monster.MaxHP_notUse = JsonUtil.GetSafeInt32(row, "HP");
            monster.Damage1_notUse = JsonUtil.GetSafeInt32(row, "Damage1");
            monster.Damage2_notUse = JsonUtil.GetSafeInt32(row, "Damage2");
            monster.MoveSpeed_notUse = JsonUtil.GetSafeFloat(row, "MoveSpeed");
            monster.AttackSpeed_notUse = JsonUtil.GetSafeFloat(row, "AttackSpeed");
            monster.AttackDelay_notUse = JsonUtil.GetSafeFloat(row, "AttackDelay");
            monster.AttackRange = JsonUtil.GetSafeFloat(row, "AttackRange");
            monster.AttackDistance = JsonUtil.GetSafeFloat(row, "AttackDistance");
            Singleton<Tablesmanager>.Instance.m_MonsterTableManager.AddMonsterTable(monster.MonsterSN, monster);
        }
    }

    /// <summary>
    /// Looks up GameInfoText on first use and caches it. Each call appends one line, so the label
    /// collects a running log of steps.
    /// </summary>
    void InfoTextOut(string str)
    {
        if (null == m_infoLabel)
            m_infoLabel = GameObject.Find("GameInfoText").GetComponent<UILabel>();

        m_infoLabel.text += str + "\n";
    }

    /// <summary>
    /// Called from Touch To Start after login; it starts the static data chain and shows the
    /// loading circle.
    /// </summary>
    public void TouchClick()
    {
        m_CurIntroStatus = IntroStatus.STATIC_DATALOAD;
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
    }

    /// <summary>
    /// An unset Prologue_check reads as 0, so a first run shows the prologue panel, enables
    /// PrologueManager, and hides the cursor sprite and the loading circle's panel. A positive
    /// value goes straight to the lobby.
    /// </summary>
    void PrologueCheck()
    {
        if (PlayerPrefs.GetInt("Prologue_check") <= 0)
        {
            gameObject.transform.FindChild("ProloguePanel").gameObject.SetActive(true);
            gameObject.GetComponent<PrologueManager>().enabled = true;
            gameObject.transform.FindChild("OutGameCursor").FindChild("Sprite").gameObject.SetActive(false);
            GameObject.Find("LoadingCircleUI(Clone)").transform.FindChild("Panel").gameObject.SetActive(false);
        }
        else
        {
            NextSceneChagne();
        }
    }

    /// <summary>
    /// Opens the notice popup and loads the lobby on its HOME page.
    /// </summary>
    public void NextSceneChagne()
    {
        AdbrixManager.Instance.OpenNoticePopup();
        Singleton<StaticObject>.Instance.ToLobbyScene(StaticObject.LOBBY_PAGE.HOME);
    }

    /// <summary>
    /// Reads UIToggle.current, the toggle whose change triggered this call. When it is checked the
    /// OK button is enabled with its default color; otherwise it is disabled with its disabled
    /// color.
    /// </summary>
    void ButtonActive()
    {
        UIButton okButton = clauses.transform.Find("Info/Button_OK/Sprite_On").GetComponent<UIButton>();
        if (UIToggle.current.value)
        {
            okButton.enabled = true;
            okButton.GetComponent<UISprite>().color = okButton.defaultColor;
        }
        else
        {
            okButton.enabled = false;
            okButton.GetComponent<UISprite>().color = okButton.disabledColor;
        }
    }

    /// <summary>
    /// Hides the terms panel and the loading circle before showing the nickname UI.
    /// </summary>
    void ClauseOK()
    {
        clauses.SetActive(false);
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
        NickNameCreateActive();
    }

    public void NickNameCreateActive()
    {
        m_NickNameUI.SetActive(true);
    }

    public void LoadCharacterBuildUpOK(WWW www)
    {
        Singleton<Tablesmanager>.Instance.m_CharacterBuildUpTable.LoadEnchant(www);
    }

    public void LoadCharacterBuildUpFail(WWW www)
    {
    }

    public void LoadFriendListOK(WWW www)
    {
        Singleton<FriendManager>.Instance.LoadFriendDataProcess(www);
    }

    public void LoadFriendListRecommandOK(WWW www)
    {
        Singleton<FriendManager>.Instance.LoadFriendRecommendDataProcess(www);
    }

    public void LoadInfiniteListRecommandOK(WWW www)
    {
        Singleton<Tablesmanager>.Instance.m_InfinityTableManager.LoadMissionTable(www);
    }

    public void LoadInfiniteListRecommandFail(WWW www)
    {
    }

    /// <summary>
    /// Moves the flow on to the user info load, the step existing members reach directly from
    /// LoadBossRaidListRecommandOK.
    /// </summary>
    public void IntroStatusSetUserInfoLoad()
    {
        m_CurIntroStatus = IntroStatus.USERINFO_LOAD;
    }

    /// <summary>
    /// Handles success of the last static data request. It loads the boss raid table, then sends
    /// new accounts (m_IsMember 0) to the terms screen and everyone else to USERINFO_LOAD.
    /// </summary>
    public void LoadBossRaidListRecommandOK(WWW www)
    {
        Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.LoadMissionTable(www);

        if (Singleton<StaticObject>.Instance.m_AppMainInfo.m_IsMember == 0) //신규유저
            CreateNickName();
        else
            m_CurIntroStatus = IntroStatus.USERINFO_LOAD;
    }

    public void LoadBossRaidListRecommandFail(WWW www)
    {
    }

    /// <summary>
    /// Loads the policy and terms text assets for KR, or the _US variants otherwise, and replaces
    /// the contents of both text lists with them.
    /// </summary>
    void SetClause()
    {
        if ("KR" == Singleton<StaticObject>.Instance.m_AppMainInfo.m_szNationType)
        {
            TextAsset policy = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/Clause_Mobile_Policy");
            clauses.transform.Find("Info/Chat Area_Policy").GetComponent<UITextList>().Clear();
            clauses.transform.Find("Info/Chat Area_Policy").GetComponent<UITextList>().Add(policy.text);

            TextAsset terms = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/Clause_Mobile_Terms");
            clauses.transform.Find("Info/Chat Area_Terms").GetComponent<UITextList>().Clear();
            clauses.transform.Find("Info/Chat Area_Terms").GetComponent<UITextList>().Add(terms.text);
        }
        else
        {
            TextAsset policy = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/Clause_Mobile_Policy_US");
            clauses.transform.Find("Info/Chat Area_Policy").GetComponent<UITextList>().Clear();
            clauses.transform.Find("Info/Chat Area_Policy").GetComponent<UITextList>().Add(policy.text);

            TextAsset terms = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/Clause_Mobile_Terms_US");
            clauses.transform.Find("Info/Chat Area_Terms").GetComponent<UITextList>().Clear();
            clauses.transform.Find("Info/Chat Area_Terms").GetComponent<UITextList>().Add(terms.text);
        }
    }

    /// <summary>
    /// Calls AdbrixEnd before Application.Quit.
    /// </summary>
    public void CallQuit()
    {
        GlobalUtils.DebugLog("Application quit");
        AdbrixManager.Instance.AdbrixEnd();
        Application.Quit();
    }

    public void CallQuitCancel()
    {
        GlobalUtils.DebugLog("Application quit canceled");
    }

    void OpenStore()
    {
        Application.OpenURL(marketURL);
    }

    /// <summary>
    /// Opens the store page set by ServerVerCallOk, then quits.
    /// </summary>
    public void UpdateButtonClick()
    {
        OpenStore();
        Application.Quit();
    }

}
