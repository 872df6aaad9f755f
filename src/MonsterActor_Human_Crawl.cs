/*
 * Drives one melee monster: it is set up in Start, chases and attacks through a coroutine that
 * polls the distance to its run target every 0.3 seconds, and reacts to hits and death in
 * OnDamage. The state lives in monsterState and oldState, both shared with the base class. An
 * attack starts in AttackAnimation, which uses Invoke to schedule CheckAttack after the clip ends,
 * and CheckAttack starts the next attack either at once or after WaitAttack's delay. A hit
 * switches the state to HIT, and HitComplete, also run through Invoke, returns to the state saved
 * before the hit.
 */
using UnityEngine;
using System.Collections;


public class MonsterActor_Human_Crawl : MonsterActor
{	
	/// <summary>
	/// Fetched lazily in Start or ReSet, whichever runs first, so both check it for null before
	/// use.
	/// </summary>
	private NavMeshAgent nvAgent;
	
	public MonsterActor_Human_Crawl()
	{
		
	}
	
	void Start()
	{
		// Lobby instances only display the model; they skip agent setup and state logic.
		if ( isLobby )
			return;
		
		if (null==nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		

		nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		
		Clear();
	}		

	void Update () 
	{
		if ( isLobby )
			return;

		if ( monsterState==MONSTER_STATE.ATTACK )
		{
			Vector3 LookVec;
			LookVec = new Vector3(playerTr.position.x, monsterTr.position.y , playerTr.position.z);
			transform.LookAt(LookVec);
		}		
	}

	protected override IEnumerator CheckMonsterState () 
	{
		// The loop ends once HP reaches zero. Each pass picks one band by distance: within
		// AttackDist it attacks, within battleDist it traces, and beyond that it goes idle.
		while(nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if ( isCheckBreak() )
				break;
			if ( isCheckContinue() )
				continue;

			float dist = GlobalUtils.CalculDist(runTargetTr,transform);
			if( AttackDist >= dist )
			{
				// The attack is entered only on the transition into ATTACK; later attacks are
				// chained by CheckAttack, not by this loop.
				if (monsterState != MONSTER_STATE.ATTACK)
				{	
					nvAgent.Stop();	
				    
				    monsterState = MONSTER_STATE.ATTACK;
				    
				    AttackAnimation(false, 0.3f);
					
					Vector3 LookVec;
					LookVec = new Vector3(playerTr.position.x, monsterTr.position.y , playerTr.position.z);
					transform.LookAt(LookVec);
				}
			}
			else if(spawnData.battleDist >= dist)
			{
				if (monsterState != MONSTER_STATE.TRACE)
				{
					monsterState = MONSTER_STATE.TRACE;
				    transform.LookAt(runTargetTr);
				    GetComponent<Animation>().CrossFade("Run", 0.3f);
				}
				
				// An agent slower than 0.5, such as one halted by Stop() after a hit, is switched
				// off and on so it starts fresh before the destination is set again.
				if( 0.5f > nvAgent.velocity.magnitude)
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
			}
		}		
	}
    
    
	
	/// <summary>
	/// Run by Invoke at the end of each attack clip. The flag makes only the first pending call go
	/// through, and it is set before the state check, so outside ATTACK it stays set until
	/// AttackAnimation clears it.
	/// </summary>
	public void CheckAttack()
	{
		if( spawnData.attackAble==false )
		{
			return;
		}
		
		if (nowHP<=0)
		{
			return;
		}
		
		if (bCheckAttack ==true)
		{
			return;
		}
		bCheckAttack = true;
		
		if (monsterState != MONSTER_STATE.ATTACK)
		{
			return;
		}
		
		// With no delay, the next attack is queued behind the current clip; otherwise the monster
		// stands and WaitAttack fires after AttackDelay seconds.
		if (spawnData.AttackDelay==0)
		{
			AttackAnimation(true, 0);	
		}
		else
		{			
			GetComponent<Animation>().PlayQueued("Stand",QueueMode.CompleteOthers);
		    StartCoroutine(WaitAttack(spawnData.AttackDelay));
		}
	}
	
	/// <summary>
	/// Also used with t = 0 by HitComplete to resume attacking on the next frame; it rechecks HP
	/// because the monster may die during the wait.
	/// </summary>
	IEnumerator WaitAttack(float t)
	{
		yield return new WaitForSeconds(t);
		
		if (nowHP>0)
		{
			// attack 정의
			AttackAnimation(false, 0.3f);
		}
	}
	
	
	/// <summary>
	/// bQueue picks between queueing the clip after the others and cross-fading into it over
	/// crossTime.
	/// </summary>
	protected override void AttackAnimation(bool bQueue, float crossTime)
	{
		string attackAnim = "Attack1";
		if (bQueue)
		{
			GetComponent<Animation>().PlayQueued("Attack1",QueueMode.CompleteOthers);
		}
		else
		{
			GetComponent<Animation>().CrossFade("Attack1",crossTime);
		}
	
		CallReadyAttack(transform);
		
		// Lowers the agent's avoidance priority by one on each attack, within
		// NavAvoidancePriority's range.
		NavAvoidancePriority(-1);
			
		bCheckAttack = false;
		// Example: with a 1.2 s "Attack1" clip, CheckAttack runs 1.3 s later, after the flag has
		// been cleared here.
		Invoke("CheckAttack",GetComponent<Animation>()[attackAnim].length+0.1f);	
	}
	
	/// <summary>
	/// Run by Invoke after the "Hit" clip ends. It does nothing if the monster died or left HIT in
	/// the meantime.
	/// </summary>
	private void HitComplete()
	{
		if (nowHP<=0)
		{
			return;
		}
				
		if (monsterState != MONSTER_STATE.HIT)
		{
			return;
		}
		
		switch(oldState)
		{
			case MONSTER_STATE.TRACE:
					monsterState = MONSTER_STATE.TRACE;
					GetComponent<Animation>().CrossFade("Run", 0.3f);
					nvAgent.Resume();  
				break;	
			case MONSTER_STATE.ATTACK:
					monsterState = MONSTER_STATE.ATTACK;
					CancelInvoke("CheckAttack");
					StartCoroutine(WaitAttack(0));
				break;
			case MONSTER_STATE.IDLE:
			        transform.LookAt(runTargetTr);
			        // An idle monster that was hit and can attack gets battleDist raised to 1000,
			        // so the next poll puts nearly any distance in the trace band.
			        if(spawnData.attackAble == true)
			        {
						spawnData.battleDist  = 1000;
			    		monsterState = MONSTER_STATE.TRACE;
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
	/// The change is applied only when the result stays in 0 to 99. Example: 50 with add -1 gives
	/// 49, while 0 with add -1 gives -1 and the priority stays 0.
	/// </summary>
	void NavAvoidancePriority(int add)
	{
		int temp = nvAgent.avoidancePriority +add;
		if (temp>=0 && temp < 100)
		{
			nvAgent.avoidancePriority = temp;
		}
	}	

	/// <summary>
	/// _params holds the hit point as a Vector3 at [0], the damage as an int at [1], and at [2] a
	/// bool that selects the red number and the needle effects.
	/// </summary>
	public override void OnDamage (object[] _params)
	{
		if( bPlayerDie == true )
			return;
		
		if (nowHP<=0)
		{
			return;
		}
			
		int thePower = 0;
		if( spawnData.unbeatable == false && iceUnbeatable==false)
		{	
			thePower = (int)_params[1];
			// Damage is capped at the remaining HP. Example: nowHP 30 and power 50 give thePower
			// 30 and nowHP 0.
			if (nowHP< thePower)
			{
				thePower = nowHP;
			}
		
			nowHP -= thePower;
		
			if (bBoss)
			{
				monsterMgr.BossDamage(thePower);	
			}
			
			nvAgent.Stop();
		
			StartCoroutine(CreateBloodEffect( (Vector3)_params[0],0.3f));
		}
		
		// The number is always shown, even 0 when the monster is unbeatable. It faces along the
		// camera's forward direction, flattened to the ground plane.
		Vector3 dPos = transform.Find("DamagePoint").position;
	    GameObject obj = GlobalUtils.InstantiateCheck(DamageUIAni, dPos, Quaternion.identity);
	    Vector3 rPos = Camera.main.transform.forward;
	    rPos.y = 0;
	    obj.transform.rotation = Quaternion.LookRotation(rPos);
		if ((bool)_params[2])
			obj.GetComponent<NumAni>().ShowNumAni(thePower,0.5f, Color.red);
		else
	        obj.GetComponent<NumAni>().ShowNumAni(thePower,0.5f, Color.white);
		
		// An unbeatable hit ends here, with no hit reaction and no death.
		if (thePower==0)
			return;
		
		if (nowHP<=0)
		{
		    StopAnimationReset();
			if ((bool)_params[2]) 
			{
				GameObject prefab = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
			  	GlobalUtils.InstantiateCheck(prefab, (Vector3)_params[0],Quaternion.identity);
			}
			else
			{
				GameObject prefab = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
			  	GlobalUtils.InstantiateCheck(prefab, (Vector3)_params[0],Quaternion.identity);
			}		
			
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT, false);
		    
		    StopCoroutine("WaitAttack");
		    monsterState = MONSTER_STATE.DIE;
		   	GetComponent<Animation>().CrossFade("Die", 0.3f);
		    
			// Disabling the controller on death takes the body out of collisions.
			CharacterController col = GetComponent<CharacterController>();
			col.enabled = false;
			
			if (showTr)
			{
				showTr.gameObject.SetActive(false);
			}
			
			SetReadyDamageDie();
		}
		else
		{
			// oldState is saved only on the first hit of a run, so a chain of hits still returns
			// to the state from before the first one.
			if (monsterState != MONSTER_STATE.HIT)
			{
				oldState = monsterState;
				GetComponent<Animation>().CrossFade("Hit", 0.2f);
			}
			else
			{
				GetComponent<Animation>().CrossFadeQueued("Hit",  Random.Range(0.1f,0.5f), QueueMode.PlayNow);
			}
			
			if ((bool)_params[2])
			{
				GameObject prefab = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
			  	GlobalUtils.InstantiateCheck(prefab, (Vector3)_params[0],Quaternion.identity);
			}
			else
			{
				SparkEffectPlay((Vector3)_params[0]);
			}
		
			monsterState = MONSTER_STATE.HIT;

			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT, false);
		    
			if (!actionStart && spawnData.attackAble == true)
				actionStart = true;
			
			Invoke("HitComplete",GetComponent<Animation>()["Hit"].length+0.1f);	
		}
	}
	
	
	
	public void AttackHit(string attackEffect)
	{
		if (nowHP<=0)
			return;

		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);

		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);
	}
	
	
	/// <summary>
	/// The candidate is accepted only while tracing and only when it differs from the current
	/// target, is nearer than nearst and lies beyond 1.6. Example: nearst 5 and curdist 3 set
	/// nearst to 3 and return true, while curdist 1.5 returns false.
	/// </summary>
	public override bool ChangeTargetNear(int targetIdx, ref float nearst)
	{
		if (monsterState != MONSTER_STATE.TRACE)
			return false;
		
		if( targetIdx == targetPointIndex )
			return false;		
		
		float curdist = distFromAttackPoint(targetIdx);
		if (curdist < nearst)
		{
			if (curdist <= 1.6f)
				return false;
			
			nearst = curdist;
			return true;
		}
		
		return false;
	}	
	
	
	public override void ChangTarget(int targetIdx)
	{
		if (monsterState != MONSTER_STATE.TRACE)
			return;

		SetTarget(targetIdx);  
		nvAgent.destination = runTargetTr.position;
	}		
	
	
	
	public override void OnPlayerDie()
	{
		nvAgent.Stop();
		
		base.OnPlayerDie();
	}		
	
	
	/// <summary>
	/// A speed of exactly 1 restores RunSpeed; any other value is used as the agent's speed itself,
	/// e.g. 0.5 gives an agent speed of 0.5.
	/// </summary>
	public override void OnAnimationSpeed(float speed)
	{
		foreach (AnimationState state in GetComponent<Animation>())
		{
			state.speed = speed;
		}		
		
		if (null!=nvAgent)
		{
			nvAgent.Resume();
			if (speed == 1.0f )
			{
				nvAgent.speed = spawnData.RunSpeed;
			}
			else
			{
				nvAgent.speed = speed;
			}
		}
	}		
	
	protected override void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
		
		if (null == nvAgent)
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();
		}
		nvAgent.speed = spawnData.RunSpeed;
		nvAgent.baseOffset = spawnData.raiseUp;
		
		Vector3 localscale =	transform.localScale;
		// Negating the y scale mirrors the model vertically; each call flips it again.
		localscale.y *= -1;
		transform.localScale = localscale;
	}		
	
}
