using UnityEngine;
using System.Collections;

/// <summary>
/// Same state machine as Eclipse2. MON_FLEA1 uses Atk02 and a fire-breath effect aimed from its
/// head bone.
/// </summary>
public class MonsterActor_Flea : MonsterActor {
	private NavMeshAgent	nvAgent = null;			// 내비게이션(nav)의 인스턴스를 선언
	private Transform shootTr = null;
	private GameObject shootObject;

	private void Start ()
	{
		if(true == isLobby)
		{
			return;
		}
		if(null == nvAgent)
		{
			nvAgent = this.gameObject.GetComponent<NavMeshAgent>();
		}
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		Clear ();

		// shootObject exists only for MON_FLEA1, and shootTr is set with it. Later code tests
		// shootObject before using shootTr.
		if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_FLEA1)
		{
			shootObject = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/FireBreath","FireBreath",transform);
			shootObject.SetActive(false);
			shootTr = transform.Find("Bone_Root/Bone_Body01/Bone_Head01/Sphere");
		}
	}

	void Update ()
	{
		if(true == isLobby)
		{
			return;
		}
		if(monsterState == MONSTER_STATE.ATTACK)
		{
			Vector3 v = new Vector3(playerTr.position.x,monsterTr.position.y,playerTr.position.z);
			transform.LookAt(v);
		}

		if(shootObject)
		{
			Vector3 v = playerEvent.transform.position;
			// Aims one unit below the player's position.
			v.y--;
			shootObject.transform.position = shootTr.position;
			shootObject.transform.LookAt(v);
		}
	}

	override protected IEnumerator CheckMonsterState()
	{
		while(nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);
			if(isCheckBreak() == true)			break;		//죽었거나 원정대가 batlleDist 거리에 없으면
			else if(isCheckContinue() == true)
			{
				// Hides the breath while the loop is paused.
				if(shootObject)		shootObject.SetActive(false);
				continue;	//죽었거나 원정대가 batlleDist 거리에 없으면
			}else
			{
				float dist = GlobalUtils.CalculDist(runTargetTr , transform);
				if(AttackDist >= dist)
				{
					// Unlike Eclipse2, this path enters ATTACK directly and skips CheckAttack. The
					// range does not shrink when the target is out of sight.
					if(monsterState != MONSTER_STATE.ATTACK && true == IsLookAttackAble())
					{
						nvAgent.Stop();
						monsterState = MONSTER_STATE.ATTACK;
						AttackAnimation(false , 0.3f);
					}
				}else if(spawnData.battleDist >= dist)
				{
					if(monsterState != MONSTER_STATE.TRACE)
					{
						monsterState = MONSTER_STATE.TRACE;
						transform.LookAt(runTargetTr);
						GetComponent<Animation>().CrossFade("Run" , 0.3f);
					}
					if(0.5f > nvAgent.velocity.magnitude)
					{
						nvAgent.enabled = false;
						nvAgent.enabled=true;	//nav가 길찾기 실패했을 때를 새로잡는다.
					}
					nvAgent.destination = runTargetTr.position;
				}else{
					//traceDist 거리를 넘어서면 idle로 변경(Bone_Camera가 traceDist이다.)
					nvAgent.Stop();
					monsterState = MONSTER_STATE.IDLE;
				}
			}
		}
	}

	//가까이 있는 유저에게 피해값 전달
	public void AttackHit(string attackEffect)
	{
		if(nowHP <= 0)				return;
		
		playerEvent.AttackHit(attackEffect , spawnData.Damage , transform);

		if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_FLEA1)
			EasyFind<SoundManager>.instance.PlaySfx(transform,SOUNDIDX.AC_FIRE_IMPACT);
		else
			EasyFind<SoundManager>.instance.PlaySfx(transform,SOUNDIDX.AC_MONSTERATT);
	}

	//초기 공격 시작
	public void CheckAttack()
	{
		// The breath is hidden on every call, even when the attack is then refused.
		if(shootObject)		shootObject.SetActive(false);

		if(spawnData.attackAble == false)			return;			//공격불가
		if(nowHP <= 0)								return;			//연출중이거나 죽었으면 공격불가
		if(bCheckAttack == true)					return;			//다른 애니메이션이 공격중이면 pass
		
		// Stays set on the early return below until the next AttackAnimation clears it. The loop's
		// ATTACK entry calls AttackAnimation directly, so it is not blocked by this.
		bCheckAttack = true;

		if(monsterState != MONSTER_STATE.ATTACK)
		{
			return;
		}

		if(spawnData.AttackDelay == 0.0f)
		{
			AttackAnimation(true , 0.0f);
		}else{
			GetComponent<Animation>().PlayQueued("Stand" , QueueMode.CompleteOthers);
			StartCoroutine(WaitAttack(spawnData.AttackDelay));
		}
	}

	//코루틴 파라메터 정리
	IEnumerator WaitAttack(float t)
	{
		yield return new WaitForSeconds(t);
		// Keeps a delayed attack from playing after death.
		if(nowHP >0)
		{
			AttackAnimation(false , 0.3f);
		}
	}

	override protected void AttackAnimation(bool bQueue , float crossTime)
	{
		string sAnimation;
		sAnimation = "Atk01";
		if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_FLEA1)		sAnimation = "Atk02";

		if(bQueue)
		{
			GetComponent<Animation>().PlayQueued(sAnimation , QueueMode.CompleteOthers);
		}else{
			GetComponent<Animation>().CrossFade(sAnimation , crossTime);
		}

		//데미지 사운드는 AnimationEvent에 있다.
		CallReadyAttack(transform);
		NavAvoidancePriority(-1);
		bCheckAttack = false;
		
		//attack은 기본적으로 한번만 시행된다. 연속으로 시행하려면 루프를 돌려라
		Invoke("CheckAttack" , GetComponent<Animation>()[sAnimation].length+0.1f);

		// The breath is aimed before activation so it does not show a frame at a stale position.
		if(shootObject)
		{
			Vector3 v = playerEvent.gameObject.transform.position;
			v.y--;
			shootObject.transform.position = shootTr.position;
			shootObject.transform.LookAt(v);
			shootObject.SetActive(true);			
		}
	}

	void HitComplete()
	{
		if(nowHP <= 0)					return;		//연출중이거나 죽었으면 공격불가
		if(monsterState != MONSTER_STATE.HIT)		return;

		switch(oldState)
		{
		case MONSTER_STATE.TRACE:
		{
			monsterState = MONSTER_STATE.TRACE;
			GetComponent<Animation>().CrossFade("Run" , 0.3f);
			nvAgent.Resume();
			break;
		}
		case MONSTER_STATE.ATTACK:
		{
			monsterState = MONSTER_STATE.ATTACK;
			
			// Cancelled so the pending chained CheckAttack and this WaitAttack do not both start
			// an attack.
			CancelInvoke("CheckAttack");
			StartCoroutine(WaitAttack(0.0f));
			break;
		}
		case MONSTER_STATE.IDLE:
		{
			transform.LookAt(runTargetTr);
			
			//2014/9/2 수정 IDLE host 상태에서 맞으면 몬스터가 추격 상태가 되지 않는 문제
			if(spawnData.attackAble == true)
			{
				spawnData.battleDist = 1000;
				monsterState = MONSTER_STATE.TRACE;
				GetComponent<Animation>().CrossFade("Run" , 0.3f);
			}else{
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand" , 0.3f);
			}
			break;
		}
		case MONSTER_STATE.HIT:
		{
			monsterState = MONSTER_STATE.ATTACK;
			StartCoroutine(WaitAttack(0.0f));
			break;
		}
		}
	}

	void NavAvoidancePriority(int add)
	{
		int idx = nvAgent.avoidancePriority+add;
		if(idx >= 0 && idx < 100)
		{
			nvAgent.avoidancePriority = idx;
		}
	}
	
	
	override public void OnDamage(object [] _params)
	{
		if(bPlayerDie == true)			return;
		if(nowHP <= 0)					return;		//연출중이거나 죽은 상태에서 또 맞으면 HIT 상태로 되지 않도록

		int dam = 0;

		if(spawnData.unbeatable == false && iceUnbeatable == false)
		{
			dam = (int)_params[1];
			if(nowHP < dam)			dam = nowHP;
			nowHP -= dam;
			
			if(true == bBoss)
			{
				monsterMgr.BossDamage(dam);
			}

			nvAgent.Stop();//hit당할 때 움직임 중지

			StartCoroutine(CreateBloodEffect((Vector3)_params[0] , 0.3f));
		}

		// This model keeps DamagePoint under Bone_Root.
		Vector3 v = transform.Find("Bone_Root/DamagePoint").position;
		GameObject obj = GlobalUtils.InstantiateCheck((GameObject)DamageUIAni , v , Quaternion.identity);
		Vector3 v2 = Camera.main.transform.forward; v2.y=0;
		obj.transform.rotation = Quaternion.LookRotation(v2);//NumAni가 보는 방향은 forword
		if((bool)_params[2])
		{
			obj.GetComponent<NumAni>().ShowNumAni(dam , 0.5f , Color.red);
		}else{
			obj.GetComponent<NumAni>().ShowNumAni(dam , 0.5f , Color.white);
		}

		if(dam == 0)		//몬스터의 무적 상태나 ice무적 상태로 대미지를 입지 않았다면 hit액션은 취하지 않는다.
		{
			return;
		}

		// 체력 여부
		if(nowHP<=0)
		{
			StopAnimationReset();
			
			if((bool)_params[2])
			{
				GameObject effectObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck((GameObject)effectObj , (Vector3)_params[0] , Quaternion.identity);
			}else{
				GameObject effectObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck((GameObject)effectObj , (Vector3)_params[0] , Quaternion.identity);
			}

			EasyFind<SoundManager>.instance.PlaySfx(transform,SOUNDIDX.AC_LASTSHOT);
			
			StopCoroutine("WaitAttack");		//WaitAttack 이 남아있으면 공격을 플레이 할 수 있음.
			
			monsterState = MONSTER_STATE.DIE;
			GetComponent<Animation>().CrossFade("die" , 0.3f);
			CharacterController con = GetComponent<CharacterController>();
			con.enabled = false;
			
			if(showTr)		showTr.gameObject.SetActive(false);
			
			SetReadyDamageDie();
		}else{

			//2014/9/8 멈춤현상이 있어서 식이 바뀜
			//행동할 수 없는 상태에서는 HIT 무시(행동할 수 없는 상태는 DIE), HIT 상태에서 중첩적으로 HIT 받으면 queue
			if(monsterState != MONSTER_STATE.HIT)			//덤핑은 기본적으로 행동할 수 있는 상태
			{
				oldState = monsterState;
				GetComponent<Animation>().CrossFade("Hit" , 0.2f);		//2014/9/24 멈춤 현상 방지(에너미가 높은데 있으면 hit가 크로스 핏되지 않는 현상)
			}else{
				GetComponent<Animation>().CrossFadeQueued("Hit" , Random.Range(0.1f,0.5f),QueueMode.PlayNow);		//계속 맞으면 queue하지 않고 새로시작
			}

			if((bool)_params[2])
			{
				GameObject effectObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck((GameObject)effectObj , (Vector3)_params[0] , Quaternion.identity);
			}else{
				SparkEffectPlay((Vector3)_params[0]);
			}
			monsterState = MONSTER_STATE.HIT;
			
			EasyFind<SoundManager>.instance.PlaySfx(transform,SOUNDIDX.AC_CTADELHIT);
			
			if(false == actionStart && spawnData.attackAble == true )
			{
				actionStart = true;
			}
			
			// Each hit schedules another HitComplete. Only the first one that finds the state
			// still HIT acts.
			Invoke("HitComplete" , GetComponent<Animation>()["Hit"].length+0.1f);
			
		}
	}

	/*
	 * 가장 가까운 위치의 타겟으로 변경
	 * 변경되면 true
	 */
	public override bool ChangeTargetNear(int targetIdx , ref float nearst)
	{
		if(monsterState != MONSTER_STATE.TRACE)	return false;					//추격상태가 아니면 타겟이 바뀌지 않음
		if(targetIdx == targetPointIndex)		return false;					//같은 timerange 그룹에서 타겟이 변경되면 update(nav)
		float d = distFromAttackPoint(targetIdx);
		if(d < nearst && d > 1.6f)												//1.6f이내의 타겟으로 변경되면 destination을 변경하지 않아 멈춰 있어서 루틴을 사용하지 않음.
		{
			nearst = d;
			return true;
		}
		return false;
	}
	
	/*
	 * 목표 변경
	 */
	public override void ChangTarget(int targetIdx)
	{
		if(monsterState != MONSTER_STATE.TRACE)		return;		//추격타임이 끝나면 변경 안 함.
		SetTarget(targetIdx);
		// The destination is updated at once instead of waiting for the next poll.
		nvAgent.destination = runTargetTr.position;		//innerMonsterProc의 isChange에서 변경. 네이게이션 업데이트함.
	}
	public override void OnPlayerDie()
	{
		if(nvAgent != null)			nvAgent.Stop();
		base.OnPlayerDie();
	}
	
  	//시간조절시 호출
	public override void OnAnimationSpeed(float speed)
	{
		//몬스터를 멈추게 할려면 애니메이션 스피드 0로 해라
		foreach(AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}

		if(null!=nvAgent)
		{
			nvAgent.Resume();
			
			if(speed == 1.0f)	nvAgent.speed = spawnData.RunSpeed;
			else				nvAgent.speed = speed;
		}
	}

	override protected void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		if(null == nvAgent)
		{
			nvAgent = this.gameObject.GetComponent<NavMeshAgent>();
		}
		nvAgent.speed = spawnData.RunSpeed;
	}
}
