/*
 * Lists daily quests in a lobby scroll view and lets the user claim their rewards. SetList hands
 * over a dictionary from row index to quest, and SetupItem fills or hides each reused row object.
 * A row's reward button posts the quest SN to quest/questdayreward. On result 1, QuestReward.Apply
 * writes the reward and user data locally, and the achievement page removes the row, lowers its
 * daily notice count and refreshes the home new-icon.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 일일 퀘스트 목록: 항목마다 진행도와 보상, 완료된 퀘스트는 보상 받기 (quest/questdayreward)
public class HListAchievementDaily : HLobbyScrollView
{
	/// <summary>
	/// Keyed by list row index, not by quest SN; SetList stores the caller's dictionary itself
	/// rather than copying its entries.
	/// </summary>
	public Dictionary<int, DailyQuestInfo> mDicSetupInfo = new Dictionary<int, DailyQuestInfo>();

	public void SetList(Dictionary<int, DailyQuestInfo> dicInfo)
	{
		mDicSetupInfo = dicInfo;
	}

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		// The scroll view reuses row objects, so the item component is added only the first time a
		// row object is set up.
		HListAchievementDailyItem item = goItem.GetComponent<HListAchievementDailyItem>();
		if (item == null)
			item = goItem.AddComponent<HListAchievementDailyItem>();

		// Indexes with no entry, such as row 5 when only 0 to 3 are filled, are hidden so a reused
		// row never shows old data.
		if (mDicSetupInfo.ContainsKey(itemIndex))
		{
			goItem.SetActive(true);
			item.Setup(mDicSetupInfo[itemIndex]);
		}
		else
		{
			goItem.SetActive(false);
		}
	}
}

public class HListAchievementDailyItem : HScrollViewItemBase
{
	DailyQuestInfo mInfo;

	public void Setup(DailyQuestInfo info)
	{
		mInfo = info;
		// Done once the user's count reaches the target: with ExecCount 3, a UserExecCount of 3 or
		// 4 counts as done and 2 does not.
		bool bDone = info.ExecCount <= info.UserExecCount;

		SetLabelText("Label_Title", GlobalUtils.GetText(info.QuestName));
		SetLabelText("Label_Desc", GlobalUtils.GetText(info.QuestDescription));
		// Clamped so progress never reads past the target, e.g. 5 done of 3 shows 3/3.
		SetLabelText("Label_Count", string.Format("{0}/{1}", Mathf.Min(info.UserExecCount, info.ExecCount), info.ExecCount));
		// The #,0 format adds group separators and prints 0 for zero instead of an empty string.
		SetLabelText("Reward_Gold/Label", string.Format("{0:#,0}", info.RewardGold));
		SetLabelText("Reward_Exp/Label", string.Format("{0:#,0}", info.RewardExp));
		SetSpriteName("Sprite_Icon", info.FileName);

		// Shown only for finished quests whose reward has not been claimed yet.
		transform.FindChild("Button_Reward").gameObject.SetActive(bDone && !info.IsReward);
		SetOnClickButton("Button_Reward", OnClickReward);
	}

	void OnClickReward()
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/quest/questdayreward/" + userSN + "/" + authCode);
		webMsg.AddKeyValue("nQuestSN", mInfo.QuestSN);
		// Success and failure handlers are passed by name against this row's GameObject, so
		// renaming QuestRewardOK or QuestRewardFail breaks reply handling.
		webMsg.SetCallbackInfo(gameObject, "QuestRewardOK", "QuestRewardFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);

		// The loading circle stays up until one of the two handlers hides it.
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
	}

	void QuestRewardOK(WWW www)
	{
		LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
		lobbyManager.SetActiveLoadingCircle(false);

		JsonData root = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(root, "result");
		// Any result other than 1 shows the server message and grants nothing locally.
		if (result != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(root, "message"));
			return;
		}

		QuestReward.Apply(root);

		LobbyAchievement achievement = lobbyManager.lobbyAchievement;
		// The row is removed and the counter lowered before bNeedNotice is read, so the home icon
		// reflects the claim.
		achievement.RemoveDailyListItem(mInfo.QuestSN);
		// Guarded so repeated claims never push the notice count below zero.
		if (achievement.mCountNoticeDaily > 0)
			achievement.mCountNoticeDaily--;
		lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.ACHIEVEMENT, achievement.bNeedNotice);
		achievement.RefreshList_CurrentTab();

		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_achieve_get_reward", null, string.Empty);
	}

	void QuestRewardFail(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("QuestRewardFail : " + www.text, null, string.Empty);
	}
}

// 퀘스트 보상 응답의 reward_info (재화, 경험치, 소울)를 유저 정보에 반영
public static class QuestReward
{
	public static void Apply(JsonData root)
	{
		// Money and cash from reward_info are handed to ModifyGameMoney and ModifyGameCash as
		// read; soul_info is read from this same object further down.
		JsonData reward = JsonUtil.GetSafeJsonObj(root, "reward_info");
		UserManager userManager = Singleton<UserManager>.Instance;
		userManager.ModifyGameMoney(JsonUtil.GetSafeInt32(reward, "GameMoney"));
		userManager.ModifyGameCash(JsonUtil.GetSafeInt32(reward, "CashMoney"));

		JsonData userJson = JsonUtil.GetSafeJsonObj(root, "user_info");
		UserInfo user = userManager.GetMyUserInfo();
		// Level and experience are overwritten only when user_info carries a Level above zero.
		if (user != null && JsonUtil.GetSafeInt32(userJson, "Level") > 0)
		{
			user.Level				= JsonUtil.GetSafeInt32(userJson, "Level");
			user.CurExpPerLevel		= JsonUtil.GetSafeInt32(userJson, "CurExpPerLevel");
			user.TotalExpPerLevel	= JsonUtil.GetSafeInt32(userJson, "TotalExpPerLevel");
		}

		JsonData soulJson = JsonUtil.GetSafeJsonObj(reward, "soul_info");
		// A soul enters the inventory only when soul_info has a SoulSN above zero; its other
		// fields are copied as given.
		if (JsonUtil.GetSafeInt32(soulJson, "SoulSN") > 0)
		{
			SoulInfo soul = new SoulInfo();
			soul.ListSN			= JsonUtil.GetSafeInt32(soulJson, "ListSN");
			soul.SoulSN			= JsonUtil.GetSafeInt32(soulJson, "SoulSN");
			soul.Name			= JsonUtil.GetSafeString(soulJson, "Name");
			soul.FileName		= JsonUtil.GetSafeString(soulJson, "FileName");
			soul.Star			= JsonUtil.GetSafeInt32(soulJson, "Star");
			soul.EvolutionType	= JsonUtil.GetSafeInt32(soulJson, "EvolutionType");
			Singleton<GogCharacterInven>.Instance.AddSoul(soul);
		}

		// The HUD currency display is refreshed last, after both currency changes.
		Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshAllCurrency();
	}
}
