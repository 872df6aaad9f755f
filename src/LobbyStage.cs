/*
 * Drives the lobby screen where the player picks a world, a difficulty and a mission, then starts
 * either a normal stage or a world boss stage. InitialSetup wires the UI once. Reset then restores
 * the last world, difficulty and mission from the StaticObject singleton, or picks the furthest
 * unlocked ones when there are none. The tab handlers rebuild the list through SetWorldMissionList
 * and CreateMissionList. WorldID and DiffultID are the values used to query the mission table,
 * while crtWorldid and crtDiffId only detect tab changes and choose which tab is highlighted. The
 * mission rows go to LobbyStageScrollView as a dictionary of setup data, and its finish callback
 * scrolls to the last playable mission and checks it. Starting a mission writes the chosen IDs to
 * StaticObject and records them as the last played, for the next Reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyStage : HLobbyUIBase
{
    /// <summary>
    /// Values 1 to 3 serve both as the keys of tabDifficulty and as the number in each "Select_n"
    /// child name, so they must stay in step with the UI hierarchy.
    /// </summary>
    private enum DIFFULTID : int
    {
        _EASY = 1,
        _NORMAL = 2,
        _HEARD = 3,
    }

    // 좌우로 움직이는 스테이지 스크롤뷰
    private LobbyStageScrollView mScrollViewMission;

    #region Class-Property
    // 이전, 다음의 Stage 이동
    public GameObject btnBefore;
    public GameObject btnNext;

    // 보스, 클리어
    public UIGrid stageList;

    /// <summary>
    /// Keyed 1 to 3 by difficulty. SetDifficult indexes it directly by those numbers, so all three
    /// entries must exist before it runs.
    /// </summary>
    public Dictionary<int, UIButton> tabDifficulty = new Dictionary<int, UIButton>();

    /// <summary>
    /// Keyed 1 to 5 by world number. SetWorldMissionList sizes its unlock array from this count and
    /// treats index i as world i + 1.
    /// </summary>
    public Dictionary<int, UIButton> tabWorld = new Dictionary<int, UIButton>();

    int lastStage;
    int lastMission;

    int openStage; //!< 각 난이도별 열린 스테이지 ex) normal / hard /
    int maxStage; //!< Pool리스트를 위한 최대 스테이지 저장
    int indexLastPlayableMission = -1; // View에서 마지막 플레이한 스테이지를 알기 위해 이 값을 가지고 있어야함

    public UIGrid MissionListGrid;//!< 미션, 보스리스트 그리드
    public GameObject MissionPrefeb; //!< 미션, 보스리스트 프리팹

    /// <summary>
    /// Difficulty used to query missions and handed to StaticObject on start. crtDiffId, by
    /// contrast, only tracks which tab is highlighted.
    /// </summary>
    int DiffultID;

    int cntMission;

    /// <summary>
    /// Set together with WorldID in OnChangeTabWorld. The comparison against it decides whether the
    /// list is rebuilt, so resetting it to 0 forces a rebuild.
    /// </summary>
    public int crtWorldid;
    public int crtDiffId;

    bool dontCreateMissionList;

    public MissionList selectedMission;

    public UILabel Rank;

    // 보스 보상 리스트
    public GameObject BossUIRoot; // 메인 
    /// <summary>
    /// Read and flipped by BossUIClick to decide whether the next click opens or closes the boss
    /// popup.
    /// </summary>
    bool bBossUIOpen = false; // On/Off
    public GameObject BossUIBackCollider; // 배경 콜라이더

    public GameObject BossMissionRewardExp; // 경험치
    public GameObject BossMissionRewardGold; // 골드
    public GameObject BossMissionRewardCharacter1; // 영혼석
    public GameObject BossMissionRewardCharacter2; // 장비


    // 우상단 버튼 
    public UIButton MissionRewradBtn;
    public UIButton MissionScoreBtn;
    public UIButton MissionMyScoreBtn;

    // 보스 타이머
    LobbyWorldBoss worldboss;

	/// <summary>
	/// World used to query missions. CreateMissionList queries world 1 when this is 0.
	/// </summary>
	int WorldID = 1;
	/// <summary>
	/// Filled by SelectMission. MissionStart refuses to start while it is negative.
	/// </summary>
	public int MissionID = 1;

    bool firstTime = true;

    #endregion    
    /// <summary>
	/// App 시작 처음 한번만 호출
	/// </summary>
	void Start()
	{
        // Clears the world boss flag at start. BossMissionStart sets this flag and MissionStart
        // clears it again.
        Singleton<StaticObject>.Instance.isWorldBossStage = false;
	}

    List<MissionList> listMissionLists = null;
    /// <summary>
    /// Faded colour for locked or unselected buttons. InitialSetup sets it to white at 40% opacity.
    /// </summary>
    Color offBtnColor;

    public override void InitialSetup(LobbyManager lobbyManager)
    {
        // Makes the setup run once. Without this guard, a repeated call would reach Dictionary.Add
        // with existing keys, which throws.
        if (mInitialized)
            return;

        base.InitialSetup(lobbyManager);

        offBtnColor = Color.white;
        offBtnColor.a = 0.4f;
        
        // Every FindChild path here is a name in the screen's hierarchy. If a child is renamed,
        // FindChild returns null and the following GetComponent call throws.
        Transform gride = transform.FindChild("6_Mission_List/Scrollview/Panel/Grid");
        MissionListGrid = gride.GetComponent<UIGrid>();
        #region // PREFAB
        MissionPrefeb = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI_renewal/Mission_Item");
        #endregion

        mScrollViewMission = transform.FindChild("6_Mission_List/Scrollview/Panel").gameObject.AddComponent<LobbyStageScrollView>();
        // The scroll view builds its row objects from this prefab under MissionListGrid.
        // CreateMissionList later fills them through mDicSetupInfo and RefreshAll.
        mScrollViewMission.Init("ListMission", MissionListGrid, MissionPrefeb, 50);

        //------------------------------------------------
        // 5_MissionsBestScore
        Transform scoreRoot = transform.FindChild("5_MissionsBestScore");
        MissionRewradBtn = scoreRoot.FindChild("Btn_Reward").GetComponent<UIButton>();
        MissionScoreBtn = scoreRoot.FindChild("Btn_Best").GetComponent<UIButton>();
        MissionMyScoreBtn = scoreRoot.FindChild("Btn_MyScore").GetComponent<UIButton>();

        // SetButton takes a path relative to this transform, which is why the same paths used by
        // FindChild above are repeated here.
        SetButton("5_MissionsBestScore/Btn_Reward", new EventDelegate.Callback(BtnClickReward));
        SetButton("5_MissionsBestScore/Btn_Best", new EventDelegate.Callback(BtnClickScore));
        SetButton("5_MissionsBestScore/Btn_MyScore", new EventDelegate.Callback(BtnClickMyScore));

        SetLabelText("5_MissionsBestScore/Btn_MyScore/Label", "t_Mission_Tap_MyScore_desc");
        SetLabelText("5_MissionsBestScore/Btn_Best/Label", "t_Mission_Tap_Score_desc");
        SetLabelText("5_MissionsBestScore/Btn_Reward/Label", "t_Mission_Tap_Reward_desc");
        //------------------------------------------------

        //------------------------------------------------
        // Difficulty 설정
        Transform difficultySelect = transform.FindChild("2_DifficultySelect");
        string sDebugDiffult = string.Empty;
        // Builds "Select_1/Sprite", "Select_2/Sprite" and "Select_3/Sprite" from the enum values,
        // and each button found is registered under the number used in its name.
        sDebugDiffult = string.Format("Select_{0}/Sprite", (int)DIFFULTID._EASY);
        UIButton tabBtn = difficultySelect.FindChild(sDebugDiffult).GetComponent<UIButton>();
        tabDifficulty.Add((int)DIFFULTID._EASY, tabBtn);
        SetButton("2_DifficultySelect/" + sDebugDiffult, new EventDelegate.Callback(OnChangeEasyTab));

        sDebugDiffult = string.Format("Select_{0}/Sprite", (int)DIFFULTID._NORMAL);
        tabBtn = difficultySelect.FindChild(sDebugDiffult).GetComponent<UIButton>();
        tabDifficulty.Add((int)DIFFULTID._NORMAL, tabBtn);
        SetButton("2_DifficultySelect/" + sDebugDiffult, new EventDelegate.Callback(OnChangeNormalTab));

        sDebugDiffult = string.Format("Select_{0}/Sprite", (int)DIFFULTID._HEARD);
        tabBtn = difficultySelect.FindChild(sDebugDiffult).GetComponent<UIButton>();
        tabDifficulty.Add((int)DIFFULTID._HEARD, tabBtn);
        SetButton("2_DifficultySelect/" + sDebugDiffult, new EventDelegate.Callback(OnChangeHardTab));
        //------------------------------------------------

        //------------------------------------------------
        // World Button
        Transform worldSelect = transform.FindChild("1_WorldSelect");
        tabBtn = worldSelect.FindChild("World_1").GetComponent<UIButton>();
        tabWorld.Add(1, tabBtn);
        SetButton("1_WorldSelect/World_1", new EventDelegate.Callback(OnChangeTabWorld1));

        tabBtn = worldSelect.FindChild("World_2").GetComponent<UIButton>();
        tabWorld.Add(2, tabBtn);
        SetButton("1_WorldSelect/World_2", new EventDelegate.Callback(OnChangeTabWorld2));

        tabBtn = worldSelect.FindChild("World_3").GetComponent<UIButton>();
        tabWorld.Add(3, tabBtn);
        SetButton("1_WorldSelect/World_3", new EventDelegate.Callback(OnChangeTabWorld3));

        tabBtn = worldSelect.FindChild("World_4").GetComponent<UIButton>();
        tabWorld.Add(4, tabBtn);
        SetButton("1_WorldSelect/World_4", new EventDelegate.Callback(OnChangeTabWorld4));

        tabBtn = worldSelect.FindChild("World_5").GetComponent<UIButton>();
        tabWorld.Add(5, tabBtn);
        SetButton("1_WorldSelect/World_5", new EventDelegate.Callback(OnChangeTabWorld5));        
        //------------------------------------------------
        
        worldboss = transform.FindChild("4_WorldBossTimer").gameObject.GetComponent<LobbyWorldBoss>();
        // Reuses a LobbyWorldBoss already attached to the timer object and adds one only when none
        // exists.
        if (worldboss == null)
            worldboss = transform.FindChild("4_WorldBossTimer").gameObject.AddComponent<LobbyWorldBoss>();
                    
        //------------------------------------------------
        // Button
        BossUIRoot = transform.FindChild("7_World_Boss_Info").gameObject;
        BossUIBackCollider = BossUIRoot.transform.FindChild("BackCollider").gameObject;

        BossMissionRewardExp = BossUIRoot.transform.FindChild("3_Reward/Reward_icon_1").gameObject;
        BossMissionRewardGold = BossUIRoot.transform.FindChild("3_Reward/Reward_icon_4").gameObject;
        BossMissionRewardCharacter1 = BossUIRoot.transform.FindChild("3_Reward/Reward_icon_2").gameObject;
        BossMissionRewardCharacter2 = BossUIRoot.transform.FindChild("3_Reward/Reward_icon_3").gameObject;

        // Both the arrow on the timer and the popup's back collider call BossUIClick, so either
        // one toggles the popup.
        SetButton("4_WorldBossTimer/Boss_Icon_off/Boss_Icon_on/Sprite_Arrow", new EventDelegate.Callback(BossUIClick));
        SetButton("7_World_Boss_Info/BackCollider", new EventDelegate.Callback(BossUIClick));
        SetButton("7_World_Boss_Info/3_ButtonGo", new EventDelegate.Callback(BossMissionStart));

        SetButton("3_ButtonGo", new EventDelegate.Callback(MissionStart));

        SetLabelText("6_Mission_List/ScrollLabel", "t_Scroll_Info");
        //----------------------------------------------------------

        // 초기에 보유한 것들을 다 제거한다.
        GlobalUtils.DestroyChildren(MissionListGrid.transform);

		firstTime = true;

        // Must exist before CreateMissionList runs, because that method calls Clear on it.
        listMissionLists = new List<MissionList>();

        GlobalUtils.DebugLog("Init");
    }


    public void Reset()
    {
        GlobalUtils.DebugLog("Reset");
        GlobalUtils.DebugLog("World : " + Singleton<StaticObject>.Instance.SelectWorldID + " Diffi : " + Singleton<StaticObject>.Instance.SelectDiffultID + " Mission : " + Singleton<StaticObject>.Instance.SelectMissionID);
        GlobalUtils.DebugLog("World : " + Singleton<StaticObject>.Instance.lastWorld + " Diffi : " + Singleton<StaticObject>.Instance.lastDifficult + " Mission : " + Singleton<StaticObject>.Instance.lastMission);

        MissionTableManager _missionTableManager = Singleton<Tablesmanager>.Instance.m_MissionTableManager;
        _missionTableManager.CheckPlayAbleMissionId();
        // 월드 선택 초기세팅

        // 1. 게임잇다가 현재 보고있던 월드를 선택한다.
        if (Singleton<StaticObject>.Instance.lastWorld > 0)
        {
            // Zeroing crtWorldid makes the later OnChangeTabWorld(lastWorld) call see a change.
            // The list is therefore rebuilt even when the same world was shown before.
            crtWorldid = 0;
            WorldID = Singleton<StaticObject>.Instance.lastWorld;
            Singleton<StaticObject>.Instance.SelectWorldID = Singleton<StaticObject>.Instance.lastWorld;
        }
		// 2. 해당 월드의 난이도 설정
		SetDifficult();
        // 3. 해당 월드의 미션을 Set
		if (Singleton<StaticObject>.Instance.lastMission > 0)
		{
			// With a stored mission, world tabs are locked for the stored difficulty, and
			// DiffultID takes that difficulty.
			SetWorldMissionList(Singleton<StaticObject>.Instance.lastDifficult);
			DiffultID = Singleton<StaticObject>.Instance.lastDifficult;
		}
		else // 게임 처음시작..
		{
			// First visit: these values come from the mission table. SelectWorldID is overwritten
			// two lines below by the world that SetWorldMissionList ended up selecting.
			Singleton<StaticObject>.Instance.SelectWorldID = _missionTableManager.LastOpenedWorld();
			// LastOpenedDifficulty is asked about WorldID, which at this point still holds its
			// previous value (1 on a fresh instance), not the world stored on the line above.
			Singleton<StaticObject>.Instance.SelectDiffultID = _missionTableManager.LastOpenedDifficulty(WorldID);
			SetWorldMissionList(Singleton<StaticObject>.Instance.SelectDiffultID);
			Singleton<StaticObject>.Instance.SelectWorldID = this.WorldID;
			DiffultID = Singleton<StaticObject>.Instance.SelectDiffultID;
		}

        //----------------------------------
        // Select Defalut Diffult
		OnChangeTabDifficulty(DiffultID);
        //----------------------------------

		BtnClickReward();
    }
    
    //--------------------------------------------------------//
    // Class-Method

#region WORLD대한 접근
    // 하면에 WORLD리스트 enabled true/false;
	public void SetWorldMissionList(int difficulty)
	{
        GlobalUtils.DebugLog("SetWorldMissionList diffi : " + difficulty);
		MissionTableManager _missionTableManager = Singleton<Tablesmanager>.Instance.m_MissionTableManager;
        _missionTableManager.CheckPlayAbleMissionId();
        

		// blockWorld[i] is true when world i + 1 can be used at the given difficulty: its last
		// opened difficulty reaches it, it has world info, and WorldOpen is set. Every other case
		// counts as locked. Example: at difficulty 2, a world whose last opened difficulty is 1 is
		// locked even if WorldOpen is true.
		bool[] blockWorld = new bool[tabWorld.Count];
		for (int i = 0; i < tabWorld.Count; i++)
		{
			int open_difficulty = _missionTableManager.LastOpenedDifficulty(i + 1);
			MissionTableManager.WorldInfo _worldInfo = _missionTableManager.GetWorldInfo(i + 1);

			if (open_difficulty >= difficulty)
			{
				if (_worldInfo == null)
				{
					blockWorld[i] = false;
				}
				else if
				(
					_worldInfo.WorldOpen == true 
				)
				{
					blockWorld[i] = true;
				}
                else
                {
                    blockWorld[i] = false;
                }
			}
			else
			{
				blockWorld[i] = false;
			}
		}

        Transform LockButton;

		int lastWorldId = 0;
        bool isRestWorldSelected = false;
		// Usable tabs get their BoxCollider enabled and the lock sprite hidden. Locked tabs get
		// the collider disabled, so they take no clicks, and the lock shown.
		for (int i = 0; i < blockWorld.Length; i++)
		{
			if (blockWorld[i])
			{
				Transform closeObj = transform.FindChild("1_WorldSelect/World_" + (i + 1).ToString());

				if (closeObj != null)
				{
					closeObj.GetComponent<BoxCollider>().enabled = true;

					LockButton = closeObj.transform.FindChild("2_Sprite_Lock");
                    if (LockButton != null)
                    {
						LockButton.gameObject.SetActive(false);
                    }

                    // 이전에 본 월드가 active되었있다면 해당 스테이지를 바로 선택해준다.
                    if (Singleton<StaticObject>.Instance.lastWorld > 0 && Singleton<StaticObject>.Instance.lastWorld == i + 1 && !isRestWorldSelected)
                    {
                        isRestWorldSelected = true; 
                    }
					// The loop counts upward, so this ends as the highest usable world number, or
					// 0 when no world is usable.
					lastWorldId = (i + 1);
				}
			}
			else
			{
				Transform closeObj = transform.FindChild("1_WorldSelect/World_" + (i + 1).ToString());

				if (closeObj != null)
				{
					LockButton = closeObj.transform.FindChild("2_Sprite_Lock");
					closeObj.GetComponent<BoxCollider>().enabled = false;

					if (LockButton != null)
						LockButton.gameObject.SetActive(true);
				}
			}
		}

        // With no stored world, the highest usable world is selected. Otherwise the stored world
        // is selected again, whether or not the loop above found it usable.
        if( Singleton<StaticObject>.Instance.lastWorld == 0 )
        {
            Transform goWorld;

            if( lastWorldId > 0 )
            {
                goWorld = transform.FindChild("1_WorldSelect/World_" + lastWorldId.ToString());
            }
            else
            {
                goWorld = transform.FindChild("1_WorldSelect/World_1");
            }

            UIButton btn = goWorld.GetComponent<UIButton>();
            // When lastWorldId is 0 and crtWorldid is also 0, OnChangeTabWorld sees no change and
            // only recolours the tabs.
            OnChangeTabWorld(lastWorldId);
        }
        else
        {
            OnChangeTabWorld(Singleton<StaticObject>.Instance.lastWorld);
        }
	}

	// 열려 있는 최고 난이도를 계산하여 난이도 버튼을 설정한다.
	public void SetDifficult()
	{
        GlobalUtils.DebugLog("SetDifficult");
		MissionTableManager _missionTableManager = Singleton<Tablesmanager>.Instance.m_MissionTableManager;
        _missionTableManager.CheckPlayAbleMissionId();
        
        // 월드중에서 해금된 곳이 어디까지 되어있는지 체크하고, 리턴한다.
        int lastTableID = 0;

        // Takes the highest LastOpenedDifficulty across worlds 1 up to the number of world keys,
        // so one world opened on a difficulty unlocks that tab even where other worlds are behind.
        // Example: worlds at 1, 2 and 1 give 2, which opens Easy and Normal and locks Hard.
        for (int i = 0; i < _missionTableManager.m_WorldList.Keys.Count; i++)
        {
            if (lastTableID < _missionTableManager.LastOpenedDifficulty(i + 1))
                lastTableID = _missionTableManager.LastOpenedDifficulty(i + 1);
        }

        // 다 0
        if (lastTableID == 0)
            lastTableID = 1;

        // DiffultyBtn을 처리해준다.
        switch (lastTableID)
        {
            // Normal and Hard (keys 2 and 3) are faded, their UIButton components disabled and
            // their locks shown. Only Easy's lock is hidden.
            case 1:     // EASY만 Select가능하게                                                    
		        for ( int i = 2; i < 4; i++)
		        {
                    tabDifficulty[i].defaultColor = offBtnColor;

					foreach (var btn in tabDifficulty[i].GetComponents<UIButton>())
						btn.enabled = false;

                    var openBg = tabDifficulty[i].transform.parent;
                    openBg.FindChild("btn_Lock").gameObject.SetActive(true);
                }

                tabDifficulty[(int)DIFFULTID._EASY].transform.parent.FindChild("btn_Lock").gameObject.SetActive(false);
                break;
            // Easy and Normal are restored to white, enabled and unlocked. Hard is faded and
            // disabled, and its lock is shown when that child exists.
            case 2:
				for (int i = 1; i < 3; i++)
				{
					tabDifficulty[i].defaultColor = Color.white;

					foreach (var btn in tabDifficulty[i].GetComponents<UIButton>())
						btn.enabled = true;

					var openBg = tabDifficulty[i].transform.parent;
					openBg.FindChild("btn_Lock").gameObject.SetActive(false);
				}

                tabDifficulty[3].defaultColor = offBtnColor;
                tabDifficulty[3].enabled = false;
                foreach (var btn in tabDifficulty[3].GetComponents<UIButton>())
					btn.enabled = false;

                var lockObj = tabDifficulty[3].transform.parent.FindChild("btn_Lock");
                if (lockObj != null)
                    lockObj.gameObject.SetActive(true);

                break;
            default:     // 전부 enabled                                                          
		        // This branch enables the buttons and hides the locks but leaves defaultColor
		        // unchanged. DifficultBtnChangeColor sets the colours when OnChangeTabDifficulty
		        // runs.
		        for ( int i = 1; i < 4; i++)
		        {
					foreach (var btn in tabDifficulty[i].GetComponents<UIButton>())
						btn.enabled = true;

                    var openBg = tabDifficulty[i].transform.parent.FindChild("btn_Lock");
                    if (openBg != null)
                        openBg.gameObject.SetActive(false);
                }
                break;
        }

		// Only a first visit, with no stored difficulty, defaults to the highest open difficulty.
		// A stored difficulty is applied later by Reset.
		if (Singleton<StaticObject>.Instance.lastDifficult <= 0)
		{
			DiffultID = lastTableID;
		}
	}

#endregion
	//--------------------------------------------------------//
    void CreateMissionList()
    {
        GlobalUtils.DebugLog("CreateMissionList");
        if (dontCreateMissionList)
            return;

        // 리스트가 새로 만들어지면 체크는 풀려있어야 한다.
        if(selectedMission != null)
        {
            selectedMission.ToggleButton.value = false;
            selectedMission = null;
        }

        // 미션 리스트 생성
        Singleton<Tablesmanager>.Instance.m_MissionTableManager.CheckPlayAbleMissionId();

        int world;
        int difficult;

		world = WorldID;
        difficult = DiffultID;


		// Zero means nothing has been chosen yet, so world 1 or difficulty 1 is queried instead.
		// WorldID and DiffultID themselves stay 0.
		if ( WorldID == 0 )
		{
			world = 1;
		}

		if ( DiffultID == 0 )
		{
			difficult = 1;
		}

		Dictionary<int, MissionTableManager.Mission> missionList = Singleton<Tablesmanager>.Instance.m_MissionTableManager.MissionList(world, difficult);

        // 미션리스트 딕셔너리 생성
        Dictionary<int, MissionList.SetupInfo> missionDic = new Dictionary<int, MissionList.SetupInfo>();

        // With no table data the method returns before clearing anything, so the previous rows and
        // boss info remain on screen.
        if (missionList == null)
            return;

        listMissionLists.Clear();

		cntMission = 0;         // mission count 초기화
        indexLastPlayableMission = -1;
        int missionDataId = -1;

		// Rows are keyed 0, 1, 2 and so on in the table dictionary's enumeration order. That key
		// is the item index the scroll view passes to SetupItem.
		foreach (KeyValuePair<int, MissionTableManager.Mission> list in missionList)
		{
			MissionTableManager.Mission listItem = list.Value;

            MissionList.SetupInfo seupInfo = new MissionList.SetupInfo();
          
			seupInfo.worldID = world;
            seupInfo.difficulty = difficult;
			seupInfo.missionSN = listItem.MissionSN;
			seupInfo.bPlayable = listItem.PlayAble;
            seupInfo.bCleared = listItem.Complete;
            // indexLastPlayableMission counts playable missions only, so it ends at the number of
            // playable missions minus one. A playable mission that matches the stored world,
            // difficulty and mission number replaces that value with its own count. Example: five
            // missions, three playable and no match gives 2; if the stored mission is the second
            // playable one, the result is 1.
            if(listItem.PlayAble)
            {
                indexLastPlayableMission++;

                if (Singleton<StaticObject>.Instance.lastMission > 0
                    && listItem.MissionSN == Singleton<StaticObject>.Instance.lastMission
                    && seupInfo.worldID == Singleton<StaticObject>.Instance.lastWorld
                    && seupInfo.difficulty == Singleton<StaticObject>.Instance.lastDifficult)
                {
                    missionDataId = indexLastPlayableMission;
                }
            }

            missionDic.Add(cntMission, seupInfo);

			cntMission++;
		}

        if (missionDataId > -1 )
        {
            indexLastPlayableMission = missionDataId;
            
        }

        // The new setup data must be in place before RefreshAll, which receives OnFinishCreateList
        // as its callback.
        mScrollViewMission.mDicSetupInfo = missionDic;
        mScrollViewMission.RefreshAll(OnFinishCreateList);

		// 초기에는 Reward를 보여준다.
		BtnClickReward();

        // When the target is the first playable mission, or none is playable, the list returns to
        // its start after 0.3 seconds. Invoke finds ResetPos by name, so renaming that method
        // silently stops this.
        if (indexLastPlayableMission <= 0)
        {
            Invoke("ResetPos", 0.3f);
            
        }

        // 보스 보상 리스트 NEW MODE
        Singleton<Tablesmanager>.Instance.m_MissionTableManager.CheckBossMission(world);
        // The popup's rewards and boss sprite are refreshed only when the world has a current boss
        // mission. Otherwise the values from the previous world stay in place.
        MissionTableManager.Mission boss = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo(world).GetCurBossMission();
        if (boss != null)
        {
            // 월드에 속해있다.
            // 보상 리스트 체크
            // 경험치
            BossMissionRewardExp.GetComponent<RewardItem>().SetBasicReward("e", boss.RewardExp);
            // 골드
            BossMissionRewardGold.GetComponent<RewardItem>().SetBasicReward("g", boss.RewardGold);

            // 캐릭터
            SoulTableInfo soulinfoTmp = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(boss.RewardSoul1);
            // The soul reward copies five fields from the soul table row into a new SoulInfo for
            // the reward icon.
            SoulInfo soulInfo = new SoulInfo();
            soulInfo.SoulSN = soulinfoTmp.SoulSN;
            soulInfo.EvolutionType = soulinfoTmp.EvolutionType;
            soulInfo.FileName = soulinfoTmp.FileName;
            soulInfo.Name = soulinfoTmp.Name;
            soulInfo.Star = soulinfoTmp.Star;
            BossMissionRewardCharacter1.GetComponent<RewardItem>().SetSoul(soulInfo);

            // 장비
            AccessaryTableManager.AccessaryInfo accessoryinfoTmp = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(1);
            AccessaryInfo accessoryInfo = new AccessaryInfo();
            accessoryInfo.AccessarySN = accessoryinfoTmp.AccessarySN;
            BossMissionRewardCharacter2.GetComponent<RewardItem>().SetAccessary(accessoryInfo);

            var bossImage = BossUIRoot.transform.FindChild("2_Boss_Info/3_Sprite_Boss");
            var BossImageClass = bossImage.GetComponent<UISprite>();
            // Pads single-digit worlds with a zero, so world 3 gives "Boss_03" and world 12 gives
            // "Boss_12". The test reads WorldID while the name uses world, so a WorldID of 0
            // yields "Boss_01".
            string bossName = "Boss_";
            
            // 월드에 따라 보스 이미지 처리
            if (WorldID < 10)
                bossName = string.Format("{0}0{1}", bossName, world);
            else
                bossName = string.Format("{0}{1}", bossName, world);
            BossImageClass.spriteName = bossName;

        }

        MissionTableManager.Mission _missionInfo = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo(world).WorldBossMission[Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo(world).WorldSN];
        // The boss timer is set up for the queried world on every rebuild, whether or not a
        // current boss mission was found.
        worldboss.Init( Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo(world).EnableBossMission, world);
    }
    
    void ResetPos()
    {
        GlobalUtils.DebugLog("ResetPos");
        // The grid's parent holds the list's UIScrollView, and this puts it back at its start
        // position.
        MissionListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    // FINISH
    void OnFinishCreateList()
	{
		GlobalUtils.DebugLog("OnFinishCreateList");

        // Scrolls first, then checks the row at the same index. The index is looked up in
        // DicListObj, so nothing is checked when no object exists for it.
        SpringToLastMission(indexLastPlayableMission);

        // 마지막 선택한걸 트루해줘~
        if( mScrollViewMission.DicListObj.ContainsKey(indexLastPlayableMission) )
        {
            var obj = mScrollViewMission.DicListObj[indexLastPlayableMission];
            if (obj != null)
            {
                obj.GetComponent<MissionList>().ToggleButton.value = true;
            }
        }  
    }

    //--------------------------------------------------------//
	// 선택한 스테이지 가기 일반 스테이지전용  
	public void MissionStart()
	{
        if( MissionID < 0 )
        {
            Singleton<MessageBoxUI >.Instance.ShowMessgeBox("t_stage_select_mission");
            return;
        }

        Singleton<StaticObject>.Instance.isWorldBossStage = false;
		// 월드아이디와 미션아이디를 static클래스에 저장후 인게임로 넘어간다.

        Singleton<StaticObject>.Instance.SelectMissionID = MissionID;
        Singleton<StaticObject>.Instance.SelectWorldID = WorldID;
		Singleton<StaticObject>.Instance.SelectDiffultID = DiffultID;

		// The page is opened before the last-played world, difficulty and mission are recorded
		// below. Reset uses those records to reselect this choice on the next visit.
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.INGAME_READY);

		// 마지막에 접속한 미션
		Singleton<StaticObject>.Instance.lastWorld = WorldID;
		Singleton<StaticObject>.Instance.lastMission = MissionID;
		Singleton<StaticObject>.Instance.lastDifficult = DiffultID;
    }

    public void SelectMission(MissionList mission, int id)
    {
        // Only stores the choice. Nothing starts until MissionStart runs with the stored
        // MissionID.
        selectedMission = mission;
		MissionID = id; 
    }

    private void UpdateMissionClearRank()
    {
		// A cleared mission shows the rank from GetRankStr and an uncleared one shows a blank
		// label. When the mission is not found, the label keeps its old text.
		MissionTableManager.Mission pMission = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(WorldID, DiffultID, MissionID);
                
		if (pMission != null)
		{
			string rank;

			if (pMission.Complete)
				rank = GlobalUtils.GetRankStr(pMission.TimeForRankS, pMission.minClearTime);
			else
				rank = string.Empty;

			Rank.text = rank;
		}

    }

    //--------------------------------------------------------//
    // 보스상자
    public void BossUIClick()
    {
        // Uses the current boss mission of WorldID. With none, an error box is shown and the popup
        // state does not change.
        MissionTableManager.Mission boss = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo( WorldID ).GetCurBossMission();
		if (boss == null)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("BossMission Data Error");
			return;
		}    

        //2_Boss_Info/3_Sprite_Boss
        if(!bBossUIOpen)
        {
            BossUIRoot.gameObject.SetActive(true);
            BossUIBackCollider.GetComponent<BoxCollider>().enabled = true;

            mLobbyManager.mHUD.ActiveCommonBG(true);
        }
        else
        {
            BossUIRoot.gameObject.SetActive(false);
            BossUIBackCollider.GetComponent<BoxCollider>().enabled = false;

            mLobbyManager.mHUD.ActiveCommonBG(false);
        }

        BossUIRoot.GetComponent<SpringPosition>().enabled = true;

        bBossUIOpen = !bBossUIOpen;
        
    }

	//--------------------------------------------------------//
    // UI 클릭
    public void BossMissionStart()
    {
        // The flag is set before the null check below, so it stays set even when no boss mission
        // is found and nothing starts.
        Singleton<StaticObject>.Instance.isWorldBossStage = true;

        MissionTableManager.Mission boss = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldInfo( WorldID ).GetCurBossMission();
		if (boss == null)
		{
			return;
		}    

        mLobbyManager.mHUD.ActiveCommonBG(false);

        // Boss stages store the boss's own difficulty in BossDifficultID rather than using
        // DiffultID. They start through ReadyPageClickStartButton instead of opening the
        // INGAME_READY page as MissionStart does.
        Singleton<StaticObject>.Instance.SelectMissionID = boss.MissionSN;
        Singleton<StaticObject>.Instance.SelectWorldID = WorldID  ;

        Singleton<StaticObject>.Instance.BossDifficultID = boss.Difficult;

		// A tutorial still at _START moves to _MISSION when a boss stage is launched from here.
		if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._START)
		{
            TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._MISSION;
		}

        mLobbyManager.ReadyPageClickStartButton(1, WorldID, boss.MissionSN, boss.Difficult);
    }


    /// <summary>
    /// The offset is the index minus 2.25 cells, capped at cntMission - 4.5, and the panel springs
    /// to y = 184 + cellHeight * offset. Example with cellHeight 100 and 10 missions: index 5 gives
    /// 2.75 and y 459. Index 9 gives 6.75, which is capped to 5.5, so y is 734. Index 2 gives
    /// -0.25, which resets the view instead.
    /// </summary>
    private void SpringToLastMission(int IndexOrderLastMission)
    {
        float verticalPos = 184f;

        float posIndex = (float)IndexOrderLastMission;
        // 기준에 맞게 수정

		float initPos = (2.25f);
        posIndex -= initPos;
		float polateCellCount = 4.5f;   // 보여지는셀의 갯수값 - 3/ 
        UnityEngine.Transform Panel = MissionListGrid.transform.parent.GetComponent<UIScrollView>().transform;
        if (posIndex <= 0f)
        {
            // 0보다 작으면 노스프링이다. 위에위치해야하기때문에
            Panel.GetComponent<UIScrollView>().ResetPosition();
            return;
        }
        else if (posIndex > ( cntMission - polateCellCount))
        {
            posIndex = cntMission - polateCellCount;
        }

        // Only the panel's y changes; x and z are kept. SpringPanel moves the panel there with
        // strength 30.
        Vector3 targetPos = new Vector3(Panel.localPosition.x, ((verticalPos) + (MissionListGrid.cellHeight * posIndex)), Panel.localPosition.z);
        SpringPanel.Begin(Panel.gameObject, targetPos, 30.0f);
    }
    

    #region ON_TAB_CHANGE

    void OnChangeTabDifficulty(int diffID)
    {
        GlobalUtils.DebugLog("OnChangeTabDifficulty diffId : " + diffID);

        // DiffultID is set before SetWorldMissionList because that call may switch worlds through
        // OnChangeTabWorld, which rebuilds the list using the current DiffultID. The list is then
        // built again for the new difficulty, and the tab colours are refreshed even when nothing
        // changed.
        if( crtDiffId != diffID )
        {
            crtDiffId = diffID;
            DiffultID = diffID;

            SetWorldMissionList(diffID);
            CreateMissionList();
        }

        DifficultBtnChangeColor();
    }

    void OnChangeEasyTab()
    {
        OnChangeTabDifficulty( (int)DIFFULTID._EASY );
    }

    void OnChangeNormalTab()
    {
        OnChangeTabDifficulty((int)DIFFULTID._NORMAL);    
    }

    void OnChangeHardTab()
    {
        OnChangeTabDifficulty((int)DIFFULTID._HEARD);
    }


    void OnChangeTabWorld(int worldID)
    {
        GlobalUtils.DebugLog("OnChangeTabWorld worldID : " + worldID);
        // Locked worlds cannot reach this through their buttons because their colliders are
        // disabled, but SetWorldMissionList calls it directly with any world number.
        if (crtWorldid != worldID)
        {
            WorldID = worldID;
            crtWorldid = worldID;
            CreateMissionList();
        }

        WorldBtnChangeColor();
    }

    void OnChangeTabWorld1()
    {
        OnChangeTabWorld( 1 );   
    }

    void OnChangeTabWorld2()
    {
        OnChangeTabWorld(2);
    }

    void OnChangeTabWorld3()
    {
        OnChangeTabWorld(3);
    }

    void OnChangeTabWorld4()
    {
        OnChangeTabWorld(4);
    }

    void OnChangeTabWorld5()
    {
        OnChangeTabWorld(5);
    }
    #endregion

    #region SCORE_TAP_SOCRE_CLICK

    // Reward 버튼 눌렀을때 전체 값을 UP
    public void BtnClickReward()
    {
        // Unlike the other two tabs, this also turns its UIToggle on, so calling it from code
        // marks the reward tab as selected.
        MissionRewradBtn.GetComponent<UIToggle>().value = true;

        MissionScoreBtn.defaultColor = offBtnColor;
        MissionMyScoreBtn.defaultColor = offBtnColor;
        MissionRewradBtn.defaultColor = Color.white;

		mScrollViewMission.ShowReward();
    }

    // 높은 점수 
    //  1_Best_Score/0_Mission_Win_icon ,  /0_Window_icon 활성화
    public void BtnClickScore()
    {
        MissionRewradBtn.defaultColor = offBtnColor;
        MissionMyScoreBtn.defaultColor = offBtnColor;
        MissionScoreBtn.defaultColor = Color.white;

		mScrollViewMission.ShowScore();
    }

    // 나의 점수
    public void BtnClickMyScore()
    {
        MissionRewradBtn.defaultColor = offBtnColor;
        MissionScoreBtn.defaultColor = offBtnColor;
        MissionMyScoreBtn.defaultColor = Color.white;

		mScrollViewMission.ShowMyScore();
    }
    #endregion

    public void WorldBtnChangeColor()
    {
        foreach (var btn in tabWorld)
        {
            // Only the tab whose key equals crtWorldid is white. With crtWorldid at 0, every world
            // tab is faded.
            if (crtWorldid == btn.Key)
                btn.Value.defaultColor = Color.white;
            else
                btn.Value.defaultColor = offBtnColor;
        }
    }

    public void DifficultBtnChangeColor()
    {
        foreach (var btn in tabDifficulty)
        {
            // Same rule for difficulty: with crtDiffId at 0, all three tabs are faded.
            if (crtDiffId == btn.Key)
                btn.Value.defaultColor = Color.white;
            else
                btn.Value.defaultColor = offBtnColor;
        }
    }
}
