using UnityEngine;
using System.Collections;

// 무한 모드의 엘리베이터: 플레이어를 태우고 한 층씩 올라간다. 층에 닿으면 그 층의 몬스터 무리가 오고, 다 잡으면 다음 층으로 올라간다
public class InfinityPlayer : MonoBehaviour
{
	public float floorHeight = 4f;
	public float moveTime = 3f;
	int floor = 0;		// 올라온 층

	bool bMove = false;
	PlayManager playManager;

	void Awake()
	{
		// 무한 모드 씬: 팀이 시작하기 전에 플레이 매니저와 몬스터 매니저를 무한 모드로
		GameObject playMgr = GameObject.Find("PlayManager");
		playMgr.GetComponent<MonsterManager>().isInfinityMission = true;
		playManager = playMgr.GetComponent<PlayManager>();
		playManager.SetInfinityMode();
	}

	void Start()
	{
		playManager.BattleStart(0f);
		MoveResume();
	}

	public void MoveResume()
	{
		if (bMove)
			return;
		StartCoroutine(MoveUp());
	}

	IEnumerator MoveUp()
	{
		bMove = true;
		Vector3 from = transform.position;
		Vector3 to = from + Vector3.up * floorHeight;
		float t = 0f;
		while (t < moveTime)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, t / moveTime);
			yield return null;
		}
		bMove = false;
		floor++;
		SpawnFloor();
		if (EasyFind<PlayerEye>.instance)
			EasyFind<PlayerEye>.instance.BattleStart();
	}

	// 이번 층의 몬스터 무리: 무리의 pathPoint 가 층 (무리 수만큼 돌아가며)
	void SpawnFloor()
	{
		SpawnGroup[] groups = GameObject.Find("SpawnGroup_" + playManager.player.startPathNum).GetComponentsInChildren<SpawnGroup>();
		int point = (floor - 1) % groups.Length + 1;
		foreach (SpawnGroup group in groups)
		{
			if (group.pathPoint == point)
				group.StartCoroutine(group.SpawnMon());
		}
	}
}
