/*
 * Shows the player's characters and souls in two tabbed scroll lists, and turns collected souls
 * into a character through a two-step server exchange. Opening a tab rebuilds that list's data and
 * redraws it; for the character tab, CalculateSoulPerEvolType must fill mDicSoulPerEvol before
 * RefreshCharacterInfo reads it. The exchange first asks the server which souls would be spent and
 * shows them on a confirm panel, storing the evolution type in
 * mCurrentChangeCharacterEvolutionType. If the player confirms, a second request spends the souls,
 * adds the character and opens the acquired-character page. While the character tutorial runs,
 * both requests are replaced by fixed local tutorial data.
 */
using Facebook.MiniJSON;
using LitJson;
using Soul;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityExtension;

public class LobbyMyRoom : HLobbyUIBase
{
	/// <summary>
	/// Soul total (summed soul stars, see CalculateSoulPerEvolType) at which an unowned evolution
	/// type counts as acquirable; the character tutorial forces its type's total to exactly this
	/// value.
	/// </summary>
	public const int SOUL_REQUIREMENT_TO_ACQUIRE = 15;
	/// <summary>
	/// Highest soul star counted on the confirm panel; counters are made for stars 1 through 6 and
	/// all six are passed to the format string.
	/// </summary>
	private const int MAX_STAR = 6;

	private HLobbyScrollViewInvenCharacter mScrollViewCharacter;
	/// <summary>
	/// Keyed by evolution type and rebuilt by RefreshCharacterInfo: owned characters first, then
	/// soul-only entries.
	/// </summary>
	public Dictionary<int, HScrollViewInvenCharacterInfo> mDicCharacterInfo = new Dictionary<int, HScrollViewInvenCharacterInfo>(); 

	private HLobbyScrollViewInvenSoul mScrollViewSoul;
	/// <summary>
	/// Evolution type to summed star value of held souls; every type in the soul table has a key
	/// after CalculateSoulPerEvolType runs.
	/// </summary>
	public Dictionary<int, int> mDicSoulPerEvol = new Dictionary<int, int>();

	private HLobbyScrollViewInvenItem mScrollViewItem;
	public Dictionary<int, AccessaryInfo> mDicItemInfo = new Dictionary<int, AccessaryInfo>();

	/// <summary>
	/// Evolution type shown on the confirm panel, or -1 when none; set when the panel is filled,
	/// then read and reset by ClickChangeCharacterOK.
	/// </summary>
	private int mCurrentChangeCharacterEvolutionType = -1;

	/// <summary>
	/// Keeps the tab toggles from running before InitialSetup has put both buttons in mTabButton.
	/// </summary>
	private bool mbTabInitialized;
	private Dictionary<ListType, UIButton> mTabButton = new Dictionary<ListType, UIButton>();
	/// <summary>
	/// Starts as NONE, so the first character toggle takes the switching branch and sets the
	/// subtitle.
	/// </summary>
	private ListType nowType;
	private Color offBtnColor;

	public enum ListType
	{
		NONE,
		CHARACTER,
		SOUL
	}

	#region false tutorial

	/// <summary>
	/// Uses the entries from the last RefreshCharacterInfo: true when any table evolution type has
	/// soul of 15 or more and star 0, the star given to soul-only entries. Example: soul 15, star 0
	/// gives true; soul 14 does not.
	/// </summary>
	public bool NeedNotice()
	{
		foreach(int iEvotype in Singleton<Tablesmanager>.Instance.m_SoulTableManager.mListEvolutionType)
		{
			if(mDicCharacterInfo.ContainsKey(iEvotype))
			{
				if(mDicCharacterInfo[iEvotype].soul >= SOUL_REQUIREMENT_TO_ACQUIRE && mDicCharacterInfo[iEvotype].star == 0)
					return true;
			}
		}

		return false;
	}
	#endregion

