/*
 * Runs the team screen from the character inventory. InitialSetup binds the seven slots and their
 * Icon and Select buttons once. SetEnable rebuilds the slots and the owned-character grid on every
 * show. When a placement is accepted, ChangeMatchingPos rewrites teamPos and SlotPos in the
 * inventory, clears the lobby's set mode and redraws everything. A character counts as a team
 * member only when its teamPos is 1.
 */
using UnityEngine;
using System.Collections.Generic;

// 팀 편성 화면: 팀 슬롯 7칸(0 은 리더). 상세정보에서 넣기/자리 이동을 고르면 슬롯 선택 화살표를 띄우고,
// 슬롯의 서버 응답(LobbyMatchingItem)이 오면 인벤토리의 팀 정보를 바꾼다.
public class LobbyWaitingRoom : HLobbyUIBase
{
	const int SLOT_COUNT = 7;

	LobbyMatchingItem[] mSlots = new LobbyMatchingItem[SLOT_COUNT];

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// Setup is done once per screen, so later calls return before base setup or any button
		// binding.
		if (mInitialized)
			return;
		base.InitialSetup(lobbyManager);

		for (int i = 0; i < SLOT_COUNT; i++)
		{
			string path = "Team/Slot_" + i;
			GameObject goSlot = transform.FindChild(path).gameObject;
			LobbyMatchingItem item = goSlot.GetComponent<LobbyMatchingItem>();
			if (item == null)
				item = goSlot.AddComponent<LobbyMatchingItem>();
			mSlots[i] = item;

			SetButton(path + "/Icon", item.ClickIcon);
			SetButton(path + "/Select", item.SetMatchingPos);
		}
		SetLabelText("Label_Info", "t_team_info");
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (bEnable)
		{
			RefreshTeam();
			HideSelectArrow();
		}
	}

	void RefreshTeam()
	{
		foreach (LobbyMatchingItem slot in mSlots)
			slot.Clear();

		foreach (GogCharacterInfo info in Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Values)
		{
			int slotPos = info.m_CharacterUpdateData.SlotPos;
			// Only team members with a slot in 0..6 are drawn, so a character with SlotPos 7 is
			// skipped instead of indexing past mSlots.
			if (info.m_CharacterUpdateData.teamPos == 1 && slotPos >= 0 && slotPos < SLOT_COUNT)
				mSlots[slotPos].SetCharacter(info.GetConvertOldChacter(), LobbyMatchingItem.Mode.CHARACTER);
		}
		RefreshInven();
	}

	// 보유 캐릭터 목록(Inven/grid/Item_n, LobbyInvenItem): 누르면 상세정보 → 팀에 넣기
	void RefreshInven()
	{
		Transform grid = transform.FindChild("Inven/grid");
		// Every grid child is hidden first, then Item_0, Item_1 and onward are filled in
		// dictionary order, one per owned character, before the grid is repositioned.
		for (int i = 0; i < grid.childCount; i++)
			grid.GetChild(i).gameObject.SetActive(false);

		int index = 0;
		foreach (GogCharacterInfo info in Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Values)
		{
			string path = "Inven/grid/Item_" + index++;
			LobbyInvenItem item = transform.FindChild(path).GetComponent<LobbyInvenItem>();
			item.SetCharacter(info.GetConvertOldChacter(), LobbyInvenItem.Mode.CHARACTER);
			SetButton(path + "/Icon", item.ClickIcon);
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	// 넣을 슬롯 고르기: 모든 슬롯에 선택 화살표
	public void MatchingSelect(Character character)
	{
		for (int i = 0; i < SLOT_COUNT; i++)
			mSlots[i].OnSelectButton(true, i);
	}

	public void HideSelectArrow()
	{
		for (int i = 0; i < SLOT_COUNT; i++)
			mSlots[i].OnSelectButton(false, i);
	}

	// 서버가 받아들인 팀 배치를 인벤토리에 반영한다. 옮기는 캐릭터는 편집 중인 캐릭터, character 는 그 슬롯에 있던 캐릭터(빈 슬롯이면 null).
	public void ChangeMatchingPos(Character character, int matchingPos)
	{
		GogCharacterInven inven = Singleton<GogCharacterInven>.Instance;
		GogCharacterInfo moving = inven.GetCharacter(mLobbyManager.m_EditingCharacterSN);
		// The old team flag and slot are read before the loop because the moving character's own
		// fields are overwritten afterwards and a swap needs the old slot.
		bool bWasInTeam = moving.m_CharacterUpdateData.teamPos == 1;
		int oldSlot = moving.m_CharacterUpdateData.SlotPos;

		foreach (GogCharacterInfo info in inven.DicInvenCharacter.Values)
		{
			if (info == moving || info.m_CharacterUpdateData.teamPos != 1 || info.m_CharacterUpdateData.SlotPos != matchingPos)
				continue;

			// For example, moving a member from slot 2 onto slot 5 sends the slot-5 occupant to
			// slot 2, while moving a benched character onto slot 5 benches the occupant with
			// SlotPos 0.
			if (bWasInTeam)
			{
				info.m_CharacterUpdateData.SlotPos = oldSlot;	// 자리 바꾸기
			}
			else
			{
				info.m_CharacterUpdateData.teamPos = 0;		// 밀려난 캐릭터는 팀에서 빠진다
				info.m_CharacterUpdateData.SlotPos = 0;
			}
		}

		moving.m_CharacterUpdateData.teamPos = 1;
		moving.m_CharacterUpdateData.SlotPos = matchingPos;
		moving.ResetFinalStat();
		// Stat reset and the special-link check run after the new positions are written, so they
		// see the new team.
		inven.CheckCurrentSpecialLink();

		mLobbyManager.mbLobbyTeamChanged = true;
		mLobbyManager.m_TeamCharacterSetMode = LobbyManager.TeamCharacterSetMode.NONE;
		mLobbyManager.mHUD.SetLeaderIcon();
		HideSelectArrow();
		RefreshTeam();
	}

	// 팀 슬롯의 캐릭터를 누르면 상세정보 (넣을 슬롯을 고르는 중이 아닐 때)
	public void ClickItem(Character character)
	{
		// While a target slot is being chosen, taps on slot characters are ignored and no detail
		// window opens.
		if (mLobbyManager.m_TeamCharacterSetMode == LobbyManager.TeamCharacterSetMode.SET_MODE || mLobbyManager.m_TeamCharacterSetMode == LobbyManager.TeamCharacterSetMode.POS_CHANGE)
			return;
		mLobbyManager.OpenDetailInfo(Singleton<GogCharacterInven>.Instance.GetCharacter(character.updateData.CharacterListSN));
	}

	public void TutoBGDisable()
	{
		transform.FindChild("Tuto_BG").gameObject.SetActive(false);
	}

	public void ButtonClickHome()
	{
		HideSelectArrow();
		mLobbyManager.OpenHome();
	}
}
