using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! 월드 보스 / 레이드 보스의 공통 부모. 체력과 상태를 가지고, 데미지를 받고, 죽는다.
public class GogMonsterAct : MonoBehaviour
{
	//! 테이블 + 레벨이 적용된 몬스터 정보
	public GogMonsterInfo m_GogMonsterInfo = new GogMonsterInfo();

	public int nowHP;
	public GOGMON_STATE gogmon_state = GOGMON_STATE.STATE_NONE;

	//! 무적 (연출중, 이동중)
	protected bool isUntoucherble = false;
	//! 빙결 스킬에 의한 무적
	public bool iceUnbeatable = false;

	protected bool isPlayerAlive = true;
	//! 플레이어가 맞는 카메라 연출중
	protected bool playerCameraHitTime = false;

	protected PlayerEvent playerEvent;
	protected MonsterManager monsterMgr;

	//! 상태별 애니메이션 목록 ( "Stand" -> "Fly_Idle", ... )
	protected AnimCollection animCollection = new AnimCollection();

	public bool IsUntoucherble { get { return isUntoucherble; } }

	void OnEnable()
	{
		PlayerEvent.OnPlayerDie += new PlayerEvent.PlayerDieHandler(OnPlayerDie);
		StartCoroutine(RegistBossHP());
	}

	void OnDisable()
	{
		PlayerEvent.OnPlayerDie -= new PlayerEvent.PlayerDieHandler(OnPlayerDie);
	}

	//! 보스들의 Start 가 끝난 뒤 보스 체력바를 (씬의 모든 보스 체력의 합으로) 설정한다.
	IEnumerator RegistBossHP()
	{
		while (monsterMgr == null)
			yield return null;
		yield return null;

		GogMonsterAct[] bosses = FindObjectsOfType<GogMonsterAct>();
		if (bosses.Length == 0 || bosses[0] != this)
			yield break;

		int sumHP = 0;
		for (int i = 0; i < bosses.Length; i++)
			sumHP += bosses[i].GetMaxHP();

		monsterMgr.SetBossHP(sumHP);
	}

	//! 몬스터 테이블에서 SN 의 데이터를 찾아 레벨을 적용한다. 없으면 false.
	public bool SetLevel(int monsterSN, int level)
	{
		GogMonsterBase monBase = Singleton<Tablesmanager>.Instance.m_MonsterTableManager.GetMonsterTable(monsterSN);
		if (monBase == null)
		{
			GlobalUtils.DebugLog("GogMonsterAct.SetLevel : no monster data - MonsterSN " + monsterSN);
			return false;
		}

		m_GogMonsterInfo.SetLevel(monBase, level);
		return true;
	}

	public string GetRandomAnim(string state)
	{
		return animCollection.GetRandom(state);
	}

	public void PlaySound(SOUNDIDX idx)
	{
		EasyFind<SoundManager>.instance.PlaySfx(transform, idx, false);
	}

	public virtual int GetMaxHP()
	{
		return m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;
	}

	public virtual void BattleStart()
	{
		monsterMgr.SetWorldBoss(gameObject);
		gogmon_state = GOGMON_STATE.STATE_ATTACK;
		isUntoucherble = false;
	}

	//! 스폰된 몬스터가 모두 죽었을때 (MonsterManager)
	public virtual void CheckMonsterClear()
	{
	}

	public virtual void Defence(bool bSuc)
	{
	}

	//! _params : { 맞은 위치(Vector3), 데미지(int), 맞은 콜라이더 이름 또는 false }
	public virtual void OnDamage(object[] _params)
	{
		if (isUntoucherble || iceUnbeatable || gogmon_state == GOGMON_STATE.STATE_DIE) return;

		int damage = (int)_params[1];
		if (damage > nowHP) damage = nowHP;

		nowHP -= damage;
		monsterMgr.BossDamage(damage);

		if (nowHP <= 0)
			Die();
	}

	public virtual void OnDamageHead(object[] _params)
	{
		OnDamage(_params);
	}

	//! 체력이 0 이 되었을때: 상태를 바꾸고 공격을 멈추고 게임을 끝낸다.
	protected virtual void Die()
	{
		nowHP = 0;
		gogmon_state = GOGMON_STATE.STATE_DIE;
		isUntoucherble = true;
		CancelInvoke();
		StopAllCoroutines();
		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.SetBattleState(false);
		playerEvent.GameEnd();
	}

	public virtual void OnAnimationSpeed(float speed)
	{
		Animation anim = GetComponent<Animation>();
		if (anim == null) return;

		foreach (AnimationState state in anim)
			state.speed = speed;
	}

	public virtual Transform GetAttackTargetTr()
	{
		return transform;
	}

	public virtual void OnPlayerDie()
	{
		isPlayerAlive = false;
		if (nowHP > 0)
		{
			CancelInvoke();
			StopAllCoroutines();
			gogmon_state = GOGMON_STATE.STATE_NONE;
		}
	}

	public virtual void SetPlayerCameraHitTime(bool bPlay)
	{
		playerCameraHitTime = bPlay;
	}

	public virtual void StopBattle()
	{
	}

	public virtual void ResumeBattle()
	{
	}

	//! 상태 이름별로 재생할 수 있는 애니메이션들
	public class AnimCollection
	{
		Dictionary<string, List<string>> anims = new Dictionary<string, List<string>>();

		public void Add(string state, string clip)
		{
			if (!anims.ContainsKey(state))
				anims[state] = new List<string>();
			if (!anims[state].Contains(clip))
				anims[state].Add(clip);
		}

		public string GetRandom(string state)
		{
			List<string> list;
			if (!anims.TryGetValue(state, out list) || list.Count == 0)
				return state;
			return list[Random.Range(0, list.Count)];
		}
	}
}
