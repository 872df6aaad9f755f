/*
 * Lists finite quests in a lobby scroll view and claims their rewards, in the same row and request
 * pattern as the daily list. It differs in three ways: a row is done by Status and counts, the
 * claim sends the quest list SN to quest/questreward, and after QuestReward.Apply the quest's slot
 * is emptied and the lobby is flagged to fetch finite quest status again.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 업적(한정 퀘스트) 목록: 항목마다 진행도와 보상, 완료된 퀘스트는 보상 받기 (quest/questreward)
public class HListQuestFinite : HLobbyScrollView
{
	/// <summary>
	/// Keyed by list row index; SetList stores the caller's dictionary itself.
	/// </summary>
	public Dictionary<int, FiniteQuestInfo> mDicSetupInfo = new Dictionary<int, FiniteQuestInfo>();

	public void SetList(Dictionary<int, FiniteQuestInfo> dicInfo)
	{
		mDicSetupInfo = dicInfo;
	}

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HListQuestFiniteItem item = goItem.GetComponent<HListQuestFiniteItem>();
		if (item == null)
			item = goItem.AddComponent<HListQuestFiniteItem>();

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

public class HListQuestFiniteItem : HScrollViewItemBase
{
	FiniteQuestInfo mInfo;

	public void Setup(FiniteQuestInfo info)
	{
		mInfo = info;
		// Both tests must pass: Status 1 with SatisfyValue 10 and CompleteValue 10 is done, while
		// any other Status is never done, whatever the counts.
		bool bDone = info.Status == 1 && info.SatisfyValue <= info.CompleteValue;

		SetLabelText("Label_Title", GlobalUtils.GetText(info.QuestName));
		SetLabelText("Label_Desc", GlobalUtils.GetText(info.QuestDescription));
		// Progress shows only when bProcessView is set; otherwise the label is blanked so a reused
		// row keeps no old count.
		SetLabelText("Label_Count", info.bProcessView ? string.Format("{0}/{1}", Mathf.Min(info.CompleteValue, info.SatisfyValue), info.SatisfyValue) : string.Empty);
		SetLabelText("Reward_Cash/Label", string.Format("{0:#,0}", info.RewardCash));
		// The soul reward marker appears only when the quest gives a soul SN above zero.
		transform.FindChild("Reward_Soul").gameObject.SetActive(info.RewardSoulSN > 0);
		SetSpriteName("Sprite_Icon", info.FileName);

		// Visibility here depends on bDone alone; there is no already-rewarded check as in the
		// daily list.
		transform.FindChild("Button_Reward").gameObject.SetActive(bDone);
		SetOnClickButton("Button_Reward", OnClickReward);
	}

	void OnClickReward()
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/quest/questreward/" + userSN + "/" + authCode);
		// Sends QuestListSN, where the daily claim sends QuestSN.
		webMsg.AddKeyValue("nQuestListSN", mInfo.QuestListSN);
		webMsg.SetCallbackInfo(gameObject, "QuestRewardOK", "QuestRewardFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);

		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
	}

	void QuestRewardOK(WWW www)
	{
		LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
		lobbyManager.SetActiveLoadingCircle(false);

		JsonData root = JsonMapper.ToObject(www.text);
		// Any result other than 1 shows the server message and changes nothing locally.
		int result = JsonUtil.GetSafeInt32(root, "result");
		if (result != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(root, "message"));
			return;
		}

		QuestReward.Apply(root);

		LobbyAchievement achievement = lobbyManager.lobbyAchievement;
		// The claimed quest's slot gets an empty list; the next quest is not filled in here.
		achievement.SwitchFiniteQuestInfo(mInfo.QuestListSN, new List<FiniteQuestInfo>());
		if (achievement.mCountNoticeFinite > 0)
			achievement.mCountNoticeFinite--;
		lobbyManager.bNeedCheckFiniteQuestStatus = true;		// 다음 퀘스트는 홈에서 다시 받는다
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
