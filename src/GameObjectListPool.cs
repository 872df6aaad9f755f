/*
 * Keeps per-name lists of prefab copies. CreateInactive makes and registers each copy, and the
 * PreInstiate methods fill the lists ahead of time. GetInstantiate hands out an inactive copy and
 * grows the list when none is free, and turning a copy off returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 이펙트와 몬스터를 미리 만들어 두고 이름으로 꺼내 쓰는 풀
public class GameObjectListPool : MonoBehaviour
{
	Dictionary<string, List<GameObject>> dicPool = new Dictionary<string, List<GameObject>>();
	Dictionary<string, GameObject> dicPrefab = new Dictionary<string, GameObject>();

	// 프리팹을 꺼둔 채로 복제해서 Awake 가 돌지 않게 한다
	GameObject CreateInactive(GameObject prefab, Vector3 pos, Transform parent)
	{
		// Cloning an inactive prefab keeps the copy's Awake and OnEnable from running until
		// GetInstantiate activates it; the prefab's own active state is restored right after.
		bool prefabActive = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject go = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
		prefab.SetActive(prefabActive);

		go.name = prefab.name;
		go.transform.parent = parent;

		// The first copy made under a name also stores its prefab, which GetInstantiate clones
		// when no copy is free.
		if (!dicPool.ContainsKey(prefab.name))
		{
			dicPool.Add(prefab.name, new List<GameObject>());
			dicPrefab.Add(prefab.name, prefab);
		}
		dicPool[prefab.name].Add(go);
		return go;
	}

	public void PreInstiate(GameObject prefab, int count, bool active, Transform parent)
	{
		if (null == prefab)
			return;

		for (int i = 0; i < count; i++)
		{
			GameObject go = CreateInactive(prefab, parent.position, parent);
			if (active)
				go.SetActive(true);
		}
	}

	public void PreInstiateMonster(int[] monsterSN, Vector3 pos)
	{
		if (null == monsterSN)
			return;

		MonsterManager monsterMgr = GetComponent<MonsterManager>();
		for (int i = 0; i < monsterSN.Length; i++)
		{
			GameObject prefab = monsterMgr.GetPrefabMonsterObj(monsterSN[i]);
			if (null == prefab)
				continue;
			CreateInactive(prefab, pos, transform);
		}
	}

	// 쉬고 있는 오브젝트를 켜서 돌려준다. 모두 쓰는 중이면 하나 더 만든다.
	public GameObject GetInstantiate(string name)
	{
		List<GameObject> list;
		if (!dicPool.TryGetValue(name, out list))
			return null;

		// Entries destroyed elsewhere compare equal to null and are dropped before the search.
		list.RemoveAll(go => go == null);
		GameObject found = list.Find(go => !go.activeSelf);
		if (null == found)
			found = CreateInactive(dicPrefab[name], transform.position, transform);

		found.SetActive(true);
		return found;
	}

	public IEnumerator WaitActive(GameObject go, float time, bool active = false)
	{
		yield return new WaitForSeconds(time);
		if (go)
			go.SetActive(active);
	}
}
