using UnityEngine;

// 캐릭터 프리팹 설정: 모델이 뒤를 보고 만들어졌으면 RotInverse (연출에서 180도 돌린다).
public class UICharacterMuzzleFire : MonoBehaviour
{
	public bool RotInverse = false;
}
