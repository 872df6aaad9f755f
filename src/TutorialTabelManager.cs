/*
 * Loads the tutorial step table into a dictionary keyed by tutorial type and builds, from bundled
 * JSON text assets, a tutorial-only set of characters, accessories, souls and team leader files.
 * Other methods swap that set into the shared GogCharacterInven singleton and back, parking the
 * player's own collections in the prev fields meanwhile. LoadTable, which ends by calling
 * LoadTutorialTempData, must run first. SetTutoData pairs with ReturnTutoData by replacing whole
 * collections; SetTutoInvendictionary pairs with RetrunTutoInvenDic by removing and re-adding
 * characters one at a time, and the character lookups read the snapshot the swap-in methods fill.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using LitJson;

public class TutorialTabelManager {
	/// <summary>
	/// One row of the tutorial step table, filled by LoadTable.
	/// </summary>
	public class TutorialData{
		/// <summary>
		/// Values count up from 0 with no gaps, and _MAX sits before the in-game entries, so it is
		/// not a count of them: _MAX is 6 and _INGAME_P3 is 9.
		/// </summary>
		public enum TUTO_TYPE{
			_NONE = 0,
			_TEAM,
			_ITEM,
			_ENCHANT,
			_LEVEL,
			_CHAR,
			_MAX,
			_INGAME_P1,
			_INGAME_P2,
			_INGAME_P3,
		}
		public int tutoType;
		public int charSN;
		public bool teamCheck;
		public int itemSN;
		public bool itemCheck;
		public int enchantCheck;
		public int lvCheck;
		public int getCharSN;
		public bool getCharCheck;
		public int dialogSN;
		public string activeBtnList;
	}
	Dictionary<int,GogCharacterInfo> prevDicInvenCharacters;
	string[] prevleaderFile;
	/// <summary>
	/// Three leader slots indexed by TeamPos - 1, filled by LoadAndAddSingleCharacter for
	/// characters whose SlotPos is 0.
	/// </summary>
	string[] tutoleaderFile = new string[3];
	
	Dictionary<int,GogCharacterInfo> tutoDicInvenCharacters;
	Dictionary<int,SoulTableInfo> prevSoulList;
	List<int> prevListEvolutionType;
	List<SoulInfo> prevlistSoul;

	Dictionary<int,SoulTableInfo> tutoSoulList;
	List<int> tutoListEvolutionType;
	List<SoulInfo> tutolistSoul;

	List<AccessaryInfo> prevlistAccessary;
	List<AccessaryInfo> tutolistAccessary;

	/// <summary>
	/// Raw text of the TutorialResultData asset, kept unparsed.
	/// </summary>
	public string tutoResultData;

	/// <summary>
	/// Stays null until LoadTable runs with non-null data, so GetTutorialData needs LoadTable to
	/// have run first.
	/// </summary>
	Dictionary<int, TutorialData> mDicTutorialData;
	/// <summary>
	/// Returns null when no row has that type.
	/// </summary>
	public TutorialData GetTutorialData(int TutoType) {
		if(mDicTutorialData.ContainsKey(TutoType) == true) {
			return mDicTutorialData[TutoType];
		}
		return null;
	}

	/// <summary>
	/// Hands out the live dictionary itself, so a caller's edits change the table.
	/// </summary>
	public Dictionary<int, TutorialData> DicTutorialData {
		get { return mDicTutorialData; }
	}

	
	/// <summary>
	/// Logs both inventories, saves the player's characters, leader files, accessories and souls
	/// into the prev fields, then points the singleton at the tutorial collections.
	/// </summary>
	public void SetTutoData()
	{
		foreach(KeyValuePair<int,GogCharacterInfo> per in tutoDicInvenCharacters)
		{
			GlobalUtils.DebugLog("TUTO Name : "+per.Value.m_GogCharacterBase.FileName+" / TeamPos : "+per.Value.m_CharacterUpdateData.teamPos+" / Slot Pos : "+per.Value.m_CharacterUpdateData.SlotPos);
		}

		foreach(KeyValuePair<int,GogCharacterInfo> per in Singleton<GogCharacterInven>.Instance.DicInvenCharacter)
		{
			GlobalUtils.DebugLog("Prev Name : "+per.Value.m_GogCharacterBase.FileName+" / TeamPos : "+per.Value.m_CharacterUpdateData.teamPos+" / Slot Pos : "+per.Value.m_CharacterUpdateData.SlotPos);
		}


		// A new dictionary, but its GogCharacterInfo values are the same objects as in the live
		// inventory, so later edits to those characters show in the snapshot too.
		prevDicInvenCharacters = new Dictionary<int,GogCharacterInfo>(Singleton<GogCharacterInven>.Instance.DicInvenCharacter);
		prevleaderFile = new string[Singleton<GogCharacterInven>.Instance.leaderFile.Length];
		for(int i=0; i<Singleton<GogCharacterInven>.Instance.leaderFile.Length; i++)
		{
			prevleaderFile[i] = Singleton<GogCharacterInven>.Instance.leaderFile[i];
		}
		prevleaderFile = Singleton<GogCharacterInven>.Instance.leaderFile;
		// The tutorial dictionary and leader array are handed over by reference, so changes made
		// during the tutorial land in the tuto fields.
		Singleton<GogCharacterInven>.Instance.DicInvenCharacter = tutoDicInvenCharacters;
		Singleton<GogCharacterInven>.Instance.leaderFile = tutoleaderFile;

		prevlistAccessary = new List<AccessaryInfo>(Singleton<GogCharacterInven>.Instance.m_listAccessary);
		Singleton<GogCharacterInven>.Instance.m_listAccessary = tutolistAccessary;

		prevlistSoul = new List<SoulInfo>(Singleton<GogCharacterInven>.Instance.ListSoul);
		Singleton<GogCharacterInven>.Instance.ListSoul = tutolistSoul;
	}
	
	/// <summary>
	/// Puts back the four collections saved by SetTutoData; called without SetTutoData first, it
	/// installs whatever the prev fields hold at that point.
	/// </summary>
	public void ReturnTutoData()
	{
		UnityEngine.Debug.Log("ReturnTutoData");


		foreach(KeyValuePair<int,GogCharacterInfo> per in tutoDicInvenCharacters)
		{
			GlobalUtils.DebugLog("TUTO Name : "+per.Value.m_GogCharacterBase.FileName+" / TeamPos : "+per.Value.m_CharacterUpdateData.teamPos+" / Slot Pos : "+per.Value.m_CharacterUpdateData.SlotPos);
		}
		
		foreach(KeyValuePair<int,GogCharacterInfo> per in prevDicInvenCharacters)
		{
			GlobalUtils.DebugLog("Prev Name : "+per.Value.m_GogCharacterBase.FileName+" / TeamPos : "+per.Value.m_CharacterUpdateData.teamPos+" / Slot Pos : "+per.Value.m_CharacterUpdateData.SlotPos);
		}

		Singleton<GogCharacterInven>.Instance.DicInvenCharacter = prevDicInvenCharacters;
		Singleton<GogCharacterInven>.Instance.leaderFile = prevleaderFile;
		Singleton<GogCharacterInven>.Instance.m_listAccessary = prevlistAccessary;
		Singleton<GogCharacterInven>.Instance.ListSoul = prevlistSoul;

		// Stamina is set to a fixed 5 whatever it was before the tutorial.
		Singleton<UserManager>.Instance.mOwnerExInfo.Stamina = 5;
	}
	
	/// <summary>
	/// Rebuilds both dictionaries from the live inventory, keeping only the player's characters
	/// with CharacterSN 10 or 44 for the tutorial, so the characters loaded by LoadTutorialTempData
	/// are replaced here.
	/// </summary>
	public void SetTutoInvendictionary() 
	{
		prevDicInvenCharacters = new Dictionary<int, GogCharacterInfo>();
		tutoDicInvenCharacters = new Dictionary<int, GogCharacterInfo>();
		List<int> keyList = new List<int>();
		int InvenKeyStore = 0;

		foreach(KeyValuePair<int, GogCharacterInfo> InvenList in Singleton<GogCharacterInven>.Instance.DicInvenCharacter) {
			prevDicInvenCharacters.Add(InvenList.Key, InvenList.Value);
			keyList.Add(InvenList.Key);

			// An entry with CharacterSN 10 has all six slots E0 to E5 cleared; it is the same
			// object stored in prevDicInvenCharacters, so the snapshot shows the cleared slots as
			// well.
			switch(InvenList.Value.m_GogCharacterBase.CharacterSN) {
			case 10:
				InvenKeyStore = InvenList.Key;
				tutoDicInvenCharacters.Add(InvenList.Key, InvenList.Value);
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E0.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E0.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E0.EnchantLevel = 0;

				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E1.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E1.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E1.EnchantLevel = 0;

				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E2.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E2.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E2.EnchantLevel = 0;

				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E3.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E3.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E3.EnchantLevel = 0;

				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E4.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E4.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E4.EnchantLevel = 0;

				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E5.AccessaryListSN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E5.AccessarySN = 0;
				tutoDicInvenCharacters[InvenList.Key].m_CharacterUpdateData.E5.EnchantLevel = 0;
				break;
			case 44:
					tutoDicInvenCharacters.Add(InvenList.Key, InvenList.Value); break;
			default:
				break;
			}
		}

		// The keys were gathered during the loop and are removed only now, keeping removals out of
		// the foreach over DicInvenCharacter.
		for(int i=0; i<keyList.Count; i++) {
			Singleton<GogCharacterInven>.Instance.RemoveCharacter(keyList[i]);
		}

		foreach(KeyValuePair<int, GogCharacterInfo> InsertChar in tutoDicInvenCharacters) {
			Singleton<GogCharacterInven>.Instance.AddCharacter(InsertChar.Key, InsertChar.Value);
		}

		// Unlike the characters, each accessory is copied field by field into a new AccessaryInfo,
		// so later changes to the live items do not reach this snapshot.
		prevlistAccessary = new List<AccessaryInfo>();
		for(int i=0; i<Singleton<GogCharacterInven>.Instance.m_listAccessary.Count; i++) {
			AccessaryInfo acc = new AccessaryInfo();
			acc.AccessarySN = Singleton<GogCharacterInven>.Instance.m_listAccessary[i].AccessarySN;
			acc.ListSN = Singleton<GogCharacterInven>.Instance.m_listAccessary[i].ListSN;
			acc.IsEquip = Singleton<GogCharacterInven>.Instance.m_listAccessary[i].IsEquip;
			acc.Exp = Singleton<GogCharacterInven>.Instance.m_listAccessary[i].Exp;
			acc.EnchantLevel = Singleton<GogCharacterInven>.Instance.m_listAccessary[i].EnchantLevel;
			prevlistAccessary.Add(acc);
		}

		Singleton<GogCharacterInven>.Instance.m_listAccessary = tutolistAccessary;
		// Souls are cleared in place and refilled from the tutorial list; this pair of methods
		// keeps no soul snapshot.
		Singleton<GogCharacterInven>.Instance.ListSoul.Clear();

		Singleton<GogCharacterInven>.Instance.AddSoul(tutolistSoul);
	}
	
	/// <summary>
	/// Clones each CharacterSN 12 entry from the snapshot, takes it off its team and adds the clone
	/// to the tutorial dictionary and the singleton; returns the last clone, or null when none is
	/// found.
	/// </summary>
	public GogCharacterInfo CoinMouseReturnChar()
	{
		GogCharacterInfo ret = null;
		foreach(KeyValuePair<int, GogCharacterInfo> InvenList in prevDicInvenCharacters)
		{
			if(InvenList.Value.m_GogCharacterBase.CharacterSN == 12) {
				ret = new GogCharacterInfo(InvenList.Value);
				// Dictionary.Add throws if that key is already in the tutorial dictionary, for
				// example on a second call.
				tutoDicInvenCharacters.Add(InvenList.Key, ret);
				ret.m_CharacterUpdateData.teamPos = 0;
				Singleton<GogCharacterInven>.Instance.AddCharacter(tutoDicInvenCharacters[InvenList.Key].Key, tutoDicInvenCharacters[InvenList.Key]);
				
			}
			
		}
		return ret;
	}
	/// <summary>
	/// Takes the first CharacterSN 44 character in the live inventory off its team.
	/// </summary>
	public void TeamQuitShiledMaster() {

		int KeyStore = 0;
		foreach(KeyValuePair<int, GogCharacterInfo> InvenList in Singleton<GogCharacterInven>.Instance.DicInvenCharacter)
		{
			if(InvenList.Value.m_GogCharacterBase.CharacterSN == 44) {
				KeyStore = InvenList.Key;
				break;
			}
		}
		
		// 0 serves as "not found", so a character stored under key 0 is never changed here.
		if(KeyStore == 0)
			return;
		
		Singleton<GogCharacterInven>.Instance.DicInvenCharacter[KeyStore].m_CharacterUpdateData.teamPos = 0;
	}
	/// <summary>
	/// Returns early unless both dictionaries exist. Live entries with CharacterSN 10 or 44 are
	/// written back into the snapshot under their keys, every live character is removed, and the
	/// snapshot is re-added with fixed team and slot values for CharacterSN 12 and 44.
	/// </summary>
	public void RetrunTutoInvenDic()
	{
		if(prevDicInvenCharacters == null)
			return;
		
		if(tutoDicInvenCharacters == null)
			return;
		List<int> key = new List<int>();

		foreach(KeyValuePair<int, GogCharacterInfo> InvenList in Singleton<GogCharacterInven>.Instance.DicInvenCharacter)
		{
			switch(InvenList.Value.m_GogCharacterBase.CharacterSN) {
			case 10:
				prevDicInvenCharacters[InvenList.Key] = InvenList.Value;
				break;
			case 44:
				prevDicInvenCharacters[InvenList.Key] = InvenList.Value;
				break;
			default:
				break;
			}
			key.Add(InvenList.Key);

		}

		for(int i=0; i<key.Count; i++) {
			Singleton<GogCharacterInven>.Instance.RemoveCharacter(key[i]);
		}
		// Clear empties whatever RemoveCharacter left in the dictionary before the snapshot is
		// re-added.
		Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Clear();
		foreach(KeyValuePair<int, GogCharacterInfo> PrevInven in prevDicInvenCharacters) {
			Singleton<GogCharacterInven>.Instance.AddCharacter(PrevInven.Key, PrevInven.Value);

			// The lookup right after AddCharacter expects the character to be stored under
			// PrevInven.Key.
			if(Singleton<GogCharacterInven>.Instance.DicInvenCharacter[PrevInven.Key].m_GogCharacterBase.CharacterSN == 12) {
				// CharacterSN 12 goes to team 1, slot 2; CharacterSN 44 keeps its team and gets
				// slot 1.
				Singleton<GogCharacterInven>.Instance.DicInvenCharacter[PrevInven.Key].m_CharacterUpdateData.teamPos = 1;
				Singleton<GogCharacterInven>.Instance.DicInvenCharacter[PrevInven.Key].m_CharacterUpdateData.SlotPos = 2;	
			}
			
			if(Singleton<GogCharacterInven>.Instance.DicInvenCharacter[PrevInven.Key].m_GogCharacterBase.CharacterSN == 44) {
				Singleton<GogCharacterInven>.Instance.DicInvenCharacter[PrevInven.Key].m_CharacterUpdateData.SlotPos = 1;	
			}
		}
		
		// Merges accessories: each live accessory is replaced by any snapshot entry with the same
		// AccessarySN (the last match wins), and live accessories with no match are appended to
		// the snapshot, which then becomes the live list. Example: live {7, 9} and snapshot {7',
		// 3} give a live list of {7', 3, 9}.
		bool isSame = false;

		for(int i = 0; i < Singleton<GogCharacterInven>.Instance.m_listAccessary.Count; i++) {
			isSame = false;
			for(int j = 0; j < prevlistAccessary.Count; j++) {
				if(Singleton<GogCharacterInven>.Instance.m_listAccessary[i].AccessarySN == prevlistAccessary[j].AccessarySN) {
					Singleton<GogCharacterInven>.Instance.m_listAccessary[i] = prevlistAccessary[j];
					isSame = true;
				}
			}
			if(isSame == false) {
				prevlistAccessary.Add(Singleton<GogCharacterInven>.Instance.m_listAccessary[i]);
			}
		}
		Singleton<GogCharacterInven>.Instance.m_listAccessary = prevlistAccessary;

		// Souls are cleared and not restored.
		Singleton<GogCharacterInven>.Instance.ListSoul.Clear();
	}
	
	/// <summary>
	/// Returns the EvolutionType of the last CharacterSN 12 entry in the snapshot, or 0 if there is
	/// none.
	/// </summary>
	public int CoinMouseEvoltype()
	{
		int CoinMouseEvoltype = 0;
		foreach(KeyValuePair<int, GogCharacterInfo> InvenList in prevDicInvenCharacters)
		{
			if(InvenList.Value.m_GogCharacterBase.CharacterSN == 12) {
				CoinMouseEvoltype = InvenList.Value.m_GogCharacterBase.EvolutionType;
			}
		}
		return CoinMouseEvoltype;
	}
	
	/// <summary>
	/// Looks up the item serial number of the current tutorial step and checks the snapshot's
	/// CharacterSN 10 character for it; it needs that step row and such a character to exist.
	/// </summary>
	public void TutoItemEquipSetting()
	{
		int tutoAcc = Singleton<Tablesmanager>.Instance.m_TutorialTableManager.GetTutorialData((int)(TutorialManager.Instance.tutoType)).itemSN;
		
		bool[] isWolfEquip = new bool[6];
		
		GogCharacterInfo InvenList = null;
		foreach(KeyValuePair<int, GogCharacterInfo> Inven in prevDicInvenCharacters) {
			if(Inven.Value.m_GogCharacterBase.CharacterSN == 10) {
				InvenList = Inven.Value;
			}
		}
		
		// The else-if chain marks only the first slot, from E0 to E5, that holds the item.
		if(InvenList.m_CharacterUpdateData.E0.AccessarySN == tutoAcc) {
			isWolfEquip[0] = true;
		} else if (InvenList.m_CharacterUpdateData.E1.AccessarySN == tutoAcc) {
			isWolfEquip[1] = true;
		} else if(InvenList.m_CharacterUpdateData.E2.AccessarySN == tutoAcc) {
			isWolfEquip[2] = true;
		} else if(InvenList.m_CharacterUpdateData.E3.AccessarySN == tutoAcc) {
			isWolfEquip[3] = true;
		} else if(InvenList.m_CharacterUpdateData.E4.AccessarySN == tutoAcc) {
			isWolfEquip[4] = true;
		} else if(InvenList.m_CharacterUpdateData.E5.AccessarySN == tutoAcc) {
			isWolfEquip[5] = true;
		}
		for(int i=0; i<isWolfEquip.Length; i++) {
			if(isWolfEquip[i]) {
				return;
			}
		}
	}
	
	/// <summary>
	/// A null argument leaves the table unchanged.
	/// </summary>
	public void LoadTable(JsonData JsonData)
	{
		if(JsonData == null) {
			return;
		}
		// The dictionary is created once and reused, so a second LoadTable adds the same types
		// again and Dictionary.Add throws on the duplicate key.
		if(mDicTutorialData == null){
			mDicTutorialData = new Dictionary<int, TutorialData>();
		}

		// Row 0 never yields an entry of its own. Each entry takes its step fields from row i but
		// DialogSN and ActiveBtn from row i - 1, so the entry built from row 3 shows the dialog of
		// row 2.
		for(int i=1; i<JsonData.Count;i++) {
			TutorialData InsertData = new TutorialData();
			InsertData.tutoType = JsonUtil.GetSafeInt32(JsonData[i], "Type");
			InsertData.charSN = JsonUtil.GetSafeInt32(JsonData[i], "CharacterSN");  
			// Any value other than exactly "F" gives true.
			InsertData.teamCheck = JsonUtil.GetSafeString(JsonData[i], "CheckTeam").Equals("F") ? false : true;
			InsertData.itemSN = JsonUtil.GetSafeInt32(JsonData[i], "ItemSN");  
			InsertData.itemCheck = JsonUtil.GetSafeString(JsonData[i], "CheckItem").Equals("F") ? false : true;
			InsertData.enchantCheck = JsonUtil.GetSafeInt32(JsonData[i], "CheckEnchant");  
			InsertData.lvCheck = JsonUtil.GetSafeInt32(JsonData[i], "CheckLevel");  
			InsertData.getCharSN = JsonUtil.GetSafeInt32(JsonData[i], "GetCharacterSN");  
			InsertData.getCharCheck = JsonUtil.GetSafeString(JsonData[i], "CheckGetCharacter").Equals("F") ? false : true;
			InsertData.dialogSN = JsonUtil.GetSafeInt32(JsonData[i-1], "DialogSN");  
			InsertData.activeBtnList = JsonUtil.GetSafeString(JsonData[i-1], "ActiveBtn");
			// Entries are keyed by their own Type column, so two rows with the same Type throw
			// here.
			mDicTutorialData.Add(InsertData.tutoType, InsertData);
		}
		// Adds an entry for _INGAME_P3 (9) carrying only the DialogSN of row 8; it needs at least
		// nine rows, and throws if a row already used Type 9.
		TutorialData data = new TutorialData();
		data.tutoType = (int)TutorialData.TUTO_TYPE._INGAME_P3;
		data.dialogSN = JsonUtil.GetSafeInt32(JsonData[8], "DialogSN");
		mDicTutorialData.Add(data.tutoType, data);
		LoadTutorialTempData ();
	}

	/// <summary>
	/// Parses the TutorialTempData text asset with LitJson and rebuilds the tutorial accessories,
	/// characters and souls from its three lists, then stores the result asset's text.
	/// </summary>
	public void LoadTutorialTempData() {
		TextAsset loadXmlDoc = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/TutorialTempData");
		string tempXml = loadXmlDoc.text;
		JsonData tempdata = JsonMapper.ToObject(tempXml);
		
		JsonData AccessaryData = JsonUtil.GetSafeJsonObj(tempdata,"accessary_list");
		tutolistAccessary = new List<AccessaryInfo>();
		for(int Count=0; Count<AccessaryData.Count; ++Count)
		{
			AccessaryInfo info = new AccessaryInfo();
			info.ListSN = JsonUtil.GetSafeInt32(AccessaryData[Count],"AccessaryListSN");
			info.AccessarySN = JsonUtil.GetSafeInt32(AccessaryData[Count],"AccessarySN");
			string sBuf = JsonUtil.GetSafeString(AccessaryData[Count],"IsEquip");
			// Only "Y" makes IsEquip true; the comparison is case-sensitive, so "y" gives false.
			// Exp and EnchantLevel are not read and keep their defaults.
			info.IsEquip = (string.Compare(sBuf,"Y")==0);
			tutolistAccessary.Add (info);
		}
		
		// Reset before the characters load, because LoadAndAddSingleCharacter adds to this
		// dictionary and SetTeamCharacters reads it.
		tutoDicInvenCharacters = new Dictionary<int, GogCharacterInfo>();
		
		JsonData CharData = JsonUtil.GetSafeJsonObj(tempdata,"character_list");
		LoadingTutoCharacter(CharData);
		
		tutolistSoul = new List<SoulInfo>();
		JsonData SoulData = JsonUtil.GetSafeJsonObj(tempdata,"soul_list");
		for(int Count=0; Count<SoulData.Count; ++Count)
		{
			JsonData CharJsonData = SoulData[Count];
			SoulInfo charInfo = new SoulInfo();
			charInfo.ListSN = JsonUtil.GetSafeInt32(CharJsonData,"ListSN");
			charInfo.SoulSN = JsonUtil.GetSafeInt32(CharJsonData,"SoulSN");
			charInfo.Name = JsonUtil.GetSafeString(CharJsonData,"Name");
			charInfo.FileName = JsonUtil.GetSafeString(CharJsonData,"FileName");
			charInfo.Star = JsonUtil.GetSafeInt32(CharJsonData,"Star");
			charInfo.EvolutionType = JsonUtil.GetSafeInt32(CharJsonData,"EvolutionType");
			tutolistSoul.Add(charInfo);
		}
		
		TextAsset resultLoadXmlDoc = (TextAsset)GlobalUtils.CreateInst<TextAsset>("Temp/TutorialResultData");
		tutoResultData = resultLoadXmlDoc.text;
	}
	
	/// <summary>
	/// A null list adds nothing; each element is loaded and the returned character is not used.
	/// </summary>
	void LoadingTutoCharacter(JsonData character_list)
	{
		if(character_list == null)
			return;
		for(int Count=0; Count<character_list.Count; ++Count)
		{
			JsonData CharJsonData = character_list[Count];
			LoadAndAddSingleCharacter(CharJsonData);
		}
	}
	/// <summary>
	/// Reads one character's flat fields and its six nested slot objects E0 to E5, stores it in the
	/// tutorial dictionary, and applies its team position.
	/// </summary>
	GogCharacterInfo LoadAndAddSingleCharacter(JsonData CharJsonData) {
		if(CharJsonData == null)
			return null;
		int CharacterListSN = JsonUtil.GetSafeInt32(CharJsonData,"CharacterListSN");
		int CharacterSN = JsonUtil.GetSafeInt32(CharJsonData,"CharacterSN");
		string Name = JsonUtil.GetSafeString(CharJsonData,"Name");
		string FileName = JsonUtil.GetSafeString(CharJsonData,"File");
		int Level = JsonUtil.GetSafeInt32(CharJsonData,"Level");
		int CurExpPerLevel = JsonUtil.GetSafeInt32(CharJsonData,"CurExpPerLevel");
		int TotalExpPerLevel = JsonUtil.GetSafeInt32(CharJsonData,"TotalExpPerLevel");
		int Star = JsonUtil.GetSafeInt32(CharJsonData,"Star");
		int EvolutionType = JsonUtil.GetSafeInt32(CharJsonData,"EvolutionType");
		int CharacterType = JsonUtil.GetSafeInt32(CharJsonData,"CharacterType");
		int StatusType = JsonUtil.GetSafeInt32(CharJsonData,"StatusType");
		int HP = JsonUtil.GetSafeInt32(CharJsonData,"HP");
		string MC = JsonUtil.GetSafeString(CharJsonData,"MC");
		int AILevel = JsonUtil.GetSafeInt32(CharJsonData,"AILevel");
		int AISpeed = JsonUtil.GetSafeInt32(CharJsonData,"AISpeed");
		int AttackType = JsonUtil.GetSafeInt32(CharJsonData,"AttackType");
		int MaxBullet = JsonUtil.GetSafeInt32(CharJsonData,"MaxBullet");
		float ReloadBulletDelay = JsonUtil.GetSafeFloat(CharJsonData,"ReloadBulletDelay");
		int MaxMagazine = JsonUtil.GetSafeInt32(CharJsonData,"MaxMagazine");
		int Power = JsonUtil.GetSafeInt32(CharJsonData,"Power");
		float ShotSpeed = JsonUtil.GetSafeFloat(CharJsonData,"ShotSpeed");
		int PieceCount = JsonUtil.GetSafeInt32(CharJsonData,"PieceCount");
		int ShotRange = JsonUtil.GetSafeInt32(CharJsonData,"ShotRange");
		float ChargeSpeed = JsonUtil.GetSafeFloat(CharJsonData,"ChargeSpeed");		
		float Duration = JsonUtil.GetSafeFloat(CharJsonData,"Duration");
		int Equip_Top = JsonUtil.GetSafeInt32(CharJsonData,"Equip_Top");
		int Equip_Left = JsonUtil.GetSafeInt32(CharJsonData,"Equip_Left");
		int Equip_Right = JsonUtil.GetSafeInt32(CharJsonData,"Equip_Right");
		int EnchantLevel = JsonUtil.GetSafeInt32(CharJsonData,"EnchantLevel");
		int EnchantBonusRate = JsonUtil.GetSafeInt32(CharJsonData,"EnchantBonusRate");
		int TeamPos = JsonUtil.GetSafeInt32(CharJsonData,"TeamPos");
		int SlotPos = JsonUtil.GetSafeInt32(CharJsonData,"SlotPos");

		GogCharacterInfo charInfo = new GogCharacterInfo();
		
		// Base data starts from the character table row for CharacterSN, and only the fields
		// assigned below are replaced with JSON values.
		charInfo.m_GogCharacterBase = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable (CharacterSN);
		charInfo.m_GogCharacterBase.CharacterSN = CharacterSN;
		charInfo.m_GogCharacterBase.Name = Name;
		charInfo.m_GogCharacterBase.FileName = FileName;
		charInfo.m_GogCharacterBase.Star = Star;
		charInfo.m_GogCharacterBase.EvolutionType = EvolutionType;
		charInfo.m_GogCharacterBase.CharacterType = (GogCharacterBase.CHAR_TYPE)(CharacterType);
		charInfo.m_GogCharacterBase.StatusType = (GogCharacterBase.STATUS_TYPE)StatusType;
		charInfo.m_GogCharacterBase.MC = MC;
		charInfo.m_GogCharacterBase.AILevel = AILevel;
		charInfo.m_GogCharacterBase.AISpeed = AISpeed;
		charInfo.m_GogCharacterBase.AttType = (GogCharacterBase.ATT_TYPE)AttackType;
		charInfo.m_GogCharacterBase.MaxMagazine = MaxMagazine;
		charInfo.m_GogCharacterBase.PieceCount = PieceCount;
		charInfo.m_GogCharacterBase.ShotRange = ShotRange;
		
		charInfo.m_CharacterUpdateData.CharacterListSN = CharacterListSN;
		charInfo.m_CharacterUpdateData.Level = Level;
		charInfo.m_CharacterUpdateData.CurExpPerLevel = CurExpPerLevel;
		charInfo.m_CharacterUpdateData.TotalExpPerLevel = TotalExpPerLevel;
		charInfo.m_CharacterUpdateData.equip_Left = Equip_Left;
		charInfo.m_CharacterUpdateData.equip_Right = Equip_Right;
		charInfo.m_CharacterUpdateData.equip_Top = Equip_Top;
		charInfo.m_CharacterUpdateData.EnchantLevel = EnchantLevel;
		charInfo.m_CharacterUpdateData.EnchantBonusRate = EnchantBonusRate;
		
		JsonData E0Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E0");
		charInfo.m_CharacterUpdateData.E0.AccessaryListSN = JsonUtil.GetSafeInt32(E0Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E0.AccessarySN = JsonUtil.GetSafeInt32(E0Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E0.EnchantLevel = JsonUtil.GetSafeInt32(E0Data,"EnchantLevel");
		
		JsonData E1Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E1");
		charInfo.m_CharacterUpdateData.E1.AccessaryListSN = JsonUtil.GetSafeInt32(E1Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E1.AccessarySN = JsonUtil.GetSafeInt32(E1Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E1.EnchantLevel = JsonUtil.GetSafeInt32(E1Data,"EnchantLevel");
		
		JsonData E2Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E2");
		charInfo.m_CharacterUpdateData.E2.AccessaryListSN = JsonUtil.GetSafeInt32(E2Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E2.AccessarySN = JsonUtil.GetSafeInt32(E2Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E2.EnchantLevel = JsonUtil.GetSafeInt32(E2Data,"EnchantLevel");
		
		JsonData E3Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E3");
		charInfo.m_CharacterUpdateData.E3.AccessaryListSN = JsonUtil.GetSafeInt32(E3Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E3.AccessarySN = JsonUtil.GetSafeInt32(E3Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E3.EnchantLevel = JsonUtil.GetSafeInt32(E3Data,"EnchantLevel");
		
		JsonData E4Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E4");
		charInfo.m_CharacterUpdateData.E4.AccessaryListSN = JsonUtil.GetSafeInt32(E4Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E4.AccessarySN = JsonUtil.GetSafeInt32(E4Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E4.EnchantLevel = JsonUtil.GetSafeInt32(E4Data,"EnchantLevel");
		
		JsonData E5Data = JsonUtil.GetSafeJsonObj(CharJsonData,"E5");
		charInfo.m_CharacterUpdateData.E5.AccessaryListSN = JsonUtil.GetSafeInt32(E5Data,"AccessaryListSN");
		charInfo.m_CharacterUpdateData.E5.AccessarySN = JsonUtil.GetSafeInt32(E5Data,"AccessarySN");
		charInfo.m_CharacterUpdateData.E5.EnchantLevel = JsonUtil.GetSafeInt32(E5Data,"EnchantLevel");
		
		charInfo.m_GogLevelUpdateData.MaxHP = HP;
		charInfo.m_GogLevelUpdateData.MaxBullet = MaxBullet;
		charInfo.m_GogLevelUpdateData.ReloadBulletDelay = ReloadBulletDelay;
		charInfo.m_GogLevelUpdateData.Power = Power;
		charInfo.m_GogLevelUpdateData.ShotSpeed = ShotSpeed;
		charInfo.m_GogLevelUpdateData.ChargeSpeed = ChargeSpeed;
		charInfo.m_GogLevelUpdateData.Duration = Duration;
		
		// The first character with a given CharacterListSN is kept; a later duplicate is not
		// added, yet its team and slot values below are still applied to the kept one.
		if(tutoDicInvenCharacters.ContainsKey(CharacterListSN) == false) {
			tutoDicInvenCharacters.Add(CharacterListSN, charInfo);
		}
		// TeamPos 0 means no team. SlotPos 0 marks a leader, whose file name goes to
		// tutoleaderFile[TeamPos - 1]; with three slots, TeamPos must be 1 to 3, so TeamPos 2,
		// SlotPos 0 fills index 1.
		if(TeamPos != 0)
		{
			SetTeamCharacters(CharacterListSN, TeamPos, SlotPos);
			if(SlotPos == 0) {
				tutoleaderFile[TeamPos-1] = charInfo.m_GogCharacterBase.FileName;
			}
		}
		return charInfo;
	}	
	/// <summary>
	/// Changes only the tutorial dictionary; an unknown serial number is ignored.
	/// </summary>
	public void SetTeamCharacters(int sn,int teamPos,int slotPos) {
		if (tutoDicInvenCharacters.ContainsKey(sn)) {
			GogCharacterInfo info = tutoDicInvenCharacters[sn];
			info.m_CharacterUpdateData.teamPos = teamPos;
			info.m_CharacterUpdateData.SlotPos = slotPos;
		}
	}
	

	
}
