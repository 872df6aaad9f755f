/*
 * Drives a melee monster that chases its target over a NavMesh, attacks in a timed loop, reacts to
 * damage and can run two skills. CheckMonsterState decides every 0.3 s between ATTACK, TRACE and
 * IDLE from the distance to the target. AttackAnimation starts a swing and schedules CheckAttack
 * after the clip, which swings again only while the state is still ATTACK. OnDamage lowers HP,
 * plays the Hit reaction and schedules HitComplete, which restores the state saved in oldState.
 * shieldSkill and SwordmanSkillStart set bOnShield and bOnSword, which OnDamage and AttackHit
 * read.
 */
using UnityEngine;
using System.Collections;
using System;

public class MonsterActor_Human_1 : MonsterActor
{
	NavMeshAgent nvAgent;
	/// <summary>
	/// checkDistTime is when oldDist last shrank. oldDist is the closest distance seen while
	/// tracing, and 100 means nothing is recorded yet; CheckAttack and death restore it.
	/// </summary>
	float checkDistTime = 0;
	float oldDist = 100f;

	/// <summary>
	/// Set when the monster stops closing in and attacks from where it stands. It keeps
	/// CheckMonsterState in the attack branch until CheckAttack clears it.
	/// </summary>
	bool bLongTimeWaitAttack = false;
	bool bOnShield = false;
	bool bOnSword = false;
	/// <summary>
	/// CheckAttack and ReSet leave this set, so AttackDist is doubled only once.
	/// </summary>
	bool bAddLength = false;

	void Start()
	{
		// In the lobby the monster is only on display, so no agent setup or Clear runs.
		if(isLobby)
			return;
		
		if(null == nvAgent)
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		
		Clear();
	}
	
