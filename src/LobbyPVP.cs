/*
 * Drives the lobby's PvP page. On first setup it wires the buttons and rank tabs, then asks the
 * server for the player's own PvP info, the reward table and three ranking lists. Each request has
 * OK and Fail handlers; failures retry after a delay. Each ranking answer fills its own
 * index-keyed dictionary, and DoUpdate builds or refreshes one list row per tick from the
 * dictionary of the active tab. Starting a match fetches the opponent's team and adds accessory,
 * slot-matching and special-link bonuses to its stats. The result goes into StaticObject before
 * the PvP scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class LobbyPVP : HLobbyUIBase
{
    #region Mode

    /// <summary>
    /// Selects which of the three ranking dictionaries feeds the scroll list. MAX is not a real
    /// tab; it is the count used to size mRankingBtns. The field holding the mode is never
    /// explicitly initialised, so it starts at GRADE, the default value 0.
    /// </summary>
    public enum PVPRankListMode
    {
        GRADE,
        TOTAL,
        FRIEND,
        MAX,
    }

    #endregion

    #region PVP User Info

    /// <summary>
    /// One row of a ranking list as parsed from the server. charStar is not sent as its own field;
    /// each answer handler takes it from the last character of FileName.
    /// </summary>
    public struct PVPUserInfo
    {
        public int UserSN;
        public int Rank;
        public string FileName;         // 캐릭터 프로필 EX. "prof_0101"
        public string NickName;
        public int charStar;
        public int Score;
        public string PvpGrade;
    }

    #endregion

    #region Datamember

    /// <summary>
    /// Both the total and friend requests ask for this many entries, and RefreshRankList queues
    /// exactly this many row indices (0 to 49), so entries past index 49 are never shown.
    /// </summary>
    const int SizeRankListBlock = 50;           // 블락 크기 

    UIGrid mUIGrid;
    GameObject mGoScrollViewItemRank;

    /// <summary>
    /// The three dictionaries are keyed by the 0-based position of each entry in the server's
    /// rank_list array, not by rank or UserSN. Each answer handler clears its dictionary before
    /// refilling it.
    /// </summary>
    Dictionary<int, PVPUserInfo> mDicGradeRankInfo = new Dictionary<int, PVPUserInfo>();
    Dictionary<int, PVPUserInfo> mDicTotalRankInfo = new Dictionary<int, PVPUserInfo>();
    Dictionary<int, PVPUserInfo> mDicFriendRankInfo = new Dictionary<int, PVPUserInfo>();

    /// <summary>
    /// Keyed by the same row index as the rank dictionaries. Rows are created on demand and reused
    /// after that; none are removed here.
    /// </summary>
    Dictionary<int, GameObject> mDicRankInfoScrollObj = new Dictionary<int, GameObject>();       // 생성한 아이템

    PVPRankListMode mCurrentRankListMode;

    /// <summary>
    /// Row indices that still need to be redrawn. RefreshRankList fills it and
    /// RefreshRankList_PerTick removes one entry per tick.
    /// </summary>
    List<int> mListRefreshIndex = new List<int>();

    /// <summary>
    /// Stays at -1 until PVPInfoAnsOK stores the server's PvpTeamPos. OnClickGoReady ignores clicks
    /// while the value is 0 or less.
    /// </summary>
    public int myPvpTeamPos = -1;

    UIButton[] mRankingBtns;
    /// <summary>
    /// Tint for the unselected tabs: white at 40% alpha, set in InitialSetup.
    /// </summary>
    Color offBtnColor;
    UILabel mLableTapRanking;
    HLobbyPVPReward mscrollReward;



    #endregion

    #region Monobehaviour

    public override void InitialSetup(LobbyManager lobbyManager)
    {
        // A second call returns here, so the buttons are not wired twice and no second
        // HLobbyPVPReward component is added.
        if(mInitialized)
        {
            return;
        }

        base.InitialSetup(lobbyManager);

        SetButton("StaticPanel/3_TempButton", OnClickGoReady);                              // 준비 버튼
        SetButton("StaticPanel/2_Ranking/Tab_Ranking", OnClickGradeRankingTab);             // 랭킹 탭
        SetButton("StaticPanel/2_Ranking/Tab_Ranking(Top)", OnClickTotalRankingTab);        // 전체 랭킹 탭
        SetButton("StaticPanel/2_Ranking/Tab_Ranking(Friend)", OnClickFriendRankingTab);    // 친구 랭킹 탭

        SetButton("StaticPanel/Button_Shop", OnClickShop);                                  // 상단 샵 버튼

        SetButton("StaticPanel/Button_Reward", OnClickRewardInfo);                          // 보상
        SetButton("Reward_Info/Panel/0_BG_Black", OnClickRewardInfo_Close);                 // 보상 

        // Placeholder values until the server answers: rank 0 leaves the rank label blank, "F"
        // matches no case in the grade switch so the icon is unchanged, and 0 seconds shows the
        // season-end text.
        SetMyPvpInfo(0, "F", 0);

        mUIGrid = transform.FindChild("ScrollParent/ScrollList/offset").GetComponent<UIGrid>();
        // N_01 is the template that GetRankInfoScrollViewItem clones for every row. It is hidden
        // so that only the clones show in the grid.
        mGoScrollViewItemRank = mUIGrid.transform.FindChild("N_01").gameObject;
        mGoScrollViewItemRank.SetActive(false);

        SetLabelText("StaticPanel/ScrollLabel", "t_Scroll_Info");

        SetLabelText("StaticPanel/Button_Reward/Label", "t_Mission_Tap_Reward_desc");
        SetLabelText("StaticPanel/Button_Shop/Label", "t_shop_btn_branch");
        SetLabelText("StaticPanel/1_MyInfo/MyRanking/Label_Tap_Ranking", "t_pvp_noRanking_list");

        mLableTapRanking = transform.FindChild("StaticPanel/1_MyInfo/MyRanking/Label_Tap_Ranking").GetComponent<UILabel>();

        // The array is indexed by the enum value, so MAX gives a length of 3 and BtnsColorChange
        // can cast each index back to a mode.
        mRankingBtns = new UIButton[(int)PVPRankListMode.MAX];
        mRankingBtns[(int)PVPRankListMode.GRADE] = transform.FindChild("StaticPanel/2_Ranking/Tab_Ranking").GetComponent<UIButton>();
        mRankingBtns[(int)PVPRankListMode.TOTAL] = transform.FindChild("StaticPanel/2_Ranking/Tab_Ranking(Top)").GetComponent<UIButton>();
        mRankingBtns[(int)PVPRankListMode.FRIEND] = transform.FindChild("StaticPanel/2_Ranking/Tab_Ranking(Friend)").GetComponent<UIButton>();

        // The reward popup's component is added here; PVPInfoAnsOK later stores the parsed reward
        // table on it, and OnClickRewardInfo shows it.
        mscrollReward = transform.FindChild("Reward_Info").gameObject.AddComponent<HLobbyPVPReward>();

        offBtnColor = Color.white;
        offBtnColor.a = 0.4f;


    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);

        // The tab tints are reapplied on every enable, so the highlighted tab always matches
        // mCurrentRankListMode when the page reappears.
        BtnsColorChange(mCurrentRankListMode);
    }

    #endregion

    #region 클릭

    public void ButtonClickBack()
    {
        // Opens the dungeon select page first, then deactivates this page's GameObject.
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.SELECT_DUNGEON);
        gameObject.SetActive(false);
    }

    #endregion

    #region PvP 정보 요청

    public void RefreshPVPInfoReq()
    {
        // Four independent requests, each with its own OK and Fail handlers. Nothing here orders
        // the answers; every ranking handler redraws only when its own tab is active.
        PVPInfoReq();       
        PVPGradeRankListReq();
        PVPTotalRankListReq();
        PVPFriendRankListReq();
    }

    void PVPInfoReq()
    {
        GOGWebMsg req = new GOGWebMsg();
        string sn = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string auth_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        // The user's SN and auth code travel in the URL path. This request and the grade-rank
        // request are sent as GET; the total, friend and start requests are sent as POST with
        // key-value fields.
        req.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvpinfo/" + sn + "/" + auth_code);

        // The callbacks are passed as strings that match the handler method names below, so
        // renaming a handler also means changing these strings.
        req.SetCallbackInfo(gameObject, "PVPInfoAnsOK", "PVPInfoAnsFail");

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(req, GOGNetwork.WebMessageType.GET);

        // The loading circle is shown only for this request and for PVPStartReq. Both their OK and
        // Fail handlers hide it again.
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    void PVPInfoAnsOK(WWW www)
    {
        // The circle is hidden before the result check, so it does not stay up when the server
        // returns an error.
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        // Any result other than SUCCESS shows the server's message and stops, leaving
        // myPvpTeamPos, the reward table and the info panel as they were.
        if (result != (int)PACKET_ERROR.SUCCESS)
        {
            string message = JsonUtil.GetSafeString(jdata, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }

        JsonData pvpInfo = JsonUtil.GetSafeJsonObj(jdata, "pvp_info");
        myPvpTeamPos = JsonUtil.GetSafeInt32(pvpInfo, "PvpTeamPos");
        int myRank = JsonUtil.GetSafeInt32(pvpInfo, "MyRank");
        string myGrade = JsonUtil.GetSafeString(pvpInfo, "PvpGrade");
        int seasonCooltime = JsonUtil.GetSafeInt32(pvpInfo, "PvpCooltime");

        // These copies in StaticObject let other screens read the player's grade and rank without
        // asking the server again.
        Singleton<StaticObject>.Instance.myGrade = myGrade;
        Singleton<StaticObject>.Instance.myPvpRank = myRank;

        JsonData rewardJdata = JsonUtil.GetSafeJsonObj(jdata, "pvp_reward_info");

        HLobbyPVPReward.SetupInfo setupinfo = new HLobbyPVPReward.SetupInfo();
        // Entries in the reward table are keyed 0, 1, 2... in the order of the pvp_reward_info
        // array, the same order used to show them.
        setupinfo.RewardCount = rewardJdata.Count;

        for (int i = 0; i < rewardJdata.Count; i++)
        {
            PVPRankReward PvpReward_temp = new PVPRankReward();

            PvpReward_temp.PvpGrade = JsonUtil.GetSafeString(rewardJdata[i], "Grade");
            PvpReward_temp.MinRank = JsonUtil.GetSafeInt32(rewardJdata[i], "MinRank");
            PvpReward_temp.MaxRank = JsonUtil.GetSafeInt32(rewardJdata[i], "MaxRank");
            PvpReward_temp.Cash = JsonUtil.GetSafeInt32(rewardJdata[i], "RewardCash");
            PvpReward_temp.Gold = JsonUtil.GetSafeInt32(rewardJdata[i], "RewardGold");
            PvpReward_temp.StarCoin = JsonUtil.GetSafeInt32(rewardJdata[i], "RewardStarCoin");


            setupinfo.dicRewardTable.Add(i, PvpReward_temp);
        }

        // The table is only stored here; it is passed to the popup when the reward button is
        // clicked (OnClickRewardInfo).
        mscrollReward.setupinfo = setupinfo;


        // seasonCooltime is a number of seconds, which SetMyPvpInfo turns into a days-and-hours or
        // hours label.
        SetMyPvpInfo(myRank, myGrade, seasonCooltime);
    }

    void PVPInfoAnsFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        // Schedules the same request again after a delay of 3. Each failure schedules another
        // attempt; nothing here counts or limits the retries.
        RegisterDelayedEvent(3, PVPInfoReq);
    }

    // 그 외 랭킹 요청

    void PVPTotalRankListReq()
    {
        // The parameterless overload always asks for block 0 with 50 entries. RefreshPVPInfoReq
        // and the failure retry both use it.
        PVPTotalRankListReq(0, SizeRankListBlock);      
    }
    void PVPTotalRankListReq(int nBlock, int nBlockCount)
    {
        GOGWebMsg req = new GOGWebMsg();
        string sn = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string auth_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        req.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvptotalrank/" + sn + "/" + auth_code);

        // nBlock and nBlockCount are sent as POST fields, while identity stays in the URL as in
        // the other requests.
        req.AddKeyValue("nBlock", nBlock);
        req.AddKeyValue("nBlockCount", nBlockCount);

        req.SetCallbackInfo(gameObject, "PVPTotalRankListAnsOK", "PVPTotalRankListAnsFail");

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(req, GOGNetwork.WebMessageType.POST);
    }
    void PVPTotalRankListAnsOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        if (result != (int)PACKET_ERROR.SUCCESS)
        {
            string message = JsonUtil.GetSafeString(jdata, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }

        // The old list is cleared only after the result check passes, so a failed answer keeps the
        // previous rows.
        mDicTotalRankInfo.Clear();
        JsonData rankListData = JsonUtil.GetSafeJsonObj(jdata, "rank_list");
    
        // Declared once outside the loop. PVPUserInfo is a struct, so each Add stores a copy and
        // reusing the variable does not change earlier entries. Every field is assigned before the
        // Add.
        PVPUserInfo uinfo;
        for (int i = 0; i < rankListData.Count; i++)
        {
            JsonData jdataTemp = rankListData[i];

            uinfo.UserSN = JsonUtil.GetSafeInt32(jdataTemp, "UserSN");
            uinfo.Rank = JsonUtil.GetSafeInt32(jdataTemp, "Rank");
            uinfo.FileName = JsonUtil.GetSafeString(jdataTemp, "FileName");
            uinfo.NickName = JsonUtil.GetSafeString(jdataTemp, "NickName");
            // Takes the last character of the profile file name as the star count; for "prof_0101"
            // the last character is '1', so charStar is 1. FileName must therefore end in a digit
            // for int.Parse to succeed.
            uinfo.charStar = int.Parse(string.Format("{0}", uinfo.FileName[uinfo.FileName.Length - 1]));
           
            uinfo.Score = JsonUtil.GetSafeInt32(jdataTemp, "Score");
            uinfo.PvpGrade = JsonUtil.GetSafeString(jdataTemp, "PvpGrade");

            mDicTotalRankInfo.Add(i, uinfo);
        }

        // The data is always stored, but rows are redrawn only when this list is the active tab.
        // Otherwise the tab click handler redraws them later.
        if(mCurrentRankListMode == PVPRankListMode.TOTAL)
        {
            RefreshRankList();     
        }
    }

    void PVPTotalRankListAnsFail(WWW www)
    {
        // Retries through the parameterless overload, so the retry asks again for block 0 with 50
        // entries.
        RegisterDelayedEvent(3, PVPTotalRankListReq);
    }

    void PVPFriendRankListReq()
    {
        PVPFriendRankListReq(0, SizeRankListBlock);
    }
    void PVPFriendRankListReq(int nBlock, int nBlockCount)
    {
        GOGWebMsg req = new GOGWebMsg();
        string sn = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string auth_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        req.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvpfriendrank/" + sn + "/" + auth_code);

        req.AddKeyValue("nBlock", nBlock);
        req.AddKeyValue("nBlockCount", nBlockCount);

        req.SetCallbackInfo(gameObject, "PVPFriendRankListAnsOK", "PVPFriendRankListAnsFail");

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(req, GOGNetwork.WebMessageType.POST);
    }
    void PVPFriendRankListAnsOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        if (result != (int)PACKET_ERROR.SUCCESS)
        {
            string message = JsonUtil.GetSafeString(jdata, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }

        // Same parsing as the total list, but a new struct is created for each entry inside the
        // loop.
        mDicFriendRankInfo.Clear();
        JsonData rankListData = JsonUtil.GetSafeJsonObj(jdata, "rank_list");

        for (int i = 0; i < rankListData.Count; i++)
        {
            JsonData jdataTemp = rankListData[i];

            PVPUserInfo uinfo = new PVPUserInfo();
            uinfo.UserSN = JsonUtil.GetSafeInt32(jdataTemp, "UserSN");
            uinfo.Rank =  JsonUtil.GetSafeInt32(jdataTemp, "Rank");
            uinfo.FileName = JsonUtil.GetSafeString(jdataTemp, "FileName");
            uinfo.NickName = JsonUtil.GetSafeString(jdataTemp, "NickName");
            // Same rule as in the total list: the last character of FileName is parsed as the star
            // count.
            uinfo.charStar =  int.Parse(string.Format("{0}", uinfo.FileName[uinfo.FileName.Length - 1]));
            uinfo.Score = JsonUtil.GetSafeInt32(jdataTemp, "Score");
            uinfo.PvpGrade = JsonUtil.GetSafeString(jdataTemp, "PvpGrade");

            mDicFriendRankInfo.Add(i, uinfo);
        }

        if (mCurrentRankListMode == PVPRankListMode.FRIEND)
        {
            RefreshRankList();
        }
    }

    void PVPFriendRankListAnsFail(WWW www)
    {
        // Retries after a delay of 3, with no limit on attempts.
        RegisterDelayedEvent(3, PVPFriendRankListReq);
    }

    void PVPGradeRankListReq() //등급대로 보여줌 
    {
        // Unlike the total and friend lists, this request has no block parameters and is sent as
        // GET, so the server decides how many entries come back.
        GOGWebMsg req = new GOGWebMsg();
        string sn = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string auth_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        req.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvpgraderank/" + sn + "/" + auth_code);

        req.SetCallbackInfo(gameObject, "PVPGradeRankListAnsOK", "PVPGradeRankListAnsFail");

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(req, GOGNetwork.WebMessageType.GET);
    }
    void PVPGradeRankListAnsOK(WWW www)
    {
        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        if (result != (int)PACKET_ERROR.SUCCESS)
        {
            string message = JsonUtil.GetSafeString(jdata, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }

        mDicGradeRankInfo.Clear();
        JsonData rankListData = JsonUtil.GetSafeJsonObj(jdata, "rank_list");

        for (int i = 0; i < rankListData.Count; i++)
        {
            JsonData jdataTemp = rankListData[i];

            PVPUserInfo uinfo = new PVPUserInfo();

            // In this list the user's serial number is read from the "FriendUserSN" field rather
            // than from "UserSN".
            uinfo.UserSN = JsonUtil.GetSafeInt32(jdataTemp, "FriendUserSN");
            uinfo.Rank = JsonUtil.GetSafeInt32(jdataTemp, "Rank");
            uinfo.FileName = JsonUtil.GetSafeString(jdataTemp, "FileName");
            uinfo.NickName = JsonUtil.GetSafeString(jdataTemp, "NickName");
            uinfo.charStar = int.Parse(string.Format("{0}", uinfo.FileName[uinfo.FileName.Length - 1]));
            uinfo.Score = JsonUtil.GetSafeInt32(jdataTemp, "Score");
            uinfo.PvpGrade = JsonUtil.GetSafeString(jdataTemp, "PvpGrade");

            // Keys are the loop index, and the dictionary was cleared above, so each entry is
            // added once in array order.
            if (!mDicGradeRankInfo.ContainsKey(i))
            {
                mDicGradeRankInfo.Add(i, uinfo);
            }
        }

        if(mCurrentRankListMode == PVPRankListMode.GRADE)
        {
            RefreshRankList();
        }

    }
    void PVPGradeRankListAnsFail(WWW www)
    {
        // Retries after a delay of 3, with no limit on attempts.
        RegisterDelayedEvent(3, PVPGradeRankListReq);
    }

    // PVP 시작
    public void PVPStartReq()
    {
        // Uses the team position from the last successful PVPInfoAnsOK. Until then it is -1;
        // OnClickGoReady stops that case before calling this.
        PVPStartReq(myPvpTeamPos);
    }
    public void PVPStartReq(int teamN)
    {
        GOGWebMsg req = new GOGWebMsg();
        string sn = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string auth_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        req.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvpstart/" + sn + "/" + auth_code);

        // The team position is the only request field; user identity is in the URL as in the other
        // requests.
        req.AddKeyValue("nTeamPos", teamN);

        req.SetCallbackInfo(gameObject, "PVPStartAnsOK", "PVPStartAnsFail");

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(req, GOGNetwork.WebMessageType.POST);

        mLobbyManager.SetActiveLoadingCircle(true);
    }
    void PVPStartAnsOK(WWW www)
    {
        // Hidden before the result check, so an error message does not appear over a spinning
        // loading circle.
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        if (result != (int)PACKET_ERROR.SUCCESS)
        {
            string message = JsonUtil.GetSafeString(jdata, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }

        string gameExeCode = JsonUtil.GetSafeString(jdata, "GameExecCode");
        // The exec code returned by the server is stored in StaticObject for the PvP scene to use.
        Singleton<StaticObject>.Instance.gameExecCode = gameExeCode;

        // Parse
        PVPStartInfo pvpStartInfo = new PVPStartInfo();
        pvpStartInfo.PvpUserNickName = JsonUtil.GetSafeString(jdata, "PvpUserNickName");
        pvpStartInfo.PvpGrade = JsonUtil.GetSafeString(jdata, "PvpGrade");
        pvpStartInfo.Rank = JsonUtil.GetSafeInt32(jdata, "Rank");
        pvpStartInfo.Score = JsonUtil.GetSafeInt32(jdata, "Score");

        // CharInfo 
        JsonData charListTempData = JsonUtil.GetSafeJsonObj(jdata, "character_list");
        // Each entry in character_list is one opponent character. Null entries are skipped, so the
        // built list can be shorter than the array.
        for (int i = 0; i < charListTempData.Count; i++)
        {
            JsonData charInfo = charListTempData[i];

            if (charInfo != null)
            {
                PVPCharacterWithEquip charInfoTemp = new PVPCharacterWithEquip();

                charInfoTemp.character.CharacterSN = JsonUtil.GetSafeInt32(charInfo, "CharacterSN");
                charInfoTemp.character.Name = JsonUtil.GetSafeString(charInfo, "Name");
                charInfoTemp.character.FileName = JsonUtil.GetSafeString(charInfo, "File");
                charInfoTemp.character.Star = JsonUtil.GetSafeInt32(charInfo, "Star");
                charInfoTemp.character.CharacterType = (GogCharacterBase.CHAR_TYPE)JsonUtil.GetSafeInt32(charInfo, "CharacterType");
                charInfoTemp.character.StatusType = (GogCharacterBase.STATUS_TYPE)JsonUtil.GetSafeInt32(charInfo, "StatusType");
                // HP is stored as it was received; CalculateOpponentFinalStat adds the accessory,
                // matching and special-link bonuses to it afterwards.
                charInfoTemp.character.MaxHP_notUse = JsonUtil.GetSafeInt32(charInfo, "HP");

                charInfoTemp.character.MC = JsonUtil.GetSafeString(charInfo, "MC");
                charInfoTemp.character.AILevel = JsonUtil.GetSafeInt32(charInfo, "AILevel");
                charInfoTemp.character.AISpeed = JsonUtil.GetSafeInt32(charInfo, "AISpeed");
                charInfoTemp.character.AttType = (GogCharacterBase.ATT_TYPE)JsonUtil.GetSafeInt32(charInfo, "AttackType");

                charInfoTemp.character.MaxBullet_base = JsonUtil.GetSafeInt32(charInfo, "MaxBullet");
                charInfoTemp.character.ReloadBulletDelay_base = JsonUtil.GetSafeFloat(charInfo, "ReloadBulletDelay");
                charInfoTemp.character.MaxMagazine = JsonUtil.GetSafeInt32(charInfo, "MaxMagazine");
                charInfoTemp.character.Power_base = JsonUtil.GetSafeInt32(charInfo, "Power");
                charInfoTemp.character.ShotSpeed_base = JsonUtil.GetSafeFloat(charInfo, "ShotSpeed");
                charInfoTemp.character.PieceCount = JsonUtil.GetSafeInt32(charInfo, "PieceCount");
                charInfoTemp.character.ShotRange = JsonUtil.GetSafeInt32(charInfo, "ShotRange");
                charInfoTemp.character.ChargeSpeed_base = JsonUtil.GetSafeFloat(charInfo, "ChargeSpeed");
                charInfoTemp.character.Duration_base = JsonUtil.GetSafeInt32(charInfo, "Duration");
                charInfoTemp.updateData_Level = JsonUtil.GetSafeInt32(charInfo, "Level");
                charInfoTemp.SlotPos = JsonUtil.GetSafeInt32(charInfo, "SlotPos");

                // EquipInfo
                JsonData accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E0");
                // The six equipment slots E0 to E5 are read the same way: an object holding an
                // accessory serial number and an enchant level, copied into the matching field of
                // charInfoTemp.
                int accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                int enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E0.AccessarySN = accSN;
                charInfoTemp.E0.EnchantLevel = enchant;

                accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E1");
                accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E1.AccessarySN = accSN;
                charInfoTemp.E1.EnchantLevel = enchant;

                accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E2");
                accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E2.AccessarySN = accSN;
                charInfoTemp.E2.EnchantLevel = enchant;

                accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E3");
                accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E3.AccessarySN = accSN;
                charInfoTemp.E3.EnchantLevel = enchant;

                accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E4");
                accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E4.AccessarySN = accSN;
                charInfoTemp.E4.EnchantLevel = enchant;

                accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E5");
                accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
                enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
                charInfoTemp.E5.AccessarySN = accSN;
                charInfoTemp.E5.EnchantLevel = enchant;

                pvpStartInfo.character_list.Add(charInfoTemp);
            }
        }

        // Must run before the info is stored below, because it sorts the list by slot and adds all
        // the bonuses in place. The PvP scene then reads the final stats.
        CalculateOpponentFinalStat(ref pvpStartInfo.character_list);

        Singleton<StaticObject>.Instance.pvpStartInfo = pvpStartInfo;


        // One bronze stamina is spent for every started match. The cooldown timer is reset to its
        // default only when the count lands exactly on 4 after spending; other counts leave it
        // alone.
        Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStamina -= 1;
        if (Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStamina == 4)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStaminaCooltime = Singleton<UserManager>.Instance.BronzeStaminaCooltimeDefault;
        }

        // 씬이동
        Singleton<StaticObject>.Instance.LoadScene(StaticObject.GAME_PAGE.PVP);
    }
    /// <summary>
    /// Builds a character the same way PVPStartAnsOK does, with three differences: snAdd is added
    /// to CharacterSN, FileName comes from the file argument instead of the JSON, and HP is
    /// multiplied by 10 (HP 150 becomes 1500).
    /// </summary>
    PVPCharacterWithEquip GetTestCharacter(LitJson.JsonData charInfo, int snAdd, string file)
    {
        PVPCharacterWithEquip charInfoTemp = new PVPCharacterWithEquip();

        charInfoTemp.character.CharacterSN = JsonUtil.GetSafeInt32(charInfo, "CharacterSN") + snAdd;
        charInfoTemp.character.Name = JsonUtil.GetSafeString(charInfo, "Name");
        charInfoTemp.character.FileName = file;
        charInfoTemp.character.Star = JsonUtil.GetSafeInt32(charInfo, "Star");
        charInfoTemp.character.CharacterType = (GogCharacterBase.CHAR_TYPE)JsonUtil.GetSafeInt32(charInfo, "CharacterType");
        charInfoTemp.character.StatusType = (GogCharacterBase.STATUS_TYPE)JsonUtil.GetSafeInt32(charInfo, "StatusType");
        charInfoTemp.character.MaxHP_notUse = JsonUtil.GetSafeInt32(charInfo, "HP") * 10;

        charInfoTemp.character.MC = JsonUtil.GetSafeString(charInfo, "MC");
        charInfoTemp.character.AILevel = JsonUtil.GetSafeInt32(charInfo, "AILevel");
        charInfoTemp.character.AISpeed = JsonUtil.GetSafeInt32(charInfo, "AISpeed");
        charInfoTemp.character.AttType = (GogCharacterBase.ATT_TYPE)JsonUtil.GetSafeInt32(charInfo, "AttackType");

        charInfoTemp.character.MaxBullet_base = JsonUtil.GetSafeInt32(charInfo, "MaxBullet");
        charInfoTemp.character.ReloadBulletDelay_base = JsonUtil.GetSafeFloat(charInfo, "ReloadBulletDelay");
        charInfoTemp.character.MaxMagazine = JsonUtil.GetSafeInt32(charInfo, "MaxMagazine");
        charInfoTemp.character.Power_base = JsonUtil.GetSafeInt32(charInfo, "Power");
        charInfoTemp.character.ShotSpeed_base = JsonUtil.GetSafeFloat(charInfo, "ShotSpeed");
        charInfoTemp.character.PieceCount = JsonUtil.GetSafeInt32(charInfo, "PieceCount");
        charInfoTemp.character.ShotRange = JsonUtil.GetSafeInt32(charInfo, "ShotRange");
        charInfoTemp.character.ChargeSpeed_base = JsonUtil.GetSafeFloat(charInfo, "ChargeSpeed");
        charInfoTemp.character.Duration_base = JsonUtil.GetSafeInt32(charInfo, "Duration");
        charInfoTemp.updateData_Level = JsonUtil.GetSafeInt32(charInfo, "Level");
        charInfoTemp.SlotPos = JsonUtil.GetSafeInt32(charInfo, "SlotPos");

        // EquipInfo
        JsonData accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E0");
        int accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        int enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E0.AccessarySN = accSN;
        charInfoTemp.E0.EnchantLevel = enchant;

        accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E1");
        accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E1.AccessarySN = accSN;
        charInfoTemp.E1.EnchantLevel = enchant;

        accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E2");
        accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E2.AccessarySN = accSN;
        charInfoTemp.E2.EnchantLevel = enchant;

        accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E3");
        accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E3.AccessarySN = accSN;
        charInfoTemp.E3.EnchantLevel = enchant;

        accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E4");
        accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E4.AccessarySN = accSN;
        charInfoTemp.E4.EnchantLevel = enchant;

        accJinfo = JsonUtil.GetSafeJsonObj(charInfo, "E5");
        accSN = JsonUtil.GetSafeInt32(accJinfo, "AccessarySN");
        enchant = JsonUtil.GetSafeInt32(accJinfo, "EnchantLevel");
        charInfoTemp.E5.AccessarySN = accSN;
        charInfoTemp.E5.EnchantLevel = enchant;

        return charInfoTemp;
    }

    void PVPStartAnsFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jdata = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(jdata, "result");
        // A message box appears only when the parsed result is 0; any other result closes the
        // circle and returns with no message.
        if (result == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("PVPStartAnsFail Fail", null);
            return;
        }
    }

    #endregion

    #region 기타

    public void RefreshRankList()
    {
        // Queues every row index from 0 to 49. The rows are rebuilt one per tick in DoUpdate, not
        // all at once here.
        mListRefreshIndex.Clear();
        for (int i = 0; i < SizeRankListBlock; i++)
        {
            mListRefreshIndex.Add(i);
        }

        // The scroll view is reset by name 0.3 seconds later through Unity's Invoke, after the
        // first rows have had some ticks to appear.
        Invoke("ResetPosition", 0.3f);
    }

    public override void DoUpdate()
    {
        // Called by the lobby on every update; each call redraws at most one queued row.
        RefreshRankList_PerTick();
    }

    void OnClickGoReady()
    {
        // Covers the -1 default before PVPInfoAnsOK and any 0 or negative team position sent by
        // the server.
        if(myPvpTeamPos <=0)
        {
            return;
        }
        PVPStartReq();      
    }

    void OnClickGradeRankingTab()
    {
        // Clicking the tab that is already active does nothing, so the rows are not rebuilt again.
        if (mCurrentRankListMode == PVPRankListMode.GRADE)
            return;

        mCurrentRankListMode = PVPRankListMode.GRADE;

        BtnsColorChange(mCurrentRankListMode);

        RefreshRankList();

        // Only the grade tab shows the "no ranking" label, and only when its list is empty. The
        // other two tabs always hide it.
        if (mDicGradeRankInfo.Count > 0)
        {
            SetLabelTapRanking(false);
        }
        else
        {
            SetLabelTapRanking(true);
        }
    }

    void OnClickTotalRankingTab()
    {
        if (mCurrentRankListMode == PVPRankListMode.TOTAL)
            return;

        mCurrentRankListMode = PVPRankListMode.TOTAL;

        BtnsColorChange(mCurrentRankListMode);

        RefreshRankList();

        // The label is hidden whether or not the total list has any entries.
        SetLabelTapRanking(false);

    }

    void OnClickFriendRankingTab()
    {
        if (mCurrentRankListMode == PVPRankListMode.FRIEND)
            return;

        mCurrentRankListMode = PVPRankListMode.FRIEND;

        BtnsColorChange(mCurrentRankListMode);

        RefreshRankList();

        SetLabelTapRanking(false);
    }

    
    /// <summary>
    /// Worked example for the season timer: 90000 seconds gives 25 hours, which is 1 day and 1
    /// hour, so the date text is used. Note that hour is passed before day in that format call.
    /// 1800 seconds gives 0 hours and 0 days, which is raised to 1 so the text shows 1 hour.
    /// </summary>
    void SetMyPvpInfo(int rank, string grade, int seasonCooltimeSec)
    {
        UILabel LabelRank = transform.FindChild("StaticPanel/1_MyInfo/MyRanking/Label_Ranking").GetComponent<UILabel>();
        // A rank of 0 or less blanks the label and leaves StaticObject.myPvpRank as it was. A
        // positive rank is shown and also stored there.
        if(rank > 0)
        {
            LabelRank.text = rank.ToString();
            Singleton<StaticObject>.Instance.myPvpRank = rank;
        }
        else
        {
            LabelRank.text = string.Empty;
        }

        UISprite SpriteIcon = transform.FindChild("StaticPanel/1_MyInfo/MyRanking/Sprite_Icon").GetComponent<UISprite>();

        // Any grade letter outside these six, such as the "F" used in InitialSetup, leaves the
        // icon's current sprite in place.
        switch(grade)
        {
            case "C": SpriteIcon.spriteName = "Rank_Crystal"; break;
            case "P": SpriteIcon.spriteName = "Rank_Platinum"; break;
            case "G": SpriteIcon.spriteName = "Rank_Gold"; break;
            case "S": SpriteIcon.spriteName = "Rank_Silver"; break;
            case "B": SpriteIcon.spriteName = "Rank_Bronze"; break;
            case "N": SpriteIcon.spriteName = "Rank_None"; break;
        }

        UILabel timeLabel = transform.FindChild("StaticPanel/3_Season/Label_Time").GetComponent<UILabel>();

        // Zero or negative remaining time shows the season-end text instead of a countdown.
        if(seasonCooltimeSec <= 0)
        {
            timeLabel.text = GlobalUtils.GetText("t_pvp_season_end");
        }
        else
        {
            int hour = seasonCooltimeSec / 3600;
            int day = hour / 24;
            hour = hour % 24;
            if (day > 0)
            {
                timeLabel.text = string.Format(GlobalUtils.GetText("t_pvp_date_until_season_end"), hour, day);
            }else
            {
                if(hour < 1)
                {
                    hour = 1;
                }
                timeLabel.text = string.Format(GlobalUtils.GetText("t_pvp_hour_until_season_end"), hour);
            }

        }
    }

    void RefreshRankList_PerTick()
    {
        // Handles only the first queued index per tick. The Remove followed by break stops the
        // foreach before it would move on after the list was changed, which would throw. 50 queued
        // rows therefore take 50 ticks.
        foreach (int index in this.mListRefreshIndex)
        {
            GameObject go = GetRankInfoScrollViewItem(index);

            // Rows are cloned from the template, so the component is added the first time each row
            // is drawn and reused after that.
            ScrollViewItemPVPRank scrollItem = go.GetComponent<ScrollViewItemPVPRank>();
            if (scrollItem == null)
            {
                scrollItem = go.AddComponent<ScrollViewItemPVPRank>();
            }

            switch(mCurrentRankListMode)
            {
                case PVPRankListMode.GRADE:
                    // An index with no entry in the active dictionary hides its row. With 30
                    // entries, rows 30 to 49 are disabled instead of showing old data from another
                    // tab.
                    if(mDicGradeRankInfo.ContainsKey(index))
                    {
                        scrollItem.SetEnable(true);
                        scrollItem.Setup(mDicGradeRankInfo[index]);
                    }
                    else
                    {
                        scrollItem.SetEnable(false);
                    }
                    break;
                case PVPRankListMode.TOTAL:
                    if(mDicTotalRankInfo.ContainsKey(index))
                    {
                        scrollItem.SetEnable(true);
                        scrollItem.Setup(mDicTotalRankInfo[index]);
                    }else
                    {
                        scrollItem.SetEnable(false);
                    }
                    break;
                case PVPRankListMode.FRIEND:
                    if (mDicFriendRankInfo.ContainsKey(index))
                    {
                        scrollItem.SetEnable(true);
                        scrollItem.Setup(mDicFriendRankInfo[index]);
                    }
                    else
                    {
                        scrollItem.SetEnable(false);
                    }
                    break;
                // An out-of-range mode falls back to GRADE, but this tick's row still gets no
                // data; the fallback takes effect from the next queued row.
                default: mCurrentRankListMode = PVPRankListMode.GRADE; break;
            }

            // Removes the index already handled, so the next tick moves on to the next queued row.
            mListRefreshIndex.Remove(index);
            break;
        }
    }

    GameObject GetRankInfoScrollViewItem(int orderIndex)
    {
        GameObject result = null;

        // Each row index has exactly one GameObject. Later refreshes reuse it and only rebind its
        // data.
        if (mDicRankInfoScrollObj.ContainsKey(orderIndex))
        {
            result = mDicRankInfoScrollObj[orderIndex];
        }
        else
        {
            // The template is activated just long enough to clone it, so the clone starts active,
            // and then hidden again.
            mGoScrollViewItemRank.SetActive(true);
            result = GlobalUtils.InstantiateCheck(mGoScrollViewItemRank);

            result.transform.parent = mUIGrid.transform;
            // The name uses three zero-padded digits, so row 7 becomes "N_007".
            result.name = string.Format("N_{0:000}", orderIndex);
            result.transform.localScale = Vector3.one;
            // Rows are stacked downward by the grid's cell height. For example, with a cellHeight
            // of 100, row 3 sits at local y -300.
            result.transform.localPosition = Vector3.down * (mUIGrid.cellHeight * (float)(orderIndex));

            mDicRankInfoScrollObj.Add(orderIndex, result);
            mGoScrollViewItemRank.SetActive(false);
        }

        return result;
    }
    

    void OnClickShop()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BRANCH_SHOP);
    }

    void OnClickRewardInfo()
    {
        // The popup is activated before Setup, and it always uses the table from the last
        // successful PVPInfoAnsOK.
        transform.FindChild("Reward_Info").gameObject.SetActive(true);
        mscrollReward.Setup(mscrollReward.setupinfo);
    }
    void OnClickRewardInfo_Close()
    {
        transform.FindChild("Reward_Info").gameObject.SetActive(false);
    }

    #region 대전 상대 캐릭터 상성 계산

    /// <summary>
    /// Adds bonuses to every opponent in place, in this order: accessory bonuses, slot-matching
    /// bonuses, then special-link bonuses. The last two are percentages of the base values from the
    /// character table, not of values that already include bonuses, so they do not compound. The
    /// list is passed by ref because it is replaced with a sorted copy.
    /// </summary>
    void CalculateOpponentFinalStat(ref List<PVPCharacterWithEquip> character_list)
    {
        character_list = character_list.OrderBy(x => x.SlotPos).ToList();

        // Indexed directly by SlotPos, so positions must be between 0 and 6. Slots with no
        // character stay null.
        Character[] targetArray = new Character[7];

        foreach (PVPCharacterWithEquip fd in character_list)
        {
            GogCharacterInfo temp = new GogCharacterInfo();
            temp.m_GogCharacterBase = new GogCharacterBase(fd.character);
            Character convertedCharacter = temp.GetConvertOldChacter();

            targetArray[fd.SlotPos] = convertedCharacter;
        }

        Dictionary<SlotMatchingPair, MatchingPairInfo> targetList = null;
        // The returned array holds percentages: index 0 for power, 1 for HP, 2 for max bullets and
        // duration, and 3 for reload delay and charge speed.
        int[] targetMatchingState = GlobalUtils.CalculateMatch(targetArray, ref targetList);

        // Must run on the sorted list before the loop below, because the loop reads each
        // character's listSpMatching.
        CheckCurrentSpecialLink_PvpEnemy(ref character_list);

        foreach (PVPCharacterWithEquip fd in character_list)
        {
            // Accessory bonuses are added as flat values. Both speed options are subtracted, since
            // those stats are delays where a lower value is better.
            Dictionary<int, float> dicAccessaryEffect = GlobalUtils.GetAccessaryStat_PVP(fd);
            foreach (var val in dicAccessaryEffect)
            {
                switch ((ACCESSARY_OPTION_TYPE)val.Key)
                {
                    case ACCESSARY_OPTION_TYPE.att: fd.character.Power_base += (int)val.Value; break;
                    case ACCESSARY_OPTION_TYPE.hp: fd.character.MaxHP_notUse += (int)val.Value; break;
                    case ACCESSARY_OPTION_TYPE.burstSpeedUp: fd.character.ReloadBulletDelay_base -= val.Value; break;
                    case ACCESSARY_OPTION_TYPE.mBullet: fd.character.MaxBullet_base += (int)val.Value; break;
                    case ACCESSARY_OPTION_TYPE.chargeSpeedUp: fd.character.ChargeSpeed_base -= val.Value; break;
                    case ACCESSARY_OPTION_TYPE.duration: fd.character.Duration_base += val.Value; break;
                }
            }

            {
                GogCharacterBase target = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(fd.character.CharacterSN);
                if (target != null)
                {
                    // This only logs an error; the lines below still read indices 0 to 3.
                    if (targetMatchingState.Length < 4)
                    {
                        Debug.LogError("not enough info");
                    }

                    // Each bonus is 1% of the percentage times the table's base value. For
                    // example, a power match of 10 and a table Power_base of 200 add 0.01 * 10 *
                    // 200 = 20. Integer stats are truncated after multiplying.
                    fd.character.Power_base += (int)(0.01f * targetMatchingState[0] * target.Power_base);
                    fd.character.MaxHP_notUse += (int)(0.01f * targetMatchingState[1] * target.MaxHP_notUse);
                    fd.character.MaxBullet_base += (int)(0.01f * targetMatchingState[2] * target.MaxBullet_base);
                    fd.character.Duration_base += (0.01f * targetMatchingState[2] * target.Duration_base);
                    fd.character.ReloadBulletDelay_base -= (0.01f * targetMatchingState[3] * target.ReloadBulletDelay_base);
                    fd.character.ChargeSpeed_base -= (0.01f * targetMatchingState[3] * target.ChargeSpeed_base);
                }

                // Each special link the character belongs to adds its own percentages of the table
                // base values. Links missing from the table are skipped; fields at 0 add nothing.
                foreach (int spLinkSN in fd.listSpMatching)
                {
                    SpecialLinkInfo info = Singleton<Tablesmanager>.Instance.m_SpLinkTableManager.GetInfo(spLinkSN);
                    if (info == null)
                    {
                        continue;
                    }

                    if (info.HP != 0)
                    {
                        fd.character.MaxHP_notUse += (int)((0.01f) * (info.HP) * (target.MaxHP_notUse));
                    }
                    if (info.MaxBullet != 0)
                    {
                        fd.character.MaxBullet_base += (int)((0.01f) * (info.MaxBullet) * (target.MaxBullet_base));
                    }
                    if (info.ReloadBulletDelay != 0)
                    {
                        fd.character.ReloadBulletDelay_base -= ((0.01f) * (info.ReloadBulletDelay) * (target.ReloadBulletDelay_base));
                    }
                    if (info.Power != 0)
                    {
                        fd.character.Power_base += (int)((0.01f) * (info.Power) * (target.Power_base));
                    }
                    if (info.ShotSpeed != 0)
                    {
                        // Like reload and charge, shot speed is lowered by the bonus here.
                        fd.character.ShotSpeed_base -= (0.01f) * (info.ShotSpeed) * (target.ShotSpeed_base);
                    }
                    if (info.ChargeSpeed != 0)
                    {
                        fd.character.ChargeSpeed_base -= ((0.01f) * (info.ChargeSpeed) * (target.ChargeSpeed_base));
                    }
                    if (info.Duration != 0)
                    {
                        fd.character.Duration_base += ((0.01f) * (info.Duration) * (target.Duration_base));
                    }
                }
            }
        }
    }

    void CheckCurrentSpecialLink_PvpEnemy(ref List<PVPCharacterWithEquip> character_list)
    {
        // Cleared first, so calling this again does not add links on top of older results.
        foreach (PVPCharacterWithEquip fd in character_list)
        {
            fd.listSpMatching.Clear();
        }

        foreach (var va in Singleton<Tablesmanager>.Instance.m_SpLinkTableManager.mSpLinkList)
        {
            // Only links with 2 or 3 members are checked; links of any other size are ignored.
            int count = va.Value.Size();
            if (2 == count)
            {
                // obj1 찾기
                foreach (PVPCharacterWithEquip _character1 in character_list)
                {
                    // Only the first character of each EvolutionType is tried. The break
                    // statements stop at the first match for each member, even if a later copy of
                    // that type would be adjacent.
                    if (_character1.character.EvolutionType == va.Value.C1)
                    {
                        // obj2  찾기 
                        foreach (PVPCharacterWithEquip _character2 in character_list)
                        {
                            if (_character2.character.EvolutionType == va.Value.C2)
                            {
                                // 있으면 추가 ?  옆에 붙어 있나 
                                if (IsAdjacentSlot(_character1, _character2))
                                {
                                    _character1.listSpMatching.Add(va.Value.SpecialLinkSN);
                                    _character2.listSpMatching.Add(va.Value.SpecialLinkSN);
                                }
                                break;
                            }
                        }

                        break;
                    }
                }

            }
            else if (3 == count)
            {
                // obj1 찾기
                foreach (PVPCharacterWithEquip _character1 in character_list)
                {
                    if (_character1.character.EvolutionType == va.Value.C1)
                    {
                        // obj2  찾기 
                        foreach (PVPCharacterWithEquip _character2 in character_list)
                        {
                            if (_character2.character.EvolutionType == va.Value.C2)
                            {
                                // obj3  찾기 
                                foreach (PVPCharacterWithEquip _character3 in character_list)
                                {
                                    if (_character3.character.EvolutionType == va.Value.C3)
                                    {
                                        // 있으면 추가 ?  옆에 붙어 있나 
                                        int adjCount = 0;
                                        if (IsAdjacentSlot(_character1, _character2))
                                            ++adjCount;

                                        if (IsAdjacentSlot(_character2, _character3))
                                            ++adjCount;

                                        if (IsAdjacentSlot(_character3, _character1))
                                            ++adjCount;

                                        // A three-member link needs at least two of the three
                                        // pairs to be adjacent. Slots 2, 3 and 4 give two adjacent
                                        // pairs (2-3 and 3-4) and qualify; slots 2, 4 and 6 give
                                        // none and do not.
                                        if (adjCount >= 2)
                                        {
                                            _character1.listSpMatching.Add(va.Value.SpecialLinkSN);
                                            _character2.listSpMatching.Add(va.Value.SpecialLinkSN);
                                            _character3.listSpMatching.Add(va.Value.SpecialLinkSN);
                                        }
                                        break;
                                    }
                                }

                                break;
                            }
                        }

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 현재 위치가 가까운지 , 6개의 캐릭터가 동그라고 모여있으니 가깝냐 아니냐 쉬운 문제다. 
    /// </summary>
    /// <param name="charA"></param>
    /// <param name="charB"></param>
    /// <returns></returns>
    bool IsAdjacentSlot(PVPCharacterWithEquip charA, PVPCharacterWithEquip charB)
    {
        // Slot 0 is the centre and is next to every slot. Slots 1 to 6 form a ring where 1 and 6
        // also touch. For example, 3 and 4 are adjacent, 1 and 6 are adjacent, and 2 and 5 are
        // not.
        int slotIndexA = charA.SlotPos;
        int slotIndexB = charB.SlotPos;

        if (0 == slotIndexA || 0 == slotIndexB)
            return true; // all side to cores

        // cores hardcoding
        if (1 == slotIndexA)
        {
            return 2 == slotIndexB || 6 == slotIndexB;
        }

        if (6 == slotIndexA)
        {
            return 1 == slotIndexB || 5 == slotIndexB;
        }

        // For slots 2 to 5 only the neighbours at plus or minus 1 count. A slot is never adjacent
        // to itself unless it is slot 0.
        return (slotIndexB == slotIndexA + 1 || slotIndexB == slotIndexA - 1);
    }
    #endregion

    void ResetPosition()
    {
        // Called by name from RefreshRankList through Invoke. It expects the grid's parent to
        // carry the UIScrollView.
        mUIGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    void BtnsColorChange(PVPRankListMode mode)
    {
        // Only the button whose index equals the active mode is plain white; the others get the
        // faded offBtnColor.
        for (int i = 0; i < mRankingBtns.Length; i ++)
        {
            if ((PVPRankListMode)i == mode )
            {
                mRankingBtns[i].defaultColor = Color.white;
            }else
            {
                mRankingBtns[i].defaultColor = offBtnColor;
            }
        }
    }
    void SetLabelTapRanking(bool enable)
    {
        // The label is looked up in InitialSetup, so before that has run this returns without
        // doing anything.
        if (mLableTapRanking == null)
            return;

        mLableTapRanking.gameObject.SetActive(enable);
    }
    #endregion
}
