/*
 * Holds the infinity-mode mission list read from a server reply, keyed by MissionSN, and records
 * clears locally without a new load.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InfinityMissionTableManager
{
	public Dictionary<int, MissionTableManager.Mission> m_MissionList = new Dictionary<int, MissionTableManager.Mission>();

	// 무한 모드 미션 목록
	public void LoadMissionTable(WWW www)
	{
		JsonData jsonTB = JsonMapper.ToObject(www.text);
		JsonData list = JsonUtil.GetSafeJsonObj(jsonTB, "list");
		// On a result other than 1, or with no list, it returns before Clear, so the missions
		// already loaded stay.
		if (JsonUtil.GetSafeInt32(jsonTB, "result") != 1 || list == null)
			return;

		m_MissionList.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			MissionTableManager.Mission mission = new MissionTableManager.Mission();
			mission.MissionSN = JsonUtil.GetSafeInt32(list[i], "MissionSN");
			mission.SceneName = JsonUtil.GetSafeString(list[i], "SceneName");
			mission.Name = JsonUtil.GetSafeString(list[i], "Name");
			mission.Level = JsonUtil.GetSafeInt32(list[i], "Level");
			mission.ExecLineNumber = JsonUtil.GetSafeInt32(list[i], "ExecLineNumber");
			// Only the exact string Y marks a mission as cleared; any other value leaves it not
			// cleared.
			mission.Complete = JsonUtil.GetSafeString(list[i], "IsClear").Equals("Y");
			// A repeated MissionSN overwrites the earlier entry, so the last one in the list wins.
			m_MissionList[mission.MissionSN] = mission;
		}
	}

	// 무한 모드 클리어
	public void InfinityMissionClear(int missionSN)
	{
		// SNs not in the list are ignored.
		if (m_MissionList.ContainsKey(missionSN))
			m_MissionList[missionSN].Complete = true;
	}
}
