using UnityEngine;

// 몬스터의 약점(자동 공격이 노리는 지점)
public class WeakPoint : MonoBehaviour
{
	public Transform weakPointTr;
}
