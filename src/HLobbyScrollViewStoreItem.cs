/*
 * Shows one store entry in a lobby scroll list: its title, price with a currency icon or symbol,
 * goods icon and a free-purchase countdown with a fill gauge. Setup fills everything from an info
 * record, and Update then re-reads the item's cooldown from the shared buy-table every frame.
 * ResetAfterFreeBuying writes the new cooldown into that same table, so the two stay in step.
 * mCoolTimeSec is the state IsFree reads; it becomes exactly 0 when the countdown reaches zero.
 */
using System;
using UnityEngine;

public class HLobbyScrollViewStoreItem : HScrollViewItemBase
{
	private const float UpdateTerm = 10f;

	public HScrollViewStoreItemInfo mInfo;

	public int mItemSN;

	private float updateTimer;

	/// <summary>
	/// Starts negative, so IsFree is false until Setup or a countdown reaching zero sets it.
	/// </summary>
	private float mCoolTimeSec = -1f;

	private void Awake()
	{
		UIButton uIButton = transform.GetComponent<UIButton>();
		if (null == uIButton)
		{
			uIButton = base.transform.gameObject.AddComponent<UIButton>();
		}
		// Set replaces any existing onClick delegates, so a click only forwards this item to the
		// store's purchase confirmation.
		EventDelegate.Set(uIButton.onClick, OnClickThis);
	}

	public void Setup(HScrollViewStoreItemInfo setupInfo)
	{
		mInfo = setupInfo;
		mItemSN = setupInfo.ItemSN;
		SetLabelText("Title_BG/TitleLabel", setupInfo.ItemName);
		// A zero cooldown means the item can be taken for free now, so a price of 0 is shown
		// instead of BuyPrice.
		if (setupInfo.BuyCooltimeMinutes != 0)
		{
			SetPrice(setupInfo.BuyType, setupInfo.BuyPrice);
		}
		else
		{
			SetPrice(setupInfo.BuyType, 0f);
		}
		mCoolTimeSec = setupInfo.BuyCooltimeMinutes * 60;
		if (setupInfo.BuyMaxCooltimeMinutes > 0)
		{
			AdbrixManager.Instance.ReStartItemPushCount(mInfo.ItemSN, Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList[mInfo.ItemSN].BuyCooltime * 60L);
		}
		SetCoolTime((int)mCoolTimeSec);
		GoodsTypeIcon();
		// Setup resets alpha and collider on every call, so a reused row does not keep the dimmed
		// state from an earlier item.
		if (setupInfo.ItemName.Equals("t_inappitem_ItemName_desc_6") && Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentTime > 0)
		{
			GetComponent<BoxCollider>().enabled = false;
			UIWidget[] componentsInChildren = GetComponentsInChildren<UIWidget>();
			foreach (UIWidget uIWidget in componentsInChildren)
			{
				uIWidget.alpha = 0.8f;
			}
		}
		else
		{
			GetComponent<BoxCollider>().enabled = true;
			UIWidget[] componentsInChildren = GetComponentsInChildren<UIWidget>();
			foreach (UIWidget uIWidget2 in componentsInChildren)
			{
				uIWidget2.alpha = 1f;
			}
		}
		base.gameObject.SetActive(true);
	}

