using UnityEngine;

// 상세정보 캐릭터 모델: 드래그하면 Y 축으로 돌린다 (NGUI 의 OnDrag).
public class HSpinWithMouse : MonoBehaviour
{
	public float speed = 1f;

	void OnDrag(Vector2 delta)
	{
		transform.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * transform.localRotation;
	}
}
