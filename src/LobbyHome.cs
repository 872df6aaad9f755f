/*
 * Drives the lobby home screen. It wires the main menu buttons and shows a team as 3D models in
 * both a normal and a VR rig: the player's own team, or a visited player's team. Each time the
 * page is enabled in MY_HOME mode it runs an entry sequence. SetEnable calls SetHomeCharacter,
 * which rebuilds the models only when the lobby manager's team-changed flag is set. It then starts
 * EnterSequence, which waits for the screen to open and steps through daily cash, PVP reward,
 * attendance, VIP and tutorial checks before CheckNotice. Server requests and message boxes report
 * back through callbacks named by string on this GameObject, setting flags that the coroutine
 * polls every 0.1 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LobbyHome : HLobbyUIBase
{
    /// <summary>
    /// Indexes the new-badge icons on the main menu. BTN_COUNT is not a button but the count (7)
    /// that InitialSetup loops over, so every value below it needs a case in SetActiveNewIcon.
    /// </summary>
    public enum SubMenuButton
    {
        ACHIEVEMENT = 0,
        FRIEND,
        CHARACTER,
        SHOP,
        POSTBOX,
        DUNGEON,
        MISSION,
        BTN_COUNT
    }

    /// <summary>
    /// Whose team the home screen shows. Only MY_HOME shows the menu buttons and runs
    /// EnterSequence. Both visit modes show the back button and the friend background, and take
    /// their characters from the lobby manager's friend dictionary.
    /// </summary>
    public enum Mode
    {
        MY_HOME = 0,
        VISIT_FRIEND,
        VISIT_PVP_RANKER,
    }

    private const int CHECK_NOTICE_TERM_MINUTES = 5; // 게임중에 API를 통해 갱신된 정보를 확인하는 간격

    /// <summary>
    /// Roots of the normal and VR character rigs; CharModelSizeChange keeps one of them active and
    /// the other hidden.
    /// </summary>
    Transform      charParant;
    Transform      vrCharParant;
    /// <summary>
    /// Normal-rig model instances created by MakeHomeCharacters. Clear destroys these, while VR
    /// instances are removed through the children of modelTrVr instead.
    /// </summary>
    List<GameObject> characterList = new List<GameObject>();
    /// <summary>
    /// Per-slot anchors filled in Awake from CharacterInfo_0 through CharacterInfo_6 and indexed by
    /// a character's SlotPos, so SlotPos must be in 0..6.
    /// </summary>
    Transform[]      modelTr = new Transform[7];
    Transform[]      infoTr = new Transform[7];
    Transform[]      modelTrVr = new Transform[7];
    Transform[]      infoTrVr = new Transform[7];
    

    GameObject     goBtnBG;
    GameObject     goFriendBG;

    public Camera  MainCam = null;

    DateTime       lastTimeCheckNotice; // 마지막으로 갱신된 정보를 확인한 시간
    /// <summary>
    /// Forces the first CheckNotice after InitialSetup to query the server no matter how much time
    /// has passed.
    /// </summary>
    bool           bFirstTime = true;

    public HLobbyAttendance lobbyAttendance;

    /// <summary>
    /// Page to reopen when leaving a visit; set through SetReturnPage and used by
    /// ClickBackFromVisitFriend.
    /// </summary>
    StaticObject.LOBBY_PAGE pageFromVisitToReturn;

    /// <summary>
    /// Gates polled by EnterSequence. Each starts true when there is nothing to announce; otherwise
    /// the matching message box callback sets it.
    /// </summary>
    bool doneInformDailyCash;
    bool doneInformPvpRankReward;

    /// <summary>
    /// Number of quest status requests still outstanding. CheckNotice resets it and counts requests
    /// up, OnFinishCheckQuest counts down, and reaching zero hides the loading circle.
    /// </summary>
    int countCheckingQuest = 0;
    /// <summary>
    /// Mirrors the HUD's screenOpened flag. The getter returns false while the manager or HUD is
    /// missing, but the setter dereferences both, so it is only assigned once InitialSetup has set
    /// the manager.
    /// </summary>
    bool opened
    {
        get
        {
            if(mLobbyManager != null && mLobbyManager.mHUD != null)
                return mLobbyManager.mHUD.screenOpened;
            return false;
        }
        set
        {
            mLobbyManager.mHUD.screenOpened = value;
        }
    }

    /// <summary>
    /// Expects children CharacterInfo_0 through CharacterInfo_6 under both HomeCharacter and
    /// HomeCharacter_VR, each with Model and Info children. If one is missing, Find returns null
    /// and the chained Find throws.
    /// </summary>
    void Awake()
    {
        charParant = transform.Find("HomeCharacter");
        vrCharParant = transform.Find("HomeCharacter_VR");

        for( int i=0; i< 7; ++i )
        {
            modelTr[i] = charParant.Find("CharacterInfo_" + i).Find("Model");
            modelTrVr[i] = vrCharParant.Find("CharacterInfo_" + i).Find("Model");
            infoTr[i] = charParant.Find("CharacterInfo_" + i).Find("Info");
            infoTrVr[i] = vrCharParant.Find("CharacterInfo_" + i).Find("Info");
        }

        goBtnBG = transform.Find("Backgrounds").gameObject;
        goFriendBG = transform.Find("Backgrounds_Friend").gameObject;
    }

    /// <summary>
    /// Runs once per instance because of the mInitialized guard. It attaches the attendance
    /// component to an existing lobby node and hides it, binds the buttons and labels, and clears
    /// every new badge. It also resets the notice timer so the next CheckNotice goes to the server.
    /// </summary>
    public override void InitialSetup( LobbyManager lobbyManager )
    {
        if(mInitialized)
            return;

        base.InitialSetup(lobbyManager);

        // AddComponent is used here, so running this setup twice without the guard would add a
        // second HLobbyAttendance to the same node.
        lobbyAttendance = lobbyManager.transform.FindChild("Lobby/11_Check_Attend").gameObject.AddComponent<HLobbyAttendance>();
        SetActiveAttendancePanel(false);

        MainCam = lobbyManager.transform.FindChild( "Camera" ).GetComponent<Camera>();

        SetButton("Btns/00_TeamSetting", ButtonClickWaitingRoom);
        SetButton("Btns/01_Quest", ButtonClickQuest);
        SetButton("Btns/02_Friend", ButtonClickFriend);
        SetButton("Btns/03_Character", ButtonClickMyRoom);
        SetButton("Btns/04_Store", ButtonClickStore);
        SetButton("Btns/06_Mission", ButtonClickMission);
        SetButton("Btns/07_Post_Btn", ButtonClickMailBox);
        SetButton("Btns/08_Setting_Btn", ButtonClickSetting);
        SetButton("Btns/05_Dungeon", ButtonClickDungeon);
        SetButton("Etc/Button_Back_From_Friend", ClickBackFromVisitFriend);
        SetButton("Btns/09_Button_Google_Achive", ClickGoogleAchive);
        SetButton("Btns/10_Vip_Btn", ClickVip);

        SetLabelText("Btns/00_TeamSetting/BtnName", "t_lobby_mainbtn_team");
        SetLabelText("Btns/01_Quest/BtnName", "t_lobby_mainbtn_achieve");
        SetLabelText("Btns/02_Friend/BtnName", "t_lobby_mainbtn_friend");
        SetLabelText("Btns/03_Character/BtnName", "t_lobby_mainbtn_myroom");
        SetLabelText("Btns/04_Store/BtnName", "t_lobby_mainbtn_shop");
        SetLabelText("Btns/06_Mission/BtnName", "t_lobby_mainbtn_stage");
        SetLabelText("Btns/05_Dungeon/BtnName", "t_lobby_mainbtn_dungeon");

        for (int btn_index = 0; btn_index < (int)SubMenuButton.BTN_COUNT; btn_index++)
            SetActiveNewIcon((SubMenuButton)btn_index, false);

        // Marking the screen closed makes EnterSequence wait until the HUD reports it open again.
        opened = false;

        lastTimeCheckNotice = DateTime.Now;
        bFirstTime = true;
    }
    
    /// <summary>
    /// Each enable refreshes the page for the current mode. Only MY_HOME starts EnterSequence, so
    /// visits never show daily rewards, attendance or notices.
    /// </summary>
    public override void SetEnable( bool bEnable )
    {
        base.SetEnable( bEnable );

        if(bEnable)
        {
            if(mLobbyManager != null)
            {
                // A team change means the models are about to be rebuilt behind the door effect,
                // so the screen counts as closed until the HUD opens it again.
                if(mLobbyManager.mbLobbyTeamChanged)
                {
                    opened = false;
                }
                var activeBtns = mLobbyManager.lobbyHomeMode == Mode.MY_HOME;
                transform.Find("Btns").gameObject.SetActive(activeBtns);
            }

            // Runs before the mode branch so the models already match the mode. It does nothing
            // unless the team-changed flag is set.
            SetHomeCharacter();

            if( Mode.VISIT_FRIEND == mLobbyManager.lobbyHomeMode ||
                Mode.VISIT_PVP_RANKER == mLobbyManager.lobbyHomeMode)
            {
                transform.FindChild("Etc/Button_Back_From_Friend").gameObject.SetActive(true);

                goBtnBG.SetActive(false);
                goFriendBG.SetActive(true);
            }
            else if( Mode.MY_HOME == mLobbyManager.lobbyHomeMode )
            {
                transform.FindChild("Etc/Button_Back_From_Friend").gameObject.SetActive(false);

                goBtnBG.SetActive(true);
                goFriendBG.SetActive(false);

                // Started by name, which lets StopCoroutine with the same string stop it.
                StartCoroutine("EnterSequence");
            }
        }
    }

    /// <summary>
    /// Each stage below is a gate. It either finds nothing to do and passes at once, or it triggers
    /// a message box or request and then polls every 0.1 seconds for the flag its callback sets. As
    /// a result the popups appear one at a time, in this order.
    /// </summary>
    IEnumerator EnterSequence()
    {
        // 화면 연출과 함께 체크하기
        while(!opened)
            yield return new WaitForSeconds(0.1f);

        // A daily amount of zero or less skips the message. For example, a value of 100 is
        // credited by InformDailyCash and then set to 0, so a later entry passes this gate
        // immediately.
        doneInformDailyCash = Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentDaily <= 0;
        if(!doneInformDailyCash)
            InformDailyCash();
        while(!doneInformDailyCash)
            yield return new WaitForSeconds(0.1f);

        // The reward message shows when any one of cash, gold or star coin is positive; all three
        // must be zero or less to skip it.
        doneInformPvpRankReward =   Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardCash <= 0 &&
                                    Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardGold <= 0 &&
                                    Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardStarCoin <= 0;
        if(!doneInformPvpRankReward)
            InformPvpReward();
        while(!doneInformPvpRankReward)
            yield return new WaitForSeconds(0.1f);

        // doneCheckAttendance lives on the shared StaticObject, so attendance is requested only
        // until it has been set once. Both attendance callbacks set it, including on a server
        // error, so this wait ends whether the request succeeds or fails.
        if(!Singleton<StaticObject>.Instance.doneCheckAttendance)
            CheckAttendanceReq();
        while(!Singleton<StaticObject>.Instance.doneCheckAttendance)
            yield return new WaitForSeconds(0.1f);

        // getAttendanceReward is set here in two cases: the tutorial reward was already received,
        // or it was not and the tutorial is at _START or _CANCEL. In other cases the next wait
        // depends on the flag being set elsewhere, such as by CheckAttendanceOK when today's
        // attendance is already recorded.
        if(Singleton<UserManager>.Instance.GetMyUserInfo().TutoReward == false)
        {
            switch (TutorialManager.Instance.tutoProgress)
            {
                case TutorialManager.TUTO_PROCESS._START:
                case TutorialManager.TUTO_PROCESS._CANCEL:
                    Singleton<StaticObject>.Instance.lobbyManager.getAttendanceReward = true;
                    break;
            }
        }
        else if(Singleton<UserManager>.Instance.GetMyUserInfo().TutoReward == true)
        {
            Singleton<StaticObject>.Instance.lobbyManager.getAttendanceReward = true;
        }

        while (!Singleton<StaticObject>.Instance.lobbyManager.getAttendanceReward)
            yield return new WaitForSeconds(0.1f);

        // When the VIP table's checkTime returns true, a downgrade message is shown and the
        // sequence waits for the shared checkVIPDownGrade flag before going on.
        if (Singleton<Tablesmanager>.Instance.m_VipTableManager.checkTime()==true)
        {
            Singleton<Tablesmanager>.Instance.m_VipTableManager.VIPDownGradeMessage();
            while (!Singleton<StaticObject>.Instance.checkVIPDownGrade)
                yield return new WaitForSeconds(0.1f);
        }

        // The tutorial starts only for players without the tutorial reward whose progress is
        // neither _CANCEL nor _EXIT.
        if (Singleton<UserManager>.Instance.GetMyUserInfo().TutoReward == false && TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._CANCEL && TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._EXIT)
        {
            Singleton<StaticObject>.Instance.tutorialManager.TutorialPlay();
        }
        
        // Runs last, after every popup above has been dismissed; it may send more server requests
        // and show the loading circle.
        CheckNotice();

    }
    
    /// <summary>
    /// Shows the notice with OnInformDailyCash as the close callback, then credits the daily amount
    /// and zeroes it locally so the gate in EnterSequence skips it next time.
    /// </summary>
    void InformDailyCash()
    {
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_lobby_got_flat_rate_cash", gameObject, "OnInformDailyCash"); // 통합형 정액제 수령
        Singleton<UserManager>.Instance.ModifyGameCash(Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentDaily);
        Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentDaily = 0;
    }

    void OnInformDailyCash()
    {
        doneInformDailyCash = true;
    }

    /// <summary>
    /// Formats the player's PVP rank into the localized text, then zeroes the three reward fields;
    /// unlike InformDailyCash, this method credits no currency.
    /// </summary>
    void InformPvpReward()
    {
        int rank = Singleton<UserManager>.Instance.mOwnerExInfo.PVPRank;

        Singleton<MessageBoxUI>.Instance.ShowMessgeBox(string.Format(GlobalUtils.GetText("t_lobby_got_pvp_reward"), rank), gameObject, "OnInformPvpReward"); // 전경 집계 보상 획득(등수)
        Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardCash = 0;
        Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardGold = 0;
        Singleton<UserManager>.Instance.mOwnerExInfo.PVPRewardStarCoin = 0;
    }

    void OnInformPvpReward()
    {
        doneInformPvpRankReward = true;
    }

    /// <summary>
    /// Callback passed to both quest info requests. Only the call that brings the count to zero
    /// hides the loading circle and runs the lobby manager's dialog event check. For example, with
    /// two requests out the count goes 2, 1, 0, and the work happens on the second call.
    /// </summary>
    void OnFinishCheckQuest()
    {
        countCheckingQuest--;
        if(countCheckingQuest == 0)
        {
            mLobbyManager.SetActiveLoadingCircle(false);

            mLobbyManager.CheckDialogEvent();
        }
    }

    /// <summary>
    /// Builds a GET to GOG/user/attend/{userSN}/{authCode}. The reply arrives later through
    /// CheckAttendanceOK or CheckAttendanceFail, which are looked up by name on this GameObject.
    /// </summary>
    void CheckAttendanceReq()
    {
        GOGWebMsg _webMsg = new GOGWebMsg();
        string gogUserSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        _webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/attend/"
            + gogUserSN + "/" + userAuthCode);

        _webMsg.SetCallbackInfo(this.gameObject, "CheckAttendanceOK", "CheckAttendanceFail");
        
        var _GOGNetwork = StaticObject.Instance.GetComponent<GOGNetwork>();
        _GOGNetwork.Send(_webMsg, GOGNetwork.WebMessageType.GET);
    }

    /// <summary>
    /// Parses the attendance reply. On a server error it shows the message and still releases the
    /// attendance gate, so EnterSequence moves on without showing the attendance panel.
    /// </summary>
    void CheckAttendanceOK(WWW www)
    {
        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult != (int)GOGError.Success)
        {
            string strMessage = JsonUtil.GetSafeString(root_json, "message");
            MessageBoxUI.Instance.ErrorMessage(iResult, strMessage);
            Singleton<StaticObject>.Instance.doneCheckAttendance = true;
            return;
        }

        // 여기까지 온 시점에서는 서버에 정상적인 결과를 받은 상태....

        JsonData user_attend_json = JsonUtil.GetSafeJsonObj(root_json, "user_attend_info");

        int AttendCount = JsonUtil.GetSafeInt32(user_attend_json, "AttendCount");
        int AttendToday = JsonUtil.GetSafeInt32(user_attend_json, "AttendToday");

        // 출석 체크를 했냐 안했냐
        if (AttendToday == (int)AttendInfoUpdateState.NOUPDATE)
        {
            // NOUPDATE is handled as not yet attended today. The reward table is built and the
            // panel is shown without its close button, and getAttendanceReward is left unset here.
            HLobbyAttendance.SetupInfo info = new HLobbyAttendance.SetupInfo();

            info.AttendCount = AttendCount;

            // 32일 이상 시간이 경과 했을수도 있으니 서버에서 내려오 는데이타 보관
            bool b_succ = false;
            JsonData reward_info_json = JsonUtil.GetSafeJsonObj(root_json, "attend_reward_info");

            // Entries are keyed by their position in the reply, not by day number.
            for( int i = 0; i < reward_info_json.Count; ++i )
            {
                AttendRewardInfo rewardInfo = new AttendRewardInfo();

                rewardInfo.day = JsonUtil.GetSafeInt32(reward_info_json[i], "Day");
                rewardInfo.rewardItemType = JsonUtil.GetSafeInt32(reward_info_json[i], "RewardItemType");
                rewardInfo.rewardItemValue = JsonUtil.GetSafeInt32(reward_info_json[i], "RewardItemValue");

                // Days before AttendCount are marked as rewarded and the day equal to it as
                // today's. For AttendCount 3, days 1 and 2 are done, day 3 is today, and later
                // days are neither.
                rewardInfo.doneReward = rewardInfo.day < AttendCount;
                rewardInfo.todaysReward = rewardInfo.day == AttendCount;

                if(rewardInfo.todaysReward)
                    b_succ = true;

                info.dicRewardTable.Add(i, rewardInfo);
            }

            SetActiveAttendancePanel(true);
            lobbyAttendance.Setup(info);
            lobbyAttendance.SetActiveCloseButton(false);
        }
        else
        {
            // Any other AttendToday value means there is nothing to show, so the attendance reward
            // gate is released directly.
            Singleton<StaticObject>.Instance.lobbyManager.getAttendanceReward = true;
        }

        Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);

        Singleton<StaticObject>.Instance.doneCheckAttendance = true;
    }

    /// <summary>
    /// Shows a generic failure message and releases the attendance gate; getAttendanceReward is
    /// left as it was.
    /// </summary>
    void CheckAttendanceFail(WWW www)
    {
        MessageBoxUI.Instance.ShowMessgeBox("t_lobby_fail_load_attend_info");

        Singleton<StaticObject>.Instance.doneCheckAttendance = true;
    }

    /// <summary>
    /// Runs each frame once initialized. It keeps MainCam as Camera.current and turns each touch
    /// that begins on a collider into a select animation on that object.
    /// </summary>
    public override void DoUpdate()
    {
        if(mInitialized == false)
            return;

        // ScreenPointToRay below uses Camera.current, so Camera.current is pointed at the lobby
        // camera first.
        if( Camera.current != MainCam )
            Camera.SetupCurrent( MainCam );

        //폰에서만 사용할 쿼드 터치인프터페이스
        int touchCount = Input.touchCount;

        for (int i = 0; i < touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            Vector2 v2 = touch.position;

            if (touch.phase == TouchPhase.Began)
            {
                Ray ray = Camera.current.ScreenPointToRay(v2);

                // 드레그하는 방향을 가져온다.
                Vector3 v3direct = ray.direction;
                RaycastHit hit;

                // Physics가 레이를 쏜다.
                if (Physics.Raycast(ray, out hit, 10000.0f))
                {
                    // A hit object without an Animation component ends the whole update through
                    // return, so touches later in the same frame are not processed.
                    Animation ani = hit.collider.gameObject.GetComponent<Animation>();
                    if (null == ani)
                        return;
                    // Range with int arguments excludes the upper bound, so this gives 0 or 1 with
                    // even odds. A 1 plays select_02 only if that clip exists and falls back to
                    // select_01 otherwise.
                    int select_ani = UnityEngine.Random.Range(0, 2);
                    if (0 == select_ani)
                    {
                        hit.collider.gameObject.GetComponent<Animation>().Play("select_01");
                    }
                    else if (null != hit.collider.gameObject.GetComponent<Animation>().GetClip("select_02"))
                    {
                        hit.collider.gameObject.GetComponent<Animation>().Play("select_02");
                    }
                    else
                    {
                        hit.collider.gameObject.GetComponent<Animation>().Play("select_01");
                    }

                }
            }
        }

    }

    /// <summary>
    /// Destroys the normal-rig models in characterList and the first child of each VR anchor, and
    /// hides all fourteen info panels, so MakeHomeCharacters starts from empty slots.
    /// </summary>
    void Clear()
    {
        foreach(GameObject go in characterList)
        {
            Destroy(go);
        }
        characterList.Clear();

        foreach (Transform t in infoTr)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in infoTrVr)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in modelTrVr)
        {
            if (t.childCount > 0)
                DestroyObject(t.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Ends the team-setting tutorial step, if it is active, before leaving for the waiting room.
    /// </summary>
    void ButtonClickWaitingRoom()
    {
        TutoTeemEnd();
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.WAITINGROOM);
    }

    void ButtonClickMission()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.STAGESELECT);
    }

    void ButtonClickFriend()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.FRIEND);
    }

    void ButtonClickDungeon()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.SELECT_DUNGEON);
    }

    void ButtonClickMyRoom()
    {
        // Ends the character tutorial step, if it is active, before opening the room page.
        TutoCharacterEnd();
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.MY_ROOM);
    }

    void ButtonClickStore()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.STORE);
    }

    void ButtonClickMailBox()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.MAIL_BOX);
    }

    /// <summary>
    /// Ignores the tap while either of the lobby manager's quest check flags is set.
    /// </summary>
    void ButtonClickQuest()
    {
        if(!mLobbyManager.bNeedCheckDailyQuestStatus && !mLobbyManager.bNeedCheckFiniteQuestStatus)
        {
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.ACHIEVEMENT);
        }
    }

    /// <summary>
    /// Finds the settings panel by scene path; if it is absent the tap does nothing. Before the
    /// panel is shown, the camera mode button's label is set to the next camera mode's name.
    /// </summary>
    void ButtonClickSetting()
    {
        GameObject goTemp = GameObject.Find("Lobby_Main/Lobby");
        Transform settingRoot = goTemp.transform.FindChild("4_Setting");

        if(null == settingRoot)
            return;

        Transform btn05label = settingRoot.Find("Setting_Mobile/Btns/05_CameraMode/Label");
        btn05label.GetComponent<UILabel>().text = StaticObject.Instance.GetNextCameraModeStr();

        settingRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// Consumes the team-changed flag so the rebuild happens once per change. It plays the
    /// door-open effect and builds the models behind it.
    /// </summary>
    public void SetHomeCharacter()
    {
        if( mLobbyManager.mbLobbyTeamChanged == true )
        {
            mLobbyManager.mbLobbyTeamChanged = false;

            OpenDoor();
            StartCoroutine("MakeHomeCharacters");
        }
    }

    /// <summary>
    /// Builds the 3D team with the 3D camera switched off, yielding single frames between steps to
    /// spread out the instantiation work. The camera is switched back on once every slot is built.
    /// </summary>
    IEnumerator MakeHomeCharacters()
    {
        mLobbyManager.mCamera3D.enabled = false;

        Clear();
        yield return null;// 한프래임 쉬고 다음 로직 실행함

        // Uses the player's own inventory in MY_HOME and the friend dictionary in either visit
        // mode.
        Dictionary< int, GogCharacterInfo > TemCharacters = null;
        if( mLobbyManager.lobbyHomeMode == Mode.MY_HOME )
        {
            TemCharacters = Singleton<GogCharacterInven>.Instance.DicInvenCharacter;
        }
        else if( mLobbyManager.lobbyHomeMode == Mode.VISIT_FRIEND || mLobbyManager.lobbyHomeMode == Mode.VISIT_PVP_RANKER )
        {
            TemCharacters = mLobbyManager.dicFriendsHomeCharacter;
        }
        
        int i = 0;
        foreach(KeyValuePair<int, GogCharacterInfo> keyvalue in TemCharacters)
        {
            GogCharacterInfo info = keyvalue.Value;
            // Only team members with teamPos 1 are shown, each at the anchor given by its SlotPos.
            if(info.m_CharacterUpdateData.teamPos != 1)
            {
                continue;
            }
            int SlotPos = info.m_CharacterUpdateData.SlotPos;

            // The prefab path is Prefab/Character/ plus the character's FileName, and the same
            // path is used for both rigs.
            string Resourcename = "Prefab/Character/" + info.m_GogCharacterBase.FileName;
            
            yield return null; // 한 프래임 쉬고 다음 로직 실행함 
            GameObject insGo = GlobalUtils.CreateInstCharacter(info.m_GogCharacterBase, Resourcename, modelTr[SlotPos]);

            ////////VR////////
            if (modelTrVr[SlotPos].childCount > 0)
                Destroy(modelTrVr[SlotPos].GetChild(0).gameObject);
            // The VR copy is created after any existing child of the VR anchor has been destroyed;
            // only the normal copy is tracked in characterList.
            GameObject vrInsGo = GlobalUtils.CreateInstCharacter(info.m_GogCharacterBase, Resourcename, modelTrVr[SlotPos]);
            /////////////////

            yield return null; // 한 프래임 쉬고 다음 로직 실행함 
            characterList.Add(insGo);
            // Both copies loop their animation and get an AniModel component.
            insGo.GetComponent<Animation>().GetComponent<Animation>().wrapMode = WrapMode.Loop;
            insGo.AddComponent<AniModel>();

            vrInsGo.GetComponent<Animation>().GetComponent<Animation>().wrapMode = WrapMode.Loop;
            vrInsGo.AddComponent<AniModel>();

            infoTr[SlotPos].gameObject.SetActive(true);            
            infoTrVr[SlotPos].gameObject.SetActive(true);
            // Star count and level are written to both rigs' info panels, so switching rigs shows
            // the same data.
            GlobalUtils.MakeStar(infoTr[SlotPos].Find("StarRoot"), infoTr[SlotPos].Find("Star").gameObject, info.m_GogCharacterBase.Star);
            GlobalUtils.MakeStar(infoTrVr[SlotPos].Find("StarRoot"), infoTrVr[SlotPos].Find("Star").gameObject, info.m_GogCharacterBase.Star);
            infoTr[SlotPos].Find("Lv").GetComponent<UILabel>().text = "Lv. " + info.m_CharacterUpdateData.Level.ToString();
            infoTrVr[SlotPos].Find("Lv").GetComponent<UILabel>().text = "Lv. " + info.m_CharacterUpdateData.Level.ToString();
        }
        mLobbyManager.mCamera3D.enabled = true; // 켜주기

        yield return null; // 한 프래임 쉬고 다음 로직 실행함 
        // CloseDoor is called only when the HUD has not yet marked the screen opened.
        if(!opened)
            CloseDoor();
    }

    /// <summary>
    /// Requests badge flags, stamina and VIP data from GOG/user/lobbystatus and shows the loading
    /// circle until one of the callbacks hides it.
    /// </summary>
    public void NoticeLobbyStatusReq()
    {
        GOGWebMsg _webMsg = new GOGWebMsg();
        string gogUserSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        _webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/lobbystatus/"
            + gogUserSN + "/" + userAuthCode);

        _webMsg.SetCallbackInfo(this.gameObject, "NoticeLobbyStatusOK", "NoticeLobbyStatusFail");

        var _GOGNetwork = StaticObject.Instance.GetComponent<GOGNetwork>();
        _GOGNetwork.Send(_webMsg, GOGNetwork.WebMessageType.GET);

        mLobbyManager.SetActiveLoadingCircle(true);
    }

    /// <summary>
    /// On success, each Notice field equal to 1 turns its badge on and any other value turns it
    /// off. Stamina and its cooldown are stored on the owner info. The VIP data may report a grade
    /// rise, which triggers an upgrade message.
    /// </summary>
    void NoticeLobbyStatusOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        // 로딩 서클 비활성화

        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult != (int)GOGError.Success)
        {
            string strMessage = JsonUtil.GetSafeString(root_json, "message");
            MessageBoxUI.Instance.ErrorMessage(iResult, strMessage);
            return;
        }

        // 여기까지 온 시점에서는 서버에 정상적인 결과를 받은 상태....

        JsonData info_json = JsonUtil.GetSafeJsonObj(root_json, "lobby_status_info");

        bool bNoticeQuest = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeQuest");
        bool bNoticeFriend = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeFriend");
        bool bNoticeCharacter = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeCharacter");
        bool bNoticeShop = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeShop");
        bool bNoticePost = 1 == JsonUtil.GetSafeInt32(info_json, "NoticePostBox");
        bool bNoticeDungeon = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeDungeon");
        bool bNoticeMission = 1 == JsonUtil.GetSafeInt32(info_json, "NoticeMission");

        // 유저 정보 넣어두기
        JsonData user_info_json = JsonUtil.GetSafeJsonObj(root_json, "user_info");
        Singleton<UserManager>.Instance.mOwnerExInfo.Stamina = JsonUtil.GetSafeInt32(user_info_json, "Stamina");
        Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime = JsonUtil.GetSafeFloat(user_info_json, "StaminaCooltime");

        SetActiveNewIcon(SubMenuButton.FRIEND, bNoticeFriend);
        // The friend flag is also stored on the friend page, so CheckNotice can reuse it without a
        // request.
        mLobbyManager.lobbyFriend.bNeedNotice = bNoticeFriend;
        SetActiveNewIcon(SubMenuButton.CHARACTER, bNoticeCharacter);
        SetActiveNewIcon(SubMenuButton.SHOP, bNoticeShop);
        SetActiveNewIcon(SubMenuButton.POSTBOX, bNoticePost);
        // The dungeon badge ignores NoticeDungeon: it is cleared, then turned on only when
        // StaticObject's isboss is false.
        SetActiveNewIcon(SubMenuButton.DUNGEON, false);
        SetActiveNewIcon(SubMenuButton.MISSION, bNoticeMission);
        if (!Singleton<StaticObject>.Instance.isboss)
        {
            SetActiveNewIcon(SubMenuButton.DUNGEON, true);
        }

        JsonData user_info_vipgrade = JsonUtil.GetSafeJsonObj(root_json, "vip_grade_info");

        bool vipGradeUP = Singleton<Tablesmanager>.Instance.m_VipTableManager.InAppPurchaseVIPPoint(user_info_vipgrade);

        if(vipGradeUP == true)
        {
            Singleton<Tablesmanager>.Instance.m_VipTableManager.VIPUpgradeMessage();
        }
    }

    /// <summary>
    /// Hides the loading circle, then shows the raw reply text only when its result is
    /// GOGError.Fail; other results pass silently.
    /// </summary>
    void NoticeLobbyStatusFail(WWW www)
    {
       mLobbyManager.SetActiveLoadingCircle(false);

        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult == (int)GOGError.Fail)
        {
            MessageBoxUI.Instance.ShowMessgeBox("NoticeLobbyStatusFail : " + www.text);
            return;
        }
    }
    
    /// <summary>
    /// Sends the post list request. Its success handler only reports server errors and stores
    /// nothing from the reply.
    /// </summary>
    public void GetPostListReq()
    {
        GOGWebMsg _webMsg = new GOGWebMsg();
        string gogUserSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        _webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/postbox/postlist/"
            + gogUserSN + "/" + userAuthCode);

        _webMsg.SetCallbackInfo(this.gameObject, "GetPostListOK", "GetPostListFail");

        var _GOGNetwork = StaticObject.Instance.GetComponent<GOGNetwork>();
        _GOGNetwork.Send(_webMsg, GOGNetwork.WebMessageType.GET);
    }

    void GetPostListOK(WWW www)
    {
        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult != (int)GOGError.Success)
        {
            string strMessage = JsonUtil.GetSafeString(root_json, "message");
            MessageBoxUI.Instance.ErrorMessage(iResult, strMessage);
            return;
        }
    }

    void GetPostListFail(WWW www)
    {
        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult == (int)GOGError.Fail)
        {
            MessageBoxUI.Instance.ShowMessgeBox("GetPostListFail : " + www.text);
            return;
        }
    }

    /// <summary>
    /// Account withdrawal uses the same request pattern as the others, with the loading circle
    /// shown until a callback runs.
    /// </summary>
    public void UserWithdrawReq()
    {
        GOGWebMsg _webMsg = new GOGWebMsg();
        string gogUserSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        _webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/withdraw/"
            + gogUserSN + "/" + userAuthCode);

        _webMsg.SetCallbackInfo(this.gameObject, "UserWithdrawOK", "UserWithdrawFail");

        var _GOGNetwork = StaticObject.Instance.GetComponent<GOGNetwork>();
        _GOGNetwork.Send(_webMsg, GOGNetwork.WebMessageType.GET);

        mLobbyManager.SetActiveLoadingCircle(true);
    }

    /// <summary>
    /// After a successful withdrawal, the camera mode is reset and every PlayerPrefs key is deleted
    /// before the completion message. The message's close callback quits the application.
    /// </summary>
    void UserWithdrawOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData root_json = JsonMapper.ToObject(www.text);

        int iResult = JsonUtil.GetSafeInt32(root_json, "result");
        if (iResult != (int)GOGError.Success)
        {
            string strMessage = JsonUtil.GetSafeString(root_json, "message");
            MessageBoxUI.Instance.ErrorMessage(iResult, strMessage);
            return;
        }

        // 여기까지 온 시점에서는 서버에 정상적인 결과를 받은 상태....

        // 카메라모드 초기화
        StaticObject.Instance.SetCameraMode( StaticObject.CAMERA_MODE.MODE_NORMAL );
        PlayerPrefs.DeleteAll();
        MessageBoxUI.Instance.ShowMessgeBox("t_lobby_done_remove_account", this.gameObject, "QuitGame"); // 탈퇴 완료 메시지, 종료 처리
    }

    void UserWithdrawFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        MessageBoxUI.Instance.ShowMessgeBox("UserWithdrawFail: " + www.text);
    }

    void UserWithdrawCancel()
    {
        // do nothing
    }


    public void RefreshPostList()
    {
    }
    
    /// <summary>
    /// Chooses between a full server refresh and a local badge refresh. A full refresh runs on the
    /// first call, or when at least CHECK_NOTICE_TERM_MINUTES have passed since the last one.
    /// Entering 4 minutes after the last refresh takes the local path; entering at 5 minutes or
    /// later sends the lobby status request and both quest requests.
    /// </summary>
    void CheckNotice()
    {
        countCheckingQuest = 0;

        /// 5분 지났을 경우에만 체크, 그렇지 않을 경우 체크하지 않음
        if(bFirstTime || DateTime.Now.Subtract(lastTimeCheckNotice).TotalMinutes >= (double)CHECK_NOTICE_TERM_MINUTES)
        {
            bFirstTime = false;
            lastTimeCheckNotice = DateTime.Now;
            NoticeLobbyStatusReq();

            // With both requests sent the count is 2, and OnFinishCheckQuest acts when the second
            // reply brings it back to 0.
            countCheckingQuest++;
            mLobbyManager.DailyQuestInfoReq(OnFinishCheckQuest);
            countCheckingQuest++;
            mLobbyManager.FiniteQuestInfoReq(OnFinishCheckQuest);
        }

        /// 갱신된 정보가 없음
        else
        {
            // Within the interval, quest info is requested again only for the flags the lobby
            // manager still has set. If neither is set, the achievement badge takes the
            // achievement page's own flag.
            if(mLobbyManager.bNeedCheckDailyQuestStatus || mLobbyManager.bNeedCheckFiniteQuestStatus)
            {
                if(mLobbyManager.bNeedCheckDailyQuestStatus)
                {
                    countCheckingQuest++;
                    mLobbyManager.DailyQuestInfoReq(OnFinishCheckQuest);
                }

                if(mLobbyManager.bNeedCheckFiniteQuestStatus)
                {
                    countCheckingQuest++;
                    mLobbyManager.FiniteQuestInfoReq(OnFinishCheckQuest);
                }
            }
            else
            {
                SetActiveNewIcon(SubMenuButton.ACHIEVEMENT, mLobbyManager.lobbyAchievement.bNeedNotice);
            }

            // The other badges are copied from their pages only once those pages have been
            // initialized; otherwise a badge keeps its previous state.
            if(mLobbyManager.lobbyFriend.mInitialized)
                SetActiveNewIcon(SubMenuButton.FRIEND, mLobbyManager.lobbyFriend.bNeedNotice);

            if(mLobbyManager.lobbyMyRoom.mInitialized)
                SetActiveNewIcon(SubMenuButton.CHARACTER, mLobbyManager.lobbyMyRoom.NeedNotice());

            if(mLobbyManager.lobbyStore.mInitialized)
                SetActiveNewIcon(SubMenuButton.SHOP, mLobbyManager.lobbyStore.bNeedNotice);

            if(mLobbyManager.lobbyMailBox.mInitialized)
                SetActiveNewIcon(SubMenuButton.POSTBOX, mLobbyManager.lobbyMailBox.bNeedNotice);
            // On the local path, the dungeon badge turns on when either infinity or PVP content is
            // new, then is forced off when isboss is false.
            if(Singleton<StaticObject>.Instance.isinfinityNew == true || Singleton<StaticObject>.Instance.isPvpNew == true)
            {
                SetActiveNewIcon(SubMenuButton.DUNGEON, true);
            }
            else
            {
                SetActiveNewIcon(SubMenuButton.DUNGEON, false);
            }
            if (!Singleton<StaticObject>.Instance.isboss)
            {
                SetActiveNewIcon(SubMenuButton.DUNGEON, false);
            }
        }

        // The loading circle is shown only when quest requests went out; OnFinishCheckQuest hides
        // it again.
        if(countCheckingQuest > 0)
            mLobbyManager.SetActiveLoadingCircle(true);
    }
    
    void QuitGame()
    {
        Application.Quit();
    }

    // 로비문이 열리는 효과를 발동함
    void OpenDoor()
    {
        mLobbyManager.mHUD.OpenDoor();
    }
    /// <summary>
    /// Both door methods forward to the HUD, whose screenOpened flag is what the opened property
    /// reads.
    /// </summary>
    void CloseDoor()
    {
        mLobbyManager.mHUD.CloseDoor();
    }

    /// <summary>
    /// Setting the team-changed flag makes the next SetEnable rebuild the models from the player's
    /// own inventory behind the door effect.
    /// </summary>
    public void ClickBackFromVisitFriend()
    {
        mLobbyManager.lobbyHomeMode = Mode.MY_HOME;
        mLobbyManager.mbLobbyTeamChanged = true;
        mLobbyManager.OpenPage(pageFromVisitToReturn);
    }

    /// <summary>
    /// Opens the platform achievements screen through Unity's Social API.
    /// </summary>
    public void ClickGoogleAchive()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Stores the page that the back button returns to after a visit.
    /// </summary>
    public void SetReturnPage( StaticObject.LOBBY_PAGE page )
    {
        if( mLobbyManager.lobbyHomeMode != Mode.VISIT_PVP_RANKER || mLobbyManager.lobbyHomeMode != Mode.VISIT_FRIEND )
            pageFromVisitToReturn = page;
    }

    /// <summary>
    /// Runs the VIP page's setup, init and enable on every tap.
    /// </summary>
    public void ClickVip()
    {
        mLobbyManager.lobbyVip.InitialSetup(mLobbyManager);
        mLobbyManager.lobbyVip.Init();
        mLobbyManager.lobbyVip.SetEnable( true );
    }


    void SetActiveAttendancePanel(bool bActive)
    {
        lobbyAttendance.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// Hides a badge by making its sprite colour clear rather than deactivating it. Its flashing
    /// animation, if it has one, is stopped whether the badge is being shown or hidden.
    /// </summary>
    public void SetActiveNewIcon(SubMenuButton btn, bool bActive)
    {
        Transform trIcon = null;
        switch(btn)
        {
            case SubMenuButton.ACHIEVEMENT:
                trIcon = transform.FindChild("Btns/01_Quest/New_icon");
                break;
            case SubMenuButton.CHARACTER:
                trIcon = transform.FindChild("Btns/03_Character/New_icon");
                break;
            case SubMenuButton.DUNGEON:
                trIcon = transform.FindChild("Btns/05_Dungeon/New_icon");
                break;
            case SubMenuButton.FRIEND:
                trIcon = transform.FindChild("Btns/02_Friend/New_icon");
                break;
            case SubMenuButton.MISSION:
                trIcon = transform.FindChild("Btns/06_Mission/New_icon");
                break;
            case SubMenuButton.POSTBOX:
                trIcon = transform.FindChild("Btns/07_Post_Btn/New_icon");
                break;
            case SubMenuButton.SHOP:
                trIcon = transform.FindChild("Btns/04_Store/New_icon");
                break;
        }

        trIcon.GetComponent<UISprite>().color = bActive ? Color.white : Color.clear;

        HUISimpleAni flashing = trIcon.GetComponent<HUISimpleAni>();
        if(flashing != null)
            flashing.enableAni = false;
    }


    /// <summary>
    /// true shows the normal rig and hides the VR rig; false does the reverse.
    /// </summary>
    public void CharModelSizeChange( bool normal_or_vr)
    {
        if( normal_or_vr == true)
        {
            charParant.gameObject.SetActive(true);
            vrCharParant.gameObject.SetActive(false);
        }
        else
        {
            charParant.gameObject.SetActive(false);
            vrCharParant.gameObject.SetActive(true);
        }
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Acts only in the team-setting, item, enchant and level-up tutorial stages. In those stages
    /// it restores the team button's icon depth and sets the tutorial's isPalying flag.
    /// </summary>
    public void TutoTeemEnd()
    {
        switch (TutorialManager.Instance.tutoProgress)
        {
            case TutorialManager.TUTO_PROCESS._TEAMSEETING:
            case TutorialManager.TUTO_PROCESS._ITEM:
            case TutorialManager.TUTO_PROCESS._ENCHANT:
            case TutorialManager.TUTO_PROCESS._LEVELUP:
                break;
            default:
                return;            
        }
            TutorialManager.Instance.TutoIconDepthReturn("Lobby/0_Home/Btns", "00_TeamSetting");
            TutorialManager.Instance.isPalying = true;
    }

    /// <summary>
    /// Does the same for the character button, during the _CHARACTER stage only.
    /// </summary>
    public void TutoCharacterEnd()
    {
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER)
        {
            TutorialManager.Instance.TutoIconDepthReturn("Lobby/0_Home/Btns", "03_Character");
            TutorialManager.Instance.isPalying = true;
        }
        
    }
}
