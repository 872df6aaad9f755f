/*
 * Holds what all monsters share: state, HP, and the player attack point a monster runs to, plus
 * damage, freezing, boss skills and death, while type-specific movement goes in virtual hooks.
 * SetSpawn or ReadyBattle calls Clear, which finds the player and PlayManager, resets HP and flags
 * from spawnData, picks the attack point and starts CheckMonsterState once per activation. At zero
 * HP, SetReadyDamageDie notifies MonsterManager and the combo. WaitDie then waits out the death
 * clip, and DieComplete drops a coin, reports for the clear check and deactivates the object.
 * Listening to PlayerEvent.OnPlayerDie while enabled stops monsters on player death or stage end.
 */
using UnityEngine;
using System.Collections;

// 몬스터 공통: 상태, 체력, 목표(플레이어의 공격 지점), 피격/사망 처리. 종류별 행동은 MonsterActor_* 가 재정의한다.
public class MonsterActor : MonoBehaviour
{
	public enum MONSTER_STATE
	{
		IDLE = 0,
		TRACE,
		ATTACK,
		HIT,
		DIE
	}

	public MONSTER_STATE monsterState = MONSTER_STATE.IDLE;
	protected MONSTER_STATE oldState = MONSTER_STATE.IDLE;

	[System.NonSerialized] public Spawn spawnData;
	public int nowHP;
	public int targetPointIndex = 0;
	[System.NonSerialized] public Transform tFarTarget;
	[System.NonSerialized] public GameObject checkEffect;

	protected Transform playerTr;
	protected Transform monsterTr;
	protected Transform runTargetTr;
	protected Transform showTr;
	protected PlayerEvent playerEvent;
	protected MonsterManager monsterMgr;
	protected GameObject DamageUIAni;

	protected float AttackDist;
	protected float waitAttackDelayTime;

	protected bool bBoss = false;
	protected bool bCheckAttack = false;
	protected bool bPlayerDie = false;
	protected bool iceUnbeatable = false;
	protected bool isLobby = false;
	protected bool nearCall = false;
	protected bool actionStart = false;

	/// <summary>
	/// bStateRun and bCleared are reset in OnDisable, so a reused monster initialises again and
	/// restarts its state coroutine on its next spawn.
	/// </summary>
	bool bStopBattle = false;
	bool bReadyDie = false;
	bool bDieDone = false;
	bool bStateRun = false;
	bool bCleared = false;

	void OnEnable()
	{
		PlayerEvent.OnPlayerDie += OnPlayerDie;
	}

	void OnDisable()
	{
		// Unsubscribing while disabled keeps inactive monsters from reacting to player death
		// through the static event.
		PlayerEvent.OnPlayerDie -= OnPlayerDie;
		bStateRun = false;
		bCleared = false;
	}

	// 스폰 지점의 데이터를 받아 배치된다. 공격 지점은 0,1 을 번갈아 쓴다.
	public void SetSpawn(Spawn data, int targetIdx, bool boss)
	{
		spawnData = data;
		targetPointIndex = targetIdx;
		bBoss = boss;
		Clear();
		// Clear runs before registration because it is what looks up monsterMgr on a fresh
		// monster.
		monsterMgr.AddCheckMonster(this);
	}

	public void IsLobby(bool value)
	{
		isLobby = value;
	}

	// 초기화(나타날 때마다 한 번): 플레이어, 매니저를 찾고 체력과 목표를 정한 뒤 상태 검사를 시작한다.
	protected void Clear()
	{
		// Lobby monsters skip setup. bCleared turns repeat calls within one activation into no-ops
		// until OnDisable resets it.
		if (isLobby || bCleared)
			return;
		bCleared = true;

		if (null == spawnData)
			spawnData = GetComponent<Spawn>();
		if (null == spawnData)
			spawnData = gameObject.AddComponent<Spawn>();
		spawnData.SetData();

		monsterTr = transform;
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player)
		{
			playerEvent = player.GetComponent<PlayerEvent>();
			playerTr = player.transform;
		}
		GameObject playMgr = GameObject.Find("PlayManager");
		monsterMgr = playMgr.GetComponent<MonsterManager>();
		// The damage-number prefab instance is created once and kept across reuse.
		if (null == DamageUIAni)
			DamageUIAni = GlobalUtils.CreateInst<GameObject>("Prefab/UI/NumAni");

