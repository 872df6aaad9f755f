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

	// 화면 터치(에디터에서는 마우스): 누르고 있는 동안 커서를 그 자리에 두고 쏜다. 자동 플레이 중이면 AutoPlay 가 쏜다.
	void FixedUpdate()
	{
		if (AI_Play || !playState)
			return;

		Vector3 pos;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				return;
			pos = touch.position;
		}
		else if (Input.GetMouseButton(0))
			pos = Input.mousePosition;
		else
			return;

		Transform tr = transform;
		WorldToUIPos(pos, ref tr);
		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.Attack(pos);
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
