/*
 * Keeps four product catalogs parsed from one "buy_item_info" JSON object: plain game goods,
 * in-app cash goods, gacha shop goods, and branch goods merged from four sub-arrays. LoadAllTables
 * clears and refills each dictionary. LoadCoolTime must run after it, because it only overwrites
 * BuyCooltime on gacha rows that are already present. Runtime state lives in the stored entry
 * objects: the setters change bonus rates and cooltimes in place, and ShopItemCooltimeCheck counts
 * gacha cooltimes down once a minute. GetGameGoods and its two wrappers give filtered views of the
 * game goods by ItemType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * 구매정보 시트.
 * BuyItemInfo		시트 - 아이템버튼직접구매	Sheet1
 * InAppItemInfo	시트 - 아이템버튼직접구매	Sheet1
 * ShopItemInfo		시트 - 가차구매	Sheet1
 * BranchItemInfo	시트 - 게임내지점구매	Sheet1
 */
 
public class BuyTableManager
{
    /// <summary>
    /// Keyed by the entry's own ItemSN, so each key always equals the ItemSN inside its value.
    /// </summary>
    public Dictionary<int, BuyItemInfo> mGameGoodsList = new Dictionary<int, BuyItemInfo>();
    /// <summary>
    /// Holds only in-app rows whose ItemType is 2 or less, because LoadAllTables skips the rest.
    /// </summary>
    public Dictionary<int, InAppItemInfo> mCashGoodsList = new Dictionary<int, InAppItemInfo>();
    /// <summary>
    /// Keyed by ShopItemSN. BuyCooltime in these entries is changed by LoadCoolTime, by
    /// SetFreeBuyCooltime_Gacha and by the minute countdown.
    /// </summary>
    public Dictionary<int, ShopItemInfo> mGachaGoodsList = new Dictionary<int, ShopItemInfo>();
    /// <summary>
    /// One dictionary for all four branch sub-arrays, keyed by BranchItemSN; an entry's type field
    /// records which sub-array it came from.
    /// </summary>
    public Dictionary<int, BranchItemInfo> mBranchGoodsList = new Dictionary<int, BranchItemInfo>();

    private Dictionary<string, ShopItemInfo> dicCooltimeItems = new Dictionary<string, ShopItemInfo>();

    public class BuyItemInfo
    {
        public int ItemSN;//인덱스
        public string ItemName;//상품명
        public int ItemType;//상품종류
        public int BuyType;//구매화폐종류
        public int BuyPrice;//가격
        public int ProductCount;//아이템개수
        public int BonusCount;//보너스개수
        public int BonusMinRate;//보너스가 붙을수 있는 최소확률
        public int BonusMaxRate;//보너스가 붙을수 있는 최대확률
        public int UserBonusRate;
    }

    public class InAppItemInfo
    {
        public int ItemSN;//인덱스
        public string ItemName;//상품명
        public int ItemType;//상품종류
        public int BuyPrice_KR;//한국원 가격
        public float BuyPrice_US;//달러가격
        public int ProductCount;//아이템개수
        public int BonusCount;//보너스개수
        public int VipPoint;
    }

    public class ShopItemInfo
    {
        public int ShopItemSN;//인덱스
        public string ItemName;//상품명
        /// <summary>
        /// ShopItemCooltimeCheck lowers this by one per pass while it is above zero. A value of 0
        /// at load time adds one to the store's free-item counter.
        /// </summary>
        public int BuyCooltime;//구매 쿨타임
        /// <summary>
        /// A negative value exempts the row from the countdown; only a value above zero lets
        /// LoadCoolTime reload BuyCooltime.
        /// </summary>
        public int MaxBuyCooltime;//구매 쿨타임
        public int ItemType;//상품종류
        public int BuyType;//구매화폐종류
        public int BuyPrice;//가격
        public int MinStar;//뽑히수있는최소성급
        public int MaxStar;//뽑히수있는최대성급
        public int ProductCount;//기본상품수
        public int BonusStar;//확률업이되는성급
        public int BonusCount;//보너스개수
        public int BonusMinRate;//보너스가 붙을수 있는 최소확률
        public int BonusMaxRate;//보너스가 붙을수 있는 최대확률
        public int UserBonusRate;
    }

    public class BranchItemInfo
    {
        public int BranchItemSN;
        public int ItemType;
        public int ItemSN;
        public string ItemName;
        public int BuyType;
        public int BuyPrice;
        public BranchType type;
    }

    public enum GameGoodsType
    {
        GOLD = 0,
        AP = 1,
        SPECIAL = 2,
    }

	public enum BranchType : int
	{
		INFINITE = 0,
        PVP = 1,
        RESCUE = 2,
        PILLAGE = 3,
	}

