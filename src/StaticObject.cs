/*
 * Carries app info, the chosen stage, game results and the camera mode across scenes as one
 * persistent object. Lobby code fills the selection fields, then LoadScene records the game kind,
 * resolves the mission and picks a scene. Game code such as PathMove reads gamePage and
 * SelectExecLineNumber, and results come back through SetGameResultValue before
 * ClickToLobbyFromGame or ToLobbyScene reopens the lobby on the matching page. The camera mode is
 * also kept in PlayerPrefs, so it survives restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 씬이 바뀌어도 살아있는 오브젝트. 앱 정보, 선택한 스테이지, 게임 결과, 카메라 모드를 들고 씬 사이를 옮겨 다닌다.
public class StaticObject : Singleton<StaticObject>
{
	// 로비 페이지
	public enum LOBBY_PAGE
	{
		HOME,
		SELECT_DUNGEON,
		STAGESELECT,
		FRIEND,
		INGAME_READY,
		WAITINGROOM,
		ENCHANT,
		COMPOSE,
		DETAILINFO,
		MY_ROOM,
		GET_CHARACTER,
		STORE,
		MAIL_BOX,
		EQUIPMENT,
		ACHIEVEMENT,
		DIALOG,
		INFINITY1,
		RESCUE,
		PILLAGE,
		GATHERING,
		PVP,
		BRANCH_SHOP,
		BOSSRAID,
		BOSSRAIDWAIT,
	}

	// 게임(전투) 종류
	public enum GAME_PAGE
	{
		INGAME,
		MISSION,
		WORLDBOSS,
		INFINITY,
		PVP,
		BOSSRAID,
	}

	// 카메라 모드 : 일반(시네) / VR
	public enum CAMERA_MODE
	{
		MODE_NORMAL,
		MODE_VR,
	}

	/// <summary>
	/// Alias for the standard camera mode, equal to MODE_NORMAL.
	/// </summary>
	public static class eCameraMode
	{
		public const CAMERA_MODE VER_STANDARD = CAMERA_MODE.MODE_NORMAL;
	}

	// 씬 이름
	public const string SCENE_LOBBY = "Lobby";
	public const string SCENE_STAGE = "Stage";
	public const string SCENE_WORLDBOSS = "WorldBoss";
	public const string SCENE_INFINITY = "Infinity";
	public const string SCENE_PVP = "PVP";
	public const string SCENE_BOSSRAID = "BossRaid";

	/// <summary>
	/// GetCameraMode and SetCameraMode must share this key; the mode is stored as its int enum
	/// value.
	/// </summary>
	const string CameraModeKey = "CameraMode";

	// PlayerPrefs 키
	public string LoadingPrefKey = "LoadingPref";
	public string SoundSetKey = "SoundSet";

	// 앱 기본 정보 (앱이 살아있는 동안 하나)
	static AppMainInfo appMainInfo;
	/// <summary>
	/// Awake copies the static info here, so a recreated StaticObject reuses the info already
	/// searched instead of searching again.
	/// </summary>
	public AppMainInfo m_AppMainInfo;

	LobbyManager m_LobbyManager;
	public LobbyManager lobbyManager
	{
		get
		{
			// Unity's null test is also true for a destroyed LobbyManager, so after a scene change
			// the getter searches again.
			if (m_LobbyManager == null)
				m_LobbyManager = (LobbyManager)FindObjectOfType(typeof(LobbyManager));
			return m_LobbyManager;
		}
		set { m_LobbyManager = value; }
	}

	public TutorialManager tutorialManager { get { return TutorialManager.Instance; } }

	LoadingCircleUI m_LoadingCircle;

	public LOBBY_PAGE nowPage = LOBBY_PAGE.HOME;
	public GAME_PAGE gamePage = GAME_PAGE.INGAME;
	public CAMERA_MODE cameraMode = CAMERA_MODE.MODE_NORMAL;

	// 선택한 스테이지
	public int SelectWorldID;
	public int SelectDiffultID;
	public int SelectMissionID;
	public int SelectExecLineNumber;
	public int BossDifficultID;
	public bool isWorldBossStage;
	public int lastWorld;
	public int lastMission;
	public int lastDifficult;
	public FriendManager.GOGFriend InGameReady_SelectFriend;
	public MissionTableManager.Mission InfinityMission;
	public BossRaidMissionTableManager.BossRaidMission bossRaidMission;
	/// <summary>
	/// Three raid slots, each created up front, so indexes 0 to 2 hold an object from the start.
	/// </summary>
	public RaidWaitingRoom.Member[] raidMember = new RaidWaitingRoom.Member[] { new RaidWaitingRoom.Member(), new RaidWaitingRoom.Member(), new RaidWaitingRoom.Member() };
	public string gameExecCode = string.Empty;

	// PVP
	public PVPStartInfo pvpStartInfo;
	public string myGrade = string.Empty;
	public int myPvpRank;

	// 게임 결과
	public int timeScore;
	public int timeRank;		// 0 : S, 1 : A, 2 : B, 3 : C
	public int coinScore;
	public int killScore;
	public int comboScore;
	public int pointShotScore;
	public int bossCoinCount;
	public bool playerDie;

	// 로비 상태
	public bool isboss;
	public bool isinfinityNew;
	public bool isPvpNew;
	public bool doneCheckAttendance;
	public bool checkVIPDownGrade;
	public List<int> listCheckQuestReward = new List<int>();

	void Awake()
	{
		// Instance already marks the objects it creates; this also keeps a StaticObject placed in
		// a scene alive across loads.
		DontDestroyOnLoad(gameObject);

		// The static field outlives this component, so SerchAppMainInfo runs once per app run even
		// if the object is recreated.
		if (appMainInfo == null)
		{
			appMainInfo = new AppMainInfo();
			appMainInfo.SerchAppMainInfo();
		}
		m_AppMainInfo = appMainInfo;

		// The check keeps a second network component from being added to this persistent object.
		if (GetComponent<GOGNetwork>() == null)
			gameObject.AddComponent<GOGNetwork>();
	}

	public bool IsChinese()
	{
		// Exact, case-sensitive match; any other language string gives false.
		return m_AppMainInfo.m_szLanguageType == "China";
	}

	// 로그인 완료 : 새로 로비에 들어갈 준비
	public void ReadyToStart()
	{
		nowPage = LOBBY_PAGE.HOME;
		doneCheckAttendance = false;
		checkVIPDownGrade = false;
		listCheckQuestReward.Clear();
	}

	public LoadingCircleUI LoadingCircle()
	{
		// The cached or scene instance is reused first. Only when none exists is the prefab loaded
		// and instantiated, with the component added if the prefab lacks it.
		if (m_LoadingCircle == null)
			m_LoadingCircle = (LoadingCircleUI)FindObjectOfType(typeof(LoadingCircleUI));
		if (m_LoadingCircle == null)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/UI/LoadingCircleUI"));
			go.name = "LoadingCircleUI(Clone)";
			m_LoadingCircle = go.GetComponent<LoadingCircleUI>();
			if (m_LoadingCircle == null)
				m_LoadingCircle = go.AddComponent<LoadingCircleUI>();
		}
		return m_LoadingCircle;
	}

	// 카메라 모드
	public CAMERA_MODE GetCameraMode()
	{
		// Defaults to MODE_NORMAL when nothing is saved, and overwrites the field, so the saved
		// value replaces one set only in memory.
		cameraMode = (CAMERA_MODE)PlayerPrefs.GetInt(CameraModeKey, (int)CAMERA_MODE.MODE_NORMAL);
		return cameraMode;
	}

	public void SetCameraMode(CAMERA_MODE mode)
	{
		cameraMode = mode;
		PlayerPrefs.SetInt(CameraModeKey, (int)mode);
	}

	// 설정 버튼에 표시할 다음 모드 이름
	public string GetNextCameraModeStr()
	{
		// Returns the label of the other mode: any value but MODE_NORMAL yields the normal-mode
		// label.
		if (cameraMode == CAMERA_MODE.MODE_NORMAL)
			return GlobalUtils.GetText("t_setting_camera_vr");
		return GlobalUtils.GetText("t_setting_camera_normal");
	}

	public void SetGameResultValue(int sec, int rank, int coin, int score, bool bDie, int bossCoin, int combo, int pointShot)
	{
		timeScore = sec;
		timeRank = rank;
		coinScore = coin;
		killScore = score;
		playerDie = bDie;
		bossCoinCount = bossCoin;
		comboScore = combo;
		pointShotScore = pointShot;
	}

	// 게임 씬으로 이동
	public void LoadScene(GAME_PAGE page)
	{
		// Set before the load so the new scene reads the right game kind.
		gamePage = page;
		if (page != GAME_PAGE.INFINITY)
			InfinityMission = null;		// 무한 미션은 무한 모드 게임에서만 (MonsterManager 보스 게이지)

		string sceneName = null;
		MissionTableManager.Mission mission = null;
		switch (page)
		{
		case GAME_PAGE.INGAME:
		case GAME_PAGE.MISSION:
			// SelectExecLineNumber chooses which PlayerPath_NN and SpawnGroup_NN PathMove uses; if
			// no mission is found, the previous value stays.
			mission = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(SelectWorldID, SelectDiffultID, SelectMissionID);
			if (mission != null)
				SelectExecLineNumber = mission.ExecLineNumber;
			sceneName = SCENE_STAGE;
			break;
		case GAME_PAGE.WORLDBOSS:
			mission = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetCurrentMission();
			sceneName = SCENE_WORLDBOSS;
			break;
		case GAME_PAGE.INFINITY:
			mission = InfinityMission;
			SelectExecLineNumber = mission.ExecLineNumber;
			sceneName = SCENE_INFINITY;
			break;
		case GAME_PAGE.PVP:
			sceneName = SCENE_PVP;
			break;
		case GAME_PAGE.BOSSRAID:
			sceneName = SCENE_BOSSRAID;
			break;
		}

		// A mission's own scene name overrides the default; for example, a WORLDBOSS mission with
		// SceneName set loads that scene instead of WorldBoss. PVP and BOSSRAID set no mission
		// here, so they keep their defaults.
		if (mission != null && !string.IsNullOrEmpty(mission.SceneName))
			sceneName = mission.SceneName;

		GlobalUtils.DebugLog("LoadScene " + page + " : " + sceneName);
		Application.LoadLevel(sceneName);
	}

	// 로비 씬으로 이동, 로비는 nowPage 를 연다
	public void ToLobbyScene(LOBBY_PAGE page)
	{
		nowPage = page;
		Application.LoadLevel(SCENE_LOBBY);
	}

	// 결과 화면에서 로비로 : 하던 게임의 페이지로 돌아간다
	public void ClickToLobbyFromGame()
	{
		// The default branch sends INGAME, MISSION and WORLDBOSS results back to stage select.
		switch (gamePage)
		{
		case GAME_PAGE.INFINITY:	ToLobbyScene(LOBBY_PAGE.INFINITY1);		break;
		case GAME_PAGE.PVP:			ToLobbyScene(LOBBY_PAGE.PVP);			break;
		case GAME_PAGE.BOSSRAID:	ToLobbyScene(LOBBY_PAGE.BOSSRAID);		break;
		default:					ToLobbyScene(LOBBY_PAGE.STAGESELECT);	break;
		}
	}
}
