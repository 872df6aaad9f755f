using UnityEngine;
using System.Collections;

// 무한 모드의 엘리베이터: 한 층의 몬스터를 다 잡으면 다음 층으로 올라간다
public class InfinityPlayer : MonoBehaviour
{
	public float floorHeight = 4f;
	public float moveTime = 3f;

	bool bMove = false;

	public void MoveResume()
	{
		if (bMove)
			return;
		StartCoroutine(MoveUp());
	}

	IEnumerator MoveUp()
	{
		bMove = true;
		Vector3 from = transform.position;
		Vector3 to = from + Vector3.up * floorHeight;
		float t = 0f;
		while (t < moveTime)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(from, to, t / moveTime);
			yield return null;
		}
		bMove = false;
		if (EasyFind<PlayerEye>.instance)
			EasyFind<PlayerEye>.instance.BattleStart();
	}
}
