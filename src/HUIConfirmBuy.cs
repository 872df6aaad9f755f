/*
 * Shows a purchase confirmation window and reports the player's choice through callbacks. Awake
 * wires the OK and Cancel buttons. The caller then passes a DetailBuyInfo to
 * SetConfirmBuyingPanel, which stores it and sets the layer, panel depth, item icon, texts and
 * price display. The button handlers read that stored info, so SetConfirmBuyingPanel must run
 * before any click. Either button plays a click sound, runs its callback and destroys the window.
 */
using UnityEngine;
using MENU_LIST;

public class HUIConfirmBuy : HLobbyUIBase
{
	private DetailBuyInfo mInfo;

	public enum ItemType
	{
		AP = 1,
		GAME_MONEY = 2,
		CHANGE_NICKNAME = 3,
		SOUL_SLOT = 4,
		ITEM_SLOT = 5,
		GACHA_SOUL = 6,
		GACHA_ITEM = 7,
		A_SOUL = 8,
		AN_ITEM = 9,
		ETC_CHARACTER_TYPE = 10
	}

	/// <summary>
	/// Describes one purchase. Layer and panel depth default to "UI_0" and 8 unless the caller
	/// overrides them.
	/// </summary>
	public class DetailBuyInfo
	{
		public ItemType itemType;
		public int tapType;
		public int itemSN;
		public string itemSpriteName;
		public string itemName;
		public string strDesc;
		public int buyType;
		public float buyPrice;
		public int bonusCount;
		public int userBonusRate;
		public int iconOption;
		public Transform transParent;
		public string layerDepth = "UI_0";
		public int panelDepth = 8;
		public Vector3 windowScale = Vector3.one;
		public Vector3 windowPosition = new Vector3(-180f, 0f, 0f);
		public EventDelegate.Callback onOK;
		public EventDelegate.Callback onCancel;
		
		public GogCharacterBase.CHAR_TYPE charType;
		public int charstar;
	}

	void Awake()
	{
		SetButton("Button_Ok", OnClickOK);
		SetButton("Button_Cancel", OnClickCancel);
	}
	
