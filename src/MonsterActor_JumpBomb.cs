/*
 * Drives a monster that jumps onto its target and blows itself up. A coroutine polls the distance
 * to its run target every 0.3 seconds. While the target is within battle range it walks there by
 * NavMeshAgent. Inside jumpDist it stops and, after a one-second wind-up, flies by iTween to a
 * randomly offset point near the target. Arriving, or coming within hitDist, plays Attack_End and
 * then ends the actor's life through SetDie. diePos keeps the ground position that GetCoinPos
 * later reports.
 */
using UnityEngine;
using System.Collections;

// 폭탄포대
class MonsterActor_JumpBomb : MonsterActor
{
	/// <summary>
	/// Fetched by whichever of Start or ReSet runs first while it is still null.
	/// </summary>
	private NavMeshAgent	nvAgent;
	public	float			jumpDist;
	public	float			hitDist;
	/// <summary>
	/// Random offset added to the target position to give the jump's landing point; set in ReSet,
	/// with z always zero.
	/// </summary>
	private	Vector3			addPosTarget;
	/// <summary>
	/// Position saved before leaving the ground (trace start, jump start, or death while idle or
	/// tracing); its y survives into GetCoinPos.
	/// </summary>
	private	Vector3			diePos;

	public MonsterActor_JumpBomb() 
	{
	}

	void Start()
	{
		if(isLobby)			return;
		
		if(null == nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		Clear();
	}

	void Update () 
	{
		if(isLobby)			return;

		if(monsterState == MONSTER_STATE.ATTACK)
		{
			var pos = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);

			transform.LookAt(pos);
		}
	}

	override protected IEnumerator CheckMonsterState() 
	{
		while (nowHP>0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(isCheckBreak())			break;
			if(isCheckContinue())		continue;
			
			// Distances are checked nearest first: hitDist ends the actor, jumpDist starts the
			// jump, battleDist makes it walk, and anything farther idles it.
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);

			//
			// if dist < hitDist
			//
			if (hitDist >= dist)
			{
				if (nowHP <= 0)					continue;
				if (monsterState == MONSTER_STATE.DIE)	continue;

				GetComponent<Animation>().CrossFade("Attack_End", 0.1f);
				// Invoke waits the clip length so SetDie fires after Attack_End finishes;
				// CheckAttackEndCallSetDie skips it if the actor died meanwhile.
				Invoke("CheckAttackEndCallSetDie", GetComponent<Animation>()["Attack_End"].length);
			}
			else if( jumpDist >= dist)
			{
				// The ATTACK guard stops later polls during the wind-up and the flight from
				// starting WaitJumpAttack again.
				if (monsterState != MONSTER_STATE.ATTACK) 
				{
					monsterState = MONSTER_STATE.ATTACK;

					nvAgent.Stop(true);
					GetComponent<Animation>().CrossFade("Stand", 0.1f);
					EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_RATATT, false);
					StartCoroutine(WaitJumpAttack(1f));
				}
			}
			else
			//
			// if dist < TraceDist
			//
			if (spawnData.battleDist >= dist) 
			{
				if (monsterState != MONSTER_STATE.TRACE) 
				{
					monsterState = MONSTER_STATE.TRACE;

					transform.LookAt(playerTr);
					GetComponent<Animation>().CrossFade("Run", 0.3f);

					diePos = transform.position;
				}

				// An agent slower than 0.5 is toggled off and on before its destination is
				// reassigned.
				if( 0.5f > nvAgent.velocity.magnitude)
				{
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}

				nvAgent.destination = runTargetTr.position;
			}
			else
			{
				if (nvAgent.enabled)
					nvAgent.Stop();

				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}

	IEnumerator WaitJumpAttack(float t)
	{
		CallReadyAttack(transform);
		yield return new WaitForSeconds(t);

		// diePos is taken just before take-off, so coins later drop at the take-off height rather
		// than a point on the flight path.
		diePos = transform.position;
		GetComponent<Animation>().CrossFade("Attack", 0.3f);
		monsterState = MONSTER_STATE.ATTACK;
		if (showTr)		showTr.gameObject.SetActive(false);

		// MoveTo uses RunSpeed as a speed, not a duration; on arrival iTween calls RunComplete by
		// name.
		iTween.MoveTo (gameObject, iTween.Hash("speed", spawnData.RunSpeed, "position", runTargetTr.position + addPosTarget, "onComplete", "RunComplete"));
	}

	// 공격 맞음
	public void AttackHit(string attackEffect)
	{
		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);

