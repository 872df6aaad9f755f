/*
 * Drives a melee monster with a NavMeshAgent. A coroutine polls every 0.3 s and, based on distance
 * to runTargetTr, picks attack, chase or idle. Once attacking, AttackAnimation plays a random clip
 * and uses Invoke to schedule CheckAttack for when the clip ends; CheckAttack either attacks again
 * at once or waits AttackDelay through WaitAttack, so the attack loops. OnDamage lowers HP, shows
 * a floating number, and then either kills the monster or plays a hit clip and schedules
 * HitComplete, which restores the state saved in oldState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterActor_Debu : MonsterActor {
	/// <summary>
	/// Closest distance to the target reached during the current chase. 100 is the reset value,
	/// restored by CheckAttack and on death.
	/// </summary>
	private float oldDist = 100.0f;
	/// <summary>
	/// Time.time at the moment oldDist last improved.
	/// </summary>
	private float checkDistTime;
	/// <summary>
	/// While true, CheckMonsterState takes the attack branch whatever the distance; CheckAttack
	/// clears it.
	/// </summary>
	private bool bLongTimeWaitAttack = false;
	private NavMeshAgent nvAgent;
	/// <summary>
	/// True while chasing. OnDamage reads it: MON_DEBU_2 and MON_DEBU_3 only lose HP while this is
	/// false.
	/// </summary>
	private bool isMoveNow = false;

	void Start() {
		if (isLobby) return;

		if(null==nvAgent)
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance; 
		Clear();
	}

	void Update() {
		if (isLobby) return;
		// 총을 쏘는 순간에 항상 고개를 돌려주자
		if (monsterState == MONSTER_STATE.ATTACK) {
			// Uses the monster's own height so LookAt turns it only around the vertical axis.
			Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
			transform.LookAt(lookVec);
		}
	}

	protected override IEnumerator CheckMonsterState () {
		while (nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);
			
			// 1. 주인공 체크
			if (isCheckBreak()) break;
			if (isCheckContinue()) continue;
			
			// 2. 몬스터 상태 체크
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			// bLongTimeWaitAttack keeps the monster in this branch after a stalled chase, even
			// when the target is beyond AttackDist.
			if (AttackDist >= dist || bLongTimeWaitAttack)  // 2.1. 공격 거리 안
			{
				if(monsterState != MONSTER_STATE.ATTACK) 
				{
					// If IsLookAttackAble fails, nothing changes and the check repeats on the next
					// 0.3 s tick.
					if(IsLookAttackAble())
					{
						isMoveNow = false;
						nvAgent.Stop();
						monsterState = MONSTER_STATE.ATTACK;
						AttackAnimation(false, 0.3f);
					}
				}
			} 
			else if (spawnData.battleDist >= dist) // 2.2. 추격 거리 안
			{
				if(monsterState != MONSTER_STATE.TRACE) 
				{
					monsterState = MONSTER_STATE.TRACE;
					transform.LookAt(runTargetTr);
									
					isMoveNow = true;
				
					
					// The integer Range excludes its upper bound, so rand is 0, 1 or 2 and each of
					// the three run clips is equally likely.
					int rand = UnityEngine.Random.Range( 0, 3);
					if( rand == 0 )
					{
						GetComponent<Animation>().CrossFade("run_01", 0.3f);
					}
					else if( rand == 1 )
					{
						GetComponent<Animation>().CrossFade("run_02", 0.3f);
					}
					else 
					{
						GetComponent<Animation>().CrossFade("Run", 0.3f);
					}
				}
				
                // When the agent is almost still (speed below 0.5), as after the Stop calls in the
                // attack and damage paths, it is switched off and on before the destination is
                // assigned again.
                if (0.5f > nvAgent.velocity.magnitude)
                {
					nvAgent.enabled = false;
					nvAgent.enabled = true;
                }

				nvAgent.destination = runTargetTr.position;
				// Example with AttackDist 2: a tick at 3.5 sets oldDist to 3.5. A later tick at
				// 3.6 does not improve it, 4 > 3.6, and checkDistTime is already in the past, so
				// the monster attacks from there.
				if(dist < oldDist)
				{
					oldDist = dist;
					checkDistTime = Time.time; 
				} else if(AttackDist*2 > dist && checkDistTime < Time.time && IsLookAttackAble())
				{
					bLongTimeWaitAttack = true;
					
					nvAgent.Stop(); // stop 하면 path를 날리게 된다.
					isMoveNow = false;
					monsterState = MONSTER_STATE.ATTACK;
					AttackAnimation(false, 0.3f);
				}
			} 
			else // 2.3. 대기
			{
				// Idle leaves the current animation playing; only the state and the agent change.
				isMoveNow = false;
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}
	#region [ 몬스터 공격과 관련 된 코드 ]
	// 몬스터의 공격 애니메이션에서 이벤트로 호출하게 될 함수
	public void AttackHit(string attackEffect) {
		// Animation events can still fire after death, so the hit is dropped once HP is gone.
		if(nowHP <= 0)
		{
			return;
		}
		
		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_DEBU_ATTACK);	
	}

	// 몬스터 스폰시 최초 공격 및 공격 종료 후 계속 호출되어지는 함수
	public void CheckAttack() {
		if(!spawnData.attackAble)
			return;

		if(nowHP <= 0)
		{
			return;
		}
		
		// bCheckAttack lets this run only once per AttackAnimation, which clears the flag again.
		if(bCheckAttack)
			return;
		bCheckAttack = true;
		bLongTimeWaitAttack = false;
		oldDist = 100.0f;
		// The long-wait fields are reset even when the state is no longer ATTACK; in that case the
		// loop stops here.
		if(monsterState != MONSTER_STATE.ATTACK)
			return;

		if(spawnData.AttackDelay == 0)
			AttackAnimation(true, 0);
		else
		{
			// Picks one of two stand clips, queued after the current attack finishes.
			if(UnityEngine.Random.Range(0, 2)==0)
				GetComponent<Animation>().PlayQueued("Stand",QueueMode.CompleteOthers);
			else
				GetComponent<Animation>().PlayQueued("stand_02",QueueMode.CompleteOthers);

			StartCoroutine(WaitAttack(spawnData.AttackDelay));
		}
	}

	private IEnumerator WaitAttack (float t) {
		yield return new WaitForSeconds(t);

		// HP is checked again because the monster may have died during the wait.
		if(nowHP > 0)
			AttackAnimation(false, 0.3f);
	}

	protected override void AttackAnimation(bool bQueue, float crossTime) {
		
		// Range(1,4) gives 1 to 3, so the clip is Attack1, Attack2 or Attack3.
		string attackName = "Attack"+UnityEngine.Random.Range(1,4);
		// QueueMode.CompleteOthers : 나머지는 모두 취소, QueueMode.PlayNow : 재생되고 있는 애니메이션 재생함
		if(bQueue)
			GetComponent<Animation>().PlayQueued(attackName,QueueMode.CompleteOthers);
		else
			GetComponent<Animation>().CrossFade(attackName, crossTime);

		CallReadyAttack(transform);
		
		// Each attack lowers avoidance priority by one, within the limits NavAvoidancePriority
		// enforces.
		NavAvoidancePriority(-1);
		bCheckAttack = false;
		// Schedules CheckAttack 0.1 s after this clip ends, which continues the attack loop. The
		// string must match the method name.
		Invoke("CheckAttack", GetComponent<Animation>()[attackName].length + 0.1f);
	}
	#endregion

	private void HitComplete() {
		if(nowHP <= 0)
		{
			return;
		}
		// Runs through Invoke after the Hit clip and acts only if no later state change has
		// replaced HIT.
		if(monsterState != MONSTER_STATE.HIT) 
			return;

		switch(oldState) {
		case MONSTER_STATE.TRACE:
			monsterState = MONSTER_STATE.TRACE;
			int rand = UnityEngine.Random.Range( 0, 3);
			if( rand == 0 )
			{
				GetComponent<Animation>().CrossFade("run_01", 0.3f);
			}
			else if( rand == 1 )
			{
				GetComponent<Animation>().CrossFade("run_02", 0.3f);
			}
			else 
			{
				GetComponent<Animation>().CrossFade("Run", 0.3f);
			}
			
			isMoveNow = true;
			nvAgent.Resume();
			break;
		case MONSTER_STATE.ATTACK:
			if(isMoveNow)
			{
				isMoveNow = false;
			}
			monsterState = MONSTER_STATE.ATTACK;
			// Cancels the CheckAttack already scheduled by the interrupted attack; the new
			// AttackAnimation schedules its own.
			CancelInvoke("CheckAttack");
			StartCoroutine(WaitAttack(0));
			break;
		case MONSTER_STATE.IDLE:
			transform.LookAt(runTargetTr);
			if(spawnData.attackAble)
			{
				// Raising battleDist to 1000 keeps a monster hit while idle in the chase branch at
				// almost any distance.
				spawnData.battleDist = 1000;
				monsterState = MONSTER_STATE.TRACE;

				isMoveNow = true;
				
				int rand2 = UnityEngine.Random.Range( 0, 3);
				if( rand2 == 0 )
				{
					GetComponent<Animation>().CrossFade("run_01", 0.3f);
				}
				else if( rand2 == 1 )
				{
					GetComponent<Animation>().CrossFade("run_02", 0.3f);
				}
				else 
				{
					GetComponent<Animation>().CrossFade("Run", 0.3f);
				}
			}
			else
			{
				monsterState = MONSTER_STATE.IDLE;
				if(UnityEngine.Random.Range(0, 2)==0)
					GetComponent<Animation>().CrossFade("Stand", 0.3f);
				else
					GetComponent<Animation>().CrossFade("stand_02", 0.3f);
			}
			break;
		case MONSTER_STATE.HIT:
			// oldState is HIT only when a hit landed while the state was already HIT; the monster
			// then goes straight to attacking.
			monsterState = MONSTER_STATE.ATTACK;
			StartCoroutine(WaitAttack(0));
			break;
		}
	}
	
	// add : +1 increment, -1 decrement
	private void NavAvoidancePriority(int add) {
		// Example: priority 50 with add -1 becomes 49. At 0, the result -1 is outside 0 to 99, so
		// the value stays 0.
		int _added = (nvAgent.avoidancePriority + add);
		if (0 <= _added && 100 > _added)
			nvAgent.avoidancePriority = _added;
	}
	
	// 데미지 처리
	public override void OnDamage (object[] _params)
	{
		// _params holds [0] the hit position as Vector3, [1] the damage as int, and [2] a bool
		// that picks the red number and the needle effects.
		if(bPlayerDie)
		{
			return;
		}

		if(nowHP <= 0)
		{
			return;
		}
		
		int damage = 0;
		
		if( false == spawnData.unbeatable && false == iceUnbeatable )
		{
			// && binds tighter than ||, so MON_DEBU always takes damage, DEBU_2 and DEBU_3 only
			// while not moving, and any other MonsterSN takes none here.
			if((spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_DEBU_2 || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_DEBU_3) && false == isMoveNow || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_DEBU)
			{
				damage = (int)_params[1];
				// Damage is capped at the remaining HP: with nowHP 30 and damage 50, damage
				// becomes 30 and HP ends at 0.
				if(nowHP < damage)
				{
					damage = nowHP;
				}
				nowHP -= damage;
				if(bBoss)
					monsterMgr.BossDamage(damage);
				
				nvAgent.Stop();	// stop 하면 path를 날리게 된다.
				
				StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
			}
		}
		
		// The number is spawned even for 0 damage. It is turned to the camera's flattened forward
		// so it faces the view while staying upright.
		Vector3 pos = transform.Find("DamagePoint").position;
		GameObject DamageUI = (GameObject)GlobalUtils.InstantiateCheck(DamageUIAni, pos, Quaternion.identity);
		Vector3 forward = Camera.main.transform.forward; 
		forward.y = 0;
		DamageUI.transform.rotation = Quaternion.LookRotation(forward);
		if((bool)_params[2])
			DamageUI.GetComponent<NumAni>().ShowNumAni( damage, 0.5f, Color.red);
		else
			DamageUI.GetComponent<NumAni>().ShowNumAni( damage, 0.5f, Color.white);
		if(damage == 0)
			return;
				
		if(nowHP <= 0)
		{
			StopAnimationReset();	
			
			// 충돌시 총알 소멸
			if((bool)_params[2])
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck(effect,(Vector3)_params[0], Quaternion.identity);			
			}else
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck(effect,(Vector3)_params[0], Quaternion.identity);			
			}
			
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT);
			
			StopCoroutine("WaitAttack");
			monsterState = MONSTER_STATE.DIE;
			GetComponent<Animation>().CrossFade("Die", 0.3f);
			bLongTimeWaitAttack = false;
			oldDist = 100.0f;
			// 몬스터 사망시 플레이어의 몬스터 찾기 기능에서 제외되도록 한다.
			
			CharacterController charCtrl = GetComponent<CharacterController>();
			charCtrl.enabled = false;
			
			if(showTr)
			{	
				showTr.gameObject.SetActive(false);
			}
			
			SetReadyDamageDie();
		}else
		{
			if(damage > 0) // 몬스터 데미지 받아 아파함
			{
				if(monsterState != MONSTER_STATE.HIT) 
				{
					// oldState is saved only on the first hit of a chain, so HitComplete restores
					// the state from before the first hit.
					oldState = monsterState;
					GetComponent<Animation>().CrossFade("Hit",0.2f); 
				}
				else
				{
					// A random blend of 0.1 to 0.5 s lets repeated hits restart the clip at once.
					GetComponent<Animation>().CrossFadeQueued("Hit", UnityEngine.Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
				}
				monsterState = MONSTER_STATE.HIT;
				EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT);
			}else // 벽에 맞았을 경우 사운드 처리 추가
			
			{
				EasyFind<SoundManager>.instance.PlaySfx(transform,SOUNDIDX.AC_WALLHIT);
				
			}
						
			if((bool)_params[2])
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck(effect,(Vector3)_params[0], Quaternion.identity);			
			}else
			{
				SparkEffectPlay((Vector3)_params[0]);
			}
			
			if(false == actionStart)
			{
				if(spawnData.attackAble)
				{
					actionStart = true;
				}
			}
			
			// HitComplete fires 0.1 s after the Hit clip; each damaging hit schedules another
			// call.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);			
		}
	}
	
	/// <summary>
	/// Called for each candidate with a shared nearst. Example: with nearst 5, a dist of 3 sets
	/// nearst to 3 and returns true, while a dist of 1.2 returns false because it is not above 1.6.
	/// </summary>
	public override bool ChangeTargetNear( int targetIdx, ref float nearst) {
		if(monsterState != MONSTER_STATE.TRACE) 
			return false;
		
		if( targetIdx == targetPointIndex )
			return false;
		
		// 공격 대상을 가까이 있는 탑으로 바꾸도록 한다.
		float dist = distFromAttackPoint(targetIdx);
		if(dist < nearst && dist > 1.6f)
		{
			nearst = dist;                               
			return true;
		}else
		{
			return false;
		}
		
	}

	// 몬스터의 targetPoint를 변경할 때 플레이어의 PlayerOption.cs의 RaycastHit 함수에서 호출됨
	public override void ChangTarget (int targetIdx)
	{
		if(monsterState != MONSTER_STATE.TRACE) 
			return;
		
		SetTarget( targetIdx);

		// Sets the new destination immediately instead of waiting for the next poll.
		nvAgent.destination = runTargetTr.position;
	}

	public override void OnPlayerDie ()
	{
		nvAgent.Stop();
		base.OnPlayerDie();
	}

	/// <summary>
	/// A speed of exactly 1 restores spawnData.RunSpeed; any other value becomes the agent speed
	/// directly, for example 0.5 gives a speed of 0.5.
	/// </summary>
	public override void OnAnimationSpeed (float speed)
	{
		Animation animation = GetComponent<Animation>();
		
		foreach( AnimationState animState in animation )
		{
			animState.speed = speed;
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
	protected override void ReSet ()
	{
		isMoveNow = false;
		bCheckAttack = false;
		nearCall = false;

		// Fetches the agent if it is not cached yet, the same way Start does.
		if(null==nvAgent)
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		nvAgent.speed = spawnData.RunSpeed;
		if(UnityEngine.Random.Range(0, 2)==0)
			GetComponent<Animation>().Play("Stand");
		else
			GetComponent<Animation>().Play("stand_02");
	}
}