    /// <summary>
    /// Builds a new dictionary on each call by scanning every game good. GOLD keeps ItemType 2, AP
    /// keeps 1, and SPECIAL keeps 3, 4 and 5; any other ItemType belongs to no group. Example: rows
    /// with ItemType 1, 2 and 4 give one row each to AP, GOLD and SPECIAL. The container is new,
    /// but its values are the same entry objects that mGameGoodsList holds.
    /// </summary>
    public Dictionary<int, BuyItemInfo> GetGameGoods(GameGoodsType itemType)
    {
        Dictionary<int, BuyItemInfo> temp = new Dictionary<int, BuyItemInfo>();

        foreach ( KeyValuePair<int, BuyItemInfo> item in mGameGoodsList )
        {
            if (itemType == GameGoodsType.GOLD)
            {
                if ( item.Value.ItemType == 2 )
                    temp.Add(item.Value.ItemSN, item.Value);
            }
            else if (itemType == GameGoodsType.AP)
            {
                if ( item.Value.ItemType == 1 )
                    temp.Add(item.Value.ItemSN, item.Value);
            }
            else if (itemType == GameGoodsType.SPECIAL)
            {
                if ( item.Value.ItemType == 3 ||
                     item.Value.ItemType == 4 ||
                     item.Value.ItemType == 5 )
                    temp.Add(item.Value.ItemSN, item.Value);
            }
        }

        return temp;
    }

    /// <summary>
    /// Rebuilds the GOLD view on every call and then indexes it; an ItemSN that is absent or not in
    /// the GOLD group throws KeyNotFoundException.
    /// </summary>
    public BuyItemInfo GetGoodsInfo_GameMoney(int nItemSN)
    {
        return GetGameGoods(GameGoodsType.GOLD)[nItemSN];
    }

    /// <summary>
    /// Same lookup against the AP group, so an ItemSN outside that group also throws
    /// KeyNotFoundException.
    /// </summary>
    public BuyItemInfo GetGoodsInfo_AP(int nItemSN)
    {
        return GetGameGoods(GameGoodsType.AP)[nItemSN];
    }
    
    /// <summary>
    /// Writes straight into the stored entry; the indexer throws KeyNotFoundException for an
    /// unknown ItemSN.
    /// </summary>
    public void SetUserBonusRate_Normal( int nItemSN, int userBonusRate )
    {
        mGameGoodsList[nItemSN].UserBonusRate = userBonusRate;
    }

    public void SetUserBonusRate_Gacha( int nItemSN, int userBonusRate )
    {
        mGachaGoodsList[nItemSN].UserBonusRate = userBonusRate;
    }

    /// <summary>
    /// Replaces the remaining cooltime that ShopItemCooltimeCheck counts down; an unknown
    /// ShopItemSN throws KeyNotFoundException.
    /// </summary>
    public void SetFreeBuyCooltime_Gacha( int nItemSN, int buyCooltime )
    {
        mGachaGoodsList[nItemSN].BuyCooltime = buyCooltime;
    }


