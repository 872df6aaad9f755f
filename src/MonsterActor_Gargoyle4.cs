/*
 * Drives a ranged monster through a 0.3-second state coroutine that sorts the target distance into
 * three bands: attack range, battle range and lost. Inside AttackDist it stops the NavMeshAgent
 * and starts an attack if the look check passes. Inside battleDist it chases using a randomly
 * chosen walk clip. Beyond that it stops and idles. An attack plays the attack clip, and one third
 * of a second later fires the next pooled photon shot toward the player and applies damage in the
 * same step, ending the attack 0.1 s after. OnDamage cancels pending attack coroutines, clamps
 * damage to the remaining HP, then either starts the death sequence or records oldState and
 * schedules HitComplete to resume. The bCheckAttack flag and monsterState are shared between these
 * paths, and Update forces IDLE if an attack runs past its expected time.
 */
using System.Collections;
using UnityEngine;

public class MonsterActor_Gargoyle4 : MonsterActor
{
    /// <summary>
    /// Fetched lazily in Start or ReSet; every movement path in this class assumes it is present.
    /// </summary>
    private NavMeshAgent nvAgent;
    private Transform shotEffTr;
    /// <summary>
    /// Ten reusable shot effects parented to this monster, cycled through effIdx so shots are never
    /// instantiated during combat.
    /// </summary>
    private GameObject[] shotEffect;
    private int effIdx = 0;
    /// <summary>
    /// Set when an attack begins and also when HitComplete resumes one; Update measures the attack
    /// timeout from it.
    /// </summary>
    private float checkAttackTime = 0f;
    /// <summary>
    /// Delay read by WaitAttack: CheckAttack sets it to the spawn AttackDelay, and HitComplete sets
    /// it to 0 so a resumed attack fires at once.
    /// </summary>
    private float waitAttackDelay = 0;
    /// <summary>
    /// Name of the clip used both to play the attack and to size the timeout in Update.
    /// </summary>
    private string attackStr = "Attack2";

    void Start()
    {
        // Lobby instances skip all setup, so no agent is fetched and no effect pool is built.
        if (this.isLobby)
        {
            return;
        }

        if (null == this.nvAgent)
        {
            this.nvAgent = this.gameObject.GetComponent<NavMeshAgent>();
        }

        this.nvAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        this.Clear();

        // shotEffTr doubles as the marker that the pool exists; ReSet checks it before touching
        // shotEffect.
        if (null == this.shotEffTr)
        {
            // The shot origin is the "Bone012" transform under the WeakPoint component's
            // weakPointTr.
            this.shotEffTr = this.transform.Find("WeakPoint").GetComponent<WeakPoint>().weakPointTr.Find("Bone012");
            this.shotEffect = new GameObject[10];

            for (int i = 0; i < 10; i++)
            {
                this.shotEffect[i] = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/PhotonShotMobile", "AttEffect", base.transform);
                this.shotEffect[i].GetComponent<EffectSettings>().UseMoveVector = true;
                this.shotEffect[i].SetActive(false);
            }
        }
    }

    void Update()
    {
        if (this.isLobby)
        {
            return;
        }

        if (MonsterActor.MONSTER_STATE.ATTACK == this.monsterState)
        {
            Vector3 lookVec = new Vector3(this.playerTr.position.x, this.monsterTr.position.y, this.playerTr.position.z);
            this.transform.LookAt(lookVec);

            // Timeout example: AttackDelay 0.5 and a 1.2 s clip give 3.7 s, after which
            // bCheckAttack is released and the state falls back to IDLE even if the attack
            // coroutines were stopped.
            if ((Time.time - this.checkAttackTime) > (this.spawnData.AttackDelay + this.GetComponent<Animation>()[this.attackStr].length + 2f))
            {
                this.bCheckAttack = false;
                this.monsterState = MonsterActor.MONSTER_STATE.IDLE;
            }
        }
    }

