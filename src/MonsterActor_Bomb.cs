/*
 * Drives a bomb monster that chases its run target with a NavMeshAgent, attacks at close range and
 * sets off an area explosion through the monster manager when it dies. CheckMonsterState polls
 * every 0.3 s and picks ATTACK, TRACE or IDLE from the distance to the target. AttackAnimation
 * schedules CheckAttack after each attack clip, so attacks repeat while the state stays ATTACK.
 * OnDamage lowers HP, then either enters HIT, with HitComplete restoring the earlier state, or
 * runs the death sequence. oldDist, checkDistTime and bLongTimeWaitAttack are shared by the state
 * loop and CheckAttack to force an attack once the monster stops closing in.
 */
using System.Collections;
using UnityEngine;

public class MonsterActor_Bomb : MonsterActor
{
    private NavMeshAgent nvAgent;
    /// <summary>
    /// Closest distance seen while tracing; starting at 100 means any nearer first reading is
    /// recorded, and CheckAttack and death set it back to 100.
    /// </summary>
    private float oldDist = 100f;
    /// <summary>
    /// Time.time of the last tick that lowered oldDist.
    /// </summary>
    private float checkDistTime;
    /// <summary>
    /// While true, the state loop treats the target as in range whatever the distance; CheckAttack
    /// and death clear it.
    /// </summary>
    private bool bLongTimeWaitAttack;
	/// <summary>
	/// Radius passed to CallExplosion on death and in BoomSkill.
	/// </summary>
	public float bombDamageDistance = 5f;

	/// <summary>
	/// Lobby copies skip setup; the agent is cached here or in ReSet.
	/// </summary>
	void Start ()
    {
        if (isLobby) return;

        if (null == nvAgent)
            nvAgent = gameObject.GetComponent<NavMeshAgent>();
        nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        Clear();
    }
	
	void Update ()
    {
        // Y comes from the monster itself, so the turn toward the player stays horizontal.
        if (isLobby) return;

        if (monsterState == MONSTER_STATE.ATTACK)
        {
            Vector3 lookVec = new Vector3(playerTr.position.x, transform.position.y, playerTr.position.z);
            transform.LookAt(lookVec);
        }
	}