    public void LoadAllTables(LitJson.JsonData JsonData)
    {
        // A null argument returns before any list is cleared, so the previous catalogs stay in
        // place.
        if ( JsonData == null )
            return;

        mGameGoodsList.Clear();

        // All four sections below are read from this one node.
        LitJson.JsonData node = JsonUtil.GetSafeJsonObj(JsonData, "buy_item_info");

        LitJson.JsonData node_BuyItemInfo = JsonUtil.GetSafeJsonObj(node, "BuyItemInfo");
        for ( int i = 0; i < node_BuyItemInfo.Count; i++ )
        {
            BuyTableManager.BuyItemInfo temp = new BuyItemInfo();
            temp.ItemSN = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_BuyItemInfo[i], "ItemName");
            temp.ItemType = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "ItemType");
            temp.BuyType = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "BuyPrice");
            temp.ProductCount = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "ProductCount");
            temp.BonusCount = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "BonusCount");
            temp.BonusMinRate = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "BonusMinRate");
            temp.BonusMaxRate = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "BonusMaxRate");
            temp.UserBonusRate = JsonUtil.GetSafeInt32(node_BuyItemInfo[i], "UserBonusRate");
            // A repeated ItemSN makes Add throw ArgumentException, which aborts the rest of the
            // load. Catalogs later in this method keep their old contents, because each one is
            // cleared only when its own section starts.
            mGameGoodsList.Add(temp.ItemSN, temp);
        }

        mCashGoodsList.Clear();

        LitJson.JsonData node_IninAppItemInfo = JsonUtil.GetSafeJsonObj(node, "InAppItemInfo");

        for ( int i = 0; i < node_IninAppItemInfo.Count; i++ )
        {
            InAppItemInfo temp = new InAppItemInfo();
            temp.ItemSN = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_IninAppItemInfo[i], "ItemName");
            temp.ItemType = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "ItemType");
            temp.BuyPrice_KR = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "BuyPrice_KR");
            temp.BuyPrice_US = JsonUtil.GetSafeFloat(node_IninAppItemInfo[i], "BuyPrice_US");
            temp.ProductCount = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "ProductCount");
            temp.BonusCount = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "BonusCount");
            temp.VipPoint = JsonUtil.GetSafeInt32(node_IninAppItemInfo[i], "VipPoint");

            // 임시적으로 1,2 만 표기
            if(temp.ItemType > 2)
                continue;
            
            // Only rows that passed the ItemType check above get here, so a skipped row's ItemSN
            // is never checked against the others.
            mCashGoodsList.Add(temp.ItemSN, temp);
        }

        
        mGachaGoodsList.Clear();

        LitJson.JsonData node_ShopItemInfo = JsonUtil.GetSafeJsonObj(node, "ShopItemInfo");

        for ( int i = 0; i < node_ShopItemInfo.Count; i++ )
        {
            ShopItemInfo temp = new ShopItemInfo();
            temp.ShopItemSN = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "ShopItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_ShopItemInfo[i], "ItemName");
            temp.BuyCooltime = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BuyCooltime");
			temp.MaxBuyCooltime = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "MaxBuyCooltime");
            temp.ItemType = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "ItemType");
            temp.BuyType = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BuyPrice");
            temp.MinStar = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "MinStar");
            temp.MaxStar = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "MaxStar");
            temp.ProductCount = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "ProductCount");
            temp.BonusStar = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BonusStar");
            temp.BonusCount = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BonusCount");
            temp.BonusMinRate = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BonusMinRate");
            temp.BonusMaxRate = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BonusMaxRate");
            temp.UserBonusRate = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "UserBonusRate");

            // A repeated ShopItemSN throws ArgumentException before that row's free-item counting
            // below runs.
            mGachaGoodsList.Add(temp.ShopItemSN, temp);
			
			// A row with no cooltime adds one to the lobby store's free-item counter. This method
			// only adds to the counter and never resets it, so a second LoadAllTables call counts
			// the same rows again. With no lobby or store, the row is still loaded but is not
			// counted.
			if ( temp.BuyCooltime == 0 )
			{
				LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
				if ( lobbyManager != null && lobbyManager.lobbyStore != null )
				{
					lobbyManager.lobbyStore.cntFreeBuyItem++;
				}
			}
        }

        // Cleared once and then filled from four sub-arrays in turn, so BranchItemSN must be
        // unique across all of them or Add throws ArgumentException.
        mBranchGoodsList.Clear();

        LitJson.JsonData node_BranchItemInfo = JsonUtil.GetSafeJsonObj(node, "BranchItemInfo");

        LitJson.JsonData node_infinite = JsonUtil.GetSafeJsonObj(node_BranchItemInfo, "infinite");
        for ( int i = 0; i < node_infinite.Count; i++ )
        {
            BranchItemInfo temp = new BranchItemInfo();
            temp.BranchItemSN = JsonUtil.GetSafeInt32(node_infinite[i], "BranchItemSN");
            temp.ItemType = JsonUtil.GetSafeInt32(node_infinite[i], "ItemType");
            temp.ItemSN = JsonUtil.GetSafeInt32(node_infinite[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_infinite[i], "ItemName");
            temp.BuyType = JsonUtil.GetSafeInt32(node_infinite[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_infinite[i], "BuyPrice");
            // The four loops differ only in the JSON key they read and in this type tag.
            temp.type = BranchType.INFINITE;
            
            mBranchGoodsList.Add(temp.BranchItemSN, temp);
        }

        LitJson.JsonData node_pvp = JsonUtil.GetSafeJsonObj(node_BranchItemInfo, "pvp");
        for ( int i = 0; i < node_pvp.Count; i++ )
        {
            BranchItemInfo temp = new BranchItemInfo();
            temp.BranchItemSN = JsonUtil.GetSafeInt32(node_pvp[i], "BranchItemSN");
            temp.ItemType = JsonUtil.GetSafeInt32(node_pvp[i], "ItemType");
            temp.ItemSN = JsonUtil.GetSafeInt32(node_pvp[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_pvp[i], "ItemName");
            temp.BuyType = JsonUtil.GetSafeInt32(node_pvp[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_pvp[i], "BuyPrice");
            temp.type = BranchType.PVP;

            mBranchGoodsList.Add(temp.BranchItemSN, temp);
        }

        LitJson.JsonData node_rescue = JsonUtil.GetSafeJsonObj(node_BranchItemInfo, "rescue");
        for ( int i = 0; i < node_rescue.Count; i++ )
        {
            BranchItemInfo temp = new BranchItemInfo();
            temp.BranchItemSN = JsonUtil.GetSafeInt32(node_rescue[i], "BranchItemSN");
            temp.ItemType = JsonUtil.GetSafeInt32(node_rescue[i], "ItemType");
            temp.ItemSN = JsonUtil.GetSafeInt32(node_rescue[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_rescue[i], "ItemName");
            temp.BuyType = JsonUtil.GetSafeInt32(node_rescue[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_rescue[i], "BuyPrice");
            temp.type = BranchType.RESCUE;

            mBranchGoodsList.Add(temp.BranchItemSN, temp);
        }

        LitJson.JsonData node_pillage = JsonUtil.GetSafeJsonObj(node_BranchItemInfo, "pillage");
        for ( int i = 0; i < node_pillage.Count; i++ )
        {
            BranchItemInfo temp = new BranchItemInfo();
            temp.BranchItemSN = JsonUtil.GetSafeInt32(node_pillage[i], "BranchItemSN");
            temp.ItemType = JsonUtil.GetSafeInt32(node_pillage[i], "ItemType");
            temp.ItemSN = JsonUtil.GetSafeInt32(node_pillage[i], "ItemSN");
            temp.ItemName = JsonUtil.GetSafeString(node_pillage[i], "ItemName");
            temp.BuyType = JsonUtil.GetSafeInt32(node_pillage[i], "BuyType");
            temp.BuyPrice = JsonUtil.GetSafeInt32(node_pillage[i], "BuyPrice");
            temp.type = BranchType.PILLAGE;

            mBranchGoodsList.Add(temp.BranchItemSN, temp);
        }
    }

    /// <summary>
	/// MaxBuyCooltime 0보다 큰 항목만 mGachaGoodsList.BuyCooltime 쿨타임시간 로드
	/// </summary>
	public void LoadCoolTime(LitJson.JsonData jsondata)
	{
		// Reads the same "buy_item_info" shape as LoadAllTables but only updates entries already
		// in mGachaGoodsList. A null argument changes nothing.
		if ( jsondata == null )
            return;

        LitJson.JsonData node = JsonUtil.GetSafeJsonObj(jsondata, "buy_item_info");

        LitJson.JsonData node_ShopItemInfo = JsonUtil.GetSafeJsonObj(node, "ShopItemInfo");
		int maxbuycooltime = 0;
		int itemsn = 0;
		
        for ( int i = 0; i < node_ShopItemInfo.Count; i++ )
        {
			maxbuycooltime = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "MaxBuyCooltime");
			// Rows whose MaxBuyCooltime is 0 or negative keep their current BuyCooltime. Example:
			// a row with MaxBuyCooltime 30 and BuyCooltime 12 resets the stored cooltime to 12,
			// while a row with MaxBuyCooltime 0 is skipped.
			if (maxbuycooltime > 0)
			{
				itemsn = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "ShopItemSN");
				// A ShopItemSN that is not already loaded is ignored, not added.
				if ( mGachaGoodsList != null && mGachaGoodsList.ContainsKey(itemsn) )
				{
					mGachaGoodsList[itemsn].BuyCooltime = JsonUtil.GetSafeInt32(node_ShopItemInfo[i], "BuyCooltime");
				}
			}
        }
	}

	/// <summary>
	/// An endless coroutine, run by a MonoBehaviour through StartCoroutine. It waits 60 seconds
	/// before its first pass. After that, once a minute it lowers every positive BuyCooltime by one
	/// and skips rows whose MaxBuyCooltime is negative. Example: BuyCooltime 3 reaches 0 after
	/// three passes, about 180 seconds, and then stays at 0.
	/// </summary>
	public IEnumerator ShopItemCooltimeCheck()
	{
		while ( true )
		{
			yield return new WaitForSeconds(60.0f);

			if ( mGachaGoodsList != null )
			{
				// The loop changes only field values and never the dictionary itself, so
				// enumerating it while decrementing is allowed.
				foreach ( KeyValuePair<int, ShopItemInfo> shopinfo in mGachaGoodsList )
				{
					if ( shopinfo.Value.MaxBuyCooltime < 0 )
						continue;
					
					if ( shopinfo.Value.BuyCooltime > 0 )
					{
						shopinfo.Value.BuyCooltime--;                        
					}
				}
			}
		}
	}
}
