/*
 * Drives the lobby mailbox panel. When enabled it asks the server for the user's post list, loads
 * the entries into the scroll view's index-keyed dictionary and a parallel list of post serial
 * numbers, and redraws. The receive-all button sends a second request; its success callback adds
 * each received amount to the owner's currency and stamina fields, refreshes the HUD, removes
 * claimed serial numbers from mListPostSN and rebuilds the scroll view from what remains. Both
 * requests show the lobby loading circle until their OK or Fail callback hides it, and those
 * callbacks are handed to the network message as method-name strings, so the private method names
 * must match them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class LobbyMailBox : HLobbyUIBase
{
    public LobbyScrollViewMailBox mScrollView;
    public bool isDirty = false;
    /// <summary>
    /// True while any serial number remains in mListPostSN, that is, while some loaded post has not
    /// been removed by a successful receive-all.
    /// </summary>
    public bool bNeedNotice
    {
        get { return mListPostSN.Count > 0; }
    }
    /// <summary>
    /// Serial numbers of posts still held. LoadPostList fills it, ReceiveAllOK prunes it, and
    /// ReArrangeDicSetupInfo uses it to decide which entries stay in the list.
    /// </summary>
    public List<int> mListPostSN = new List<int>();

    #region init
    public override void InitialSetup(LobbyManager lobbyManager)
    {
        // Setup runs once per instance; later calls keep the already found children and bound
        // buttons.
        if (mInitialized == true)
            return;

        base.InitialSetup(lobbyManager);

        mScrollView = transform.FindChild("ScrollParent/Reward_List").GetComponent<LobbyScrollViewMailBox>();
        UIGrid grid = mScrollView.transform.FindChild("grid").GetComponent<UIGrid>();
        GameObject goItem = grid.transform.FindChild("List_src").gameObject;

        mScrollView.Init("list_post", grid, goItem, 50);

        SetButton("Panel/2_Button_ReciveAll/Sprite_BG", OnClickReceiveAll);
        SetLabelText("Panel/2_Button_ReciveAll/Label", "t_maillist_receive");
        SetLabelText("Panel/ScrollLabel", "t_Scroll_Info");
    }

    public override void SetEnable(bool bEnable)
    {
        base.SetEnable(bEnable);

        // Each enable fetches the list again from the server, so the panel shows server state
        // rather than the list from the last visit.
        if (bEnable == true)
            GetPostListReq();
    }

    public void RefreshPostList()
    {
        mScrollView.RefreshAll(OnFinishRefreshList);
        // The button is hidden when the list is empty or holds only soul and accessory posts,
        // because IsEnableReceiveAll returns false then.
        SetEnableReceiveAllButton(mScrollView.IsEnableReceiveAll());
    }

    private void OnFinishRefreshList()
    {
        // Every UIScrollView under this panel is reset after redrawing, so a shorter list does not
        // leave the view scrolled past its content.
        UIScrollView[] scroll_physical = GetComponentsInChildren<UIScrollView>();
        for (int i = 0; i < scroll_physical.Length; i++)
            scroll_physical[i].ResetPosition();
    }
    #endregion

    #region requests
    public void GetPostListReq()
    {
        // 웹 메시지 
        GOGWebMsg myWeb = new GOGWebMsg();

        string str_square = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string str_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        // The user serial and auth code are sent as path segments after the base server URL.
        myWeb.SetUrl(GlobalUtils.SER_URL() + "GOG/postbox/postlist/" + str_square + "/" + str_code);
        myWeb.SetCallbackInfo(this.gameObject, "GetPostListOK", "GetPostListFail");

        // 웹 메시지 요청 
        GOGNetwork m_gognetwork_component = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        m_gognetwork_component.Send(myWeb, GOGNetwork.WebMessageType.GET);
        // The loading circle stays on until GetPostListOK or GetPostListFail turns it off.
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    private void GetPostListOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jsonResultMessage = JsonMapper.ToObject(www.text);
        int nResult = JsonUtil.GetSafeInt32(jsonResultMessage, "result");

        // A result of 1 is success; any other code shows the server's code and message and leaves
        // the current list unchanged.
        if (nResult != 1)
        {
            string strMessage = JsonUtil.GetSafeString(jsonResultMessage, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(nResult, strMessage);
            return;
        }

        // Loading must come first because RefreshPostList redraws from mDicSetupInfo.
        LoadPostList(jsonResultMessage);
        RefreshPostList();
    }

    private void GetPostListFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        JsonData jsonResultMessage = JsonMapper.ToObject(www.text);
        int nResult = JsonUtil.GetSafeInt32(jsonResultMessage, "result");
        
        // A message box appears only when the parsed result is 0; for any other value the failure
        // just hides the loading circle.
        if (nResult == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("GetPostListFail : " + www.text);
        }
    }

    // Receive All ==========================================
    public void ReceiveAllReq()
    {
        // 웹 메시지 
        GOGWebMsg myWeb = new GOGWebMsg();

        string str_square = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string str_code = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        myWeb.SetUrl(GlobalUtils.SER_URL() + "GOG/postbox/receiveall/" + str_square + "/" + str_code);
        myWeb.SetCallbackInfo(this.gameObject, "ReceiveAllOK", "ReceiveAllFail");

        // 웹 메시지 요청 
        GOGNetwork m_gognetwork_component = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        m_gognetwork_component.Send(myWeb, GOGNetwork.WebMessageType.GET);
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    private void ReceiveAllOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jsonResultMessage = JsonMapper.ToObject(www.text);
        int nResult = JsonUtil.GetSafeInt32(jsonResultMessage, "result");

        if (nResult != 1)
        {
            string strMessage = JsonUtil.GetSafeString(jsonResultMessage, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(nResult, strMessage);
            return;
        }

        JsonData jsonReceiveInfo = JsonUtil.GetSafeJsonObj(jsonResultMessage, "receive_info");

        // 스테미나
        int nReceiveStamina = JsonUtil.GetSafeInt32(jsonReceiveInfo, "Stamina");
        int nReceiveGameMoney = JsonUtil.GetSafeInt32(jsonReceiveInfo, "GameMoney");
        int nReceiveGameCash = JsonUtil.GetSafeInt32(jsonReceiveInfo, "CashMoney");
        int nReceiveSilverCoin = JsonUtil.GetSafeInt32(jsonReceiveInfo, "SilverCoin");
        int nReceiveStarCoin = JsonUtil.GetSafeInt32(jsonReceiveInfo, "StarCoin");
        int nReceiveBioCoin = JsonUtil.GetSafeInt32(jsonReceiveInfo, "BioCoin");
        int nReceiveGoldStamina = JsonUtil.GetSafeInt32(jsonReceiveInfo, "GoldStamina");
        int nReceiveBronzeStamina = JsonUtil.GetSafeInt32(jsonReceiveInfo, "BronzeStamina");

        // Only positive amounts are applied. The three coin kinds all refresh the same ex-coin HUD
        // element, and the three stamina kinds all refresh the stamina display.
        if (nReceiveStamina > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.Stamina += nReceiveStamina;
            mLobbyManager.mHUD.RefreshStamina();
        }

        if (nReceiveGameMoney > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += nReceiveGameMoney;
            mLobbyManager.mHUD.RefreshGameMoney();
        }

        if (nReceiveGameCash > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney += nReceiveGameCash;
            mLobbyManager.mHUD.RefreshGameCash();
        }

        if (nReceiveSilverCoin > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.SilverCoin += nReceiveSilverCoin;
            mLobbyManager.mHUD.RefreshExCoin();
        }

        if (nReceiveStarCoin > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.StarCoin += nReceiveStarCoin;
            mLobbyManager.mHUD.RefreshExCoin();
        }

        if (nReceiveBioCoin > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.BioCoin += nReceiveBioCoin;
            mLobbyManager.mHUD.RefreshExCoin();
        }

        if (nReceiveGoldStamina > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.GoldStamina += nReceiveGoldStamina;
            mLobbyManager.mHUD.RefreshStamina();
        }
        
        if (nReceiveBronzeStamina > 0)
        {
            Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStamina += nReceiveBronzeStamina;
            mLobbyManager.mHUD.RefreshStamina();
        }

        // The loop reads keys 0 to Count-1, which relies on the keys being contiguous from 0 as
        // LoadPostList and ReArrangeDicSetupInfo build them. Soul and accessory posts keep their
        // serial numbers. Gold and bronze stamina posts are removed only if a positive amount of
        // that kind came back. Every other type is removed.
        for (int i = 0; i < mScrollView.mDicSetupInfo.Count; i++)
        {
            PostInfo info = mScrollView.mDicSetupInfo[i];
            switch (info.ItemType)
            {
                case GlobalDefine.POST_ITEM_TYPE_SOUL:
                case GlobalDefine.POST_ITEM_TYPE_ACCESSARY:
                    break;
                case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA:
                    if (nReceiveGoldStamina > 0)
                        mListPostSN.Remove(info.PostListSN);
                    break;
                case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA_2:
                    if (nReceiveBronzeStamina > 0)
                        mListPostSN.Remove(info.PostListSN);
                    break;
                default:
                    mListPostSN.Remove(info.PostListSN);
                    break;
            }
        }

        // A negative gold or bronze stamina amount shows a different message and keeps the
        // receive-all button shown; otherwise the button is hidden.
        if (nReceiveGoldStamina < 0 || nReceiveBronzeStamina < 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_server_result_msg_603", null);
            SetEnableReceiveAllButton(true);
        }
        else
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_post_received_all_reward", null);
            SetEnableReceiveAllButton(false);
        }

        // The dictionary is rebuilt with only the serials still in mListPostSN and renumbered from
        // 0, then redrawn. Example: posts at keys 0 gold stamina, 1 soul, 2 game money with a gold
        // amount of 0 leave the gold and soul posts at keys 0 and 1.
        mScrollView.ReArrangeDicSetupInfo(mListPostSN);
        mScrollView.RefreshAll(OnFinishRefreshList);
    }

    private void ReceiveAllFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        JsonData jsonResultMessage = JsonMapper.ToObject(www.text);
        int nResult = JsonUtil.GetSafeInt32(jsonResultMessage, "result");
 
        if (nResult == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("ReceiveAllFail : " + www.text);
        }
    }
    #endregion

    #region util
    public void LoadPostList(JsonData jsondata)
    {
        JsonData jsonlist = JsonUtil.GetSafeJsonObj(jsondata, "list");

        // Both collections are cleared together so they stay in step; key i is the post's position
        // in the server's list.
        mScrollView.mDicSetupInfo.Clear();
        mListPostSN.Clear();

        for (int i = 0; i < jsonlist.Count; i++)
        {
            PostInfo info = new PostInfo();
            info.PostListSN = JsonUtil.GetSafeInt32(jsonlist[i], "PostListSN");
            info.SendUserNickName = JsonUtil.GetSafeString(jsonlist[i], "SendUserNickName");
            info.PostType = JsonUtil.GetSafeInt32(jsonlist[i], "PostType");
            info.ItemType = JsonUtil.GetSafeInt32(jsonlist[i], "ItemType");
            info.ItemValue = JsonUtil.GetSafeInt32(jsonlist[i], "ItemValue");
            info.Retention_Minutes = JsonUtil.GetSafeInt32(jsonlist[i], "RetentionPeriod");

            mScrollView.mDicSetupInfo.Add(i, info);
            mListPostSN.Add(info.PostListSN);

			if (!mListPostSN.Contains(info.PostListSN))
				isDirty = true;

        }
    }
    #endregion

    #region click callbacks
    private void OnClickReceiveAll()
    {
        //저장공간이 부족하면 막음   ITEM_TYPE.SOUL/ACCE
        if (mScrollView.IsEnoughItemSlot() == false && mScrollView.IsEnoughSoulSlot() == false)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_post_inven_full", null);
            return;
        }

        // When every post is a soul or accessory, nothing is sent.
        if (mScrollView.IsEnableReceiveAll() == true)
            ReceiveAllReq();
    }
    #endregion

    private void SetActiveLobbyNewPostIcon(bool bActive)
    {
        // The new-post icon on the home menu is changed only while the current page is HOME.
        if (Singleton<StaticObject>.Instance.nowPage == StaticObject.LOBBY_PAGE.HOME)
            mLobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.POSTBOX, bActive);
    }

    private void SetEnableReceiveAllButton(bool bEnable)
    {
        // This hides or shows the whole button object, label included.
        transform.FindChild("Panel/2_Button_ReciveAll").gameObject.SetActive(bEnable);
    }

}