		nowHP = spawnData.maxHP;
		AttackDist = spawnData.attackDist;
		waitAttackDelayTime = 0f;
		monsterState = MONSTER_STATE.IDLE;
		oldState = MONSTER_STATE.IDLE;
		bCheckAttack = false;
		iceUnbeatable = false;
		actionStart = false;
		bStopBattle = false;
		bReadyDie = false;
		bDieDone = false;
		// The flag starts true if the player is already dead, so isCheckBreak ends the state check
		// at once.
		bPlayerDie = playerEvent != null && playerEvent.isDie();

		CharacterController cc = GetComponent<CharacterController>();
		if (cc)
			cc.enabled = true;

		SetTarget(targetPointIndex);
		ReSet();

		// The flag keeps a second state coroutine from starting; DieComplete and OnDisable clear
		// it.
		if (!bStateRun)
		{
			bStateRun = true;
			StartCoroutine(CheckMonsterState());
		}
	}

	protected virtual IEnumerator CheckMonsterState()
	{
		yield break;
	}

	protected virtual void AttackAnimation(bool bQueue, float crossTime = 0f)
	{
	}

	protected virtual void ReSet()
	{
	}

	// 상태 검사 종료: 죽었거나 플레이어가 죽음
	protected bool isCheckBreak()
	{
		return nowHP <= 0 || monsterState == MONSTER_STATE.DIE || bPlayerDie;
	}

	// 이번 검사는 건너뜀: 아직 행동 시작 전, 맞는 중, 전투 정지(튜토리얼)
	protected bool isCheckContinue()
	{
		// runTargetTr stays null when no player was found, so such a monster never acts.
		return !actionStart || bStopBattle || monsterState == MONSTER_STATE.HIT || runTargetTr == null;
	}

	public void SetActionStart()
	{
		// A monster whose spawn data isn't attackAble never starts acting, even from ReadyBattle.
		if (spawnData != null && spawnData.attackAble)
			actionStart = true;
	}

	// 보스전 시작: 보스 몬스터로 행동 시작
	public void ReadyBattle()
	{
		// A boss placed without SetSpawn is initialised here so that monsterMgr exists before
		// registration.
		if (null == monsterMgr)
			Clear();
		bBoss = true;
		SetActionStart();
		monsterMgr.AddCheckMonster(this);
	}

	public void StopBattle()
	{
		bStopBattle = true;
		OnAnimationSpeed(0f);
	}

	public void ResumeBattle()
	{
		bStopBattle = false;
		// Resuming restores the manager's current bullet-skill speed, or 1 when there is no
		// manager.
		OnAnimationSpeed(monsterMgr ? monsterMgr.BulletSkillSpeed : 1f);
	}

	// 위험 게이지 결과: 실패하면 보스 능력 발동(멀리 있는 목표 표시), 성공하면 해제
	public void BossAbilityAction(bool bSuccess)
	{
		if (nowHP <= 0)
			return;

		if (bSuccess)
		{
			if (tFarTarget != null)
			{
				tFarTarget.parent = null;
				tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();
				tFarTarget = null;
			}
		}
		else
		{
			// SendMessage with DontRequireReceiver calls the skill method on any component of this
			// object that defines it, and does nothing if none does.
			switch (spawnData.MonsterSN)
			{
			case Spawn.MONSTER_INDEX.MON_BOMB: case Spawn.MONSTER_INDEX.MON_BOMB2: case Spawn.MONSTER_INDEX.MON_BOMB3:
			case Spawn.MONSTER_INDEX.MON_BOMB4: case Spawn.MONSTER_INDEX.MON_BOMB5:
				SendMessage("BoomSkill", SendMessageOptions.DontRequireReceiver);
				break;
			case Spawn.MONSTER_INDEX.MON_SWORD: case Spawn.MONSTER_INDEX.MON_SWORD2:
				SendMessage("SwordmanSkillStart", SendMessageOptions.DontRequireReceiver);
				break;
			default:
				SendMessage("shieldSkill", SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}

	// 플레이어의 공격 지점(좌 0, 우 1)
	protected void SetTarget(int targetIdx)
	{
		targetPointIndex = targetIdx;
		if (null == playerEvent)
			return;
		// Any index other than 0 selects AttackPoint1, so an index of 2 behaves like 1.
		runTargetTr = (targetIdx == 0) ? playerEvent.AttackPoint0 : playerEvent.AttackPoint1;
	}

	protected float distFromAttackPoint(int targetIdx)
	{
		Transform tr = (targetIdx == 0) ? playerEvent.AttackPoint0 : playerEvent.AttackPoint1;
		return GlobalUtils.CalculDist(tr, transform);
	}

	public float distfromPlayer()
	{
		// With no player, float.MaxValue is returned so that distance comparisons treat this
		// monster as farthest.
		if (null == playerTr)
			return float.MaxValue;
		return GlobalUtils.CalculDist(playerTr, transform);
	}

	// 자동 공격이 노릴 수 있는 몬스터
	public bool enalbeAIAttack()
	{
		return nowHP > 0 && gameObject.activeInHierarchy && IsLookAttackAble();
	}

	// 화면 안에 보이는 몬스터만 공격한다 (발밑이 아니라 몸통의 약점이 화면 안: 바로 앞까지 기어 온 몬스터도 보인다)
	protected bool IsLookAttackAble()
	{
		Camera cam = Camera.main;
		// Without a main camera, every living active monster counts as visible.
		if (null == cam)
			return true;
		Vector3 vp = cam.WorldToViewportPoint(transform.Find("WeakPoint").position);
		// Viewport x and y within 0..1 mean on screen, and z > 0 means in front of the camera. For
		// example, (0.5, 1.2, 4) is above the screen and rejected.
		return vp.z > 0f && vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f;
	}

	// 공격 준비: 처음 공격하러 붙을 때 경고 표시를 켜고 플레이어의 시선을 이 몬스터로 돌린다
	protected void CallReadyAttack(Transform tr)
	{
		// The warning and eye turn happen once until StopAnimationReset clears nearCall.
		if (nearCall)
			return;
		nearCall = true;

		if (showTr)
			showTr.gameObject.SetActive(true);
		if (EasyFind<PlayerEye>.instance)
			EasyFind<PlayerEye>.instance.Hit(tr);
	}

	public virtual bool ChangeTargetNear(int targetIdx, ref float nearst)
	{
		return false;
	}

	public virtual void ChangTarget(int targetIdx)
	{
		SetTarget(targetIdx);
	}

	// _params : { 맞은 위치, 데미지, 크리티컬 }
	public virtual void OnDamage(object[] _params)
	{
		if (bPlayerDie || nowHP <= 0)
			return;

		if (spawnData.unbeatable || iceUnbeatable)
			return;

		// Damage is clamped to the remaining HP, so the boss total counts only damage actually
		// dealt: 30 HP hit for 50 reports 30.
		int hit = (int)_params[1];
		if (nowHP < hit)
			hit = nowHP;
		nowHP -= hit;
		if (bBoss)
			monsterMgr.BossDamage(hit);

		if (nowHP <= 0)
		{
			monsterState = MONSTER_STATE.DIE;
			SetReadyDamageDie();
		}
		else if (!actionStart && spawnData.attackAble)
		{
			// A surviving hit wakes an idle attack-capable monster even before SetActionStart is
			// called.
			actionStart = true;
		}
	}

	// 스킬 데미지 (AttackDamage, ElectricShock : MonsterManager.AllMonsterSkillDamage) : 총에 맞은 것과 같이 처리한다
	public void OnSkillDamage(object[] _params)
	{
		OnDamage(_params);
	}

	public virtual void OnPlayerDie()
	{
		bPlayerDie = true;
		StopAnimationReset();
		Animation anim = GetComponent<Animation>();
		// Only living monsters with an Animation fall back to Stand; dead ones keep their death
		// motion.
		if (nowHP > 0 && anim)
		{
			monsterState = MONSTER_STATE.IDLE;
			anim.CrossFade("Stand", 0.3f);
		}
	}

	public virtual void OnAnimationSpeed(float speed)
	{
	}

	// 얼음 지뢰: 얼어 있는 동안 멈추고 데미지를 받지 않는다
	public void OnIce(float iceTime)
	{
		if (nowHP <= 0)
			return;
		iceUnbeatable = true;
		OnAnimationSpeed(0f);
		// Stopping by name first means a new freeze replaces the remaining time of an earlier one
		// instead of ending at the earlier deadline.
		StopCoroutine("IceEnd");
		StartCoroutine("IceEnd", iceTime);
	}

	IEnumerator IceEnd(float iceTime)
	{
		yield return new WaitForSeconds(iceTime);
		iceUnbeatable = false;
		OnAnimationSpeed(monsterMgr ? monsterMgr.BulletSkillSpeed : 1f);
	}

	protected IEnumerator CreateBloodEffect(Vector3 pos, float waitTime = 0f)
	{
		if (waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		ResourceLoadManager.LOADRES res = bBoss ? ResourceLoadManager.LOADRES.EFFECT_BLOOD_BOSS : ResourceLoadManager.LOADRES.EFFECT_BLOOD;
		GameObject blood = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(res);
		if (blood)
		{
			// The pooled copy is fetched by the loaded prefab's name, and its timed release runs
			// on the manager, so it continues after this monster is deactivated.
			GameObject go = monsterMgr.GetComponent<GameObjectListPool>().GetInstantiate(blood.name);
			if (go)
			{
				go.transform.position = pos;
				monsterMgr.StartCoroutine(monsterMgr.GetComponent<GameObjectListPool>().WaitActive(go, 1f));
			}
		}
	}

	protected void SparkEffectPlay(Vector3 pos)
	{
		GameObject spark = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK);
		if (spark)
			GlobalUtils.InstantiateCheck(spark, pos, Quaternion.identity);
	}

	// 예약된 공격/피격 호출을 모두 멈춘다
	protected void StopAnimationReset()
	{
		CancelInvoke();
		bCheckAttack = false;
		nearCall = false;
		if (showTr)
			showTr.gameObject.SetActive(false);
	}

	// 체력 0: 콤보, 자동 조준 해제를 알리고 죽는 모션이 끝나면 사라진다
	protected void SetReadyDamageDie()
	{
		// This guard makes PreMonsterDie and the kill count happen once per life; Clear resets it.
		if (bReadyDie)
			return;
		bReadyDie = true;
		nowHP = 0;

		monsterMgr.PreMonsterDie(this);
		if (EasyFind<KillCombo>.instance)
			EasyFind<KillCombo>.instance.AddKill();

		// Coroutines can't start on an inactive object, so the delayed death starts only when the
		// object is active and not already finished.
		if (!bDieDone && gameObject.activeInHierarchy)
			StartCoroutine(WaitDie());
	}

	IEnumerator WaitDie()
	{
		float t = 1f;
		Animation anim = GetComponent<Animation>();
		if (anim && anim.clip)
			t = anim.clip.length;
		// The wait is the default clip length (1 s without one) plus 0.5 s, so a 2 s clip gives
		// 2.5 s, then DieComplete waits 0.1 s more.
		yield return new WaitForSeconds(t + 0.5f);
		SetDie(0.1f);
	}

	// 사망 완료: 코인을 떨어뜨리고 매니저에 알린 뒤 비활성(풀로 돌아감)
	public virtual void SetDie(float waitTime)
	{
		if (bDieDone)
			return;
		bDieDone = true;
		nowHP = 0;
		monsterState = MONSTER_STATE.DIE;
		StartCoroutine(DieComplete(waitTime));
	}

	IEnumerator DieComplete(float waitTime)
	{
		if (waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		// The coin drop and clear check come first, and deactivation comes last because it stops
		// this object's coroutines.
		monsterMgr.CreateCoin(this);
		monsterMgr.IsCheckClear(this, targetPointIndex, spawnData.score);
		if (checkEffect)
			Destroy(checkEffect);
		bStateRun = false;
		gameObject.SetActive(false);
	}

	public virtual Vector3 GetCoinPos()
	{
		return transform.position;
	}
}
