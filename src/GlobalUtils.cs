/*
 * Static helpers shared across the game: resource loading and instantiation with null checks,
 * popup creation, NGUI atlas sprite selection, text-table lookups and rank letters, accessory stat
 * totals and team color matching. Several creation helpers go through CreateInstObject, which
 * returns null when the resource is missing. The stat and match helpers read table data held by
 * singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 전역 유틸 : 서버 주소, 텍스트, 리소스 생성, 아이콘 스프라이트, 매칭 계산 등
public static class GlobalUtils
{
	// 앱 버전 (로그인 시 서버로 보냄, 마켓 버전과 비교)
	public const string CVer = "1.0.0";

	// 접속 서버 : 0 개발, 1 라이브 (라이브일 때만 애드브릭스 통계를 보낸다)
	public static int ServerURL = 1;

	// 매칭 연결 하나당 능력치 보너스 %
	const int MATCH_BONUS_PERCENT = 5;

	public static string SER_URL()
	{
		return Engine.Setting("ServerUrl", "http://game-server.example/");
	}

	public static string GetVersionName()
	{
		return CVer;
	}

	public static void DebugLog(string msg)
	{
		Debug.Log(msg);
	}

	public static string GetText(string textKey)
	{
		return Singleton<Tablesmanager>.Instance.m_TextTableManager.GetText(textKey);
	}

	public static void AppQuit()
	{
		Application.Quit();
	}

	public static bool UseCameraVR()
	{
		// Returns true only on Android and iOS players, so the editor and desktop builds get
		// false.
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	#region 리소스 생성

	// 리소스 로드
	public static T CreateInst<T>(string path) where T : Object
	{
		// A missing resource is logged and returned as null rather than thrown.
		T res = Resources.Load<T>(path);
		if (res == null)
			DebugLog("CreateInst : no resource " + path);
		return res;
	}

	public static GameObject InstantiateCheck(Object src)
	{
		if (src == null)
		{
			DebugLog("InstantiateCheck : null source");
			return null;
		}
		return Object.Instantiate(src) as GameObject;
	}

	public static GameObject InstantiateCheck(Object src, Vector3 pos, Quaternion rot)
	{
		if (src == null)
		{
			DebugLog("InstantiateCheck : null source");
			return null;
		}
		return Object.Instantiate(src, pos, rot) as GameObject;
	}

	// 리소스를 생성해 parent 밑에 name 으로 붙인다
	public static GameObject CreateInstObject(string path, string name, Transform parent = null)
	{
		return CreateInstObject(CreateInst<GameObject>(path), name, parent);
	}

	public static GameObject CreateInstObject(GameObject src, string name, Transform parent)
	{
		GameObject go = InstantiateCheck(src);
		if (go == null)
			return null;

		go.name = name;
		// Setting the parent keeps the world placement, so the source's local position, rotation
		// and scale are copied back to reproduce the prefab's layout under the new parent; with no
		// parent, the instantiated placement stays as it is.
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
		}
		return go;
	}

	// 캐릭터 모델 생성
	public static GameObject CreateInstCharacter(GogCharacterBase charBase, string path, Transform parent)
	{
		return CreateInstObject(path, charBase.FileName, parent);
	}

	public static void DestroyChildren(Transform t)
	{
		if (t == null)
			return;
		// Runs backwards because each detached child leaves the child list; detaching also drops
		// it from childCount at once, while Destroy only takes effect later in the frame.
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			Transform child = t.GetChild(i);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	public static void MoveToLayer(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; ++i)
			MoveToLayer(root.GetChild(i), layer);
	}

	public static T GetComponentInPath<T>(Transform root, string path) where T : Component
	{
		Transform t = root.Find(path);
		if (t == null)
			return null;
		return t.GetComponent<T>();
	}

	// 카메라 컬링에 레이어 추가(1) / 제거(0)
	public static void CameraLayerModi(Camera cam, string layerName, int add)
	{
		// An add value of 1 sets the layer's bit in the culling mask; any other value clears it.
		int bit = 1 << LayerMask.NameToLayer(layerName);
		if (add == 1)
			cam.cullingMask |= bit;
		else
			cam.cullingMask &= ~bit;
	}

	public static void UICameraLayerSet(UICamera uiCam, LayerMask mask)
	{
		uiCam.eventReceiverMask = mask;
	}

	#endregion

	#region 팝업

	public static void ConfirmBuy(HUIConfirmBuy.DetailBuyInfo info)
	{
		GameObject go = CreateInstObject("Prefab/UI_renewal/Popup_ConfirmBuy", "ConfirmBuy", info.transParent);
		go.transform.localPosition = info.windowPosition;
		go.transform.localScale = info.windowScale;

		// The popup prefab may lack the controller script, so one is added before it is set up
		// from info.
		HUIConfirmBuy confirm = go.GetComponent<HUIConfirmBuy>();
		if (confirm == null)
			confirm = go.AddComponent<HUIConfirmBuy>();
		confirm.SetConfirmBuyingPanel(info);
	}

	public static void ConfirmSell(LobbySellItem.SetupInfo info)
	{
		GameObject go = CreateInstObject("Prefab/UI_renewal/Popup_SellItem", "SellItem", info.transParent);
		go.transform.localPosition = info.windowPosition;
		go.transform.localScale = info.windowScale;

		LobbySellItem sell = go.GetComponent<LobbySellItem>();
		if (sell == null)
			sell = go.AddComponent<LobbySellItem>();
		sell.Setup(info);
	}

	#endregion

	#region 스프라이트

	static void SetAtlasSprite(UISprite sprite, string atlasPath, string spriteName)
	{
		// The atlas is reloaded only when the current one lacks the sprite, so repeated calls on a
		// matching atlas skip the load.
		if (sprite.atlas == null || sprite.atlas.GetSprite(spriteName) == null)
			sprite.atlas = CreateInst<UIAtlas>(atlasPath);
		sprite.spriteName = spriteName;
	}

	public static void SetCharSprite(UISprite sprite, string fileName, int star)
	{
		SetAtlasSprite(sprite, "Temp/Atlas/Character_Icon", fileName);
	}

	public static void SetCharSprite(UISprite sprite, GogCharacterBase.CHAR_TYPE charType, string fileName, int star)
	{
		SetCharSprite(sprite, fileName, star);
	}

	public static void SetSoulSprite(UISprite sprite, string fileName)
	{
		SetAtlasSprite(sprite, "Temp/Atlas/Char_Soul_Icon", fileName);
	}

	public static void SetAccessarySprite(UISprite sprite, string fileName)
	{
		SetAtlasSprite(sprite, "Temp/Atlas/Item_Icon", fileName);
	}

	public static void SetShopSprite(UISprite sprite, string fileName)
	{
		SetAtlasSprite(sprite, "Temp/Atlas/Item_Icon", fileName);
	}

	public static void SetSkillSprite(UISprite sprite, string fileName)
	{
		sprite.spriteName = fileName;
	}

	// 재화 타입 (UserManager.ModifyCurrencyAmount 와 같은 번호)
	public static void SetCurrencySprite(UISprite sprite, int buyType)
	{
		// Any number other than 1 to 4 falls through to the default icon.
		switch (buyType)
		{
		case 1:		sprite.spriteName = "gIcon_00";				break;	// 골드
		case 2:		sprite.spriteName = "bIcon_00";				break;	// 실버 코인
		case 3:		sprite.spriteName = "diaIcon_00";			break;	// 캐시
		case 4:		sprite.spriteName = "starIcon_01";			break;	// 스타 코인
		default:	sprite.spriteName = "war_infinityIcon_00";	break;	// 렌치, 바이오 코인
		}
	}

	// 진화 타입의 영혼 스프라이트
	public static string GetSoulSpriteName(int evolType)
	{
		// Returns the file name of the first soul whose EvolutionType matches, in the dictionary's
		// enumeration order, or an empty string if none matches.
		foreach (SoulTableInfo info in Singleton<Tablesmanager>.Instance.m_SoulTableManager.mSoulList.Values)
		{
			if (info.EvolutionType == evolType)
				return info.FileName;
		}
		return string.Empty;
	}

	// starObj 를 복사해 starRoot 밑에 별 개수만큼 만든다
	public static void MakeStar(Transform starRoot, GameObject starObj, int starCnt)
	{
		// Old stars are cleared first, so calling again with a new count replaces the stars rather
		// than adding to them.
		DestroyChildren(starRoot);
		for (int i = 0; i < starCnt; ++i)
		{
			GameObject star = CreateInstObject(starObj, string.Format("star_{0}", i), starRoot);
			// Copies are activated explicitly because starObj is turned off below and may already
			// be inactive from an earlier call.
			star.SetActive(true);
		}
		starObj.SetActive(false);

		// With a UIGrid on the root, the new stars are laid out again; without one, each star
		// keeps starObj's local position.
		UIGrid grid = starRoot.GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();
	}

	#endregion

	#region 텍스트

	public static string GetAtkTypeText(int atkType)
	{
		return GetText("t_char_atk_type_" + atkType);
	}

	public static string GetStatusTypeText(int statusType)
	{
		return GetText("t_char_status_type_" + statusType);
	}

	// 클리어 시간 랭크 : S 기준 시간 이내 S, 1.5배 A, 2배 B, 그 외 C
	public static string GetRankStr(int timeForRankS, int clearTime)
	{
		// Uses integer math. With timeForRankS 10, times up to 10 give S, up to 15 give A and up
		// to 20 give B, so a clear time of 16 gives B.
		if (clearTime <= timeForRankS)			return "S";
		if (clearTime <= timeForRankS * 3 / 2)	return "A";
		if (clearTime <= timeForRankS * 2)		return "B";
		return "C";
	}

	// 포인트 랭크 : S 기준 이상 S, 70% A, 40% B, 그 외 C
	public static string GetPointRankStr(int pointForRankS, int point)
	{
		// With pointForRankS 1000, 700 and above gives A and 400 and above gives B; with 15, the A
		// threshold is 15 * 7 / 10 = 10 after integer division.
		if (point >= pointForRankS)				return "S";
		if (point >= pointForRankS * 7 / 10)	return "A";
		if (point >= pointForRankS * 4 / 10)	return "B";
		return "C";
	}

	#endregion

	#region 계산

	public static float CalculDist(Transform a, Transform b)
	{
		return Vector3.Distance(a.position, b.position);
	}

	// 0 ~ range-1 을 섞은 순서로 count 개 (count 가 range 보다 크면 다시 섞어 이어 붙인다)
	public static int[] GetRandIdx(int count, int range)
	{
		// range must be above zero whenever count is, or i % range throws DivideByZeroException.
		int[] result = new int[count];
		int[] deck = new int[range];
		for (int i = 0; i < count; ++i)
		{
			int k = i % range;
			// Each time k wraps to 0, the deck is refilled with 0 to range-1 and Fisher–Yates
			// shuffled; Random.Range excludes its upper bound, so j + 1 lets j swap with itself.
			// Example: count 5 and range 3 give a permutation of 0 to 2, followed by the first two
			// values of a fresh permutation.
			if (k == 0)
			{
				for (int j = 0; j < range; ++j)
					deck[j] = j;
				for (int j = range - 1; j > 0; --j)
				{
					int r = Random.Range(0, j + 1);
					int tmp = deck[j]; deck[j] = deck[r]; deck[r] = tmp;
				}
			}
			result[i] = deck[k];
		}
		return result;
	}

	// 장착 악세사리 능력치 합 (키 1 공격 2 체력 3 연사 딜레이 4 총알 5 부스터 충전 6 부스터 지속)
	public static Dictionary<int, float> GetAccessaryStat(int characterListSN)
	{
		// Keys 1 to 6 start at 0, so callers can read any key even when the character or its
		// update data is missing.
		Dictionary<int, float> stat = NewAccessaryStat();
		GogCharacterInfo info = Singleton<GogCharacterInven>.Instance.GetCharacter(characterListSN);
		if (info == null || info.m_CharacterUpdateData == null)
			return stat;

		GogCharacterInfo.GogCharacterUpdateData d = info.m_CharacterUpdateData;
		// All six equipment slots, E0 to E5, are summed; two items with the same AppendType add
		// together.
		AddAccessaryStat(stat, d.E0);
		AddAccessaryStat(stat, d.E1);
		AddAccessaryStat(stat, d.E2);
		AddAccessaryStat(stat, d.E3);
		AddAccessaryStat(stat, d.E4);
		AddAccessaryStat(stat, d.E5);
		return stat;
	}

	public static Dictionary<int, float> GetAccessaryStat_PVP(PVPCharacterWithEquip fd)
	{
		Dictionary<int, float> stat = NewAccessaryStat();
		AddAccessaryStat(stat, fd.E0);
		AddAccessaryStat(stat, fd.E1);
		AddAccessaryStat(stat, fd.E2);
		AddAccessaryStat(stat, fd.E3);
		AddAccessaryStat(stat, fd.E4);
		AddAccessaryStat(stat, fd.E5);
		return stat;
	}

	static Dictionary<int, float> NewAccessaryStat()
	{
		Dictionary<int, float> stat = new Dictionary<int, float>();
		for (int i = 1; i <= 6; ++i)
			stat.Add(i, 0f);
		return stat;
	}

	static void AddAccessaryStat(Dictionary<int, float> stat, UserAccessaryInfo acc)
	{
		// Empty slots (null or AccessarySN of 0 or below), unknown accessories and an AppendType
		// outside 1 to 6 add nothing.
		if (acc == null || acc.AccessarySN <= 0)
			return;
		AccessaryTableManager.AccessaryInfo table = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(acc.AccessarySN);
		if (table == null || !stat.ContainsKey(table.AppendType))
			return;

		stat[table.AppendType] += table.AppendValue;
	}

	// 팀 매칭 : 이웃한 두 캐릭터의 마주보는 면 색이 같으면 연결된다.
	// 리더(0)와 i : 리더 면 i-1, i 의 면 (i+2)%6 / i 와 i+1 : i 의 면 (i+1)%6, i+1 의 면 (i+4)%6
	// 결과는 R, B, G, Y 별 보너스 %
	public static int[] CalculateMatch(Character[] listC, ref Dictionary<SlotMatchingPair, MatchingPairInfo> dicPair)
	{
		// dicPair is reused across calls through ref; each pair entry is reset and filled again,
		// so matches from an earlier layout do not linger.
		if (dicPair == null)
			dicPair = new Dictionary<SlotMatchingPair, MatchingPairInfo>();

		int[] result = new int[4];
		// Example for i = 1: leader side 0 is checked against slot 1 side 3, then slot 1 side 2
		// against slot 2 side 5. At i = 6, next wraps to 1, so slot 6 side 1 meets slot 1 side 4,
		// closing the ring. Leader links use pair key i and ring links use i + 10.
		for (int i = 1; i <= 6; ++i)
		{
			int next = (i % 6) + 1;
			CheckMatch(listC, 0, (i - 1), i, (i + 2) % 6, (SlotMatchingPair)i, dicPair, result);
			CheckMatch(listC, i, (i + 1) % 6, next, (i + 4) % 6, (SlotMatchingPair)(i + 10), dicPair, result);
		}
		return result;
	}

	static void CheckMatch(Character[] listC, int slotA, int sideA, int slotB, int sideB, SlotMatchingPair pairType,
		Dictionary<SlotMatchingPair, MatchingPairInfo> dicPair, int[] result)
	{
		MatchingPairInfo pair;
		if (!dicPair.TryGetValue(pairType, out pair))
		{
			pair = new MatchingPairInfo();
			pair.pairType = pairType;
			dicPair.Add(pairType, pair);
		}
		// The 'D' color with bTwinkle false marks no match; it stays when a slot is empty, an MC
		// string is too short or the colors differ.
		pair.matColor = 'D';
		pair.bTwinkle = false;

		Character a = slotA < listC.Length ? listC[slotA] : null;
		Character b = slotB < listC.Length ? listC[slotB] : null;
		if (a == null || b == null)
			return;
		string mcA = a.baseData.MC;
		string mcB = b.baseData.MC;
		if (string.IsNullOrEmpty(mcA) || string.IsNullOrEmpty(mcB) || mcA.Length <= sideA || mcB.Length <= sideB)
			return;

		// Only R, B, G and Y count. The index into result follows that order, and each matching
		// link adds 5 percent, so two red links make result[0] equal to 10.
		char c = mcA[sideA];
		int idx = "RBGY".IndexOf(c);
		if (idx < 0 || mcB[sideB] != c)
			return;

		pair.matColor = c;
		pair.bTwinkle = true;
		result[idx] += MATCH_BONUS_PERCENT;
	}

	public static string GetMatchingSprite(char c)
	{
		return "Matching_" + c;
	}

	public static Color GetMatchingColor(char c)
	{
		switch (c)
		{
		case 'R':	return new Color(1f, 0.2f, 0.2f, 1f);
		case 'B':	return new Color(0.2f, 0.5f, 1f, 1f);
		case 'G':	return new Color(0.2f, 1f, 0.3f, 1f);
		case 'Y':	return new Color(1f, 0.9f, 0.2f, 1f);
		}
		// Any other character, including the 'D' no-match mark, gives gray.
		return Color.gray;
	}

	#endregion
}