    /// <summary>
    /// Loops while HP remains; the base checks can end the loop or skip a tick before the distance
    /// is measured.
    /// </summary>
    protected override IEnumerator CheckMonsterState()
    {
        while (this.nowHP > 0)
        {
            yield return new WaitForSeconds(0.3f);

            if (this.isCheckBreak())
            {
                break;
            }

            if (this.isCheckContinue())
            {
                continue;
            }

            float dist = GlobalUtils.CalculDist(this.runTargetTr, base.transform);

            // 공격 범위
            if( dist <= AttackDist)
            {
                // An attack in progress is left alone: the monster neither moves nor retargets
                // while it stays in range.
                if (this.monsterState != MonsterActor.MONSTER_STATE.ATTACK)
                {
                    if (this.IsLookAttackAble())
                    {
                        this.nvAgent.Stop();
                        this.checkAttackTime = Time.time;
                        this.CheckAttack();
                        Vector3 lookVec = new Vector3(this.playerTr.position.x, this.monsterTr.position.y, this.playerTr.position.z);
                        base.transform.LookAt(lookVec);
                    }
                    else
                    {
                        // When the look check fails, the attack range shrinks by 10% per tick (8,
                        // 7.2, 6.48 …), pulling the monster closer; nothing here restores it.
                        this.AttackDist -= this.AttackDist * 0.1f;
                    }
                }

                // Skips the chase and lost-target handling, so the three distance bands never
                // overlap in one tick.
                continue;
            }

            if (dist <= this.spawnData.battleDist)
            {
                // 추적처리
                if (this.monsterState != MonsterActor.MONSTER_STATE.TRACE)
                {
                    this.monsterState = MonsterActor.MONSTER_STATE.TRACE;
                    base.transform.LookAt(this.runTargetTr);
                    // Integer Random.Range excludes its upper bound, so this picks "Walk1" or
                    // "Walk2".
                    int rIdx = Random.Range(1, 3);
                    string walkStr = "Walk" + rIdx;

                    base.GetComponent<Animation>().CrossFade(walkStr, 0.3f);
                }

                //추적 도중에 제자리로 돌아가는 문제가 발생할 경우가 있어서 체크로직을 넣어줌
                if (0.5f > this.nvAgent.velocity.magnitude)
                {
                    // Disabling and re-enabling the agent resets it before the destination is
                    // assigned again below.
                    this.nvAgent.enabled = false;
                    this.nvAgent.enabled = true;
                }

                this.nvAgent.destination = this.runTargetTr.position;
                // Destination is refreshed on every tick, so the chase follows a moving target
                // with up to 0.3 s of lag.
                continue;
            }

            //타겟을 놓침 이동멈춤
            this.nvAgent.Stop();
            this.monsterState = MonsterActor.MONSTER_STATE.IDLE;
        }
    }

    /// <summary>
    /// Deals the given damage to the player and plays the attack sound; it does nothing once this
    /// monster is dead.
    /// </summary>
    public void AttackHit(string attackEffect, int damage)
    {
        if (nowHP <= 0)
        {
            return;
        }

        this.playerEvent.AttackHit(attackEffect, damage, base.transform);
        EasyFind<SoundManager>.instance.PlaySfx(base.transform, SOUNDIDX.AC_MONSTERATT, false);
    }

    /// <summary>
    /// Single-entry guard: after it sets bCheckAttack, no new attack starts until CallAttackHit,
    /// the Update timeout or ReSet clears it. An AttackDelay of 0 attacks at once; otherwise the
    /// monster stands while WaitAttack counts down.
    /// </summary>
    public void CheckAttack()
    {
        if (false == this.spawnData.attackAble)
        {
            return;
        }
		
        if (this.nowHP <= 0)
        {
            return;
        }

        if (this.bCheckAttack)
        {
            return;
        }

        this.bCheckAttack = true;
        this.monsterState = MonsterActor.MONSTER_STATE.ATTACK;

        if (this.spawnData.AttackDelay == 0)
        {
            this.AttackAnimation(true, 0);
        }
        else
        {
            base.GetComponent<Animation>().CrossFade("Stand");
            this.waitAttackDelay = this.spawnData.AttackDelay;
            this.StartCoroutine("WaitAttack");
        }
    }

    /// <summary>
    /// After the delay the state is checked again; if something moved it out of ATTACK, the flag is
    /// released and no attack plays.
    /// </summary>
    private IEnumerator WaitAttack()
    {
        yield return new WaitForSeconds(waitAttackDelay);
		
        if (this.monsterState != MonsterActor.MONSTER_STATE.ATTACK)
        {
            this.bCheckAttack = false;
            yield break;
        }
		
        if (this.nowHP > 0)
        {
            this.AttackAnimation(false, 0.3f);
        }
    }

