/*
 * Controls a ranged monster through a coroutine that wakes every 0.3 seconds and measures the
 * distance to the run target. Inside battle range it chases the target with the NavMeshAgent.
 * Inside AttackDist, once the look check passes, it stops and starts an attack. An attack
 * cross-fades the attack clip, fires the next pooled plasma effect from the weak-point bone after
 * one second, and applies damage 0.2 seconds later if the state is still ATTACK. OnDamage
 * interrupts movement and pending attack coroutines, then plays the hit or death animation.
 * HitComplete later restores the state saved in oldState, while Update faces the player during
 * attacks and forces IDLE when an attack overruns. The bCheckAttack flag and monsterState are
 * shared by all these paths and keep a second attack from starting before the first is released.
 */
using UnityEngine;
using System.Collections;

public class MonsterActor_Gargoyle3 : MonsterActor
{
	private NavMeshAgent nvAgent;
	private bool bInAttackDist = false;
	private Transform shotEffTr;
	/// <summary>
	/// Pool of 10 effect instances reused round-robin through effIdx, so shots never allocate new
	/// objects during play.
	/// </summary>
	private GameObject[] shotEffect;
	private int effIdx=0;
	/// <summary>
	/// Time the current attack began; Update compares it with the expected attack length as a
	/// timeout.
	/// </summary>
	private float checkAttackTime = 0f;
	private float baseOffValue;

	/// <summary>
	/// Name of the clip used both to play the attack and to size the timeout and the final wait in
	/// CallAttackHit.
	/// </summary>
	private string attackStr = "Attack3";

	void Start()
	{
		// Lobby instances skip all setup, so no agent is fetched and no effect pool is built.
		if(isLobby == true)
			return;

		if(null == nvAgent)
			nvAgent = this.gameObject.GetComponent<NavMeshAgent>();

		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		bInAttackDist = false;

		Clear();
		// shotEffTr doubles as the marker that the pool exists; ReSet checks it before touching
		// shotEffect.
		if(null == shotEffTr)
		{
			shotEffTr = this.transform.Find("WeakPoint").GetComponent<WeakPoint>().weakPointTr.Find("Bone012");
			shotEffect = new GameObject[10];
			for(int i=0;i<10;i++)
			{
				shotEffect[i] = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/RedPlasmaGunMobile 1", "AttEffect", this.transform);
				shotEffect[i].GetComponent<EffectSettings>().UseMoveVector = true;
				shotEffect[i].SetActive(false);
			}
		}
	}

	void Update()
	{
		if(isLobby == true)
			return;

		if(MONSTER_STATE.ATTACK == monsterState)
		{
			Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z );
			transform.LookAt(lookVec);

			// Timeout example: AttackDelay 1 and a 1.5 s clip give 4.5 s, after which bCheckAttack
			// is released and the state drops to IDLE even if CallAttackHit was stopped midway.
			if(Time.time-checkAttackTime > (spawnData.AttackDelay + GetComponent<Animation>()[attackStr].length + 2) )
			{
				bCheckAttack = false;
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}

	protected override IEnumerator CheckMonsterState()
	{
		while(nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);

			if(true == isCheckBreak())
				break;

			if(true == isCheckContinue())
				continue;

			float dist = GlobalUtils.CalculDist(runTargetTr, transform);

			// Height blend while approaching: with AttackDist 10, raiseUp 2 and dist 8, t = (8 -
			// 5) * 2 / 10 = 0.6, so baseOffset = 1.2; under 5 it is 0. Outside AttackDist the
			// offset is left as it was.
			if(spawnData.raiseUp > 0)
			{
				if(dist < AttackDist )
				{
					if(dist < AttackDist * 0.5f)
						nvAgent.baseOffset = 0;
					else
						nvAgent.baseOffset = Mathf.Lerp(0, spawnData.raiseUp, (dist - AttackDist * 0.5f)*2/AttackDist);
				}
			}

			//공격범위 
			if( dist <= AttackDist )
			{
				if( monsterState != MONSTER_STATE.ATTACK)
				{
					if(IsLookAttackAble())
					{
						nvAgent.Stop();
						checkAttackTime = Time.time;
						CheckAttack();
						Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z );
						transform.LookAt(lookVec);
					}
					else
					{
						// When the look check fails, the attack range shrinks by 10% per tick (10,
						// 9, 8.1 …), pulling the monster closer; the reduction is never restored
						// here.
						AttackDist -= AttackDist*0.1f;
					}
				}
			}
			else if(dist <= spawnData.battleDist)
			{
				// 추적처리 
				if(!bCheckAttack && monsterState != MONSTER_STATE.TRACE)
				{
					monsterState = MONSTER_STATE.TRACE;
					transform.LookAt(runTargetTr);
					GetComponent<Animation>().CrossFade("Walk", 0.3f);
				}

				//추적 도중에 제자리로 돌아가는 문제가 발생할 경우가 있어서 체크로직을 넣어줌
				if(0.5f > nvAgent.velocity.magnitude)
				{
					// Disabling and re-enabling the agent resets it before the destination is
					// assigned again below.
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}
				nvAgent.destination = runTargetTr.position;
			}
			else
			{
				//타겟을 놓침 이동멈춤
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}

	/// <summary>
	/// Sends the spawn damage to the player and plays the attack sound; it does nothing once this
	/// monster is dead.
	/// </summary>
	public void AttackHit(string attackEffect)
	{
		if(nowHP <= 0)
			return;

		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT);
	}

