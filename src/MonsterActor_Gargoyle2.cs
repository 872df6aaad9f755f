/*
 * Drives a monster that polls every 0.3 s and, by its distance to the target, attacks, chases with
 * a NavMeshAgent using a random walk clip, or idles. Each attack picks Attack1, which deals
 * Damage2 twice at 0.3 s and 0.73 s, or Attack2, which deals Damage once at 0.25 s.
 * AttackAnimation clears bCheckAttack at once and invokes CheckAttack again when the clip ends, so
 * attacks repeat back to back while the monster lives. OnDamage lowers HP and plays a hit or die
 * sequence, and HitComplete later restores the state saved in oldState, cancelling the pending
 * repeat before restarting an attack.
 */
using UnityEngine;
using System.Collections;

public class MonsterActor_Gargoyle2 : MonsterActor {
    /// <summary>
    /// Cached in Start or ReSet; most methods use it without a null check.
    /// </summary>
    NavMeshAgent nvAgent;

    // Use this for initialization
    void Start()
    {
        // Lobby instances skip agent setup.
        if (isLobby == true)
            return;

        if (null == nvAgent)
            nvAgent = this.gameObject.GetComponent<NavMeshAgent>() as NavMeshAgent;

        nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

        Clear();
    }

    void Update()
    {
        if (isLobby == true)
            return;

        // Face the player each frame while attacking, turning only about the vertical axis.
        if (monsterState == MONSTER_STATE.ATTACK)
        {
            Vector3 vec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
            transform.LookAt(vec);
        }
    }