    protected override void AttackAnimation(bool bQueue, float crossTime)
    {
        base.GetComponent<Animation>().CrossFade(this.attackStr, crossTime);
        this.CallReadyAttack(base.transform);
        // Each attack lowers the agent's avoidance priority value by one; NavAvoidancePriority
        // ignores results outside 0–99.
        this.NavAvoidancePriority(-1);
        this.StartCoroutine("CallAttackHit");
    }

    private IEnumerator CallAttackHit()
    {
        // The shot fires one third of a second into the attack clip.
        yield return new WaitForSeconds(0.33333334f);
        // Pre-increment then modulo, so with 10 slots the index runs 1, 2 … 9, 0 and repeats.
        this.effIdx = (++this.effIdx) % this.shotEffect.Length;

        // A still-active instance is switched off first so re-enabling it restarts the effect from
        // the new position.
        if (this.shotEffect[this.effIdx].activeSelf)
        {
            this.shotEffect[this.effIdx].SetActive(false);
        }

        this.shotEffect[this.effIdx].transform.position = this.shotEffTr.position;
        Vector3 targetVec = this.playerEvent.transform.position;
        // Aims half a unit below the player's transform position; the effect moves along the
        // vector from the bone to that point.
        targetVec.y -= 0.5f;
        this.shotEffect[this.effIdx].GetComponent<EffectSettings>().MoveVector = (targetVec - this.shotEffTr.position);
        this.shotEffect[this.effIdx].SetActive(true);
		
        // The shot is already visible, but damage is skipped if the state left ATTACK; the attack
        // flag is then released.
        if (this.monsterState != MonsterActor.MONSTER_STATE.ATTACK)
        {
            this.bCheckAttack = false;
            yield break;
        }

        this.AttackHit(string.Empty, this.spawnData.Damage);

        // The attack ends 0.1 s after damage; if the target is still in range, the next state tick
        // can start another attack.
        yield return new WaitForSeconds(0.1f);
        this.bCheckAttack = false;
        this.monsterState = MonsterActor.MONSTER_STATE.IDLE;
    }

    /// <summary>
    /// Scheduled by OnDamage once the Hit clip ends; only acts while still alive and in HIT, and
    /// resumes according to the state saved before the hit.
    /// </summary>
    private void HitComplete()
    {
        if (nowHP <= 0)
        {
            return;
        }

        if (this.monsterState != MonsterActor.MONSTER_STATE.HIT)
        {
            return;
        }

        if (this.monsterState != MonsterActor.MONSTER_STATE.HIT)
        {
            return;
        }

        switch (this.oldState)
        {
            // A chase interrupted by a hit resumes walking with a freshly chosen walk clip and a
            // resumed agent.
            case MONSTER_STATE.TRACE:
                this.monsterState = MonsterActor.MONSTER_STATE.TRACE;
                int rIdx = Random.Range(1, 3);
                string walkStr = "Walk" + rIdx;

                base.GetComponent<Animation>().CrossFade(walkStr, 0.3f);
                this.nvAgent.Resume();
                break;
            // An interrupted attack restarts through WaitAttack with zero delay, and the timeout
            // clock is reset.
            case MONSTER_STATE.ATTACK:
                this.monsterState = MonsterActor.MONSTER_STATE.ATTACK;
                this.checkAttackTime = Time.time;
                this.waitAttackDelay = 0;
                this.StartCoroutine("WaitAttack");
                break;
            case MONSTER_STATE.IDLE:
                base.transform.LookAt(this.runTargetTr);
                if (this.spawnData.attackAble)
                {
                    // An attack-capable monster hit while idle widens its battle range to 1000, so
                    // it keeps chasing from almost any distance afterwards.
                    this.spawnData.battleDist = 1000f;
                    this.monsterState = MonsterActor.MONSTER_STATE.TRACE;

                    int rMainIdx = Random.Range(1, 3);
                    string mainWalkStr = "Walk" + rMainIdx;

                    base.GetComponent<Animation>().CrossFade(mainWalkStr, 0.3f);
                }
                else
                {
                    this.monsterState = MonsterActor.MONSTER_STATE.IDLE;
                    base.GetComponent<Animation>().CrossFade("Stand", 0.3f);
                }
                break;
            // oldState is HIT when the first recorded hit came during another hit; that case
            // resumes straight into an attack.
            case MONSTER_STATE.HIT:
                this.monsterState = MonsterActor.MONSTER_STATE.ATTACK;
                this.checkAttackTime = Time.time;
                this.waitAttackDelay = 0;
                this.StartCoroutine("WaitAttack");
                break;
        }
    }


