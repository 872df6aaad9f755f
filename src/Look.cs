/*
 * Keeps the main camera aimed at this point every frame, after other movement has run. TriggerPlay
 * glides the point to a trigger's target, holds it there, then returns it home. SetEventPlay and
 * GameResultLook set a flag that makes TriggerPlay do nothing.
 */
using UnityEngine;
using System.Collections;

// 카메라가 바라보는 점: 평소엔 플레이어 앞(처음 자리)에 있고, 이벤트 때 다른 곳으로 옮겨진다
public class Look : MonoBehaviour
{
	bool bEventPlay = false;
	Vector3 homeLocalPos;

	void Awake()
	{
		homeLocalPos = transform.localPosition;
	}

	void LateUpdate()
	{
		if (Camera.main && Vector3.Distance(Camera.main.transform.position, transform.position) > 0.01f)
			Camera.main.transform.LookAt(transform.position);
	}

	// 보스 등 이벤트가 시선을 직접 움직이는 중
	public void SetEventPlay(bool bPlay)
	{
		bEventPlay = bPlay;
		StopAllCoroutines();
		if (!bPlay)
			transform.localPosition = homeLocalPos;
	}

	public void TriggerPlay(LookTrigger lt)
	{
		if (bEventPlay)
			return;
		Transform target = lt.lookTarget ? lt.lookTarget : lt.transform;
		StopAllCoroutines();
		StartCoroutine(LookEvent(target.position, lt.moveTime, lt.holdTime));
	}

	IEnumerator LookEvent(Vector3 pos, float moveTime, float holdTime)
	{
		yield return StartCoroutine(MoveTo(pos, moveTime));
		yield return new WaitForSeconds(holdTime);
		// MoveTo works in world space, so the saved local home is turned into a world point
		// through the parent.
		Vector3 home = transform.parent ? transform.parent.TransformPoint(homeLocalPos) : homeLocalPos;
		yield return StartCoroutine(MoveTo(home, moveTime));
		// Snapping back to the local home corrects for any parent movement during the return
		// glide.
		transform.localPosition = homeLocalPos;
	}

	// 결과 화면: 플레이어 자리를 바라본다
	public void GameResultLook(Vector3 pos, float t)
	{
		bEventPlay = true;
		StopAllCoroutines();
		StartCoroutine(MoveTo(pos, t));
	}

	IEnumerator MoveTo(Vector3 pos, float t)
	{
		Vector3 from = transform.position;
		float time = 0f;
		// If t is zero or less, the loop is skipped and the point jumps straight to pos, so there
		// is no division by zero.
		while (time < t)
		{
			time += Time.deltaTime;
			transform.position = Vector3.Lerp(from, pos, time / t);
			yield return null;
		}
		transform.position = pos;
	}
}
