/*
 * Handles the nickname entry dialog. Awake binds the OK button, and CheckInputText filters the
 * text and POSTs it to changenickname with the user's SN and auth code. The reply goes to the
 * success or failure method named in SetCallbackInfo. A result of 1 stores the nickname, hides the
 * dialog and moves IntroManager on to user-info loading; any other result leaves the dialog open
 * with a message.
 */
using UnityEngine;
using LitJson;

// 신규 유저의 닉네임 만들기 (인트로의 m_NickNameUI): 로비의 닉네임 변경과 같은 창(Panel/NickCrateDlg)과 검사.
// 서버가 받아 주면 닉네임을 두고 유저 정보 로드로 넘어간다.
public class NickNameCreate : MonoBehaviour
{
	UILabel m_NickInput;
	UILabel m_GuideMessage;

	void Awake()
	{
		Transform dlg = transform.FindChild("Panel/NickCrateDlg");
		m_NickInput = dlg.FindChild("Input/Label").GetComponent<UILabel>();
		m_GuideMessage = dlg.FindChild("Label").GetComponent<UILabel>();
		EventDelegate.Set(dlg.FindChild("Button_OK").GetComponent<UIButton>().onClick, CheckInputText);
	}

	// "확인" 버튼: 금칙어가 있으면 지우고 알리고, 비어 있으면 보내지 않는다
	void CheckInputText()
	{
		if (!GetComponent<WordFilter>().CheckText(m_NickInput.text))
		{
			m_NickInput.text = string.Empty;
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_Nickname_Banword_desc", null, string.Empty);
			return;
		}
		if (string.IsNullOrEmpty(m_NickInput.text))
			return;

		AppMainInfo mainInfo = Singleton<StaticObject>.Instance.m_AppMainInfo;
		GOGWebMsg msg = new GOGWebMsg();
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/shop/changenickname/" + mainInfo.m_UserSN + "/" + mainInfo.m_UserAuthCode);
		msg.AddKeyValue("szNickName", m_NickInput.text);
		msg.SetCallbackInfo(gameObject, "NickNameCreateOk", "NickNameCreateFail");
		Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>().Send(msg, GOGNetwork.WebMessageType.POST);
		// The loading circle stays up until either callback hides it.
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
	}

	void NickNameCreateOk(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		int ret = JsonUtil.GetSafeInt32(JsonMapper.ToObject(www.text), "result");
		// Any result other than 1 keeps the dialog open and shows the mapped message in the guide
		// label.
		if (ret != 1)
		{
			m_GuideMessage.text = GogResultMessage.GetMSG(ret);
			return;
		}

		// The nickname is read back from the input label when the reply arrives, not copied when
		// the request was sent.
		Singleton<StaticObject>.Instance.m_AppMainInfo.m_NickName = m_NickInput.text;
		gameObject.SetActive(false);
		GameObject.Find("1-UI Root (2D)").GetComponent<IntroManager>().IntroStatusSetUserInfoLoad();
	}

	void NickNameCreateFail(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		m_GuideMessage.text = "t_shop_failed_nickname_change";
	}
}
