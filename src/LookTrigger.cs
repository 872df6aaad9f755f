using UnityEngine;

// 경로 위의 시선 이벤트: 플레이어가 가까이 오면 잠시 lookTarget 쪽을 보게 한다
public class LookTrigger : MonoBehaviour
{
	public Transform lookTarget;
	public float moveTime = 0.5f;
	public float holdTime = 1f;
	public float radius = 1f;

	bool bPlayed = false;

	void Update()
	{
		if (bPlayed)
			return;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (null == player || Vector3.Distance(player.transform.position, transform.position) > radius)
			return;

		bPlayed = true;
		GameObject.Find("PlayManager").GetComponent<PlayManager>().LookEventPlay(this);
	}
}
