/*
 * Drives two burrowing worm variants that share one actor. Both stay hidden underground until the
 * target is within AttackDist, then surface with Burrow and Out animations and attack in place. A
 * 0.3-second poll loop chooses between attacking, walking the NavMeshAgent toward the target
 * within battleDist, or idling. Attacks pass from CheckAttack through an optional WaitAttack delay
 * to AttackAnimation, which starts CallAttackHit to deal damage at timed moments; only MINIWORM2
 * fires a water-jet effect aimed from its weak point. Damage puts the actor in HIT, and
 * HitComplete later restores the state saved in oldState.
 */
using UnityEngine;
using System.Collections;

// 미니지렁이1, 미니지렁이2
public class MonsterActor_MiniWorm : MonsterActor
{
	private NavMeshAgent	nvAgent;
	
	/// <summary>
	/// Muzzle transform taken from the WeakPoint component; set only for MINIWORM2, together with
	/// shootObject.
	/// </summary>
	Transform				shootTr;
	GameObject				shootObject;
	/// <summary>
	/// Worm body and ground mound; found once in ReSet, hidden on every reset and shown when the
	/// worm surfaces.
	/// </summary>
	GameObject				mesh1;
	GameObject				mesh2;
	
	public MonsterActor_MiniWorm() 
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
		
		// Only MINIWORM2 gets the jet; for the other variant shootObject stays null, which every
		// jet step tests to skip.
		if(null == shootObject && Spawn.MONSTER_INDEX.MON_MINIWORM2 == spawnData.MonsterSN)					// 슈팅2 초기화
		{
			shootObject = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/WaterJetMobile 1", "WaterJet", transform);
			shootObject.SetActive(false);

			shootTr = transform.Find("WeakPoint").GetComponent<WeakPoint>().weakPointTr;
		}
		