	void Update()
	{
		if(isLobby)
			return;

		if(monsterState == MONSTER_STATE.ATTACK)
		{
			Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z); //타겟이 있으면 몬스터 회전시에 플레이어 방향으로 바라보는 게 좋음
			transform.LookAt(lookVec);
		}
	}
	
	/// <summary>
	/// Loops while nowHP is positive, one decision every 0.3 s. isCheckBreak ends the loop and
	/// isCheckContinue skips a tick.
	/// </summary>
	protected override IEnumerator CheckMonsterState()
	{
		while(nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(isCheckBreak())
				break;
			
			if(isCheckContinue())
				continue;
			
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			
			// Attacks inside AttackDist, or at any distance once the stuck check below has set
			// bLongTimeWaitAttack.
			if(AttackDist >= dist || bLongTimeWaitAttack)
			{
				// The state guard enters ATTACK only once; later swings come from CheckAttack, not
				// from this loop.
				if(monsterState != MONSTER_STATE.ATTACK && IsLookAttackAble())
				{
					nvAgent.Stop();
					monsterState = MONSTER_STATE.ATTACK;
					AttackAnimation(false, 0.3f);
					Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
					transform.LookAt(lookVec);					
				}
			}
			else if(spawnData.battleDist >= dist)
			{
				if(monsterState != MONSTER_STATE.TRACE)
				{
					monsterState = MONSTER_STATE.TRACE;				
					transform.LookAt(runTargetTr);
					int r = UnityEngine.Random.Range(0,2);
					if(r==0)
						GetComponent<Animation>().CrossFade("Run2", 0.3f);
					else
						GetComponent<Animation>().CrossFade("Run", 0.3f);
				}

				// Switching enabled off and on resets an agent moving slower than 0.5 units/s
				// before the destination is given again.
				if(0.5f > nvAgent.velocity.magnitude) // 움직임 없음.
				{
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}
				nvAgent.destination = runTargetTr.position;

				// A shorter distance updates the record. Otherwise, a tick inside twice AttackDist
				// counts as stuck and attacks. Example: AttackDist 2, record 3.5, now 3.6; 3.6 <
				// 4, so it attacks.
				if(dist < oldDist)
				{
					oldDist = dist;
					checkDistTime = Time.time;
				}
				else if(AttackDist*2 > dist && checkDistTime < Time.time && IsLookAttackAble())
				{
					// AttackDist doubles once, from 2 to 4 for example, so the following ticks
					// stay in the attack branch.
					if(!bAddLength)
					{
						AttackDist *= 2;
						bAddLength = true;
					}
					bLongTimeWaitAttack = true;
					monsterState = MONSTER_STATE.ATTACK;
					AttackAnimation(false, 0.3f);
					Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
					transform.LookAt(lookVec);
				}
			}
			else
			{
				// Outside battleDist the agent halts and the monster idles until the target comes
				// back in range.
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}
	
	/// <summary>
	/// Deals spawnData.Damage to the player through playerEvent and plays the attack sound; a dead
	/// monster does nothing.
	/// </summary>
	public void AttackHit(string attackEffect)
	{
		if(nowHP <= 0)
			return;


		int hit = spawnData.Damage;
		if(bOnSword)
			hit = Mathf.RoundToInt(hit);
		playerEvent.AttackHit(attackEffect, hit, transform);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT);

	}

	/// <summary>
	/// Runs after each swing through the Invoke in AttackAnimation, and bCheckAttack lets only the
	/// first call per swing through. It clears the stuck flag and the distance record so the next
	/// chase starts fresh. If the state is still ATTACK, the next swing is queued behind the
	/// current clip, or follows AttackDelay seconds in Stand.
	/// </summary>
	public void CheckAttack()
	{
		if(!spawnData.attackAble)
			return;
		
		if(nowHP <= 0)
			return;
		
		if(bCheckAttack)
			return;
		
		bCheckAttack = true;
		bLongTimeWaitAttack = false;
		oldDist = 100f;
		if(monsterState != MONSTER_STATE.ATTACK)
			return;

		if(spawnData.AttackDelay == 0)
		{
			AttackAnimation(true);
		}
		else
		{
			GetComponent<Animation>().PlayQueued("Stand", QueueMode.CompleteOthers);
			StartCoroutine(WaitAttack(spawnData.AttackDelay));
		}
	}
	
	/// <summary>
	/// Delayed swing; the HP check keeps a monster that died during the wait from attacking.
	/// </summary>
	IEnumerator WaitAttack(float t)
	{
		yield return new WaitForSeconds(t);
		if(nowHP > 0)
		{
			AttackAnimation(false, 0.3f);
		}
	}

	protected override void AttackAnimation(bool bQueue, float crossTime = 0f)
	{
		// Random.Range on ints excludes the upper bound, so the clip is Attack1 or Attack2.
		string animName = "Attack" + UnityEngine.Random.Range(1,3);
		if(bQueue)
			GetComponent<Animation>().PlayQueued(animName, QueueMode.CompleteOthers);
		else
			GetComponent<Animation>().CrossFade(animName, crossTime);
				

		CallReadyAttack(transform);
			
		// Each swing lowers avoidance priority by one, kept within 0..99 by NavAvoidancePriority.
		NavAvoidancePriority(-1);
			
		// Clearing bCheckAttack lets the scheduled CheckAttack run; the extra 0.1 s lets the clip
		// finish first.
		bCheckAttack = false;
		Invoke("CheckAttack", GetComponent<Animation>()[animName].length + 0.1f);
	}

	/// <summary>
	/// Invoked after the Hit clip. It returns the monster to the state it had before the first hit,
	/// and does nothing if it died or already left HIT.
	/// </summary>
	void HitComplete()
	{
		if(nowHP <= 0)
			return;

		if(monsterState != MONSTER_STATE.HIT)
			return;

		if(monsterState != MONSTER_STATE.HIT)
			return;


		switch(oldState)
		{
		case MONSTER_STATE.TRACE:
			monsterState = MONSTER_STATE.TRACE;
			int r = UnityEngine.Random.Range(0,2);
			if(r==0)
				GetComponent<Animation>().CrossFade("Run2", 0.3f);
			else
				GetComponent<Animation>().CrossFade("Run", 0.3f);
			// Resumes the agent that OnDamage stopped.
			nvAgent.Resume();

			break;
		case MONSTER_STATE.ATTACK:
			monsterState = MONSTER_STATE.ATTACK;
			// Drops the CheckAttack still pending from the interrupted swing, then swings again at
			// once.
			CancelInvoke("CheckAttack");
			StartCoroutine(WaitAttack(0));
			break;

		case MONSTER_STATE.IDLE:
			transform.LookAt(runTargetTr);
			if(spawnData.attackAble)
			{
				// A monster hit while idle chases from any distance: a battleDist of 1000 keeps
				// CheckMonsterState in the trace branch.
				spawnData.battleDist = 1000f;
				
				monsterState = MONSTER_STATE.TRACE;						
				int rand = UnityEngine.Random.Range(0,2);
				if(rand==0)
					GetComponent<Animation>().CrossFade("Run2", 0.3f);
				else
					GetComponent<Animation>().CrossFade("Run", 0.3f);
			}
			else	
			{
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand", 0.3f);
			}
			break;

		case MONSTER_STATE.HIT:
			monsterState = MONSTER_STATE.ATTACK;
			StartCoroutine(WaitAttack(0));
			break;
		}
	}

	/// <summary>
	/// Adds add to the avoidance priority but ignores any result outside 0..99, so at 0 adding -1
	/// leaves it at 0.
	/// </summary>
	void NavAvoidancePriority(int add)
	{
		int avoidance = nvAgent.avoidancePriority + add;
		if(avoidance >= 0 && avoidance < 100)
			nvAgent.avoidancePriority = avoidance;
	}

	/// <summary>
	/// _params holds the hit position (Vector3), the damage (int) and a critical flag (bool) at
	/// indexes 0, 1 and 2.
	/// </summary>
	public override void OnDamage(object[] _params)	
	{
		if(bPlayerDie)
			return;

		if(nowHP <= 0)
			return;

		int hit = 0;

		// Unbeatable or ice-protected monsters take 0 damage but still show the number.
		if(!spawnData.unbeatable && !iceUnbeatable)
		{
			hit = (int)_params[1];
			// The shield subtracts the monster's own Damage, floored at 0. With Damage 12, a hit
			// of 30 gives 18 and a hit of 10 gives 0.
			if(bOnShield)
				hit = hit - spawnData.Damage > 0 ? hit - spawnData.Damage : 0;
			// Clamping to the remaining HP stops nowHP at 0 and passes BossDamage the HP actually
			// lost.
			if(nowHP < hit) hit = nowHP;
			nowHP -= hit;

			if(bBoss)
				monsterMgr.BossDamage(hit);

			nvAgent.Stop();

			StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
		}

		Vector3 pos = transform.Find("DamagePoint").position;
		GameObject Obj = GlobalUtils.InstantiateCheck(DamageUIAni, pos, Quaternion.identity);
		Vector3 camForward = Camera.main.transform.forward;
		camForward.y = 0f;
		Obj.transform.rotation = Quaternion.LookRotation(camForward);
		if((bool)_params[2])	
			Obj.GetComponent<NumAni>().ShowNumAni(hit, 0.5f, Color.red);
		else
			Obj.GetComponent<NumAni>().ShowNumAni(hit, 0.5f, Color.white);

		// A zero hit shows its number but causes no reaction and no death.
		if(hit==0) 
			return;

		if(nowHP <= 0)
		{
			StopAnimationReset();

			if((bool)_params[2])//critical
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck(effect, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck(effect, (Vector3)_params[0], Quaternion.identity);
			}

			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT);			

			StopCoroutine("WaitAttack");
			monsterState = MONSTER_STATE.DIE;
			if(UnityEngine.Random.Range(0,2) == 0)
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			else
				GetComponent<Animation>().CrossFade("Die2", 0.3f);

			bLongTimeWaitAttack = false;
			oldDist = 100f;
			CharacterController cc = GetComponent<CharacterController>();
			cc.enabled = false;

			// A boss releases its far-target marker when it dies.
			if(tFarTarget != null && bBoss)
			{
				tFarTarget.parent = null;
				tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();
			}
			if(showTr)
				showTr.gameObject.SetActive(false);

			SetReadyDamageDie();
		}
		else
		{
			// oldState is saved only on the first hit of a chain, so HitComplete goes back to the
			// pre-hit state rather than HIT. Later hits queue another Hit clip with a random fade.
			if(monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;

				GetComponent<Animation>().CrossFade("Hit", 0.2f);
			}
			else
			{
				GetComponent<Animation>().CrossFadeQueued("Hit", UnityEngine.Random.Range(0.1f,0.5f), QueueMode.PlayNow);
			}
			
			if((bool)_params[2])//critical
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck(effect, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				SparkEffectPlay((Vector3)_params[0]);
			}				
			monsterState = MONSTER_STATE.HIT;
			
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT);
			
			if(!actionStart && spawnData.attackAble)
				actionStart = true;
			
			// Each surviving hit schedules HitComplete for the Hit clip length plus 0.1 s.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);
		}
	}

	/// <summary>
	/// Used while tracing to test another target point. It accepts a point closer than nearst but
	/// farther than 1.6, and lowers nearst. Example: nearst 5, distance 3 gives true and nearst 3;
	/// distance 1.2 gives false.
	/// </summary>
	public override bool ChangeTargetNear(int targetIdx, ref float nearst)
	{
		if(monsterState != MONSTER_STATE.TRACE)
			return false;
		
		if(targetIdx == targetPointIndex)
			return false;
		
		float cDist = distFromAttackPoint(targetIdx);
		if(cDist < nearst && cDist > 1.6f)
		{
			nearst = cDist;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Switches target only while tracing and points the agent at the new target.
	/// </summary>
	public override void ChangTarget(int targetIdx)
	{
		if(monsterState != MONSTER_STATE.TRACE)
			return;
		
		SetTarget(targetIdx);
		nvAgent.destination = runTargetTr.position;
	}

	public override void OnPlayerDie()
	{
		if(nvAgent != null)
		nvAgent.Stop();
		
		base.OnPlayerDie();
	}

	/// <summary>
	/// A speed of 1 restores the spawn RunSpeed. Any other value becomes the agent speed directly,
	/// so 0 halts it and 0.5 gives 0.5.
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

			if(speed == 1)
				nvAgent.speed = spawnData.RunSpeed;
			else
				nvAgent.speed = speed;
		}
	}

	/// <summary>
	/// Restores per-life flags and the run speed, and fetches the agent if Start has not yet done
	/// so.
	/// </summary>
	protected override void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		
		if(null == nvAgent)
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		
		nvAgent.speed = spawnData.RunSpeed;
	}

	/// <summary>
	/// Stops the agent, plays concen once if that clip exists and resumes the agent after it, then
	/// queues the clip for the current state. It attaches a looping shield effect at Bip01 and sets
	/// bOnShield, which OnDamage uses to reduce damage, and releases the far-target marker.
	/// </summary>
	void shieldSkill()
	{
		nvAgent.Stop();
		AnimationState state = GetComponent<Animation>()["concen"];
		if(state != null)
		{
			GetComponent<Animation>()["concen"].wrapMode = WrapMode.Once;

			GetComponent<Animation>().CrossFade("concen");

			StartCoroutine(NaviReStart(GetComponent<Animation>()["concen"].length));
		}

		switch(monsterState)
		{
			case MONSTER_STATE.ATTACK:	GetComponent<Animation>().CrossFadeQueued("Stand");	break;
			case MONSTER_STATE.TRACE:	GetComponent<Animation>().CrossFadeQueued("Run");	break;	
		}

		//반구형메쉬 생성함.
		GameObject Effect = GlobalUtils.InstantiateCheck((GameObject)GlobalUtils.CreateInst<GameObject>("Effects/effect_1/eff_Shield(PVP)"));
		Effect.transform.parent = transform;
		Effect.transform.position = transform.FindChild("Bip01").position;
		Effect.transform.localRotation = Quaternion.identity;
		Effect.transform.localScale = Vector3.one;
		ParticleSystem ps = Effect.GetComponent<ParticleSystem>();
		ps.loop = true;

		bOnShield = true;

		if(tFarTarget != null)
		{
			tFarTarget.parent = null;
			tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();
			tFarTarget = null;
		}


	}

	IEnumerator NaviReStart(float _time)
	{
		yield return new WaitForSeconds(_time);
		nvAgent.Resume();
	}

	/// <summary>
	/// Plays Attack1 and spawns the effect at 45% of that clip. It also sets bReplayAbility on
	/// monsterMgr; SwordmanSkillEnd hides the effect and clears bOnSword after 1 s.
	/// </summary>
	private void SwordmanSkillStart()
	{

		switch(monsterState)
		{
		case MONSTER_STATE.ATTACK:	break;
		case MONSTER_STATE.TRACE:	GetComponent<Animation>().CrossFadeQueued("Run");	break;	
		}

		bOnSword = true;

		Invoke("PlayEffect", GetComponent<Animation>()["Attack1"].length * 0.45f);
		GetComponent<Animation>().CrossFade("Attack1");

		monsterMgr.bReplayAbility = true;

		StartCoroutine(SwordmanSkillEnd());
	}

	private void PlayEffect()
	{
		GameObject Effect = GlobalUtils.InstantiateCheck((GameObject)GlobalUtils.CreateInst<GameObject>("Effects/effect_1/Swordman_Attack"));
		Vector3 pos = GameObject.Find("PlayManager").GetComponent<PlayManager>().player.transform.position;
		// The effect sits 1.5 units toward world -Z from the player and faces the player's forward
		// direction.
		pos += new Vector3(0f, 0f, -1.5f);
		Effect.transform.position = pos;

		Vector3 forward = GameObject.Find("PlayManager").GetComponent<PlayManager>().player.transform.forward;
		forward = forward.normalized;
		Effect.transform.LookAt(pos + forward);

		bOnSword = false;
	}

	IEnumerator SwordmanSkillEnd()
	{
		yield return new WaitForSeconds(1f);
		// Finds the effect by its clone name, so it hides the first object with that name.
		GameObject.Find("Swordman_Attack(Clone)").SetActive(false);

		bOnSword = false;
	}
}
