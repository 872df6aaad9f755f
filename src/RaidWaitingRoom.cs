/*
 * Runs the boss-raid waiting room: it shows up to three party members and counts down to the start
 * of the raid. InitialSetup places the local player in the left slot and starts polling the server
 * every two seconds. Each successful reply feeds the party list into AddMember, which fills the
 * centre or right slot in the shared StaticObject.Instance.raidMember array. Update shows the
 * seconds left until the deadline set by SetTimer. Any time spent in a network error is added back
 * to the deadline on the next successful poll. When time runs out, it loads the raid scene or asks
 * before a solo start.
 */
using UnityEngine;

public class RaidWaitingRoom : HLobbyUIBase
{
    /// <summary>
    /// Per-slot party data kept in StaticObject.Instance.raidMember. Slot 0 is the local player and
    /// slots 1 and 2 are other members. isEmpty decides which slot a new member takes.
    /// </summary>
    public class Member
    {
        public string nickName;
        public string characterfile;
        public bool isEmpty = true;
        public int userLevel;
        public int EvolutionType;
        public int MaxHP;
        public int AttackPoint;
        public int isPlaying;


        public bool battleStart;

        /// <summary>
        /// Marks the slot as taken and resets isPlaying to -1.
        /// </summary>
        public void Set(string nick, string file,int lv, int hp,int evType)
        {
            isEmpty = false;
            nickName = nick;
            characterfile = file;
            userLevel = lv;
            MaxHP = hp;
            EvolutionType = evType;
            isPlaying = -1;
        }
    }

    /// <summary>
    /// Absolute Time.time at which the raid starts. SetTimer sets it, and a successful status poll
    /// pushes it back by stoptim.
    /// </summary>
    float gameStartTim=0;
    /// <summary>
    /// Seconds spent while the network reports an error. These are added to gameStartTim on the
    /// next successful poll, so the countdown does not lose that time.
    /// </summary>
    float stoptim = 0;
    UILabel LbTimer;

    GameObject NamePosLeft;
    GameObject NamePosRight;
    GameObject NamePosCenter;

    GOGNetwork net;




    public override void InitialSetup(LobbyManager lobbyManager)
    {
        // The guard keeps the local player from being added twice and a second polling loop from
        // starting.
        if (mInitialized)
            return;

        base.InitialSetup(lobbyManager);

        NamePosCenter = transform.FindChild("Pos_Center").gameObject;
        NamePosRight = transform.FindChild("Pos_Right").gameObject;
        NamePosLeft = transform.FindChild("Pos_Left").gameObject;

        // The centre and right name frames stay hidden until AddMember puts a member in them.
        NamePosRight.SetActive(false);
        NamePosCenter.SetActive(false);


        net = StaticObject.Instance.GetComponent<GOGNetwork>();
        
        UserInfo myinfo = UserManager.Instance.GetMyUserInfo();

        // The local player always goes to position 0, the left slot. Its model comes from the
        // first leader file and its HP from the team-1 total.
        AddMember(StaticObject.Instance.m_AppMainInfo.m_NickName,
            GogCharacterInven.Instance.leaderFile[0], myinfo.Level,
            GogCharacterInven.Instance.GetFinalTeamHP(1), 0);

        // Every transform under each name frame is moved to the UI_0 layer. The three loops are
        // the same except for the frame they walk.
        Transform[] trs = NamePosCenter.GetComponentsInChildren<Transform>();
        GlobalUtils.DebugLog("trs Length : "+trs.Length);
        for(int i=0; i<trs.Length;i++)
        {
            trs[i].gameObject.layer = LayerMask.NameToLayer("UI_0");
        }

        trs = NamePosRight.GetComponentsInChildren<Transform>();
        GlobalUtils.DebugLog("trs Length : " + trs.Length);
        for (int i = 0; i < trs.Length; i++)
        {
            trs[i].gameObject.layer = LayerMask.NameToLayer("UI_0");
        }

        trs = NamePosLeft.GetComponentsInChildren<Transform>();
        GlobalUtils.DebugLog("trs Length : " + trs.Length);
        for (int i = 0; i < trs.Length; i++)
        {
            trs[i].gameObject.layer = LayerMask.NameToLayer("UI_0");
        }

        stoptim = 0;

        LbTimer = transform.Find("Label_Timer").GetComponent<UILabel>();

        // The first status poll runs two seconds after setup. After that, each reply schedules the
        // next one.
        Invoke("CallLobbyBossRaidStatus", 2.0f);

    }

