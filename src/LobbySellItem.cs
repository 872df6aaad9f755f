/*
 * Runs a confirmation window for selling one soul or one accessary from the character inventory.
 * Setup fills the icon, sell price, name, star count and description from the inventory and table
 * singletons, and then Init saves the UI camera's current event mask. Confirming posts a sell
 * request to the server and shows the loading circle. The success handler removes the item from
 * the inventory, adds the returned price to game money, fires the caller's callback and refreshes
 * the HUD. Closing resets the equipment screen to NORMAL, restores the saved mask and destroys the
 * window.
 */
using UnityEngine;
using LitJson;

public class LobbySellItem : MonoBehaviour
{
    /// <summary>
    /// Passed to Setup. mode picks whether SetSoul or SetAccessary fills the window, itemListSN is
    /// the inventory list serial of the item, and onSellOK runs after a sale succeeds.
    /// </summary>
    public class SetupInfo
    {
        public Mode mode = Mode.SOUL;
        public int itemListSN;
        public string layer = "UI03";
        public Transform transParent;
        public EventDelegate.Callback onSellOK;
        public Vector3 windowScale = Vector3.one;
        public Vector3 windowPosition = Vector3.zero;
    }

    public enum Mode
    {
        SOUL = 0,
        ACCESSARY,
    }

    Transform mPanelSellItem = null;		// 판매 컨펌 윈도우
    LobbyManager mLobbyManager;
    /// <summary>
    /// Captured by Init and written back by CloseSelf. If a close ran before Init, the camera mask
    /// would be set to 0.
    /// </summary>
    int eventMaskToReturn;
    string mLayer = "UI03";
    Mode mMode;
    int mItemListSN;
    EventDelegate.Callback onSellOK;

    /// <summary>
    /// Button wiring happens here rather than in Setup, so both buttons respond as soon as the
    /// component exists.
    /// </summary>
    void Awake()
    {
        mPanelSellItem = transform;
        mLobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
        SetButton("Button_Ok", new EventDelegate.Callback(ClickSellOK));
        SetButton("Button_Cancel", new EventDelegate.Callback(ClickSellCancel));
    }

    public void Setup(SetupInfo setupInfo)
    {
        // A mode other than these two leaves the window unfilled, but Init still runs.
        if (setupInfo.mode == Mode.ACCESSARY)
        {
            SetAccessary(setupInfo.itemListSN, setupInfo.onSellOK);
        }
        else if (setupInfo.mode == Mode.SOUL)
        {
            SetSoul(setupInfo.itemListSN, setupInfo.onSellOK);
        }

        Init(setupInfo.layer);
    }

    // 악세 판매 윈도우를 세팅한다.
    void SetAccessary(int accListSN, EventDelegate.Callback OnSellOK)
    {
        mMode = Mode.ACCESSARY;
        mItemListSN = accListSN;
        onSellOK = OnSellOK;

        // The list serial picks an owned instance, and that instance's AccessarySN keys the static
        // accessary table.
        int accessarySN = Singleton<GogCharacterInven>.Instance.GetAccessaryInstance(accListSN).AccessarySN;
        AccessaryTableManager.AccessaryInfo baseInfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(accessarySN);

        Transform trans = mPanelSellItem.FindChild("Sprite_Icon");
        UISprite uiSprite = trans.GetComponent<UISprite>();
        // The atlas is swapped for the item icon atlas only when the current one lacks the sprite,
        // so a prefab set up with another atlas still shows the icon.
        if (uiSprite.atlas == null || uiSprite.atlas.GetSprite(baseInfo.File) == null)
        {
            UIAtlas lobbyUIAtlas = GlobalUtils.CreateInst<UIAtlas>("Temp/Atlas/Item_Icon");
            uiSprite.atlas = lobbyUIAtlas;
        }
        uiSprite.spriteName = baseInfo.File;

        // The price is looked up by star rating alone, so two accessaries with the same Star sell
        // for the same amount.
        int sellPrice = Singleton<Tablesmanager>.Instance.m_SellTableManager.GetSellPriceAccessary(baseInfo.Star);
        trans = mPanelSellItem.FindChild("Sprite_Gold/Label");
        // The price is shown with digit grouping, e.g. 12500 shows as 12,500 under a culture that
        // groups with commas.
        trans.GetComponent<UILabel>().text = string.Format("{0:#,0}", sellPrice);

        trans = mPanelSellItem.FindChild("Label_Info");
        // The localized text is used as a format string, so it needs a {0} slot for the item name.
        trans.GetComponent<UILabel>().text = string.Format(GlobalUtils.GetText("t_sell_item_confirm"), GlobalUtils.GetText(baseInfo.Name));	// 선택한 [%s] 을(를) 판매하시겠습니까?

        trans = mPanelSellItem.FindChild("Star/Label");
        trans.GetComponent<UILabel>().text = baseInfo.Star.ToString("");

        trans = mPanelSellItem.FindChild("Label_description");
        trans.GetComponent<UILabel>().text = baseInfo.Info;
    }