	/// <summary>
	/// Single-entry guard: after it sets bCheckAttack, no new attack starts until CallAttackHit,
	/// the Update timeout or ReSet clears it. An AttackDelay of 0 attacks at once; otherwise the
	/// monster stands and WaitAttack delays the attack.
	/// </summary>
	public void  CheckAttack()
	{
		if(false == spawnData.attackAble)
			return;

		if(nowHP <= 0)
			return;

		if(bCheckAttack)
			return;

		bCheckAttack = true;
		monsterState = MONSTER_STATE.ATTACK;

		if(spawnData.AttackDelay == 0)
		{
			AttackAnimation(true,0);
		}
		else
		{
			GetComponent<Animation>().PlayQueued("Stand", QueueMode.CompleteOthers);
			waitAttackDelayTime = spawnData.AttackDelay;
			StartCoroutine("WaitAttack");
		}
	}

	/// <summary>
	/// Uses the inherited waitAttackDelayTime, which HitComplete sets to 0 so an interrupted attack
	/// resumes immediately.
	/// </summary>
	private IEnumerator WaitAttack()
	{
		yield return new WaitForSeconds(waitAttackDelayTime);
		if(nowHP > 0)
			AttackAnimation(false, 0.3f);
	}

	protected override void AttackAnimation(bool bQueue, float crossTime)
	{
		GetComponent<Animation>().CrossFade(attackStr, crossTime);
		CallReadyAttack(transform);
		// Each attack lowers the agent's avoidance priority value by one; NavAvoidancePriority
		// ignores results outside 0–99.
		NavAvoidancePriority(-1);
		StartCoroutine("CallAttackHit");
	}

	private IEnumerator CallAttackHit()
	{
		yield return new WaitForSeconds(1f);
		// Pre-increment then modulo, so with 10 slots the index runs 1, 2 … 9, 0 and repeats.
		effIdx=(++effIdx)%shotEffect.Length;

		// The trail child is switched off while the effect is moved to the bone and switched on
		// again afterwards.
		shotEffect[effIdx].transform.Find("MovedTrail/Trail").gameObject.SetActive(false);
		if(shotEffect[effIdx].activeSelf == true)
			shotEffect[effIdx].SetActive(false);

		shotEffect[effIdx].transform.position = shotEffTr.position;
		shotEffect[effIdx].transform.Find("MovedTrail/Trail").gameObject.SetActive(true);

		Vector3 targetVec = playerEvent.transform.position;
		// Aims half a unit below the player's transform position.
		targetVec.y -= 0.5f;
		shotEffect[effIdx].GetComponent<EffectSettings>().MoveVector = targetVec - shotEffTr.position;

		shotEffect[effIdx].SetActive(true);
		
		yield return new WaitForSeconds(0.2f);

		// If a hit changed the state during the 0.2 s wait, the shot still flies but no damage is
		// dealt and the attack flag is released.
		if(monsterState != MONSTER_STATE.ATTACK)
		{
			bCheckAttack = false;
			yield break;
		}

		AttackHit(string.Empty);

		GetComponent<Animation>().CrossFadeQueued("Stand");

		yield return new WaitForSeconds(0.6f);
		shotEffect[effIdx].transform.Find("MovedTrail/Trail").gameObject.SetActive(false);

		// Remaining wait is the clip length minus the 1.8 s already spent (1 + 0.2 + 0.6); a 2.5 s
		// clip leaves 0.7 s.
		yield return new WaitForSeconds(GetComponent<Animation>()["Attack3"].length - 1.8f);

		bCheckAttack = false;
		monsterState = MONSTER_STATE.IDLE;
	}

