/*
 * Drives the lobby screen where one character's six accessory slots are equipped from an inventory
 * list, with a detail popup, a stat panel and the item-slot purchase prompt. Setup loads the
 * edited character into the slots and fills the scroll list with unequipped accessories. Picking
 * an item opens the detail panel (ShowDetail); Equip switches to slot-selection mode and shows
 * arrows on the six slots; choosing a slot calls EquipAccessaryReq, which posts to the server. The
 * reply, or a local shortcut during the item tutorial, updates the slot, the character's E0 to E5
 * data, the equipped flags and the stat labels. Slot indices 0 to 5 are shared by ItemType, the E0
 * to E5 fields and the arrow buttons, so all three must keep the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Screen controller for one character's accessories; mMode tracks whether the detail popup is
/// open, a sale is being confirmed, or the user is picking a slot to equip into.
/// </summary>
public class LobbyEquipment : HLobbyUIBase
{
    /// <summary>
    /// NORMAL is the idle state; ShowDetail, ClickSell_DetailPanel and ClickEquip_DetailPanel move
    /// to the other three, and closing, equipping or going back returns to NORMAL.
    /// </summary>
    public enum Mode
    {
        NORMAL,
        DETAIL_VIEW,
        DETAIL_SELL,
        SELECTING_EQUIP_SLOT,
    }
    /// <summary>
    /// Picks which of the Equip and Sell buttons SetupDetailPanel leaves visible.
    /// </summary>
    public enum DetailPanelEnableButton
    {
        NONE,
        EQUIP_SELL,
        ALL,
    }

    /// <summary>
    /// Values 0 to 5 are used directly as equip positions: EquipAccessaryReq results are cast back
    /// to ItemType, and SetActiveMatchingArrows hands each slot its number. OWNER_CHARACTER is 9,
    /// outside that range, so casting a position never yields the character slot.
    /// </summary>
    public enum ItemType
    {
        // matchingslot
        ACCESSARY_TOP,
        ACCESSARY_T_R,
        ACCESSARY_B_R,
        ACCESSARY_BOTTOM,
        ACCESSARY_B_L,
        ACCESSARY_T_L,
        OWNER_CHARACTER = 9,
    }

    /// <summary>
    /// 선택 아이템 디테일 판넬
    /// </summary>
    private Transform mPanelDetail;
    /// <summary>
    /// Equip and Sell are shown or hidden per item by SetEnableButton; Sell's collider is also
    /// turned off during the tutorial.
    /// </summary>
    private UIButton equipButton_detailPanel;
    private UIButton sellButton_detailPanel;
    private UIButton upgradeButton_detailPanel;
    private UIButton composeButton_detailPanel;

    /// <summary>
    /// 장착슬롯
    /// </summary>
    private Dictionary<ItemType, LobbyMatchingItem> mMatchingItem = new Dictionary<ItemType, LobbyMatchingItem>();

    /// <summary>
    /// 아이템 스크롤뷰
    /// </summary>
    private LobbyScrollViewEquipment mScrollView;

    /// <summary>
    /// List SN of the character being edited, copied from its update data in Setup and used for
    /// every later character lookup, stat read and the equip request.
    /// </summary>
    public int mCharacterListSN;
    /// <summary>
    /// Set from outside this class when an inventory item is picked; read as the item to equip or
    /// sell.
    /// </summary>
    public int mSelectedAccessaryListSN
    {
        get { return selectAccListSN; }
        set { selectAccListSN = value; }
    }
    private int selectAccListSN;

    //------------------------------------------------------------------------
	void Awake()
	{
        // The scroll behaviour is added at runtime to the Inventory child, then given the grid and
        // its InvenItem template so it can clone rows.
        mScrollView = transform.FindChild("ScrollParent_E/Inventory").gameObject.AddComponent<LobbyScrollViewEquipment>();
        UIGrid grid = mScrollView.GetComponentInChildren<UIGrid>();
        GameObject gridItem = grid.transform.FindChild("InvenItem").gameObject;
        mScrollView.Init("Inventory", grid, gridItem, 50);
    }

    /// <summary>
    /// Finds and caches the slot widgets and detail-panel buttons once; returns at once when
    /// mInitialized is set, so the slot dictionary and button handlers are not built twice.
    /// </summary>
    public override void InitialSetup(LobbyManager lobbyManager)
    {
        if (mInitialized) return;

        base.InitialSetup(lobbyManager);

        Transform trPartyInfo = transform.FindChild("panel/1_PartyInfo/1_ItemList");
        // Cleared first so the Add calls below cannot throw on duplicate keys.
        mMatchingItem.Clear();

        LobbyMatchingItem item;

        item = trPartyInfo.FindChild("Character_0").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.OWNER_CHARACTER, item);

        // Hierarchy names run Item_1 to Item_6 but map to TOP, T_L, B_L, BOTTOM, B_R, T_R, which
        // differs from the enum order; keep this mapping in step with the scene layout.
        item = trPartyInfo.FindChild("Item_1").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_TOP, item);

        item = trPartyInfo.FindChild("Item_2").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_T_L, item);

        item = trPartyInfo.FindChild("Item_3").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_B_L, item);

        item = trPartyInfo.FindChild("Item_4").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_BOTTOM, item);

        item = trPartyInfo.FindChild("Item_5").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_B_R, item);

        item = trPartyInfo.FindChild("Item_6").GetComponent<LobbyMatchingItem>();
        mMatchingItem.Add(ItemType.ACCESSARY_T_R, item);


        mPanelDetail = transform.FindChild("4_Detail_Item");
        // The panel is shown while its buttons are wired and its labels set, then hidden again at
        // the end of this method; SetActiveDetailPanel calls into mLobbyManager, so that field
        // must already be set.
        SetActiveDetailPanel(true);
        {
            equipButton_detailPanel = mPanelDetail.FindChild("Button_Equip").GetComponent<UIButton>();
            // EventDelegate.Set replaces any existing onClick handlers rather than adding to them.
            EventDelegate.Set( equipButton_detailPanel.onClick, ClickEquip_DetailPanel);

            sellButton_detailPanel = mPanelDetail.FindChild("Button_Sell").GetComponent<UIButton>();
            EventDelegate.Set(sellButton_detailPanel.onClick, ClickSell_DetailPanel);

            UIButton OkButton = mPanelDetail.FindChild("Button_Ok").GetComponent<UIButton>();
            EventDelegate.Set(OkButton.onClick, ClickOK_DetailPanel);
        }

        SetButton("panel/BG_Stretch/button_add_slot", ClickBuyItemSlot);

        SetLabelText("4_Detail_Item/Button_Sell/Label", "t_item_sell");
        SetLabelText("4_Detail_Item/Button_Equip/Label", "t_item_equip");

        SetLabelText("ScrollLabel", "t_Scroll_Info");

        // For Chinese, the two subtitle labels get key strings; each child and UILabel is
        // null-checked, so a missing object just skips that label.
        if (Singleton<StaticObject>.Instance.IsChinese())
        {
            Transform tr = null;
            UILabel label = null;

            if (null != (tr = transform.FindChild("BG(1)/Label_SubTitle")))
            {
                if (null != (label = tr.GetComponent<UILabel>()))
                {
                    label.text = "t_equip_item_character";
                }
            }

            if (null != (tr = transform.FindChild("BG(2)/Label_SubTitle")))
            {
                if (null != (label = tr.GetComponent<UILabel>()))
                {
                    label.text = "t_equip_item_itemlist";
                }
            }
        }		
		SetActiveDetailPanel(false);

        // panel_over is the overlay SetActiveMatchingArrows shows during slot selection; it starts
        // hidden.
        transform.FindChild("panel_over").gameObject.SetActive(false);
	}

    // 이 화면에 들어 왔을때 세팅
    public void Setup(StaticObject.LOBBY_PAGE pageToReturn)
    {
        // Remembered so ClickBackButton knows where to go afterwards.
        mPageToReturn = pageToReturn;
        // The character comes from the lobby manager's editing SN; a missing character makes
        // charInfo null and the next line throws.
        GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mLobbyManager.m_EditingCharacterSN);
        GogCharacterInfo.GogCharacterUpdateData updateData = charInfo.m_CharacterUpdateData;
        mCharacterListSN = updateData.CharacterListSN;
        mMatchingItem[ItemType.OWNER_CHARACTER].SetCharacter(charInfo.GetConvertOldChacter(), LobbyMatchingItem.Mode.CHARACTER);

        // E0 to E5 feed slots 0 to 5 in enum order, the same order the equip handlers write back.
        SetMatchingItem(ItemType.ACCESSARY_TOP, updateData.E0 );
        SetMatchingItem(ItemType.ACCESSARY_T_R, updateData.E1 );
        SetMatchingItem(ItemType.ACCESSARY_B_R, updateData.E2 );
        SetMatchingItem(ItemType.ACCESSARY_BOTTOM, updateData.E3 );
        SetMatchingItem(ItemType.ACCESSARY_B_L, updateData.E4 );
        SetMatchingItem(ItemType.ACCESSARY_T_L, updateData.E5 );

        // Also refreshes the inventory count and the stat panel.
        RefreshAccessaryInventory();

        //tutor: 
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM && TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.TutoEquipDepth();
        }
        
    }

    /// <summary>
    /// Rebuilds the list model from all accessories, skipping equipped ones, and redraws the list,
    /// count and stats. Keys are consecutive row positions, not list SNs: with accessories A
    /// (equipped), B, C, B gets row 0 and C row 1.
    /// </summary>
    public void RefreshAccessaryInventory()
    {
        mScrollView.mDicSetupInfo.Clear();
        int virListPos = 0;
        foreach (AccessaryInfo accInfo in Singleton<GogCharacterInven>.Instance.m_listAccessary)
        {
            bool alreadyEquiped = accInfo.IsEquip;
            if (!alreadyEquiped)
            {
                mScrollView.mDicSetupInfo.Add(virListPos, accInfo);
                virListPos++;
            }
        }
        // The block size is the full accessory count, equipped ones included, while the dictionary
        // holds only the unequipped ones.
        mScrollView.SetBlockSize = Singleton<GogCharacterInven>.Instance.m_listAccessary.Count;
        GlobalUtils.DebugLog("RefreshAccessaryInventory");
        // ScrollVIewResetPosition is passed as the callback that snaps the scroll view back to its
        // start.
        mScrollView.RefreshAll(ScrollVIewResetPosition, false);

        RefreshInvenCount();
        RefreshStatValue();
    }

    private void ScrollVIewResetPosition()
    {
        mScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Opens the detail popup for one accessory. During tutorial play, Sell and OK are made
    /// unclickable so Equip is the only way on; TutoEquipAccessaryOK turns them back on.
    /// </summary>
    public void ShowDetail(int accessaryListSN, DetailPanelEnableButton enableButton)
    {
        mMode = Mode.DETAIL_VIEW;
        SetActiveDetailPanel(true);
        SetupDetailPanel(accessaryListSN, enableButton);

        if(TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.TutoEquipDepthReturn();
            sellButton_detailPanel.GetComponent<BoxCollider>().enabled = false;
            mPanelDetail.FindChild("Button_Ok").GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            // Once the item tutorial has stopped playing but is still at the _ITEM step, OK is
            // made clickable again.
            if (!TutorialManager.Instance.isPalying && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM)
            {
                mPanelDetail.FindChild("Button_Ok").GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
    /// <summary>
    /// Showing the panel moves it onto layer UI02, adds that layer to the camera culling mask and
    /// points UI events at UI02, so only the popup takes input; hiding removes UI02 and returns
    /// events to UI_0.
    /// </summary>
    private void SetActiveDetailPanel(bool bActive)
    {
        mPanelDetail.gameObject.SetActive(bActive);

        if (bActive)
        {
            GlobalUtils.MoveToLayer(mPanelDetail, LayerMask.NameToLayer("UI02"));
            mLobbyManager.ModifyCameraCullingMask("UI02", true);
            mLobbyManager.SetUICameraEventMask("UI02");
        }
        else
        {
            mLobbyManager.ModifyCameraCullingMask("UI02", false);
            mLobbyManager.SetUICameraEventMask("UI_0");
        }
    }

    private Transform trStarPos;
    private GameObject goStarObj;
    /// <summary>
    /// Fills the popup from the inventory entry whose ListSN matches; with no match it logs an
    /// error and returns, leaving the popup showing older content.
    /// </summary>
    private void SetupDetailPanel(int accessaryListSN, DetailPanelEnableButton enableButton)
    {
        //Find AccessaryInfo
        AccessaryInfo accInfo = null;
        foreach (AccessaryInfo ai in  GogCharacterInven.Instance.m_listAccessary )
        {
            if (ai.ListSN == accessaryListSN)
            {
                accInfo = ai;
                break;
            }
        }

        if (accInfo == null)
        {
            Debug.LogError("No Info - accessaryListSN: " + accessaryListSN);
            return;
        }

        // Only AccessarySN is used below to look up the table row; the other fields are set but
        // not read in this method.
        UserAccessaryInfo accessarItem = new UserAccessaryInfo();
        accessarItem.AccessaryListSN = accessaryListSN;
        accessarItem.AccessarySN = accInfo.AccessarySN;
		accessarItem.EnchantLevel = 1;
        AccessaryTableManager.AccessaryInfo tableInfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(accessarItem.AccessarySN);

        //Label
        mPanelDetail.FindChild("Info/Label_Name").GetComponent<UILabel>().text = tableInfo.Name;
        mPanelDetail.FindChild("Info/Label_Stat").GetComponent<UILabel>().text = tableInfo.Info;

        //Icon
        mPanelDetail.FindChild("Info/Sprite_Icon").GetComponent<UISprite>().spriteName = tableInfo.File;

        //Star
        if (trStarPos == null)
        {
            trStarPos = mPanelDetail.FindChild("Info/Sprite_Icon/Star_Pos");
        }
        if (goStarObj == null)
        {
            goStarObj = mPanelDetail.FindChild("Info/Sprite_Icon/StarObj").gameObject;
        }
        GlobalUtils.MakeStar(trStarPos, goStarObj, tableInfo.Star);


        switch (enableButton)
        {
            case DetailPanelEnableButton.NONE:
                SetEnableButton(equipButton_detailPanel, false);
                SetEnableButton(sellButton_detailPanel, false);
                break;
            // Sell is always shown here; Equip depends on the character type. For a WEAPON
            // character an item of table Type 3 hides Equip, for a SKILL character Type 2 hides
            // it, and any other character type leaves bEnableEquip false so Equip is hidden.
            case DetailPanelEnableButton.EQUIP_SELL:
                {
                    bool bEnableEquip = false;
                    GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
                    if (charInfo.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.WEAPON)
                    {
                        bEnableEquip = (tableInfo.Type != 3);
                    }
                    else if (charInfo.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL)
                    {
                        bEnableEquip = (tableInfo.Type != 2);
                    }

                    SetEnableButton(equipButton_detailPanel, bEnableEquip);
                    SetEnableButton(sellButton_detailPanel, true);
                }
                break;
            case DetailPanelEnableButton.ALL:
                SetEnableButton(equipButton_detailPanel, true);
                SetEnableButton(sellButton_detailPanel, true);
                break;
        }
    }
    /// <summary>
    /// Shows the button's object when bEnable is true and hides it when false.
    /// </summary>
    private void SetEnableButton(UIButton btn, bool bEnable)
    {
        if (bEnable)
        {
            btn.gameObject.SetActive(true);
        }
        if (!bEnable)
        {
            btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves slot selection first. While the item tutorial sits at _ITEM and is no longer playing,
    /// it advances the tutorial to the enchant dialogue and goes home; while it is playing it only
    /// steps the tutorial back and stays here. Otherwise it returns to the page given to Setup,
    /// reopening character details for DETAILINFO.
    /// </summary>
    public void ClickBackButton()
    {
        if (mMode == Mode.SELECTING_EQUIP_SLOT)
        {
            mMode = Mode.NORMAL;
            SetActiveMatchingArrows(false);
        }
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM && !TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.tutoType = TutorialTabelManager.TutorialData.TUTO_TYPE._ENCHANT;
            TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._ENC_DIAL;
            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
            return;
        }else if(TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.TutoEquipDepth();
            return;
        }
        if (mPageToReturn == StaticObject.LOBBY_PAGE.DETAILINFO)
        {
            GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
            mLobbyManager.OpenDetailInfo(charInfo);
        }
        else
        {
            mLobbyManager.OpenPage(mPageToReturn);
        }
    }

    /// <summary>
    /// Closes the popup and returns to NORMAL, which also restores the UI_0 event mask.
    /// </summary>
    public void ClickOK_DetailPanel()
    {
        mMode = Mode.NORMAL;
        SetActiveDetailPanel(false);
    }

    /// <summary>
    /// Hides the popup and shows the six slot arrows; the slot the user then picks calls
    /// EquipAccessaryReq.
    /// </summary>
    private void ClickEquip_DetailPanel()
    {
        mMode = Mode.SELECTING_EQUIP_SLOT;
        SetActiveDetailPanel(false);
        SetActiveMatchingArrows(true);

        // In tutorial play, looks for the tutorial's item SN among the character's six slots,
        // checking E0 first and stopping at the first hit.
        if (TutorialManager.Instance.isPalying)
        {
            GogCharacterInfo chardata = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
            int itemSN = Singleton<Tablesmanager>.Instance.m_TutorialTableManager.GetTutorialData((int)TutorialManager.Instance.tutoType).itemSN;
            bool[] itemAccChek = new bool[6];

            if (chardata.m_CharacterUpdateData.E0.AccessarySN == itemSN) { itemAccChek[0] = true; }
            else if (chardata.m_CharacterUpdateData.E1.AccessarySN == itemSN) { itemAccChek[1] = true; }
            else if (chardata.m_CharacterUpdateData.E2.AccessarySN == itemSN) { itemAccChek[2] = true; }
            else if (chardata.m_CharacterUpdateData.E3.AccessarySN == itemSN) { itemAccChek[3] = true; }
            else if (chardata.m_CharacterUpdateData.E4.AccessarySN == itemSN) { itemAccChek[4] = true; }
            else if (chardata.m_CharacterUpdateData.E5.AccessarySN == itemSN) { itemAccChek[5] = true; }

            for (int i = 0; i < itemAccChek.Length; i++)
            {
                if(itemAccChek[i])
                {
                    // On a match itemSN is overwritten with that slot index (0 to 5), so the test
                    // below passes and tutorial play is switched off; without a match itemSN keeps
                    // the table value and is compared against 6.
                    itemSN = i;
                }
            }
            if (itemSN < itemAccChek.Length)
            {
                TutorialManager.Instance.isPalying = false;
            }
        }
    }

    /// <summary>
    /// Hides the popup before the sell confirmation opens on layer UI03; when the sale succeeds,
    /// RefreshAccessaryInventory rebuilds the list.
    /// </summary>
    private void ClickSell_DetailPanel()
    {
        SetActiveDetailPanel(false);
        GlobalUtils.ConfirmSell(new LobbySellItem.SetupInfo() { mode = LobbySellItem.Mode.ACCESSARY, itemListSN = mSelectedAccessaryListSN, onSellOK = RefreshAccessaryInventory, layer = "UI03", transParent = this.transform });
        mMode = Mode.DETAIL_SELL;
    }

    private void ClickUpgrade_DetailPanel()
    {
    }

    private void ClickCompose_DetailPanel()
    {
    }

    /// <summary>
    /// Ignored while the tutorial is at the _ITEM step; otherwise asks for confirmation, and the
    /// message box is given this object and the method name DoBuyItemSlot to call.
    /// </summary>
    private void ClickBuyItemSlot()
    {
        //tutor:
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM)
            return;
        MessageBoxUI.Instance.ShowMessgeBoxOK_Cancle("t_equip_confirm_buy_slot", this.gameObject, "DoBuyItemSlot");
    }

    /// <summary>
    /// Sends the user to the store preset to the item-slot purchase.
    /// </summary>
    private void DoBuyItemSlot()
    {
        mLobbyManager.OpenStore_AutoSelect(HLobbyStore.AutoOpenMode.ITEM_SLOT);
    }

    //..............................................................................................
    public Mode mMode = Mode.NORMAL;
    StaticObject.LOBBY_PAGE mPageToReturn = StaticObject.LOBBY_PAGE.HOME;
    /// <summary>
    /// equipPos is the slot index 0 to 5. During item-tutorial play no request is sent and
    /// TutoEquipAccessaryOK updates everything locally. Otherwise it posts character SN, position
    /// and selected accessory SN with the user's SN and auth code in the URL, and shows the loading
    /// circle until EquipAccessaryOK or EquipAccessaryFail, named here as callbacks on this object,
    /// hides it.
    /// </summary>
    public void EquipAccessaryReq(int equipPos)
    {
        //tutor:
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM && TutorialManager.Instance.isPalying)
        {
            TutoEquipAccessaryOK();
            return;
        }

        // Request		
        GOGWebMsg msg = new GOGWebMsg();

        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        string strURL = GlobalUtils.SER_URL() + "GOG/character/accessaryarrange/" + userSN + "/" + userAuthCode;

        msg.AddKeyValue("nCharacterListSN", mCharacterListSN);
        msg.AddKeyValue("nEquipPos", equipPos);
        Debug.LogWarning(" character/accessaryarrange Acc List SN : " + mSelectedAccessaryListSN);
        msg.AddKeyValue("nAccessaryListSN", mSelectedAccessaryListSN);
        msg.SetUrl(strURL);
        msg.SetCallbackInfo(gameObject, "EquipAccessaryOK", "EquipAccessaryFail");

        GOGNetwork nw = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        nw.Send(msg, GOGNetwork.WebMessageType.POST);

        mLobbyManager.SetActiveLoadingCircle(true);
    }

    /// <summary>
    /// Local copy of EquipAccessaryOK's update for the tutorial: the slot comes from
    /// TutorialManager.equipPos and the item data is fixed in code instead of read from a server
    /// reply. It ends by making Sell and OK clickable again and stopping tutorial play.
    /// </summary>
    private void TutoEquipAccessaryOK()
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        
        mMode = Mode.NORMAL;
        SetActiveMatchingArrows(false);

        int nEquipPos = TutorialManager.Instance.equipPos;

        UserAccessaryInfo accessarItem = new UserAccessaryInfo();
        accessarItem.AccessaryListSN = mSelectedAccessaryListSN;
        accessarItem.AccessarySN = 12;
        accessarItem.EnchantLevel = 0;

        // If the slot already holds something, the list SN read from its update data is looked up
        // and that accessory is marked unequipped; a failed lookup is only logged.
        if (mMatchingItem[(ItemType)nEquipPos].character != null)
        {
            int prevAccListSN = mMatchingItem[(ItemType)nEquipPos].character.updateData.CharacterListSN;
            AccessaryInfo prevEquipAccessaary = GogCharacterInven.Instance.GetAccessaryInstance(prevAccListSN);
            if (prevEquipAccessaary == null)
            {
                Debug.LogError("doesn't exist prevAccListSN: " + prevAccListSN);
            }
            else
            {
                prevEquipAccessaary.IsEquip = false;
            }
        }

        //Refresh equip item in panel
        SetMatchingItem((ItemType)nEquipPos, accessarItem);

        //Refresh inventory, character
        AccessaryInfo accessaryInfo = GogCharacterInven.Instance.GetAccessaryInstance(mSelectedAccessaryListSN);
        accessaryInfo.IsEquip = true;


        //refresh character data
        GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
        // Positions 0 to 5 write E0 to E5; any other value leaves the character data unchanged.
        switch (nEquipPos)
        {
            case 0:
                charInfo.m_CharacterUpdateData.E0 = accessarItem;
                break;
            case 1:
                charInfo.m_CharacterUpdateData.E1 = accessarItem;
                break;
            case 2:
                charInfo.m_CharacterUpdateData.E2 = accessarItem;
                break;
            case 3:
                charInfo.m_CharacterUpdateData.E3 = accessarItem;
                break;
            case 4:
                charInfo.m_CharacterUpdateData.E4 = accessarItem;
                break;
            case 5:
                charInfo.m_CharacterUpdateData.E5 = accessarItem;
                break;
        }

        // Final stats are rebuilt before RefreshAccessaryInventory redraws the stat labels from
        // them.
        charInfo.ResetFinalStat();
        //refresh inventory
        RefreshAccessaryInventory();

        //tutor:
        sellButton_detailPanel.GetComponent<BoxCollider>().enabled = true;
        mPanelDetail.FindChild("Button_Ok").GetComponent<BoxCollider>().enabled = true;
        TutorialManager.Instance.isPalying = false;
    }

	/// <summary>
	/// Server reply for an equip request. Mode and arrows are reset before the result check, so an
	/// error message still leaves the screen in NORMAL.
	/// </summary>
	private void EquipAccessaryOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        mMode = Mode.NORMAL;
        SetActiveMatchingArrows(false);

        JsonData jsonData = JsonMapper.ToObject(www.text);

        int resultCode = JsonUtil.GetSafeInt32(jsonData, "result");
        // Any result other than 1 shows the server's code and message and changes no data.
        if (resultCode != 1)
        {
            string resultMessage = JsonUtil.GetSafeString(jsonData, "message");
            MessageBoxUI.Instance.ErrorMessage(resultCode, resultMessage, null);
            return;
        }

        // The equip position comes from the reply, not from the request, and is cast to ItemType;
        // for example 2 selects ACCESSARY_B_R and writes E2.
        int nEquipPos = JsonUtil.GetSafeInt32(jsonData, "EquipPos");
        JsonData equipInfo_json = JsonUtil.GetSafeJsonObj(jsonData, "equip_info");

        UserAccessaryInfo accessarItem = new UserAccessaryInfo();
        accessarItem.AccessaryListSN = mSelectedAccessaryListSN;
        accessarItem.AccessarySN = JsonUtil.GetSafeInt32(equipInfo_json, "AccessarySN");
        accessarItem.EnchantLevel = JsonUtil.GetSafeInt32(equipInfo_json, "EnchantLevel");


        // DeleteAccessaryListSN names an accessory the server has removed; if it is the one being
        // replaced in this slot, it is dropped from the inventory instead of just being marked
        // unequipped.
        int deleteAccListSN = JsonUtil.GetSafeInt32(jsonData, "DeleteAccessaryListSN");

        if (mMatchingItem[(ItemType)nEquipPos].character != null)
        {
            int prevAccListSN = mMatchingItem[(ItemType)nEquipPos].character.updateData.CharacterListSN;
            AccessaryInfo prevEquipAccessaary = GogCharacterInven.Instance.GetAccessaryInstance(prevAccListSN);
            if (prevEquipAccessaary == null)
            {
                Debug.LogError("doesn't exist prevAccListSN: " + prevAccListSN);
            }
            else if (deleteAccListSN == prevAccListSN)
            {
                GogCharacterInven.Instance.RemoveAccessary(deleteAccListSN);
            }
            else
            {
                prevEquipAccessaary.IsEquip = false;
            }
        }

        //Refresh equip item in panel
        SetMatchingItem((ItemType)nEquipPos, accessarItem);

        //Refresh inventory, character
        AccessaryInfo accessaryInfo = GogCharacterInven.Instance.GetAccessaryInstance(mSelectedAccessaryListSN);
        // Marking the new item equipped before RefreshAccessaryInventory keeps it out of the
        // rebuilt list and the unequipped count.
        accessaryInfo.IsEquip = true;

        GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
        switch (nEquipPos)
        {
            case 0:
                charInfo.m_CharacterUpdateData.E0 = accessarItem;
                break;
            case 1:
                charInfo.m_CharacterUpdateData.E1 = accessarItem;
                break;
            case 2:
                charInfo.m_CharacterUpdateData.E2 = accessarItem;
                break;
            case 3:
                charInfo.m_CharacterUpdateData.E3 = accessarItem;
                break;
            case 4:
                charInfo.m_CharacterUpdateData.E4 = accessarItem;
                break;
            case 5:
                charInfo.m_CharacterUpdateData.E5 = accessarItem;
                break;
        }

        charInfo.ResetFinalStat();
        //refresh inventory
        RefreshAccessaryInventory();
    }

    /// <summary>
    /// Transport failure: clears the loading circle and slot selection and shows the raw response
    /// text.
    /// </summary>
    private void EquipAccessaryFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        mMode = Mode.NORMAL;
        SetActiveMatchingArrows(false);

        MessageBoxUI.Instance.ShowMessgeBox("EquipAccessaryFail: " + www.text);
    }

    /// <summary>
    /// A list SN of 0 clears the slot; any other value loads that accessory into it.
    /// </summary>
    public void SetMatchingItem(ItemType slotPos, int accessaryListSN)
    {
        if (accessaryListSN == 0)
        {
            mMatchingItem[slotPos].Clear();
        }
        else
        {
            mMatchingItem[slotPos].SetAccessary(accessaryListSN);
        }
    }

    public void SetMatchingItem(ItemType slotPos, UserAccessaryInfo accInfo)
    {
        mMatchingItem[slotPos].SetAccessary(accInfo);
    }

    /// <summary>
    /// Returns the live slot dictionary, so callers can change the slots directly.
    /// </summary>
    public Dictionary<ItemType, LobbyMatchingItem> DicMactingItem { get { return mMatchingItem; } }

    /// <summary>
    /// Each accessory slot gets its own index 0 to 5, matching the ItemType values, which is the
    /// position later sent as equipPos.
    /// </summary>
    public void SetActiveMatchingArrows(bool bActive)
    {
        transform.FindChild("panel_over").gameObject.SetActive(bActive);
        mMatchingItem[ItemType.ACCESSARY_TOP].OnSelectButton(bActive,0);
        mMatchingItem[ItemType.ACCESSARY_T_R].OnSelectButton(bActive,1);
        mMatchingItem[ItemType.ACCESSARY_B_R].OnSelectButton(bActive,2);
        mMatchingItem[ItemType.ACCESSARY_BOTTOM].OnSelectButton(bActive,3);
        mMatchingItem[ItemType.ACCESSARY_B_L].OnSelectButton(bActive,4);
        mMatchingItem[ItemType.ACCESSARY_T_L].OnSelectButton(bActive,5);
    }

    /// <summary>
    /// Fills the four stat rows from the character's level data plus accessory bonuses. accStat
    /// must hold keys 1 and 2, plus 3 and 4 for non-skill characters or 5 and 6 for skill
    /// characters, since indexing a missing key throws.
    /// </summary>
    private void RefreshStatValue()
    {
        GogCharacterInfo charInfo = GogCharacterInven.Instance.GetCharacter(mCharacterListSN);
        Transform tr = transform.FindChild("panel/3_Stat");
        UILabel labelCurStat = null;
        UILabel labelBonusStat = null;

        Dictionary<int, float> accStat = GlobalUtils.GetAccessaryStat(mCharacterListSN);

        //HP
        if (Singleton<StaticObject>.Instance.IsChinese())
        {
            tr.FindChild("1_HP/2_Label_HP(KR)").GetComponent<UILabel>().text = "t_equip_item_hp";
        }
        else
        {
            tr.FindChild("1_HP/2_Label_HP(KR)").GetComponent<UILabel>().text = "HP";
        }
        labelCurStat = tr.FindChild("1_HP/3_Label_HP").GetComponent<UILabel>();
        labelBonusStat = tr.FindChild("1_HP/1_Label_Bonus").GetComponent<UILabel>();
        // Bonuses are truncated to int: MaxHP 100 with bonus 15.6 shows "115" and "(+15)". A bonus
        // of 0 or less shows the base value with an empty bonus label.
        if (accStat[2] > 0)
        {
            labelCurStat.text = string.Format("{0}", charInfo.m_GogLevelUpdateData.MaxHP + (int)accStat[2]);
            labelBonusStat.text = string.Format("(+{0})", (int)accStat[2]);
        }
        else
        {
            labelCurStat.text = charInfo.m_GogLevelUpdateData.MaxHP.ToString();
            labelBonusStat.text = string.Empty;
        }

        //power
        if (Singleton<StaticObject>.Instance.IsChinese())
        {
            tr.FindChild("2_Power/2_Label_Power(KR)").GetComponent<UILabel>().text = "t_equip_item_pow";
        }
        else
        {
            tr.FindChild("2_Power/2_Label_Power(KR)").GetComponent<UILabel>().text = "Pow";
        }
        labelCurStat = tr.FindChild("2_Power/3_Label_Power").GetComponent<UILabel>();
        labelBonusStat = tr.FindChild("2_Power/1_Label_Bonus").GetComponent<UILabel>();
        if (accStat[1] > 0)
        {
            labelCurStat.text = string.Format("{0}", charInfo.m_GogLevelUpdateData.Power + (int)accStat[1]);
            labelBonusStat.text = string.Format("(+{0})", (int)accStat[1]);
        }
        else
        {
            labelCurStat.text = charInfo.m_GogLevelUpdateData.Power.ToString();
            labelBonusStat.text = string.Empty;
        }


        // Skill characters reuse the Reload and Bullet rows to show cooltime and duration.
        if (charInfo.m_GogCharacterBase.CharacterType != GogCharacterBase.CHAR_TYPE.SKILL)
        {

            //Reload
            if (Singleton<StaticObject>.Instance.IsChinese())
            {
                tr.FindChild("3_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = "t_equip_item_reload";
            }
            else
            {
                tr.FindChild("3_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = "Reload";
            }
            labelCurStat = tr.FindChild("3_Reload/3_Label_Reload").GetComponent<UILabel>();
            labelBonusStat = tr.FindChild("3_Reload/1_Label_Bonus").GetComponent<UILabel>();
            if (accStat[3] > 0)
            {
                // Reload bonuses are subtracted and clamped at zero: delay 1.5 with bonus 2 shows
                // "0s" and "(-2)"; the 0.## format keeps at most two decimals.
                float fRel = charInfo.m_GogLevelUpdateData.ReloadBulletDelay - accStat[3];
                if (fRel <= 0f) { fRel = 0f; }
                labelCurStat.text = string.Format("{0:0.##}s", fRel);
                labelBonusStat.text = string.Format("(-{0:0.##})", accStat[3]);
            }
            else
            {
                labelCurStat.text = string.Format("{0:0.##}s", charInfo.m_GogLevelUpdateData.ReloadBulletDelay);
                labelBonusStat.text = string.Empty;
            }

            //Bullet
            if (Singleton<StaticObject>.Instance.IsChinese())
            {
                tr.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "t_equip_item_bullet";
            }
            else
            {
                tr.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "Bullet";
            }
            labelCurStat = tr.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>();
            labelBonusStat = tr.FindChild("4_Bullet/1_Label_Bonus").GetComponent<UILabel>();
            if (accStat[4] > 0)
            {
                labelCurStat.text = string.Format("{0}", charInfo.m_GogLevelUpdateData.MaxBullet + (int)accStat[4]);
                labelBonusStat.text = string.Format("(+{0})", (int)accStat[4]);
            }
            else
            {
                labelCurStat.text = charInfo.m_GogLevelUpdateData.MaxBullet.ToString();
                labelBonusStat.text = string.Empty;
            }

        }
        else
        {
            //쿨타임
            if (Singleton<StaticObject>.Instance.IsChinese())
            {
                tr.FindChild("3_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = "t_equip_item_cooltime";
            }
            else
            {
                tr.FindChild("3_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = "Cooltime";
            }
            labelCurStat = tr.FindChild("3_Reload/3_Label_Reload").GetComponent<UILabel>();
            labelBonusStat = tr.FindChild("3_Reload/1_Label_Bonus").GetComponent<UILabel>();
            if (accStat[5] > 0)
            {
                // Cooltime uses ChargeSpeed minus the bonus, clamped at zero, as with reload.
                float fRel = charInfo.m_GogLevelUpdateData.ChargeSpeed - accStat[5];
                if (fRel <= 0f) { fRel = 0f; }
                labelCurStat.text = string.Format("{0:0.##}s", fRel);
                labelBonusStat.text = string.Format("(-{0:0.##})", accStat[5]);
            }
            else
            {
                labelCurStat.text = string.Format("{0:0.##}s", charInfo.m_GogLevelUpdateData.ChargeSpeed);
                labelBonusStat.text = string.Empty;
            }

            //Duration
            if (Singleton<StaticObject>.Instance.IsChinese())
            {
                tr.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "t_equip_item_duration";
            }
            else
            {
                tr.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "Duration";
            }
            labelCurStat = tr.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>();
            labelBonusStat = tr.FindChild("4_Bullet/1_Label_Bonus").GetComponent<UILabel>();
            if (accStat[6] > 0)
            {
                // Duration bonuses are added, not subtracted: 3 plus 0.5 shows "3.5s" and
                // "(+0.5)".
                labelCurStat.text = string.Format("{0:0.##}s", charInfo.m_GogLevelUpdateData.Duration + accStat[6]);
                labelBonusStat.text = string.Format("(+{0:0.##})", accStat[6]);
            }
            else
            {
                labelCurStat.text = string.Format("{0:0.##}s", charInfo.m_GogLevelUpdateData.Duration);
                labelBonusStat.text = string.Empty;
            }
        }
    }

    private void RefreshInvenCount()
    {
        // Shows unequipped accessories over inventory capacity, for example "12/30".
        string labelCount = string.Format("{0}/{1}",
            GogCharacterInven.Instance.CountUnEquippedAccessary(),
            Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount
            );
        transform.FindChild("panel/BG_Stretch/Count").GetComponent<UILabel>().text = labelCount;
    }
}