	private void SetPrice(HLobbyStore.BuyType buyType, float buyPrice)
	{
		string text = string.Empty;
		switch (buyType)
		{
		case HLobbyStore.BuyType.GOLD:
			text = "gIcon_00";
			break;
		case HLobbyStore.BuyType.CASH:
			text = "diaIcon_00";
			break;
		case HLobbyStore.BuyType.COIN_STAR:
			text = "Icon_ETC";
			break;
		case HLobbyStore.BuyType.COIN_WRENCH:
			text = "Icon_Item";
			break;
		case HLobbyStore.BuyType.COIN_BIO:
			text = "Icon_Skill";
			break;
		case HLobbyStore.BuyType.WON_KR:
			text = "Icon_Won";
			break;
		case HLobbyStore.BuyType.DOLLAR_US:
			text = "Icon_Dollar";
			break;
		default:
			text = "bIcon_00";
			break;
		}
		SetSpriteName("Price_BG/PriceIcon", text);
		// For the two real-money types the billing manager's symbol and price win; an empty symbol
		// falls back to a won or dollar sign chosen by nation type, with BuyPrice.
		switch (buyType)
		{
		case HLobbyStore.BuyType.WON_KR:
		case HLobbyStore.BuyType.DOLLAR_US:
		{
			string text2 = string.Empty;
			float num = 0f;
			text2 = Singleton<InAppBillingManager>.Instance.GetSymbol(mItemSN);
			num = Singleton<InAppBillingManager>.Instance.GetProductN(mItemSN);
			if (!string.IsNullOrEmpty(text2))
			{
				SetLabelText("Price_BG/PriceLabel", string.Format("{0}", num));
				transform.FindChild("Price_BG/PriceIcon").GetComponent<UISprite>().enabled = false;
				transform.FindChild("Price_BG/SymbolLabel").gameObject.SetActive(true);
				SetLabelText("Price_BG/SymbolLabel", text2);
			}
			else
			{
				transform.FindChild("Price_BG/SymbolLabel").gameObject.SetActive(true);
				if (Singleton<StaticObject>.Instance.m_AppMainInfo.m_szNationType == "KR")
				{
					SetLabelText("Price_BG/SymbolLabel", "￦");
				}
				else
				{
					SetLabelText("Price_BG/SymbolLabel", "$");
				}
				transform.FindChild("Price_BG/PriceIcon").GetComponent<UISprite>().enabled = false;
				SetLabelText("Price_BG/PriceLabel", string.Format("{0}", buyPrice));
			}
			break;
		}
		default:
			transform.FindChild("Price_BG/PriceIcon").GetComponent<UISprite>().enabled = true;
			transform.FindChild("Price_BG/SymbolLabel").gameObject.SetActive(false);
			// "#,0" adds group separators, e.g. 12345 shows as "12,345".
			SetLabelText("Price_BG/PriceLabel", string.Format("{0:#,0}", buyPrice));
			break;
		}
	}

	private void SetCoolTime(int BuyCooltimeSec)
	{
		if (mInfo == null)
		{
			return;
		}
		if (BuyCooltimeSec < 0)
		{
			SetLabelText("free/Label_Time", string.Empty);
			SetCoolTimeGuage(0);
			return;
		}
		// Seconds become whole minutes, rounded down, but any positive remainder under a minute
		// shows as 1, e.g. 30 seconds shows as 1 minute and keeps the item from looking free.
		int num = BuyCooltimeSec / 60;
		if (BuyCooltimeSec > 0 && num < 1)
		{
			num = 1;
		}
		// Only FEATURED and RESET tabs show the countdown; other tabs return here with the label
		// untouched.
		if (mInfo.tabType != HLobbyStore.TabType.FEATURED && mInfo.tabType != HLobbyStore.TabType.RESET)
		{
			return;
		}
		if (BuyCooltimeSec > 0)
		{
			transform.FindChild("free").gameObject.SetActive(true);
			// E.g. 3725 seconds gives 62 minutes, so 1 hour and 2 minutes, and the
			// hours-and-minutes text is used.
			int num2 = num / 60;
			int num3 = num % 60;
			if (num2 > 0)
			{
				if (num3 > 0)
				{
					SetLabelText("free/Label_Time", string.Format(GlobalUtils.GetText("t_shop_hours_minites_until_free"), num2, num3));
				}
				else
				{
					SetLabelText("free/Label_Time", string.Format(GlobalUtils.GetText("t_shop_hours_until_free"), num2));
				}
			}
			else
			{
				SetLabelText("free/Label_Time", string.Format(GlobalUtils.GetText("t_shop_mins_until_free"), num));
			}
			SetCoolTimeGuage(num);
		}
		else
		{
			transform.FindChild("free").gameObject.SetActive(true);
			SetLabelText("free/Label_Time", "t_shop_free_enabled");
			// Reaching zero shows a zero price and sets mCoolTimeSec to 0, which is what makes
			// IsFree true.
			SetPrice(mInfo.BuyType, 0f);
			mCoolTimeSec = 0f;
			SetCoolTimeGuage(0);
		}
	}