	/// <summary>
	/// Scheduled by OnDamage after the Hit clip; returns the monster to the behaviour saved in
	/// oldState. The IDLE branch sets battleDist to 1000 for attack-capable monsters, so they chase
	/// from almost any distance afterwards.
	/// </summary>
	void HitComplete()
	{
		if(nowHP <=0)
			return;
		if(monsterState != MONSTER_STATE.HIT)
			return;
		if(monsterState != MONSTER_STATE.HIT)
			return;

		switch(oldState)
		{
		case MONSTER_STATE.TRACE:
			monsterState = MONSTER_STATE.TRACE;
			GetComponent<Animation>().CrossFade("Walk", 0.3f);
			nvAgent.Resume();
			break;
		case MONSTER_STATE.ATTACK:
			monsterState = MONSTER_STATE.ATTACK;
			checkAttackTime = Time.time;
			waitAttackDelayTime = 0;
			StartCoroutine("WaitAttack");
			break;
		case MONSTER_STATE.IDLE:
			transform.LookAt(runTargetTr);
			if(true == spawnData.attackAble)
			{
				spawnData.battleDist = 1000f;
				monsterState = MONSTER_STATE.TRACE;
				GetComponent<Animation>().CrossFade("Walk", 0.3f);
			}
			else
			{
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand", 0.3f);
			}
			break;
		// oldState is HIT when the first hit arrived during another hit; that case resumes
		// straight into an attack.
		case MONSTER_STATE.HIT:
			monsterState = MONSTER_STATE.ATTACK;
			checkAttackTime = Time.time;
			waitAttackDelayTime = 0;
			StartCoroutine("WaitAttack");
			break;
		}
	}


	/// <summary>
	/// Applies the change only when the result stays within 0–99; otherwise the priority is left
	/// unchanged.
	/// </summary>
	void NavAvoidancePriority(int add)
	{
		int priority = nvAgent.avoidancePriority + add;
		if(priority >= 0 && priority < 100)
			nvAgent.avoidancePriority = priority;
	}