	/// <summary>
	/// Returns early when mInitialized is set. Each list's "01" slot is used as the template: it
	/// gets its item component before the scroll view is added and given that slot in Init. The
	/// character list is sized 50 and the soul list takes the current soul count. mbTabInitialized
	/// is set only after both tab buttons are stored.
	/// </summary>
	public override void InitialSetup(LobbyManager lobbyManager)
	{
		if (mInitialized)
			return;
		base.InitialSetup(lobbyManager);
		//LobbyRoom
		//ScrollView - Character
		Transform scrollview = transform.FindChild("ScrollParent_Char/List_Character");
		UIGrid scrollGrid =	scrollview.FindChild("grid").GetComponent<UIGrid>();
		// 참조할 slot 얻어옴
		GameObject refItemSlot = scrollGrid.transform.FindChild("01").gameObject;

		refItemSlot.AddComponent<HScrollViewInvenCharacter>();
		mScrollViewCharacter = scrollview.gameObject.AddComponent<HLobbyScrollViewInvenCharacter>();
		mScrollViewCharacter.Init("ListCharacter", scrollGrid, refItemSlot, 50);
		
		//ScrollView - Soul
		scrollview = transform.FindChild("ScrollParent_Soul/List_Soul");
		scrollGrid =	scrollview.FindChild("grid").GetComponent<UIGrid>();
		refItemSlot = scrollGrid.transform.FindChild("01").gameObject;

		refItemSlot.AddComponent<HScrollViewInvenSoul>();
		mScrollViewSoul = scrollview.gameObject.AddComponent<HLobbyScrollViewInvenSoul>();
		// Soul count can change later, so OnToggleTab_02Soul resets SetBlockSize each time the tab
		// opens.
		mScrollViewSoul.Init("ListSoul", scrollGrid, refItemSlot, Singleton<GogCharacterInven>.Instance.ListSoul.Count);

		// tab buttons
		Transform tabbtnTrans = transform.FindChild("Panel_BG/Tab_02_Soul");
		UIButton tabbtn = tabbtnTrans.gameObject.AddComponent<UIButton>();
		mTabButton.Add(ListType.SOUL, tabbtn);
		SetLabelText("Panel_BG/Tab_02_Soul/Label", "t_myroom_tab_02");

		tabbtnTrans = transform.FindChild("Panel_BG/Tab_01_Character");
		tabbtn = tabbtnTrans.gameObject.AddComponent<UIButton>();
		mTabButton.Add(ListType.CHARACTER, tabbtn);
		SetLabelText("Panel_BG/Tab_01_Character/Label", "t_myroom_tab_01");

		mbTabInitialized = true;
		// With NONE, InitTab's first call opens the character tab and sets chartutoSetting.
		nowType = ListType.NONE;

		SetButton("Panel_Change_Soul/Button_Ok", ClickChangeCharacterOK);
		SetButton("Panel_Change_Soul/Button_Cancel", ClickChangeCharacterCancel);

		SetButton("Panel_BG/Tab_02_Soul", OnToggleTab_02Soul);
		SetButton("Panel_BG/Tab_01_Character", OnToggleTab_01Character);
		// 스크롤 조각 슬롯 추가 버튼
		SetButton("Panel_BG/button_add_slot", ClickBuySoulSlot);
		SetLabelText("Panel_BG/ScrollLabel", "t_Scroll_Info");
		// The hidden branch also turns the UI_0 event mask back on.
		SetEnableConfirmChangePanel(false);

		// Inactive tab color: white at 40% alpha.
		offBtnColor = Color.white;
		offBtnColor.a = 0.4f;
	}
	/// <summary>
	/// Reopens the tab that was last shown; on the first call (NONE) it opens the character tab.
	/// </summary>
	public void InitTab()
	{
		switch (nowType) {
		case ListType.NONE:
			OnToggleTab_01Character ();
			TutorialManager.Instance.chartutoSetting = true;
			break;
		case ListType.CHARACTER:	
			OnToggleTab_01Character ();
			break;
		case ListType.SOUL:
			OnToggleTab_02Soul ();
			break;
		}
	}