	public void SetConfirmBuyingPanel(DetailBuyInfo info)
	{
		mInfo = info;
		
		// layer
		SetLayer(info.layerDepth);
		
		// panel
		SetUIPanelDepth(info.panelDepth);

		// 아이템 아이콘 설정
		UISprite spriteItem = transform.FindChild("Char_icon").GetComponent<UISprite>();
		
		// The item type picks which sprite helper draws the icon. All types without their own case
		// use the shop sprite helper.
		switch (info.itemType)
		{
		case HUIConfirmBuy.ItemType.A_SOUL:
			GlobalUtils.SetSoulSprite(spriteItem, info.itemSpriteName);
			break;
		case HUIConfirmBuy.ItemType.ETC_CHARACTER_TYPE:
			// The state number is taken from the last character only when an underscore appears
			// after the first character. For example, "hero_2" gives state 2, while a name with no
			// underscore keeps state 1. A non-digit final character makes int.Parse throw.
			int iUnderBarNum = info.itemSpriteName.IndexOf(@"_");
			int iStateNum = 1;
			if (iUnderBarNum > 0) {
				iStateNum = int.Parse(string.Format("{0}", info.itemSpriteName [info.itemSpriteName.Length - 1]));
			}
			GlobalUtils.SetCharSprite(spriteItem, info.itemSpriteName, iStateNum);
			break;
		case HUIConfirmBuy.ItemType.AN_ITEM:
			GlobalUtils.SetAccessarySprite(spriteItem, info.itemSpriteName);
			break;
		default:
			GlobalUtils.SetShopSprite(spriteItem, info.itemSpriteName);
			break;
		}
		spriteItem.MakePixelPerfect();

		// 화폐 타입에 따른 심볼 속성 변경
		UISprite spriteGold = transform.FindChild("Sprite_Gold").GetComponent<UISprite>();
		UILabel symbol = transform.FindChild("Sprite_Gold/SymbolLabel").GetComponent<UILabel>();
		GlobalUtils.SetCurrencySprite(spriteGold, info.buyType);
		
		string strItemName;
		string strInfo;
		// Tab type 5 shows the item name in the product label; other tabs show the description.
		// The title always uses the item name.
		switch (info.tapType)
		{
		case 5:
			strItemName = string.Format("{0}", GlobalUtils.GetText(info.itemName));
			break;
		default:
			strItemName = string.Format("{0}", GlobalUtils.GetText(info.strDesc));
			break;
		}

		SetLabelText("BG/Label_Title", GlobalUtils.GetText(info.itemName));
		SetLabelText("Product_Info/Label", strItemName);
		
		// The currency sprite is shown and the symbol label hidden by default. Only the priced
		// cash-product paths below swap them.
		spriteGold.enabled = true;
		symbol.enabled = false;
		
		switch (info.tapType)
		{
		case 3:		// 캐시 상품
			strInfo = string.Empty;
			float productN = 0f;

			// For a cash product, the store symbol and store price come from the billing manager
			// by serial number.
			strInfo = Singleton<InAppBillingManager>.Instance.GetSymbol(info.itemSN);
			productN = Singleton<InAppBillingManager>.Instance.GetProductN(info.itemSN);

			// 무료 충전서비스 이슈 수정.
			if( info.buyPrice == 0 ) { 
				SetLabelText("Sprite_Gold/Label", "t_viewAd");			
			}else if (!string.IsNullOrEmpty(strInfo)) {
				SetLabelText("Sprite_Gold/Label", string.Format("{0}", productN));
				spriteGold.enabled = false;
				symbol.enabled = true;
				SetLabelText("Sprite_Gold/SymbolLabel", strInfo);
			}else{
				SetLabelText("Sprite_Gold/Label", string.Format("{0}", info.buyPrice));
				// Without a store symbol, the symbol is chosen from the nation type: "KR" gets the
				// won sign and anything else gets a dollar sign.
				if(Singleton<StaticObject>.Instance.m_AppMainInfo.m_szNationType == "KR")
					SetLabelText("Sprite_Gold/SymbolLabel", "￦" );
				else
					SetLabelText("Sprite_Gold/SymbolLabel", "$" );
				spriteGold.enabled = false;
				symbol.enabled = true;
			}
			break;
		default:
			// 무료 충전서비스 이슈 수정.
			if( info.buyPrice == 0 ) { 
				SetLabelText("Sprite_Gold/Label", "t_viewAd");			
			}else{
				// "#,0" rounds to a whole number and groups thousands, so 1500 shows as "1,500".
				SetLabelText("Sprite_Gold/Label", string.Format("{0:#,0}", info.buyPrice));
			}			
			break;
		}

		// Info text
		SetLabelText("Label_Info", "t_shop_confirm_buy");
	}

	private void SetLayer(string strLayer)
	{
		mUIDepthLayer = strLayer;
		GlobalUtils.MoveToLayer(transform, LayerMask.NameToLayer(strLayer));
	}
	
	private void SetUIPanelDepth(int depth)
	{
		UIPanel panel = transform.GetComponent<UIPanel>();
		// A window without a UIPanel keeps its depth unchanged.
		if (panel != null)
		{
			panel.depth = depth;
		}
	}

	void OnClickOK()
	{
		// The lobby sound manager is used when present; otherwise the general sound manager plays
		// the click.
		if (EasyFind<LobbySoundManager>.instance != null)
			EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_BUTTON, false);
		else
			EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_BUTTON, false);
		// The callback runs before the window is destroyed, so it still sees this window's state.
		if (mInfo.onOK != null) mInfo.onOK();
		Destroy(gameObject);
	}
	
	void OnClickCancel()
	{
		if (EasyFind<LobbySoundManager>.instance != null)
			EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_BUTTON, false);
		else
			EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_BUTTON, false);
		if (mInfo.onCancel != null) mInfo.onCancel();
		Destroy(gameObject);
	}
}
