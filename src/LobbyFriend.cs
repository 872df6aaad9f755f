/*
 * Drives a lobby friend menu with two main tabs, the friend list and add-friend, where add-friend
 * shows recommend, standby/request and search lists in grids of cloned row prefabs. InitialSetup
 * runs first and caches every child object, grid, label and row template, and wires the buttons;
 * the other methods rely on those references. Each tab click records a list type in
 * m_CurFriendListType and posts a friend-list request. The reply goes to LoadFriendListOK, which
 * lets FriendManager parse it and then rebuilds grids chosen by the recorded type through
 * CreateFriendList. Nickname search follows its own path: ClickSearchBtn, LoadFindFriend, then
 * LoadFindFriendOK or LoadFindFriendFail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
//===============================================================
//LobbyFriend -> Friend 메뉴창 Component Script.
//===============================================================
public class LobbyFriend : HLobbyUIBase 
{
    /// <summary>
    /// The cap is only shown as the denominator of both count labels; nothing here stops adding
    /// past it.
    /// </summary>
    private const int LIMIT_MAX_FRIEND = 50; // m_Friend_UseMax

	/// <summary>
	/// Written when a request is sent and read later by LoadFriendListOK and BtnTypeCheckOnOff, so
	/// a second request sent before the first reply arrives changes which grids that first reply
	/// rebuilds.
	/// </summary>
	private FriendManager.FriendListType 			m_CurFriendListType;
	private FriendManager.FriendListType			m_CurtRecomListType = FriendManager.FriendListType.ACCEPTWAIT;

    //===============================================================
    //UI Component List
    //===============================================================
    //UIButton
    public  UIButton                FriendButton;
	public	UIButton				FriendAddButton;
	public	UIButton				StandByButton;
	public	UIButton				RequestButton;
	public	UIButton				SearchButton;

    //UIGrid
    public  UIGrid                  FriendList;
    public  UIGrid                  RecommendList;
    public  UIGrid                  StandByList;
	public	UIGrid					SearchList;
    //GameObject Prefab?
    public  GameObject              ListType1;
    public  GameObject              ListType2;

    //UILabel
    public  UILabel                 m_MyFriendCountLabel;
    public  UILabel                 m_StandbyCountLabel;

    public  GameObject              goFriendList;
    public  GameObject              goAddList;
    public  GameObject              goFriendScroll;
    public  GameObject              goRecommScroll;
    public  GameObject              goStandScroll;
	public	GameObject				goSearchScroll;

    //===============================================================
    //UI Component List
    //===============================================================

    public bool                     bNeedNotice = false;

    public  UILabel                 searchLabel;
    /// <summary>
    /// Cleared together with searchLabel whenever a search is rejected or returns a non-1 result,
    /// so the field and its label stay in step.
    /// </summary>
    private UIInput                 serchInput;
    /// <summary>
    /// White at 40% alpha, built at the end of InitialSetup; the unselected button of each pair
    /// uses it as defaultColor while the selected one is plain white.
    /// </summary>
    private Color                   offBtnColor;
    private WordFilter              filter;
    private FriendManager.GOGFriend findFriend;
		
	//===============================================================
	//초기화 함수들.
	//-===============================================================
	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// When mInitialized is already true this returns before any lookup, so repeated calls do
		// not re-find children or wire the buttons twice.
		if (mInitialized)
			return;

		base.InitialSetup(lobbyManager);
		//===============================================================
		//Tab List
		goFriendList 		= transform.FindChild("Friend_List/Friend_List").gameObject;
		goFriendScroll 		= transform.FindChild("ListRoot/ScrollParent").gameObject;
		goAddList    		= transform.FindChild("Friend_List/FriendAdd_List").gameObject;
		goRecommScroll 		= transform.FindChild("ListRoot/RecommendList").gameObject;
		goStandScroll		= transform.FindChild("ListRoot/StandByList").gameObject;
		goSearchScroll		= transform.FindChild("ListRoot/SearchFriendList").gameObject;
		
		//Button (Main / FriendAdd)
		Transform friendButtons = transform.FindChild("MainButton/FriendButton");
		FriendButton 				= friendButtons.GetComponent<UIButton>();
		
		friendButtons 		= transform.FindChild("MainButton/FriendAddButton");
		FriendAddButton		= friendButtons.GetComponent<UIButton>();
		
		//Button(StandBy / Request)
		friendButtons 		= goAddList.transform.FindChild("1_WatingList(Scroll)/Button_StandBy/Sprite_BG");
		StandByButton		= friendButtons.GetComponent<UIButton>();	
		
		friendButtons 		= goAddList.transform.FindChild("1_WatingList(Scroll)/Button_Request/Sprite_BG");
		RequestButton		= friendButtons.GetComponent<UIButton>();
		
		friendButtons 		= goAddList.transform.FindChild("Button_Search/Sprite_BG");
		SearchButton 		= friendButtons.GetComponent<UIButton>();
		filter				= goAddList.transform.FindChild("Button_Search").GetComponent<WordFilter>();
		// searchLabel is the label inside the search input; ClickSearchBtn reads its text as the
		// nickname query.
		searchLabel			= goAddList.transform.FindChild("BG (1)/Input (1)/Label").GetComponent<UILabel>();
		serchInput			= goAddList.transform.FindChild("BG (1)/Input (1)").GetComponent<UIInput>();		            
		//UIGrid
		
		friendButtons 		= goFriendScroll.transform.FindChild("FriendList/Grid");
		FriendList			= friendButtons.GetComponent<UIGrid>();
		
		friendButtons 		= goRecommScroll.transform.FindChild("ScrollParent_R/Scroll View/Grid");
		RecommendList 		= friendButtons.GetComponent<UIGrid>();
		
		friendButtons 		= goStandScroll.transform.FindChild("ScrollParent_S/Scroll View/Grid");
		StandByList 		= friendButtons.GetComponent<UIGrid>();
		
		friendButtons 		= goSearchScroll.transform.FindChild("ScrollParent_sc/Scroll View/Grid");
		SearchList 			= friendButtons.GetComponent<UIGrid>();
        //===============================================================
        //Instantiate UI GameObject 
        //===============================================================
        
        ListType1               = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI_renewal/FriendListType1");
        ListType2               = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI_renewal/FriendListType2");
        //===============================================================
        //UILabel
        friendButtons           = goFriendList.transform.FindChild("Info/1_Label_Count");
        m_MyFriendCountLabel    = friendButtons.GetComponent<UILabel>();
        
        friendButtons           = goAddList.transform.FindChild("StandBy_Count");
        m_StandbyCountLabel     = friendButtons.GetComponent<UILabel>();
			
			
		// SetButton paths start at this transform, so they carry the Friend_List/FriendAdd_List
		// prefix that the goAddList-relative lookups above leave out.
		SetButton("MainButton/FriendButton"					, ClickFriendButton);
		SetButton("MainButton/FriendAddButton"				, ClickFriendAdd);
		SetButton("Friend_List/FriendAdd_List/1_WatingList(Scroll)/Button_StandBy/Sprite_BG"	, ClickStandBy);
		SetButton("Friend_List/FriendAdd_List/1_WatingList(Scroll)/Button_Request/Sprite_BG"	, ClickRequest);
		SetButton("Friend_List/FriendAdd_List/Button_Search/Sprite_BG"	, ClickSearchBtn);
		
		SetLabelText("MainButton/FriendButton/Label", "t_friend_tab_list_friend");
		SetLabelText("MainButton/FriendAddButton/Label", "t_friend_tab_add_friend");
		SetLabelText("MainButton/ScrollLabel", "t_Scroll_Info");
		SetLabelText("Friend_List/FriendAdd_List/Button_Search/Label", "Search");

		offBtnColor = Color.white;
		offBtnColor.a = 0.4f;
	}

    //===============================================================
    //Initalize -> Tab List Clear
    //===============================================================
    public void         Reset()
    {
        //모든 리스트 초기화.
        foreach (Transform childTransform in this.FriendList.transform)
        {
            Destroy(childTransform.gameObject);
        }

        foreach (Transform childTransform in RecommendList.transform)
        {
            Destroy(childTransform.gameObject);
        }

        foreach (Transform childTransform in StandByList.transform)
        {
            Destroy(childTransform.gameObject);
        }
		
		foreach (Transform childTransform in SearchList.transform)
        {
            Destroy(childTransform.gameObject);
        }
        //Recommend 리스트 다시 받아오기.
        LoadFriendRecommendList();

        //마이 프랜드 탭을 활성화
        ClickFriendButton();

		// ClickFriendButton leaves the sub-tab buttons alone, so they are restored to the
		// StandBy-selected look here.
		StandByButton.defaultColor = Color.white;
		RequestButton.defaultColor = offBtnColor;

        bNeedNotice = false;

        mLobbyManager.bNeedCheckFiniteQuestStatus = true;
    }
    
    //===============================================================
    //탭 리스트 구분 함수들.
    //===============================================================
    public void ClickFriendButton()
    {
        // The selected main tab gets full white and the other the dimmed offBtnColor;
        // ClickFriendAdd does the reverse.
        FriendButton.defaultColor   = Color.white;
		FriendAddButton.defaultColor = offBtnColor;

        goFriendList.SetActive(true);
        goAddList.SetActive(false);
        
		goFriendScroll.SetActive(true);
		goRecommScroll.SetActive(false);
        goStandScroll.SetActive(false);

        // Nothing is built yet; the MYFRIEND grid is filled when LoadFriendListOK handles the
        // reply.
        LoadFriendListProcess(FriendManager.FriendListType.MYFRIEND);
    }

    public void ClickFriendAdd()
    {
		FriendAddButton.defaultColor  = Color.white;
		FriendButton.defaultColor = offBtnColor;

        goFriendList.SetActive(false);
        goAddList.SetActive(true);

        goFriendScroll.SetActive(false);
		goRecommScroll.SetActive(true);
		goStandScroll.SetActive(true);

        // Recommend data is sent to FriendManager directly; the RECOMMEND list request that
        // follows fills RecommendList from RECOMMEND data and StandByList from REQUEST data in
        // LoadFriendListOK.
        LoadFriendRecommendList();
        LoadFriendListProcess(FriendManager.FriendListType.RECOMMEND);
        
		StandByButton.defaultColor = Color.white;
		RequestButton.defaultColor = offBtnColor;
    }

    public void ClickStandBy()
    {
		StandByButton.defaultColor = Color.white;
		RequestButton.defaultColor = offBtnColor;
        // The reply rebuilds RecommendList and fills StandByList with ACCEPTWAIT entries.
        LoadFriendListProcess(FriendManager.FriendListType.ACCEPTWAIT);
    }

    public void ClickRequest()
    {
		RequestButton.defaultColor  = Color.white;
		StandByButton.defaultColor = offBtnColor;
        // The reply rebuilds RecommendList and fills StandByList with REQUEST entries.
        LoadFriendListProcess(FriendManager.FriendListType.REQUEST);
    }

    //===============================================================
    //Load Callback Function
    //===============================================================

    private void CreateFriendList(UIGrid gridList, FriendManager.FriendListType friendListType)
    {
        // The grid is emptied first, so each call fully replaces its rows with the current
        // FriendManager data for friendListType.
        foreach (Transform childTransform in gridList.transform)
        {
            Destroy(childTransform.gameObject);
        }
        //===============================================================

        Dictionary<int, FriendManager.GOGFriend> friendList = Singleton<FriendManager>.Instance.GetFriendList(friendListType);

        int count = 0;

        foreach (KeyValuePair<int, FriendManager.GOGFriend> friendListDataPair in friendList)
        {
            FriendManager.GOGFriend gogFriend = friendListDataPair.Value;

            // Entries whose FriendUserSN is 1 get no row, though they still count in the labels
            // below, which use the dictionary size.
            if (gogFriend.FriendUserSN == 1)
                continue;

            GameObject inst = null;

            if (friendListType == FriendManager.FriendListType.MYFRIEND)
            {
                ListType1.SetActive(true);
                inst = GlobalUtils.InstantiateCheck(ListType1);
                ListType1.SetActive(false);
            }
            else
            {
                count++;
                ListType2.SetActive(true);
                inst = GlobalUtils.InstantiateCheck(ListType2);
                ListType2.SetActive(false);
            }
            // Assigning parent keeps world placement, so local position, scale and rotation are
            // reset afterwards to put each row at the grid origin with a fixed X/Y scale and Z at
            // 1.
            inst.transform.parent = gridList.transform;
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localScale = new Vector3(0.92008650f, 0.92008650f, 1f);
            inst.transform.localRotation = Quaternion.identity;

            inst.GetComponent<FriendList>().SetFriendList(gogFriend, friendListType, this, null);
        }
        // NGUI's UIGrid lays out the new rows on its next update; the grid's parent must have a
        // UIScrollView or GetComponent returns null and ResetPosition throws.
        gridList.repositionNow = true;
        gridList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        //===============================================================
        
        if (friendListType == FriendManager.FriendListType.MYFRIEND)
        {
            // Shows the dictionary count minus one, e.g. 11 MYFRIEND entries give "10/50"; the
            // standby label below uses the full count, e.g. 3 entries give "3/50". RECOMMEND and
            // SEARCH change neither label.
            m_MyFriendCountLabel.text = (friendList.Count-1) + "/" + LIMIT_MAX_FRIEND.ToString();
        }
        else if (friendListType == FriendManager.FriendListType.ACCEPTWAIT || friendListType == FriendManager.FriendListType.REQUEST)
        {
            m_StandbyCountLabel.text = friendList.Count + "/" + LIMIT_MAX_FRIEND.ToString();
        }

        if (friendListType == FriendManager.FriendListType.RECOMMEND)
        {
            // Unity's name-based Invoke repeats the scroll reset 0.3 seconds later; the string
            // must match RecommendListResetPos exactly or no reset happens.
            Invoke("RecommendListResetPos", 0.3f);
        }
    }
    void RecommendListResetPos()
    {
        RecommendList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    //===============================================================
    //Friend Data Message Send And Local Code Control
    //===============================================================
    public void RemoveStandbyFriend()
    { 
    }


    /// <summary>
    /// User SN and auth code go in the URL path. The reply is routed to
    /// LoadFriendRecommendDataProcess on FriendManager's object with an empty fail name, so this
    /// panel rebuilds nothing from this reply.
    /// </summary>
    public void LoadFriendRecommendList() //이거 친구 목록 몇개만 로드 중.
    {
        GOGWebMsg gogWebMsg = new GOGWebMsg();

        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        string url = GlobalUtils.SER_URL() + "GOG/friend/friendrecommandlist/" + userSN + "/" + authCode;

        // Only a placeholder pair is posted; the request's identifying data is in the URL.
        gogWebMsg.AddKeyValue("none", "none");

        gogWebMsg.SetUrl(url);                                  //URL Info
        gogWebMsg.SetCallbackInfo(Singleton<FriendManager>.Instance.gameObject, "LoadFriendRecommendDataProcess", string.Empty);
        
        GOGNetwork gogNetwork = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        gogNetwork.Send(gogWebMsg, GOGNetwork.WebMessageType.POST);
        //======================================================
    }

	/// <summary>
	/// Every list type posts to the same friendlist endpoint; listType is only stored locally and
	/// picks which grids LoadFriendListOK builds.
	/// </summary>
	private void LoadFriendListProcess(FriendManager.FriendListType listType)
	{
		string us = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string auth = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		
		GOGWebMsg gogWebMsg = new GOGWebMsg();
		
		string url = GlobalUtils.SER_URL() + "GOG/friend/friendlist/" + us + "/" + auth;
		
		gogWebMsg.AddKeyValue("none", "none");
		
		gogWebMsg.SetUrl(url);                                  //URL Info
		gogWebMsg.SetCallbackInfo(gameObject, "LoadFriendListOK", "LoadFriendListFail");
		
		GOGNetwork gogNetwork = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		gogNetwork.Send(gogWebMsg, GOGNetwork.WebMessageType.POST);
		
		// Assigned after Send; the reply handler reads it, so it must hold this type by the time
		// the reply arrives.
		m_CurFriendListType = listType;
	}

    public void LoadFriendListOK(WWW www)
    {
        // FriendManager parses the reply first, so the GetFriendList calls inside CreateFriendList
        // below see fresh data.
        Singleton<FriendManager>.Instance.LoadFriendDataProcess(www);

        GlobalUtils.DebugLog("Load Friend List Type : " + m_CurFriendListType);
        switch (m_CurFriendListType)
        {
            case FriendManager.FriendListType.MYFRIEND:     //==================//
                CreateFriendList(this.FriendList, FriendManager.FriendListType.MYFRIEND);
                
				goFriendScroll.SetActive(true);
				goRecommScroll.SetActive(false);
                goStandScroll.SetActive(false);
				goSearchScroll.SetActive(false);
				
				searchLabel.text = string.Empty;
                break;                                          //==================//
            // REQUEST, ACCEPTWAIT and RECOMMEND all rebuild RecommendList from RECOMMEND data and
            // differ only in StandByList: REQUEST entries for REQUEST and RECOMMEND, ACCEPTWAIT
            // entries for ACCEPTWAIT.
            case FriendManager.FriendListType.REQUEST:      //==================//
                CreateFriendList(RecommendList, FriendManager.FriendListType.RECOMMEND);
                
				goFriendScroll.SetActive(false);
				goSearchScroll.SetActive(false);
                goRecommScroll.SetActive(true);
                goStandScroll.SetActive(true);
				searchLabel.text = string.Empty;
                CreateFriendList(StandByList, FriendManager.FriendListType.REQUEST);
                break;                                          //==================//
            case FriendManager.FriendListType.ACCEPTWAIT:   //==================//
                CreateFriendList(RecommendList, FriendManager.FriendListType.RECOMMEND);
                
				goFriendScroll.SetActive(false);
				goSearchScroll.SetActive(false);
                goRecommScroll.SetActive(true);
                goStandScroll.SetActive(true);
				searchLabel.text = string.Empty;
                CreateFriendList(StandByList, FriendManager.FriendListType.ACCEPTWAIT);
                break;                                          //==================//
            case FriendManager.FriendListType.RECOMMEND:    //==================//
                CreateFriendList(RecommendList, FriendManager.FriendListType.RECOMMEND);
                
				goFriendScroll.SetActive(false);
				goSearchScroll.SetActive(false);
                goRecommScroll.SetActive(true);
                goStandScroll.SetActive(true);
				searchLabel.text = string.Empty;
                CreateFriendList(StandByList, FriendManager.FriendListType.REQUEST);
                break;                                          //==================//
			// Unlike the other cases, the search text is kept so the typed nickname stays visible
			// next to its results; any type outside these five rebuilds nothing.
			case FriendManager.FriendListType.SEARCH:   //==================//
                CreateFriendList(SearchList, FriendManager.FriendListType.SEARCH);
                
				goFriendScroll.SetActive(false);
				goRecommScroll.SetActive(false);
                goStandScroll.SetActive(true);
				goSearchScroll.SetActive(true);
				                
                CreateFriendList(StandByList, FriendManager.FriendListType.ACCEPTWAIT);
                break;                                          
        }
    }        

    /// <summary>
    /// Only forwards the reply to FriendManager; no grid or label is updated.
    /// </summary>
    public void LoadFriendListRecommandOK(WWW www)
    {
        Singleton<FriendManager>.Instance.LoadFriendRecommendDataProcess(www);
    }
   
    /// <summary>
    /// REQUEST and ACCEPTWAIT both set StandByButton's UIToggle, RECOMMEND sets RequestButton's,
    /// and MYFRIEND or SEARCH change nothing; both buttons need a UIToggle component for this to
    /// work.
    /// </summary>
    public void BtnTypeCheckOnOff()     //instantiate 된 세가지 버튼 중 하나가 눌리면 tap상 변경
    {
        switch (m_CurFriendListType)
        {
            case FriendManager.FriendListType.MYFRIEND:
                //object 삭제로 처리
                break;
            case FriendManager.FriendListType.REQUEST:
                StandByButton.GetComponent<UIToggle>().value = true;
                break;
            case FriendManager.FriendListType.ACCEPTWAIT:
                StandByButton.GetComponent<UIToggle>().value = true;
                break;
            case FriendManager.FriendListType.RECOMMEND:
                RequestButton.GetComponent<UIToggle>().value = true;
                break;
        }    
    }
	
	public void ClickSearchBtn()
	{
		// The query is checked with WordFilter.CheckText; if it fails, no request is sent, both
		// input and label are cleared, and a box shows two localized texts joined by a newline.
		if(filter.CheckText( searchLabel.text )){
            LoadFindFriend(searchLabel.text);
		}
		else{
			serchInput.text = string.Empty;
			searchLabel.text = string.Empty;
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox(string.Format("{0}\n{1}", GlobalUtils.GetText("t_Nickname_Banword_desc"), GlobalUtils.GetText("t_nickname_limit_info")), null, string.Empty);
		}
	}
	
	/// <summary>
	/// 내 친구 추가 하는 창
	/// </summary>
	/// <param name="_nickname">Nickname.</param>
	public void LoadFindFriend(string _nickname)
	{
        // The nickname is posted as the szNickName form field. Setting SEARCH means a later
        // LoadFriendListOK takes the search branch, and BtnTypeCheckOnOff does nothing until
        // another tab is picked.
        GOGWebMsg gogWebMsg = new GOGWebMsg();
        
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        
        string url = GlobalUtils.SER_URL() + "GOG/friend/search/" + userSN + "/" + authCode;
        gogWebMsg.AddKeyValue("szNickName", _nickname);
        
        gogWebMsg.SetUrl(url);                                  //URL Info
        gogWebMsg.SetCallbackInfo(gameObject, "LoadFindFriendOK", "LoadFindFriendFail");
        
        GOGNetwork gogNetwork = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        gogNetwork.Send(gogWebMsg, GOGNetwork.WebMessageType.POST);
		
		m_CurFriendListType = FriendManager.FriendListType.SEARCH;
    }
	
	void LoadFindFriendOK(WWW www)
	{
		// FriendManager stores the results first; the same text is parsed again here only to read
		// "result".
		Singleton<FriendManager>.Instance.SearchFriendData(www);

		JsonData rootData = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(rootData, "result");		// 요청 결과
		
		// Any result other than 1 clears the search field, but the grids below are rebuilt either
		// way from whatever SEARCH data FriendManager holds.
		if(result !=1){
			serchInput.text = string.Empty;
			searchLabel.text = string.Empty;
		}
		
		// Matches the SEARCH branch of LoadFriendListOK: search results plus ACCEPTWAIT entries in
		// the standby grid.
		CreateFriendList(SearchList, FriendManager.FriendListType.SEARCH);
                
		goFriendScroll.SetActive(false);
		goRecommScroll.SetActive(false);
		goStandScroll.SetActive(true);
		goSearchScroll.SetActive(true);
                
		CreateFriendList(StandByList, FriendManager.FriendListType.ACCEPTWAIT);
	}
	
	void LoadFindFriendFail(WWW www)
    {
        // The loading circle is hidden before parsing, so it goes away even if the reply text is
        // not valid JSON and ToObject throws.
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);

		JsonData rootData = JsonMapper.ToObject(www.text);
		
		int result = JsonUtil.GetSafeInt32(rootData, "result");				// 요청 결과
		// Only a result of 0 shows the raw reply in a message box; any other value returns with no
		// message and leaves the grids unchanged.
		if(result == 0) {
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Friend Search Fail : " + www.text, null, string.Empty);
			return;
		}
    }
}