	/// <summary>
	/// Owned characters go in first, keyed by evolution type; a repeated type is logged and
	/// skipped. Then each table type without an owned character gets a star 0 entry. Types whose
	/// soul total is under 15 are held in infoSoulOnly and added last, so they come after the
	/// acquirable ones in insertion order.
	/// </summary>
	private void RefreshCharacterInfo()
	{
		mDicCharacterInfo.Clear();

		foreach( GogCharacterInfo i in Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Values )
		{
			GogCharacterBase characterBase = i.m_GogCharacterBase;
			HScrollViewInvenCharacterInfo info = new HScrollViewInvenCharacterInfo();
			info.listSN = i.m_CharacterUpdateData.CharacterListSN;
			info.star = characterBase.Star;
			info.evolType = characterBase.EvolutionType;
			info.iconName = characterBase.FileName;
			// Reads mDicSoulPerEvol, so CalculateSoulPerEvolType has to run before this method.
			info.soul = mDicSoulPerEvol[info.evolType];
			if(!mDicCharacterInfo.ContainsKey(characterBase.EvolutionType))
				mDicCharacterInfo.Add(characterBase.EvolutionType, info);
			else
				Debug.LogError("Character Evol Type " + characterBase.EvolutionType + " Already Exists!");
		}

		// 소울만 가진 캐릭
		List<HScrollViewInvenCharacterInfo> infoSoulOnly = new List<HScrollViewInvenCharacterInfo>();
		foreach(int iEvotype in Singleton<Tablesmanager>.Instance.m_SoulTableManager.mListEvolutionType)
		{
			// Example: a type with soul total 15 is added here; one with 9 is held back until the
			// loop ends.
			if(!mDicCharacterInfo.ContainsKey(iEvotype) && (mDicSoulPerEvol[iEvotype] >= SOUL_REQUIREMENT_TO_ACQUIRE))
			{
				HScrollViewInvenCharacterInfo info = new HScrollViewInvenCharacterInfo();
				info.star = 0;
				info.evolType = iEvotype;
				info.iconName = "no character";
				info.soul = mDicSoulPerEvol[iEvotype];
				mDicCharacterInfo.Add(iEvotype, info);
			}
			else if(!mDicCharacterInfo.ContainsKey(iEvotype) && (mDicSoulPerEvol[iEvotype] < SOUL_REQUIREMENT_TO_ACQUIRE))
			{
				HScrollViewInvenCharacterInfo info = new HScrollViewInvenCharacterInfo();
				info.star = 0;
				info.evolType = iEvotype;
				info.iconName = "no character";
				info.soul = mDicSoulPerEvol[iEvotype];
				infoSoulOnly.Add(info);

			}
		}
		for(int i = 0; i < infoSoulOnly.Count; i++)
		{
			mDicCharacterInfo.Add(infoSoulOnly[i].evolType, infoSoulOnly[i]);
		}
		infoSoulOnly.Clear();


		// Scroll view entries are numbered 0 to n-1 in the order mDicCharacterInfo enumerates.
		mScrollViewCharacter.mDicSetupInfo.Clear();

		int cnt = 0;
		foreach (HScrollViewInvenCharacterInfo setupInfo in mDicCharacterInfo.Values)
		{
			mScrollViewCharacter.mDicSetupInfo.Add(cnt, setupInfo);
			cnt++;
		}
	}

	/// <summary>
	/// Each soul in ListSoul becomes one entry, numbered 0 to n-1 in list order.
	/// </summary>
	void RefreshSoulInfo()
	{
		mScrollViewSoul.mDicSetupInfo.Clear();

		int cnt = 0;
		foreach( SoulInfo i in Singleton<GogCharacterInven>.Instance.ListSoul)
		{
			HScrollViewInvenSoulInfo info = new HScrollViewInvenSoulInfo();
			info.soulListSN = i.ListSN;
			info.soulSN = i.SoulSN;
			info.evolType = i.EvolutionType;
			info.star = i.Star;
			mScrollViewSoul.mDicSetupInfo.Add(cnt, info);
			cnt++;
		}
	}

	/// <summary>
	/// Equipped accessories are skipped without using an index, so the keys stay consecutive:
	/// equipped flags no, yes, no give keys 0 and 1.
	/// </summary>
	void RefreshItemInfo()
	{
		mScrollViewItem.mDicSetupInfo.Clear();

		int cnt = 0;
		foreach (AccessaryInfo i in Singleton<GogCharacterInven>.Instance.m_listAccessary)
		{
			if(!i.IsEquip)
			{
				mScrollViewItem.mDicSetupInfo.Add(cnt, i);
				cnt++;
			}
		}
	}

