/*
 * Runs the lobby scene. Awake registers this object on StaticObject and finds the cameras. Start
 * adds a page component to each child of Lobby, sets the pages up, hides them and opens the page
 * that StaticObject.nowPage records. OpenPage maps a LOBBY_PAGE to its page, disables the previous
 * one, updates the HUD and runs that page's per-open setup. The class also sends quest-status and
 * game-start requests; it counts quest replies still outstanding so the follow-up runs once. On a
 * successful game start it spends stamina and loads the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 로비 씬의 중심: 페이지(자식 오브젝트)를 만들고 열고 닫는다.
public class LobbyManager : MonoBehaviour
{
	/// <summary>
	/// Holds a value other than NONE only while the waiting room is open; OpenPage resets it to
	/// NONE for every other page.
	/// </summary>
	public enum TeamCharacterSetMode
	{
		NONE = 0,
		SET_MODE,		// 팀에 넣기
		RELEASE_MODE,	// 팀에서 빼기
		POS_CHANGE,		// 슬롯 이동
	}

	public LobbyHUD				mHUD;
	public LobbyHome			lobbyHome;
	public LobbyMyRoom			lobbyMyRoom;
	public LobbyDetailInfo		lobbyDetailInfo;
	public LobbyEquipment		lobbyEquipment;
	public LobbyUpgrade			lobbyUpgrade;
	public LobbyGetCharacter	lobbyGetCharacter;
	public HLobbyStore			lobbyStore;
	public LobbyMailBox			lobbyMailBox;
	public LobbyFriend			lobbyFriend;
	public LobbyAchievement		lobbyAchievement;
	public LobbyWaitingRoom		lobbyWaitingRoom;
	public RaidWaitingRoom		lobbyRaidWaitingRoom;
	public LobbyVIP				lobbyVip;
	public HUIDialog			lobbyDialog;
	public SettingManager		lobbySetting;
	public DungeonMenuManager	dungeonMenu;
	public SpecialLinkEffect	spLinkEffect;

	/// <summary>
	/// Read through dungeonMenu, which Start assigns.
	/// </summary>
	public LobbyStage lobbyStage { get { return dungeonMenu.mLobbyStage; } }

	public Camera		mCamera3D;
	public Camera		mCameraUIBelow3D;
	public UICamera		mUICamera;

	public LobbyHome.Mode	lobbyHomeMode	= LobbyHome.Mode.MY_HOME;
	public UserInfo			infoFriendUserVisiting;
	public Dictionary<int, GogCharacterInfo>	dicFriendsHomeCharacter	= new Dictionary<int, GogCharacterInfo>();

	public TeamCharacterSetMode	m_TeamCharacterSetMode	= TeamCharacterSetMode.NONE;
	public int					m_EditingCharacterSN	= 0;
	public bool					mbLobbyTeamChanged		= true;		// 홈 캐릭터 다시 만들기

	/// <summary>
	/// Both start true so the first check fetches from the server; the OK handlers clear them, and
	/// a finite reward claim sets the finite flag again.
	/// </summary>
	public bool		bNeedCheckDailyQuestStatus	= true;
	public bool		bNeedCheckFiniteQuestStatus	= true;
	public bool		getAttendanceReward			= false;
	/// <summary>
	/// Dialog SNs waiting to be shown; AddDialogEvent drops duplicates.
	/// </summary>
	public List<int>	queueDialogEvent		= new List<int>();

	HLobbyUIBase	mCurrentPage;
	EventDelegate.Callback	onFinishDailyQuest;
	EventDelegate.Callback	onFinishFiniteQuest;
	/// <summary>
	/// Number of quest replies still awaited by CheckQuestState_ExceptHome.
	/// </summary>
	int				countCheckingQuest_ExceptHome	= 0;

	void Awake()
	{
		// Registered in Awake so pages and list items can reach this object through StaticObject;
		// OnDestroy clears it only if it still points here.
		Singleton<StaticObject>.Instance.lobbyManager = this;
		// 이번 접속에서 출석 확인을 마치고 (보상을 받고) 로비를 떠났다 돌아왔으면 출석 보상을 다시 기다리지 않는다
		getAttendanceReward = Singleton<StaticObject>.Instance.doneCheckAttendance;

		Transform trCamera	= transform.FindChild("Camera");
		mUICamera			= trCamera.GetComponent<UICamera>();
		mCamera3D			= trCamera.FindChild("Camera3D").GetComponent<Camera>();
		mCameraUIBelow3D	= transform.FindChild("UI_Below/Camera").GetComponent<Camera>();
	}

	void Start()
	{
		Transform root	= transform.FindChild("Lobby");

		// AddPage runs each page's InitialSetup right away, in this order, so during that setup
		// only the fields assigned above it are already set.
		mHUD				= AddPage<LobbyHUD>(root, "1_HUD");
		lobbyHome			= AddPage<LobbyHome>(root, "0_Home");
		lobbyMyRoom			= AddPage<LobbyMyRoom>(root, "2_MyRoom");
		lobbyDetailInfo		= AddPage<LobbyDetailInfo>(root, "3_DetailInfo");
		lobbySetting		= AddPage<SettingManager>(root, "4_Setting");
		lobbyEquipment		= AddPage<LobbyEquipment>(root, "5_Equipment");
		lobbyUpgrade		= AddPage<LobbyUpgrade>(root, "6_Upgrade");
		lobbyGetCharacter	= AddPage<LobbyGetCharacter>(root, "7_GetCharacter");
		lobbyStore			= root.FindChild("8_Store").gameObject.AddComponent<HLobbyStore>();	// 처음 열 때 InitialSetup: 구매 정보 요청의 응답을 켜진 화면이 받는다
		lobbyMailBox		= AddPage<LobbyMailBox>(root, "9_MailBox");
		lobbyFriend			= AddPage<LobbyFriend>(root, "10_Friend");
		lobbyAchievement	= AddPage<LobbyAchievement>(root, "12_Achievement");
		lobbyWaitingRoom	= AddPage<LobbyWaitingRoom>(root, "13_TeamSetting");
		lobbyVip			= AddPage<LobbyVIP>(root, "14_VIP");
		lobbyDialog			= AddPage<HUIDialog>(root, "15_Dialog");
		lobbyRaidWaitingRoom	= root.FindChild("16_BossRaidWaiting").gameObject.AddComponent<RaidWaitingRoom>();	// 처음 열 때 InitialSetup: 대기실 상태 요청을 시작한다
		spLinkEffect		= root.FindChild("17_SpecialLink").gameObject.AddComponent<SpecialLinkEffect>();

		dungeonMenu			= root.FindChild("DungeonMenu").gameObject.AddComponent<DungeonMenuManager>();
		// Init runs before the dungeon sub-pages are read. The loop below sets up five of them;
		// mLobbyInfinity and mLobbyBossRaid are not in it and are set up the first time OpenPage
		// shows them.
		dungeonMenu.Init(this);
		foreach (HLobbyUIBase page in new HLobbyUIBase[] { dungeonMenu.mLobbyStage, dungeonMenu.mInGameReady, dungeonMenu.mSelectDungeon, dungeonMenu.mLobbyPVP, dungeonMenu.mLobbyBranch })
		{
			page.InitialSetup(this);
		}
		foreach (HLobbyUIBase page in new HLobbyUIBase[] { lobbyHome, lobbyMyRoom, lobbyDetailInfo, lobbySetting, lobbyEquipment, lobbyUpgrade,
			lobbyGetCharacter, lobbyStore, lobbyMailBox, lobbyFriend, lobbyAchievement, lobbyWaitingRoom, lobbyVip, lobbyDialog, lobbyRaidWaitingRoom,
			dungeonMenu.mLobbyStage, dungeonMenu.mLobbyInfinity, dungeonMenu.mInGameReady, dungeonMenu.mSelectDungeon, dungeonMenu.mLobbyPVP,
			dungeonMenu.mLobbyBranch, dungeonMenu.mLobbyBossRaid })
		{
			// Every listed page starts hidden; the HUD and the special link effect are not in the
			// list, and OpenPage below shows the page to use.
			page.gameObject.SetActive(false);
		}

		Singleton<StaticObject>.Instance.LoadingCircle().SetUICamera(mUICamera);
		// At first only the UI_0 layer receives UI events.
		SetUICameraEventMask("UI_0");

		if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
			SetVRCamera();
		else
			SetNorCamera();

		// Opens the page recorded in StaticObject.nowPage, not always home.
		OpenPage(Singleton<StaticObject>.Instance.nowPage);
	}

	void OnDestroy()
	{
		// Cleared only when it still refers to this instance, so a newer LobbyManager that
		// registered in its own Awake is not wiped.
		if (Singleton<StaticObject>.Instance.lobbyManager == this)
			Singleton<StaticObject>.Instance.lobbyManager = null;
	}

	/// <summary>
	/// The child at path must exist. The component is added, not looked up, so each call adds a new
	/// one.
	/// </summary>
	T AddPage<T>(Transform root, string path) where T : HLobbyUIBase
	{
		T page = root.FindChild(path).gameObject.AddComponent<T>();
		page.InitialSetup(this);
		return page;
	}

	/// <summary>
	/// ENCHANT and COMPOSE share the upgrade page; OpenPage then picks its mode.
	/// </summary>
	HLobbyUIBase GetPage(StaticObject.LOBBY_PAGE page)
	{
		switch (page)
		{
		case StaticObject.LOBBY_PAGE.HOME:				return lobbyHome;
		case StaticObject.LOBBY_PAGE.MY_ROOM:			return lobbyMyRoom;
		case StaticObject.LOBBY_PAGE.DETAILINFO:		return lobbyDetailInfo;
		case StaticObject.LOBBY_PAGE.EQUIPMENT:			return lobbyEquipment;
		case StaticObject.LOBBY_PAGE.ENCHANT:
		case StaticObject.LOBBY_PAGE.COMPOSE:			return lobbyUpgrade;
		case StaticObject.LOBBY_PAGE.GET_CHARACTER:		return lobbyGetCharacter;
		case StaticObject.LOBBY_PAGE.STORE:				return lobbyStore;
		case StaticObject.LOBBY_PAGE.MAIL_BOX:			return lobbyMailBox;
		case StaticObject.LOBBY_PAGE.FRIEND:			return lobbyFriend;
		case StaticObject.LOBBY_PAGE.ACHIEVEMENT:		return lobbyAchievement;
		case StaticObject.LOBBY_PAGE.WAITINGROOM:		return lobbyWaitingRoom;
		case StaticObject.LOBBY_PAGE.DIALOG:			return lobbyDialog;
		case StaticObject.LOBBY_PAGE.BOSSRAIDWAIT:		return lobbyRaidWaitingRoom;
		case StaticObject.LOBBY_PAGE.SELECT_DUNGEON:	return dungeonMenu.mSelectDungeon;
		case StaticObject.LOBBY_PAGE.STAGESELECT:		return dungeonMenu.mLobbyStage;
		case StaticObject.LOBBY_PAGE.INGAME_READY:		return dungeonMenu.mInGameReady;
		case StaticObject.LOBBY_PAGE.INFINITY1:			return dungeonMenu.mLobbyInfinity;
		case StaticObject.LOBBY_PAGE.PVP:				return dungeonMenu.mLobbyPVP;
		case StaticObject.LOBBY_PAGE.BRANCH_SHOP:		return dungeonMenu.mLobbyBranch;
		case StaticObject.LOBBY_PAGE.BOSSRAID:			return dungeonMenu.mLobbyBossRaid;
		}
		return null;	// RESCUE, PILLAGE, GATHERING: 화면 없음
	}

	public void OpenPage(StaticObject.LOBBY_PAGE page)
	{
		HLobbyUIBase nextPage = GetPage(page);
		// Unmapped pages are logged and leave both the current page and nowPage unchanged.
		if (nextPage == null)
		{
			GlobalUtils.DebugLog("OpenPage : no screen for " + page);
			return;
		}

		// Captured before nowPage changes, so equipment and the branch shop learn which page they
		// were opened from.
		StaticObject.LOBBY_PAGE prevPage = Singleton<StaticObject>.Instance.nowPage;
		// Reopening the page already shown does not disable it first.
		if (mCurrentPage != null && mCurrentPage != nextPage)
			mCurrentPage.SetEnable(false);
		// Going to any page other than the waiting room cancels team editing.
		if (page != StaticObject.LOBBY_PAGE.WAITINGROOM)
			m_TeamCharacterSetMode = TeamCharacterSetMode.NONE;

		mCurrentPage = nextPage;
		Singleton<StaticObject>.Instance.nowPage = page;
		mHUD.SetHUDMode(page);
		if (!nextPage.mInitialized)
		{
			nextPage.gameObject.SetActive(true);	// 처음 여는 화면: 켜진 채로 준비한다
			nextPage.InitialSetup(this);
		}
		// SetEnable follows InitialSetup, so a page opened for the first time is ready before it
		// is shown.
		nextPage.SetEnable(true);

		// This per-page setup runs on every open, including a reopen of the current page.
		switch (page)
		{
		case StaticObject.LOBBY_PAGE.MY_ROOM:		lobbyMyRoom.InitTab();						break;
		case StaticObject.LOBBY_PAGE.EQUIPMENT:		lobbyEquipment.Setup(prevPage);				break;
		case StaticObject.LOBBY_PAGE.ENCHANT:
			// GetCharacter is given m_EditingCharacterSN, the SN last stored by OpenDetailInfo.
			lobbyUpgrade.OpenMenuType(LobbyUpgrade.enumUpgradeMode.ENCHANT, Singleton<GogCharacterInven>.Instance.GetCharacter(m_EditingCharacterSN));
			break;
		case StaticObject.LOBBY_PAGE.COMPOSE:
			lobbyUpgrade.OpenMenuType(LobbyUpgrade.enumUpgradeMode.COMBINE, Singleton<GogCharacterInven>.Instance.GetCharacter(m_EditingCharacterSN));
			break;
		case StaticObject.LOBBY_PAGE.FRIEND:		lobbyFriend.Reset();						break;
		case StaticObject.LOBBY_PAGE.STAGESELECT:	dungeonMenu.mLobbyStage.Reset();			break;
		case StaticObject.LOBBY_PAGE.INGAME_READY:	dungeonMenu.mInGameReady.Reset();			break;
		case StaticObject.LOBBY_PAGE.PVP:			dungeonMenu.mLobbyPVP.RefreshPVPInfoReq();	break;
		case StaticObject.LOBBY_PAGE.BRANCH_SHOP:	dungeonMenu.mLobbyBranch.MakeGoodsList(prevPage);	break;
		case StaticObject.LOBBY_PAGE.BOSSRAID:		dungeonMenu.mLobbyBossRaid.SecondarySetup();	break;
		}
	}

	public void OpenHome()
	{
		// When visiting a friend's home, the current page is stored so home can return there.
		if (lobbyHomeMode != LobbyHome.Mode.MY_HOME)
			lobbyHome.SetReturnPage(Singleton<StaticObject>.Instance.nowPage);
		OpenPage(StaticObject.LOBBY_PAGE.HOME);
	}

	public void OpenDetailInfo(GogCharacterInfo character)
	{
		if (character == null)
			return;

		// Pages reached from detail info keep the stored return page; any other page becomes the
		// return target, e.g. opening from MY_ROOM returns to MY_ROOM.
		switch (Singleton<StaticObject>.Instance.nowPage)
		{
		case StaticObject.LOBBY_PAGE.DETAILINFO:
		case StaticObject.LOBBY_PAGE.ENCHANT:
		case StaticObject.LOBBY_PAGE.COMPOSE:
		case StaticObject.LOBBY_PAGE.EQUIPMENT:
		case StaticObject.LOBBY_PAGE.GET_CHARACTER:
			break;		// 상세정보에서 나간 화면: 돌아갈 곳은 그대로
		default:
			lobbyDetailInfo.pageToReturn = Singleton<StaticObject>.Instance.nowPage;
			break;
		}

		// Stored before opening so ENCHANT, COMPOSE and OpenDetailInfo_Recent can find the same
		// character again.
		m_EditingCharacterSN = character.m_CharacterUpdateData.CharacterListSN;
		lobbyDetailInfo.Clear();
		lobbyDetailInfo.SetCharacter(character);
		OpenPage(StaticObject.LOBBY_PAGE.DETAILINFO);
	}

	public void OpenDetailInfo_Recent()
	{
		OpenDetailInfo(Singleton<GogCharacterInven>.Instance.GetCharacter(m_EditingCharacterSN));
	}

	// 상세정보 창 켜고 끄기
	public void DetaileOnOff(bool bOn)
	{
		lobbyDetailInfo.gameObject.SetActive(bOn);
		// Clears mCurrentPage so the next OpenPage does not call SetEnable(false) on the hidden
		// detail page.
		if (!bOn && mCurrentPage == lobbyDetailInfo)
			mCurrentPage = null;
	}

	public void OpenGetCharacter(GogCharacterInfo character, LobbyGetCharacter.Mode mode)
	{
		StaticObject.LOBBY_PAGE prevPage = Singleton<StaticObject>.Instance.nowPage;
		// Opening it again from GET_CHARACTER keeps the first return page instead of pointing it
		// at itself.
		if (prevPage != StaticObject.LOBBY_PAGE.GET_CHARACTER)
			lobbyGetCharacter.pageToReturn = prevPage;

		OpenPage(StaticObject.LOBBY_PAGE.GET_CHARACTER);
		// Mode and character are applied after OpenPage, so a first-time InitialSetup has already
		// run.
		lobbyGetCharacter.SetMode(mode);
		lobbyGetCharacter.SetCharacter(character);
	}

	public void OpenStore_AutoSelect(HLobbyStore.AutoOpenMode mode)
	{
		// Set before OpenPage so the store can read it when it opens.
		lobbyStore.mAutoOpenMode = mode;
		OpenPage(StaticObject.LOBBY_PAGE.STORE);
	}

	public void SetActiveLoadingCircle(bool bActive)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(bActive);
	}

	#region 카메라
	public void SetUICameraEventMask(string layerName)
	{
		// Replaces the whole mask with the one named layer, e.g. layer 5 gives mask 32.
		mUICamera.eventReceiverMask = 1 << LayerMask.NameToLayer(layerName);
	}

	public void SetUICameraEventMask(int layerMask)
	{
		mUICamera.eventReceiverMask = layerMask;
	}

	public void ModifyUICameraEventMask(string layerName, bool bAdd)
	{
		int mask = mUICamera.eventReceiverMask;
		// Sets or clears only that layer's bit and keeps all the others.
		if (bAdd)	mask |= 1 << LayerMask.NameToLayer(layerName);
		else		mask &= ~(1 << LayerMask.NameToLayer(layerName));
		mUICamera.eventReceiverMask = mask;
	}

	public void ModifyCameraCullingMask(string layerName, bool bAdd)
	{
		// Changes the culling mask of the camera on the UI camera object, not of mCamera3D.
		Camera cam = mUICamera.GetComponent<Camera>();
		if (bAdd)	cam.cullingMask |= 1 << LayerMask.NameToLayer(layerName);
		else		cam.cullingMask &= ~(1 << LayerMask.NameToLayer(layerName));
	}

	public void SetActiveParticleCamera(bool bActive)
	{
		transform.FindChild("Camera_Particle").gameObject.SetActive(bActive);
	}

	// VR 모드: 양안 카메라와 VR용 홈 캐릭터
	public void SetVRCamera()
	{
		// Camera_R under the UI camera is turned on only in VR mode and off in normal mode.
		mUICamera.transform.FindChild("Camera_R").gameObject.SetActive(true);
		lobbyHome.CharModelSizeChange(false);
	}

	public void SetNorCamera()
	{
		mUICamera.transform.FindChild("Camera_R").gameObject.SetActive(false);
		lobbyHome.CharModelSizeChange(true);
	}
	#endregion

	#region 대화 이벤트
	public void AddDialogEvent(int dialogSN, int questSN)
	{
		// questSN is not stored; only the dialog SN is queued, and repeats are dropped.
		if (!queueDialogEvent.Contains(dialogSN))
			queueDialogEvent.Add(dialogSN);
	}

	public void CheckDialogEvent()
	{
		// Opens the dialog page only when at least one dialog is queued.
		if (queueDialogEvent.Count > 0)
			OpenPage(StaticObject.LOBBY_PAGE.DIALOG);
	}
	#endregion

	#region 퀘스트 상태
	public void DailyQuestInfoReq(EventDelegate.Callback onFinish)
	{
		// One pending callback per kind: a second request sent before the reply replaces the first
		// callback.
		onFinishDailyQuest = onFinish;
		QuestReq("GOG/quest/questdayinfo/", "DailyQuestInfoOK", "DailyQuestInfoFail");
	}

	public void FiniteQuestInfoReq(EventDelegate.Callback onFinish)
	{
		onFinishFiniteQuest = onFinish;
		QuestReq("GOG/quest/questlist/", "FiniteQuestInfoOK", "FiniteQuestInfoFail");
	}

	void QuestReq(string api, string callbackOK, string callbackFail)
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		// The URL is api + userSN + "/" + authCode, so each api string must end with a slash.
		webMsg.SetUrl(GlobalUtils.SER_URL() + api + userSN + "/" + authCode);
		webMsg.SetCallbackInfo(gameObject, callbackOK, callbackFail);
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.GET);
	}

	void DailyQuestInfoOK(WWW www)
	{
		lobbyAchievement.LoadDailyQuestInfo(www);
		// The flag is cleared only on success; a failure leaves it set, so the next check asks
		// again.
		bNeedCheckDailyQuestStatus = false;
		lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.ACHIEVEMENT, lobbyAchievement.bNeedNotice);
		FinishQuestReq(ref onFinishDailyQuest);
	}

	void DailyQuestInfoFail(WWW www)
	{
		GlobalUtils.DebugLog("DailyQuestInfoFail : " + www.text);
		FinishQuestReq(ref onFinishDailyQuest);
	}

	void FiniteQuestInfoOK(WWW www)
	{
		lobbyAchievement.LoadFiniteQuestInfo(www);
		bNeedCheckFiniteQuestStatus = false;
		lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.ACHIEVEMENT, lobbyAchievement.bNeedNotice);
		FinishQuestReq(ref onFinishFiniteQuest);
	}

	void FiniteQuestInfoFail(WWW www)
	{
		GlobalUtils.DebugLog("FiniteQuestInfoFail : " + www.text);
		FinishQuestReq(ref onFinishFiniteQuest);
	}

	void FinishQuestReq(ref EventDelegate.Callback onFinish)
	{
		// The stored callback is cleared before it runs, so a callback that starts a new request
		// can register its own callback without it being erased.
		EventDelegate.Callback callback = onFinish;
		onFinish = null;
		if (callback != null)
			callback();
	}

	// 홈이 아닌 화면에서 퀘스트 상태를 확인하고, 완료된 퀘스트 대사가 있으면 보여준다.
	public void CheckQuestState_ExceptHome()
	{
		// Counts the replies to wait for, e.g. both flags set gives 2, and the follow-up runs
		// after the second reply, whether OK or Fail.
		countCheckingQuest_ExceptHome = 0;
		if (bNeedCheckDailyQuestStatus)		countCheckingQuest_ExceptHome++;
		if (bNeedCheckFiniteQuestStatus)	countCheckingQuest_ExceptHome++;

		// With nothing to fetch, it goes straight to the follow-up and never shows the loading
		// circle.
		if (countCheckingQuest_ExceptHome == 0)
		{
			OnFinishCheckQuest_ExceptHome_All();
			return;
		}

		SetActiveLoadingCircle(true);
		// The counter is complete before either request is sent, so neither reply can bring it to
		// zero early.
		if (bNeedCheckDailyQuestStatus)		DailyQuestInfoReq(OnFinishCheckQuest_ExceptHome);
		if (bNeedCheckFiniteQuestStatus)	FiniteQuestInfoReq(OnFinishCheckQuest_ExceptHome);
	}

	void OnFinishCheckQuest_ExceptHome()
	{
		countCheckingQuest_ExceptHome--;
		if (countCheckingQuest_ExceptHome == 0)
		{
			SetActiveLoadingCircle(false);
			OnFinishCheckQuest_ExceptHome_All();
		}
	}

	void OnFinishCheckQuest_ExceptHome_All()
	{
		// Queued dialogs come first; otherwise it opens the return page stored by
		// OpenGetCharacter.
		if (queueDialogEvent.Count > 0)
			CheckDialogEvent();
		else
			OpenPage(lobbyGetCharacter.pageToReturn);
	}
	#endregion

	#region 게임 시작
	public void ReadyPageClickStartButton(int mapType, int worldID, int missionSN, int difficulty, int friendUserSN = 0)
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/ingame/gamestart/" + userSN + "/" + authCode);
		webMsg.AddKeyValue("byMapType", mapType);
		webMsg.AddKeyValue("nWorldID", worldID);
		webMsg.AddKeyValue("nMissionSN", missionSN);
		webMsg.AddKeyValue("byDifficulty", difficulty);
		webMsg.AddKeyValue("nFriendUserSN", friendUserSN);
		webMsg.SetCallbackInfo(gameObject, "GameStartOK", "GameStartFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);

		// The selection is stored as soon as the request is sent, before any reply, so after a
		// failure these fields hold the attempted choice.
		Singleton<StaticObject>.Instance.SelectWorldID		= worldID;
		Singleton<StaticObject>.Instance.SelectMissionID	= missionSN;
		// For a world boss stage the stored difficulty is left as it was.
		if (!Singleton<StaticObject>.Instance.isWorldBossStage)
			Singleton<StaticObject>.Instance.SelectDiffultID	= difficulty;
		SetActiveLoadingCircle(true);
	}

	void GameStartOK(WWW www)
	{
		SetActiveLoadingCircle(false);

		JsonData root = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(root, "result");
		// Any result other than 1 shows the server message, and no stamina is spent.
		if (result != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(root, "message"));
			return;
		}

		// The exec code from the reply is kept on StaticObject before any scene load.
		Singleton<StaticObject>.Instance.gameExecCode = JsonUtil.GetSafeString(root, "GameExecCode");

		// 무한 모드: 골드 스태미나로 무한 씬에 들어간다
		if (mHUD.currentDungeonMode == LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND)
		{
			// The infinity branch spends only gold stamina and returns, skipping regular stamina,
			// the HUD stamina refresh and friend data.
			Singleton<UserManager>.Instance.mOwnerExInfo.GoldStamina--;
			Singleton<StaticObject>.Instance.LoadScene(StaticObject.GAME_PAGE.INFINITY);
			return;
		}

		// 입장 스태미나 소모 (보스레이드 시작과 같이)
		Singleton<UserManager>.Instance.mOwnerExInfo.Stamina--;
		// The cooldown restarts only when stamina falls to exactly 4, e.g. from 5 to 4; falling
		// from 4 to 3 keeps the running timer.
		if (Singleton<UserManager>.Instance.mOwnerExInfo.Stamina == 4)
			Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime = Singleton<UserManager>.Instance.StaminaCooltimeDefault;
		mHUD.RefreshStamina();

		// 도우미 친구 : 고른 친구 캐릭터의 정보로 게임 안의 친구(FriendPlay)를 만든다
		Singleton<FriendManager>.Instance.characterInfo = null;
		// Friend character info is cleared first and requested from the reply only when a friend
		// was picked on the ready page.
		if (Singleton<StaticObject>.Instance.InGameReady_SelectFriend != null)
			Singleton<FriendManager>.Instance.RequestStartGameFriendData(JsonUtil.GetSafeJsonObj(root, "friend_character_info"));

		// The scene depends on isWorldBossStage: the world boss scene when set, the mission scene
		// otherwise.
		Singleton<StaticObject>.Instance.LoadScene(Singleton<StaticObject>.Instance.isWorldBossStage ? StaticObject.GAME_PAGE.WORLDBOSS : StaticObject.GAME_PAGE.MISSION);
	}

	void GameStartFail(WWW www)
	{
		SetActiveLoadingCircle(false);
		// A transport failure shows the raw response text.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("GameStartFail : " + www.text, null, string.Empty);
	}
	#endregion
}