    protected override IEnumerator CheckMonsterState()
    {
        // Runs until HP hits zero, deciding about three times a second.
        while (nowHP > 0)
        {
            yield return new WaitForSeconds(0.3f);

            if (isCheckBreak() == true)
                break;
            if (isCheckContinue() == true)
                continue;

            float dist = GlobalUtils.CalculDist(runTargetTr, transform);
            if (dist <= AttackDist)
            {
                {
                    // Only begin an attack if one is not already in progress.
                    if (monsterState != MONSTER_STATE.ATTACK)
                    {
                        if (IsLookAttackAble() == true)
                        {
                            nvAgent.Stop();
                            CheckAttack();

                            Vector3 vec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z);
                            transform.LookAt(vec);
                        }
                        else
                        {
                            // A failed facing check shrinks the attack range by 10%, e.g. 4 to
                            // 3.6.
                            AttackDist -= AttackDist * 0.1f;
                        }
                    }
                }
            }
            else
            {
                if (dist <= spawnData.battleDist)
                {
                    if (monsterState != MONSTER_STATE.TRACE)
                    {
                        monsterState = MONSTER_STATE.TRACE;
                        transform.LookAt(runTargetTr);
                        // The integer Random.Range excludes its maximum, so this picks "Walk1" or
                        // "Walk2".
                        int rIdx = Random.Range(1, 3);
                        string walkStr = "Walk" + rIdx;

                        this.GetComponent<Animation>().CrossFade(walkStr, 0.3f);
                    }

                    // An agent moving under 0.5 units/s is toggled off and on to restart it before
                    // the destination is set.
                    if (0.5f > nvAgent.velocity.magnitude)
                    {
                        nvAgent.enabled = false;
                        nvAgent.enabled = true;
                    }

                    nvAgent.destination = runTargetTr.position;
                }
                else
                {
                    // Beyond battleDist the monster halts and is marked IDLE without changing
                    // animation.
                    nvAgent.Stop();
                    monsterState = MONSTER_STATE.IDLE;
                }
            }
        }
    }

    /// <summary>
    /// Damage is a parameter because the two attack clips use different damage values.
    /// </summary>
    public void AttackHit(string attackEffect, int damage)
    {
        if (nowHP <= 0)
            return;
        playerEvent.AttackHit(attackEffect, damage, this.transform);
        EasyFind<SoundManager>.instance.PlaySfx(this.transform, SOUNDIDX.AC_MONSTERATT, false);
    }

    public void CheckAttack()
    {
        if (spawnData.attackAble == false)
            return;
        if (nowHP <= 0)
            return;

        // bCheckAttack is cleared in AttackAnimation right after the clip starts, so it only
        // guards the delay before an attack.
        if (bCheckAttack == false)
        {
            bCheckAttack = true;
            monsterState = MONSTER_STATE.ATTACK;
            if (spawnData.AttackDelay == 0f)
            {
                AttackAnimation(true, 0f);
            }
            else
            {
                // Stand is queued after the current clips finish, and the attack follows after
                // AttackDelay.
                this.GetComponent<Animation>().PlayQueued("Stand", QueueMode.CompleteOthers);
                StartCoroutine(WaitAttack(spawnData.AttackDelay));
            }
        }
    }

    IEnumerator WaitAttack(float t)
    {
        yield return new WaitForSeconds(t);
        // The delay may end after death, so only a living monster attacks.
        if (nowHP > 0)
        {
            AttackAnimation(false, 0.3f);
        }
    }

    protected override void AttackAnimation(bool bQueue, float crossTime)
    {
        // Picks Attack1 or Attack2 with equal chance.
        int rIdx = Random.Range(1, 3);
        string aniName = "Attack" + rIdx;
        this.GetComponent<Animation>().CrossFade(aniName, crossTime);

        CallReadyAttack(this.transform);

        // A lower avoidancePriority number means higher priority in Unity, so each attack raises
        // it by one step.
        NavAvoidancePriority(-1);
        bCheckAttack = false;
        // Attack1 schedules two Damage2 hits at 0.3 s and 0.73 s; Attack2 schedules one Damage hit
        // at 0.25 s.
        if (rIdx == 1)
        {
            StartCoroutine(CallAttackHit(0.3f, spawnData.Damage2));
            StartCoroutine(CallAttackHit(0.73f, spawnData.Damage2));
        }
        else
        {
            StartCoroutine(CallAttackHit(0.25f, spawnData.Damage));
        }
        // CheckAttack runs again when the clip ends, chaining the next attack; HitComplete cancels
        // this invoke when it restarts an attack.
        Invoke("CheckAttack", this.GetComponent<Animation>()[aniName].length);
    }

    IEnumerator CallAttackHit(float t, int damage)
    {
        yield return new WaitForSeconds(t);

        // Each hit checks the state at its own time, so a hit landing between 0.3 s and 0.73 s
        // drops the second Attack1 hit.
        if (monsterState != MONSTER_STATE.ATTACK)
            yield break;

        AttackHit(string.Empty, damage);
    }

    /// <summary>
    /// Invoked by OnDamage after the hit clip plus 0.1 s, to resume the pre-hit behaviour.
    /// </summary>
    void HitComplete()
    {
        if (nowHP <= 0)
            return;
        if (monsterState != MONSTER_STATE.HIT)
            return;

        if (monsterState != MONSTER_STATE.HIT)
            return;

        switch (oldState)
        {
            case MONSTER_STATE.TRACE:
                monsterState = MONSTER_STATE.TRACE;
                int rIdx = Random.Range(1, 3);
                string walkStr = "Walk" + rIdx;

                this.GetComponent<Animation>().CrossFade(walkStr, 0.3f);
                nvAgent.Resume();
                break;
            case MONSTER_STATE.ATTACK:
                monsterState = MONSTER_STATE.ATTACK;
                // The pending repeat is cancelled before restarting, so only one attack chain
                // runs.
                CancelInvoke("CheckAttack");
                StartCoroutine(WaitAttack(0));
                break;
            case MONSTER_STATE.IDLE:
                transform.LookAt(runTargetTr);
                if (spawnData.attackAble == true)
                {
                    // Battle range of 1000 makes the polling loop chase from almost anywhere.
                    spawnData.battleDist = 1000;

                    monsterState = MONSTER_STATE.TRACE;
                    int rIdx1 = Random.Range(1, 3);
                    string walkStr1 = "Walk" + rIdx1;

                    this.GetComponent<Animation>().CrossFade(walkStr1, 0.3f);
                }
                else
                {
                    monsterState = MONSTER_STATE.IDLE;
                    this.GetComponent<Animation>().CrossFade("Stand", 0.3f);
                }
                break;
            case MONSTER_STATE.HIT:
                monsterState = MONSTER_STATE.ATTACK;
                StartCoroutine(WaitAttack(0));
                break;
        }
    }


    /// <summary>
    /// Applies the change only if the result stays within 0–99, e.g. 0 with -1 is ignored.
    /// </summary>
    void NavAvoidancePriority(int add)
    {
        int temp = nvAgent.avoidancePriority + add;
        if (temp >= 0 && temp < 100)
        {
            nvAgent.avoidancePriority = temp;
        }
    }

    /// <summary>
    /// _params holds [0] the hit position as a Vector3, [1] the damage as an int and [2] a bool
    /// choosing red numbers and needle effects; unboxing casts throw on other types.
    /// </summary>
    public override void OnDamage(object[] _params)
    {
        if (bPlayerDie == true)
            return;

        if (nowHP <= 0)
            return;


        int damage = 0;
        if (spawnData.unbeatable == false && iceUnbeatable == false)
        {
            damage = (int)_params[1];
            // Clamped to remaining HP, e.g. 30 HP hit for 50 takes 30; unbeatable monsters take 0
            // but still show a number.
            if (nowHP < damage)
                damage = nowHP;

            nowHP -= damage;
            if (bBoss == true)
                monsterMgr.BossDamage(damage);

            nvAgent.Stop();

            StartCoroutine(CreateBloodEffect((Vector3)_params[0], 0.3f));
        }

        // The damage number spawns at the DamagePoint child, facing along the camera's horizontal
        // forward.
        Vector3 damagePosi = transform.Find("Bip002/DamagePoint").position;
        GameObject cloComObj = GlobalUtils.InstantiateCheck(DamageUIAni, damagePosi, Quaternion.identity);
        Vector3 tVec = Camera.main.transform.forward;
        tVec.y = 0.0f;
        cloComObj.transform.rotation = Quaternion.LookRotation(tVec);
        if ((bool)_params[2] == true)
            cloComObj.GetComponent<NumAni>().ShowNumAni(damage, 0.5f, Color.red);
        else
            cloComObj.GetComponent<NumAni>().ShowNumAni(damage, 0.5f, Color.white);

        // Zero damage triggers no hit or death reaction.
        if (damage == 0)
            return;

        if (nowHP <= 0)
        {
            StopAnimationReset();
            if ((bool)_params[2] == true)
            {
                GameObject sparkObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
                GlobalUtils.InstantiateCheck(sparkObj, (Vector3)_params[0], Quaternion.identity);
            }
            else
            {
                GameObject sparkObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
                GlobalUtils.InstantiateCheck(sparkObj, (Vector3)_params[0], Quaternion.identity); ;
            }
            EasyFind<SoundManager>.instance.PlaySfx(this.transform, SOUNDIDX.AC_LASTSHOT, false);
            StopCoroutine("WaitAttack");
            monsterState = MONSTER_STATE.DIE;

            if (Random.Range(0, 2) == 0)
            {
                this.GetComponent<Animation>().CrossFade("Die", 0.3f);
            }
            else
            {
                this.GetComponent<Animation>().CrossFade("Die", 0.3f);
            }

            // The CharacterController is disabled so the corpse stops colliding.
            CharacterController rigidComp = this.GetComponent<CharacterController>();
            rigidComp.enabled = false;

            if (showTr)
                showTr.gameObject.SetActive(false);

            SetReadyDamageDie();
            // SetDie runs once the Die clip finishes.
            Invoke("SetDie", this.GetComponent<Animation>()["Die"].length);
        }
        else
        {
            // Only the first of consecutive hits saves oldState; repeats replay Hit with a random
            // 0.1–0.5 s blend.
            if (monsterState != MONSTER_STATE.HIT)
            {
                oldState = monsterState;
                this.GetComponent<Animation>().CrossFade("Hit", 0.2f);
            }
            else
            {
                this.GetComponent<Animation>().CrossFadeQueued("Hit", Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
            }

            if ((bool)_params[2] == true)
            {
                GameObject sparkObj = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
                GlobalUtils.InstantiateCheck(sparkObj, (Vector3)_params[0], Quaternion.identity);

            }
            else
                SparkEffectPlay((Vector3)_params[0]);

            monsterState = MONSTER_STATE.HIT;

            EasyFind<SoundManager>.instance.PlaySfx(this.transform, SOUNDIDX.AC_CTADELHIT, false);

            // Damage wakes an attack-capable monster that had not started acting.
            if (actionStart == false && spawnData.attackAble == true)
                actionStart = true;

            Invoke("HitComplete", this.GetComponent<Animation>()["Hit"].length + 0.1f);
        }
    }

    /// <summary>
    /// Accepts a target only while tracing, if it is not the current one and lies beyond 1.6 but
    /// closer than nearst, which is updated by ref, e.g. nearst 5 and dist 3 sets it to 3 and
    /// returns true.
    /// </summary>
    public override bool ChangeTargetNear(int targetIdx, ref float nearst)
    {
        if (monsterState != MONSTER_STATE.TRACE)
            return false;
        if (targetIdx == targetPointIndex)
            return false;

        float dist = distFromAttackPoint(targetIdx);

        if (dist < nearst && dist > 1.6f)
        {
            nearst = dist;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Retargets only while tracing and redirects the agent at once.
    /// </summary>
    public override void ChangTarget(int targetIdx)
    {
        if (monsterState != MONSTER_STATE.TRACE)
            return;

        SetTarget(targetIdx);
        nvAgent.destination = runTargetTr.position;
    }

    public override void OnPlayerDie()
    {
        if (null != nvAgent)
            nvAgent.Stop();

        base.OnPlayerDie();
    }

    /// <summary>
    /// Sets every animation state's speed; a speed of 1 restores RunSpeed, while any other value
    /// becomes the agent speed directly.
    /// </summary>
    public override void OnAnimationSpeed(float speed)
    {
        foreach (AnimationState state in this.GetComponent<Animation>())
        {
            state.speed = speed;
        }
        if (null != nvAgent)
        {
            nvAgent.Resume();
            if (speed == 1f)
                nvAgent.speed = spawnData.RunSpeed;
            else
                nvAgent.speed = speed;
        }
    }

    /// <summary>
    /// Clears the attack flag, fetches the agent if Start has not run, and restores run speed and
    /// raised offset.
    /// </summary>
    protected override void ReSet()
    {
        bCheckAttack = false;
        nearCall = false;

        if (null == nvAgent)
            nvAgent = this.gameObject.GetComponent<NavMeshAgent>() as NavMeshAgent;
        nvAgent.speed = spawnData.RunSpeed;
        nvAgent.baseOffset = spawnData.raiseUp;
    }

    /// <summary>
    /// Parameterless so Invoke can call it by name.
    /// </summary>
    public void SetDie()
    {
        base.SetDie(0.1f);
    }
}