	/// <summary>
	/// Every table evolution type starts at 0, and then each soul adds its Star to its type.
	/// Example: souls of type 3 with stars 4 and 6 give 10. Souls whose type is not in the table
	/// are only logged.
	/// </summary>
	void CalculateSoulPerEvolType()
	{
		mDicSoulPerEvol.Clear();
		foreach(int iEvolType in Singleton<Tablesmanager>.Instance.m_SoulTableManager.mListEvolutionType)
		{
			mDicSoulPerEvol.Add(iEvolType, 0);
		}
		foreach( SoulInfo i in Singleton<GogCharacterInven>.Instance.ListSoul)
		{
			if(mDicSoulPerEvol.ContainsKey(i.EvolutionType))
				mDicSoulPerEvol[i.EvolutionType] += i.Star;
			else
				GlobalUtils.DebugLog("mDicSoulPerEvol No Date soulinfo.EvolutionType : " + i.EvolutionType);
		}

		// During the character tutorial the tutorial type is set to exactly 15, so it shows as
		// acquirable whatever souls are held.
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER && TutorialManager.Instance.isPalying)
		{
			mDicSoulPerEvol[(int)(Singleton<Tablesmanager>.Instance.m_TutorialTableManager.CoinMouseEvoltype())] = SOUL_REQUIREMENT_TO_ACQUIRE;
		}
	}
 
	/// <summary>
	/// The character path recomputes soul totals before rebuilding entries; the soul path only
	/// rebuilds soul entries. Any other value does nothing.
	/// </summary>
	void RefreshScrollView(ListType listType)
	{
		switch (listType)
		{
		case ListType.CHARACTER:
			CalculateSoulPerEvolType();
			RefreshCharacterInfo();
			mScrollViewCharacter.RefreshAll(OnFinishRefreshList, false);
			break;

		case ListType.SOUL:
			RefreshSoulInfo();
			mScrollViewSoul.RefreshAll(OnFinishRefreshList, false);
			break;
		}
	}

	/// <summary>
	/// Coming from NONE or SOUL, this shows the character list before refreshing and sets the
	/// subtitle; if CHARACTER is already shown, it refreshes and leaves the subtitle as it is.
	/// chartutoSetting is set unless tutorial progress is _CANCEL or _EXIT.
	/// </summary>
	void OnToggleTab_01Character()
	{
		if(!mbTabInitialized)
			return;
		mTabButton[ListType.CHARACTER].defaultColor = Color.white;
		mTabButton[ListType.SOUL].defaultColor = offBtnColor;
		switch (nowType)
		{
		case ListType.NONE:
		case ListType.SOUL:
			mScrollViewCharacter.transform.parent.gameObject.SetActive(true);
			mScrollViewSoul.transform.parent.gameObject.SetActive(false);
			RefreshScrollView(ListType.CHARACTER);
			// A max of 0 empties the count label and hides the add-slot button.
			RefreshCount(ListType.CHARACTER);
			transform.FindChild("Panel_BG/Label_SubTitle").GetComponent<UILabel>().text = "Character List";
			break;
		default:
			RefreshScrollView(ListType.CHARACTER);
			RefreshCount(ListType.CHARACTER);
			mScrollViewCharacter.transform.parent.gameObject.SetActive(true);
			mScrollViewSoul.transform.parent.gameObject.SetActive(false);
			break;
		}
		nowType = ListType.CHARACTER;
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CANCEL 
		||      TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._EXIT )
		{
			return;
		}
		TutorialManager.Instance.chartutoSetting = true;
	}

	/// <summary>
	/// SetBlockSize is updated before the refresh so the list matches the current soul count. The
	/// subtitle is set only when coming from CHARACTER; from NONE the default branch leaves it
	/// unchanged.
	/// </summary>
	void OnToggleTab_02Soul()
	{
		if(!mbTabInitialized)
			return;
		mTabButton[ListType.SOUL].defaultColor = Color.white;
		mTabButton[ListType.CHARACTER].defaultColor = offBtnColor;

		mScrollViewSoul.SetBlockSize = Singleton<GogCharacterInven>.Instance.ListSoul.Count;
		switch (nowType)
		{
		case ListType.CHARACTER:
			mScrollViewSoul.transform.parent.gameObject.SetActive(true);
			mScrollViewCharacter.transform.parent.gameObject.SetActive(false);
			RefreshScrollView(ListType.SOUL);
			RefreshCount(ListType.SOUL);
			transform.FindChild("Panel_BG/Label_SubTitle").GetComponent<UILabel>().text = "Soul List";
			break;
		default:
			RefreshScrollView(ListType.SOUL);
			RefreshCount(ListType.SOUL);
			mScrollViewSoul.transform.parent.gameObject.SetActive(true);
			mScrollViewCharacter.transform.parent.gameObject.SetActive(false);
			break;
		}
		nowType = ListType.SOUL;
	}
		

    void DisableLoadingCircle()
    {
		mLobbyManager.SetActiveLoadingCircle(false);
    }

	/// <summary>
	/// Runs after RefreshAll. GetComponentsInChildren without includeInactive finds only active
	/// scroll views, so the hidden list keeps its position.
	/// </summary>
	private void OnFinishRefreshList()
	{
		UIScrollView[] uiScrollview = GetComponentsInChildren<UIScrollView>();
		for(int i = 0; i < uiScrollview.Length; i++)
		{
			uiScrollview[i].ResetPosition();
		}
	}

	/// <summary>
	/// First exchange step: asks which souls would be spent for evolType. The reply goes by method
	/// name to the OK or Fail handler on this gameObject, and the loading circle stays up until one
	/// of them hides it.
	/// </summary>
	public void RequiredSoulToChangeCharacterReq(int evolType)
	{
		// 튜토리얼($)
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER && TutorialManager.Instance.isPalying)
		{
			TutorialManager.Instance.TutoCharItemReturn ();
			TutoConfirmChangeCharacter ();
			return;
		}
		GOGWebMsg msg = new GOGWebMsg();
		string userSN	= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/character/exchangesoullist/" + userSN + "/" + userAuthCode);
		msg.AddKeyValue("nEvolutionType", evolType);
		msg.SetCallbackInfo(gameObject, "RequiredSoulToChangeCharacterOK", "RequiredSoulToChangeCharacterFail");
		GOGNetwork gogNet = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		gogNet.Send(msg, GOGNetwork.WebMessageType.POST);
		mLobbyManager.SetActiveLoadingCircle(true);

	}
	
	/// <summary>
	/// A result of 1 means success; any other value shows the server's message and stops.
	/// </summary>
	void RequiredSoulToChangeCharacterOK(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		var jd = LitJson.JsonMapper.ToObject(www.text);

		int result = JsonUtil.GetSafeInt32(jd, "result");
		if(result != 1)
		{
			string message = JsonUtil.GetSafeString(jd, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message);
			return;
		}

		ConfirmChangeCharacter(www);
	}

	/// <summary>
	/// Only result 0 shows a message box; any other result just hides the loading circle.
	/// </summary>
	void RequiredSoulToChangeCharacterFail(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
        var jd = LitJson.JsonMapper.ToObject(www.text);

		int result = JsonUtil.GetSafeInt32(jd, "result");

        if (result == 0)
        {
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("RequiredSoulToChangeCharacterFail");
            return;
        }
	}
	/// <summary>
	/// Tutorial version of the confirm panel, with fixed character data and fixed list serials.
	/// Each serial adds to a star counter only if a soul with that ListSN is in ListSoul.
	/// </summary>
	void TutoConfirmChangeCharacter()
	{
		Dictionary<int, int> soulCountArray = new Dictionary<int, int>();
		for(int i = 1; i <= MAX_STAR; i++) soulCountArray.Add(i, 0);
		SetEnableConfirmChangePanel(true);
		// user 연출용
		string charName = "t_character_Name_desc_12";
		string charFile = "CoinMouse_01";
		// A value above 0 lets ClickChangeCharacterOK call ChangeCharacterReq, which sends it to
		// TutoChangeCharacterOK during the tutorial.
		mCurrentChangeCharacterEvolutionType = 7;
		int charType = 210;
		SetupConfirmChangePanel(charName, charFile, charType,12);

		int [] tNeedSoulsN = {5831,5835,5837,5849,5852};
		foreach(int iListSN in tNeedSoulsN)
		{
			foreach(SoulInfo i in Singleton<GogCharacterInven>.Instance.ListSoul)
			{
				if(i.ListSN == iListSN)
				{
					soulCountArray[i.Star]++;
					break;
				}
			}
		}


		SetLabelText("Panel_Change_Soul/Soul_Info/TitleLabel", "t_char_change_use_soul");
		UILabel text = transform.FindChild("Panel_Change_Soul/Soul_Info/Label").GetComponent<UILabel>();
		text.text =
			string.Format(GlobalUtils.GetText("t_myroom_spend_soul_format"),
		                                   soulCountArray[1],
		                                   soulCountArray[2],
		                                   soulCountArray[3],
		                                   soulCountArray[4],
		                                   soulCountArray[5],
		                                   soulCountArray[6]);
	}

	/// <summary>
	/// Fills the panel from ExchangeCharacter and stores its EvolutionType for the OK button.
	/// SpendSoulList serials are matched against ListSoul and counted by star without removing
	/// anything. Example: matches with stars 2, 2 and 5 give the counters 0,2,0,0,1,0 in the format
	/// string.
	/// </summary>
	void ConfirmChangeCharacter(WWW www)
	{
		Dictionary<int, int> soulCountArray = new Dictionary<int, int>();
		for(int i = 1; i <= MAX_STAR; i++) soulCountArray.Add(i, 0);
		SetEnableConfirmChangePanel(true);
		JsonData jd = null;
		jd = LitJson.JsonMapper.ToObject(www.text);
		JsonData characterJD = JsonUtil.GetSafeJsonObj(jd, "ExchangeCharacter");
        int charSN = JsonUtil.GetSafeInt32(characterJD, "CharacterSN");
        string charName = JsonUtil.GetSafeString(characterJD, "Name");
        string charFile = JsonUtil.GetSafeString(characterJD, "File");
		mCurrentChangeCharacterEvolutionType = JsonUtil.GetSafeInt32(characterJD, "EvolutionType");
        int charType = JsonUtil.GetSafeInt32(characterJD, "AttackType");
		SetupConfirmChangePanel(charName, charFile, charType, charSN);

		JsonData spendsoulJD = JsonUtil.GetSafeJsonObj(jd, "SpendSoulList");
		for(int i = 0; i < spendsoulJD.Count; i++)
		{
			JsonData spendSoulInfoJD = spendsoulJD[i];
			int tListSN = JsonUtil.GetSafeInt32(spendSoulInfoJD);
			foreach(SoulInfo j in Singleton<GogCharacterInven>.Instance.ListSoul)
			{
				if(j.ListSN == tListSN)
				{
					soulCountArray[j.Star]++;
					break;
				}
			}
		}
		SetLabelText("Panel_Change_Soul/Soul_Info/TitleLabel", "t_char_change_use_soul");
		UILabel text = transform.FindChild("Panel_Change_Soul/Soul_Info/Label").GetComponent<UILabel>();
		text.text =
			string.Format(GlobalUtils.GetText("t_myroom_spend_soul_format"),
			                                      soulCountArray[1],
			                                      soulCountArray[2],
			                                      soulCountArray[3],
			                                      soulCountArray[4],
			                                      soulCountArray[5],
			                                      soulCountArray[6]);
	}

	/// <summary>
	/// Second exchange step, sent only after the player confirms the panel.
	/// </summary>
	public void ChangeCharacterReq(int evolType)
	{
		// 튜토리얼($)
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER && TutorialManager.Instance.isPalying)
		{
			TutoChangeCharacterOK ();
			return;
		}
		GOGWebMsg msg = new GOGWebMsg();
		string userSN	= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/character/exchange/" + userSN + "/" + userAuthCode);
		msg.AddKeyValue("nEvolutionType", evolType);
		msg.SetCallbackInfo(gameObject, "ChangeCharacterOK", "ChangeCharacterFail");
		GOGNetwork gogNet = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		gogNet.Send(msg, GOGNetwork.WebMessageType.POST);
		mLobbyManager.SetActiveLoadingCircle(true);

	}
	/// <summary>
	/// Takes the character from the tutorial table and spends no souls.
	/// </summary>
	void TutoChangeCharacterOK()
	{
		GogCharacterInfo getChaInfo = Singleton<Tablesmanager>.Instance.m_TutorialTableManager.CoinMouseReturnChar ();
		RefreshScrollView(ListType.CHARACTER);
		OpenPageAcquiredCharacter(getChaInfo);
	}

	/// <summary>
	/// Spent souls are handed to RemoveSoul before RefreshScrollView, so the recomputed soul totals
	/// leave them out. The break ends the search after the first match, so each serial removes at
	/// most one soul.
	/// </summary>
	void ChangeCharacterOK(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);

		var jd = LitJson.JsonMapper.ToObject(www.text);
        
		int result = JsonUtil.GetSafeInt32(jd, "result");
		if(result != 1)
		{
			string message = JsonUtil.GetSafeString(jd, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message);
			return;
		}

		JsonData spendsoulJD = JsonUtil.GetSafeJsonObj(jd, "SpendSoulList");
		for(int i = 0; i < spendsoulJD.Count; i++)
		{
			JsonData spendSoulInfoJD = spendsoulJD[i];
			int tListSN = JsonUtil.GetSafeInt32(spendSoulInfoJD);
			foreach(SoulInfo j in Singleton<GogCharacterInven>.Instance.ListSoul)
			{
				if(j.ListSN == tListSN)
				{
					Singleton<GogCharacterInven>.Instance.RemoveSoul(j);
					break;
				}
			}
		}

		JsonData characterJD = JsonUtil.GetSafeJsonObj(jd, "ExchangeCharacter");
		GogCharacterInfo GetCharInfo = Singleton<GogCharacterInven>.Instance.LoadAndAddSingleCharacter(characterJD);
		//Redrawn
		RefreshScrollView(ListType.CHARACTER);

		OpenPageAcquiredCharacter(GetCharInfo);

	}

	/// <summary>
	/// Only result 0 shows a message box; any other result just hides the loading circle.
	/// </summary>
	void ChangeCharacterFail(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
        var jd = LitJson.JsonMapper.ToObject(www.text);

		int result = JsonUtil.GetSafeInt32(jd, "result");

        if (result == 0)
        {
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("ChangeCharacterFail");
            return;
        }
	}

	/// <summary>
	/// Showing the panel moves it to layer UI02, adds UI02 to the camera culling mask, and turns
	/// the event mask from UI_0 to UI02 so input reaches only the panel. Hiding it only turns UI_0
	/// back on.
	/// </summary>
	private void SetEnableConfirmChangePanel(bool bEnable)
	{
		var confirmPanel = transform.FindChild("Panel_Change_Soul");
		confirmPanel.gameObject.SetActive(bEnable);

		if(bEnable)
		{
			GlobalUtils.MoveToLayer(confirmPanel, LayerMask.NameToLayer("UI02"));
			mLobbyManager.ModifyCameraCullingMask("UI02", true);

			mLobbyManager.ModifyUICameraEventMask("UI02", true);
			mLobbyManager.ModifyUICameraEventMask("UI_0", false);
		}
		else
		{
			mLobbyManager.ModifyUICameraEventMask("UI_0", true);
		}
	}

    /// <summary>
    /// A charSN above 0 builds the icon from the character table's type and star; otherwise
    /// charFile is used as the sprite name.
    /// </summary>
    private void SetupConfirmChangePanel(string charName, string charFile, int charAtkType, int charSN = 0)
    {
        string charType = GlobalUtils.GetAtkTypeText(charAtkType);

		var tran0 = transform.FindChild("Panel_Change_Soul/Character_Info/Sprite_Icon");
		if(charSN > 0)
        {
	        GogCharacterBase pCharBase = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(charSN);
			GlobalUtils.SetCharSprite(tran0.GetComponent<UISprite>(), pCharBase.CharacterType, charFile, pCharBase.Star);
		}
        else
        {
			tran0.GetComponent<UISprite>().spriteName = charFile;
		}
		tran0 = transform.FindChild("Panel_Change_Soul/Character_Info/Label");
		tran0.GetComponent<UILabel>().text = GlobalUtils.GetText(charName);
		tran0 = transform.FindChild("Panel_Change_Soul/Character_Info/Type_Label");
		tran0.GetComponent<UILabel>().text = GlobalUtils.GetText(charType);
		tran0 = transform.FindChild("Panel_Change_Soul/Label_Info");
		tran0.GetComponent<UILabel>().text = GlobalUtils.GetText("t_myroom_confirm_get_character");
	}

	/// <summary>
	/// Opens the shared sell confirmation in SOUL mode; OnSellSoulOK runs after the sale.
	/// </summary>
	public void ConfirmSellSoul(int soulListSN)
	{
		LobbySellItem.SetupInfo setupInfo = new LobbySellItem.SetupInfo();
		setupInfo.mode = LobbySellItem.Mode.SOUL;
		setupInfo.itemListSN = soulListSN;
		setupInfo.onSellOK = OnSellSoulOK;
		setupInfo.transParent = transform;
		GlobalUtils.ConfirmSell(setupInfo);
	}

	/// <summary>
	/// Loading circle is shown and hidden around the soul list and count refresh.
	/// </summary>
	void OnSellSoulOK()
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
		RefreshScrollView(ListType.SOUL);
		RefreshCount(ListType.SOUL);
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);
	}


	/// <summary>
	/// Uses layer UI03 and sets no onSellOK callback.
	/// </summary>
	public void ConfirmSellAccessary(int accessaryListSN)
	{
		LobbySellItem.SetupInfo setupInfo = new LobbySellItem.SetupInfo();
		setupInfo.mode = LobbySellItem.Mode.ACCESSARY;
		setupInfo.itemListSN = accessaryListSN;
		setupInfo.layer = "UI03";
		setupInfo.transParent = transform;

		GlobalUtils.ConfirmSell(setupInfo);
	}
		
	/// <summary>
	/// The panel is hidden first. The request is sent only when an evolution type above 0 is
	/// stored, and resetting it to -1 keeps a second press from sending again.
	/// </summary>
	private void ClickChangeCharacterOK()
	{
		SetEnableConfirmChangePanel(false);

		if(mCurrentChangeCharacterEvolutionType > 0)
		{
			ChangeCharacterReq(mCurrentChangeCharacterEvolutionType);
			mCurrentChangeCharacterEvolutionType = -1;
		}
	}

	/// <summary>
	/// During the character tutorial, TutoCharItemDepth runs before the panel is hidden.
	/// </summary>
	private void ClickChangeCharacterCancel()
	{
		// 튜토리얼($)
		if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER && TutorialManager.Instance.isPalying)
		{
			TutorialManager.Instance.TutoCharItemDepth ();
		}
		SetEnableConfirmChangePanel(false);
	}

	private void ClickBuySoulSlot()
	{
		// On OK the box calls DoBuySoulSlot by its string name on this gameObject, so renaming
		// that method breaks the link.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle ("t_myroom_confirm_buy_soul_slot", this.gameObject, "DoBuySoulSlot", null);
	}

	private void DoBuySoulSlot()
	{
		GlobalUtils.DebugLog(GetType() + "/ DoBuySoulSlot");
		mLobbyManager.OpenStore_AutoSelect(HLobbyStore.AutoOpenMode.SOUL_SLOT);
	}

    private void OpenPageAcquiredCharacter(GogCharacterInfo acquiredCharacter)
    {
        mLobbyManager.OpenGetCharacter(acquiredCharacter, LobbyGetCharacter.Mode.CHANGE_FROM_SOUL);
    }

	/// <summary>
	/// A max of 0 or less clears the count and hides the add-slot button; SetCount(12, 30) shows
	/// "12 / 30" with the button.
	/// </summary>
	void SetCount(int cur, int max)
	{
		if(max <= 0)
		{
			transform.FindChild("Panel_BG/Count").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Panel_BG/button_add_slot").gameObject.SetActive(false);
		}
		else
		{
			transform.FindChild("Panel_BG/Count").GetComponent<UILabel>().text = string.Format("{0} / {1}", cur, max);
			transform.FindChild("Panel_BG/button_add_slot").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The character tab passes max 0, so it has no count or slot button. The soul tab compares the
	/// soul count with SoulInvenCount.
	/// </summary>
	void RefreshCount(ListType tab)
	{
		switch (tab)
		{
			case ListType.CHARACTER:
				SetCount((int)Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Count, 0); break;
			case ListType.SOUL:
				SetCount((int)Singleton<GogCharacterInven>.Instance.ListSoul.Count, (int)Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount); break;
		}
	}
}
