/*
 * Lobby page that lists boss-raid missions in a vertical scroll view and highlights whichever row
 * sits at the view's centre. InitialSetup finds the detail panel and the row template, and
 * SecondarySetup then wires the scroll view and builds one row per mission, padded with dummy rows
 * above and below. While the page is initialized, DoUpdate converts the scroll offset into a row
 * index each frame. When a drag ends, a delayed spring snaps that row to the centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyBossRaid : HLobbyUIBase
{
    /// <summary>
    /// Dummy rows let the first and last real missions scroll up to the centre; they are not
    /// entered in listMission, so index 0 there is the first real mission.
    /// </summary>
    private const int CntTopPadding = 4;
    private const int CntBottomPadding = 4;

    public LobbyBossRaidDetail mBossRaidDetail;
    public UIGrid MissionListGrid;
    public GameObject MissionPrefeb;
    /// <summary>
    /// Serial of the first mission found with IsClear equal to "N"; -1 means none has been found
    /// yet.
    /// </summary>
    public int CurrentMissionSN = -1;
    UIGrid childGrid;
    UIScrollView scrollView;

    bool setupDone = false;
    int cntMission = 0;
    /// <summary>
    /// Index of the row currently marked selected, kept so that its highlight can be cleared once
    /// the centre moves to another row.
    /// </summary>
    int CenteredMissionPosIndex = -1;
    int centeredIndexNew= -1;
    /// <summary>
    /// Position in listMission of the first uncleared mission; it stays -1 when every mission is
    /// cleared.
    /// </summary>
    int lastPlayableMission = -1;

    /// <summary>
    /// Scroll-view local y at which row 0 is centred; each further row adds one cellHeight.
    /// </summary>
    public float scrollViewInitPosY = 587f;
    public float fitDelayAfterDragFinished = 0.9f;
    public float fitForce = 20f;

    Dictionary<int, MissionListBossRaid> listMission = new Dictionary<int, MissionListBossRaid>();

    public override void InitialSetup(LobbyManager lobbyManager)
    {
        if (mInitialized == true)
            return;
        
        base.InitialSetup(lobbyManager);

        // Adds the detail component to the named child at runtime rather than finding an existing
        // one, so it is created on the first successful call only.
        mBossRaidDetail = transform.FindChild("2_Detail_Info_Infinity").gameObject.AddComponent<LobbyBossRaidDetail>();
        mBossRaidDetail.InitialSetup(mLobbyManager);
        
        var trans_g = transform.FindChild("MissionList/Scroll View/Grid");
        MissionListGrid = trans_g.GetComponent<UIGrid>();

        trans_g = transform.FindChild("MissionList/Scroll View/Grid/Mission_Infinity");
        MissionPrefeb = trans_g.gameObject;

        CurrentMissionSN = -1;
    }

    /// <summary>
    /// Must run before DoUpdate reaches UpdateSelectedItem, because that method reads the
    /// scrollView and childGrid fields that are assigned here.
    /// </summary>
    public void SecondarySetup()
    {
        if (setupDone == true)
            return;
        setupDone = true;

        scrollView = transform.FindChild("MissionList/Scroll View").GetComponent<UIScrollView>();
        // After every drag the list snaps to the centred row, via TriggerFitToCenter.
        scrollView.onDragFinished = TriggerFitToCenter;

        childGrid = scrollView.transform.GetComponentInChildren<UIGrid>();

        listMission.Clear();

        CreateMissionList();
    }

    public override void DoUpdate()
    {
        if (mInitialized == false)
            return;

        UpdateSelectedItem();
    }

    /// <summary>
    /// Builds the rows in the order in which the table dictionary enumerates its missions,
    /// numbering the real rows 0 to cntMission-1 in listMission.
    /// </summary>
    void CreateMissionList()
    {
        var _missList = Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.m_MissionList;
        if (_missList == null)
            return;

        // The template is itself a child of the grid; it is activated so that clones start active,
        // then hidden again after cloning so that it never shows as a row.
        MissionPrefeb.SetActive(true);

        // 상단에 여백용 프리팹
        for (int i = 0; i < CntTopPadding; i++)
        {
            GameObject mis = GlobalUtils.InstantiateCheck(MissionPrefeb);
            mis.transform.parent = MissionListGrid.transform;
            mis.transform.localPosition = Vector3.zero;
            mis.transform.localScale = Vector3.one;
            mis.transform.localRotation = Quaternion.identity;
            mis.name = "Mission_Inf_000000(Dummy)";

            MissionListInfinity mis_info = mis.AddComponent<MissionListInfinity>();
            mis_info.SetMission(null, false);
        }

        bool foundAPlayableMission = false;
        cntMission = 0;
        foreach (var _item in _missList)
        {
            var _t = _item.Value;

            GameObject mis = GlobalUtils.InstantiateCheck(MissionPrefeb);
            mis.transform.parent = MissionListGrid.transform;
            mis.transform.localPosition = Vector3.zero;
            mis.transform.localScale = Vector3.one;
            mis.transform.localRotation = Quaternion.identity;
            mis.name = string.Format("Mission_Inf_{0:000000}", _t.RaidSN);

            MissionListBossRaid mis_info = mis.AddComponent<MissionListBossRaid>();
            mis_info.Init(mBossRaidDetail);

            listMission.Add(cntMission, mis_info);

            // Only the first uncleared mission is marked playable: once CurrentMissionSN is set,
            // the condition fails for every later mission, and the flag is reset right after use.
            if (_t.IsClear.CompareTo("N") == 0 && CurrentMissionSN < 0)
            {
                // always search current mission to play from missionsn zero
                CurrentMissionSN = _t.RaidSN;
                foundAPlayableMission = true;
            }

            mis_info.SetMission(_t, foundAPlayableMission);

            if (foundAPlayableMission == true)
            {
                lastPlayableMission = cntMission;
                foundAPlayableMission = false;
            }

            cntMission++;
        }

        // 하단에 여백용 프리팹
        for (int i = 0; i < CntBottomPadding; i++)
        {
            GameObject mis = GlobalUtils.InstantiateCheck(MissionPrefeb);
            mis.transform.parent = MissionListGrid.transform;
            mis.transform.localPosition = Vector3.zero;
            mis.transform.localScale = Vector3.one;
            mis.transform.localRotation = Quaternion.identity;
            mis.name = "Mission_Inf_999999(Dummy)";

            MissionListInfinity mis_info = mis.AddComponent<MissionListInfinity>();
            mis_info.SetMission(null, false);
        }

        MissionPrefeb.SetActive(false);

        // Asks the NGUI grid to lay out the new children again.
        MissionListGrid.repositionNow = true;

        SpringToLastMission();
    }

    public void MissionStart()
    {
    }

    /// <summary>
    /// The index is (y - (init - cellHeight/2)) / cellHeight, truncated. With init 587 and
    /// cellHeight 100, y 587 gives 0.5 and so row 0, while y 687 gives 1.5 and so row 1. Each row
    /// therefore owns a band of one cell height around its centre.
    /// </summary>
    void UpdateSelectedItem()
    {
        // float new index
        centeredIndexNew = (int)((scrollView.transform.localPosition.y - (scrollViewInitPosY - childGrid.cellHeight / 2f)) / childGrid.cellHeight);

        // With no missions, the clamp yields -1; that key is absent, so the method returns without
        // changing any selection.
        if (centeredIndexNew < 0)
            centeredIndexNew = 0;
        if (centeredIndexNew >= cntMission)
            centeredIndexNew = cntMission - 1;

        if (listMission.ContainsKey(centeredIndexNew) == false)
            return;

        if (listMission.ContainsKey(CenteredMissionPosIndex) == true)
            listMission[CenteredMissionPosIndex].Selected(false);

        listMission[centeredIndexNew].Selected(true);

        CenteredMissionPosIndex = centeredIndexNew;
    }

    /// <summary>
    /// Snapping is deferred by fitDelayAfterDragFinished; FitCenter uses centeredIndexNew, which
    /// keeps updating each frame while the drag momentum settles.
    /// </summary>
    void TriggerFitToCenter()
    {
        RegisterDelayedEvent(fitDelayAfterDragFinished, FitCenter);
    }

    void FitCenter()
    {
        if (childGrid != null)
        {
            // index*cellHeight + init is the centre of that row's band, e.g. row 2 gives 787 with
            // the numbers above, which maps back to (787-537)/100 = 2.5, so row 2.
            Vector3 endPosition = new Vector3(scrollView.transform.localPosition.x,
                (float)centeredIndexNew * childGrid.cellHeight + scrollViewInitPosY,
                scrollView.transform.localPosition.z);

            SpringPanel.Begin(scrollView.gameObject, endPosition, fitForce);
        }
    }

    // 미션 팩토리 화면으로 넘어가기
    public void ButtonClickBack()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.SELECT_DUNGEON);
    }

    /// <summary>
    /// 마지막 열린 미션으로 스크롤 바를 이동하여 포커싱하도록 함
    /// </summary>
    void SpringToLastMission()
    {
        // Same target formula as FitCenter; when lastPlayableMission is -1, the target lies one
        // cell height below scrollViewInitPosY.
        Vector3 endPosition = new Vector3(scrollView.transform.localPosition.x,
                (float)lastPlayableMission * childGrid.cellHeight + scrollViewInitPosY,
                scrollView.transform.localPosition.z);

        SpringPanel.Begin(scrollView.gameObject, endPosition, fitForce);
    }

    // ----------------------------------------------------------------------
    // PopUp 관련

    void OnClickShop()
    {
        mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BRANCH_SHOP);
    }
}
