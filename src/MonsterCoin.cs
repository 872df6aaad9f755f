using UnityEngine;

// 몬스터가 떨어뜨린 코인: 쏘거나 폭발에 닿으면(GetCoin) 획득
public class MonsterCoin : MonoBehaviour
{
	public delegate void GoinHandler();
	public static event GoinHandler OnGetCoin;

	void GetCoin()
	{
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_GET_COIN);
		if (OnGetCoin != null)
			OnGetCoin();
		Destroy(gameObject);
	}
}