    // 소울 판매 윈도우를 세팅한다.
    void SetSoul(int soulListSN, EventDelegate.Callback OnSellOK)
    {
        mMode = Mode.SOUL;
        mItemListSN = soulListSN;
        onSellOK = OnSellOK;

        SoulInfo listInfo = Singleton<GogCharacterInven>.Instance.GetSoulInfo(soulListSN);
        // An unknown list serial logs the serial and destroys the window instead of filling it.
        if (listInfo == null)
        {
            Debug.LogError("No Soul ListSN: " + soulListSN);
            Destroy(gameObject);
            return;
        }

        SoulTableInfo soulInfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(listInfo.SoulSN);
        int star = soulInfo.Star;

        Transform trans = mPanelSellItem.FindChild("Sprite_Icon");
        UISprite uiSprite = trans.GetComponent<UISprite>();
        string iconPath = GlobalUtils.GetSoulSpriteName(soulInfo.EvolutionType);
        // This is the same atlas check as for accessaries, but it falls back to the character icon
        // atlas, and the sprite name comes from the soul's evolution type.
        if (uiSprite.atlas == null || uiSprite.atlas.GetSprite(iconPath) == null)
        {
            UIAtlas lobbyUIAtlas = GlobalUtils.CreateInst<UIAtlas>("Temp/Atlas/Character_Icon");
            uiSprite.atlas = lobbyUIAtlas;
        }
        uiSprite.spriteName = iconPath;

        int sellPrice = Singleton<Tablesmanager>.Instance.m_SellTableManager.GetSellPriceSoul(star);
        trans = mPanelSellItem.FindChild("Sprite_Gold/Label");
        trans.GetComponent<UILabel>().text = string.Format("{0:#,0}", sellPrice);

        trans = mPanelSellItem.FindChild("Label_Info");
        trans.GetComponent<UILabel>().text = string.Format(GlobalUtils.GetText("t_sell_item_confirm"), GlobalUtils.GetText(soulInfo.Name));	// 선택한 [%s] 을(를) 판매하시겠습니까?

        trans = mPanelSellItem.FindChild("Star/Label");
        trans.GetComponent<UILabel>().text = star.ToString("");

        trans = mPanelSellItem.FindChild("Label_description");
        trans.GetComponent<UILabel>().text = soulInfo.Info;
    }

    void Init(string layer = "UI03")
    {
        mLayer = layer;
        // The mask is saved so that CloseSelf can put the camera's event receivers back as they
        // were when the window opened.
        eventMaskToReturn = mLobbyManager.mUICamera.eventReceiverMask.value;
    }

    void ClickSellOK()
    {
        // This dispatches on the mode that SetAccessary or SetSoul stored, not on the SetupInfo
        // object, which is not kept.
        if (mMode == Mode.ACCESSARY)
        {
            SellAccessaryReq(mItemListSN);
        }
        else if (mMode == Mode.SOUL)
        {
            SellSoulReq(mItemListSN);
        }
    }

    public void ClickSellCancel()
    {
        CloseSelf();
    }

    void CloseSelf()
    {
        // This puts the equipment screen back to NORMAL mode on every close path, including
        // cancel.
        mLobbyManager.lobbyEquipment.mMode = LobbyEquipment.Mode.NORMAL;
        mLobbyManager.SetUICameraEventMask(eventMaskToReturn);
        Destroy(gameObject);
    }

