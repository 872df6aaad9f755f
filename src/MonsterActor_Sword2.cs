/*
 * Drives a melee monster using the same 0.3-second polling loop. Attacks begin directly from
 * CheckAttack, and each Attack3 swing is timed by CallAttackHit, which deals two hits through
 * playerEvent and then returns to IDLE. When the monster is in range but cannot attack by facing,
 * AttackDist shrinks by 10% per tick. Update faces the player and forces IDLE once an attack has
 * outlasted its delay, its clip and 2 more seconds. Damage stops the agent and cancels pending
 * swing coroutines, and death picks a random clip and calls SetDie after it.
 */
using UnityEngine;
using System.Collections;

public class MonsterActor_Sword2 : MonsterActor 
{
	NavMeshAgent nvAgent = null;
	string	attackStr = "Attack3";
	float attackHitWaitTime;
	float attackHitAniLength;
	/// <summary>
	/// This is the time the current attack began, and Update's timeout is measured from it.
	/// </summary>
	float checkAttackTime;
	
	void Start()
	{
		if( isLobby )
			return;
		
		if( null == nvAgent )
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		Clear();
	}

	void	Update()
	{
		if( isLobby )
			return;
		
		if( MONSTER_STATE.ATTACK == monsterState )
		{
			Vector3 v = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
			
			transform.LookAt(v);

			// With an AttackDelay of 1 and a 2-second Attack3 clip, the monster drops to IDLE 5
			// seconds after checkAttackTime. Clearing bCheckAttack there lets the next poll attack
			// again.
			if( Time.time - checkAttackTime 
			   > spawnData.AttackDelay
			   + GetComponent<Animation>()[attackStr].length + 2f ) {
				bCheckAttack = false;
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}

	protected	override	IEnumerator	CheckMonsterState()
	{
		while( nowHP > 0 )
		{
			yield return new WaitForSeconds( 0.3f );
			
			if( isCheckBreak() )
				break;
			
			if( isCheckContinue() )
				continue;
			
			float dist = GlobalUtils.CalculDist( runTargetTr, transform );
			
			if( AttackDist >= dist )
			{
				if( MONSTER_STATE.ATTACK != monsterState )
				{
					if( IsLookAttackAble() )
					{
						// The agent is stopped only when an attack actually begins.
						nvAgent.Stop();
						
						checkAttackTime = Time.time;
						CheckAttack();
							
						Vector3 v = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
						transform.LookAt(v);
					}
					else
					{
						// attack 거리를 늘리기보다는 공격가능 시야각을 줄이는 방식으로 하자.
						AttackDist -= (AttackDist*0.1f);
					}
				}
			}
			else if( spawnData.battleDist >= dist )
			{
				if( MONSTER_STATE.TRACE != monsterState )
				{
					monsterState = MONSTER_STATE.TRACE;
					
					transform.LookAt( runTargetTr );
					GetComponent<Animation>().CrossFade("Run", 0.3f);
				}

				// 가끔씩 길을 못찾아 가는 경우가 있어서
				if( 0.5f > nvAgent.velocity.magnitude )
				{
					// Toggling the agent restarts its pathing when it moves slower than 0.5 units
					// per second.
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}

				nvAgent.destination = runTargetTr.position;	
			}
			else
			{
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
				// stand animation 출력하기
				GetComponent<Animation>().CrossFade("Stand");
			}
		}
	}
	
	
	public	void	AttackHit(string attackEffect)
	{
		if( nowHP <= 0 )return;
		playerEvent.AttackHit( attackEffect, spawnData.Damage, transform );
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT);
	}
	
	public	void	CheckAttack()
	{
		if( false == spawnData.attackAble )
			return;
		
		if( nowHP <= 0 )return;

		if( bCheckAttack )
			return;
		bCheckAttack = true;

		monsterState = MONSTER_STATE.ATTACK;

		// A zero delay queues the swing straight away, with no Stand pause.
		if( spawnData.AttackDelay == 0f )
		{
			AttackAnimation(true, 0f);
		}
		else
		{
			GetComponent<Animation>().CrossFade("Stand");
			waitAttackDelayTime = spawnData.AttackDelay;
			// The coroutine is started by name, so OnDamage can stop it with
			// StopCoroutine("WaitAttack").
			StartCoroutine( "WaitAttack" );
		}
	}

	IEnumerator WaitAttack()
	{
		// It waits for the value the caller stored in waitAttackDelayTime just before starting it.
		yield return new WaitForSeconds( waitAttackDelayTime );

		if( nowHP > 0 )
		{
			AttackAnimation(false, 0.3f);
		}
	}

	protected	override	void	AttackAnimation( bool bQueue, float crossTime  )
	{
		string text = "Attack3";
		
		if( bQueue )
		{	// attack후 바로 attack
			GetComponent<Animation>().PlayQueued( text, QueueMode.CompleteOthers );
		}
		else
		{
			GetComponent<Animation>().CrossFade( text, crossTime );
		}
		
		CallReadyAttack(transform);
		// Each swing lowers the agent's avoidance priority by 1 while it stays within range.
		NavAvoidancePriority(-1);
		bCheckAttack = false;
		
		attackHitWaitTime = 0.25f;
		attackHitAniLength = GetComponent<Animation>()[text].length;
		// This is also started by name, so a hit can cancel the pending damage calls.
		StartCoroutine("CallAttackHit");
	}

	/// <summary>
	/// The first hit lands about 0.43 seconds into the swing, the second about 1.1 seconds in, and
	/// the return to Stand at about 1.9 seconds. Each step first checks that the state is still
	/// ATTACK, so a hit or death in between cancels the rest.
	/// </summary>
	IEnumerator CallAttackHit()
	{
		yield return new WaitForSeconds( 0.43333334f );

		if( monsterState != MONSTER_STATE.ATTACK )
			yield break;

		AttackHit("");

		yield return new WaitForSeconds( 0.6666667f );

		if( monsterState != MONSTER_STATE.ATTACK )
			yield break;

		AttackHit("");

		yield return new WaitForSeconds( 0.8f );

		if( monsterState != MONSTER_STATE.ATTACK )
			yield break;
		
		GetComponent<Animation>().CrossFade("Stand");
		// Going back to IDLE lets the next poll start another attack through CheckAttack.
		monsterState = MONSTER_STATE.IDLE;
	}
	
	void	HitComplete()
	{
		if( nowHP <= 0 )return;
		if( monsterState != MONSTER_STATE.HIT )return;

		if( monsterState != MONSTER_STATE.HIT )	return;
		
		switch( oldState )
		{
		case MONSTER_STATE.TRACE:
			monsterState = MONSTER_STATE.TRACE;
			GetComponent<Animation>().CrossFade("Run", 0.3f);
			nvAgent.Resume();
			break;
		case MONSTER_STATE.ATTACK:
			monsterState = MONSTER_STATE.ATTACK;
			// Resetting checkAttackTime restarts Update's timeout for the resumed attack.
			checkAttackTime = Time.time;
			waitAttackDelayTime = 0f;
			StartCoroutine( "WaitAttack" );
			break;
		case MONSTER_STATE.IDLE:
			transform.LookAt( runTargetTr );
			
			if( spawnData.attackAble )
			{
				// This writes into spawnData, so the monster afterwards chases from almost any
				// distance.
				spawnData.battleDist = 1000f;
				monsterState = MONSTER_STATE.TRACE;
				GetComponent<Animation>().CrossFade("Run", 0.3f);
			}
			else
			{
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand");
			}
			
			break;
		case MONSTER_STATE.HIT:
			monsterState = MONSTER_STATE.ATTACK;
			checkAttackTime = Time.time;
			waitAttackDelayTime = 0f;
			StartCoroutine( "WaitAttack" );
			break;
		}
	}
	
	void	NavAvoidancePriority( int add )
	{
		int ap = nvAgent.avoidancePriority + add;
		
		if( ap >= 0 && ap < 100 )
		{
			nvAgent.avoidancePriority = ap;
		}
	}
	
	/// <summary>
	/// _params uses the same layout: hit position at [0], int damage at [1] and skill flag at [2].
	/// </summary>
	public	override	void	OnDamage(object[] _params)
	{
		if( bPlayerDie )
			return;
		
		if( nowHP <= 0 )return;
		
		// 몇몇 몬스터는 함부로 때 릴 수 없다!!
		int damageAmt = 0;
		if( false == spawnData.unbeatable && false == iceUnbeatable )
		{
			damageAmt = (int)_params[1];
			if( nowHP < damageAmt )
				damageAmt = nowHP;

			nowHP -= damageAmt;
			
			if( bBoss )	monsterMgr.BossDamage( damageAmt );
			
			// The agent is stopped and pending swings are cancelled only when damage is actually
			// applied.
			nvAgent.Stop();
			StartCoroutine( CreateBloodEffect((Vector3)_params[0], 0.3f) );
		
			StopCoroutine("CallAttackHit");
			StopCoroutine("WaitAttack");
		}

		// 대미지 UI출 력
		Vector3 vDamage = transform.Find("DamagePoint").position;
		GameObject obj = GlobalUtils.InstantiateCheck( DamageUIAni, vDamage, Quaternion.identity );
		Vector3 v = Camera.main.transform.forward;
		v.y = 0;
		obj.transform.rotation = Quaternion.LookRotation( v );
		
		bool skillAttack = (bool)_params[2];
		if( skillAttack )
		{
            obj.GetComponent<NumAni>().ShowNumAni(damageAmt, 0.5f, Color.red);
		}
		else
		{
            obj.GetComponent<NumAni>().ShowNumAni(damageAmt, 0.5f, Color.white);
		}
		
		if( damageAmt == 0 ) return;
		
		if( nowHP <= 0 )
		{	// 죽는 모션
			// 모든 animation 정지 한다
			StopAnimationReset();
			
			if( skillAttack )
			{
				GameObject sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG ); 
				GlobalUtils.InstantiateCheck( sparkEffect, (Vector3)_params[0], Quaternion.identity ); 
			}
			else
			{
				GameObject sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG );
				GlobalUtils.InstantiateCheck( sparkEffect, (Vector3)_params[0], Quaternion.identity );
			}
            
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT);
			monsterState = MONSTER_STATE.DIE;
			
