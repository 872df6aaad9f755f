/*
 * Fills one row of the PVP ranking list and lets the player ask to visit that ranker's home. Setup
 * stores the ranker info and fills rank, suffix, character icon, grade badge, name and score.
 * Reset clears the row but reuses the stored info. The Visit button opens a confirm dialog; OK
 * sends a visit request, and a successful reply builds the ranker's user info and character list
 * on the lobby manager before opening the home in ranker-visit mode.
 */
using UnityEngine;

public class ScrollViewItemPVPRank : HScrollViewItemBase
{
    /// <summary>
    /// Set by Setup. Reset and the visit flow read it, so Setup must come first.
    /// </summary>
    LobbyPVP.PVPUserInfo mInfo;

    void Awake()
    {
        // The button is bound once here; later Setup calls only show or hide it.
        SetOnClickButton("4_Sprite_Visit", ConfirmVisit);
    }

    public void Setup(LobbyPVP.PVPUserInfo setupInfo)
    {
        mInfo = setupInfo;

        // The player's own row is spotted by serial number or by nickname, and it gets no Visit
        // button.
        if(mInfo.UserSN == StaticObject.Instance.m_AppMainInfo.m_UserSN)
        {
            transform.FindChild("4_Sprite_Visit").gameObject.SetActive(false);
        }
        else if(mInfo.NickName.Equals(StaticObject.Instance.m_AppMainInfo.m_NickName))
        {
            transform.FindChild("4_Sprite_Visit").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("4_Sprite_Visit").gameObject.SetActive(true);
        }

        SetLabelText("0_Label_Ranking", setupInfo.Rank.ToString());
        // Only ranks 1, 2 and 3 get their own suffix; every other value, including 0, gets "th".
        switch (setupInfo.Rank)
        {
            case 1: SetLabelText("1_Label_Ranking", "st"); break;
            case 2: SetLabelText("1_Label_Ranking", "nd"); break;
            case 3: SetLabelText("1_Label_Ranking", "rd"); break;
            default: SetLabelText("1_Label_Ranking", "th"); break;
        }

        GlobalUtils.SetCharSprite(transform.FindChild("2_Sprite_Icon").GetComponent<UISprite>(), setupInfo.FileName, setupInfo.charStar);
        SetSpriteEnable("2_Sprite_Icon", true);

        string spriteName = string.Empty;

        // A grade letter that is not listed leaves the sprite name empty.
        switch (setupInfo.PvpGrade)
        {
            case "C": spriteName = "Rank_Crystal"; break;
            case "P": spriteName = "Rank_Platinum"; break;
            case "G": spriteName = "Rank_Gold"; break;
            case "S": spriteName = "Rank_Silver"; break;
            case "B": spriteName = "Rank_Bronze"; break;
            case "N": spriteName = "Rank_None"; break;
        }

        GlobalUtils.DebugLog("User Name : " + setupInfo.NickName + "/ PVP Grade : " + setupInfo.PvpGrade);

        SetSpriteName("3_Sprite_Rank", spriteName);
        SetSpriteEnable("3_Sprite_Rank", true);

        SetLabelText("Label_Name", setupInfo.NickName);
        SetLabelText("Label_Score", string.Format("{0}pt.", setupInfo.Score));
    }

    public void Reset()
    {
        // Unlike Setup, the own-row check here compares only the serial number.
        if(mInfo.UserSN == StaticObject.Instance.m_AppMainInfo.m_UserSN)
        {
            transform.FindChild("4_Sprite_Visit").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("4_Sprite_Visit").gameObject.SetActive(true);
        }

        SetLabelText("0_Label_Ranking", string.Empty);
        SetSpriteEnable("1_Sprite_N01", false);
        SetSpriteEnable("2_Sprite_Icon", false);
        SetSpriteEnable("3_Sprite_Rank", false);
        SetLabelText("Label_Name", string.Empty);
        SetLabelText("Label_Score", string.Empty);
    }

    //! 친구 정보보기 요청 다이얼로그 생성 버튼
    void ConfirmVisit()
    {
        string msg = string.Format(GlobalUtils.GetText("t_pvp_confirm_visit_user"), mInfo.NickName);
        // OK and Cancel are sent by method name to this object, to VisitFriendReq and OnCancel.
        MessageBoxUI.Instance.ShowMessgeBoxOK_Cancle(msg, gameObject, "VisitFriendReq", "OnCancel");
    }

    /// <summary>
    /// Needs nothing; cancelling the confirm dialog takes no further action.
    /// </summary>
    void OnCancel()
    {
    }

