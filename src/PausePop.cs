using UnityEngine;

// 일시정지 팝업: 뒤로 가기 키는 팝업을 닫고 게임을 잇는다
public class PausePop : MonoBehaviour
{
	public void OnPop()
	{
		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.GameResume();
		Destroy(gameObject);
	}
}