			// Either death clip has an even chance of playing.
			string ani = Random.value>0.5f? "Die" : "Die2";
			GetComponent<Animation>().CrossFade(ani, 0.3f);
			CharacterController cc = GetComponent<CharacterController>();
			cc.enabled = false;
			
			if( showTr )	showTr.gameObject.SetActive(false);
			SetReadyDamageDie();
			// SetDie runs when the chosen death clip ends and passes 0.1 to the base SetDie.
			Invoke ("SetDie", GetComponent<Animation>()[ani].length );
		}
		else
		{
			if( monsterState != MONSTER_STATE.HIT )
			{	// hit animation
				oldState = monsterState;

				GetComponent<Animation>().CrossFade("Hit", 0.2f);
			}
			else
			{	// 연속해서 공격 받을 때!!
				GetComponent<Animation>().CrossFadeQueued("Hit", Random.Range(0.1f, 0.5f),QueueMode.PlayNow);
			}
			
			if( skillAttack )
			{
				GameObject sparkEffect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject( ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE );
				GlobalUtils.InstantiateCheck( sparkEffect, (Vector3)_params[0], Quaternion.identity );
			}
			else
			{
                SparkEffectPlay((Vector3)_params[0]);
			}
				
			monsterState = MONSTER_STATE.HIT;
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT);
		
			if( false == actionStart && spawnData.attackAble )
			{
				actionStart = true;
			}
			
			// The guard in HitComplete makes later scheduled calls return once the state has left
			// HIT.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length +0.1f);
		}			
	}
	
	/*-----------*/
	/* 타겟 변경 */
	/*-----------*/
	public	override	bool	ChangeTargetNear(int targetIdx, ref float nearst )
	{
		if( monsterState != MONSTER_STATE.TRACE ) return false;

		// 현재 타겟은 제외
		if( targetIdx == targetPointIndex )
			return false;
		
		float dist = distFromAttackPoint(targetIdx);
		if( dist < nearst && dist > 1.6f )
		{
			nearst = dist;
			return true;
		}
		return false;
	}
	
	public	override void ChangTarget( int targetIdx )
	{
		if( monsterState != MONSTER_STATE.TRACE ) return;

		SetTarget(targetIdx);
		// The new target's position is sent to the agent immediately, rather than waiting for the
		// next poll.
		nvAgent.destination = runTargetTr.position;
	}
	
	/*--------------*/
	/* 플레이어 사망 */
	/*--------------*/
	public	override	void	OnPlayerDie()
	{
		if( null != nvAgent )
			nvAgent.Stop();
		
		// 플레이어 사망처리 호출
		base.OnPlayerDie();
	}
	
	public	override	void	OnAnimationSpeed( float speed )
	{
		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}
		
		if( null != nvAgent)
		{
			nvAgent.Resume();
			// Exactly 1 restores RunSpeed, and any other value becomes the agent speed directly.
			if( 1f == speed )
			{
				nvAgent.speed = spawnData.RunSpeed;
			}
			else
			{
				nvAgent.speed = speed;
			}
		}
	}
	
	protected	override	void	ReSet()
	{
		// Clearing the flag lets a reset monster pass CheckAttack's guard again.
		bCheckAttack = false;

		nearCall = false;
		if (null == nvAgent) {
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		nvAgent.speed = spawnData.RunSpeed;
		
		GetComponent<Animation>().Play ("Stand");
	}

	public	void	SetDie()
	{
		base.SetDie(0.1f);
	}
}
