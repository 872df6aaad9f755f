/*
 * Runs the lobby achievement screen, which has two tabs: a daily quest list and a finite quest
 * list. Each Req method sends a GET request carrying the user's serial number and auth code, and
 * names its OK and Fail callbacks by string. The OK handler checks the result code, passes the
 * response to the matching Load method, and redraws the list if that tab is showing. The Load
 * methods rebuild dictionaries keyed 0..n-1, with claimable entries first, and recount the notices
 * that choose the opening tab. InitialSetup must run before any tab or refresh method, because it
 * finds the tab buttons and creates both scroll views.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LobbyAchievement : HLobbyUIBase 
{
    /// <summary>
    /// NONE is the value until InitialSetup picks a tab, and RefreshList_CurrentTab does nothing
    /// while it is set.
    /// </summary>
    public enum Tab
    {
        DAILY,
        FINITE,
        NONE
    };

    public Tab currentTab = Tab.NONE;
    private UIButton tabDailyQuest = null;
    private UIButton tabFiniteQuest = null;
    /// <summary>
    /// Set only at the end of InitialSetup; OnChangeTabDaily checks it before redrawing, so a tab
    /// switch made during setup does not refresh lists.
    /// </summary>
    private bool bTabInitialized = false;

    public HListAchievementDaily scrollViewDaily = null;
    public HListQuestFinite scrollViewFinite = null;

    /// <summary>
    /// Count of entries ready to claim, recomputed by each Load call; these counters feed
    /// bNeedNotice and the choice of tab.
    /// </summary>
    public int mCountNoticeDaily = 0;
    public int mCountNoticeFinite = 0;

    public bool bNeedNotice 
    { 
        get
        {
            return mCountNoticeDaily > 0 || mCountNoticeFinite > 0; 
        }
    }


    public void DailyQuestInfoReq()
    {
        GOGWebMsg webMsg = new GOGWebMsg();
        string str_userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string str_authKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/quest/questdayinfo/" + str_userSN + "/" + str_authKey);
        // The callbacks are found by method name on this gameObject, so renaming DailyQuestInfoOK
        // or DailyQuestInfoFail silently stops them from being called.
        webMsg.SetCallbackInfo(gameObject, "DailyQuestInfoOK", "DailyQuestInfoFail");
        GOGNetwork netTemp = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        netTemp.Send(webMsg, GOGNetwork.WebMessageType.GET);

        // The loading circle is turned on after sending, and every exit of the OK and Fail
        // handlers turns it off again.
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    private void DailyQuestInfoOK(WWW www)
    {
        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        // Any result other than 1 is treated as a server error and shown with the server's
        // message; the stored list is left unchanged.
        if (result != 1)
        {
            mLobbyManager.SetActiveLoadingCircle(false);
            string errorMessage = JsonUtil.GetSafeString(resultData, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, errorMessage);
            return;
        }


        mLobbyManager.SetActiveLoadingCircle(false);
        LoadDailyQuestInfo(www);


        if (currentTab == Tab.DAILY)
        {
            RefreshList_CurrentTab();
        }
    }

    private void DailyQuestInfoFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        // Only result 0 shows a message box; any other failure code just hides the loading circle.
        if (result == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("DailyQuestInfoFail : " + www.text);
            return;
        }
    }

    public void FiniteQuestInfoReq()
    {
        GOGWebMsg webMsg = new GOGWebMsg();
        string str_userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string str_authKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/quest/questlist/" + str_userSN + "/" + str_authKey);
        webMsg.SetCallbackInfo(gameObject, "FiniteQuestInfoOK", "FiniteQuestInfoFail");
        GOGNetwork netTemp = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        netTemp.Send(webMsg, GOGNetwork.WebMessageType.GET);

        mLobbyManager.SetActiveLoadingCircle(true);

    }

    /// <summary>
    /// Same flow as DailyQuestInfoOK, but it fills mFiniteQuestInfo and redraws only when the
    /// finite tab is current.
    /// </summary>
    private void FiniteQuestInfoOK(WWW www)
    {
        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        if (result != 1)
        {
            mLobbyManager.SetActiveLoadingCircle(false);
            string errorMessage = JsonUtil.GetSafeString(resultData, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, errorMessage);
            return;
        }


        mLobbyManager.SetActiveLoadingCircle(false);
        LoadFiniteQuestInfo(www);


        if (currentTab == Tab.FINITE)
        {
            RefreshList_CurrentTab();
        }
    }

    private void FiniteQuestInfoFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        if (result == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("FiniteQuestInfoFail : " + www.text);
            return;
        }
    }


    /// <summary>
    /// Passes the stored dictionary to the visible list's SetList, redraws it, and then highlights
    /// the matching tab button.
    /// </summary>
    public void RefreshList_CurrentTab()
    {
        GlobalUtils.DebugLog("RefreshList_CurrentTab current Tab : " + currentTab.ToString());

        if (currentTab == Tab.DAILY)
        {
            scrollViewDaily.SetList(mDailyQuestInfo);
            scrollViewDaily.RefreshAll( OnFinishRefreshList, true );

            tabDailyQuest.defaultColor = Color.white;
            // The active tab's button is drawn fully opaque and the other at 0.4 alpha, which dims
            // it.
            tabFiniteQuest.defaultColor = new Color( 1.0f, 1.0f, 1.0f, 0.4f);
        }
        else if (currentTab == Tab.FINITE)
        {
            scrollViewFinite.SetList(mFiniteQuestInfo);
            scrollViewFinite.RefreshAll(OnFinishRefreshList, true);

            tabFiniteQuest.defaultColor = Color.white;
            tabDailyQuest.defaultColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);
        }
    }

    private void OnFinishRefreshList()
    {
        // Both scroll views are reset to their start position, even though only one list was
        // refreshed.
        scrollViewDaily.gameObject.GetComponent<UIScrollView>().ResetPosition();
		scrollViewFinite.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    #region LoadInfo
    /// <summary>
    /// Keys are display positions 0..n-1. Every method that edits these dictionaries renumbers them
    /// to keep the keys contiguous.
    /// </summary>
    public Dictionary<int, DailyQuestInfo> mDailyQuestInfo = new Dictionary<int, DailyQuestInfo>();
    public Dictionary<int, FiniteQuestInfo> mFiniteQuestInfo = new Dictionary<int, FiniteQuestInfo>();

    /// <summary>
    /// Worked example: quest A has ExecCount 5 and UserExecCount 5, unrewarded; quest B has
    /// ExecCount 3 and UserExecCount 1; quest C has IsReward set. The result is {0:A, 1:B} and
    /// mCountNoticeDaily is 1.
    /// </summary>
    public void LoadDailyQuestInfo(WWW www)
    {
        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        if (result != 1)
        {
            string errorMessage = JsonUtil.GetSafeString(resultData, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, errorMessage);
            return;
        }


        JsonData questData = JsonUtil.GetSafeJsonObj(resultData, "quest_info");

        List<DailyQuestInfo> listAchieveDone = new List<DailyQuestInfo>();
        List<DailyQuestInfo> listAchieveNotDone = new List<DailyQuestInfo>();
        // Reset before the loop so the counter reflects only this response. An early return above
        // leaves both the counter and the dictionary as they were.
        mCountNoticeDaily = 0;

        for (int i = 0; i < questData.Count; ++i)
        {
            DailyQuestInfo info = new DailyQuestInfo();
            
            info.QuestSN = JsonUtil.GetSafeInt32( questData[i], "QuestSN");
            info.QuestName = JsonUtil.GetSafeString( questData[i], "QuestName");
            info.QuestDescription = JsonUtil.GetSafeString( questData[i], "QuestDescription");
            info.FileName = JsonUtil.GetSafeString( questData[i], "FileName");
            info.Type = JsonUtil.GetSafeInt32( questData[i], "Type");
            info.IsClear = (1 == JsonUtil.GetSafeInt32( questData[i], "IsClear"));
            info.ExecCount = JsonUtil.GetSafeInt32( questData[i], "ExecCount");
            info.RewardExp = JsonUtil.GetSafeInt32( questData[i], "RewardExp");
            info.RewardGold = JsonUtil.GetSafeInt32( questData[i], "RewardGold");
            info.UserExecCount = JsonUtil.GetSafeInt32( questData[i], "UserExecCount");
            info.IsReward = (1 == JsonUtil.GetSafeInt32( questData[i], "IsReward"));

            // Quests whose reward has already been taken are left out of the list entirely.
            if (info.IsReward == false)
            {
                if (info.ExecCount <= info.UserExecCount)
                {
                    listAchieveDone.Add(info);
                    ++mCountNoticeDaily;
                }
                else
                {
                    listAchieveNotDone.Add(info);
                }
            }
        }

        // The dictionary is cleared only after the whole response has been parsed, and finished
        // entries are inserted before unfinished ones.
        mDailyQuestInfo.Clear();
        int resInt = 0;
        foreach (DailyQuestInfo achieveDone in listAchieveDone)
        {
            mDailyQuestInfo.Add(resInt, achieveDone);
            ++resInt;
        }
        foreach (DailyQuestInfo achieveNotDone in listAchieveNotDone)
        {
            mDailyQuestInfo.Add(resInt, achieveNotDone);
            ++resInt;
        }
    }

    /// <summary>
    /// Unlike the daily load, every entry is kept. An entry counts as done when Status is 1 and
    /// SatisfyValue &lt;= CompleteValue: Status 1, SatisfyValue 10, CompleteValue 12 is done, while
    /// Status 0 with the same values is not.
    /// </summary>
    public void LoadFiniteQuestInfo(WWW www)
    {
        JsonData resultData = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(resultData, "result");
        if (result != 1)
        {
            string errorMessage = JsonUtil.GetSafeString(resultData, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, errorMessage);
            return;
        }


        JsonData questData = JsonUtil.GetSafeJsonObj(resultData, "quest_list");

        List<FiniteQuestInfo> listAchieveDone = new List<FiniteQuestInfo>();
        List<FiniteQuestInfo> listAchieveNotDone = new List<FiniteQuestInfo>();

        mCountNoticeFinite = 0;

        //Quest List
        for (int i = 0; i < questData.Count; ++i)
        {
            FiniteQuestInfo info = new FiniteQuestInfo();

            info.QuestListSN = JsonUtil.GetSafeInt32( questData[i], "QuestListSN");
            info.QuestSN = JsonUtil.GetSafeInt32( questData[i], "QuestSN");
            info.QuestName = JsonUtil.GetSafeString( questData[i], "QuestName");
            info.QuestDescription = JsonUtil.GetSafeString( questData[i], "QuestDescription");
            info.FileName = JsonUtil.GetSafeString( questData[i], "FileName");
            info.SatisfyValue = JsonUtil.GetSafeInt32( questData[i], "SatisfyValue");
            info.CompleteValue = JsonUtil.GetSafeInt32( questData[i], "CompleteValue");
            info.RewardCash = JsonUtil.GetSafeInt32( questData[i], "RewardCash");
            info.RewardSoulSN = JsonUtil.GetSafeInt32( questData[i], "RewardSoulSN");
            info.Status = JsonUtil.GetSafeInt32( questData[i], "Status");
            info.DialogSN = JsonUtil.GetSafeInt32( questData[i], "DialogSN");
            info.bProcessView = (1 == JsonUtil.GetSafeInt32( questData[i], "ProcessView"));

            if (info.Status == 1 && info.SatisfyValue <= info.CompleteValue )
            {
                listAchieveDone.Add(info);
                ++mCountNoticeFinite;
            }
            else
            {
                listAchieveNotDone.Add(info);
            }
        }

        mFiniteQuestInfo.Clear();
        int resInt = 0;
        foreach (FiniteQuestInfo achieveDone in listAchieveDone)
        {
            // Each finished entry with a nonzero DialogSN queues a dialog event on the lobby
            // manager, at most once per QuestSN.
            if (achieveDone.DialogSN != 0)
            {
                // Falls back to the lobby manager held by StaticObject when the inherited field is
                // still null.
                if( mLobbyManager == null )
                {
                    mLobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
                }

                if( mLobbyManager != null )
                {
                    /////대사 중복 방지 스테틱 오브젝트에 담기
                    if( Singleton<StaticObject>.Instance.listCheckQuestReward.Contains(achieveDone.QuestSN) == false )
                    {
                        mLobbyManager.AddDialogEvent( achieveDone.DialogSN ,  achieveDone.QuestSN );
                        Singleton<StaticObject>.Instance.listCheckQuestReward.Add( achieveDone.QuestSN );
                    }
                    else
                    {
                        GlobalUtils.DebugLog( "Already Quest SN : " + achieveDone.QuestSN );
                    }
                }
            }
            mFiniteQuestInfo.Add(resInt, achieveDone);
            ++resInt;
        }
        foreach (FiniteQuestInfo achieveNotDone in listAchieveNotDone)
        {
            mFiniteQuestInfo.Add(resInt, achieveNotDone);
            ++resInt;
        }

       // Runs after the dictionary is built, so it scans both finished and unfinished entries.
       foreach( var items in mFiniteQuestInfo)  
        {
            switch( items.Value.DialogSN )
            {
                case 29:
                {
                    // An entry with DialogSN 29 and Status 1 raises the dungeon selection flags,
                    // sets isinfinityNew and shows the New icon on the home dungeon button.
                    if( items.Value.Status == 1 )
                    {
                         mLobbyManager.dungeonMenu.mSelectDungeon.infi = true;
                         mLobbyManager.dungeonMenu.mSelectDungeon.bNeedNotice = true;
                         Singleton<StaticObject>.Instance.isinfinityNew = true;

                         mLobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.DUNGEON, mLobbyManager.dungeonMenu.mSelectDungeon.bNeedNotice);
                    }
                }break;

                case 30:
                {
                }break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the finite list without every entry whose QuestListSN matches, appends listNewQuest
    /// in order, and renumbers keys from 0. A null list means removal only.
    /// </summary>
    public void SwitchFiniteQuestInfo(int removeQuestListSN, List<FiniteQuestInfo> listNewQuest)
    {
        Dictionary<int, FiniteQuestInfo> dicTempResult = new Dictionary<int, FiniteQuestInfo>();

        int counterTemp = 0;
        foreach (FiniteQuestInfo item in mFiniteQuestInfo.Values)
        {
            if (item.QuestListSN != removeQuestListSN)
            {
                dicTempResult.Add(counterTemp, item);
                ++counterTemp;
            }
        }

        if (listNewQuest != null)
        {
            foreach (FiniteQuestInfo newItem in listNewQuest)
            {
                dicTempResult.Add(counterTemp, newItem);
                ++counterTemp;
            }
        }

        // A new dictionary replaces the field rather than the old one being edited, so code
        // holding the previous instance does not see the change.
        mFiniteQuestInfo = dicTempResult;
    }

    /// <summary>
    /// Removes the first daily entry with the given QuestSN and renumbers the rest. For example,
    /// keys {0:X, 1:Y, 2:Z} minus Y become {0:X, 1:Z}.
    /// </summary>
    public void RemoveDailyListItem(int removeQuestSN)
    {
        int removeIndex = -1;

        foreach (KeyValuePair<int, DailyQuestInfo> item in mDailyQuestInfo)
        {
            if (removeQuestSN == item.Value.QuestSN)
            {
                removeIndex = item.Key;
                break;
            }
        }

        // removeIndex stays -1 when nothing matches. Keys start at 0, so the method returns
        // without changing anything.
        if (mDailyQuestInfo.ContainsKey(removeIndex) == false)
            return;

        mDailyQuestInfo.Remove(removeIndex);

        Dictionary<int, DailyQuestInfo> dicTempResult = new Dictionary<int, DailyQuestInfo>();

        int counterTemp = 0;
        foreach (DailyQuestInfo item in mDailyQuestInfo.Values)
        {
            dicTempResult.Add(counterTemp, item);
            ++counterTemp;
        }

        mDailyQuestInfo = dicTempResult;
    }

    #endregion


    public override void InitialSetup( LobbyManager lobbyManager )
	{
        // Repeated calls are ignored once the base setup has marked the screen initialized.
        if( mInitialized == true )
            return;

        base.InitialSetup( lobbyManager );

        tabDailyQuest = transform.FindChild("panel/DailyButton").GetComponent<UIButton>();
        SetButton("panel/DailyButton", new EventDelegate.Callback(OnChangeTabDaily) );
        SetLabelText( "panel/DailyButton/Label", "t_achieve_tab_daily" );

        tabFiniteQuest = transform.FindChild("panel/MissinoButton").GetComponent<UIButton>();;
        SetButton("panel/MissinoButton", new EventDelegate.Callback(OnChangeTabFinite));
        SetLabelText( "panel/MissinoButton/Label", "t_achieve_tab_finite" );


        // The list components are added at runtime to the named children, and each grid's List_01
        // child serves as the item template.
        scrollViewDaily = transform.FindChild("ScrollParent_Limit/List(Limited)").gameObject.AddComponent<HListAchievementDaily>();
        UIGrid uiGridDaily = scrollViewDaily.transform.FindChild("grid").GetComponent<UIGrid>();
        GameObject goItemPrefabDaily = uiGridDaily.transform.FindChild("List_01").gameObject;
        scrollViewDaily.Init( "list_daily", uiGridDaily, goItemPrefabDaily, 50 );

        scrollViewFinite = transform.FindChild("ScrollParent_Infi/List(Infinity)").gameObject.AddComponent<HListQuestFinite>();
        UIGrid uiGridFinite = scrollViewFinite.transform.FindChild("grid").GetComponent<UIGrid>();
        GameObject goItemPrefabFinite = uiGridFinite.transform.FindChild("List_01").gameObject;
        scrollViewFinite.Init( "list_finite", uiGridFinite, goItemPrefabFinite, 50 );

        SetLabelText("panel/ScrollLabel", "t_Scroll_Info");

		// mCountNoticeFinite is nonzero here only if LoadFiniteQuestInfo has already run.
		// currentTab is assigned directly, without toggling the scroll parents.
		if( mCountNoticeFinite > 0 )
		{
            currentTab = Tab.FINITE;
		}
		else
		{
            currentTab = Tab.DAILY;
		}

        bTabInitialized = true;
	}

	public override void SetEnable( bool bEnable )
	{
		base.SetEnable( bEnable );		

        // Worked trace: with mCountNoticeFinite 2, currentTab is set to DAILY and the daily list
        // is refreshed; then the switch calls OnChangeTabFinite, whose early return does not fire,
        // so the finite tab ends up active.
        if( bEnable == true )
        {
            if (mCountNoticeFinite > 0)
            {
                currentTab = Tab.DAILY;
            }
            else if (mCountNoticeDaily > 0 && mCountNoticeFinite == 0)
            {
                currentTab = Tab.FINITE;
            }
            else
            {
                currentTab = Tab.FINITE;
            }

            RefreshList_CurrentTab();

            // Each case calls the handler for the tab opposite currentTab, so the early-return
            // guard in that handler never stops the call.
            switch (currentTab)
            {
                case Tab.DAILY:
                    OnChangeTabFinite();
                    break;
                case Tab.FINITE:
                    OnChangeTabDaily();
                    break;
                default:
                    OnChangeTabDaily();
                    break;
            }
        }
	}



    public void OnChangeTabDaily()
    {
        // Clicking the tab that is already active does nothing.
        if (currentTab == Tab.DAILY)
        {
            return;
        }

        // The scroll views' parent objects are toggled, which hides the whole list container for
        // the inactive tab.
        scrollViewDaily.transform.parent.gameObject.SetActive(true);
        scrollViewFinite.transform.parent.gameObject.SetActive(false);
        currentTab = Tab.DAILY;

        if (bTabInitialized == true)
        {
            RefreshList_CurrentTab();
        }
    }


    public void OnChangeTabFinite()
    {
        if (currentTab == Tab.FINITE)
        {
            return;
        }

        scrollViewDaily.transform.parent.gameObject.SetActive(false);
        scrollViewFinite.transform.parent.gameObject.SetActive(true);
        currentTab = Tab.FINITE;

        RefreshList_CurrentTab();
    }



    public void ClickBackButton()
    {
        mLobbyManager.OpenHome();
    }
}

/// <summary>
/// Plain data filled by LoadFiniteQuestInfo or passed to SwitchFiniteQuestInfo. bProcessView is
/// true only when the server sent ProcessView as 1.
/// </summary>
public class FiniteQuestInfo
{
    public int QuestListSN = 0;
    public int QuestSN = 0;
    public string QuestName = null;
    public string QuestDescription = null;
    public string FileName = null;
    public int SatisfyValue = 0;
    public int CompleteValue = 0;
    public int RewardCash = 0;
    public int RewardSoulSN = 0;
    public int Status = 0;
    public int DialogSN = 0;
    public bool bProcessView = false;
}
