/*
 * Reports a finished boss raid to the server. SendRaidResult reads the damage dealt and the boss's
 * remaining HP from MonsterManager and posts them with the run's exec code. GOGNetwork then calls
 * RaidResultAskOK or RaidResultAskFail by name on this object.
 */
using UnityEngine;
using LitJson;

//! 보스 레이드 씬의 "GameStart" 에 붙어, 레이드가 끝나면 (보스가 죽거나 플레이어가 죽으면) 결과를 서버에 한번 보낸다.
public class BossRaidManager : MonoBehaviour
{
	MonsterManager monsterMgr;
	bool bSendResult = false;

	void Start()
	{
		monsterMgr = GameObject.Find("PlayManager").GetComponent<MonsterManager>();
	}

	public void SendRaidResult()
	{
		// Only the first call sends, so a boss death and a player death together still post one
		// result.
		if (bSendResult)
			return;
		bSendResult = true;

		// Looks the manager up again in case this runs before Start.
		if (monsterMgr == null)
			monsterMgr = GameObject.Find("PlayManager").GetComponent<MonsterManager>();

		// 내가 보스에게 준 데미지 합
		int totalDamage = monsterMgr.GetBossAttackPoint;
		// Negative HP from overkill becomes 0, so -50 sends nBossHP 0 and szIsClear "Y".
		int bossHP = Mathf.Max(0, monsterMgr.GetBossHP);

		GOGWebMsg msg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/bossraid/bossraidresult/" + userSN + "/" + authCode);

		msg.AddKeyValue("szRaidExecCode", Singleton<StaticObject>.Instance.gameExecCode);
		msg.AddKeyValue("nDamage", totalDamage);
		msg.AddKeyValue("nBossHP", bossHP);
		msg.AddKeyValue("szIsClear", bossHP == 0 ? "Y" : "N");
		msg.SetCallbackInfo(gameObject, "RaidResultAskOK", "RaidResultAskFail");

		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send(msg, GOGNetwork.WebMessageType.POST);
	}

	void RaidResultAskOK(WWW www)
	{
		JsonData root = JsonMapper.ToObject(www.text);

		int result = JsonUtil.GetSafeInt32(root, "result");
		// Result 0 already went to the fail handler; other codes other than 1 are shown here.
		if (result != 1)
		{
			string message = JsonUtil.GetSafeString(root, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
			return;
		}

		string authCode = JsonUtil.GetSafeString(root, "UserAuthCode");
		// An empty auth code keeps the stored one.
		if (authCode.Length > 0)
			Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode = authCode;
	}

	void RaidResultAskFail(WWW www)
	{
		GlobalUtils.DebugLog("Boss Raid Result Fail : " + www.text);
	}
}
