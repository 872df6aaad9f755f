/*
 * Drives a cyclops monster that closes on its target and, when near enough, either strikes or, for
 * MON_CYCLOPS2, fires an EclipseBall missile from a neck bone. CheckMonsterState polls every 0.3
 * s. When the target is in range but IsLookAttackAble fails, it shrinks AttackDist by 10% instead
 * of forcing an attack. CheckAttack, then WaitAttack when there is a delay, then AttackAnimation,
 * start CallAttackHit, which deals the hit after a fixed wait and sets IDLE at the end of the clip
 * so the loop can attack again. Coroutines are started by name and read their timings from fields,
 * which lets OnDamage stop them by name.
 */
using System.Collections;
using UnityEngine;

public class MonsterActor_Cyclopse : MonsterActor
{
    private NavMeshAgent nvAgent;

    // 공격에 필요한 사항들
    private GameObject shootObject;
    /// <summary>
    /// Spawn point for missiles, found under the neck bone.
    /// </summary>
    private Transform shootTr;
    public float shotSpeed = 10f;  // 발사 속도
    public int shotHp = 10;  // 폭발까지 버팀 회수

    /// <summary>
    /// Delay from the start of the attack clip to the hit, set in AttackAnimation.
    /// </summary>
    private float attackHitWaitTime;
    /// <summary>
    /// Full length of the current attack clip, used to finish the attack after the hit.
    /// </summary>
    private float attackHitAniLength;

    void Start ()
    {
        if (isLobby) return;

        if (null == nvAgent)
            nvAgent = gameObject.GetComponent<NavMeshAgent>();
        nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

        // Missile prefab, loaded once per monster and instantiated on each ranged attack.
        shootObject = GlobalUtils.CreateInst<GameObject>("Effects/RealisticEffectsPack/CyclopsIceMissile");
        shootTr = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Sphere");

        Clear();
    }
	
	void Update ()
    {
        if (isLobby) return;

        if (monsterState == MONSTER_STATE.ATTACK)
        {
            Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
            transform.LookAt(lookVec);
        }
    }

    protected override IEnumerator CheckMonsterState()
    {
        while (nowHP > 0)
        {
            yield return new WaitForSeconds(0.3f);

            if (isCheckBreak()) break;
            if (isCheckContinue()) continue;

            float dist = GlobalUtils.CalculDist(runTargetTr, transform);
            // The state check stops an attack in progress from restarting every tick.
            if (AttackDist >= dist)
            {
                if (monsterState != MONSTER_STATE.ATTACK)
                {
                    if (IsLookAttackAble())
                    {
                        nvAgent.Stop();
                        // CheckAttack sets ATTACK itself.
                        CheckAttack();

                        Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
                        transform.LookAt(lookVec);
                    }
                    else
                    {
                        // Each blocked tick shrinks the range, for example 5 to 4.5 to 4.05, so
                        // later ticks fall into TRACE and the monster moves closer.
                        AttackDist = AttackDist - (AttackDist * 0.1f);
                    }
                }
            }
            else if (dist <= spawnData.battleDist)
            {
                if (monsterState != MONSTER_STATE.TRACE)
                {
                    monsterState = MONSTER_STATE.TRACE;
                    transform.LookAt(runTargetTr);
                    GetComponent<Animation>().CrossFade("walk01", 0.3f);
                }

                // A nearly stopped agent is disabled and re-enabled before its destination is
                // assigned again.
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
            }
        }
    }

    public void AttackHit(string attackEffect)
    {
        if (nowHP <= 0) return;
        playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
        SoundManager.instance.PlaySfx(transform, SOUNDIDX.AC_MONSTERATT, false);
    }