		Clear();
	}

	void Update () 
	{
		if(isLobby)			return;

		if(monsterState == MONSTER_STATE.ATTACK)
		{
			var pos = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);

			transform.LookAt(pos);

			// Re-aims the jet each frame at a point one unit below the player so it tracks a
			// moving player.
			if(shootObject)
			{
				Vector3	shootTr = this.shootTr.position;
				Vector3 shootEndTr = playerEvent.transform.position;
				shootEndTr.y -= 1.0f;

				shootObject.transform.position = shootTr;
				shootObject.transform.LookAt(shootEndTr);
			}
		}
	}

	override protected IEnumerator CheckMonsterState() 
	{
		while (nowHP>0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(isCheckBreak())	
			{
				break;
			}

			if(isCheckContinue())
			{
				// Hides the jet while the poll loop is paused so it does not stay visible.
				if(shootObject)
				{
					shootObject.SetActive(false);	
				}
				continue;
			}
			
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			
			//
			// if dist < AttackDist
			//
			if (AttackDist >= dist)
			{
				// Surfacing comes first: while mesh1 is hidden the worm emerges and the loop
				// yields through both animations, and only a later poll with the mesh visible
				// calls CheckAttack.
				if (monsterState != MONSTER_STATE.ATTACK) 
				{
					if(true == IsLookAttackAble())
					{
						if(mesh1.activeSelf != true)
						{
							nvAgent.Stop();
							mesh1.SetActive (true);	mesh2.SetActive (true);
							
							// 세우기
							GetComponent<Animation>().Play ("Burrow");
							// Waits 0.1 s less than the Burrow clip so Out overlaps its end; Stand
							// is queued after Out, and 0.2 s more is allowed before the next poll.
							yield return new WaitForSeconds(GetComponent<Animation>()["Burrow"].length - 0.1f);
							GetComponent<Animation>().CrossFade ("Out");
							GetComponent<Animation>().CrossFadeQueued ("Stand");
							yield return new WaitForSeconds(GetComponent<Animation>()["Out"].length + 0.2f);
						}
						else
						{
							CheckAttack();

							Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
							transform.LookAt(lookVec);
						}
					}
					else
					{
						// When IsLookAttackAble fails, AttackDist shrinks by 10% per poll (5
						// becomes 4.5, then 4.05), so the worm drops into the trace branch and
						// moves closer.
						AttackDist -= (AttackDist*0.1f);
					}
				}
			}
			else
			//
			// if dist < TraceDist
			//
			if (spawnData.battleDist >= dist) 
			{
				{
					if (monsterState != MONSTER_STATE.TRACE) 
					{
						monsterState = MONSTER_STATE.TRACE;
						
						transform.LookAt(runTargetTr);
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
			}
			else
			{
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}
	

	// 공격 맞음
	public void AttackHit(string attackEffect)
	{
		if(nowHP <= 0)			return;

		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		
		// 몬스터 사운드 출력
		if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_MINIWORM1)
		{
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);
		}
	}

	// 공격할 것인가 체크
	public void CheckAttack()
	{
		// 슈팅 오브젝트 닫기
		if(shootObject)
		{
			shootObject.SetActive(false);
		}

		if (spawnData.attackAble == false)			return;
		if(nowHP <= 0)			return;
		// bCheckAttack blocks a second schedule while a delayed WaitAttack is pending;
		// AttackAnimation clears it.
		if(bCheckAttack == true)	return;
		
		bCheckAttack = true;

		monsterState = MONSTER_STATE.ATTACK;
		// With no delay the animation is queued behind the current clip; with a delay it
		// cross-fades in after waitAttackDelayTime.
		if (spawnData.AttackDelay == 0)
		{
			AttackAnimation(true, 0);
		}
		else
		{
			waitAttackDelayTime = spawnData.AttackDelay;
			// Started by name so OnDamage can stop it with the string form of StopCoroutine.
			StartCoroutine("WaitAttack");
		}
	}

	IEnumerator WaitAttack()
	{
		yield return new WaitForSeconds(waitAttackDelayTime);

		if(nowHP > 0)
		{
			AttackAnimation(false, 0.3f);
		}
	}

	protected override void AttackAnimation(bool bQueue, float crossTime)
	{
		string anim = "Attack";
		if(Spawn.MONSTER_INDEX.MON_MINIWORM2 == spawnData.MonsterSN)
		{
			anim = "Fire";
		}

		if (bQueue == true)
			GetComponent<Animation>().PlayQueued(anim);
		else			
			GetComponent<Animation>().CrossFade (anim, crossTime);

		CallReadyAttack(transform);
		// Lowers avoidance priority by one per attack; NavAvoidancePriority ignores a change that
		// would leave the range 0 to 99.
		NavAvoidancePriority(-1);
		bCheckAttack = false;

		StartCoroutine("CallAttackHit");

		// 미니지렁이
		if(shootObject)
		{
			Vector3	shootTr = this.shootTr.position;
			Vector3 shootEndTr = playerEvent.transform.position;
			shootEndTr.y -= 1.0f;

			shootObject.transform.position = shootTr;
			shootObject.transform.LookAt(shootEndTr);
			shootObject.SetActive(true);
			
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_FIRE_IMPACT, false);
		}
	}

	IEnumerator CallAttackHit()
	{
		// 미니지렁이
		if(Spawn.MONSTER_INDEX.MON_MINIWORM2 == spawnData.MonsterSN)
		{
			// MINIWORM2 lands two hits, at 1.3333334 s and 0.23333333 s later (1.5666667 s in
			// all), then waits the rest of Fire less 0.2 s; with a 2 s clip that last wait is
			// about 0.23 s.
			yield return new WaitForSeconds(1.3333334f);
			
			// Each step stops if the state has left ATTACK, so no hit lands after an interruption.
			if(MONSTER_STATE.ATTACK != monsterState)			yield break;
			
			AttackHit(string.Empty);
			
			yield return new WaitForSeconds(0.23333333f);
			
			if(MONSTER_STATE.ATTACK != monsterState)			yield break;
			
			AttackHit(string.Empty);

			yield return new WaitForSeconds(GetComponent<Animation>()["Fire"].length - 1.5666667f - 0.2f);
		}
		else
		{
			// MINIWORM1 hits once at 0.8 s, then waits the rest of the Attack clip less 0.2 s.
			yield return new WaitForSeconds(0.8f);
			
			if(MONSTER_STATE.ATTACK != monsterState)			yield break;
			
			AttackHit(string.Empty);
			yield return new WaitForSeconds(GetComponent<Animation>()["Attack"].length - 0.8f - 0.2f);
		}

		if(MONSTER_STATE.ATTACK != monsterState)			yield break;

		GetComponent<Animation>().CrossFade("Stand");
		// Returning to IDLE lets the next poll within AttackDist call CheckAttack again.
		monsterState = MONSTER_STATE.IDLE;
	}

	private void HitComplete()
	{
		if(nowHP <= 0)				return;
		if(monsterState != MONSTER_STATE.HIT)		return;

		// Returns to what the actor was doing before the first hit: tracing resumes the agent, and
		// attacking restarts WaitAttack with no delay.
		switch(oldState)
		{
		case MONSTER_STATE.TRACE:
			{
				monsterState = MONSTER_STATE.TRACE;
				nvAgent.Resume();
			}
			break;  
		case MONSTER_STATE.ATTACK:
			{
				monsterState = MONSTER_STATE.ATTACK;
				waitAttackDelayTime = 0f;
				StartCoroutine( "WaitAttack" );
			}
			break;
		case MONSTER_STATE.IDLE:
			{
				transform.LookAt( runTargetTr );

				if( spawnData.attackAble )
				{
					// Raising battleDist to 1000 makes an idle worm that was hit trace from almost
					// any distance.
					spawnData.battleDist = 1000.0f;
					monsterState = MONSTER_STATE.TRACE;
				}
				else
				{
					monsterState = MONSTER_STATE.IDLE;
				}
			}
			break;
		case MONSTER_STATE.HIT:
			{
				monsterState = MONSTER_STATE.ATTACK;
				waitAttackDelayTime = 0f;
				StartCoroutine( "WaitAttack" );
			}
			break;
		}
	}

	private void NavAvoidancePriority(int add)
	{
		int newPriority = nvAgent.avoidancePriority + add;
		// Example: priority 50 with add -1 becomes 49; 0 with add -1 would give -1, so it is left
		// unchanged.
		if(0 <= newPriority && newPriority < 100)
		{
			nvAgent.avoidancePriority = newPriority;
		}
	}

	// 
	// default.	AttackHit, (TRACE, HIT, ATTACK)
	//
	override public void OnDamage(object[] _params)
	{
		if(bPlayerDie)				return;
		if(nowHP <= 0)				return;
		// A tracing worm ignores all damage and shows no number, so it can only be hurt outside
		// TRACE.
		if (monsterState == MONSTER_STATE.TRACE)
		{
			return;
		}

		int damage = 0;
		if (spawnData.unbeatable == false && iceUnbeatable == false)
		{
			// Damage is clamped to remaining HP: nowHP 30 and damage 50 give damage 30 and nowHP
			// 0.
			damage = (int)_params[1];
			if (nowHP < damage)		damage = nowHP;
			nowHP -= damage;
			
			if (bBoss)
			{
				monsterMgr.BossDamage(damage);
			}
			
			// Landed damage stops movement, cancels pending hit timing and attack delay, and hides
			// the jet, so the current attack is abandoned.
			nvAgent.Stop();
			StartCoroutine( CreateBloodEffect((Vector3)_params[0], 0.3f) );
			StopCoroutine("CallAttackHit");
			StopCoroutine("WaitAttack");

			if(shootObject)
			{
				shootObject.SetActive(false);
			}
		}

		// damage num show
		Vector3 dumagePos = transform.Find("DamagePoint").position;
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

			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT, false);
			
			monsterState = MONSTER_STATE.DIE;
			
			if (Random.Range(0, 2)==0)
			{
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			}
			else
			{
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			}
			
			CharacterController	ctrl = GetComponent<CharacterController>();
			ctrl.enabled = false;
			
			if (showTr)		showTr.gameObject.SetActive(false);
			
			SetReadyDamageDie();
			
			// Invoke can only call methods without parameters, so the SetDie() overload is used;
			// it runs SetDie(0.1f) once the Die clip ends.
			Invoke("SetDie", GetComponent<Animation>()["Die"].length);
		}
		else
		{
			// oldState is saved only on entering HIT; further hits restart Hit with a random 0.1
			// to 0.5 s fade and keep the earlier state.
			if(monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;
				GetComponent<Animation>().CrossFade("Hit", 0.2f);
			}
			else
			{
				GetComponent<Animation>().CrossFadeQueued ("Hit", Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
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

			monsterState = MONSTER_STATE.HIT;
			if( false==actionStart && spawnData.attackAble )
			{
				actionStart = true;
			}
			// HitComplete runs 0.1 s after the Hit clip and returns the worm to oldState.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);
		}
	}
	
	// 다른 타겟이 근접해 있는가
	override public bool ChangeTargetNear(int targetIdx, ref float nearst)
	{
		if (monsterState != MONSTER_STATE.TRACE)		return false;
		if (targetIdx == targetPointIndex)				return false;

		float dist = distFromAttackPoint(targetIdx);
		// Only targets farther than 1.6 and nearer than nearst count, and nearst is updated by ref
		// so a caller scanning slots ends with the closest: with nearst 5, a distance of 3 returns
		// true and sets 3, while 1.2 returns false.
		if (dist < nearst && dist > 1.6f)
		{
			nearst = dist;
			return true;
		}

		return false;
	}

	// 타겟 변경
	override public void ChangTarget(int targetIdx)
	{
		// Only a tracing worm switches, and its agent is redirected at once.
		if (monsterState != MONSTER_STATE.TRACE)		return;

		SetTarget(targetIdx);
		nvAgent.destination = runTargetTr.position;
	}
	
	override public void OnPlayerDie()
	{
		if( null != nvAgent )
		{
			nvAgent.Stop();
		}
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
			
			if(1.0f == speed)		nvAgent.speed = spawnData.RunSpeed;
			else									nvAgent.speed = speed;
		}
	}
	
	//
	// MonsterActor 
	//	
	override protected void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		
		if(null == nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent> ();
		}
		
		nvAgent.speed = spawnData.RunSpeed;

		if(null == mesh1)
		{
			mesh1 = transform.Find("Monster_Miniworm").gameObject;
			mesh2 = transform.Find("MiniWorm_ground").gameObject;
		}

		// Both meshes start hidden so the worm must surface again after each reset.
		mesh1.SetActive (false);
		mesh2.SetActive (false);
	}

	public void SetDie()
	{
		SetDie(0.1f);
	}
}