	/// <summary>
	/// _params holds [0] hit position (Vector3), [1] damage (int) and [2] a flag that picks the red
	/// number and needle effects over white and spark. Damage is clamped to the remaining HP: with
	/// nowHP 30 and damage 50, 30 is subtracted, reported to BossDamage and shown.
	/// </summary>
	public override void OnDamage(object[] _params)
	{
		if(bPlayerDie)
			return;

		if(nowHP <= 0)
			return;

		int addHP =0;
		if(false == spawnData.unbeatable && false == iceUnbeatable)
		{
			addHP =(int) _params[1];
			if(nowHP < addHP)
				addHP = nowHP;

			nowHP -= addHP;
			if(bBoss)
				monsterMgr.BossDamage(addHP);

			nvAgent.Stop();
			StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
			StopCoroutine("CallAttackHit");
			StopCoroutine("WaitAttack");
		}

		Vector3 damagePos = transform.Find("Bip002/DamagePoint").position;
		GameObject damageActor = GlobalUtils.InstantiateCheck(DamageUIAni, damagePos, Quaternion.identity) as GameObject;
		Vector3 camForward = Camera.main.transform.forward;
		camForward.y = 0;
		damageActor.transform.rotation = Quaternion.LookRotation(camForward);
		if((bool)_params[2])
			damageActor.GetComponent<NumAni>().ShowNumAni(addHP, 0.5f, Color.red);
		else
			damageActor.GetComponent<NumAni>().ShowNumAni(addHP, 0.5f, Color.white);

		// Unbeatable or ice-protected hits show a 0 and stop here, with no hit reaction.
		if(addHP == 0)
			return;

		if( nowHP <= 0 )
		{
			StopAnimationReset();

			if((bool)_params[2])
			{
				GameObject resObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck( resObj, (Vector3)_params[0], Quaternion.identity );
			}
			else
			{
				GameObject resObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck( resObj, (Vector3)_params[0], Quaternion.identity );
			}

			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT);

			monsterState = MONSTER_STATE.DIE;
			if(Random.Range(0,2) == 0)
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			else
				GetComponent<Animation>().CrossFade("Die", 0.3f);

			CharacterController cont = GetComponent<CharacterController>();
			cont.enabled = false;
			if(showTr)
				showTr.gameObject.SetActive(false);


			SetReadyDamageDie();
			// Final SetDie runs once the Die clip has finished.
			Invoke("SetDie", GetComponent<Animation>()["Die"].length);
		}
		else 
		{
			// oldState is saved only on the first hit, so a chain of hits keeps the state from
			// before the chain.
			if(monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;
				GetComponent<Animation>().CrossFade("Hit",0.2f);
			}
			else
			{
				GetComponent<Animation>().CrossFadeQueued("Hit", Random.Range(0.1f,0.5f), QueueMode.PlayNow);
			}

			if((bool)_params[2])
			{
				GameObject resObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck( resObj, (Vector3)_params[0], Quaternion.identity );
			}
			else
			{
				SparkEffectPlay((Vector3)_params[0]);
			}

			monsterState = MONSTER_STATE.HIT;
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT);


			if(actionStart == false && spawnData.attackAble)
			{
				actionStart = true;
			}

			// Every hit schedules its own HitComplete; any that fire while the state is no longer
			// HIT return without effect.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length+0.1f);
		}

	}

	/// <summary>
	/// Proposes a switch only while tracing, to a different target point, closer than the caller's
	/// current best and farther than 1.6; on success it lowers nearst so the caller can compare
	/// across candidates.
	/// </summary>
	public override bool ChangeTargetNear(int targetIdx, ref float nearst)
	{
		if(monsterState != MONSTER_STATE.TRACE)
			return false;

		if(targetIdx == targetPointIndex)
			return false;

		float targetDist = distFromAttackPoint(targetIdx);
		if(targetDist < nearst && targetDist > 1.6f)
		{
			nearst = targetDist;
			return true;
		}

		return false;
	}

	public override void ChangTarget(int targetIdx)
	{
		if(monsterState != MONSTER_STATE.TRACE)
			return;

		SetTarget(targetIdx);
		nvAgent.destination = runTargetTr.position;
	}

	public override void OnPlayerDie()
	{
		if(null != nvAgent)
			nvAgent.Stop();

		base.OnPlayerDie();
	}

	/// <summary>
	/// A speed of exactly 1 restores the spawn run speed; any other value is used directly as the
	/// agent speed.
	/// </summary>
	public override void OnAnimationSpeed(float speed)
	{
		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}
	
		if(null != nvAgent)
		{
			nvAgent.Resume();
			
			if(speed == 1.0f)
				nvAgent.speed = spawnData.RunSpeed;
			else
				nvAgent.speed = speed;
		}
	}
	
	/// <summary>
	/// Restores the flags, agent speed and hover height for reuse, and hides any pooled shots still
	/// active.
	/// </summary>
	protected override void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		if(null == nvAgent)
			nvAgent = this.gameObject.GetComponent<NavMeshAgent>();

		nvAgent.speed = spawnData.RunSpeed;
		nvAgent.baseOffset = spawnData.raiseUp;

		if(shotEffTr)
		{
			for(int i=0;i<10;i++)
				shotEffect[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Invoke target with no arguments that forwards to the base SetDie with a 0.1 delay.
	/// </summary>
	public void SetDie()
	{
		base.SetDie(0.1f);
	}
}