    /// <summary>
    /// Unlike a plain re-entry guard, this also sets ATTACK. The delay goes through
    /// waitAttackDelayTime because WaitAttack is started by name, and only coroutines started by
    /// name can be stopped with StopCoroutine(string) as OnDamage does.
    /// </summary>
    public void CheckAttack()
    {
        if (!spawnData.attackAble) return;
        if (nowHP <= 0) return;
        if (bCheckAttack) return;

        bCheckAttack = true;
        monsterState = MONSTER_STATE.ATTACK;
        if (spawnData.AttackDelay == 0f)
        {
            AttackAnimation(true, 0f);
        }
        else
        {
            GetComponent<Animation>().CrossFade("Stand");
            waitAttackDelayTime = spawnData.AttackDelay;
            StartCoroutine("WaitAttack");
        }
    }

    private IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(waitAttackDelayTime);
        if (nowHP > 0) AttackAnimation(false, 0.3f);
    }

    protected override void AttackAnimation(bool bQueue, float crossTime)
    {
        // 50/60 gives about 0.833 s; MON_CYCLOPS2 uses 56/60, about 0.933 s, with attack02;
        // MON_CYCLOPS3 picks attack01 or attack02 at random with the same 50/60.
        float waitTime = 50f / 60f;
        string ani = "attack01";

        if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_CYCLOPS3)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                ani = "attack02";
                waitTime = 50f/60f;
            }
            else
                waitTime = 50f/60f;
        }
        else if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_CYCLOPS2)
        {
            waitTime = 56f / 60f;
            ani = "attack02";
        }
        
        if (bQueue)
            GetComponent<Animation>().PlayQueued(ani, QueueMode.CompleteOthers);
        else
            GetComponent<Animation>().CrossFade(ani, crossTime);
        CallReadyAttack(transform);
        // Each attack lowers avoidance priority by one, down to 0.
        NavAvoidancePriority(-1);
        bCheckAttack = false;

        attackHitWaitTime = waitTime;
        attackHitAniLength = GetComponent<Animation>()[ani].length;
        StartCoroutine("CallAttackHit");
    }

    /// <summary>
    /// If a hit moved the monster out of ATTACK during the wait, no damage is dealt. After the hit,
    /// it waits the rest of the clip plus 0.1 s, for example 1.5 - 0.833 + 0.1 = 0.767 s for a 1.5
    /// s clip. It then sets IDLE, so the next state tick finds a state other than ATTACK and can
    /// start a new attack.
    /// </summary>
    private IEnumerator CallAttackHit()
    {
        yield return new WaitForSeconds(attackHitWaitTime);
        if (monsterState != MONSTER_STATE.ATTACK)
        {
            yield break;
        }
        if (spawnData.MonsterSN == Spawn.MONSTER_INDEX.MON_CYCLOPS2)
        {
            GameObject go = GlobalUtils.InstantiateCheck(shootObject);
            go.transform.position = shootTr.position;
            go.GetComponent<EclipseBall>().AttackPlay(shotHp, iTween.EaseType.linear, shotSpeed, spawnData.Damage, "ShotCrash");
        }
        else
        {
            AttackHit(string.Empty);
        }
        GetComponent<Animation>().CrossFadeQueued("Stand");
        yield return new WaitForSeconds(attackHitAniLength - attackHitWaitTime + 0.1f);
        monsterState = MONSTER_STATE.IDLE;
    }

    /// <summary>
    /// Invoked after the hit clip; it ignores calls once the monster is dead or out of HIT. The
    /// ATTACK and HIT cases restart WaitAttack with no delay.
    /// </summary>
    private void HitComplete()
    {
        if (nowHP <= 0) return;

        if (monsterState != MONSTER_STATE.HIT) return;

        switch (oldState)
        {
            case MONSTER_STATE.TRACE:
                monsterState = MONSTER_STATE.TRACE;
                GetComponent<Animation>().CrossFade("walk01", 0.3f);
                nvAgent.Resume();
                break;
            case MONSTER_STATE.ATTACK:
                monsterState = MONSTER_STATE.ATTACK;
                waitAttackDelayTime = 0f;
                StartCoroutine("WaitAttack");
                break;
            case MONSTER_STATE.IDLE:
                transform.LookAt(runTargetTr);
                if (spawnData.attackAble)
                {
                    // A monster hit while idle chases from up to 1000 units away when it can
                    // attack.
                    spawnData.battleDist = 1000f;
                    monsterState = MONSTER_STATE.TRACE;
                    GetComponent<Animation>().CrossFade("walk01", 0.3f);
                }
                else
                {
                    monsterState = MONSTER_STATE.IDLE;
                    GetComponent<Animation>().CrossFade("Stand");
                }
                break;
            case MONSTER_STATE.HIT:
                monsterState = MONSTER_STATE.ATTACK;
                waitAttackDelayTime = 0f;
                StartCoroutine("WaitAttack");
                break;
        }

    }

    /// <summary>
    /// Applied only if the result stays in 0..99; 0 + -1 leaves the priority unchanged.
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
    /// _params holds the hit point at 0, the int damage at 1 and a bool at 2 that selects red
    /// numbers and needle effects.
    /// </summary>
    public override void OnDamage( object[] _params )
    {
        if (bPlayerDie) return;
        if (nowHP <= 0) return;
        int damage = 0;

        if (!spawnData.unbeatable && !iceUnbeatable)
        {
            damage = (int)_params[1];
            // Damage is clamped to the remaining HP: nowHP 30 and damage 50 give damage 30 and
            // nowHP 0.
            if (nowHP < damage) damage = nowHP;
            nowHP -= damage;
			if(bBoss) monsterMgr.BossDamage(damage);

            nvAgent.Stop();
            StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));

            // Real damage cancels a pending strike or missile and any delayed attack.
            StopCoroutine("CallAttackHit");
            StopCoroutine("WaitAttack");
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
        

        // Unbeatable monsters show a 0 number only.
        if (damage == 0) return;
		
		if( nowHP <= 0 )
		{
	        StopAnimationReset();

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

        monsterState = MONSTER_STATE.DIE;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            GetComponent<Animation>().CrossFade("die", 0.3f);
        }
        else
        {
            GetComponent<Animation>().CrossFade("die", 0.3f);
        }
        
            CharacterController cc = GetComponent<CharacterController>();
            cc.enabled = false;

        // 머리 위의 하트는 없앤다
        if (showTr) showTr.gameObject.SetActive(false);

        SetReadyDamageDie();

        // SetDie runs once the die clip has played.
        Invoke("SetDie", GetComponent<Animation>()["die"].length);
		}
		else
		{
        // oldState is recorded only on the first hit, so HitComplete returns to the state from
        // before the hit.
        if (monsterState != MONSTER_STATE.HIT)
        {
            oldState = monsterState;
            GetComponent<Animation>().CrossFade("hit", 0.2f);
        }
        else
        {
            GetComponent<Animation>().CrossFadeQueued("hit", UnityEngine.Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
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

        Invoke("HitComplete", GetComponent<Animation>()["hit"].length + 0.1f);
		}
    }

    /// <summary>
    /// Only a tracing monster switches, never to its current point; candidates must be nearer than
    /// nearst and farther than 1.6, and nearst is lowered for the caller's next comparison.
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
        if (nvAgent != null) nvAgent.Stop();
        base.OnPlayerDie();
    }

    /// <summary>
    /// Speed 1 restores the spawn RunSpeed; other values become the agent speed directly.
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

    /// <summary>
    /// Unlike the bomb version, this also clears bCheckAttack and returns the monster to Stand.
    /// </summary>
    protected override void ReSet()
    {
        bCheckAttack = false;
        nearCall = false;
        if (null == nvAgent)
            nvAgent = gameObject.GetComponent<NavMeshAgent>();
        nvAgent.speed = spawnData.RunSpeed;
        GetComponent<Animation>().Play("Stand");
    }

    /// <summary>
    /// A parameterless wrapper so that Invoke, which calls methods by name without arguments, can
    /// run the base SetDie with 0.1.
    /// </summary>
    public void SetDie()
    {
        base.SetDie(0.1f);
    }
}
