/*
 * Runs the lobby's ready page before a battle: it lists the player's friends as helpers, shows the
 * current team's seven slots with their matching links, and starts the chosen dungeon mode.
 * InitialSetup finds the UI objects and builds the twelve slot-pair entries once. Reset then
 * clears the helper choice, asks the server for the friend list and rebuilds the team display. The
 * chosen friend is kept both in selectedFriendUserSN and in the shared StaticObject singleton, and
 * MissionStart passes that serial number on. The team display runs MatchingClear, then
 * CalMatching, then the twinkle animation, and all three read the same dicMatchingPair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyInGameReady : HLobbyUIBase
{
	public UIGrid FriendList; // uigrid

	public GameObject ListType3; // prefab

	/// <summary>
	/// Serial number of the friend picked as helper. 0 means none, and MissionStart sends that
	/// value when nothing is selected.
	/// </summary>
	public int selectedFriendUserSN;
	/// <summary>
	/// First row built by CreateFriendList. InitFriendList switches its toggle on shortly after the
	/// list is built.
	/// </summary>
	private GameObject goFirstItem;

	public Transform TeamMatching;

	/// <summary>
	/// Slot transforms Team_0 to Team_6, filled in InitialSetup. Index 0 is the leader slot that
	/// CalMatching checks.
	/// </summary>
	private Transform[] trTeamMember = new Transform[7];

	/// <summary>
	/// Twelve entries built by InitDicMatchingPair. CalMatching hands the dictionary to
	/// GlobalUtils.CalculateMatch by ref and then reads each entry's matColor;
	/// BeginTwinkleMatchingBars reads each entry's bTwinkle.
	/// </summary>
	private Dictionary<SlotMatchingPair, MatchingPairInfo> dicMatchingPair = new Dictionary<SlotMatchingPair, MatchingPairInfo>();

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// Guard so a second call does not add the same keys to dicMatchingPair again, which
		// Dictionary.Add would reject with an exception.
		if (mInitialized)
		{
			return;
		}
		base.InitialSetup(lobbyManager);
		// The inspector values of FriendList and ListType3 are replaced here by a lookup under
		// this page and a loaded prefab.
		Transform transform = base.transform.FindChild("ScrollParent_DIR/Scroll View/Grid");
		FriendList = ((Component)transform).GetComponent<UIGrid>();
		ListType3 = (GameObject)GlobalUtils.CreateInst<GameObject>("Prefab/UI_renewal/FriendListType4");
		transform = base.transform.FindChild("Panel_Static/InGame_Ready/1_PartyInfo");
		TeamMatching = transform;
		// Team slots must be found before InitDicMatchingPair, which reads trTeamMember to locate
		// every link and border sprite.
		for (int i = 0; i < 7; i++)
		{
			trTeamMember[i] = TeamMatching.FindChild("1_TeamList/Team_" + i.ToString());
		}
		InitDicMatchingPair();
		SetButton("Panel_Static/InGame_Ready/Button_Start/Sprite_Off", DungeonStart);
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		// The particle camera is shown and hidden together with the page.
		mLobbyManager.SetActiveParticleCamera(bEnable);
	}

	public void ButtonClickBack()
	{
		// Back returns to the page the current dungeon mode came from; any mode not listed falls
		// back to the home page.
		switch (mLobbyManager.mHUD.currentDungeonMode)
		{
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.STAGESELECT);
			break;
        case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.INFINITY1);
			break;
        case LobbyHUD.DungeonMode.PVP:
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.PVP);
			break;
        case LobbyHUD.DungeonMode.GATHERING:
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.GATHERING);
			break;
		case LobbyHUD.DungeonMode.BOSS_RAID:
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BOSSRAID);
			break;
		default:
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
			break;
		}
	}

	public void BossMissionStartClick()
	{
	}

	private void InitFriendList()
	{
		// Selects the first friend row by default by setting its Sprite_BG UIToggle to true.
		// Nothing happens if no row was built.
		if (goFirstItem != null)
		{
			Transform transform = goFirstItem.transform.Find("Sprite_BG");
			((Component)transform).GetComponent<UIToggle>().value = true;
		}
	}

	public void Reset()
	{
		// Clears the previous helper choice in the shared singleton before the list is rebuilt.
		Singleton<StaticObject>.Instance.InGameReady_SelectFriend = null;
		foreach (Transform transform in FriendList.transform)
		{
			// Unity's Object.Destroy is deferred to the end of the frame, so destroying children
			// while enumerating the grid transform does not disturb the loop.
			UnityEngine.Object.Destroy(((Component)transform).gameObject);
		}
		// The friend request is asynchronous, so its rows are built later in LoadFriendListOK; the
		// team display below is refreshed at once.
		LoadFriendListProcess();
		RefreshCharacterList();
		mLobbyManager.spLinkEffect.EnableSpecialLinkEffect();
		// PVP and INFINITY_WITHOUT_FRIEND show the ForbiddenFriend overlay, and every other mode
		// hides it.
		SetForbidFriend(mLobbyManager.mHUD.currentDungeonMode == LobbyHUD.DungeonMode.PVP || mLobbyManager.mHUD.currentDungeonMode == LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND);
	}

	public void FriendListClickOn(FriendManager.GOGFriend GogFriend)
	{
		Singleton<StaticObject>.Instance.InGameReady_SelectFriend = GogFriend;
		selectedFriendUserSN = 0;
		selectedFriendUserSN = GogFriend.FriendUserSN;
	}

	/// <summary>
	/// Clears the choice only when the deselected row is the current one. Example: select friend
	/// 11, then friend 22; a late off event for 11 finds selectedFriendUserSN is 22 and leaves the
	/// choice alone.
	/// </summary>
	public void FriendListClickOff(FriendManager.GOGFriend GogFriend)
	{
		if (selectedFriendUserSN == GogFriend.FriendUserSN)
		{
			Singleton<StaticObject>.Instance.InGameReady_SelectFriend = null;
			selectedFriendUserSN = 0;
		}
	}

	public void DungeonStart()
	{
		// Only PVP, INFINITY_WITHOUT_FRIEND and NORMAL_MISSION start anything here; in other modes
		// the start button does nothing.
		switch (mLobbyManager.mHUD.currentDungeonMode)
		{
		case LobbyHUD.DungeonMode.PVP:
			mLobbyManager.dungeonMenu.mLobbyPVP.PVPStartReq();
			break;
		case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			mLobbyManager.dungeonMenu.mLobbyInfinity.MissionStart();
			break;
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
			// A full soul or accessory inventory interrupts a normal mission. On a world boss
			// stage only a notice is shown and the mission does not start; otherwise the player
			// may confirm and go on.
			if (Singleton<GogCharacterInven>.Instance.SoulInvenIsFull() || Singleton<GogCharacterInven>.Instance.AccessaryInvenIsFull())
			{
				if (Singleton<StaticObject>.Instance.isWorldBossStage)
				{
                    Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_ready_inven_full", null, string.Empty);
				}
				else
				{
					// The two strings name MissionStart and MissionStartCancel on this object, so
					// those methods must keep these names.
					Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("t_ready_inven_full_confirm", base.gameObject, "MissionStart", "MissionStartCancel");
				}
			}
			else
			{
				MissionStart();
			}
			break;
		}
	}

	private void MissionStart()
	{
		// Map type is fixed at 1 on this path.
		int mapType = 1;
		int selectWorldID = Singleton<StaticObject>.Instance.SelectWorldID;
		int stageID = Singleton<StaticObject>.Instance.SelectMissionID;
		int difficuty;
		// World boss stages take their difficulty from BossDifficultID instead of the chosen
		// SelectDiffultID.
		if (Singleton<StaticObject>.Instance.isWorldBossStage)
		{
			difficuty = Singleton<StaticObject>.Instance.BossDifficultID;
		}
		else
		{
			difficuty = Singleton<StaticObject>.Instance.SelectDiffultID;
		}
		UnityEngine.Debug.LogWarning("MissionStart - selectedFriendUserSN : " + selectedFriendUserSN.ToString());
		// Starting a mission moves the tutorial from _START to _MISSION; any other tutorial stage
		// is left as it is.
		if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._START)
		{
			TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._MISSION;
		}
		mLobbyManager.ReadyPageClickStartButton(mapType, selectWorldID, stageID, difficuty, selectedFriendUserSN);
	}

	private void MissionStartCancel()
	{
	}

	private void CreateFriendList(UIGrid gridList, FriendManager.FriendListType friendListType)
	{
		// Emptying the grid here stops repeated successful loads from stacking rows.
		GlobalUtils.DestroyChildren(((Component)gridList).transform);
		Dictionary<int, FriendManager.GOGFriend> friendList = Singleton<FriendManager>.Instance.GetFriendList(friendListType);
		bool first = true;
		foreach (KeyValuePair<int, FriendManager.GOGFriend> item in friendList)
		{
			FriendManager.GOGFriend friend = item.Value;
			// Friends with a positive FriendPlayCooltime are left out of the list entirely.
			if (friend.FriendPlayCooltime > 0)
			{
				continue;
			}
			GameObject gameObject = GlobalUtils.InstantiateCheck(ListType3);
			// The row is parented first, then its local position, scale and rotation are reset, so
			// it sits in the grid's space before the grid lays it out.
			gameObject.transform.parent = ((Component)gridList).transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.GetComponent<FriendList>().SetFriendList(friend, friendListType, null, base.gameObject);
			if (first)
			{
				first = false;
				goFirstItem = gameObject;
			}
		}
		// repositionNow asks the UIGrid to lay out the new rows. The scroll view, taken from the
		// grid's parent, is reset to its start.
		gridList.repositionNow = true;
		((Component)((Component)gridList).transform.parent).GetComponent<UIScrollView>().ResetPosition();
		// InitFriendList runs through a 0.01-second delayed event instead of right away, acting on
		// goFirstItem as the loop above left it.
		RegisterDelayedEvent(0.01f, InitFriendList);
	}

	private void LoadFriendListProcess()
	{
		// The user serial number and auth code become path segments of the friend-list URL.
		string strParam = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string text = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		GOGWebMsg gOGWebMsg = new GOGWebMsg();
		string url = GlobalUtils.SER_URL() + "GOG/friend/friendlist/" + strParam + "/" + text;
		// The body carries a single "none"/"none" key-value pair; the request's parameters are all
		// in the URL.
		gOGWebMsg.AddKeyValue("none", "none");
		gOGWebMsg.SetUrl(url);
		// Success and failure are reported to LoadFriendListOK and LoadFriendListFail by these
		// names, so the strings must match those methods.
		gOGWebMsg.SetCallbackInfo(base.gameObject, "LoadFriendListOK", "LoadFriendListFail");
		GOGNetwork component = ((Component)Singleton<StaticObject>.Instance).GetComponent<GOGNetwork>();
		component.Send(gOGWebMsg, GOGNetwork.WebMessageType.POST);
		// Either callback hides the loading circle shown here.
		mLobbyManager.SetActiveLoadingCircle(true);
	}

	public void LoadFriendListOK(WWW www)
	{
		// FriendManager parses the response first, so CreateFriendList reads the fresh MYFRIEND
		// list.
		Singleton<FriendManager>.Instance.LoadFriendDataProcess(www);
		CreateFriendList(FriendList, FriendManager.FriendListType.MYFRIEND);
		mLobbyManager.SetActiveLoadingCircle(false);
	}

	private void LoadFriendListFail(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
        // The failure box shows the response text after a fixed prefix.
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("LoadFriendListFail " + www.text, null, string.Empty);
	}

	private void MatchingClear()
	{
		// A new int[4] holds zeros, so every colour count label reads "0%" before the item sprites
		// are cleared.
		int[] array = new int[4];
		MatchingCount(array);
		LobbyMatchingItem[] componentsInChildren = ((Component)TeamMatching).GetComponentsInChildren<LobbyMatchingItem>();
		LobbyMatchingItem[] array2 = componentsInChildren;
		foreach (LobbyMatchingItem lobbyMatchingItem in array2)
		{
			lobbyMatchingItem.Clear();
		}
	}

	private void MatchingCount(int[] arrC)
	{
		// Needs arrC with at least four entries; indexes 0 to 3 fill the R, B, G and Y labels.
		// Example: {25, 0, 50, 0} gives "25%", "0%", "50%" and "0%". Returns quietly if
		// TeamMatching has not been found yet.
		if (TeamMatching == null)
		{
			return;
		}
		((Component)TeamMatching.FindChild("2_MatchingCount/R/Label")).GetComponent<UILabel>().text = arrC[0].ToString() + "%";
		((Component)TeamMatching.FindChild("2_MatchingCount/B/Label")).GetComponent<UILabel>().text = arrC[1].ToString() + "%";
		((Component)TeamMatching.FindChild("2_MatchingCount/G/Label")).GetComponent<UILabel>().text = arrC[2].ToString() + "%";
		((Component)TeamMatching.FindChild("2_MatchingCount/Y/Label")).GetComponent<UILabel>().text = arrC[3].ToString() + "%";
	}

	private void MatchingCharacter(Character c)
	{
		// The slot is chosen by the character's SlotPos, so Team_<SlotPos> must exist under
		// 1_TeamList.
		string name = "1_TeamList/Team_" + c.updateData.SlotPos.ToString();
		Transform item = TeamMatching.FindChild(name);
		LobbyMatchingItem component = ((Component)item).GetComponent<LobbyMatchingItem>();
		component.SetCharacter(c, LobbyMatchingItem.Mode.CHARACTER);
	}

	private void CalMatching(Character[] listC)
	{
		// With no leader in slot 0 nothing is calculated, and the labels keep the zeros written by
		// MatchingClear.
		if (listC[0] == null)
		{
			Debug.LogWarning("CalMatching() : No Leader!");
		}
		else
		{
			// The HP total starts from the leader's baseData.HP, and the other members add their
			// inventory FinalStat().MaxHP. Example: leader 100 with members 80 and 70 gives 250,
			// shown as "250/250".
			int num = listC[0].baseData.HP;
			int[] array = GlobalUtils.CalculateMatch(listC, ref dicMatchingPair);
			for (int i = 1; i < 7; i++)
			{
				if (listC[i] != null)
				{
					GogCharacterInfo character = Singleton<GogCharacterInven>.Instance.GetCharacter(listC[i].updateData.CharacterListSN);
					// A member whose inventory lookup fails adds no HP, but its link sprites are
					// still coloured.
					if (character != null)
					{
						num += character.FinalStat().MaxHP;
					}
					// Slot i's Matching_0 sprite takes the colour of the entry keyed
					// (SlotMatchingPair)i, and its Matching_1 sprite the colour of the entry keyed
					// (SlotMatchingPair)(i + 10). Both keys must exist in dicMatchingPair, or the
					// lookup throws.
					ChangeMatchingColor(i, 0, (char)dicMatchingPair[(SlotMatchingPair)i].matColor);
					ChangeMatchingColor(i, 1, (char)dicMatchingPair[(SlotMatchingPair)(i + 10)].matColor);
				}
			}
			MatchingCount(array);
			((Component)((Component)TeamMatching).transform.FindChild("1_HP/HpValue")).GetComponent<UILabel>().text = string.Format("{0}/{0}", num);
		}
	}

	private void ChangeMatchingColor(int slot1, int slot2, char c)
	{
		UISprite component;
		// slot2 of 0 picks Matching_0, which InitDicMatchingPair uses as the link to the leader;
		// any other value picks Matching_1, the link to the next slot.
		if (slot2 == 0)
		{
			component = ((Component)TeamMatching.Find("1_TeamList/Team_" + slot1.ToString()).Find("Matching_0")).GetComponent<UISprite>();
		}
		else
		{
			component = ((Component)TeamMatching.Find("1_TeamList/Team_" + slot1.ToString()).Find("Matching_1")).GetComponent<UISprite>();
		}
		component.color = GlobalUtils.GetMatchingColor(c);
	}

	public void RefreshCharacterList()
	{
		MatchingClear();
		Character[] array = new Character[7];
		// Only characters whose teamPos equals 1 are shown and counted.
		int num = 1;
		Dictionary<int, GogCharacterInfo> dicInvenCharacter = Singleton<GogCharacterInven>.Instance.DicInvenCharacter;
		foreach (KeyValuePair<int, GogCharacterInfo> item in dicInvenCharacter)
		{
			GogCharacterInfo value = item.Value;
			Character convertOldChacter = value.GetConvertOldChacter();
			if (convertOldChacter.updateData.teamPos == num)
			{
				MatchingCharacter(convertOldChacter);
				// SlotPos indexes a seven-element array, so it must lie between 0 and 6. A later
				// character with the same SlotPos replaces the earlier one in the array.
				array[convertOldChacter.updateData.SlotPos] = convertOldChacter;
			}
		}
		CalMatching(array);
		// The twinkle state is read after CalMatching, which has already passed dicMatchingPair
		// through CalculateMatch.
		BeginTwinkleMatchingBars();
	}

	private void SetForbidFriend(bool bForbidden)
	{
		// Pages without a ForbiddenFriend child skip the overlay.
		if (base.transform.FindChild("ForbiddenFriend") != null)
		{
			((Component)base.transform.FindChild("ForbiddenFriend")).gameObject.SetActive(bForbidden);
		}
	}

	private void BeginTwinkleMatchingBars()
	{
		foreach (MatchingPairInfo item in dicMatchingPair.Values)
		{
			HUISimpleAni component = ((Component)item.transLink).GetComponent<HUISimpleAni>();
			// Each of the three animations (the link and two borders) is stopped, given the pair's
			// bTwinkle as enableAni, and played again.
			component.Stop();
			component.enableAni = item.bTwinkle;
			component.Play();
			component = ((Component)item.transBorder1).GetComponent<HUISimpleAni>();
			component.Stop();
			component.enableAni = item.bTwinkle;
			component.Play();
			component = ((Component)item.transBorder2).GetComponent<HUISimpleAni>();
			component.Stop();
			component.enableAni = item.bTwinkle;
			component.Play();
		}
	}

	private void InitDicMatchingPair()
	{
		// Ring pairs: slots 1 to 6 each link to the next slot through their own Matching_1 sprite,
		// with 6 wrapping back to 1. Each pair lights one Icon border sprite on each of its two
		// slots.
		MatchingPairInfo matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_12;
		matchingPairInfo.transLink = trTeamMember[1].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[1].FindChild("Icon/Matching_2");
		matchingPairInfo.transBorder2 = trTeamMember[2].FindChild("Icon/Matching_5");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_23;
		matchingPairInfo.transLink = trTeamMember[2].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[2].FindChild("Icon/Matching_3");
		matchingPairInfo.transBorder2 = trTeamMember[3].FindChild("Icon/Matching_0");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_34;
		matchingPairInfo.transLink = trTeamMember[3].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[3].FindChild("Icon/Matching_4");
		matchingPairInfo.transBorder2 = trTeamMember[4].FindChild("Icon/Matching_1");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_45;
		matchingPairInfo.transLink = trTeamMember[4].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[4].FindChild("Icon/Matching_5");
		matchingPairInfo.transBorder2 = trTeamMember[5].FindChild("Icon/Matching_2");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_56;
		matchingPairInfo.transLink = trTeamMember[5].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[5].FindChild("Icon/Matching_0");
		matchingPairInfo.transBorder2 = trTeamMember[6].FindChild("Icon/Matching_3");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_61;
		matchingPairInfo.transLink = trTeamMember[6].FindChild("Matching_1");
		matchingPairInfo.transBorder1 = trTeamMember[6].FindChild("Icon/Matching_1");
		matchingPairInfo.transBorder2 = trTeamMember[1].FindChild("Icon/Matching_4");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		// Leader pairs: slots 1 to 6 each link to slot 0 through their own Matching_0 sprite, with
		// a border on the member's icon and one of the six Icon/Matching sprites on the leader.
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_01;
		matchingPairInfo.transLink = trTeamMember[1].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[1].FindChild("Icon/Matching_3");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_0");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_02;
		matchingPairInfo.transLink = trTeamMember[2].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[2].FindChild("Icon/Matching_4");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_1");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_03;
		matchingPairInfo.transLink = trTeamMember[3].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[3].FindChild("Icon/Matching_5");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_2");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_04;
		matchingPairInfo.transLink = trTeamMember[4].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[4].FindChild("Icon/Matching_0");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_3");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_05;
		matchingPairInfo.transLink = trTeamMember[5].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[5].FindChild("Icon/Matching_1");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_4");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
		matchingPairInfo = new MatchingPairInfo();
		matchingPairInfo.pairType = SlotMatchingPair.M_06;
		matchingPairInfo.transLink = trTeamMember[6].FindChild("Matching_0");
		matchingPairInfo.transBorder1 = trTeamMember[6].FindChild("Icon/Matching_2");
		matchingPairInfo.transBorder2 = trTeamMember[0].FindChild("Icon/Matching_5");
		matchingPairInfo.bTwinkle = false;
		dicMatchingPair.Add(matchingPairInfo.pairType, matchingPairInfo);
	}
}
