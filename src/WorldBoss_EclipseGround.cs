/*
 * Runs the ground half of a two-boss fight. Start levels the boss from the current world boss or
 * raid mission, keeps it untouchable and registers it with the sky boss. BattleStart and
 * ReStartBattle walk it to its battle point and run PatternAttack. Each hit may raise patternIndex
 * at 75% and 33% HP; when the sky boss is still behind that pattern, MoveToRefuge stops the
 * attack, pauses the helpers and hands the fight over. Death either hands over again or ends the
 * game. Most waits scale with the animation speed set in OnAnimationSpeed.
 */
using UnityEngine;
using System.Collections;

//! 땅의 이클립스. 하늘의 이클립스(WorldBoss_EclipseSky)와 번갈아 싸운다.
//! 하늘 보스의 등장 연출이 끝나면 BattleStart, 체력이 75% / 33% 아래로 내려가 다음 패턴이 되면
//! 하늘 보스가 아직 그 패턴 전이면 피난 지점으로 물러나고 하늘 보스가 다시 싸운다 (ReStartBattle).
public class WorldBoss_EclipseGround : GogMonsterAct
{
	/// <summary>
	/// Monster table key passed to SetLevel in Start.
	/// </summary>
	public int worldboss_SN = 44;

	/// <summary>
	/// Goes 0, 1, 2 and never back; the sky boss's own PatternIdx is compared against it to decide
	/// a handover.
	/// </summary>
	private int patternIndex = 0;
	public int PatternIdx { get { return patternIndex; } }

	private WorldBoss_EclipseSky skyBoss;
	private Transform pathRoot;
	private FriendPlay friendPlay;
	private GameObject sparkEffect;

	private float timeScale = 1f;
	/// <summary>
	/// True while this boss is fighting; it keeps ReStartBattle from starting a second attack loop.
	/// </summary>
	private bool bBattle = false;

	void Start()
	{
		isPlayerAlive = true;
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
		monsterMgr = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<MonsterManager>();
		sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK);

		pathRoot = GameObject.Find("EclipseGround_Path").transform;
		transform.position = pathRoot.Find("StartPoint").position;

		GameObject friendObj = GameObject.Find("FriendInfo");
		if (friendObj)
			friendPlay = friendObj.GetComponent<FriendPlay>();

		int level = 1;
		if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
			level = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetCurrentMission().Level;
		else if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
			level = Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.selectMission.Level;

