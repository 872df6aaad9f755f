using UnityEngine;

// 보스를 잡으면 나타나는 물음표 코인: 쏘면 보스 코인 획득
public class BossCoin : MonoBehaviour
{
	public delegate void BossGoinHandler();
	public static event BossGoinHandler OnGetBossCoin;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void ShowCoin()
	{
		gameObject.SetActive(true);
	}

	void GetCoin()
	{
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_GET_COIN);
		if (OnGetBossCoin != null)
			OnGetBossCoin();
		gameObject.SetActive(false);
	}
}
