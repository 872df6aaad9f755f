/*
 * Holds plain account records for the player and a persistent singleton inventory of collected
 * characters, accessories and souls, plus the team and special-link state derived from them.
 * Characters arrive as server JSON through LoadAndAddSingleCharacter, which fills the object taken
 * from the character table, stores it by list serial, and, for a nonzero team position, places it
 * in one of three per-team slot dictionaries and records the slot-0 leader file. Accessories and
 * souls are plain lists searched linearly by list serial, and their fullness checks compare counts
 * with capacities read from UserManager. CheckCurrentSpecialLink recomputes, for team 1 only,
 * which table-defined special links the current slot layout forms: slot 0 is adjacent to every
 * slot, and slots 1 to 6 form a ring. Per-team match-count arrays are cached here for other code
 * to read.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

//=====================class UserInfo===========================
//게임에 접속할 유저 정보
//===============================================================
public class UserInfo
{
    /// <summary>
    /// Plain public fields with no logic; nothing in this file reads or writes them.
    /// </summary>
    public int UserSN;
    public string LastLoginTime = string.Empty;
    public int Level;
    public int CurExpPerLevel;
    public int TotalExpPerLevel;
    public string Name = string.Empty;
    public int LastMissionSN;
    public int LastMissionDifficult;
    public int LastBossMissionSN;
    public int LastBossMissionDifficult;
    public int MaxScore;
    public int BossMaxScore;
    public int BossMissionCooltime;
    public bool TutoReward;
}

//=====================class OwnUserExclusiveInfo===========================
//게임에 접속할 유저의 옵션인 정보
//================================================================================
public class OwnUserExclusiveInfo {
    /// <summary>
    /// Nothing in this file sets this flag.
    /// </summary>
    public bool mbInitialized = false;

    public int CashMoney;
    private int gamegold;
    public int SilverCoin;
    public int StarCoin;
    public int BioCoin;
    public int WrencheCoin;
    private int stamina;
    private int goldstamina;
    private int silverStamina;
    private int bronzestamina;
    /// <summary>
    /// Compared with the soul list size in SoulInvenIsFull, where a count at or above this value
    /// means full.
    /// </summary>
    public int SoulInvenCount;
    /// <summary>
    /// Compared in AccessaryInvenIsFull against unequipped accessories only, so equipped ones do
    /// not use up this capacity.
    /// </summary>
    public int AccessaryInvenCount;
    public float StaminaCooltime;
    public float GoldStaminaCooltime;
    public float SilverStaminaCooltime;
    public float BronzeStaminaCooltime;
    public int CashPaymentDaily;
    public int CashPaymentTime;
    public int PVPRank;
    public int PVPRewardCash;
    public int PVPRewardGold;
    public int PVPRewardStarCoin;

    public System.DateTime lastStaminaUpdateTime;
    public bool firstInAppBuy;

    /// <summary>
    /// These properties pass values straight to their private fields, with no clamping or range
    /// check, so negative values are stored as given.
    /// </summary>
    public int GameMoney {
        get {
            return gamegold;
        }
        set {
            gamegold = value;
        }
    }

    public int Stamina {
        get {
            return stamina;
        }
        set {
            stamina = value;
        }
    }

    public int GoldStamina {
        get {
            return goldstamina;
        }
        set {
            goldstamina = value;
        }
    }

    public int SilverStamina {
        get {
            return silverStamina;
        }
        set {
            silverStamina = value;
        }
    }

    public int BronzeStamina {
        get {
            return bronzestamina;
        }
        set {
            bronzestamina = value;
        }
    }

    //vip
    public UserVipInfo VipInfo;   
}

//=================class GogCharacterInven=============================
//게임에 수집된 캐릭터의 정보를 관리하는 인벤토리
//=======================================================================
public class GogCharacterInven : Singleton<GogCharacterInven> {
    /// <summary>
    /// MAX_TEAM sizes the team dictionary array, and teams are addressed 1 to 3 elsewhere and
    /// turned into indexes 0 to 2.
    /// </summary>
    private enum info {
        MAX_TEAM = 3,
    }
    //유저가 들고 있는 캐릭터 리스트
    private Dictionary<int, GogCharacterInfo> m_listInvenCharacter = new Dictionary<int, GogCharacterInfo>();
    /// <summary>
    /// Keyed by CharacterListSN, the per-user serial, not by the table CharacterSN. The setter
    /// replaces the whole dictionary, and team dictionaries already built keep their old
    /// references.
    /// </summary>
    public Dictionary<int, GogCharacterInfo> DicInvenCharacter {
        get { return m_listInvenCharacter; }
        set { m_listInvenCharacter = value; }
    }

    /// <summary>
    /// Rebuilt from scratch on every CheckCurrentSpecialLink call, and holds each slot pair at most
    /// once.
    /// </summary>
    public List<SlotMatchingPair> mListSpecialLink = new List<SlotMatchingPair>();
    
    //유저가 들고 있는 소울 리스트
    private List<SoulInfo> m_listSoul = new List<SoulInfo>();
    public List<SoulInfo> ListSoul {
        get { return m_listSoul; }
        set { m_listSoul = value; }
    }
    
    //유저가 들고 있는 장신구 리스트
    public List<AccessaryInfo> m_listAccessary = new List<AccessaryInfo>();


    //팀
    Dictionary<int, GogCharacterInfo>[] m_TeamInfo = new Dictionary<int, GogCharacterInfo>[(int)GogCharacterInven.info.MAX_TEAM];
    //maxChar team Slot별 (탈것,남자,여자,애기) 각 몇개인지
    Dictionary<int, int[]> m_teamMatchingCount = new Dictionary<int, int[]>();
    //팀에 대한 리더 파일이름
    public string[] leaderFile = new string[3];

    /// <summary>
    /// The array slots exist from field initialization but stay null until here, so
    /// SetTeamCharacters can only run after Awake. DontDestroyOnLoad keeps the inventory alive
    /// across scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        for ( int i = 0; i < (int)GogCharacterInven.info.MAX_TEAM; i++ ) {
            m_TeamInfo[i] = new Dictionary<int, GogCharacterInfo>();
        }
    }

    //서버에서 데이터 받아오기 ==> 테스트용
    public void SetUserCharacterList()
    {
    }

    //서버에서 데이터 세팅
    public void SetTeamCharacters( int sn, int teamPos, int slotPos )
    {
        // teamPos is 1-based: team 1 uses index 0. A teamPos of 0 would index -1, which is why
        // LoadAndAddSingleCharacter only calls this for nonzero positions.
        int id = teamPos - 1;
        Dictionary<int, GogCharacterInfo> listTeamChars = m_TeamInfo[id];

        // The character must already be in the inventory; LoadAndAddSingleCharacter adds it just
        // before calling this. Its team and slot are written onto the stored object itself.
        GogCharacterInfo ginfo = GetCharacter(sn);
        ginfo.m_CharacterUpdateData.teamPos = teamPos;
        ginfo.m_CharacterUpdateData.SlotPos = slotPos;

        // Only this team's slot is replaced. Whatever entry this character had in another team or
        // slot dictionary is left in place.
        if ( listTeamChars.ContainsKey(slotPos) ) {
            listTeamChars.Remove(slotPos);
        }

        listTeamChars[slotPos] = ginfo;
    }

    /// <summary>
    /// TeamID is compared with the 1-based teamPos, not a 0-based index. The result is a new
    /// dictionary keyed by list serial, not slot, and it is built from each character's teamPos
    /// rather than from m_TeamInfo.
    /// </summary>
    public Dictionary<int, GogCharacterInfo> GetTeamCharacters( int TeamID )
    {
        Dictionary<int, GogCharacterInfo> listTemp = new Dictionary<int, GogCharacterInfo>();

        // An empty inventory or a team with no members yields an empty dictionary, never null. The
        // values are the same objects held in the inventory, so changes to them are shared.
        foreach ( KeyValuePair<int, GogCharacterInfo> pair in m_listInvenCharacter ) {
            if ( pair.Value.m_CharacterUpdateData.teamPos == TeamID ) {
                listTemp.Add(pair.Key, pair.Value);
            }
        }

        return listTemp;
    }

    //게임 시작에 필요한 데이터 넘기기 ==> 씬넘어갈 때마다 초기화식으로 불러주기식으로 가져와야한다
    public void InitGameTeamCharacter()
    {
    }

    //수집 캐릭터 리스트에 추가 하기(캐릭터 리스트 아이디, 캐릭터 정보)
    public void AddCharacter( int CharacterListSn, GogCharacterInfo info )
    {
        // Duplicate list serials are ignored: the entry already stored is kept and the new object
        // is dropped.
        if ( m_listInvenCharacter.ContainsKey(CharacterListSn) ) {
            return;
        }
        m_listInvenCharacter.Add(CharacterListSn, info);
    }

    //캐릭터 삭제 ==> 소울 강화로 소모 되었을 때
    public void RemoveCharacter( int CharacterListSn )
    {
        // Removing a serial that is absent does nothing.
        if ( m_listInvenCharacter.ContainsKey(CharacterListSn) ) {
            m_listInvenCharacter.Remove(CharacterListSn);
        }
    }

    //수집한 캐릭터 인스턴스 얻기
    public GogCharacterInfo GetCharacter( int CharacterListSn )
    {
        // Returns null for an unknown serial, so callers that dereference the result need the
        // character to be present.
        if ( m_listInvenCharacter.ContainsKey(CharacterListSn) == false ) {
            return null;
        }

        return m_listInvenCharacter[CharacterListSn];
    }

    //캐릭터 타입으로 캐릭터 찾음 ==> 수집한 캐릭터(팀상관없음)
    public GogCharacterInfo GetCharacterOfEvolType( int evolutionType )
    {
        // Returns the first character in dictionary enumeration order whose evolution type
        // matches. When several match, which one comes first is not fixed by Dictionary.
        foreach ( GogCharacterInfo ginfo in m_listInvenCharacter.Values ) {
            if ( ginfo.m_GogCharacterBase.EvolutionType == evolutionType ) {
                return ginfo;
            }
        }

        return null;
    }

    //기본 캐릭터 정보 테이블에서 그대로 가져오기
    public GogCharacterBase GetCharacterBaseOfEvolTypeDef( int evolutionType, int star )
    {
        GogCharacterBase baseInfo = null;

        // Reads the table directly by evolution type and star, without looking at the inventory.
        baseInfo = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(evolutionType, star);

        return baseInfo;
    }

    //캐릭터 데이터 로드 ==> 서버에서 가져온 데이터 셋
    public GogCharacterInfo LoadAndAddSingleCharacter( JsonData CharJsonData )
    {
        // A null payload adds nothing and returns null.
        if ( CharJsonData == null ) {
            return null;
        }

        // Each field is read by key name with JsonUtil's safe getters. CharacterListSN becomes the
        // inventory key, and CharacterSN picks the table row below.
        int CharacterListSn = JsonUtil.GetSafeInt32(CharJsonData, "CharacterListSN");
        int CharacterSn = JsonUtil.GetSafeInt32(CharJsonData, "CharacterSN");
        string CharName = JsonUtil.GetSafeString(CharJsonData, "Name");
        string fileName = JsonUtil.GetSafeString(CharJsonData, "File");
        int level = JsonUtil.GetSafeInt32(CharJsonData, "Level");
        int curExp = JsonUtil.GetSafeInt32(CharJsonData, "CurExpPerLevel");
        int totalExp = JsonUtil.GetSafeInt32(CharJsonData, "TotalExpPerLevel");
        int star = JsonUtil.GetSafeInt32(CharJsonData, "Star");
        int evolutionType = JsonUtil.GetSafeInt32(CharJsonData, "EvolutionType");
        int charType = JsonUtil.GetSafeInt32(CharJsonData, "CharacterType");
        int statusType = JsonUtil.GetSafeInt32(CharJsonData, "StatusType");
        int maxHp = JsonUtil.GetSafeInt32(CharJsonData, "HP");	
        string mc = JsonUtil.GetSafeString(CharJsonData, "MC");
        int aiLevel = JsonUtil.GetSafeInt32(CharJsonData, "AILevel");
        int aiSpeed = JsonUtil.GetSafeInt32(CharJsonData, "AISpeed");
        int att_type = JsonUtil.GetSafeInt32(CharJsonData, "AttackType");
        int maxBullet = JsonUtil.GetSafeInt32(CharJsonData, "MaxBullet");
        float ddelay = JsonUtil.GetSafeFloat(CharJsonData, "ReloadBulletDelay");
        int maxMagazine = JsonUtil.GetSafeInt32(CharJsonData, "MaxMagazine");
        int power = JsonUtil.GetSafeInt32(CharJsonData, "Power");
        //power param
        float shotSpeed = JsonUtil.GetSafeFloat(CharJsonData, "ShotSpeed");
        int shotCount = JsonUtil.GetSafeInt32(CharJsonData, "PieceCount");	
        int shotRange = JsonUtil.GetSafeInt32(CharJsonData, "ShotRange"); //발사 가능 최대 범위
        float chargeSpeed = JsonUtil.GetSafeFloat(CharJsonData, "ChargeSpeed");
        float duration = JsonUtil.GetSafeFloat(CharJsonData, "Duration"); //총알 파워의 유지 시간

        int equip_Top = JsonUtil.GetSafeInt32(CharJsonData, "Equip_Top");
        int equip_Left = JsonUtil.GetSafeInt32(CharJsonData, "Equip_Left");
        int equip_Right = JsonUtil.GetSafeInt32(CharJsonData, "Equip_Right");
        int enchantLevel = JsonUtil.GetSafeInt32(CharJsonData, "EnchantLevel");
        int enchantRate = JsonUtil.GetSafeInt32(CharJsonData, "EnchantBonusRate");

        //팀
        int teamPos = JsonUtil.GetSafeInt32(CharJsonData, "TeamPos");
        // TeamPos 0 means the character is not on any team. SlotPos 0 marks the team leader.
        int slotPos = JsonUtil.GetSafeInt32(CharJsonData, "SlotPos");

        //캐릭터 인스턴스 생성
        GogCharacterInfo info = new GogCharacterInfo();
        //캐릭터 기본 고정 정보
        info.m_GogCharacterBase = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(CharacterSn);
        // These server values are written onto the object returned by
        // GetCharacterTable(CharacterSn), overriding the table fields of the same name.
        info.m_GogCharacterBase.CharacterSN = CharacterSn;
        info.m_GogCharacterBase.Name = CharName;
        info.m_GogCharacterBase.FileName = fileName;
        info.m_GogCharacterBase.Star = star;
        info.m_GogCharacterBase.EvolutionType = evolutionType;
        info.m_GogCharacterBase.CharacterType = (GogCharacterBase.CHAR_TYPE)charType;
        info.m_GogCharacterBase.StatusType = (GogCharacterBase.STATUS_TYPE)statusType;
        info.m_GogCharacterBase.MC = mc;
        info.m_GogCharacterBase.AILevel = aiLevel;
        info.m_GogCharacterBase.AISpeed = aiSpeed;
        info.m_GogCharacterBase.AttType = (GogCharacterBase.ATT_TYPE)att_type;
        info.m_GogCharacterBase.MaxMagazine = maxMagazine;
        info.m_GogCharacterBase.PieceCount = shotCount;
        info.m_GogCharacterBase.ShotRange = shotRange;
        //유저가 수집한 캐릭터 정보
        info.m_CharacterUpdateData.CharacterListSN = CharacterListSn;
        info.m_CharacterUpdateData.Level = level;
        info.m_CharacterUpdateData.CurExpPerLevel = curExp;
        info.m_CharacterUpdateData.TotalExpPerLevel = totalExp;
        //장신구
        info.m_CharacterUpdateData.equip_Left = equip_Left;
        info.m_CharacterUpdateData.equip_Right = equip_Right;
        info.m_CharacterUpdateData.equip_Top = equip_Top;
        info.m_CharacterUpdateData.EnchantLevel = enchantLevel;
        info.m_CharacterUpdateData.EnchantBonusRate = enchantRate;

        // Six accessory slots, E0 to E5, each read from its own nested JSON object with the same
        // three keys.
        JsonData accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E0");
        info.m_CharacterUpdateData.E0.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E0.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E0.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");

        accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E1");
        info.m_CharacterUpdateData.E1.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E1.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E1.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");

        accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E2");
        info.m_CharacterUpdateData.E2.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E2.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E2.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");

        accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E3");
        info.m_CharacterUpdateData.E3.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E3.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E3.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");

        accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E4");
        info.m_CharacterUpdateData.E4.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E4.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E4.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");
        
        accessorysJsonData = JsonUtil.GetSafeJsonObj(CharJsonData, "E5");
        info.m_CharacterUpdateData.E5.AccessaryListSN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessaryListSN");
        info.m_CharacterUpdateData.E5.AccessarySN = JsonUtil.GetSafeInt32(accessorysJsonData, "AccessarySN");
        info.m_CharacterUpdateData.E5.EnchantLevel = JsonUtil.GetSafeInt32(accessorysJsonData, "EnchantLevel");

        //현재 레벨에 따른 캐릭터 진화 능력치
        info.m_GogLevelUpdateData.MaxHP = maxHp;
        info.m_GogLevelUpdateData.MaxBullet = maxBullet;
        info.m_GogLevelUpdateData.ReloadBulletDelay = ddelay;

        //power param
        info.m_GogLevelUpdateData.Power = power;
        info.m_GogLevelUpdateData.ShotSpeed = shotSpeed;
        info.m_GogLevelUpdateData.ChargeSpeed = chargeSpeed;
        info.m_GogLevelUpdateData.Duration = duration;

        // If this list serial is already present, AddCharacter keeps the old entry. The team
        // placement below then acts on that stored object, while the object returned is the newly
        // built one.
        AddCharacter(CharacterListSn, info);

        //팀
        if ( teamPos != 0 ) {
            // For example, TeamPos 2 and SlotPos 0 put the character in m_TeamInfo[1] at key 0 and
            // set leaderFile[1] to its file name. Any TeamPos above 3 would fall outside both
            // arrays.
            SetTeamCharacters(CharacterListSn, teamPos, slotPos);
            if ( slotPos == 0 ) {
                leaderFile[teamPos - 1] = info.m_GogCharacterBase.FileName;
            }
        }
        return info;
    }

    //=========================유저 소유 장신구 리스트 로드,추가,제거,카운트=====================
    public void LoadAccessaryList( JsonData accessary_list )
    {
        // A null list is logged and skipped, leaving the current accessories as they are.
        if ( accessary_list == null ) {
            Debug.LogWarning("accessary_list is null");
            return;
        }

        // Appends without clearing, so calling this twice duplicates every entry.
        // LoadVIPAccessaryList clears first instead.
        for ( int i=0; i<accessary_list.Count; ++i ) {
            AccessaryInfo tempAcc = new AccessaryInfo();
            tempAcc.ListSN = JsonUtil.GetSafeInt32(accessary_list[i], "AccessaryListSN");
            tempAcc.AccessarySN = JsonUtil.GetSafeInt32(accessary_list[i], "AccessarySN");
            string boolVal = JsonUtil.GetSafeString(accessary_list[i], "IsEquip");
            // IsEquip is true only for exactly "Y", compared case-sensitively; "y", "N" or an
            // empty string all give false.
            tempAcc.IsEquip = (string.Compare(boolVal, "Y") == 0);

            m_listAccessary.Add(tempAcc);
        }
    }
    //로그인 이후 VIP 정보를 한번 더 업데이트한다.
    public void LoadVIPAccessaryList( JsonData accessary_list )
    {
        if ( accessary_list == null ) {
            Debug.LogWarning("accessary_list is null");
            return;
        }
        
        // Clearing first makes this a full replacement of the list, unlike LoadAccessaryList.
        m_listAccessary.Clear();
        for ( int i=0; i<accessary_list.Count; ++i ) {
            AccessaryInfo tempAcc = new AccessaryInfo();
            tempAcc.ListSN = JsonUtil.GetSafeInt32(accessary_list[i], "AccessaryListSN");
            tempAcc.AccessarySN = JsonUtil.GetSafeInt32(accessary_list[i], "AccessarySN");
            string boolVal = JsonUtil.GetSafeString(accessary_list[i], "IsEquip");
            tempAcc.IsEquip = (string.Compare(boolVal, "Y") == 0);

            m_listAccessary.Add(tempAcc);
        }
    }

    /// <summary>
    /// Adds every item with no duplicate check on ListSN.
    /// </summary>
    public void AddAccessaryList( List<AccessaryInfo> listAcc ) {
        foreach ( AccessaryInfo acc in listAcc ) {
            m_listAccessary.Add(acc);
        }
    }

    public void AddAccessary( AccessaryInfo acc ) {
        m_listAccessary.Add(acc);
    }

    public void RemoveAccessary( int listSN ) {
        // Removes only the first accessory with this list serial. The break right after Remove is
        // required, because continuing a foreach over a List that was just changed throws
        // InvalidOperationException.
        foreach ( AccessaryInfo info in m_listAccessary ) {
            if ( info.ListSN == listSN ) {
                m_listAccessary.Remove(info);
                break;
            }
        }
    }

    /// <summary>
    /// 다른 사용자에 의해 장착,탈착되어 처리에 에러가 발생할 경우 처리를 대비한 인벤에서의 실제 데이터 얻기
    /// </summary>
    /// <param name="listSN"></param>
    /// <returns></returns>
    public AccessaryInfo GetAccessaryInstance( int listSN ) {
        // Linear search by list serial that returns the stored instance itself, or null when none
        // matches.
        foreach ( AccessaryInfo info in m_listAccessary ) {
            if ( info.ListSN == listSN ) {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Only unequipped accessories are counted. For example, 12 owned with 3 equipped gives 9.
    /// </summary>
    public int CountUnEquippedAccessary() {
        int count = 0;

        foreach ( AccessaryInfo acc in m_listAccessary ) {
            if ( acc.IsEquip == false ) {
                ++count;
            }
        }

        return count;
    }
    //==============================================================================

    //========================유저 소유 소울 로드,추가,제거====================================
    public void RemoveSoul( int soulListSN ) {
        // Same single-removal rule as RemoveAccessary: the break after Remove keeps the enumerator
        // from running on a changed list.
        foreach ( SoulInfo info in m_listSoul ) {
            if ( info. ListSN == soulListSN ) {
                m_listSoul.Remove(info);
                break;
            }
        }
    }

    /// <summary>
    /// Removes by reference equality unless SoulInfo overrides Equals; only the first occurrence is
    /// removed.
    /// </summary>
    public void RemoveSoul( SoulInfo soul ) {
        m_listSoul.Remove(soul);
    }

    public void AddSoul( SoulInfo soul ) {
        m_listSoul.Add(soul);
    }
    /// <summary>
    /// Adds every soul with no duplicate check.
    /// </summary>
    public void AddSoul( List<SoulInfo> listSoul ) {
        foreach ( SoulInfo soul in listSoul ) {
            m_listSoul.Add(soul);
        }
    }

    /// <summary>
    /// Returns the first soul with this list serial, or null.
    /// </summary>
    public SoulInfo GetSoulInfo( int soulListSN ) {
        foreach ( SoulInfo info in m_listSoul ) {
            if ( soulListSN == info.ListSN ) {
                return info;
            }
        }

        return null;
    }
    //==============================================================================


    //============================인벤공간이 차 있는지 체크============================
    public bool SoulInvenIsFull() {
        // Full when the count has reached the capacity. With a capacity of 20, 20 souls gives true
        // and 19 gives false.
        return Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount <= m_listSoul.Count;
    }

    public bool AccessaryInvenIsFull() {
        // Equipped accessories are left out, so with a capacity of 10, owning 12 with 3 equipped
        // gives 9 unequipped and the inventory is not full.
        return Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount <= CountUnEquippedAccessary();
    }
    //==============================================================================

    public void CheckCurrentSpecialLink() {
        // Every run starts from an empty state: the global pair list here and each character's
        // listSpMatching in the loop below. Repeated calls therefore do not pile up stale links.
        mListSpecialLink.Clear();

        // This goes through the singleton instance, which is this same object when only one
        // instance exists.
        Dictionary<int, GogCharacterInfo> dicCharacter = Singleton<GogCharacterInven>.Instance.DicInvenCharacter;
        // clear all
        foreach ( GogCharacterInfo info in dicCharacter.Values ) {
            info.m_CharacterUpdateData.listSpMatching.Clear();
        }

        // reset set current team - Link 개념
        foreach ( KeyValuePair<int,SpecialLinkInfo> pair in Singleton<Tablesmanager>.Instance.m_SpLinkTableManager.mSpLinkList ) {
            // Only sizes 2, 3 and 7 are handled; table entries of any other size produce no links.
            // Every branch considers only characters with teamPos 1.
            int size = pair.Value.Size();

            // Only the first team-1 character with type C1 is tried, because of the break below,
            // paired with the first team-1 character of type C2. If either is missing, or the two
            // slots are not adjacent, nothing is added.
            if ( size == 2 ) {
                GogCharacterInfo link1 = null;
                GogCharacterInfo link2 = null;
                foreach ( GogCharacterInfo info in dicCharacter.Values ) {
                    if ( info.m_CharacterUpdateData.teamPos != 1 ) {
                        continue;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C1 ) {
                        link1 = info;
                        foreach ( GogCharacterInfo info2 in dicCharacter.Values ) {
                            if ( info2.m_CharacterUpdateData.teamPos != 1 ) {
                                continue;
                            }
                            if ( info2.m_GogCharacterBase.EvolutionType == pair.Value.C2 ) {
                                link2 = info2;                                
                                break;
                            }
                        }   // end foreach

                        // On success, both characters record the link serial and the slot pair
                        // joins mListSpecialLink. For example, slots 0 and 4 are adjacent through
                        // the center, but slots 2 and 5 are not.
                        if ( link1 != null && link2 != null ) {
                            if ( IsAdjacentSlot( link1, link2 ) == true ) {
                                link1.m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);
                                link2.m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);
                                AddToListSpecialLink( link1, link2 );
                            }
                        }
                        break;
                    }
                } // end foreach
            }
            else if ( size == 3 ) {
                GogCharacterInfo link1 = null;
                GogCharacterInfo link2 = null;
                GogCharacterInfo link3 = null;
                foreach ( GogCharacterInfo info in dicCharacter.Values ) {
                    if ( info.m_CharacterUpdateData.teamPos != 1 ) {
                        continue;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C1 ) {
                        link1 = info;
                        foreach ( GogCharacterInfo info2 in dicCharacter.Values ) {
                            if ( info2.m_CharacterUpdateData.teamPos != 1 ) {
                                continue;
                            }
                            if ( info2.m_GogCharacterBase.EvolutionType == pair.Value.C2 ) {
                                link2 = info2;                                

                                foreach ( GogCharacterInfo info3 in dicCharacter.Values ) {
                                    if ( info3.m_CharacterUpdateData.teamPos != 1 ) {
                                        continue;
                                    }
                                    if ( info3.m_GogCharacterBase.EvolutionType == pair.Value.C3 ) {
                                        link3 = info3;
                                        int linkCount = 0; // 3 link 관계에서 2 링크 상태이면 특성 발효
                                        if ( IsAdjacentSlot( link1, link2 ) == true ) {
                                            ++linkCount;
                                        }
                                        if ( IsAdjacentSlot( link2, link3) == true ) {
                                            ++linkCount;
                                        }
                                        if ( IsAdjacentSlot( link3, link1 ) == true ) {
                                            ++linkCount;
                                        }
                                        if ( linkCount >= 2 ) {
                                            link1.m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);
                                            link2.m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);
                                            link3.m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);
                                            // All three pairs are passed on even when one of them
                                            // is not adjacent. AddToListSpecialLink adds no pair
                                            // for non-adjacent slots, so only the adjacent pairs
                                            // appear.
                                            AddToListSpecialLink( link1, link2 );
                                            AddToListSpecialLink( link2, link3 );
                                            AddToListSpecialLink( link3, link1 );
                                        }
                                        break;
                                    }
                                }   // end foreach

                                break;
                            }
                        }   // end foreach inner

                        break;
                    }
                }   // end foreach outer
            }
            else if ( size == 7 ) {
                // Keyed by SlotPos, and it takes every team-1 character, not only those that
                // match. Two team-1 characters sharing a slot would make Add throw on the
                // duplicate key.
                Dictionary<int, GogCharacterInfo> linkInfoList = new Dictionary<int, GogCharacterInfo>();
                int matchCount = 0;
                foreach ( GogCharacterInfo info in dicCharacter.Values ) {
                    if ( info.m_CharacterUpdateData.teamPos != 1 ) {
                        continue;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C1 ) {
                        // One character can add to the count more than once if several of C1 to C7
                        // share its evolution type. The link fires only when the total equals
                        // exactly 7.
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C2 ) {
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C3 ) {
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C4 ) {
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C5 ) {
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C6 ) {
                        ++matchCount;
                    }
                    if ( info.m_GogCharacterBase.EvolutionType == pair.Value.C7 ) {
                        ++matchCount;
                    }

                    linkInfoList.Add( info.m_CharacterUpdateData.SlotPos, info);
                }

                if ( matchCount == size ) {
                    
                    // Indexes the dictionary by i, so it relies on slots 0 to Count-1 all being
                    // present. With seven characters in slots 0 to 6, this adds hub pairs 0-1
                    // through 0-6 and ring pairs 1-2, 2-3, 3-4, 4-5, 5-6 and 6-1, twelve pairs in
                    // all.
                    for ( int i = 0; i < linkInfoList.Count; ++i ) {
                        // slot 순서는 0/1/2/3/4/5/6의 순서이다.
                        linkInfoList[i].m_CharacterUpdateData.listSpMatching.Add(pair.Value.SpecialLinkSN);

                        //중간 시작 & 마지막 마무리
                        if ( i == linkInfoList.Count - 1 ) {
                            // The last slot closes the ring back to slot 1 and adds its own hub
                            // pair. Duplicates from earlier steps are dropped by the single-pair
                            // overload.
                            AddToListSpecialLink( linkInfoList[i], linkInfoList[1] );
                            AddToListSpecialLink( linkInfoList[0], linkInfoList[i] );
                        }
                        else {
                            if ( i > 0 ) {
                                AddToListSpecialLink( linkInfoList[0], linkInfoList[i] );
                            }
                            // 나 -> 다음 slot
                            AddToListSpecialLink( linkInfoList[i], linkInfoList[i+1] );
                        }
                    }
                }

            }
            
        }   // end foreach predefined special matching
    }

    // (1)0~6, (2)1~2, (3)1~6, (4)2~3, (5)3~4, (6)4~5, (7)5~6
    private bool IsAdjacentSlot( GogCharacterInfo charA, GogCharacterInfo charB ) {
        // Slot 0 is adjacent to every slot, including another slot 0. Slots 1 to 6 form a ring in
        // which 1 and 6 are neighbours. For example, slotA 3 is adjacent to 2 and 4 only, and
        // slotA 6 to 1 and 5.
        int slotA = charA.m_CharacterUpdateData.SlotPos;
        int slotB = charB.m_CharacterUpdateData.SlotPos;

        // 0 ~ 1 ~ 6 관계
        if ( slotA == 0 || slotB == 0 ) {
            return true;
        }
        // 1 ~ 2 ~ 3 ~ 4 ~ 5 ~ 6 ~ 1 관계
        // slot 1
        if ( slotA == 1 ) {
            return ( ( slotB == 2) || (slotB == 6) );
        }
        // slot 6
        if ( slotA == 6 ) {
            return ( ( slotB == 1 ) || (slotB == 5 ) );
        }
        
        // For slots 2 to 5, adjacency is a difference of one in either direction. The result
        // agrees when A and B are swapped.
        return ( ( slotB == (slotA + 1) ) || (slotB == (slotA - 1) ) );
    }

    /// <summary>
    /// (1)0~6, (2)1~2, (3)1~6, (4)2~3, (5)3~4, (6)4~5, (7)5~6
    /// </summary>
    /// <param name="charA"></param>
    /// <param name="charB"></param>
    private void AddToListSpecialLink( GogCharacterInfo charA, GogCharacterInfo charB ) {
        // Maps an unordered slot pair to its SlotMatchingPair, so (2,3) and (3,2) both give M_23.
        // When one slot is 0 the hub switch handles it, and the ring switch below then matches
        // nothing, because no ring case tests for 0. Non-adjacent pairs such as (2,5) add nothing.
        int slotA = charA.m_CharacterUpdateData.SlotPos;
        int slotB = charB.m_CharacterUpdateData.SlotPos;

        // 0 ~ 1 ~ 6 관계
        if ( slotA == 0 ) {
            switch ( slotB ) {
            case 1:
				AddToListSpecialLink( SlotMatchingPair.M_01 );
                break;
            case 2:
				AddToListSpecialLink( SlotMatchingPair.M_02 );
                break;
            case 3:
                AddToListSpecialLink( SlotMatchingPair.M_03 );
                break;
            case 4:
                AddToListSpecialLink( SlotMatchingPair.M_04 );
                break;
            case 5:
                AddToListSpecialLink( SlotMatchingPair.M_05 );
                break;
            case 6:
                AddToListSpecialLink( SlotMatchingPair.M_06 );
                break;
            }
        }
        else if ( slotB == 0 ) {
            switch ( slotA ) {
            case 1:
				AddToListSpecialLink( SlotMatchingPair.M_01 );
                break;
            case 2:
				AddToListSpecialLink( SlotMatchingPair.M_02 );
                break;
            case 3:
                AddToListSpecialLink( SlotMatchingPair.M_03 );
                break;
            case 4:
                AddToListSpecialLink( SlotMatchingPair.M_04 );
                break;
            case 5:
                AddToListSpecialLink( SlotMatchingPair.M_05 );
                break;
            case 6:
                AddToListSpecialLink( SlotMatchingPair.M_06 );
                break;
            }
        }

        // 1 ~ 2 ~ 3 ~ 4 ~ 5 ~ 6 ~ 1 관계
        switch ( slotA ) {
        case 1:
            if ( slotB == 2 ) {
                AddToListSpecialLink( SlotMatchingPair.M_12 );
            }
            else if ( slotB == 6 ) {
                AddToListSpecialLink( SlotMatchingPair.M_61 );
            }
            break;
        case 2:
            if ( slotB == 3 ) {
                AddToListSpecialLink( SlotMatchingPair.M_23 );
            }
            else if ( slotB == 1 ) {
                AddToListSpecialLink( SlotMatchingPair.M_12 );
            }
            break;
        case 3:
            if ( slotB == 4 ) {
                AddToListSpecialLink( SlotMatchingPair.M_34 );
            }
            else if ( slotB == 2 ) {
                AddToListSpecialLink( SlotMatchingPair.M_23 );
            }
            break;
        case 4:
            if ( slotB == 5 ) {
                AddToListSpecialLink( SlotMatchingPair.M_45 );
            }
            else if ( slotB == 3 ) {
                AddToListSpecialLink( SlotMatchingPair.M_34 );
            }
            break;
        case 5:
            if ( slotB == 6 ) {
                AddToListSpecialLink( SlotMatchingPair.M_56 );
            }
            else if ( slotB == 4 ) {
                AddToListSpecialLink( SlotMatchingPair.M_45 );
            }
            break;
        case 6:
            if ( slotB == 1 ) {
                AddToListSpecialLink( SlotMatchingPair.M_61 );
            }
            else if ( slotB == 5 ) {
                AddToListSpecialLink( SlotMatchingPair.M_56 );
            }
            break;
        }
    }

    // 이미 존재 하면 넣지 말 것
	private void AddToListSpecialLink( SlotMatchingPair link )
	{
        // Keeps mListSpecialLink free of duplicates. This is what makes the overlapping calls in
        // the size-3 and size-7 branches safe to repeat.
        if ( mListSpecialLink.Contains(link) == false ) {
            mListSpecialLink.Add( link );
        }
    }

    //현재 팀에 대한 매칭 카운트 정보 세팅(StageTeamInfoManager에서 세팅)
    public void SetMatchCount( int teamSlot, int[] matchCount ) {
        // Team slot 0 is never stored.
        if ( teamSlot == 0 ) {
            return;
        }

        // Stores the caller's array reference, not a copy, so later changes the caller makes to
        // that array are visible through GetMatchCount.
        if ( m_teamMatchingCount.ContainsKey(teamSlot) ) {
            m_teamMatchingCount[teamSlot] = matchCount;
        }
        else {
            m_teamMatchingCount.Add( teamSlot, matchCount );
        }
    }

    //현재 팀에 대한 매칭 카운트 정보 가져오기 ==> BattleModeUI에서 사용
    public int[] GetMatchCount( int teamSlot ) {
        // Team slot 0 returns null, not an array, so callers must check for it.
        if ( teamSlot == 0 ) {
            return null;
        }

        if ( m_teamMatchingCount.ContainsKey(teamSlot) ) {
            return m_teamMatchingCount[teamSlot];
        }

        // An unknown team gets a new all-zero array of four entries that is not stored, so writing
        // into it changes nothing here.
        return new int[4];
    }

    //현재 전투 시작 팀일때 체력을 얻기 위함
    public int GetFinalTeamHP( int teamIdx ) {
        // teamIdx is matched against the 1-based teamPos, as in GetTeamCharacters. A team with no
        // members gives 0.
        Dictionary<int, GogCharacterInfo> listChar = GetTeamCharacters( teamIdx );
        int teamHP = 0;
        if ( listChar.Count > 0 ) {
            foreach ( KeyValuePair<int, GogCharacterInfo> pair in listChar ) {
                // A fresh GogCharacterAct per character supplies FinalStat, and each MaxHP is
                // summed. For example, members with 120 and 80 give 200.
                GogCharacterAct charBase = new GogCharacterAct();
                charBase.SetGogCharacterInfo(pair.Value);
                teamHP += charBase.FinalStat().MaxHP;
            }
        }

        return teamHP;
    }
}