		// When the table row is missing, an error box is shown and the rest of setup, including
		// registration with the sky boss, is skipped.
		if (!SetLevel(worldboss_SN, level))
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage(-1, "Not Found Monster Data", null, string.Empty);
			Singleton<MessageBoxUI>.Instance.SetInGameMessageBox();
			return;
		}
		nowHP = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;
		// Stays untouchable until ReStartBattle, so hits before the fight are ignored.
		isUntoucherble = true;

		// Lets GetRandomAnim("Stand") in OnPlayerDie resolve to Idle.
		animCollection.Add("Stand", "Idle");

		// Emitters are named by ball count, which PatternAttack uses to pick one per pattern.
		transform.Find("Point4").GetComponent<EclipseBallPattern>().Init(BALLSHAPE.BLUEBALL);
		transform.Find("Point8").GetComponent<EclipseBallPattern>().Init(BALLSHAPE.BLUEBALL);
		transform.Find("Point16").GetComponent<EclipseBallPattern>().Init(BALLSHAPE.PURPLEBALL);

		// 하늘 보스에게 자신을 알린다
		skyBoss = (WorldBoss_EclipseSky)FindObjectOfType(typeof(WorldBoss_EclipseSky));
		if (skyBoss)
			skyBoss.AnotherBoss = this;
	}

	//! 하늘 보스의 등장 연출 뒤 처음 싸움을 시작
	public override void BattleStart()
	{
		monsterMgr.SetWorldBoss2(gameObject);
		GetComponent<Animation>().Play("Idle");
		PlaySound(SOUNDIDX.AC_BOSS_CRY);
		ReStartBattle();
	}

	//! 다시 싸운다 (하늘 보스가 물러났거나 죽었을때)
	public void ReStartBattle()
	{
		// Does nothing if this boss is dead or already fighting.
		if (nowHP <= 0 || bBattle) return;

		bBattle = true;
		isUntoucherble = false;
		gogmon_state = GOGMON_STATE.STATE_ATTACK;

		GameObject autoP = GameObject.Find("AutoPlay");
		if (autoP)
			autoP.GetComponent<AutoPlay>().SetActivePause(false);
		if (friendPlay) friendPlay.SetAIPlay = true;

		transform.LookAt(new Vector3(playerEvent.transform.position.x, transform.position.y, playerEvent.transform.position.z));
		GetComponent<Animation>().CrossFade("Walk");
		// The walk time shrinks or grows with timeScale: at 0.5 it takes 4 seconds instead of 2.
		iTween.MoveTo(gameObject, iTween.Hash("position", pathRoot.Find("BattlePoint").position, "time", 2f / timeScale, "easetype", iTween.EaseType.linear));

		EasyFind<MatchingTeam>.instance.SetBattleState(true);
		// Started by name so that StopCoroutine("PatternAttack") in MoveToRefuge can stop it.
		StartCoroutine("PatternAttack");
	}

	IEnumerator PatternAttack()
	{
		while (bBattle && nowHP > 0)
		{
			yield return StartCoroutine(ScaledWait(Random.Range(2f, 4f)));
			// Re-checked after each wait, because a handover, death or the player's death can
			// happen meanwhile.
			if (!bBattle || nowHP <= 0 || !isPlayerAlive) yield break;

			GetComponent<Animation>().CrossFade("Attack");
			GetComponent<Animation>().CrossFadeQueued("Idle");
			yield return StartCoroutine(ScaledWait(1f));
			if (!bBattle) yield break;

			// About 60% of attacks are ball attacks and the rest are body hits using Damage2.
			if (Random.Range(0, 100) < 60)
			{
				// 구체 공격 : 패턴이 오를수록 구체가 많아진다
				int ballcnt = patternIndex == 0 ? 4 : (patternIndex == 1 ? 8 : 16);
				// Pattern 0 uses Point4, 1 uses Point8 and 2 uses Point16.
				transform.Find("Point" + ballcnt).GetComponent<EclipseBallPattern>().Attack(m_GogMonsterInfo.m_GogLevelUpdateData.Damage1, string.Empty);
			}
			else
			{
				// 몸통 공격
				playerEvent.AttackHit("ShotCrash", m_GogMonsterInfo.m_GogLevelUpdateData.Damage2, transform);
				playerEvent.PlayHitEffect();
			}
		}
	}

	public override void OnDamage(object[] _params)
	{
		if (isUntoucherble || iceUnbeatable || nowHP <= 0) return;

		int damage = (int)_params[1];
		// Clamped so MonsterManager counts only the HP actually lost: with nowHP 30, a 50 hit is
		// counted as 30.
		if (damage > nowHP) damage = nowHP;

		if (_params[0] is Vector3)
			GlobalUtils.InstantiateCheck(sparkEffect, (Vector3)_params[0], Quaternion.identity);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_ECLIPSE_HIT, false);

		nowHP -= damage;
		monsterMgr.BossDamage(damage);

		if (nowHP <= 0) Die();
		else DamagePattern();
	}

	public void OnSkillDamage(object[] _params)
	{
		OnDamage(_params);
	}

	//! 체력에 따라 다음 패턴 (75%, 33%)
	void DamagePattern()
	{
		int maxHP = m_GogMonsterInfo.m_GogLevelUpdateData.MaxHP;
		int next = patternIndex;
		// With MaxHP 1000, pattern 1 starts at 750 or less and pattern 2 at 330 or less. Only one
		// step is taken per hit, so a hit from 800 to 300 reaches pattern 1 and the next hit
		// reaches pattern 2.
		if (patternIndex == 0 && nowHP <= maxHP * 0.75f) next = 1;
		else if (patternIndex == 1 && nowHP <= maxHP * 0.33f) next = 2;
		if (next == patternIndex) return;

		patternIndex = next;

		// 하늘 보스가 살아있고 아직 이 패턴 전이면 교대
		if (skyBoss && skyBoss.nowHP > 0 && skyBoss.PatternIdx < patternIndex)
			StartCoroutine(MoveToRefuge());
	}

	IEnumerator MoveToRefuge()
	{
		bBattle = false;
		isUntoucherble = true;
		StopCoroutine("PatternAttack");

		GameObject autoP = GameObject.Find("AutoPlay");
		if (autoP)
			autoP.GetComponent<AutoPlay>().SetActivePause(true);
		if (friendPlay) friendPlay.SetAIPlay = false;

		GetComponent<Animation>().CrossFade("Walk");
		iTween.MoveTo(gameObject, iTween.Hash("position", pathRoot.Find("RefugePoint").position, "time", 2f / timeScale, "easetype", iTween.EaseType.linear));
		// Waits as long as the scaled walk, then idles and gives the fight to the sky boss.
		yield return StartCoroutine(ScaledWait(2f));

		GetComponent<Animation>().CrossFade("Idle");
		skyBoss.ReStartBattle();
	}

	protected override void Die()
	{
		nowHP = 0;
		bBattle = false;
		isUntoucherble = true;
		// This also stops a pending MoveToRefuge, so after death the handover comes only from
		// DieAnimation.
		StopAllCoroutines();
		iTween.Stop(gameObject);
		StartCoroutine(DieAnimation());
	}

	IEnumerator DieAnimation()
	{
		GetComponent<Animation>().CrossFade("Death");
		PlaySound(SOUNDIDX.AC_BOSS_CRY);
		// Real-time wait, not affected by timeScale.
		yield return new WaitForSeconds(2f);
		gogmon_state = GOGMON_STATE.STATE_DIE;

		// If the sky boss still lives it fights on; otherwise the battle and the game end.
		if (skyBoss && skyBoss.nowHP > 0)
		{
			skyBoss.ReStartBattle();
		}
		else
		{
			EasyFind<MatchingTeam>.instance.SetBattleState(false);
			playerEvent.GameEnd();
		}
	}

	public override void OnAnimationSpeed(float speed)
	{
		timeScale = speed;
		// Keeps 2f / timeScale finite when the animation is frozen.
		if (timeScale == 0f) timeScale = Mathf.Epsilon;
		base.OnAnimationSpeed(speed);
	}

	private IEnumerator ScaledWait(float seconds)
	{
		float elapsed = 0f;
		while (elapsed < seconds)
		{
			// Time advances at timeScale speed: at 0.5, a 2-second wait takes 4 real seconds.
			elapsed += Time.deltaTime * timeScale;
			yield return null;
		}
	}

	public override void OnPlayerDie()
	{
		bBattle = false;
		base.OnPlayerDie();
		// A dead boss keeps its death pose; a living one returns to a stand animation.
		if (nowHP > 0)
			GetComponent<Animation>().CrossFade(GetRandomAnim("Stand"));
	}
}
