/*
 * Flies the mine to a target over flyTime seconds, then sends OnIce with the freeze time to each
 * Monster-tagged collider within range and deactivates itself.
 */
using UnityEngine;
using System.Collections;

// 얼음 지뢰: 날아가 떨어진 곳 주변의 몬스터를 정해진 시간 동안 얼린다
public class FrozenMineCore : MonoBehaviour
{
	public float flyTime = 0.5f;

	public void Init()
	{
		StopAllCoroutines();
	}

	public void ShotPlay(Vector3 moveTo, float iceTime, float range)
	{
		StopAllCoroutines();
		StartCoroutine(Fly(transform.position, moveTo, iceTime, range));
	}

	IEnumerator Fly(Vector3 from, Vector3 to, float iceTime, float range)
	{
		float t = 0f;
		while (t < flyTime)
		{
			t += Time.deltaTime;
			// On the last frame t / flyTime may exceed 1; Lerp clamps it, so the mine stops
			// exactly on the target.
			transform.position = Vector3.Lerp(from, to, t / flyTime);
			yield return null;
		}

		foreach (Collider col in Physics.OverlapSphere(to, range))
		{
			if (col.tag == "Monster")
				col.gameObject.SendMessage("OnIce", iceTime, SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActive(false);
	}
}