    /// <summary>
    /// Applies the change only when the result stays within 0–99; otherwise the priority is left
    /// unchanged.
    /// </summary>
    void NavAvoidancePriority(int add)
    {
        int priority = this.nvAgent.avoidancePriority + add;
        if (priority >= 0 && priority < 100)
        {
            this.nvAgent.avoidancePriority = priority;
        }
    }

    /// <summary>
    /// _params holds [0] hit position (Vector3), [1] damage (int) and [2] a flag that picks the red
    /// number and needle effects over white and spark effects.
    /// </summary>
    public override void OnDamage(object[] _params)
    {
        if (this.bPlayerDie)
        {
            return;
        }

        if (nowHP <= 0)
        {
            return;
        }

        int addHp = 0;
        if ((this.spawnData.unbeatable == false) && (this.iceUnbeatable == false))
        {
            addHp = (int)_params[1];
            
            // Damage is clamped to the remaining HP: with nowHP 30 and damage 50, 30 is
            // subtracted, passed to BossDamage and shown.
            if (this.nowHP < addHp)
            {
                addHp = this.nowHP;
            }

            this.nowHP -= addHp;
            if (this.bBoss)
            {
                this.monsterMgr.BossDamage(addHp);
            }

            this.nvAgent.Stop();

            this.StartCoroutine(this.CreateBloodEffect((Vector3)_params[0], 0.3f));
        }

        // The floating number spawns at the "Bip002/DamagePoint" child and is turned to face the
        // camera's horizontal forward direction.
        Vector3 damagePos = base.transform.Find("Bip002/DamagePoint").position;
        GameObject damageActor = GlobalUtils.InstantiateCheck(this.DamageUIAni, damagePos, Quaternion.identity) as GameObject;
        Vector3 camForward = Camera.main.transform.forward;
        camForward.y = 0;
        damageActor.transform.rotation = Quaternion.LookRotation(camForward);

        if ((bool)_params[2])
        {
            damageActor.GetComponent<NumAni>().ShowNumAni(addHp, 0.5f, Color.red);
        }
        else
        {
            damageActor.GetComponent<NumAni>().ShowNumAni(addHp, 0.5f, Color.white);
        }

        // Pending attack coroutines are cancelled on every hit that passes the guards, including
        // unbeatable hits that deal 0.
        base.StopCoroutine("CallAttackHit");
        base.StopCoroutine("WaitAttack");

        // Zero-damage hits show a 0 and stop here, without any hit reaction or state change.
        if (addHp == 0)
        {
            return;
        }

        if (nowHP <= 0)
        {
            // Death sequence: big impact effect, last-shot sound, DIE state, disabled
            // CharacterController, hidden showTr, then SetDie after the Die clip's length.
            StopAnimationReset();

            if ((bool)_params[2])
            {
                GameObject resObj = this.monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
                GlobalUtils.InstantiateCheck(resObj, (Vector3)_params[0], Quaternion.identity);
            }
            else
            {
                GameObject resObj = this.monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
                GlobalUtils.InstantiateCheck(resObj, (Vector3)_params[0], Quaternion.identity);
            }

            EasyFind<SoundManager>.instance.PlaySfx(base.transform, SOUNDIDX.AC_LASTSHOT, false);

            base.StopCoroutine("WaitAttack");
            this.monsterState = MONSTER_STATE.DIE;

            if (Random.Range(0, 2) == 0)
            {
                base.GetComponent<Animation>().CrossFade("Die", 0.3f);
            }
            else
            {
                base.GetComponent<Animation>().CrossFade("Die", 0.3f);
            }

            CharacterController cont = base.GetComponent<CharacterController>();
            cont.enabled = false;

            if (showTr)
            {
                showTr.gameObject.SetActive(false);
            }


            this.SetReadyDamageDie();
            Invoke("SetDie", base.GetComponent<Animation>()["Die"].length);
            return;
        }

        // oldState is saved only on the first hit of a chain, so repeated hits keep the state from
        // before the chain; later hits re-queue the Hit clip with a random blend.
        if (this.monsterState != MonsterActor.MONSTER_STATE.HIT)
        {
            this.oldState = this.monsterState;
            base.GetComponent<Animation>().CrossFade("Hit", 0.2f);
        }
        else
        {
            base.GetComponent<Animation>().CrossFadeQueued("Hit", Random.Range(0.1f, 0.5f), QueueMode.PlayNow);
        }

        if ((bool)_params[2])
        {
            GameObject resObj = this.monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLUE_NEEDLE);
            GlobalUtils.InstantiateCheck(resObj, (Vector3)_params[0], Quaternion.identity);
        }
        else
        {
            this.SparkEffectPlay((Vector3)_params[0]);
        }

