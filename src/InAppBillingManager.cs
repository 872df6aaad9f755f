/*
 * Runs in-app purchases through GoogleIAB and the game server. IABInit starts billing, which
 * queries inventory for the six SKUs. The SKU details are stored for the price getters, and
 * purchases not yet consumed are replayed to the server from the end of the list. BuyCashItem
 * records the item number and server nonce that the verification event then posts with the
 * receipt. BuyCashItemOK credits cash, consumes the product and moves on to the next pending
 * purchase. buyItemSnList acts as a stack: each receipt post pushes an item number and each
 * successful or handled reply pops the last one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class InAppBillingManager : Singleton<InAppBillingManager> {
    /// <summary>
    /// 1-based item number of the purchase started by BuyCashItem; item n maps to skus[n - 1].
    /// </summary>
    private int buyItemSn;
    private string svrNonce;
    /// <summary>
    /// Item numbers of receipts posted to the server and still awaiting a reply; BuyCashItemOK
    /// reads and removes the last entry.
    /// </summary>
    private List<int> buyItemSnList = new List<int>();
    /// <summary>
    /// Order defines item numbers. For example, the third entry is item 3, so reordering changes
    /// which product each item number buys and which product is queried.
    /// </summary>
    private string[] skus = {
            "com.minerel.goh.item_j001",
            "com.minerel.goh.item_j002",
            "com.minerel.goh.item_j003",
            "com.minerel.goh.item_j004",
            "com.minerel.goh.item_j005",
            "com.minerel.goh.item_t001",
    };

    //구매가 가능한 상품들, 구매 실패해서 다시 구매 하지 않은 것(Consume 하지 않은 것)
    private List<GooglePurchase> Querypurchases = new List<GooglePurchase>();
    /// <summary>
    /// Product details from the inventory query; the price getters read only this list, so they
    /// return their empty results until the query succeeds.
    /// </summary>
    private List<GoogleSkuInfo> QuerySkus = new List<GoogleSkuInfo>();

    //////////////////////////////////////////////////////////////////////////////
    // Billing callback func

    // Result of initialize
    private void billingSupportedEvent() 
    {
		GlobalUtils.DebugLog("GOHLog Billing - billingSupportedEvent");
        // Initialization success chains straight into the inventory query.
        IABQueryInven();
    }
	
    // Result of initialize
    private void billingNotSupportedEvent(string error) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - billingNotSupportedEvent");
        // Hides the cash tab on the object named "Lobby", so that object must exist when billing
        // is unsupported.
        GameObject.Find("Lobby").GetComponent<LobbyManager>().lobbyStore.SetCashTab(false);
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Not Supported Billing : " + error, null);
    }

    /// <summary>
    /// _params[0] holds the unconsumed purchases and _params[1] holds the SKU details; both casts
    /// throw if the payload has another shape.
    /// </summary>
    private void queryInventorySucceededEvent(object[] _params) 
    {
        Querypurchases = (List<GooglePurchase>)_params[0];
        QuerySkus = (List<GoogleSkuInfo>)_params[1];

        for (int i = 0; i < QuerySkus.Count; i++) {
            GlobalUtils.DebugLog("Billing Log - productId : " + QuerySkus[i].productId);
            GlobalUtils.DebugLog("Billing Log - price : " + QuerySkus[i].price);
        }

        //이미 구매 성공을 했지만,  Consume  못한 아이템들이 있다.
        if (Querypurchases.Count > 0) {
            // Replay starts with the last element of Querypurchases.
            StartQueryPurchases();
        }
    }

    /// <summary>
    /// Returns the 1-based position in skus, e.g. "...item_j003" at index 2 gives 3; an unknown id
    /// gives 0, which callers treat as "skip".
    /// </summary>
    private int FindItemSnBySku(string productId) 
    {
        for (int i = 0; i < skus.Length; i++) {
            if (skus[i] == productId) {
                return i + 1;
            }
        }
        return 0;
    }

    private void queryInventoryFailedEvent(string error) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - 3-1. GoogleIAB.queryInventoryFailedEvent");
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("Failed Billing Inven :" + error, null);
    }

    // 4-1
    // Event to indicate a purchase was successful but needs server verification before it's complete.
    // Param: original JSON returned by Android, signature returned by Android
    public void purchaseCompleteAwaitingVerificationEvent(object[] _params)
    {
		GlobalUtils.DebugLog("GOHLog Billing - purchaseCompleteAwaitingVerificationEvent");
        string s1 = (string)_params[0];
        string s2 = (string)_params[1];

        // 구글 구매 완료 요청, success인 경우에 소비 처리
        GOGWebMsg webMsg = new GOGWebMsg();

        string szUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string szUserAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/billing/playgooglecomplete/" + szUserSN + "/" + szUserAuthCode);
        webMsg.AddKeyValue("nUserSN", szUserSN);
        webMsg.AddKeyValue("szUserAuthCode", szUserAuthCode);
        // The nonce and item number come from the last BuyCashItem call, so that call must precede
        // this event.
        webMsg.AddKeyValue("szNonce", this.svrNonce);
        webMsg.AddKeyValue("nItemSN", this.buyItemSn);
        webMsg.AddKeyValue("szPurchaseData", (string)_params[0]);
        webMsg.AddKeyValue("szSignature", (string)_params[1]);
        // The server reply is routed by method name to BuyCashItemOK or BuyCashItemFail on this
        // gameObject.
        webMsg.SetCallbackInfo(gameObject, "BuyCashItemOK", "BuyCashItemFail");
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(webMsg, GOGNetwork.WebMessageType.POST);

        // Pushed after sending; BuyCashItemOK pops it when the reply arrives.
        buyItemSnList.Add(this.buyItemSn);
    }

    // Event to indicate a purchase succeeded
    private void purchaseSucceededEvent(GooglePurchase purchase) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - purchaseSucceededEvent");
    }

    // Event to indicate a purchase failed
    private void purchaseFailedEvent(object[] _params) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - purchaseFailedEvent");

        string s1 = (string)_params[0];
        int i1 =  (int)_params[1];
    }

    // Event to indicate a purchase was consumed
    private void consumePurchaseSucceededEvent(GooglePurchase purchase) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - consumePurchaseSucceededEvent");

        CheckQueryNext();
    }

    // Event to indicate a consume purchase failed
    private void consumePurchaseFailedEvent(string error) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - consumePurchaseFailedEvent");
        CheckQueryNext();
    }
    //////////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////////
    // Billing func
    public void IABInit() 
    {
		GlobalUtils.DebugLog("GOHLog Billing - 1. GoogleIAB.init");
        string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
        GoogleIAB.init(base64EncodedPublicKey);
    }

    private void IABQueryInven() 
    {
		GlobalUtils.DebugLog("GOHLog Billing - 2. GoogleIAB.queryInventory");
        GoogleIAB.queryInventory(skus);
    }

    //구매 요청
    public void BuyCashItem(int itemSn, string Nonce) 
    {
		GlobalUtils.DebugLog("GOHLog Billing - BuyCashItem");
        // Accepts only 1 through skus.Length (6); e.g. 0 or 7 returns without starting a purchase.
        if (itemSn < 1 || itemSn > skus.Length) {
            return;
        }

        buyItemSn = itemSn;
        svrNonce = Nonce;

        // The server nonce travels with the purchase request alongside the SKU.
        GoogleIAB.purchaseProduct(skus[itemSn - 1], Nonce);
    }

    // 4-2
    private void BuyCashItemOK(WWW www)
    {
        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");
        if (result != (int)Defines.ServerRetunValue.Success) {
            // 두번 결제가 들어온 경우
            if (result == 501) {
                // For 501 the product is consumed without crediting cash. The consume callbacks
                // then call CheckQueryNext, which moves on to the next pending purchase.
                GoogleIAB.consumeProduct(skus[buyItemSnList[buyItemSnList.Count - 1] - 1]);

                buyItemSnList.RemoveAt(buyItemSnList.Count - 1);
            }
            else if (result == 204) {
                // 204 takes the same path as 501: consume, pop, and let the consume callback
                // advance the queue.
                GoogleIAB.consumeProduct(skus[buyItemSnList[buyItemSnList.Count - 1] - 1]);

                buyItemSnList.RemoveAt(buyItemSnList.Count - 1);
            }
            else {
                // For any other error nothing is consumed, so the entry is popped and the queue is
                // advanced directly.
                string message = JsonUtil.GetSafeString(json, "message");
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("[SERVER Billing Message] - " + result + "\n" + message, null);
                buyItemSnList.RemoveAt(buyItemSnList.Count - 1);

                CheckQueryNext();
            }
            return;
        }

        JsonData json_billing_info = JsonUtil.GetSafeJsonObj(json, "billing_info");
        int nItemType = JsonUtil.GetSafeInt32(json_billing_info, "ItemType");
        int nCashMoney = JsonUtil.GetSafeInt32(json_billing_info, "CashMoney");
        int nBonusCashMoney = JsonUtil.GetSafeInt32(json_billing_info, "Bonus");

        // 누적 결제가 시작되고 , vip package 아이템을 구매 한 경우
        if (nItemType == (int)Defines.ProductCategory.VIP
            && (this.buyItemSnList[this.buyItemSnList.Count - 1] == (int)Defines.InGameCashItem.CouponPackage)) {
            JsonData cashPaymentJson = JsonUtil.GetSafeJsonObj(json, "cash_payment_info");
            Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentTime = JsonUtil.GetSafeInt32(cashPaymentJson, "CashPaymentDate");
            
            if (Singleton<StaticObject>.Instance.lobbyManager != null
                && null != Singleton<StaticObject>.Instance.lobbyManager.lobbyStore.mScrollView) {
                Singleton<StaticObject>.Instance.lobbyManager.lobbyStore.mScrollView.RefreshAll();
            }
        }

        // Adds base and bonus together, e.g. CashMoney 100 and Bonus 10 add 110; a missing field
        // reads as 0 through GetSafeInt32.
        Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney += nCashMoney + nBonusCashMoney;
        Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshGameCash();
		
        if (Singleton<StaticObject>.Instance.lobbyManager != null)
        {
            GlobalUtils.DebugLog("GOHLog Billing - RefreshAllCurrency() ");
            Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshAllCurrency();
        }

        JsonData json_vip_grade_info = JsonUtil.GetSafeJsonObj(json, "vip_grade_info");
        // The upgrade flag only chooses which message box variant is shown below.
        bool isVIPUpgrade = Singleton<Tablesmanager>.Instance.m_VipTableManager.InAppPurchaseVIPPoint(json_vip_grade_info);
        GlobalUtils.DebugLog("Android is VIP Upgrade :" + isVIPUpgrade);

        // The item table is keyed by buyItemSn, not by the popped list entry.
        BuyTableManager.InAppItemInfo itemInfo = Singleton<Tablesmanager>.Instance.m_BuyTableManager.mCashGoodsList[buyItemSn];
        if (itemInfo == null) {
            Debug.LogWarning("No InApp Item ID : " + buyItemSn);
            return;
        }

        if (isVIPUpgrade == true) {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox(
                    string.Format(GlobalUtils.GetText("t_buy_success_cashitem"), GlobalUtils.GetText(itemInfo.ItemName)),
                    Singleton<Tablesmanager>.Instance.m_VipTableManager.gameObject, "VIPUpgradeMessage");
        }
        else {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox(
                    string.Format(GlobalUtils.GetText("t_buy_success_cashitem"), GlobalUtils.GetText(itemInfo.ItemName)));
        }

        // The product is consumed only after the cash is credited, and then its entry is popped.
        GoogleIAB.consumeProduct(skus[buyItemSnList[buyItemSnList.Count - 1] -1]);
        buyItemSnList.RemoveAt(buyItemSnList.Count - 1);
        AdbrixManager.Instance.InAppBuy(skus[buyItemSn - 1]);
        // Invoke looks up CheckQueryNext by name and runs it after 0.2 seconds.
        this.Invoke("CheckQueryNext", 0.2f);
    }

    // 4-2
    private void BuyCashItemFail(WWW www)
    {
		GlobalUtils.DebugLog("GOHLog Billing - BuyCashItemFail");

        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        // Only result 0 shows the raw response; other failure results produce nothing.
        if (result == 0) {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("playgooglecompleteFail : " + www.text, null);
            return;
        }
    }

    private void StartQueryPurchases() 
    {
        // Index of the last pending purchase; -1 when the list is empty.
        int itemCount = Querypurchases.Count - 1;
        if (itemCount < 0) {
            return;
        }

        GOGWebMsg webMsg = new GOGWebMsg();

        string szUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string szUserAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        // Asks the server for a fresh nonce; the reply arrives at StartQueryPurchasesOK.
        webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/billing/inappbillingrequest/" + szUserSN + "/" + szUserAuthCode);
        webMsg.AddKeyValue("szType", "google");

        string szProductId = Querypurchases[itemCount].productId;
        int nItemSn = FindItemSnBySku(Querypurchases[itemCount].productId);
        // Returns without sending for unknown SKUs or item numbers above the count of returned SKU
        // details, e.g. item 5 with 4 details; the purchase stays in the list.
        if (nItemSn == 0 || nItemSn > QuerySkus.Count) {
            return;
        }

        webMsg.SetCallbackInfo(gameObject, "StartQueryPurchasesOK", "StartQueryPurchasesFail");
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(webMsg, GOGNetwork.WebMessageType.POST);
    }

    private void CheckQueryNext() 
    {
        // 계류 중이던 증보 안된 아이템 삭제
        if (this.Querypurchases.Count <= 0) {
            return;
        }

        Querypurchases.RemoveAt(Querypurchases.Count - 1);

        if (this.Querypurchases.Count > 0) {
            StartQueryPurchases();
        }
    }
    private void StartQueryPurchasesOK(WWW www) 
    {
        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");

        if (result != (int)Defines.ServerRetunValue.Success) {
            string message = JsonUtil.GetSafeString(json, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message, null);
            return;
        }
        
        // This nonce comes from the server reply rather than svrNonce, so replayed purchases don't
        // depend on BuyCashItem.
        string Nonce = JsonUtil.GetSafeString(json, "Nonce");

        // This rereads the same last element that StartQueryPurchases checked, as long as the list
        // hasn't changed in between.
        int itemCount = Querypurchases.Count - 1;

        if (itemCount < 0) {
            return;
        }

        string szPurchaseData = Querypurchases[itemCount].originalJson;
        string szSignature = Querypurchases[itemCount].signature;
        string szProductId = Querypurchases[itemCount].productId;
        int nItemSn = FindItemSnBySku(Querypurchases[itemCount].productId);
        if (nItemSn == 0 || nItemSn > QuerySkus.Count) {
            return;
        }

        GOGWebMsg webMsg = new GOGWebMsg();

        string szUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string szUserAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        webMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/billing/playgooglecomplete/" + szUserSN + "/" + szUserAuthCode);
        webMsg.AddKeyValue("nUserSN", szUserSN);
        webMsg.AddKeyValue("szUserAuthCode", szUserAuthCode);
        webMsg.AddKeyValue("szNonce", Nonce);
        webMsg.AddKeyValue("nItemSN", nItemSn);
        webMsg.AddKeyValue("szPurchaseData", szPurchaseData);
        webMsg.AddKeyValue("szSignature", szSignature);
        webMsg.SetCallbackInfo(gameObject, "BuyCashItemOK", "BuyCashItemFail");
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(webMsg, GOGNetwork.WebMessageType.POST);

        // Pushed so that the shared BuyCashItemOK path can pop it, just like a fresh purchase.
        buyItemSnList.Add(nItemSn);
    }

    private void StartQueryPurchasesFail(WWW www) 
    {
        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");
        // Same handling as BuyCashItemFail: only result 0 is reported.
        if (result == 0) {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("StartQueryPurchasesFail: " + www.text, null);
            return;
        }
    }

    public string GetSymbol(int item_sn) 
    {
        // Empty string until the inventory query has filled QuerySkus.
        if (QuerySkus.Count == 0) {
            return string.Empty;
        }

        for (int i = 0; i < QuerySkus.Count; i++) {
            if (skus[item_sn - 1] == QuerySkus[i].productId) {
                // Takes the first character as the currency symbol, e.g. "$1.99" gives "$"; null
                // is returned when the SKU isn't among the details.
                return QuerySkus[i].price.Substring(0, 1);
            }
        }

        return null;
    }

    public string GetProduct(int item_sn) 
    {
        if (QuerySkus.Count == 0) {
            return string.Empty;
        }

        for (int i = 0; i < QuerySkus.Count; i++) {
            if (skus[item_sn - 1] == QuerySkus[i].productId) {
                // Takes everything after the first character, e.g. "$1.99" gives "1.99".
                return QuerySkus[i].price.Substring(1);
            }
        }

        return null;
    }

    public float GetProductN(int item_sn) 
    {
        if (QuerySkus.Count == 0) {
            return -1;
        }

        for (int i = 0; i < QuerySkus.Count; i++) {
            if (skus[item_sn - 1] == QuerySkus[i].productId) {
                // Parses the text after the first character with float.Parse, which throws if that
                // text isn't a number in the current culture; -1 means no data or no match.
                return float.Parse(QuerySkus[i].price.Substring(1));
            }
        }

        return -1;
    }
}
