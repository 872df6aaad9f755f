/*
 * Keeps a warning marker pinned uiY UI units above a target's screen position, and hides it once
 * the target is null or inactive. Show starts tracking and places the marker at once. Die hides it
 * for reuse, while ReMoveObject destroys it.
 */
using UnityEngine;
using System.Collections;

// 멀리서 공격하는 몬스터 위에 뜨는 조준 경고 UI
public class BTS_FarTarget : MonoBehaviour
{
	public float uiY = 50f;
	Transform target;

	public void Show(Transform tr)
	{
		target = tr;
		gameObject.SetActive(true);
		Follow();
	}

	public void Die()
	{
		target = null;
		gameObject.SetActive(false);
	}

	public void ReMoveObject()
	{
		target = null;
		Destroy(gameObject);
	}

	void Update()
	{
		if (null == target || !target.gameObject.activeInHierarchy)
		{
			Die();
			return;
		}
		Follow();
	}

	void Follow()
	{
		if (null == Camera.main || null == EasyFind<GameCursor>.instance)
			return;
		Transform tf = transform;
		EasyFind<GameCursor>.instance.WorldToUIPos(Camera.main.WorldToScreenPoint(target.position), ref tf);
		Vector3 pos = transform.localPosition;
		pos.y += uiY;
		transform.localPosition = pos;
	}
}
