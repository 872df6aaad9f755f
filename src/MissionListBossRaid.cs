/*
 * Shows one boss-raid entry. SetMission fills the level, boss sprite and clear and lock markers,
 * then deselects the entry. Selected toggles the highlight and, when the entry is selected, sends
 * the mission to the detail panel given to Init.
 */
using UnityEngine;

// 보스 레이드 목록 한 칸: 보스와 레벨, 클리어/잠김 표시, 가운데 선택되면 상세정보를 채운다.
public class MissionListBossRaid : MonoBehaviour
{
	LobbyBossRaidDetail mDetail;
	BossRaidMissionTableManager.BossRaidMission mMission;
	bool mbPlayable;

	public void Init(LobbyBossRaidDetail detail)
	{
		mDetail = detail;
	}

	public void SetMission(BossRaidMissionTableManager.BossRaidMission mission, bool bPlayable)
	{
		mMission = mission;
		mbPlayable = bPlayable;

		transform.FindChild("Label_Level").GetComponent<UILabel>().text = "Lv. " + mission.Level;
		transform.FindChild("Sprite_Boss").GetComponent<UISprite>().spriteName = mission.FileName;
		transform.FindChild("Sprite_Clear").gameObject.SetActive(mission.IsClear == "Y");
		// The lock shows only for uncleared missions that aren't playable; Selected likewise
		// treats a cleared mission as playable.
		transform.FindChild("Sprite_Lock").gameObject.SetActive(mission.IsClear != "Y" && !bPlayable);
		Selected(false);
	}

	public void Selected(bool bSelected)
	{
		transform.FindChild("Sprite_Select").gameObject.SetActive(bSelected);
		if (bSelected && mDetail != null && mMission != null)
			mDetail.SetMissionDetail(mMission, mbPlayable || mMission.IsClear == "Y");
	}
}
