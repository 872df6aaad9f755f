using UnityEngine;

// 무한 미션 화면 (던전 선택 → 무한): 무한 미션 목록에서 미션을 골라 게임 준비 화면을 거쳐 시작하거나 던전 선택으로 돌아간다.
public class LobbyInfinity : HLobbyUIBase
{
	// 게임 시작 요청의 맵 종류 (일반 미션 1)
	const int MAP_TYPE_INFINITY = 2;

	UIGrid MissionListGrid;
	GameObject MissionPrefeb;
	MissionListInfinity mSelected;

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		if (mInitialized)
			return;
		base.InitialSetup(lobbyManager);

		SetButton("Btns/Button_Start", ButtonClickStart);
		SetButton("Btns/Button_Shop", ButtonClickShop);

		MissionListGrid = transform.FindChild("MissionList/Scroll View/Grid").GetComponent<UIGrid>();
		MissionPrefeb = transform.FindChild("MissionList/Scroll View/Grid/Mission_Infinity").gameObject;
		CreateMissionList();
	}

	// 무한 미션 목록: 깬 미션들과 그 다음 미션을 할 수 있고, 할 수 있는 마지막 미션을 골라 둔다
	void CreateMissionList()
	{
		bool bPlayable = true;
		foreach (MissionTableManager.Mission mission in Singleton<Tablesmanager>.Instance.m_InfinityTableManager.m_MissionList.Values)
		{
			GameObject mis = GlobalUtils.InstantiateCheck(MissionPrefeb);
			mis.transform.parent = MissionListGrid.transform;
			mis.transform.localScale = Vector3.one;
			mis.name = string.Format("Mission_Inf_{0:000000}", mission.MissionSN);

			MissionListInfinity mis_info = mis.AddComponent<MissionListInfinity>();
			mis_info.SetMission(mission, bPlayable);
			if (bPlayable)
			{
				UIEventListener.Get(mis).onClick = ClickMission;
				SelectMission(mis_info);
			}
			bPlayable = mission.Complete;
		}
		MissionPrefeb.SetActive(false);
		MissionListGrid.repositionNow = true;
	}

	void ClickMission(GameObject mis)
	{
		SelectMission(mis.GetComponent<MissionListInfinity>());
	}

	void SelectMission(MissionListInfinity mis_info)
	{
		if (mSelected != null)
			mSelected.transform.FindChild("Sprite_Select").gameObject.SetActive(false);
		mSelected = mis_info;
		mSelected.transform.FindChild("Sprite_Select").gameObject.SetActive(true);
	}

	void ButtonClickStart()
	{
		if (mSelected != null)
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.INGAME_READY);
	}

	// 게임 준비 화면의 시작: 고른 무한 미션으로 게임 시작 요청 (친구 없이)
	public void MissionStart()
	{
		Singleton<StaticObject>.Instance.InfinityMission = mSelected.mMission;
		mLobbyManager.ReadyPageClickStartButton(MAP_TYPE_INFINITY, 0, mSelected.mMission.MissionSN, 0);
	}

	void ButtonClickShop()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BRANCH_SHOP);
	}

	public void ButtonClickBack()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.SELECT_DUNGEON);
	}
}
