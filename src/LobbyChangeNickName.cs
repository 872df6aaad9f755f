/*
 * Nickname change dialog opened from the lobby. Awake caches the labels and word filter and wires
 * the buttons: OK runs the ban-word check before sending, and Cancel closes. Start moves the
 * dialog to the UI03 layer and points the lobby camera's event mask at it. Quit points the mask
 * back to UI_0 and destroys the dialog. A passing name is sent to the server, and the reply
 * callbacks hide the loading circle and either apply the new name and its price or show an error
 * in the guide label.
 */
using UnityEngine;
using LitJson;

public class LobbyChangeNickName : MonoBehaviour
{
    UILabel m_NickInput;
    UILabel m_GuideMessage;

    LobbyManager lobbyManager;

    WordFilter wordFilter;

	void Awake ()
	{
        m_NickInput = transform.FindChild("Panel/NickCrateDlg/Input/Label").GetComponent<UILabel>();
        m_GuideMessage = transform.FindChild("Panel/NickCrateDlg/Label").GetComponent<UILabel>();

        // Expects a WordFilter component on the same object.
        wordFilter = GetComponent<WordFilter>();

        UIButton btnCreate = transform.FindChild("Panel/NickCrateDlg/Button_OK").GetComponent<UIButton>();
        EventDelegate.Set( btnCreate.onClick, CheckInputText );

        UIButton btnCancel = transform.FindChild("Panel/NickCrateDlg/Button_Cancel").GetComponent<UIButton>();
        EventDelegate.Set( btnCancel.onClick, OnClickNickNameChangeCancel );
	}

	void Start ()
	{
        string layerName = "UI03";
        GlobalUtils.MoveToLayer(transform, LayerMask.NameToLayer(layerName));

        // Directs the lobby UI camera's events to this layer and adds the layer to its culling
        // mask.
        Singleton<StaticObject>.Instance.lobbyManager.SetUICameraEventMask(layerName);
        Singleton<StaticObject>.Instance.lobbyManager.ModifyCameraCullingMask(layerName, true);

        transform.FindChild("Panel/NickCrateDlg/Label_01").GetComponent<UILabel>().text = "t_shop_nickname_label1";
        transform.FindChild("Panel/NickCrateDlg/Label_02").GetComponent<UILabel>().text = "t_shop_nickname_label2";
        transform.FindChild("Panel/NickCrateDlg/Label").GetComponent<UILabel>().text = "t_shop_nickname_label0";
    }

    void Quit()
    {
        // Returns input to the lobby layer before the dialog is destroyed.
        Singleton<StaticObject>.Instance.lobbyManager.SetUICameraEventMask("UI_0");
        Destroy(gameObject);
    }

    public void OnClickNickNameChangeCancel()
    {
        Quit();
    }

    // "닉네임 변경" 버튼 클릭시..
    public void CheckInputText()
    {
        // A rejected name clears the input and shows the ban-word message, and nothing is sent.
        if (wordFilter.CheckText(m_NickInput.text)) {
            OnClickNickNameChangeOK();
        }
        else {
            m_NickInput.text = string.Empty;
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_Nickname_Banword_desc", null, string.Empty);
        }
    }

    public void OnClickNickNameChangeOK()
    {
        // An empty name sends nothing and leaves the dialog open.
        if (string.IsNullOrEmpty(m_NickInput.text))
            return;

        NickNameChangeReq(m_NickInput.text, gameObject, "NickNameChangeOk", "NickNameChangeFail");
    }
    private void NickNameChangeReq(string NickName, GameObject obj, string CallbackSuccess, string CallbackFail)
    {
        GOGWebMsg msg = new GOGWebMsg();

        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

        // User SN and auth code go in the path; the new name goes in the POST body as szNickName.
        string url = GlobalUtils.SER_URL() + "GOG/shop/changenickname/" + userSN + "/" + authCode;

        msg.SetUrl(url);
        msg.AddKeyValue("szNickName", NickName);
        // Replies go to NickNameChangeOk or NickNameChangeFail on this object, by the method names
        // passed in.
        msg.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);

        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(msg, GOGNetwork.WebMessageType.POST);

        // Both callbacks hide the loading circle again.
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
    }

    private void NickNameChangeOk(WWW www)
    {
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
        JsonData data = JsonMapper.ToObject(www.text);

        // error check..
        int ret = JsonUtil.GetSafeInt32(data, "result");
        // Any result other than 1 shows the server's message and keeps the dialog open for another
        // try.
        if (ret != 1) {
            m_GuideMessage.text = GogResultMessage.GetMSG(ret);
            return;
        }

        string changedNickname = JsonUtil.GetSafeString(data, "ChangeNickName");
        Singleton<StaticObject>.Instance.m_AppMainInfo.m_NickName = changedNickname;

        // 지불 구매 수량 저장
        JsonData buy_price_info = JsonUtil.GetSafeJsonObj(data, "buy_price_info");
        int buy_type = JsonUtil.GetSafeInt32(buy_price_info, "BuyType");
        int buy_price = JsonUtil.GetSafeInt32(buy_price_info, "BuyPrice");
        // The price is subtracted from the currency named by BuyType: a price of 100 changes that
        // amount by -100.
        Singleton<UserManager>.Instance.ModifyCurrencyAmount(buy_type, -buy_price);
        Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshAllCurrency();

        // The dialog is destroyed before the confirmation box opens.
        Quit();

        Singleton<MessageBoxUI>.Instance.ShowMessgeBox(string.Format(GlobalUtils.GetText("t_shop_nickname_changed"), changedNickname), null, string.Empty);
    }

    private void NickNameChangeFail(WWW www)
    {
        Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
        // A failed request leaves the dialog open and shows the failure text in the guide label.
        m_GuideMessage.text = "t_shop_failed_nickname_change";
    }
}
