/*
 * Builds the boss-raid mission table from a JSON web response and keeps it in a dictionary keyed
 * by RaidSN for the lobby screens to read. LoadMissionTable fills the table once per response, and
 * RaidMissionClear later flips a single entry's clear flag in place.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Security.Cryptography;

public class BossRaidMissionTableManager
{
    #region MissionTable

    /// <summary>
    /// Keyed by RaidSN, so each mission can be looked up directly when it is cleared; entries are
    /// only added, never removed here.
    /// </summary>
    public Dictionary<int, BossRaidMission> m_MissionList = new Dictionary<int, BossRaidMission>();
    public BossRaidMission selectMission = new BossRaidMission();

    /// <summary>
    /// One row of the mission table. It holds exactly three reward slots, each a type string paired
    /// with an item serial number.
    /// </summary>
    public class BossRaidMission
    {
        public int RaidSN;
        public string IsClear;
        public string FileName;
        public int Level;
        public int MonsterSN;

        public string RewardItemType1;
        public int RewardItemSN1;

        public string RewardItemType2;
        public int RewardItemSN2;

        public string RewardItemType3;
        public int RewardItemSN3;

        public string F_NickName;
        public string F_FileName;
        public int F_charStar;
    }

    /// <summary>
    /// Stops early with a message box when the response's result field is 0, and does nothing
    /// further when the list array is absent.
    /// </summary>
    public void LoadMissionTable(WWW www)
    {
        JsonData jsonTB = LitJson.JsonMapper.ToObject(www.text);

        int result = JsonUtil.GetSafeInt32(jsonTB, "result");
        if (result == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("FriendListCall Fail", null, string.Empty);
            return;
        }

        JsonData jsonData = JsonUtil.GetSafeJsonObj(jsonTB, "list");
        if (jsonData == null)
        {
            return;
        }

        // Each array element becomes one mission; its three rewards are read from the reward1,
        // reward2 and reward3 objects nested under reward_list.
        for (int i = 0; i < jsonData.Count; i++)
        {
            // 던전 정보
            JsonData dd = jsonData[i];
            BossRaidMission dungeonInfo = new BossRaidMission();

            dungeonInfo.RaidSN = JsonUtil.GetSafeInt32(dd, "RaidSN");
            dungeonInfo.IsClear = JsonUtil.GetSafeString(dd, "IsClear");
            dungeonInfo.FileName = JsonUtil.GetSafeString(dd, "FileName");
            dungeonInfo.Level = JsonUtil.GetSafeInt32(dd, "Level");
            dungeonInfo.MonsterSN = JsonUtil.GetSafeInt32(dd, "MonsterSN");

            // 보상
            JsonData rewardList = JsonUtil.GetSafeJsonObj(dd, "reward_list");

            JsonData reward1 = JsonUtil.GetSafeJsonObj(rewardList, "reward1");
            dungeonInfo.RewardItemType1 = JsonUtil.GetSafeString(reward1, "RewardItemType");
            dungeonInfo.RewardItemSN1 = JsonUtil.GetSafeInt32(reward1, "RewardItemSN");

            JsonData reward2 = JsonUtil.GetSafeJsonObj(rewardList, "reward2");
            dungeonInfo.RewardItemType2 = JsonUtil.GetSafeString(reward2, "RewardItemType");
            dungeonInfo.RewardItemSN2 = JsonUtil.GetSafeInt32(reward2, "RewardItemSN");

            JsonData reward3 = JsonUtil.GetSafeJsonObj(rewardList, "reward3");
            dungeonInfo.RewardItemType3 = JsonUtil.GetSafeString(reward3, "RewardItemType");
            dungeonInfo.RewardItemSN3 = JsonUtil.GetSafeInt32(reward3, "RewardItemSN");

            // Dictionary.Add throws an ArgumentException if a RaidSN is already present, so
            // loading the same list twice into this instance fails on the first repeated key.
            m_MissionList.Add(dungeonInfo.RaidSN, dungeonInfo);
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException when missionSn is not a loaded RaidSN.
    /// </summary>
    public void RaidMissionClear(int missionSn)
    {
        m_MissionList[missionSn].IsClear = "Y";
    }
    #endregion
}
