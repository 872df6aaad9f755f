using UnityEngine;

// VIP 안내 팝업 (Prefab/UI_renewal/VIPMessage): 제목과 본문을 보여주고 확인 버튼으로 닫는다.
public class VIPMessage : MonoBehaviour
{
	public void Init(string title, string body)
	{
		transform.FindChild("Panel/Label_Title").GetComponent<UILabel>().text = title;
		transform.FindChild("Panel/Label_Body").GetComponent<UILabel>().text = body;
		EventDelegate.Set(transform.FindChild("Panel/Button_OK").GetComponent<UIButton>().onClick, OnClickOK);
	}

	void OnClickOK()
	{
		Destroy(gameObject);
	}
}
