using UnityEngine;

//! 플레이 경로 ("PlayerPath_NN") 의 클리어 시간. 멈춘 동안은 세지 않는다.
public class RankTime : MonoBehaviour
{
	float playTime = 0f;
	bool bPlay = false;

	void Update()
	{
		if (bPlay)
			playTime += Time.deltaTime;
	}

	public void GameStart()
	{
		playTime = 0f;
		bPlay = true;
	}

	public void GameStop()
	{
		bPlay = false;
	}

	public void GameResume()
	{
		bPlay = true;
	}

	//! 지금까지의 플레이 시간 (초)
	public int TimeScroe()
	{
		return Mathf.RoundToInt(playTime);
	}

	//! 0 : S, 1 : A, 2 : B, 3 : C. 미션의 S 기준 시간(TimeForRankS)으로 결과 화면과 같이 (GlobalUtils.GetRankStr) 매긴다. 미션이 아니면 C
	public int TimeRank()
	{
		StaticObject so = Singleton<StaticObject>.Instance;
		MissionTableManager.Mission mission = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(so.SelectWorldID, so.SelectDiffultID, so.SelectMissionID);
		if (mission == null)
			return 3;
		return "SABC".IndexOf(GlobalUtils.GetRankStr(mission.TimeForRankS, TimeScroe()));
	}
}
