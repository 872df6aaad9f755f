using UnityEngine;

//! 플레이 경로 ("PlayerPath_NN") 의 클리어 시간. 멈춘 동안은 세지 않는다.
public class RankTime : MonoBehaviour
{
	//! 이 시간(초) 안에 끝내면 S, 1.5배 A, 2배 B, 그 외 C (GlobalUtils.GetRankStr 과 같은 기준)
	public int timeForRankS = 60;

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

	//! 0 : S, 1 : A, 2 : B, 3 : C
	public int TimeRank()
	{
		int sec = TimeScroe();
		if (sec <= timeForRankS)			return 0;
		if (sec <= timeForRankS * 3 / 2)	return 1;
		if (sec <= timeForRankS * 2)		return 2;
		return 3;
	}
}
