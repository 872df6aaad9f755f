using UnityEngine;
using System.Collections.Generic;

// 플레이어 이동: "PlayerPath_NN" 의 자식 지점을 차례로 지나간다. 지점에 닿으면 그 지점의 몬스터 무리(SpawnGroup.pathPoint)를
// 불러내고 다 잡을 때까지 멈춘다. 끝 지점에서는 보스 이벤트를, 보스가 없거나 잡았으면 스테이지 클리어.
public class PathMove : MonoBehaviour
{
	public int startPathNum = 1;
	public float moveSpeed = 0f;
	public float skillSpeed = 1f;
	public bool bStop = true;

	List<Transform> pathPoints = new List<Transform>();
	int pointIndex = 0;
	bool bBossPlay = false;
	bool bEnd = false;

	void Awake()
	{
		if (Singleton<StaticObject>.Instance.SelectExecLineNumber > 0)
			startPathNum = Singleton<StaticObject>.Instance.SelectExecLineNumber;
	}

	// 경로의 첫 지점에 서서 다음 지점을 본다
	public void Init()
	{
		pathPoints.Clear();
		Transform path = GameObject.Find(string.Format("PlayerPath_{0:00}", startPathNum)).transform;
		for (int i = 0; i < path.childCount; i++)
			pathPoints.Add(path.GetChild(i));

		pointIndex = 0;
		bStop = true;
		bEnd = false;
		bBossPlay = false;
		if (pathPoints.Count > 0)
		{
			transform.position = pathPoints[0].position;
			if (pathPoints.Count > 1)
				LookPoint(pathPoints[1].position);
		}
	}

	// 무한 모드는 엘리베이터(InfinityPlayer)가 움직인다
	public void Init_Infinity()
	{
		pathPoints.Clear();
		bStop = true;
	}

	// 이번 경로의 스테이지 오브젝트를 켠다
	public void InitStageActive()
	{
		GameObject.Find(string.Format("Stage_{0:00}", startPathNum)).SetActive(true);
	}

	// 출발: 첫 지점(0)의 몬스터 무리부터 부른다
	public void StartRun(float spd, float delay)
	{
		moveSpeed = spd;
		if (delay > 0f)
			Invoke("Resume", delay);
		else
			Resume();
		if (pointIndex == 0 && pathPoints.Count > 0)
			Arrive(0);
	}

	public void Stop()
	{
		bStop = true;
	}

	public void Resume()
	{
		bStop = false;
	}

	public void Speed(float spd)
	{
		moveSpeed = spd;
	}

	// t 초 뒤 플레이어가 있을 자리 (멈춰 있으면 지금 자리)
	public Vector3 CalcPositionAfterTime(float t)
	{
		Vector3 pos = transform.position;
		if (bStop)
			return pos;

		float dist = moveSpeed * skillSpeed * t;
		for (int i = pointIndex + 1; i < pathPoints.Count && dist > 0f; i++)
		{
			float d = Vector3.Distance(pos, pathPoints[i].position);
			if (d >= dist)
				return Vector3.MoveTowards(pos, pathPoints[i].position, dist);
			dist -= d;
			pos = pathPoints[i].position;
		}
		return pos;
	}

	void Update()
	{
		if (bStop || bEnd || pathPoints.Count == 0)
			return;

		if (pointIndex >= pathPoints.Count - 1)
		{
			PathEnd();
			return;
		}

		Vector3 next = pathPoints[pointIndex + 1].position;
		transform.position = Vector3.MoveTowards(transform.position, next, moveSpeed * skillSpeed * Time.deltaTime);
		LookPoint(next);

		if (Vector3.Distance(transform.position, next) <= 0.01f)
		{
			pointIndex++;
			if (pointIndex + 1 < pathPoints.Count)
				LookPoint(pathPoints[pointIndex + 1].position);
			Arrive(pointIndex);
		}
	}

	void LookPoint(Vector3 pos)
	{
		pos.y = transform.position.y;
		if (Vector3.Distance(pos, transform.position) > 0.01f)
			transform.LookAt(pos);
	}

	// 지점 도착: 이 지점의 몬스터 무리를 부르고, 살아 있는 몬스터가 있으면 멈춘다
	void Arrive(int point)
	{
		GameObject playMgr = GameObject.Find("PlayManager");
		Transform groupRoot = GameObject.Find("SpawnGroup_" + startPathNum.ToString()).transform;
		for (int i = 0; i < groupRoot.childCount; i++)
		{
			SpawnGroup group = groupRoot.GetChild(i).GetComponent<SpawnGroup>();
			if (group && group.pathPoint == point && group.gameObject.activeInHierarchy)
				group.StartCoroutine(group.SpawnMon());
		}
		playMgr.GetComponent<PlayManager>().MoveStop();
	}

	// 경로 끝: 보스 이벤트가 있으면 보스전, 끝났으면 클리어
	void PathEnd()
	{
		MonsterManager monsterMgr = GameObject.Find("PlayManager").GetComponent<MonsterManager>();
		// PVP 와 월드 보스 / 레이드는 길 끝에서 싸움이 시작되고, 싸움이 끝나야 게임이 끝난다 (하늘 이클립스가 땅 이클립스를 부른다)
		StaticObject.GAME_PAGE page = Singleton<StaticObject>.Instance.gamePage;
		if (page == StaticObject.GAME_PAGE.PVP || page == StaticObject.GAME_PAGE.WORLDBOSS || page == StaticObject.GAME_PAGE.BOSSRAID)
		{
			bEnd = true;
			bStop = true;
			foreach (GogMonsterAct boss in FindObjectsOfType<GogMonsterAct>())
				if (!(boss is WorldBoss_EclipseGround))
					boss.BattleStart();
			return;
		}
		if (!bBossPlay)
		{
			bBossPlay = true;
			Transform bossEvent = GameObject.Find("BossEvent_" + startPathNum.ToString()).transform;
			for (int i = 0; i < bossEvent.childCount; i++)
			{
				if (bossEvent.GetChild(i).name == "BossBattle")
				{
					bStop = true;
					bossEvent.GetChild(i).GetComponent<BossEvent>().BossPlay();
					return;
				}
			}
		}

		if (monsterMgr.IsMonAlive())
		{
			bStop = true;
			return;
		}

		bEnd = true;
		bStop = true;
		// 튜토리얼 미션은 마지막 대화가 끝나면 끝난다 (TutorialManager.DialogOff)
		if (!TutorialManager.Instance.MissionStep(true))
			GetComponent<PlayerEvent>().GameEnd();
	}
}
