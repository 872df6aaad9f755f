using UnityEngine;

// 게임 안의 친구 캐릭터 (FriendInfo): 친구 정보의 체력으로 버티고, AI 가 켜져 있으면 몬스터를 쏜다.
public class FriendPlay : MonoBehaviour
{
	GogCharacterInfo mInfo;
	int mHP;
	bool mbAIPlay = false;
	bool mbWorldBoss = false;
	float mShotTimer = 0f;

	public bool SetAIPlay
	{
		get { return mbAIPlay; }
		set { mbAIPlay = value; }
	}

	void Awake()
	{
		mInfo = Singleton<FriendManager>.Instance.characterInfo;
		mHP = (mInfo != null) ? mInfo.m_GogLevelUpdateData.MaxHP : 0;
	}

	public string GetFileName()
	{
		return (mInfo != null) ? mInfo.m_GogCharacterBase.FileName : string.Empty;
	}

	public bool IsAlive()
	{
		return mHP > 0;
	}

	public void PlayerDamage(int damage)
	{
		mHP = Mathf.Max(0, mHP - damage);
		if (mHP == 0)
			PlayerDie();
	}

	public void PlayerDie()
	{
		mHP = 0;
		mbAIPlay = false;
	}

	// 월드 보스전: 보스의 머리(태그 MonsterHead)를 쏜다.
	public void WorldBoss()
	{
		mbWorldBoss = true;
	}

	void Update()
	{
		if (!mbAIPlay || !IsAlive() || mInfo == null)
			return;

		mShotTimer += Time.deltaTime;
		float shotDelay = Mathf.Max(0.1f, mInfo.m_GogLevelUpdateData.ReloadBulletDelay);
		if (mShotTimer < shotDelay)
			return;
		mShotTimer = 0f;

		GameObject target = null;
		if (mbWorldBoss)
		{
			GameObject[] heads = GameObject.FindGameObjectsWithTag("MonsterHead");
			if (heads.Length > 0)
				target = heads[0];
		}
		else
		{
			// 팀의 자동 공격처럼 MonsterManager 가 주는 싸움 중인 몬스터만 쏜다 (기다리는 보스는 쏘지 않는다)
			Transform monTr = GameObject.Find("PlayManager").GetComponent<MonsterManager>().GetRandomMonsterTr();
			if (monTr != null)
				target = monTr.gameObject;
		}
		if (target == null)
			return;

		target.SendMessage("OnDamage", new object[] { target.transform.position, mInfo.m_GogLevelUpdateData.Power, false }, SendMessageOptions.DontRequireReceiver);
	}
}