    // 선택한 아이템을 판매한다
    void SellAccessaryReq(int ListSN)
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        // The user serial and auth code go in the URL path, and the list serial goes in the POST
        // body.
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/shop/sellaccessary/" + userSN + "/" + userAuthCode);
        msg.AddKeyValue("nAccessaryListSN", ListSN);
        // The handlers are named by string, so renaming SellAccessaryOK or SellAccessaryFail also
        // needs these strings changed.
        msg.SetCallbackInfo(gameObject, "SellAccessaryOK", "SellAccessaryFail");
        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(msg, GOGNetwork.WebMessageType.POST);
        // The loading circle stays up until one of the two handlers turns it off.
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    // 아이템 판매 OK
    void SellAccessaryOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        // Only result 1 counts as success. Any other value shows the server's error and returns,
        // leaving the window open for another try or a cancel.
        if (result != 1)
        {
            string strMessage = JsonUtil.GetSafeString(json, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, strMessage);
            return;
        }

        // The inventory is updated with the serial the server returns, not with mItemListSN.
        int ListSN = JsonUtil.GetSafeInt32(json, "SellAccessaryListSN");
        int SellPrice = JsonUtil.GetSafeInt32(json, "SellPrice");

        // Inven에서 삭제하고
        // 가지고 있는 금액을 추가한다.
        Singleton<GogCharacterInven>.Instance.RemoveAccessary(ListSN);
        Singleton<UserManager>.Instance.ModifyGameMoney(SellPrice);
        
        // The callback runs after the inventory and money change, so the caller already sees the
        // item removed.
        if (onSellOK != null)
        {
            onSellOK();
        }

        mLobbyManager.mHUD.RefreshGameMoney();
        CloseSelf();
    }

    void SellAccessaryFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        // Result 0 keeps the window open and shows the raw response. Any other result closes it
        // without a message.
        if (result == 0)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("SellAccessaryFail " + www.text);
            return;
        }

        CloseSelf();
    }

    void SellSoulReq(int soulListSN)
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/shop/sellsoul/" + userSN + "/" + userAuthCode);
        msg.AddKeyValue("nSoulListSN", soulListSN);
        msg.SetCallbackInfo(gameObject, "SellSoulOK", "SellSoulFail");
        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(msg, GOGNetwork.WebMessageType.POST);
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    // 아이템 판매 OK
    void SellSoulOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        if (result != 1)
        {
            string strMessage = JsonUtil.GetSafeString(json, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, strMessage);
            return;
        }

        // As with accessaries, the soul removed is the one whose serial the server returns.
        int ListSN = JsonUtil.GetSafeInt32(json, "SellSoulListSN");
        int SellPrice = JsonUtil.GetSafeInt32(json, "SellPrice");

        // Inven에서 삭제하고
        // 가지고 있는 금액을 추가한다.
        Singleton<GogCharacterInven>.Instance.RemoveSoul(ListSN);
        Singleton<UserManager>.Instance.ModifyGameMoney(SellPrice);

        if (onSellOK != null)
        {
            onSellOK();
        }

        mLobbyManager.mHUD.RefreshGameMoney();
        CloseSelf();
    }

    void SellSoulFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        if (result == 0)
        {
            // Unlike the accessary failure handler, this message omits the response text.
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("SellSoulFail");
            return;
        }

        CloseSelf();
    }


    void SetButton(string btnPath, EventDelegate.Callback onClickFunction)
    {
        // The path is searched below this window's own transform, e.g. "Button_Ok" must be a
        // direct child.
        Transform trans = this.transform.FindChild(btnPath);

        if (trans != null)
        {
            UIButton btn = trans.GetComponent<UIButton>();
            // The lookup tries the child first and then its descendants, and only adds a new
            // UIButton when neither has one.
            if (btn == null)
            {
                btn = trans.GetComponentInChildren<UIButton>();
                if (btn == null)
                {
                    btn = trans.gameObject.AddComponent<UIButton>();
                }
            }

            if (btn != null)
            {
                // EventDelegate.Set replaces any onClick handlers already on the button instead of
                // adding another one.
                EventDelegate.Set(btn.onClick, onClickFunction);
            }
        }
        else
        {
            Debug.LogWarning("failed button setting - invalid path: " + btnPath);
        }
    }
}
