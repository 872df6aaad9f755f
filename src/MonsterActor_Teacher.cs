/*
 * Runs one monster's combat loop in a Unity scene. A coroutine ticks every 0.3 s and picks a state
 * by distance to the run target: attack when within AttackDist, chase with a NavMeshAgent when
 * within battleDist, otherwise idle. An attack goes through CheckAttack, an optional WaitAttack
 * delay, AttackAnimation and then CallAttackHit, which deals damage after a per-variant delay and
 * sets the state back to IDLE. OnDamage cancels pending attack coroutines and plays either death
 * or a hit, and the Invoked HitComplete restores the state saved in oldState. Only the
 * MON_TEACHER3 variant builds a water-jet effect, which Update keeps aimed at the player while
 * attacking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;


public class MonsterActor_Teacher : MonsterActor
{
	#region Var
	/// <summary>
	/// Fetched lazily in both Start and ReSet, so whichever runs first sets it.
	/// </summary>
	NavMeshAgent nvAgent;

	/// <summary>
	/// Seconds from the start of the attack clip to the first hit; set per variant in
	/// AttackAnimation before CallAttackHit reads it.
	/// </summary>
	float attackHitWaitTime;
	/// <summary>
	/// Clip length, used to wait out the rest of the animation after the hit.
	/// </summary>
	float attackHitAniLength;

	/// <summary>
	/// Stays null except for MON_TEACHER3, so every `if (shootObject)` check below is skipped for
	/// the other variants.
	/// </summary>
	Transform shootTr;
	GameObject shootObject;
	#endregion	
	
	#region Unity_Func
	// Use this for initialization
	void Start ()
	{
		// Lobby instances skip all setup and per-frame work.
		if (isLobby)
			return;

		if(null == nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		
		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		// The jet is created hidden and parented to this monster, and its muzzle comes from the
		// WeakPoint child.
		if(null == shootObject && spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER3)
		{
			shootObject = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/WaterJetMobile 1", "WaterJet", transform);
			shootObject.SetActive(false);
			shootTr = transform.Find("WeakPoint").GetComponent<WeakPoint>().weakPointTr;
		}
			
		Clear();
	}

	void Update ()
	{
		if (isLobby)
			return;

		if(monsterState == MONSTER_STATE.ATTACK)
		{
			// The player's x/z with the monster's own height, so turning never tilts the body.
			Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
			transform.LookAt(lookVec);

			if(shootObject)
			{
				Vector3 playerVec = playerEvent.transform.position;
				// Aims the jet one unit below the player's position.
				playerVec.y--;
				shootObject.transform.position = shootTr.position;
				shootObject.transform.LookAt(playerVec);
			}
		}
	}
	#endregion
	
	#region Monster_Func
	/// <summary>
	/// Exits when HP reaches zero or isCheckBreak is true. When isCheckContinue is true the tick is
	/// skipped and the jet is hidden.
	/// </summary>
	protected override IEnumerator CheckMonsterState ()
	{
		while(0 < nowHP)
		{
			yield return new WaitForSeconds (0.3f);
			
			if (isCheckBreak ())
				break;
			
			if (isCheckContinue ()) {
				if (shootObject) {
						shootObject.SetActive (false);
				}
				continue;
			}
			
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			
			if (AttackDist >= dist)
			{			
				if(monsterState != MONSTER_STATE.ATTACK)
				{
					if(IsLookAttackAble())
					{
						nvAgent.Stop();
						CheckAttack();
						Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
						transform.LookAt(lookVec);
					}else{
						// If IsLookAttackAble fails, the attack range shrinks by 10% per tick (5 →
						// 4.5 → 4.05). The monster then stays in the chase branch and closes in
						// until the check passes.
						AttackDist -= AttackDist * 0.1f;	
					}
				}
			}
			else if(spawnData.battleDist >= dist)
			{
				if(monsterState != MONSTER_STATE.TRACE)
				{
					monsterState = MONSTER_STATE.TRACE;
					transform.LookAt(runTargetTr);
					
					GetComponent<Animation>().CrossFade("Run", 0.3f);
				}
				
				// When the agent is moving slower than 0.5, it is disabled and re-enabled before
				// the destination is reassigned.
				if (nvAgent.velocity.magnitude < 0.5f)
				{
					nvAgent.enabled = false;
					nvAgent.enabled = true;
				}

				nvAgent.destination = runTargetTr.position;
			}
			else
			{
				nvAgent.Stop();
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand");
				// TEACHER and TEACHER2 switch to the Stand2 clip about half the time. The same
				// pattern repeats wherever Stand is played.
				if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER2)
				{
					if(Random.value > 0.5f)
						GetComponent<Animation>().CrossFade("Stand2");
				}
			}
		}
		
	}
	#endregion
	
	#region Common_Func
	/// <summary>
	/// Ignored once dead. Damage comes from spawnData and is applied through the player's event
	/// object.
	/// </summary>
	public void AttackHit(string attackEffect)
	{
		if (nowHP <= 0)
			return;
		
		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);

		//음성
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);
	}

	/// <summary>
	/// Hides the jet first. bCheckAttack blocks a second scheduling until AttackAnimation clears
	/// it, so a pending WaitAttack can't be doubled.
	/// </summary>
	public void CheckAttack()
	{
		if (shootObject) {
				shootObject.SetActive (false);
		}
		
		if(!spawnData.attackAble)
			return;
		
		if(nowHP <= 0)
			return;
		
		if (bCheckAttack)
			return;
		
		bCheckAttack = true;
		
		monsterState = MONSTER_STATE.ATTACK;
		
		// With no delay the attack is queued behind the current clip. Otherwise the monster stands
		// and WaitAttack plays it later.
		if (spawnData.AttackDelay == 0.0f)
		{
			AttackAnimation(true, 0.0f);
		}
		else
		{
			GetComponent<Animation>().CrossFade("Stand");
			if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER2)
			{
				if(Random.value > 0.5f)
					GetComponent<Animation>().CrossFade("Stand2");
			}
			waitAttackDelayTime = spawnData.AttackDelay;
			// Started by name so that OnDamage can cancel it with StopCoroutine("WaitAttack").
			StartCoroutine("WaitAttack");
		}
	}
	
	IEnumerator WaitAttack ()
	{
		yield return new WaitForSeconds (waitAttackDelayTime);
		
		if (nowHP > 0)
		{
			AttackAnimation(false, 0.3f);
		}
	}

	
	/// <summary>
	/// First-hit delays: TEACHER3 about 0.833 s, TEACHER4 about 0.567 s, all others about 0.467 s.
	/// Only TEACHER3 uses the Attack2 clip.
	/// </summary>
	protected override void AttackAnimation(bool bQueue, float crossTime)
	{	
		string attackAnimationName = "Attack1";
		if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER3) {
				attackAnimationName = "Attack2";
				attackHitWaitTime = (50.0f / 60.0f);
		} else if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER4) {
				attackHitWaitTime = (34.0f / 60.0f);
		} else {
				attackHitWaitTime = (28.0f / 60.0f);
		}
	
		if (bQueue)
		{
			GetComponent<Animation>().PlayQueued(attackAnimationName, QueueMode.CompleteOthers);
		}
		else
		{
			GetComponent<Animation>().CrossFade(attackAnimationName, crossTime);
		}

		CallReadyAttack(transform);
		
		// Lowers avoidance priority by one each attack, within the 0..99 bound kept by
		// NavAvoidancePriority.
		NavAvoidancePriority(-1);
		bCheckAttack = false;
		
		// Read after the clip name is chosen, because CallAttackHit subtracts the hit delays from
		// it.
		attackHitAniLength = GetComponent<Animation>()[attackAnimationName].length;
		StartCoroutine("CallAttackHit");
		
		if (shootObject) {
				Vector3 playerVec = playerEvent.transform.position;
				playerVec.y--;
				shootObject.transform.position = shootTr.position;
				shootObject.transform.LookAt (playerVec);
				shootObject.SetActive (true);
				EasyFind<SoundManager>.instance.PlaySfx (transform, SOUNDIDX.AC_FIRE_IMPACT, false);
		}
	}
	
	/// <summary>
	/// TEACHER3 hits twice, 20/60 s apart. With a 2.0 s clip it waits 0.833, hits, waits 0.333,
	/// hits, waits 0.833, then goes IDLE. Each wait rechecks ATTACK, so a state change in between
	/// cancels the remaining hits.
	/// </summary>
	IEnumerator CallAttackHit ()
	{
		yield return new WaitForSeconds(attackHitWaitTime);
	
		if(monsterState != MONSTER_STATE.ATTACK)
			yield break;
		
		if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER3)
		{
			AttackHit(string.Empty);
			
			yield return new WaitForSeconds ((20.0f / 60.0f));
			
			if(monsterState != MONSTER_STATE.ATTACK)
				yield break;
				
			AttackHit(string.Empty);
			
			yield return new WaitForSeconds ( attackHitAniLength - attackHitWaitTime - (20.0f / 60.0f) );
		}
		else
		{
			AttackHit(string.Empty);
			
			yield return new WaitForSeconds ( attackHitAniLength - attackHitWaitTime );
		}
		
		monsterState = MONSTER_STATE.IDLE;
	}
	
	/// <summary>
	/// Invoked from OnDamage after the Hit clip. It only acts while alive and still in HIT.
	/// </summary>
	void HitComplete()
	{
		if(nowHP <= 0)
			return;

		if (monsterState != MONSTER_STATE.HIT)
			return;
				
		if (monsterState != MONSTER_STATE.HIT)
			return;
		
		switch (oldState)
		{
			case MONSTER_STATE.TRACE:
				monsterState = MONSTER_STATE.TRACE;
				GetComponent< Animation > ().CrossFade ("Run", 0.3f);
				nvAgent.Resume ();
				break;
				
			case MONSTER_STATE.ATTACK:
				monsterState = MONSTER_STATE.ATTACK;
				waitAttackDelayTime = 0.0f;
				StartCoroutine("WaitAttack");
				break;
			
			// An attack-capable monster that was idle when hit gets battleDist 1000, so it chases
			// from then on regardless of distance.
			case MONSTER_STATE.IDLE:
				transform.LookAt(runTargetTr);
				if (spawnData.attackAble)
				{
					spawnData.battleDist = 1000.0f;
					monsterState = MONSTER_STATE.TRACE;
					GetComponent<Animation>().CrossFade("Run", 0.3f);
				}
				else
				{
					monsterState = MONSTER_STATE.IDLE;
					GetComponent<Animation>().CrossFade("Stand");
					if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER2)
					{
						if(Random.value > 0.5f)
							GetComponent<Animation>().CrossFade("Stand2");
					}
				}
				break;
				
			// If oldState was itself HIT, the monster goes straight to an immediate attack.
			case MONSTER_STATE.HIT:
				monsterState = MONSTER_STATE.ATTACK;
				waitAttackDelayTime = 0.0f;
				StartCoroutine("WaitAttack");
				break;
		}		
	}
	
	/// <summary>
	/// Applies the change only if the result stays in 0..99. For example, 0 + (-1) = -1 is rejected
	/// and the priority stays 0.
	/// </summary>
	void NavAvoidancePriority(int add)
	{
		int avoidancePriority;
		avoidancePriority = nvAgent.avoidancePriority + add;
	
		if(0 <= avoidancePriority && avoidancePriority < 100)
		{
			nvAgent.avoidancePriority = avoidancePriority;
		}
	}
	#endregion	
	#region Event_Func
	/// <summary>
	/// _params[0] is the hit position (Vector3), _params[1] the damage (int), and _params[2] a bool
	/// that picks the red number and blue-needle effects over white and spark.
	/// </summary>
	public override void OnDamage(object[] _params)
	{
		if(bPlayerDie)
			return;
		
		if(nowHP <= 0)
			return;
		
		int nDamage = 0;
		
		// When unbeatable, nDamage stays 0. A 0 number is still shown, and the method then returns
		// before any hit or death handling.
		if(!spawnData.unbeatable && !iceUnbeatable)
		{
			nDamage = (int)_params[1];
			// Clamps damage to the remaining HP; with nowHP 30 and damage 50, 30 is dealt and HP
			// becomes 0.
			if(nowHP < nDamage)
				nDamage = nowHP;

			nowHP -= nDamage;

			if(bBoss == true)
			{
				monsterMgr.BossDamage(nDamage);
			}
		
			nvAgent.Stop();
			
			///////////아래 코드 지우지 말것
			StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
			
			// Cancels a pending hit or attack, so a monster that is struck mid-swing deals no
			// damage from that swing.
			StopCoroutine("CallAttackHit");
			StopCoroutine("WaitAttack");
			if(shootObject)
			{
				shootObject.SetActive(false);
			}
		}
	
		Vector3 createPos = transform.Find("DamagePoint").position;
		GameObject numAni = (GameObject)GlobalUtils.InstantiateCheck(DamageUIAni, createPos, Quaternion.identity);
		
		// Turns the damage number to face the camera's horizontal direction.
		Vector3 forwardVec = Camera.main.transform.forward;
		forwardVec.y = 0.0f;
		numAni.transform.rotation = Quaternion.LookRotation(forwardVec);

		if ((bool)_params[2])
			numAni.GetComponent<NumAni>().ShowNumAni(nDamage, 0.5f, Color.red);
		else
			numAni.GetComponent<NumAni>().ShowNumAni(nDamage, 0.5f, Color.white);
		
		if(0 == nDamage)
			return;
		
		if(nowHP <= 0)
		{
			StopAnimationReset();
			if ((bool)_params[2])
			{
				GameObject objEffect;
				objEffect =  monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck(objEffect, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				GameObject objEffect;
				objEffect =  monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck(objEffect, (Vector3)_params[0], Quaternion.identity);
			}
			
			//음성
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT, false);
			
			monsterState = MONSTER_STATE.DIE;
			if(1 == Random.Range(0, 2))
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			else
				GetComponent<Animation>().CrossFade("Die", 0.3f);
			
			// The controller is turned off once the monster has died.
			CharacterController cc = GetComponent<CharacterController>();
			cc.enabled = false;
			
			if(showTr)
				showTr.gameObject.SetActive(false);
			
			SetReadyDamageDie();
			// SetDie runs when the Die clip has finished.
			Invoke("SetDie", GetComponent<Animation>()["Die"].length);
		}
		else
		{
			// Only the first hit of a chain saves oldState, so HitComplete returns to the state
			// from before the chain. Further hits restart Hit with a random crossfade.
			if (monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;
				GetComponent<Animation>().CrossFade("Hit", 0.2f);
			}
			else
				GetComponent<Animation>().CrossFadeQueued("Hit", Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
			if ((bool)_params[2])
			{
				GameObject objEffect;
				objEffect =  monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
				GlobalUtils.InstantiateCheck(objEffect, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				SparkEffectPlay((Vector3)_params[0]);
			}
			
			monsterState = MONSTER_STATE.HIT;
			
			//사운드
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_GIRL_HIT, false);
			
			if(!actionStart && spawnData.attackAble) {
				actionStart = true;	
			}
			//hit
			Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);
		}
	}
	
	/// <summary>
	/// Returns true only while tracing, for a different target that is strictly nearer than nearst
	/// but farther than 1.6, and updates nearst. With nearst 3, dist 2 gives true and nearst 2,
	/// while dist 1.5 gives false.
	/// </summary>
	public override bool ChangeTargetNear(int targetIdx, ref float nearst)
	{		
		if(monsterState != MONSTER_STATE.TRACE)
			return false;
		
		if(targetIdx == targetPointIndex)
			return false;
		
		float dist = distFromAttackPoint(targetIdx);
		
		if(dist < nearst)
		{
			if(dist > 1.6f)
			{
				nearst = dist;
				return true;				
			}
			else
				return false;
		}
		else
			return false;
	}
	
	/// <summary>
	/// Retargets only while tracing and points the agent at the new target at once.
	/// </summary>
	public override void ChangTarget(int targetIdx)
	{
		if(monsterState != MONSTER_STATE.TRACE)
			return;

		SetTarget(targetIdx);
		nvAgent.destination = runTargetTr.position;
	}
	
	public override void OnPlayerDie ()
	{
		if(nvAgent != null)
		{
			nvAgent.Stop();
		}
		base.OnPlayerDie();
	}
	
	/// <summary>
	/// Sets every animation state's speed. A speed of exactly 1 restores RunSpeed, while any other
	/// value becomes the agent speed directly (0.5 → 0.5).
	/// </summary>
	public override void OnAnimationSpeed(float speed)
	{
		foreach(AnimationState state in GetComponent<Animation>())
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
	#endregion
	
	#region ReSet_Func
	/// <summary>
	/// Clears the attack guard and restores run speed and the idle pose for reuse.
	/// </summary>
	protected override void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		
		if(null == nvAgent)
		{
			nvAgent = gameObject.GetComponent< NavMeshAgent >();
		}
		
		nvAgent.speed = spawnData.RunSpeed;

		GetComponent<Animation>().CrossFade("Stand");
		if(spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER || spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_TEACHER2)
		{
			if(Random.value > 0.5f)
				GetComponent<Animation>().CrossFade("Stand2");
		}
	}
	#endregion	
	
	#region Dither
	/// <summary>
	/// Calls the base SetDie with 0.1 when the Invoke from OnDamage fires.
	/// </summary>
	public void SetDie()
	{			
		base.SetDie(0.1f);	
	}
	#endregion
}