    protected override IEnumerator CheckMonsterState()
    {
        // Ends once HP reaches zero.
        while (nowHP > 0)
        {
            yield return new WaitForSeconds(0.3f);

            if (isCheckBreak()) break;
            if (isCheckContinue()) continue;
			
            float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			
            // The state check keeps the attack animation from restarting every tick; if
            // IsLookAttackAble fails, the current state is kept.
            if (AttackDist >= dist || bLongTimeWaitAttack)
            {
                if (monsterState != MONSTER_STATE.ATTACK)
                {
					if(IsLookAttackAble())
					{
			            nvAgent.Stop();
			            monsterState = MONSTER_STATE.ATTACK;
			            AttackAnimation(false, 0.3f);
					}
                }
            }
            else if (dist <= spawnData.battleDist)
            {
                if (monsterState != MONSTER_STATE.TRACE)
                {
                    monsterState = MONSTER_STATE.TRACE;
                    transform.LookAt(runTargetTr);
                    GetComponent<Animation>().CrossFade("Run", 0.3f);
                }

                // A nearly stopped agent is disabled and re-enabled before its destination is
                // assigned again.
                if (nvAgent.velocity.magnitude < 0.5f)
                {
                    nvAgent.enabled = false;
                    nvAgent.enabled = true;
                }
                nvAgent.destination = runTargetTr.position;
                // Example with AttackDist 2: the distance goes 3.2 then 3.5; 3.5 is not below 3.2,
                // and 4 > 3.5, so an attack is forced and bLongTimeWaitAttack keeps the first
                // branch active on later ticks.
                if (dist < oldDist)
                {
                    oldDist = dist;
                    checkDistTime = Time.time;
                }
                else if (AttackDist * 2 > dist && checkDistTime < Time.time)
                {
					if(IsLookAttackAble())
					{
	                	bLongTimeWaitAttack = true;
	                	nvAgent.Stop();
	                	monsterState = MONSTER_STATE.ATTACK;
	                	AttackAnimation(false, 0.3f);
					}
                }
            }
            else
            {
                nvAgent.Stop();
                monsterState = MONSTER_STATE.IDLE;
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke after each attack clip. bCheckAttack blocks re-entry until
    /// AttackAnimation clears it. The forced-attack flag and oldDist are reset before the state
    /// check, so the chase measurement starts over even when the monster is no longer attacking.
    /// With AttackDelay 0 the next attack is queued right behind the current clip; otherwise Stand
    /// is queued and WaitAttack waits the delay.
    /// </summary>
    public void CheckAttack()
    {
        if (!spawnData.attackAble) return;
        if (nowHP <= 0) return;
        if (bCheckAttack) return;

        bCheckAttack = true;
        bLongTimeWaitAttack = false;
        oldDist = 100f;
        if (monsterState != MONSTER_STATE.ATTACK) return;
        if (spawnData.AttackDelay == 0f)
        {
            AttackAnimation(true, 0f);
        }
        else
        {
            GetComponent<Animation>().PlayQueued("Stand", QueueMode.CompleteOthers);
            StartCoroutine(WaitAttack(spawnData.AttackDelay));
        }
    }

    /// <summary>
    /// HitComplete passes 0 to attack again at once after a hit.
    /// </summary>
    private IEnumerator WaitAttack(float t)
    {
        yield return new WaitForSeconds(t);
        if (nowHP > 0) AttackAnimation(false, 0.3f);
    }

    protected override void AttackAnimation(bool bQueue, float crossTime)
    {
        // Random.Range with int arguments excludes the upper bound, so this yields Attack1 or
        // Attack2.
        string ani = "Attack" + UnityEngine.Random.Range(1, 3);
        if (bQueue)
            GetComponent<Animation>().PlayQueued(ani, QueueMode.CompleteOthers);
        else
            GetComponent<Animation>().CrossFade(ani, crossTime);
        CallReadyAttack(transform);
        // Each attack lowers avoidance priority by one, down to 0.
        NavAvoidancePriority(-1);
        bCheckAttack = false;
        // Clip length plus 0.1 s, so CheckAttack runs just after the clip ends.
        Invoke("CheckAttack", GetComponent<Animation>()[ani].length + 0.1f);
    }

    /// <summary>
    /// Invoked after the Hit clip; it does nothing if the monster died or has already left HIT,
    /// which makes extra invokes from repeated hits harmless.
    /// </summary>
    private void HitComplete()
    {
        if (nowHP <= 0) return;
        if (monsterState != MONSTER_STATE.HIT) return;

        switch (oldState)
        {
            case MONSTER_STATE.TRACE:
                monsterState = MONSTER_STATE.TRACE;
                GetComponent<Animation>().CrossFade("Run", 0.3f);
                nvAgent.Resume();
                break;
            case MONSTER_STATE.ATTACK:
                monsterState = MONSTER_STATE.ATTACK;
                CancelInvoke("CheckAttack");
                StartCoroutine(WaitAttack(0f));
                break;
            case MONSTER_STATE.IDLE:
                transform.LookAt(runTargetTr);
                // A monster hit while idle chases from up to 1000 units away when it can attack.
                if (spawnData.attackAble)
                {
                    spawnData.battleDist = 1000f;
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
                StartCoroutine(WaitAttack(0f));
                break;
        }
    }

    /// <summary>
    /// Applied only if the result stays in 0..99; for example 0 + -1 = -1 leaves the priority
    /// unchanged.
    /// </summary>
    private void NavAvoidancePriority(int add)
    {
        int ori = (int)nvAgent.avoidancePriority + add;
        if (ori >= 0 && ori < 100)
        {
            nvAgent.avoidancePriority = ori;
        }
    }

    /// <summary>
    /// _params holds the hit point (Vector3) at 0, the damage (int) at 1 and at 2 a bool that
    /// selects red numbers and needle effects.
    /// </summary>
    public override void OnDamage(object[] _params)
    {
        if (bPlayerDie) return;
        if (nowHP <= 0) return;

        int damage = 0;
        if (!spawnData.unbeatable && !iceUnbeatable)
        {
            damage = (int)_params[1];
            // Damage is clamped to the remaining HP: with nowHP 30 and damage 50, damage becomes
            // 30 and nowHP 0.
            if (nowHP < damage) damage = nowHP;
            nowHP -= damage;
			if(bBoss) monsterMgr.BossDamage(damage);

            nvAgent.Stop();

            StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
        }

        Vector3 pos = transform.Find("DamagePoint").position;
        GameObject obj = GlobalUtils.InstantiateCheck(DamageUIAni, pos, Quaternion.identity);
        NumAni num = obj.GetComponent<NumAni>();
        var look = Camera.main.transform.forward;
        look.y = 0f;
        obj.transform.rotation = Quaternion.LookRotation(look);
        if ((bool)_params[2])
        {
            num.ShowNumAni(damage, 0.5f, Color.red);
        }
        else
        {
            num.ShowNumAni(damage, 0.5f, Color.white);
        }

        // Unbeatable monsters still show a 0 number but take no hit or death reaction.
        if (damage == 0) return;
		
		if( nowHP <= 0 )
		{
        StopAnimationReset();
        nowHP = 0;

        if ((bool)_params[2])
        {
            GameObject needle = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
            GlobalUtils.InstantiateCheck(needle, (Vector3)_params[0], Quaternion.identity);
        }
        else
        {
            GameObject spark = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
            GlobalUtils.InstantiateCheck(spark, (Vector3)_params[0], Quaternion.identity);
        }
        SoundManager.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT, false);
        StopCoroutine("WaitAttack");
        StopCoroutine("CheckMonsterState");

		monsterState = MONSTER_STATE.DIE;

        GetComponent<Animation>().CrossFade("Die", 0.3f);
        bLongTimeWaitAttack = false;
        oldDist = 100f;

        CharacterController cc = GetComponent<CharacterController>();
        cc.enabled = false;

        if (null != tFarTarget && bBoss)
        {
			tFarTarget.parent = null;
            tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();
        }

        GameObject particle = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_AUTOBOMB);
        // The death explosion is centred on the monster and deals spawnData.Damage2 within
        // bombDamageDistance.
        monsterMgr.CallExplosion(particle, transform.position, bombDamageDistance, spawnData.Damage2, 0, false, 0f, true);

        // 머리 위의 하트는 없앤다
        if (showTr) showTr.gameObject.SetActive(false);

        SetReadyDamageDie();

		}
		else
		{
        // oldState is recorded only on the first hit, so HitComplete returns to the state the
        // monster had before it was hit.
        if(monsterState != MONSTER_STATE.HIT)
        {
            oldState = monsterState;
            GetComponent<Animation>().CrossFade("Hit", 0.2f);
        }
        else
        {
            GetComponent<Animation>().CrossFadeQueued("Hit", UnityEngine.Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
        }
        if ((bool)_params[2])
        {
            GameObject needle = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
            GlobalUtils.InstantiateCheck(needle, (Vector3)_params[0], Quaternion.identity);
        }
        else
        {
            SparkEffectPlay((Vector3)_params[0]);
        }
        monsterState = MONSTER_STATE.HIT;
        SoundManager.instance.PlaySfx(transform, SOUNDIDX.AC_CTADELHIT, false);
        if (!actionStart && spawnData.attackAble) actionStart = true;

        // Every hit schedules another HitComplete.
        Invoke("HitComplete", GetComponent<Animation>()["Hit"].length + 0.1f);
		}
    }

    public void AttackHit(string attackEffect)
    {
        if(nowHP <= 0) return;
        playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		SoundManager.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);
    }

    /// <summary>
    /// Only a tracing monster switches, never to its current point. A candidate is accepted if it
    /// is nearer than nearst but farther than 1.6; nearst is updated so the caller can compare
    /// several monsters. Example: nearst 5 with dist 3 gives true and nearst 3; dist 1.2 gives
    /// false.
    /// </summary>
    public override bool ChangeTargetNear(int targetIdx, ref float nearst)
    {
        if (monsterState != MONSTER_STATE.TRACE) return false;
        if (targetIdx == targetPointIndex) return false;

        float dist = distFromAttackPoint(targetIdx);
        if (dist < nearst && dist > 1.6f)
        {
            nearst = dist;
            return true;
        }
        return false;
    }

    public override void ChangTarget(int targetIdx)
    {
        if (monsterState != MONSTER_STATE.TRACE) return;
        SetTarget(targetIdx);
        nvAgent.destination = runTargetTr.position;
    }

    public override void OnPlayerDie()
    {
        nvAgent.Stop();
        base.OnPlayerDie();
    }

    /// <summary>
    /// Speed 1 restores the spawn RunSpeed; any other value is used directly as the agent speed, so
    /// 0.5 moves the agent at 0.5 whatever RunSpeed is.
    /// </summary>
    public override void OnAnimationSpeed(float speed)
    {
        foreach (AnimationState aniState in GetComponent<Animation>())
        {
            aniState.speed = speed;
        }

        if (null != nvAgent)
        {
            nvAgent.Resume();
            if (speed == 1f) nvAgent.speed = spawnData.RunSpeed;
            else nvAgent.speed = speed;
        }
    }

    protected override void ReSet()
    {
        nearCall = false;
        if (null == nvAgent)
            nvAgent = gameObject.GetComponent<NavMeshAgent>();
        nvAgent.speed = spawnData.RunSpeed;
    }
	
	/// <summary>
	/// Explodes without dying. tFarTarget is cleared so the null check in the death branch skips a
	/// second detach.
	/// </summary>
	void BoomSkill()
	{
        nvAgent.Stop();
        GetComponent<Animation>().CrossFade("Stand");

        GameObject particle = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_AUTOBOMB);
        if( null != particle )
        {
            monsterMgr.CallExplosion(particle, transform.position, bombDamageDistance, spawnData.Damage2, 0, false, 0f, true);
        }
        // 보스 폭탄 망가짐
        if( null != tFarTarget )
        {
			tFarTarget.parent = null;
            tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();
            tFarTarget = null;
        }
	}
}
