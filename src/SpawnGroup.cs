/*
 * Places one group of monsters at its child Spawn points. SpawnMon runs as a coroutine and takes
 * each monster from the PlayManager's GameObjectListPool by file name, or instantiates the prefab
 * when the pool returns none. It moves the monster to its point, hands the Spawn data to its
 * MonsterActor and waits spawnInterval between monsters. After the last one it calls
 * SetAttackMonsterGroup and then TutorialManager.MissionStep(false).
 */
using UnityEngine;
using System.Collections;

// 몬스터 한 무리: 자식 Spawn 지점마다 몬스터를 풀에서 꺼내 배치한다. pathPoint 는 플레이어가 멈춰 싸우는 경로 지점 번호.
public class SpawnGroup : MonoBehaviour
{
	public int pathPoint;
	public float spawnInterval = 0.2f;
	public bool bBoss = false;

	Spawn[] GetSpawns()
	{
		// Inactive children are included, so disabled spawn points still spawn and are counted by
		// GetSpawnMonArr.
		return GetComponentsInChildren<Spawn>(true);
	}

	public int[] GetSpawnMonArr()
	{
		Spawn[] spawns = GetSpawns();
		int[] arr = new int[spawns.Length];
		for (int i = 0; i < spawns.Length; i++)
			arr[i] = (int)spawns[i].MonsterSN;
		return arr;
	}

	public Vector3 GetVecPos()
	{
		return transform.position;
	}

	public IEnumerator SpawnMon()
	{
		GameObject playMgr = GameObject.Find("PlayManager");
		MonsterManager monsterMgr = playMgr.GetComponent<MonsterManager>();
		GameObjectListPool pool = playMgr.GetComponent<GameObjectListPool>();

		Spawn[] spawns = GetSpawns();
		for (int i = 0; i < spawns.Length; i++)
		{
			string fileName = monsterMgr.GetFileNameByIndex((int)spawns[i].MonsterSN);
			// A spawn whose index has no file name or no prefab is skipped without the interval
			// wait.
			if (null == fileName)
				continue;

			GameObject mon = pool.GetInstantiate(fileName);
			if (null == mon)
			{
				GameObject prefab = monsterMgr.GetPrefabMonsterObj((int)spawns[i].MonsterSN);
				if (null == prefab)
					continue;
				mon = GlobalUtils.InstantiateCheck(prefab, spawns[i].transform.position, spawns[i].transform.rotation);
				mon.name = fileName;
			}
			mon.transform.position = spawns[i].transform.position;
			mon.transform.rotation = spawns[i].transform.rotation;

			MonsterActor actor = mon.GetComponent<MonsterActor>();
			if (actor)
				actor.SetSpawn(spawns[i], i % 2, bBoss);

			if (spawnInterval > 0f)
				yield return new WaitForSeconds(spawnInterval);
		}

		monsterMgr.SetAttackMonsterGroup();
		// 튜토리얼 미션이면 무리가 다 나온 뒤 멈추고 단계 대화
		TutorialManager.Instance.MissionStep(false);
	}
}