    public void AddMember(string NickName, string file, int ULevel, int hp, int posIdx,int evType=0)
    {

        Transform stFrame = null;

        Transform trSlot = null;

        // Position 0 uses the left model slot and name frame. It also writes isPlaying = 1 into
        // slot 1 before slot 0 itself is filled.
        if (posIdx == 0)
        {
            trSlot = transform.FindChild("Models/Pos_Left");
            stFrame = NamePosLeft.transform;

            StaticObject.Instance.raidMember[1].isPlaying = 1;
            
        }
        else
        {
            // For any non-zero posIdx, the given value is replaced. Slot 1 is used if it is empty
            // or already holds this nickname, then slot 2 the same way; otherwise the member is
            // dropped with an error. Repeated polls therefore keep each member in the slot it
            // first took.
            if (StaticObject.Instance.raidMember[1].isEmpty || StaticObject.Instance.raidMember[1].nickName == NickName)
                posIdx = 1;
            else if (StaticObject.Instance.raidMember[2].isEmpty || StaticObject.Instance.raidMember[2].nickName == NickName)
                posIdx = 2;
            else
            {
                Debug.LogError("Member Position Error");
                return;
            }

            if (posIdx == 1)
            {
                trSlot = transform.FindChild("Models/Pos_Center");
                stFrame = NamePosCenter.transform;
            }
            else if (posIdx == 2)
            {
                trSlot = transform.FindChild("Models/Pos_Right");
                stFrame = NamePosRight.transform;
            }
        }


        trSlot.gameObject.SetActive(true);
        stFrame.gameObject.SetActive(true);

        // Slot data is refreshed on every call, even when the model is not rebuilt.
        StaticObject.Instance.raidMember[posIdx].Set(NickName, file, ULevel, hp,evType);

        UILabel LName = stFrame.FindChild("Name").GetComponent<UILabel>();

        // The nickname already on the frame's label shows the model was created before, so later
        // polls do not spawn it again.
        if (LName.text != NickName)
        {
            GameObject chItem = GlobalUtils.CreateInstObject("Prefab/Character/" + file, file, trSlot);
            // Models flagged with RotInverse are turned 180 degrees about the vertical axis to
            // face the right way.
            if (chItem.GetComponent<UICharacterMuzzleFire>().RotInverse == true)
                chItem.transform.Rotate(Vector3.up, 180);

            // The true argument takes in inactive children as well, so every part of the model
            // ends up on the UI_0 layer.
            Transform[] trs = chItem.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trs.Length; i++)
            {
                trs[i].gameObject.layer = LayerMask.NameToLayer("UI_0");
            }

            UILabel Llv = stFrame.FindChild("Lv").GetComponent<UILabel>();
            Llv.text = "Lv. " + ULevel.ToString();

            LName.text = NickName;


        }


    }

	// Update is called once per frame
	void Update ()
    {

        // While the network is in error, the countdown display freezes and the time is stored in
        // stoptim.
        if (net.isError)
        {
            stoptim += Time.deltaTime;
        }
        else
        {
            // SetTimer must set the deadline before this check; with the starting value of 0 it
            // would pass at once.
            if (gameStartTim < Time.time)
            {
                if (StaticObject.Instance.raidMember[1].isEmpty == true && StaticObject.Instance.raidMember[2].isEmpty == true)
                {
                    // If no other member has joined, the player is asked first. OK calls
                    // StartGamePlay, and Cancel calls MoveToLobby by name on this object.
                    MessageBoxUI.Instance.ShowMessgeBoxOK_Cancle("Start Game ?", gameObject, "StartGamePlay", "MoveToLobby");
                }
                else
                {
                    StartGamePlay();
                }
                // Turning the component off makes the start decision happen only once; SetTimer
                // turns it back on.
                enabled = false;
                return;
            }

            GlobalUtils.DebugLog("gameStartTim : "+gameStartTim +" / Time.Time : "+Time.time);

            // The seconds left are rounded to the nearest whole number. For example, a deadline of
            // 30.4 at time 20.0 shows "10".
            LbTimer.text = Mathf.RoundToInt(gameStartTim - Time.time).ToString();

        }

    }


    // 로비에서 엔터에서 했던것을 여기서 주기적으로 처리하자
    public void CallLobbyBossRaidStatus()
    {
        GOGWebMsg newMsg = new GOGWebMsg();


        string userSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        newMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/bossraid/bossraidstartstatus/" + userSN + "/" + authCode);

        newMsg.AddKeyValue("szRaidExecCode", StaticObject.Instance.gameExecCode);
        newMsg.SetCallbackInfo(gameObject
            , "LobbyBossRaidStatusAskOK"
            , "LobbyBossRaidStatusAskFail");

        GOGNetwork net = StaticObject.Instance.GetComponent<GOGNetwork>();
        net.Send(newMsg, GOGNetwork.WebMessageType.POST);
    }

    // 보스방 시작상태 요청 성공
    void LobbyBossRaidStatusAskOK(WWW www)
    {
        LitJson.JsonData ojRetList = LitJson.JsonMapper.ToObject(www.text);

        int nRetValue = JsonUtil.GetSafeInt32(ojRetList, "result");
        // A non-1 result shows the server error and returns without scheduling another poll, so
        // polling stops here. The same happens when party_members is missing.
        if (nRetValue != 1)
        {
            string szMessage = JsonUtil.GetSafeString(ojRetList, "message");

            MessageBoxUI.Instance.ErrorMessage(nRetValue, szMessage, null, string.Empty);
            return;
        }


        LitJson.JsonData ojMember = JsonUtil.GetSafeJsonObj(ojRetList, "party_members");
        if (ojMember == null)
            return;


        // Members are passed with position i + 1 so they never take the local player's slot. The
        // actual slot is still chosen inside AddMember.
        for (int i = 0; i < ojMember.Count; i++)
        {
            LitJson.JsonData ojData = ojMember[i];

            string szNickName = JsonUtil.GetSafeString(ojData, "NickName");
            int nUSer = JsonUtil.GetSafeInt32(ojData, "Star");
            int nEvolutionType = JsonUtil.GetSafeInt32(ojData, "EvolutionType");
            int nULevel = JsonUtil.GetSafeInt32(ojData, "ULevel");
            int HP = JsonUtil.GetSafeInt32(ojData, "HP");
          
            // Entries with an empty nickname, or whose evolution type and Star value match no
            // character base, are skipped.
            if (szNickName.Length > 0)
            {
                GogCharacterBase gcBase = GogCharacterInven.Instance.GetCharacterBaseOfEvolTypeDef(nEvolutionType, nUSer);
                if (gcBase != null)
                {
                    mLobbyManager.lobbyRaidWaitingRoom.AddMember(szNickName, gcBase.FileName, nULevel, HP, i + 1, nEvolutionType);
                }
            }
        }


        // The time lost to network errors since the last success is added to the deadline once,
        // then cleared.
        gameStartTim += stoptim;
        stoptim = 0;


        Invoke("CallLobbyBossRaidStatus", 2.0f);

    }

    // 보스방 시작상태 요청 실패
    void LobbyBossRaidStatusAskFail(WWW www)
    {
        Debug.LogError("Boss Raid StatusAskFail : " + www.text);
        // A failed request is retried after the same two-second delay.
        Invoke("CallLobbyBossRaidStatus", 2.0f);
    }

    public void SetTimer(float t)
    {
        gameStartTim = 0;
        // The deadline is stored as an absolute time. The component is turned on so Update starts
        // counting, even after an earlier start decision turned it off.
        gameStartTim = Time.time + t;
        enabled = true;
        GlobalUtils.DebugLog("Waiting Room GameStartTime : " + gameStartTim);
    }

    void StartGamePlay()
    {
        StaticObject.Instance.LoadScene(StaticObject.GAME_PAGE.BOSSRAID);
    }

    void MoveToLobby()
    {
        // Stamina is raised by one in the local owner info before the boss-raid lobby page opens.
        UserManager.Instance.mOwnerExInfo.Stamina++;
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BOSSRAID);
    }
}