	private void SetCoolTimeGuage(int BuyCooltimeMinutes)
	{
		UISprite sprTrgt = transform.FindChild("free/Sprite_Gage").GetComponent<UISprite>();
		if (mInfo.BuyMaxCooltimeMinutes <= 0)
		{
			sprTrgt.fillAmount = 0f;
			return;
		}
		// Fill is the elapsed share of the maximum cooldown, e.g. max 120 and 30 left gives
		// (120-30)/120 = 0.75; a full gauge (1) starts the alpha animation.
		float num = (float)(mInfo.BuyMaxCooltimeMinutes - BuyCooltimeMinutes) / (float)mInfo.BuyMaxCooltimeMinutes;
		sprTrgt.fillAmount = num;
		HUISimpleAni hUISimpleAni = sprTrgt.GetComponent<HUISimpleAni>();
		if (null == hUISimpleAni)
		{
			hUISimpleAni = sprTrgt.gameObject.AddComponent<HUISimpleAni>();
		}
		if (1f == num)
		{
			hUISimpleAni.aniType = HUISimpleAni.AniType.ALPHA;
			hUISimpleAni.enableAni = true;
		}
		else
		{
			hUISimpleAni.Reset();
		}
	}

	public void OnClickThis()
	{
		Singleton<StaticObject>.Instance.lobbyManager.lobbyStore.ConfirmBuying(this);
	}

	private void GoodsTypeIcon()
	{
		UISprite component = transform.FindChild("Icon_BG/Icon").GetComponent<UISprite>();
		HLobbyStore lobbyStore = Singleton<StaticObject>.Instance.lobbyManager.lobbyStore;
		component.spriteName = lobbyStore.GetGoodsIconName(lobbyStore.mCurTab, mItemSN);
		component.MakePixelPerfect();
	}

	private void Update()
	{
		if (null == Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList || mInfo == null)
		{
			return;
		}
		if (Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList.ContainsKey(mInfo.ItemSN))
		{
			// Runs every frame, so a cooldown changed in the table, as ResetAfterFreeBuying does,
			// reaches the label without another Setup.
			mInfo.BuyCooltimeMinutes = Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList[mInfo.ItemSN].BuyCooltime;
			SetCoolTime(Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList[mInfo.ItemSN].BuyCooltime * 60);
		}
	}

	public void ResetAfterFreeBuying(int newCoolTimeMinutes)
	{
		GlobalUtils.DebugLog("new CoolTime Minutes : " + newCoolTimeMinutes);
		GlobalUtils.DebugLog("mInfo.BuyCooltimeMinutes : " + mInfo.BuyCooltimeMinutes);
		GlobalUtils.DebugLog("item Name : " + GlobalUtils.GetText(mInfo.ItemName));
		// The table entry is written first because Update reads the cooldown from there and would
		// otherwise show the old value again.
		Singleton<Tablesmanager>.Instance.m_BuyTableManager.mGachaGoodsList[mInfo.ItemSN].BuyCooltime = newCoolTimeMinutes;
		AdbrixManager.Instance.ReStartItemPushCount(mInfo.ItemSN, newCoolTimeMinutes * 60L);
		mInfo.BuyCooltimeMinutes = newCoolTimeMinutes;
		mCoolTimeSec = newCoolTimeMinutes * 60;
		SetCoolTime((int)mCoolTimeSec);
		SetPrice(mInfo.BuyType, mInfo.BuyPrice);
	}

	public bool IsFree()
	{
		if (0f == mCoolTimeSec && (mInfo.tabType == HLobbyStore.TabType.FEATURED || mInfo.tabType == HLobbyStore.TabType.RESET))
		{
			return true;
		}
		return false;
	}
}