        // Setting HIT after the effects is what lets the scheduled HitComplete act; any other
        // state makes it return.
        this.monsterState = MonsterActor.MONSTER_STATE.HIT;

        EasyFind<SoundManager>.instance.PlaySfx(base.transform, SOUNDIDX.AC_CTADELHIT, false);

        if (this.actionStart == false && this.spawnData.attackAble)
        {
            this.actionStart = true;
        }

        // Each hit schedules its own HitComplete 0.1 s after the Hit clip length; earlier ones
        // that fire once the state has already changed do nothing.
        base.Invoke("HitComplete", (base.GetComponent<Animation>()["Hit"].length + 0.1f));
    }

    /// <summary>
    /// Proposes a switch only while tracing, to a different target point, closer than the caller's
    /// current best and farther than 1.6; on success it lowers nearst so the caller can compare
    /// across candidates.
    /// </summary>
    public override bool ChangeTargetNear(int targetIdx, ref float nearst)
    {
        if (this.monsterState != MonsterActor.MONSTER_STATE.TRACE)
        {
            return false;
        }

        if (targetIdx == this.targetPointIndex)
        {
            return false;
        }

        float targetDist = this.distFromAttackPoint(targetIdx);
        if ((targetDist < nearst) && (targetDist > 1.6f))
        {
            nearst = targetDist;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Retargets only while tracing, sending the agent to the new run target at once.
    /// </summary>
    public override void ChangTarget(int targetIdx)
    {
        if (this.monsterState != MONSTER_STATE.TRACE)
        {
            return;
        }

        this.SetTarget(targetIdx);
        this.nvAgent.destination = this.runTargetTr.position;
    }

    /// <summary>
    /// Halts the agent before base handling when the player dies; the null check covers lobby
    /// instances that never fetched it.
    /// </summary>
    public override void OnPlayerDie()
    {
        if (null != this.nvAgent)
        {
            this.nvAgent.Stop();
        }

        base.OnPlayerDie();
    }

    /// <summary>
    /// Sets every animation state to the given speed; a speed of exactly 1 restores the spawn run
    /// speed, and any other value is used directly as the agent speed.
    /// </summary>
    public override void OnAnimationSpeed(float speed)
    {
        foreach (AnimationState state in base.GetComponent<Animation>())
        {
            state.speed = speed;
        }
	
        if(null != this.nvAgent)
        {
            this.nvAgent.Resume();
            
            if(speed == 1f)
			{
                this.nvAgent.speed = this.spawnData.RunSpeed;
			}
            else
			{
                this.nvAgent.speed = speed;
			}
        }
    }

    /// <summary>
    /// Prepares the monster for reuse: clears the attack and near-call flags, restores run speed
    /// and hover height, and hides any pooled shots.
    /// </summary>
    protected override void ReSet()
    {
        this.bCheckAttack = false;
        this.nearCall = false;

        if (null == this.nvAgent)
        {
            this.nvAgent = base.gameObject.GetComponent<NavMeshAgent>();
        }

        this.nvAgent.speed = this.spawnData.RunSpeed;
        this.nvAgent.baseOffset = spawnData.raiseUp;

        if (this.shotEffTr)
        {
            for (int i = 0; i < 10; i++)
            {
                this.shotEffect[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Invoke target with no arguments that forwards to the base SetDie with a 0.1 delay.
    /// </summary>
    public void SetDie()
    {
        base.SetDie(0.1f);
    }
}
