/*
 * Drives a ranged monster. A coroutine polls every 0.3 seconds and picks idle, trace or attack
 * from the distance to its run target. While attacking, Update keeps it turned toward the player
 * on the horizontal plane. An attack runs WaitAttack, then AttackAnimation, which schedules
 * CheckAttack after the clip ends, so attacks repeat while the state stays ATTACK. AttackHit
 * spawns a projectile at a head bone and dismisses the far-target marker that WaitAttack may have
 * shown, and OnDamage either starts the death or plays a hit whose end, in HitComplete, restores
 * the state saved in oldState.
 */
using UnityEngine;
using System.Collections;

public class MonsterActor_Shooter : MonsterActor
{
	NavMeshAgent nvAgent = null;
	/// <summary>
	/// Start copies this into AttackDist, so it is the range at which the polling loop switches to
	/// attacking.
	/// </summary>
	public float shootDist = 8f;
	/// <summary>
	/// The on-screen marker is created once in Start under Display/Stretch and left inactive.
	/// WaitAttack shows it, and AttackHit and death dismiss it.
	/// </summary>
	BTS_FarTarget farTarget = null;
	public GameObject shootObject;
	/// <summary>
	/// The head-bone sphere is both the projectile spawn point and the anchor for the far-target
	/// marker.
	/// </summary>
	Transform	shootTr;
	// Use this for initialization
	void Start () 
	{
		// Lobby instances skip all setup, so nvAgent, farTarget and shootTr stay null for them.
		if( isLobby )
			return;
		
		// The scene must contain an object named Display with a child Stretch, because the chain
		// dereferences the result of GameObject.Find directly.
		Transform parentTr = GameObject.Find("Display").transform.Find("Stretch");
		GameObject farTargetObject = GlobalUtils.CreateInstObject("Prefab/UI/FarTarget/FarTargetAni", "FarTargetAni", parentTr );
		
		shootTr = transform.Find("Bone_Root/Bone_Body01/Bone_Head01/Sphere");
		
		if( farTargetObject )
		{
			farTarget = farTargetObject.GetComponent<BTS_FarTarget>();
			farTarget.uiY = 0f;
			farTargetObject.SetActive(false);
		}
		
		if( null == nvAgent )
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}

		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		Clear();
		// With the default shootDist of 8, any target within 8 units puts the monster into the
		// attack band of CheckMonsterState.
		AttackDist = shootDist;
	}
	
	void	Update()
	{
		if( isLobby )
			return;
		
		if( MONSTER_STATE.ATTACK == monsterState )
		{
			// The monster's own Y is used so that LookAt only turns it around the vertical axis
			// and never tilts it.
			Vector3 v = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
			
			transform.LookAt(v);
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
			
			// The distance falls into one of three bands: up to AttackDist means attack, up to
			// battleDist means trace, and beyond that means idle. For example, with AttackDist 8
			// and battleDist 20, a distance of 12 chooses trace.
			float dist = GlobalUtils.CalculDist( runTargetTr, transform );
			
			if( AttackDist >= dist )
			{
				// The agent is stopped on every tick spent in range, even when the monster is
				// already attacking.
				nvAgent.Stop();
					
				if( MONSTER_STATE.ATTACK != monsterState )
				{
					if( IsLookAttackAble() )
					{
						monsterState = MONSTER_STATE.ATTACK;
						// WaitAttack starts only on entry into ATTACK. Later swings come from the
						// CheckAttack chain that AttackAnimation schedules.
						StartCoroutine(WaitAttack(spawnData.AttackDelay, false));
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

				if( 0.5f > nvAgent.velocity.magnitude )
				{
					// When the agent moves slower than 0.5 units per second, it is disabled and
					// re-enabled so that it restarts pathing before the destination is assigned
					// again.
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}

				nvAgent.destination = runTargetTr.position;
			}
			else
			{
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}

	public	void	AttackHit(string attackEffect)
	{
		if( nowHP <= 0 )return;
		
		farTarget.Die ();
		GameObject obj = GlobalUtils.InstantiateCheck( shootObject);		
		obj.transform.position = shootTr.position;
		
		obj.GetComponent<EclipseBall>().AttackPlay(10, iTween.EaseType.linear, 5, 5, string.Empty );
	}

	/// <summary>
	/// The checks run in order. bCheckAttack is set before the state test, so a call made outside
	/// ATTACK leaves the flag set until AttackAnimation clears it.
	/// </summary>
	public	void	CheckAttack()
	{
		if( false == spawnData.attackAble )
			return;
		
		if( nowHP <= 0 )return;

		if( bCheckAttack )
			return;
		bCheckAttack = true;

		if( monsterState != MONSTER_STATE.ATTACK )	return;

		StartCoroutine( WaitAttack( spawnData.AttackDelay, false ) );
	}
	
	IEnumerator WaitAttack( float t, bool bQueue )
	{
		GetComponent<Animation>().CrossFade( "Stand", 0.1f );

		// A zero delay from HitComplete still waits 0.1 seconds.
		if( t <= 0f ) t = 0.1f;
		yield return new WaitForSeconds( t );

		if( nowHP > 0 )
		{
			// The marker is shown only when the monster faces back toward the camera within 45
			// degrees. For example, a monster looking straight at the camera gives an angle of 0.
			Vector3 cVec = Camera.main.transform.forward * -1f;
			Vector3 p = transform.forward;
			float angle = Vector3.Angle(cVec, p);
			if(angle < 45f)
			{
				farTarget.Show(shootTr);
			}
			
			AttackAnimation( bQueue,0.2f );
		}
	}

	protected	override	void	AttackAnimation( bool bQueue, float crossTime  )
	{
		string text = "Atk01";
		
		if( bQueue )
		{	// attack후 바로 attack
			GetComponent<Animation>().PlayQueued( text, QueueMode.CompleteOthers );
		}
		else
		{
			GetComponent<Animation>().CrossFade( text, crossTime );
		}
		
		CallReadyAttack(transform);
		// Clearing the flag here lets the CheckAttack scheduled on the next line pass its guard.
		bCheckAttack = false;

		// The next attack check runs 0.1 seconds after the Atk01 clip ends, which keeps the attack
		// loop going.
		Invoke("CheckAttack", GetComponent<Animation>()[text].length + 0.1f);
	}
	

	
	/// <summary>
	/// OnDamage schedules this after the Hit clip. It returns the monster to the state recorded in
	/// oldState, unless the monster has died or has already left HIT.
	/// </summary>
	void	HitComplete()
	{
		if( nowHP <= 0 )return;
		if( monsterState != MONSTER_STATE.HIT )return;
		
		switch( oldState )
		{
		case MONSTER_STATE.TRACE:
			monsterState = MONSTER_STATE.TRACE;
			GetComponent<Animation>().CrossFade("Walk", 0.3f);
			nvAgent.Resume();
			break;
		case MONSTER_STATE.ATTACK:
			monsterState = MONSTER_STATE.ATTACK;
			// The pending CheckAttack is cancelled so it cannot start a second attack chain
			// alongside the new WaitAttack.
			CancelInvoke("CheckAttack");
			StartCoroutine( WaitAttack(0f, false) );
			break;
		case MONSTER_STATE.IDLE:
			transform.LookAt( runTargetTr );
			
			if( spawnData.attackAble )
			{
				// This writes into spawnData, so from then on the monster chases from almost any
				// distance.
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
		case MONSTER_STATE.HIT:
			monsterState = MONSTER_STATE.ATTACK;
			StartCoroutine( WaitAttack(0f, false) );
			break;
		}
	}
	
	void	NavAvoidancePriority( int add )
	{
		// The result is applied only when it stays within 0 to 99. For example, 50 plus -1 becomes
		// 49, but 0 plus -1 is ignored.
		int ap = nvAgent.avoidancePriority + add;
		
		if( ap >= 0 && ap < 100 )
		{
			nvAgent.avoidancePriority = ap;
		}
	}
	
	/// <summary>
	/// _params holds the hit position as a Vector3 at [0], the damage as an int at [1], and a
	/// skill-attack flag as a bool at [2].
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
			// Damage is clamped to the remaining HP. For example, 50 damage against 30 HP applies
			// 30 and leaves 0.
			if( nowHP < damageAmt )
				damageAmt = nowHP;

			nowHP -= damageAmt;
			
			if( bBoss )	monsterMgr.BossDamage( damageAmt );
			
			StartCoroutine( CreateBloodEffect((Vector3)_params[0], 0.3f) );
		}
		// The damage number appears even on unbeatable monsters, showing 0.
		Vector3 vDamage = transform.Find("Bone_Root/DamagePoint").position;
		GameObject obj = GlobalUtils.InstantiateCheck( DamageUIAni, vDamage, Quaternion.identity );
		Vector3 v = Camera.main.transform.forward;
		v.y = 0;
		// The number faces the camera's flattened forward direction, so it reads upright.
		obj.transform.rotation = Quaternion.LookRotation( v );
		
		bool skillAttack = (bool)_params[2];
		if( skillAttack )
		{
            obj.GetComponent<NumAni>().ShowNumAni(damageAmt, 0.5f, Color.red );
		}
		else
		{
            obj.GetComponent<NumAni>().ShowNumAni(damageAmt, 0.5f, Color.white );
		}
		
		// Zero damage ends the handling here, with no hit reaction and no death.
		if( damageAmt == 0 ) return;
		
		if( nowHP <= 0 )
		{	// 죽는 모션
			StopAnimationReset();
			farTarget.Die();
			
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
			
			// death coroutine 멈춘다.
			StopCoroutine("WaitAttack");

			monsterState = MONSTER_STATE.DIE;
			GetComponent<Animation>().CrossFade("die", 0.3f);
			
			CharacterController cc = GetComponent<CharacterController>();
			cc.enabled = false;
			
			if( showTr )	showTr.gameObject.SetActive(false);
			SetReadyDamageDie();
		}
		else
		{
			if( monsterState != MONSTER_STATE.HIT )
			{	// hit animation
				// oldState is saved only on the first hit of a run, so repeated hits keep the
				// state from before the hits for HitComplete.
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
			
			// Every hit schedules its own HitComplete. Once one of them moves the state out of
			// HIT, the rest return at their guard.
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);
		}			
	}

	
	/// <summary>
	/// This only applies while tracing, and it skips the current target. A target is accepted when
	/// it is nearer than nearst and farther than 1.6, and nearst is updated by ref so the caller
	/// can keep the closest. For example, with nearst 5, a distance of 3 returns true and sets
	/// nearst to 3, while 1.2 returns false.
	/// </summary>
	public	override	bool	ChangeTargetNear(int targetIdx, ref float nearst )
	{
		if( monsterState != MONSTER_STATE.TRACE )
			return false;
		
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
		if( monsterState != MONSTER_STATE.TRACE )
			return;
		
		SetTarget(targetIdx);
	}

	public	override	void	OnPlayerDie()
	{
		if( null != nvAgent )
			nvAgent.Stop();

		base.OnPlayerDie();
	}
	
	/// <summary>
	/// A speed of exactly 1 restores RunSpeed on the agent. Any other value is used as the agent
	/// speed directly, so 0.5 gives a speed of 0.5.
	/// </summary>
	public	override	void	OnAnimationSpeed( float speed )
	{
		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}
		
		if( null != nvAgent)
		{
			nvAgent.Resume();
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
		nearCall = false;
		if (null == nvAgent) {
			nvAgent = gameObject.GetComponent <NavMeshAgent>();
		}
		nvAgent.speed = spawnData.RunSpeed;

		// The Flea_Fire child is hidden only when it exists.
		Transform fleaFireTr = transform.Find("Flea_Fire");
		if( fleaFireTr )
				fleaFireTr.gameObject.SetActive(false);
	}
}
