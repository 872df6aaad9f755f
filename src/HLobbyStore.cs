/*
 * Runs the store screen. InitialSetup wires the tab buttons, asks the server for the buy table and
 * starts in-app billing. SelectTab rebuilds the scroll view's rows from BuyTableManager for the
 * chosen tab. A purchase goes through ConfirmBuying, the confirm dialog and OnClickConfirmOK,
 * which sends it by tab to a gacha request, an item request, the nickname prefab or an in-app
 * billing request. mBuyInfo holds the item being bought from the dialog until the server callback.
 * Success handlers update currency and inventory and usually start the roulette.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 상점 화면: 탭별 상품 목록(가챠, 골드, 에너지, 캐시, 특수), 구매 확인, 구매 요청과 룰렛.
public class HLobbyStore : HLobbyUIBase
{
	// 구매 화폐 종류 (서버의 BuyType 번호, UserManager.ModifyCurrencyAmount 와 같다). 정수로도 쓰인다.
	public struct BuyType
	{
		/// <summary>
		/// Several names share a number: CASH and DIAMOND are 3, COIN_STAR and FAMEPOINT are 4,
		/// COIN_BIO and HONOR_POINT are 6. The same int therefore reads as either name.
		/// </summary>
		public const int GOLD			= 1;
		public const int BIT			= 2;	// 실버 코인
		public const int CASH			= 3;
		public const int DIAMOND		= 3;
		public const int COIN_STAR		= 4;
		public const int FAMEPOINT		= 4;
		public const int COIN_WRENCH	= 5;
		public const int COIN_BIO		= 6;
		public const int HONOR_POINT	= 6;
		public const int CUBE			= 7;
		public const int WON_KR			= 8;	// 인앱 결제 (원)
		public const int DOLLAR_US		= 9;	// 인앱 결제 (달러)

		int value;
		/// <summary>
		/// These two conversions let an int and a BuyType stand in for each other, so a constant
		/// such as BuyType.WON_KR can be passed wherever an int is expected.
		/// </summary>
		public static implicit operator int(BuyType type) { return type.value; }
		public static implicit operator BuyType(int value) { BuyType type; type.value = value; return type; }
	}

	public static class TabType
	{
		/// <summary>
		/// FEATURED to SPECIAL are also indexes into TAB_PATH, so they must stay 0 to 4 in the same
		/// order as the paths. RESET has no path and no button.
		/// </summary>
		public const int FEATURED	= 0;	// 가챠 (무료 쿨타임)
		public const int GOLD		= 1;
		public const int AP			= 2;
		public const int CASH		= 3;
		public const int SPECIAL	= 4;	// 닉네임 변경, 슬롯 확장
		public const int RESET		= 5;	// 쿨타임이 다시 도는 가챠 (목록은 FEATURED 에 함께)
	}

	public enum AutoOpenMode
	{
		NONE,
		SOUL_SLOT,
		ITEM_SLOT,
	}

	/// <summary>
	/// A gacha whose ItemType is 1 is a soul gacha; any other value is an item gacha.
	/// SPECIAL_CHANGE_NICKNAME is the game goods ItemType that opens the nickname screen instead of
	/// sending a buy request.
	/// </summary>
	const int GACHA_TYPE_SOUL = 1;
	const int SPECIAL_CHANGE_NICKNAME = 3;

	public HLobbyScrollViewStore mScrollView;
	public int mCurTab = TabType.FEATURED;
	public AutoOpenMode mAutoOpenMode = AutoOpenMode.NONE;
	public int cntFreeBuyItem = 0;
	/// <summary>
	/// cntFreeBuyItem is recounted in BuyTableOK only when cool times are reloaded, and it is
	/// decremented after a free gacha purchase.
	/// </summary>
	public bool bNeedNotice { get { return cntFreeBuyItem > 0; } }

	HUIRoulette mRoulette;
	/// <summary>
	/// mBuyInfo is the item of the current purchase. Every ConfirmBuying path sets it, and
	/// OnClickConfirmOK and all buy callbacks read it. mBuyItem is the clicked row, or null when
	/// the purchase came from the roulette.
	/// </summary>
	HScrollViewStoreItemInfo mBuyInfo;
	HLobbyScrollViewStoreItem mBuyItem;
	bool mbCashTabEnabled = true;

	static readonly string[] TAB_PATH = { "Tabs/0_Featured", "Tabs/1_Gold", "Tabs/2_AP", "Tabs/3_Cash", "Tabs/4_Special" };

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// Setup runs once. Later calls return before any child is looked up or any request is
		// sent.
		if (mInitialized)
			return;
		base.InitialSetup(lobbyManager);

		mScrollView = transform.FindChild("ScrollParent/List").gameObject.AddComponent<HLobbyScrollViewStore>();
		UIGrid grid = mScrollView.transform.FindChild("grid").GetComponent<UIGrid>();
		mScrollView.Init("ListStore", grid, grid.transform.FindChild("01").gameObject, 20);

		SetButton(TAB_PATH[TabType.FEATURED], () => SelectTab(TabType.FEATURED));
		SetButton(TAB_PATH[TabType.GOLD], () => SelectTab(TabType.GOLD));
		SetButton(TAB_PATH[TabType.AP], () => SelectTab(TabType.AP));
		SetButton(TAB_PATH[TabType.CASH], () => SelectTab(TabType.CASH));
		SetButton(TAB_PATH[TabType.SPECIAL], () => SelectTab(TabType.SPECIAL));

		mRoulette = transform.FindChild("Roulette").gameObject.AddComponent<HUIRoulette>();
		mRoulette.InitialSetup(lobbyManager);
		mRoulette.gameObject.SetActive(false);

		cntFreeBuyItem = 0;
		// The request is asynchronous, so tab lists stay empty or stale until BuyTableOK has
		// loaded the table.
		BuyTableReq();
		Singleton<InAppBillingManager>.Instance.IABInit();
	}

	// 구매 정보 시트 (gameinfo 의 buy_item_info): 처음이면 전부, 이미 있으면 쿨타임만 읽고 쿨타임 코루틴을 돌린다.
	void BuyTableReq()
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.AddKeyValue("none", "none");
		webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/gameinfo/gameinfo/" + userSN + "/" + authCode);
		webMsg.SetCallbackInfo(gameObject, "BuyTableOK", "BuyTableFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);
	}

	void BuyTableOK(WWW www)
	{
		JsonData root = JsonMapper.ToObject(www.text);
		BuyTableManager buyTable = Singleton<Tablesmanager>.Instance.m_BuyTableManager;
		// An empty gacha list means the table was never loaded, so every sheet is parsed.
		// Otherwise only cool times are read and free items are recounted: three gachas with cool
		// times 0, 12 and 0 give cntFreeBuyItem 2.
		if (buyTable.mGachaGoodsList.Count == 0)
		{
			buyTable.LoadAllTables(root);
		}
		else
		{
			buyTable.LoadCoolTime(root);
			cntFreeBuyItem = 0;
			foreach (BuyTableManager.ShopItemInfo info in buyTable.mGachaGoodsList.Values)
			{
				if (info.BuyCooltime == 0)
					cntFreeBuyItem++;
			}
		}
		Singleton<Tablesmanager>.Instance.ShopItemCoroutineStart();
		// The list is redrawn only while the screen is visible; otherwise the next SetEnable
		// rebuilds it through SelectTab.
		if (gameObject.activeInHierarchy)
			RefreshCooltime();
	}

	void BuyTableFail(WWW www)
	{
		GlobalUtils.DebugLog("BuyTableFail : " + www.text);
	}

	public override void SetEnable(bool bEnable)
	{
		base.SetEnable(bEnable);
		if (!bEnable)
			return;

		// AutoOpenMode is used once. Either slot mode opens SPECIAL and anything else opens
		// FEATURED; the mode is then reset to NONE, so the next opening starts at FEATURED.
		switch (mAutoOpenMode)
		{
		case AutoOpenMode.SOUL_SLOT:
		case AutoOpenMode.ITEM_SLOT:
			SelectTab(TabType.SPECIAL);
			break;
		default:
			SelectTab(TabType.FEATURED);
			break;
		}
		mAutoOpenMode = AutoOpenMode.NONE;
	}

	public void SelectTab(int tab)
	{
		// While the cash tab is disabled, a request for it falls back to FEATURED.
		if (tab == TabType.CASH && !mbCashTabEnabled)
			tab = TabType.FEATURED;
		mCurTab = tab;

		for (int i = 0; i < TAB_PATH.Length; i++)
			transform.FindChild(TAB_PATH[i]).GetComponent<UIButton>().defaultColor = (i == tab) ? Color.white : new Color(1f, 1f, 1f, 0.4f);

		mScrollView.mDicSetupInfo = MakeGoodsList(tab);
		mScrollView.RefreshAll();
	}

	Dictionary<int, HScrollViewStoreItemInfo> MakeGoodsList(int tab)
	{
		Dictionary<int, HScrollViewStoreItemInfo> dic = new Dictionary<int, HScrollViewStoreItemInfo>();
		BuyTableManager buyTable = Singleton<Tablesmanager>.Instance.m_BuyTableManager;

		// Row keys are 0, 1, 2 and so on, in the table's enumeration order. Only this branch
		// copies cool times; rows from the other tabs keep the -1 set by NewItem.
		if (tab == TabType.FEATURED)
		{
			foreach (BuyTableManager.ShopItemInfo info in buyTable.mGachaGoodsList.Values)
			{
				HScrollViewStoreItemInfo item = NewItem(tab, info.ShopItemSN, info.ItemName, info.BuyType, info.BuyPrice);
				item.BuyCooltimeMinutes		= info.BuyCooltime;
				item.BuyMaxCooltimeMinutes	= info.MaxBuyCooltime;
				dic.Add(dic.Count, item);
			}
		}
		else if (tab == TabType.CASH)
		{
			// Accounts whose nation type is exactly "KR" see won prices; all others see dollar
			// prices.
			bool bKR = Singleton<StaticObject>.Instance.m_AppMainInfo.m_szNationType == "KR";
			foreach (BuyTableManager.InAppItemInfo info in buyTable.mCashGoodsList.Values)
			{
				dic.Add(dic.Count, NewItem(tab, info.ItemSN, info.ItemName, bKR ? BuyType.WON_KR : BuyType.DOLLAR_US, bKR ? info.BuyPrice_KR : info.BuyPrice_US));
			}
		}
		else
		{
			// Any tab other than FEATURED or CASH reads game goods: GOLD and AP map to their own
			// types, and every other value maps to SPECIAL.
			BuyTableManager.GameGoodsType goodsType = (tab == TabType.GOLD) ? BuyTableManager.GameGoodsType.GOLD
				: (tab == TabType.AP) ? BuyTableManager.GameGoodsType.AP : BuyTableManager.GameGoodsType.SPECIAL;
			foreach (BuyTableManager.BuyItemInfo info in buyTable.GetGameGoods(goodsType).Values)
			{
				dic.Add(dic.Count, NewItem(tab, info.ItemSN, info.ItemName, info.BuyType, info.BuyPrice));
			}
		}
		return dic;
	}

	HScrollViewStoreItemInfo NewItem(int tab, int itemSN, string itemName, int buyType, float buyPrice)
	{
		HScrollViewStoreItemInfo item = new HScrollViewStoreItemInfo();
		item.tabType				= tab;
		item.ItemSN					= itemSN;
		item.ItemName				= itemName;
		item.BuyType				= buyType;
		item.BuyPrice				= buyPrice;
		item.BuyCooltimeMinutes		= -1;	// 쿨타임 없음
		return item;
	}

	public string GetGoodsIconName(int tab, int itemSN)
	{
		BuyTableManager buyTable = Singleton<Tablesmanager>.Instance.m_BuyTableManager;
		switch (tab)
		{
		// Gacha tabs choose the soul or item icon by ItemType, and an SN missing from the gacha
		// list gets the item icon. SPECIAL and other tabs fall through to a name built from the
		// game goods ItemType: ItemType 7 gives "shopIcon_07". An SN missing from that list gives
		// an empty string.
		case TabType.FEATURED:
		case TabType.RESET:
			if (buyTable.mGachaGoodsList.ContainsKey(itemSN) && buyTable.mGachaGoodsList[itemSN].ItemType == GACHA_TYPE_SOUL)
				return "Icon_Soul";
			return "Icon_Item";
		case TabType.CASH:
			return "diaIcon_00";
		case TabType.AP:
			return "boltIcon_00";
		case TabType.GOLD:
			return "gIcon_00";
		}
		if (buyTable.mGameGoodsList.ContainsKey(itemSN))
			return string.Format("shopIcon_{0:00}", buyTable.mGameGoodsList[itemSN].ItemType);
		return string.Empty;
	}

	public void SetCashTab(bool bEnable)
	{
		mbCashTabEnabled = bEnable;
		transform.FindChild(TAB_PATH[TabType.CASH]).gameObject.SetActive(bEnable);
		// Hiding the cash tab while it is shown moves the view to FEATURED.
		if (!bEnable && mCurTab == TabType.CASH)
			SelectTab(TabType.FEATURED);
	}

	// 무료 상품 쿨타임이 끝났을 때 (AdbrixManager)
	public void RefreshCooltime()
	{
		mScrollView.mDicSetupInfo = MakeGoodsList(mCurTab);
		mScrollView.RefreshAll();
	}

	#region 구매 확인
	public void ConfirmBuying(HLobbyScrollViewStoreItem item)
	{
		mBuyItem = item;
		// For a free row the dialog shows a price of 0, and confirming calls OnClickConfirmOK.
		ConfirmBuying(item.mInfo, item.IsFree(), "UI_0", 8, OnClickConfirmOK);
	}

	// 룰렛의 "다시 뽑기": 같은 상품을 다시 산다.
	public void ConfirmBuying(int buyItemSN, string layerDepth, int panelDepth, EventDelegate.Callback onOK)
	{
		// No row is tied to this purchase, so BuyGachaOK writes the new cool time straight into
		// the table.
		mBuyItem = null;
		HScrollViewStoreItemInfo info = mBuyInfo;
		// The last bought item is reused when its SN matches. Otherwise the FEATURED list is
		// searched and the last match wins; an SN not found there shows no dialog.
		if (info == null || info.ItemSN != buyItemSN)
		{
			foreach (HScrollViewStoreItemInfo it in MakeGoodsList(TabType.FEATURED).Values)
			{
				if (it.ItemSN == buyItemSN)	info = it;
			}
		}
		if (info == null)
			return;
		ConfirmBuying(info, false, layerDepth, panelDepth, onOK);
	}

	void ConfirmBuying(HScrollViewStoreItemInfo info, bool bFree, string layerDepth, int panelDepth, EventDelegate.Callback onOK)
	{
		mBuyInfo = info;

		HUIConfirmBuy.DetailBuyInfo detail = new HUIConfirmBuy.DetailBuyInfo();
		detail.itemType			= GetConfirmItemType(info);
		detail.tapType			= info.tabType;
		detail.itemSN			= info.ItemSN;
		detail.itemSpriteName	= GetGoodsIconName(info.tabType, info.ItemSN);
		detail.itemName			= info.ItemName;
		detail.strDesc			= info.ItemName + "_desc";
		detail.buyType			= info.BuyType;
		// bFree changes only the displayed price. The amount actually deducted comes from the
		// server reply in CheckBuyResult.
		detail.buyPrice			= bFree ? 0f : info.BuyPrice;
		detail.layerDepth		= layerDepth;
		detail.panelDepth		= panelDepth;
		detail.transParent		= transform;
		detail.onOK				= onOK;
		detail.onCancel			= null;
		GlobalUtils.ConfirmBuy(detail);
	}

	HUIConfirmBuy.ItemType GetConfirmItemType(HScrollViewStoreItemInfo info)
	{
		BuyTableManager buyTable = Singleton<Tablesmanager>.Instance.m_BuyTableManager;
		switch (info.tabType)
		{
		case TabType.FEATURED:
		case TabType.RESET:
			return buyTable.mGachaGoodsList[info.ItemSN].ItemType == GACHA_TYPE_SOUL ? HUIConfirmBuy.ItemType.GACHA_SOUL : HUIConfirmBuy.ItemType.GACHA_ITEM;
		case TabType.CASH:
			return HUIConfirmBuy.ItemType.GAME_MONEY;
		}
		// Game goods ItemType numbers are cast directly to HUIConfirmBuy.ItemType, so the two
		// numberings must match.
		return (HUIConfirmBuy.ItemType)buyTable.mGameGoodsList[info.ItemSN].ItemType;
	}

	void OnClickConfirmOK()
	{
		switch (mBuyInfo.tabType)
		{
		case TabType.FEATURED:
		case TabType.RESET:
			Purchase_Gacha();
			break;
		case TabType.CASH:
			InAppBillingReq();
			break;
		default:
			// A nickname change sends no buy request here; LobbyChangeNickName is added to the
			// prefab instance if it lacks one.
			if (Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGameGoodsList[mBuyInfo.ItemSN].ItemType == SPECIAL_CHANGE_NICKNAME)
			{
				// 닉네임 변경은 변경 요청이 값을 치른다.
				GameObject go = GlobalUtils.CreateInstObject("Prefab/UI_renewal/ChangeNickName", "ChangeNickName", transform);
				if (go.GetComponent<LobbyChangeNickName>() == null)
					go.AddComponent<LobbyChangeNickName>();
			}
			else
			{
				Purchase_NoGacha();
			}
			break;
		}
	}
	#endregion

	#region 구매 요청
	public void Purchase_Gacha()
	{
		SendBuyReq("GOG/shop/buygacha/", "nShopItemSN", "BuyGachaOK");
	}

	public void Purchase_NoGacha()
	{
		SendBuyReq("GOG/shop/buyitem/", "nItemSN", "BuyItemOK");
	}

	void SendBuyReq(string api, string keyItemSN, string callbackOK)
	{
		// Both buy requests send the item SN under their own key and share BuyFail. The loading
		// circle stays up until one of the callbacks hides it.
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.SetUrl(GlobalUtils.SER_URL() + api + userSN + "/" + authCode);
		webMsg.AddKeyValue(keyItemSN, mBuyInfo.ItemSN);
		webMsg.SetCallbackInfo(gameObject, callbackOK, "BuyFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);

		mLobbyManager.SetActiveLoadingCircle(true);
	}

	JsonData CheckBuyResult(WWW www)
	{
		// The loading circle is hidden first, so it clears on every reply.
		mLobbyManager.SetActiveLoadingCircle(false);

		JsonData root = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(root, "result");
		// Any result other than 1 shows the server error and returns null, which makes the callers
		// stop.
		if (result != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(root, "message"));
			return null;
		}

		JsonData price = JsonUtil.GetSafeJsonObj(root, "buy_price_info");
		// The price from buy_price_info is subtracted: BuyType 1 with BuyPrice 300 removes 300
		// gold.
		Singleton<UserManager>.Instance.ModifyCurrencyAmount(JsonUtil.GetSafeInt32(price, "BuyType"), -JsonUtil.GetSafeInt32(price, "BuyPrice"));
		return root;
	}

	void BuyGachaOK(WWW www)
	{
		JsonData root = CheckBuyResult(www);
		if (root == null)
			return;

		BuyTableManager buyTable = Singleton<Tablesmanager>.Instance.m_BuyTableManager;
		BuyTableManager.ShopItemInfo shopItem = buyTable.mGachaGoodsList[mBuyInfo.ItemSN];
		JsonData bonus = JsonUtil.GetSafeJsonObj(root, "bonus_info");

		// Both bought and bonus souls and accessories are read from the reply and added to the
		// inventory before the roulette shows them.
		HUIRoulette.SetupInfo info = NewRouletteInfo(root, shopItem.ItemType == GACHA_TYPE_SOUL ? HUIRoulette.BonusType.SOUL_GACHA : HUIRoulette.BonusType.ITEM_GACHA);
		info.buyMinStar		= shopItem.MinStar;
		info.buyMaxStar		= shopItem.MaxStar;
		info.bonusStar		= shopItem.BonusStar;
		info.listBuySoul		= ReadSouls(JsonUtil.GetSafeJsonObj(root, "soul_list"));
		info.listBonusSoul		= ReadSouls(JsonUtil.GetSafeJsonObj(bonus, "soul_list"));
		info.listBuyAccessary	= ReadAccessaries(JsonUtil.GetSafeJsonObj(root, "accessary_list"));
		info.listBonusAccessary	= ReadAccessaries(JsonUtil.GetSafeJsonObj(bonus, "accessary_list"));

		Singleton<GogCharacterInven>.Instance.AddSoul(info.listBuySoul);
		Singleton<GogCharacterInven>.Instance.AddSoul(info.listBonusSoul);
		Singleton<GogCharacterInven>.Instance.AddAccessaryList(info.listBuyAccessary);
		Singleton<GogCharacterInven>.Instance.AddAccessaryList(info.listBonusAccessary);
		buyTable.SetUserBonusRate_Gacha(shopItem.ShopItemSN, JsonUtil.GetSafeInt32(root, "UserBonusRate"));

		// 무료 구매였으면 쿨타임이 다시 돈다
		JsonData shopInfo = JsonUtil.GetSafeJsonObj(root, "shop_item_info");
		int newCooltime = JsonUtil.GetSafeInt32(shopInfo, "BuyCooltime");
		// A free buy is detected when the stored cool time was 0 and the reply gives a positive
		// one. The free count drops but never below 0, and the new cool time goes to the clicked
		// row or, for a roulette rebuy, straight into the table.
		if (shopItem.BuyCooltime == 0 && newCooltime > 0)
		{
			if (cntFreeBuyItem > 0)	cntFreeBuyItem--;
			if (mBuyItem != null)
				mBuyItem.ResetAfterFreeBuying(newCooltime);
			else
				buyTable.SetFreeBuyCooltime_Gacha(shopItem.ShopItemSN, newCooltime);
		}

		StartRoulette(info);
	}

	void BuyItemOK(WWW www)
	{
		JsonData root = CheckBuyResult(www);
		if (root == null)
			return;

		BuyTableManager.BuyItemInfo item = Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGameGoodsList[mBuyInfo.ItemSN];
		Singleton<Tablesmanager>.Instance.m_BuyTableManager.SetUserBonusRate_Normal(item.ItemSN, JsonUtil.GetSafeInt32(root, "UserBonusRate"));
		UserManager userManager = Singleton<UserManager>.Instance;

		switch (item.ItemType)
		{
		case (int)HUIConfirmBuy.ItemType.AP:
		case (int)HUIConfirmBuy.ItemType.GAME_MONEY:
			HUIRoulette.SetupInfo info = NewRouletteInfo(root, item.ItemType == (int)HUIConfirmBuy.ItemType.AP ? HUIRoulette.BonusType.AP : HUIRoulette.BonusType.GAME_MONEY);
			// The bonus is added only when IsBonus was 1. ProductCount 100 with BonusCount 20
			// gives 120 with the bonus, or 100 without it.
			int amount = info.productCountOnly + (info.bGetBonus ? info.bonusCount : 0);
			if (item.ItemType == (int)HUIConfirmBuy.ItemType.AP)
				userManager.mOwnerExInfo.Stamina += amount;
			else
				userManager.ModifyGameMoney(amount);
			StartRoulette(info);
			break;
		case (int)HUIConfirmBuy.ItemType.SOUL_SLOT:
			// Slot expansions take the new capacity from the reply and show a message instead of
			// the roulette.
			userManager.mOwnerExInfo.SoulInvenCount = JsonUtil.GetSafeInt32(root, "SoulInvenCount");
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_shop_soul_slot_expanded", null, string.Empty);
			break;
		case (int)HUIConfirmBuy.ItemType.ITEM_SLOT:
			userManager.mOwnerExInfo.AccessaryInvenCount = JsonUtil.GetSafeInt32(root, "AccessaryInvenCount");
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_shop_item_slot_expanded", null, string.Empty);
			break;
		}
		mLobbyManager.mHUD.RefreshAllCurrency();
	}

	void BuyFail(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("BuyFail : " + www.text, null, string.Empty);
	}

	HUIRoulette.SetupInfo NewRouletteInfo(JsonData root, HUIRoulette.BonusType bonusType)
	{
		// bonus_info and the current mBuyInfo are shared by both success handlers. The lists start
		// empty, so item purchases show a roulette with no souls or accessories.
		JsonData bonus = JsonUtil.GetSafeJsonObj(root, "bonus_info");
		HUIRoulette.SetupInfo info = new HUIRoulette.SetupInfo();
		info.bonusType			= bonusType;
		info.bonusRate			= JsonUtil.GetSafeInt32(bonus, "BonusRate");
		info.bonusCount			= JsonUtil.GetSafeInt32(bonus, "BonusCount");
		info.bGetBonus			= JsonUtil.GetSafeInt32(bonus, "IsBonus") == 1;
		info.productCountOnly	= JsonUtil.GetSafeInt32(root, "ProductCount");
		info.buyType			= mBuyInfo.BuyType;
		info.buyPrice			= (int)mBuyInfo.BuyPrice;
		info.buyItemSN			= mBuyInfo.ItemSN;
		info.listBuySoul		= new List<SoulInfo>();
		info.listBonusSoul		= new List<SoulInfo>();
		info.listBuyAccessary	= new List<AccessaryInfo>();
		info.listBonusAccessary	= new List<AccessaryInfo>();
		return info;
	}

	void StartRoulette(HUIRoulette.SetupInfo info)
	{
		mLobbyManager.mHUD.RefreshAllCurrency();
		mRoulette.gameObject.SetActive(true);
		mRoulette.BeginRoulette(info);
		// The bonus outcome comes from the server reply before the roulette plays. The scroll view
		// is then redrawn so prices and cool times are current.
		mRoulette.SetRouletteResult(info.bGetBonus);
		mScrollView.RefreshAll();
	}

	List<SoulInfo> ReadSouls(JsonData list)
	{
		List<SoulInfo> souls = new List<SoulInfo>();
		// Each array entry becomes one object. Accessories read their list SN from
		// "AccessaryListSN" rather than "ListSN" and always start unequipped.
		for (int i = 0; i < list.Count; i++)
		{
			SoulInfo soul = new SoulInfo();
			soul.ListSN			= JsonUtil.GetSafeInt32(list[i], "ListSN");
			soul.SoulSN			= JsonUtil.GetSafeInt32(list[i], "SoulSN");
			soul.Name			= JsonUtil.GetSafeString(list[i], "Name");
			soul.FileName		= JsonUtil.GetSafeString(list[i], "FileName");
			soul.Star			= JsonUtil.GetSafeInt32(list[i], "Star");
			soul.EvolutionType	= JsonUtil.GetSafeInt32(list[i], "EvolutionType");
			souls.Add(soul);
		}
		return souls;
	}

	List<AccessaryInfo> ReadAccessaries(JsonData list)
	{
		List<AccessaryInfo> accessaries = new List<AccessaryInfo>();
		for (int i = 0; i < list.Count; i++)
		{
			AccessaryInfo acc = new AccessaryInfo();
			acc.ListSN		= JsonUtil.GetSafeInt32(list[i], "AccessaryListSN");
			acc.AccessarySN	= JsonUtil.GetSafeInt32(list[i], "AccessarySN");
			acc.IsEquip		= false;
			accessaries.Add(acc);
		}
		return accessaries;
	}
	#endregion

	#region 인앱 결제
	void InAppBillingReq()
	{
		GOGWebMsg webMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/billing/inappbillingrequest/" + userSN + "/" + authCode);
		// The billing request always sends "google" as szType.
		webMsg.AddKeyValue("szType", "google");
		webMsg.SetCallbackInfo(gameObject, "InAppBillingOK", "BuyFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(webMsg, GOGNetwork.WebMessageType.POST);

		mLobbyManager.SetActiveLoadingCircle(true);
	}

	void InAppBillingOK(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);

		JsonData root = JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(root, "result");
		// A result other than 1 shows the error and stops. Otherwise the only value used from the
		// reply is the Nonce passed to the store purchase.
		if (result != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, JsonUtil.GetSafeString(root, "message"));
			return;
		}
		// 결제는 스토어로, 완료 처리는 InAppBillingManager 의 결제 이벤트가 한다.
		Singleton<InAppBillingManager>.Instance.BuyCashItem(mBuyInfo.ItemSN, JsonUtil.GetSafeString(root, "Nonce"));
	}
	#endregion
}
