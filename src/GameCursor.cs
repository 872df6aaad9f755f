using UnityEngine;

// 인게임 조준 커서
public class GameCursor : EasyFind<GameCursor>
{
	// 자동 플레이(AI) 중인가
	public bool AI_Play = false;

	bool playState = true;

	// 플레이 중이 아니면(플레이어 사망) 커서를 감춘다
	public bool setPlayState
	{
		set
		{
			playState = value;
			for (int i = 0; i < transform.childCount; i++)
				transform.GetChild(i).gameObject.SetActive(playState);
		}
	}

	public void SetCursorCenter()
	{
		Vector3 center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		Transform tr = transform;
		WorldToUIPos(center, ref tr);
	}

	// 화면 좌표(터치 위치)를 UI 좌표로 바꿔 tf 를 그 자리에 놓는다
	public void WorldToUIPos(Vector3 screenPos, ref Transform tf)
	{
		tf.localPosition = new Vector3(screenPos.x - Screen.width * 0.5f, screenPos.y - Screen.height * 0.5f, tf.localPosition.z);
	}
}