		if (bBoss)
		{
			monsterMgr.BossDamage(nowHP);
		}
	}

	//
	// 데미지
	//	
	override public void OnDamage(object[] _params)
	{
		if(bPlayerDie)			return;
		if(nowHP <= 0)			return;

		int damage = 0;
		if (spawnData.unbeatable == false && iceUnbeatable == false)
		{
			// _params holds the hit point (Vector3), the damage (int) and a flag (bool) that picks
			// red numbers and needle effects. Damage is clamped to remaining HP: nowHP 30 and
			// damage 50 give damage 30 and nowHP 0, so BossDamage never gets more than the HP
			// left.
			damage = (int)_params[1];
			if (nowHP < damage)		damage = nowHP;
			nowHP -= damage;

			if (bBoss)
			{
				monsterMgr.BossDamage(damage);
			}
			
			StartCoroutine( CreateBloodEffect( (Vector3)_params[0], 0) );
		}
		
		// damage num show
		Vector3 dumagePos = transform.Find("DamagePoint").position;
		// The number spawns even when the actor is unbeatable, showing 0; it faces along the
		// camera's flattened forward so it stays upright.
		GameObject damageObj = GlobalUtils.InstantiateCheck(DamageUIAni, dumagePos, Quaternion.identity);
		var camFrw = Camera.main.transform.forward;
		camFrw.y = 0;
		damageObj.transform.rotation = Quaternion.LookRotation(camFrw);
		
		if((bool)_params[2])
		{
			damageObj.GetComponent<NumAni>().ShowNumAni(damage, 0.5f,Color.red);
		}
		else
		{
			damageObj.GetComponent<NumAni>().ShowNumAni(damage, 0.5f, Color.white);
		}

		// Zero damage stops here, so an unbeatable hit plays no hit or death effects.
		if (damage == 0)			return;
		
		/////////////////////////////////////////////////////
		
		// 충돌처리
		if (nowHP <= 0 )
		{
			StopAnimationReset();
			
			if((bool)_params[2])
			{
				GameObject letStar = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck(letStar, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				GameObject sparkle = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck(sparkle, (Vector3)_params[0], Quaternion.identity);
			}
			
			EasyFind<SoundManager>.instance.PlaySfx(monsterMgr.transform, SOUNDIDX.AC_LASTSHOT, false);
			
			// During ATTACK, diePos keeps the take-off point saved by WaitJumpAttack instead of a
			// mid-air position.
			if (monsterState == MONSTER_STATE.IDLE || monsterState == MONSTER_STATE.TRACE)
			{
				diePos = transform.position;
			}
			
			SetDie(0);
			
			SetReadyDamageDie();
		}
		else
		{
			if(monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;
			}

			if((bool)_params[2])
			{
				GameObject letStar = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck(letStar, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				SparkEffectPlay((Vector3)_params[0]);				
			}

			if( false==actionStart && spawnData.attackAble )
			{
				actionStart = true;
			}
		}
	}

	private void RunComplete()
	{
		if (nowHP <= 0)				return;
		if (monsterState == MONSTER_STATE.DIE)	return;

		GetComponent<Animation>().CrossFade("Attack_End", 0.1f);
		Invoke("CheckAttackEndCallSetDie", GetComponent<Animation>()["Attack_End"].length);
	}

	private void CheckAttackEndCallSetDie()
	{
		if (nowHP <= 0)				return;
		if (monsterState == MONSTER_STATE.DIE)	return;

		SetDie(0f);
	}

	override public void OnPlayerDie()
	{
		nvAgent.Stop();
		base.OnPlayerDie();
	}

	public override void OnAnimationSpeed(float speed)
	{
		foreach(AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}

		if(null != nvAgent)
		{	
			nvAgent.Resume();

			// A factor of exactly 1.0 restores RunSpeed; any other value is used directly as the
			// agent speed, so 0.5 means 0.5 units per second.
			if(1.0f == speed)
				nvAgent.speed = spawnData.RunSpeed;
			else
				nvAgent.speed = speed;
		}
	}

	//
	// MonsterActor
	//	
	override protected void ReSet()
	{
		jumpDist = 6f;
		hitDist = 1f;
		nearCall = false;
		
		if(null == nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		
		nvAgent.speed = spawnData.RunSpeed;
		
		// The landing x offset leans by target slot: slot 0 picks between -0.5 and 0.15, any other
		// slot between -0.15 and 0.5.
		if (targetPointIndex == 0)
			addPosTarget.x = Random.Range(-0.5f, 0.15f);
		else
			addPosTarget.x = Random.Range(-0.15f, 0.5f);
		
		addPosTarget.y = Random.Range(-0.3f, 0.2f);
		addPosTarget.z = 0;
	}

	override public Vector3 GetCoinPos()
	{
		// Only x and z follow the actor; y stays at the height recorded in diePos.
		diePos.x = transform.position.x;
		diePos.z = transform.position.z;

		return diePos;
	}
	
	override public void SetDie(float waitTime)
	{
		// Navigation and any iTween flight are stopped first so a jump in progress cannot carry
		// the body on after death.
		nvAgent.Stop();
		iTween.Stop(gameObject);
		monsterState = MONSTER_STATE.DIE;
		
		CharacterController	ctrl = GetComponent<CharacterController>();
		ctrl.enabled = false;
		
		base.SetDie(waitTime);

		SetReadyDamageDie();
	}

}