    //! 친구 정보보기 서버 요청
    void VisitFriendReq()
    {
        GOGWebMsg newMsg = new GOGWebMsg();
        string userSN = StaticObject.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = StaticObject.Instance.m_AppMainInfo.m_UserAuthCode;

        newMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/friend/friendvisit/" + userSN + "/" + authCode);

        GlobalUtils.DebugLog("UserSN : " + mInfo.UserSN);
        // The ranker's serial number is the only request field, beyond the user serial and auth
        // code in the URL.
        newMsg.AddKeyValue("nFriendUserSN", mInfo.UserSN);
        newMsg.SetCallbackInfo(gameObject, "VisitFriendOK", "VisitFriendFail");

        GOGNetwork net = StaticObject.Instance.GetComponent<GOGNetwork>();
        net.Send(newMsg, GOGNetwork.WebMessageType.POST);
        // The loading circle shown here is hidden again by both the success and the failure
        // callback.
        StaticObject.Instance.LoadingCircle().SetActive(true);
    }

    //! 친구 정보보기 요청 OK
    void VisitFriendOK(WWW www)
    {
        StaticObject.Instance.LoadingCircle().SetActive(false);
        LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");
        // The loading circle is already hidden, so an error reply only shows the message.
        if (result != 1)
        {
            string message = JsonUtil.GetSafeString(json, "message");
            MessageBoxUI.Instance.ErrorMessage(result, message, null, string.Empty);
            return;
        }

        LobbyManager lbm = StaticObject.Instance.lobbyManager;
        LitJson.JsonData friendJson = JsonUtil.GetSafeJsonObj(json, "friend_info");
        int friendLevel = JsonUtil.GetSafeInt32(friendJson, "Level");
        string friendName = JsonUtil.GetSafeString(friendJson, "NickName");
        int presentCooltime = JsonUtil.GetSafeInt32(friendJson, "PresentCooltime");

        // The visited user's experience is set to 0 out of 1, so any experience display shows zero
        // progress.
        lbm.infoFriendUserVisiting = new UserInfo();
        lbm.infoFriendUserVisiting.Level = friendLevel;
        lbm.infoFriendUserVisiting.Name = friendName;
        lbm.infoFriendUserVisiting.CurExpPerLevel = 0;
        lbm.infoFriendUserVisiting.TotalExpPerLevel = 1;

        // Each visit replaces the dictionary, keyed by position in the reply's character list.
        lbm.dicFriendsHomeCharacter = new System.Collections.Generic.Dictionary<int, GogCharacterInfo>();

        LitJson.JsonData characterListJson = JsonUtil.GetSafeJsonObj(json, "character_list");
        for (int i = 0; i < characterListJson.Count; i++)
        {
            int CharacterSN = JsonUtil.GetSafeInt32(characterListJson[i], "CharacterSN");
            string name = JsonUtil.GetSafeString(characterListJson[i], "Name");
            string file = JsonUtil.GetSafeString(characterListJson[i], "File");
            int level = JsonUtil.GetSafeInt32(characterListJson[i], "Level");
            int star = JsonUtil.GetSafeInt32(characterListJson[i], "Star");
            int slotPos = JsonUtil.GetSafeInt32(characterListJson[i], "SlotPos");

            GogCharacterInfo ch = new GogCharacterInfo();
            ch.m_GogCharacterBase.CharacterSN = CharacterSN;
            ch.m_CharacterUpdateData.Level = level;
            // Every visited character is put on team 1; its slot comes from the reply.
            ch.m_CharacterUpdateData.teamPos = 1;
            ch.m_CharacterUpdateData.SlotPos = slotPos;

            // Name, file, star, scale and rotation come from the local character table by
            // CharacterSN, not from the reply's Name and File fields.
            GogCharacterBase chBase = Tablesmanager.Instance.m_CharacterTableManager.GetCharacterTable(CharacterSN);

            ch.m_GogCharacterBase.Name = chBase.Name;
            ch.m_GogCharacterBase.FileName = chBase.FileName;
            ch.m_GogCharacterBase.Star = chBase.Star;
            ch.m_GogCharacterBase.Scale = chBase.Scale;
            ch.m_GogCharacterBase.Rotation = chBase.Rotation;

            lbm.dicFriendsHomeCharacter.Add(i, ch);
        }

        // The mode and team-changed flag are set before OpenHome so the home page shows the
        // visited ranker's team.
        lbm.lobbyHomeMode = LobbyHome.Mode.VISIT_PVP_RANKER;

        lbm.mbLobbyTeamChanged = true;

        lbm.OpenHome();
    }

    //! 친구 정보보기 요청 Fail
    void VisitFriendFail(WWW www)
    {
        // A failed request only hides the loading circle; no message is shown.
        StaticObject.Instance.LoadingCircle().SetActive(false);
    }
}
