/*
 * Caches effect prefabs loaded from Resources, one slot per LOADRES value. GetResourceGameObject
 * loads a slot the first time it is asked for and keeps it. LoadReasource walks every value below
 * MAX so the whole cache is filled ahead of play.
 */
using UnityEngine;

// 인게임에서 자주 쓰는 이펙트 프리팹을 미리 읽어 둔다
public class ResourceLoadManager : MonoBehaviour
{
	public enum LOADRES
	{
		EFFECT_SPARK = 0,
		EFFECT_SPARK2,
		EFFECT_SPARK_BIG,
		EFFECT_BLUE_NEEDLE,
		EFFECT_BULE_NEEDLE_BIG,
		EFFECT_BLOOD,
		EFFECT_BLOOD_BOSS,
		EFFECT_SKILL,
		EFFECT_AUTOBOMB,
		MAX
	}

	/// <summary>
	/// Paths are matched to LOADRES by position, so a new effect needs its path inserted at the
	/// same index as its enum value, before MAX.
	/// </summary>
	static readonly string[] resPath = new string[]
	{
		"Effects/GunShot/Spark",
		"Effects/GunShot/Spark2",
		"Effects/GunShot/Spark_Big",
		"Effects/GunShot/BlueNeedle",
		"Effects/GunShot/BlueNeedle_Big",
		"Effects/Blood/exblood",
		"Effects/Blood/exblood_Boss",
		"Effects/Magical/Lightning Spark",
		"Effects/RealisticEffectsPack/AutoBombEff",
	};

	GameObject[] loadedRes = new GameObject[(int)LOADRES.MAX];

	public void LoadReasource()
	{
		for (int i = 0; i < (int)LOADRES.MAX; i++)
			GetResourceGameObject((LOADRES)i);
	}

	public GameObject GetResourceGameObject(LOADRES res)
	{
		int idx = (int)res;
		// A prefab that fails to load leaves its slot null, so every later request retries the
		// load and logs the error again.
		if (loadedRes[idx] == null)
		{
			loadedRes[idx] = Resources.Load<GameObject>(resPath[idx]);
			if (loadedRes[idx] == null)
				Debug.LogError("ResourceLoadManager : not found " + resPath[idx]);
		}
		return loadedRes[idx];
	}
}
