/*
 * Drives one branch-shop row, from display through purchase. Setup draws the icon, title, price,
 * currency icon and sold-out state from a BranchItemInfo. The buy button opens a confirmation
 * dialog built from the same table data. Its OK callback picks a branch type from the lobby page
 * and posts a purchase request. The network layer replies through BuyBranchItemOK or
 * BuyBranchItemFail by name. On success the bought soul or accessory goes into the inventory, the
 * price is deducted and the row is marked sold out. mInfo, set by Setup, is the state every later
 * step reads.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class HLobbyScrollViewBranchShopItem : HScrollViewItemBase
{
	/// <summary>
	/// Entry last passed to Setup. It is null until then, so a click returns early. BuyBranchItemOK
	/// sets its Bought flag once the server accepts the purchase.
	/// </summary>
	private BranchItemInfo mInfo;

	void Awake()
	{
		// Awake runs once per component, so a reused row keeps this binding across Setup calls.
		SetOnClickButton("BuyButton", OnClickThis);

	}
	
	public void Setup(BranchItemInfo setupInfo)
	{
        mInfo = setupInfo;

		UISprite sprIcon = transform.FindChild("Info/Sprite_Icon").GetComponent<UISprite>();
		// ItemType 1 reads the soul table and 2 reads the accessory table, both keyed by ItemSN.
		// Any other type leaves the icon and both labels as they were, which on a reused row means
		// the previous entry's content.
		if (setupInfo.ItemType == 1)
		{
			SoulTableInfo soulInfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(mInfo.ItemSN);

			GlobalUtils.SetSoulSprite(sprIcon, soulInfo.FileName);
			GlobalUtils.DebugLog("Soul File Name : " + soulInfo.FileName);
            transform.FindChild("Info/Sprite_Soul").gameObject.SetActive(false);

			SetLabelText("Info/Info_Label", soulInfo.Info);
			// The title is the localized name with the star count in parentheses. For example,
			// name text "X" with Star 3 gives "X(3)".
			SetLabelText("Info/Title_Label", string.Format("{0}({1})", Singleton<Tablesmanager>.Instance.m_TextTableManager.GetText(soulInfo.Name), soulInfo.Star));
		}
		else if (setupInfo.ItemType == 2)
		{
			AccessaryTableManager.AccessaryInfo accessaryInfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(mInfo.ItemSN);

			SetAccessarySprite(sprIcon, accessaryInfo.File);
            transform.FindChild("Info/Sprite_Soul").gameObject.SetActive(false);

			SetLabelText("Info/Info_Label", accessaryInfo.Info);
			SetLabelText("Info/Title_Label", accessaryInfo.Name);
		}

		SetLabelText("price/Label", setupInfo.BuyPrice.ToString());
		UISprite sprBuyType = transform.FindChild("price/Sprite").GetComponent<UISprite>();
		string spriteName = string.Empty;
		// Maps the currency to its icon sprite. A BuyType not listed here leaves spriteName empty,
		// and HONOR_POINT and CUBE share one icon.
		switch(setupInfo.BuyType)
		{
			case HLobbyStore.BuyType.GOLD: spriteName = "gIcon_00"; break;
			case HLobbyStore.BuyType.BIT: spriteName = "bIcon_00"; break;
			case HLobbyStore.BuyType.DIAMOND: spriteName = "diaIcon_00"; break;
			case HLobbyStore.BuyType.FAMEPOINT: spriteName = "starIcon_01"; break;	
			case HLobbyStore.BuyType.HONOR_POINT: spriteName = "war_infinityIcon_00"; break;
			case HLobbyStore.BuyType.CUBE: spriteName = "war_infinityIcon_00"; break;
		}
		sprBuyType.spriteName = spriteName;

        // The sold-out overlay follows Bought on every Setup, so a reused row shows or hides it
        // for the new entry.
        transform.FindChild("Sold_Out").gameObject.SetActive(setupInfo.Bought);

        SetLabelText("BuyButton/Label", "t_item_buy");
    }

	void OnClickThis()
	{
		if (mInfo == null)
			return;

		// An entry already bought opens no dialog.
		if (mInfo.Bought == true) //구매한 상품.
			return;

		PopConfirmWindow();
	}

	void SetAccessarySprite(UISprite icon, string fileName)
	{
		// Loads the item icon atlas from resources only when the current atlas is missing or lacks
		// the named sprite. An atlas left by an earlier entry is kept whenever it can show this
		// sprite.
		if (icon.atlas == null || icon.atlas.GetSprite(fileName) == null)
		{
			UIAtlas atlas = (UIAtlas)GlobalUtils.CreateInst<UIAtlas>("Temp/Atlas/Item_Icon");
			icon.atlas = atlas;
		}
		icon.spriteName = fileName;
	}

	void PopConfirmWindow()
	{
		string confirmTypeValue = "UI04";

		HUIConfirmBuy.DetailBuyInfo sendMsg = new HUIConfirmBuy.DetailBuyInfo();
		sendMsg.panelDepth = 13;
		sendMsg.itemSN = mInfo.ItemSN;
		// Fills the dialog's sprite, name and description the same way Setup does for the same
		// ItemType. Types other than 1 and 2 leave those fields at their defaults.
		if (mInfo.ItemType == 1)
		{
			SoulTableInfo soulInfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(mInfo.ItemSN);
            sendMsg.itemType = HUIConfirmBuy.ItemType.A_SOUL;
			sendMsg.itemSpriteName = soulInfo.FileName;
			sendMsg.itemName = string.Format("{0}({1})", Singleton<Tablesmanager>.Instance.m_TextTableManager.GetText(soulInfo.Name), soulInfo.Star);
			sendMsg.strDesc = soulInfo.Info;
		}
		else if (mInfo.ItemType == 2)
		{
			AccessaryTableManager.AccessaryInfo accessaryInfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(mInfo.ItemSN);
            sendMsg.itemType = HUIConfirmBuy.ItemType.AN_ITEM;
            sendMsg.itemSpriteName = accessaryInfo.File;
			sendMsg.itemName = accessaryInfo.Name;
			sendMsg.strDesc = accessaryInfo.Info;
		}
		GlobalUtils.DebugLog("Soul File Name : " + sendMsg.itemSpriteName);

		sendMsg.buyType = mInfo.BuyType;
		sendMsg.buyPrice = mInfo.BuyPrice;
		sendMsg.bonusCount = 0;
		sendMsg.userBonusRate = 0;
		sendMsg.iconOption = 0;
		// OK continues to OnClickConfirmBuyOK, which sends the request. Cancel does nothing.
		sendMsg.onOK = OnClickConfirmBuyOK;
		sendMsg.onCancel = OnClickConfirmBuyCancel;
		sendMsg.transParent = Singleton<StaticObject>.Instance.lobbyManager.dungeonMenu.transform;

		GlobalUtils.ConfirmBuy(sendMsg);
	}

	void OnClickConfirmBuyOK()
	{
		int branchType = 0;
		// The branch type comes from the page the branch menu returns to: INFINITY1 gives 1, PVP
		// gives 2 and any other page gives 0. It is sent with the entry's BranchItemSN, not its
		// ItemSN.
		switch(Singleton<StaticObject>.Instance.lobbyManager.dungeonMenu.mLobbyBranch.mPageToReturn)
		{
			case StaticObject.LOBBY_PAGE.INFINITY1:
			branchType = 1;
			break;

			case StaticObject.LOBBY_PAGE.PVP:
				branchType = 2;
			break;

			default: break;
		}

		BuyBranchItemReq(branchType, mInfo.BranchItemSN);
	}

	void OnClickConfirmBuyCancel()
	{
	}

	void BuyBranchItemReq(int	branchType, int branchItemSN)
	{
		GOGWebMsg msg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string UserAccessKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		// The user SN and auth code go in the URL path, while the branch type and item SN go as
		// POST fields.
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/shop/buybranchitem/" + userSN + "/" + UserAccessKey);
		msg.AddKeyValue("byBranchType", branchType);
		msg.AddKeyValue("nBranchItemSN", branchItemSN);
		// These reply handlers are named as strings on this GameObject, so renaming either method
		// breaks the callback.
		msg.SetCallbackInfo(gameObject, "BuyBranchItemOK", "BuyBranchItemFail");
		
		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(msg, GOGNetwork.WebMessageType.POST);

		// The loading circle stays up until one of the two callbacks hides it.
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
	}

	void BuyBranchItemOK(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);

		JsonData jResult = LitJson.JsonMapper.ToObject(www.text);
		int resultCode = JsonUtil.GetSafeInt32(jResult, "result");
		// Any result other than 1 is shown as an error with the server's message, and the
		// inventory, currency and row stay unchanged.
		if (resultCode != 1)
		{
			//result	integer	응답	코드 0:Server Error 1:성공	1이외 에러
			//message	String	에러	메시지	result가 1이 아닐 때
			//101:파라미터 부족	102:비속어 사용	201:입력된UserSN에 해당하는 유저 없음	202:유저인증 실패: 토큰 다름	
			//301:Branch에 해당하는 아이템 없음	302:구매하려는 BranchItemSN없음	303:구매하려는 BranchItemSN판매종료	
			//401:이미구매함	402:구매불가(구매횟수 초과)	403:구매불가(구매비용 부족)	

			string serverString = JsonUtil.GetSafeString(jResult, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(resultCode, serverString);
		}
		else
		{
			//구매한 아이템.
			JsonData jItemInfo = JsonUtil.GetSafeJsonObj(jResult, "buy_item_info");
			// The server's reply decides which inventory list receives the item, not mInfo.
			int itemType = JsonUtil.GetSafeInt32(jItemInfo, "ItemType");
			if (itemType == 1)
			{
				JsonData jSoulInfo = JsonUtil.GetSafeJsonObj(jItemInfo, "soul_info");
				SoulInfo sInfo = new SoulInfo();

				sInfo.ListSN =			JsonUtil.GetSafeInt32(jSoulInfo, "ListSN");
				sInfo.SoulSN =			JsonUtil.GetSafeInt32(jSoulInfo, "SoulSN");
				sInfo.Name =			JsonUtil.GetSafeString(jSoulInfo, "Name");
				sInfo.FileName =		JsonUtil.GetSafeString(jSoulInfo, "FileName");
				sInfo.Star =			JsonUtil.GetSafeInt32(jSoulInfo, "Star");
				sInfo.EvolutionType =	JsonUtil.GetSafeInt32(jSoulInfo, "EvolutionType");

				Singleton<GogCharacterInven>.Instance.AddSoul(sInfo);
			}
			else if (itemType == 2)
			{
				List<AccessaryInfo> accessaryList = new List<AccessaryInfo>();
				JsonData jAccessaryInfo = JsonUtil.GetSafeJsonObj(jItemInfo, "accessary_info");
				
				AccessaryInfo aInfo = new AccessaryInfo();
				aInfo.ListSN =		JsonUtil.GetSafeInt32(jAccessaryInfo, "AccessaryListSN");
				aInfo.AccessarySN = JsonUtil.GetSafeInt32(jAccessaryInfo, "AccessarySN");
				// IsEquip is true only for the exact string "Y".
				aInfo.IsEquip =		(string.Compare(JsonUtil.GetSafeString(jAccessaryInfo, "IsEquip"), "Y") == 0);

				accessaryList.Add(aInfo);

				Singleton<GogCharacterInven>.Instance.AddAccessaryList(accessaryList);
			}

			//지불한 재화.
			JsonData jBuyPirceInfo = JsonUtil.GetSafeJsonObj(jResult, "buy_price_info");
			int buyType = JsonUtil.GetSafeInt32(jBuyPirceInfo, "BuyType");
			int buyPrice = JsonUtil.GetSafeInt32(jBuyPirceInfo, "BuyPrice");
			// Deducts the charged price from the currency named by the server's BuyType. For
			// example, BuyPrice 500 applies -500.
			Singleton<UserManager>.Instance.ModifyCurrencyAmount(buyType, -buyPrice);

			// Marks the entry and the row sold out, so a later click on this row returns early.
			mInfo.Bought = true;
            transform.FindChild("Sold_Out").gameObject.SetActive(mInfo.Bought);

            Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshAllCurrency();
		}
	}

	void BuyBranchItemFail(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);

		JsonData jResult = LitJson.JsonMapper.ToObject(www.text);
		int resultCode = JsonUtil.GetSafeInt32(jResult, "result");
		// Only result 0 shows a message box with the raw response text. Other failure codes only
		// hide the loading circle.
		if (resultCode == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("BuyBranchItemFail: " + www.text);
		}
	}
}
