/*
 * Tracks the live regular monsters and up to two world-boss objects for a stage, and routes
 * damage, animation-speed changes, skill effects, explosions and stage-clear checks to them. Awake
 * loads a monster prefab for each mapped index. Start caches the boss HP widgets and prewarms the
 * object pool with effects and with the monsters of the spawn groups and boss event that match the
 * player's starting path. Monsters join the tracked list through AddCheckMonster and leave it in
 * IsCheckClear or IsCheckClear2; when the list empties, the clear is reported to the world boss if
 * one is set, or else to PlayManager. Boss HP is summed in BossOnComplete once both the warning
 * and camera steps have finished, then lowered by BossDamage or BossRaidDamageToValue, which also
 * drive the boss bar, the danger gauge and the boss coin, while Update closes an open danger
 * gauge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MonsterManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by monster index and sized Spawn.MonsterCount; slot 0 is never filled, and slots
    /// that GetFileNameByIndex does not map stay null.
    /// </summary>
    private GameObject[] monsterPrefabArray = null;
    public GameObject coinPrefab;

    private PlayManager playManager = null;
    private GameObject DamageUIAni = null;

    /// <summary>
    /// BossOnComplete needs both of these flags set, in either order, before the boss battle
    /// starts.
    /// </summary>
    private bool bBossCameraComplete = false;
    private bool bBossWarningComplete = false;

    private UISprite uiBossBar = null;
    private UILabel uiBossValue = null;
    /// <summary>
    /// maxBossHp stays 0 until SetBossHP runs, and GetBossHP uses that to report -1 instead of a
    /// current value.
    /// </summary>
    private int nowBossHp, maxBossHp;
    private Transform BossHPtr = null;

    /// <summary>
    /// When worldBoss2 is set and not IsUntoucherble it is the damage target; otherwise worldBoss
    /// is used.
    /// </summary>
    private GameObject worldBoss = null;
    private GameObject worldBoss2 = null;

    /// <summary>
    /// Tracked live regular monsters; AddCheckMonster refuses duplicates, so each monster is
    /// counted once for clear checks.
    /// </summary>
    private List<MonsterActor> monInstID = new List<MonsterActor>();

    private BossCoin bossCoin = null;
    /// <summary>
    /// Sum of clamped damage from BossDamage since it was last read through GetBossAttackPoint.
    /// </summary>
    private int bossAttackPoint = 0;

    /// <summary>
    /// Set true in Awake and false once boss HP reaches zero in either boss damage method.
    /// </summary>
    private bool alive = false;

    /// <summary>
    /// Public, but Start replaces both gauge fields with the scene's MissionDangerGauge object when
    /// that object is found.
    /// </summary>
    public UISprite dangerGauge;
    public GameObject dangerGaugeObj;
    /// <summary>
    /// Damage needed to empty the danger gauge: half of the boss's max HP, set in SetBossHP.
    /// </summary>
    private int iDagerGauge;

    /// <summary>
    /// Seconds that Update lets an open danger gauge stay up before closing it as timed out.
    /// </summary>
    public float fGaugeCloseTime;

    /// <summary>
    /// Gates both the damage accumulation in the boss damage methods and the close timer in Update.
    /// </summary>
    private bool bOpenDangerGauge = false;
    /// <summary>
    /// Boss damage taken while the gauge is open; reset to 0 each time Update closes the gauge.
    /// </summary>
    private float fDeltaDamage;
    private float deltaTime = 0;

    public bool bReplayAbility = false;
    /// <summary>
    /// Speed handed to each newly registered monster; 1 is normal speed, and a non-once call to
    /// AllMonsterSkillSpeed changes it.
    /// </summary>
    private float bulletSkillSpeed = 1;
    /// <summary>
    /// Earliest time a pending reset may run; a newer timed speed change pushes it later so older
    /// pending resets return early.
    /// </summary>
    private float resetAnimationSpeedTime;
    /// <summary>
    /// When set, CreateCoin drops no coins and IsCheckClear reports each kill to PlayerEye.
    /// </summary>
    public bool isInfinityMission;  // 무한모드 체크
    public void SetWorldBoss(GameObject bossGo)
    {
        worldBoss = bossGo;
    }
    public void SetWorldBoss2(GameObject bossGo)
    {
        worldBoss2 = bossGo;
    }
    /// <summary>
    /// Returns worldBoss2 while it is set and not IsUntoucherble, else worldBoss.
    /// </summary>
    public GogMonsterAct GetWorldBoss()
    { //보스의 안전상태 체크
        if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
            return worldBoss2.GetComponent<GogMonsterAct>();
        else
            return worldBoss.GetComponent<GogMonsterAct>();
    }
    /// <summary>
    /// Read-and-clear: after BossDamage hits of 30 and 20 the first read returns 50 and the next
    /// read returns 0.
    /// </summary>
    public int GetBossAttackPoint
    {
        get
        {
            int result = bossAttackPoint;
            bossAttackPoint = 0;
            return result;
        }
    }

    /// <summary>
    /// -1 means no boss HP has been set yet, which differs from a boss at 0 HP.
    /// </summary>
    public int GetBossHP
    {
        get
        {
            if (maxBossHp == 0)
                return -1;
            else
                return nowBossHp;
        }
    }

    public float BulletSkillSpeed
    {
        get
        {
            return bulletSkillSpeed;
        }
    }
    static Dictionary<string, int> vk;
    /// <summary>
    /// Slot 0 is skipped by the loop, so GetPrefabMonsterObj(0) returns null.
    /// </summary>
    void Awake()
    {
        monsterPrefabArray = new GameObject[Spawn.MonsterCount];

        for (int i = 1; i < Spawn.MonsterCount; i++)
        {
            string itemFileName = GetFileNameByIndex(i);
            if (itemFileName != null)
                monsterPrefabArray[i] = GlobalUtils.CreateInst<GameObject>("Prefab/Monster/" + itemFileName);
        }

        alive = true;
    }

    void Start()
    {
        // PlayManager must sit on the same GameObject; the clear checks and player movement calls
        // go through it.
        playManager = gameObject.GetComponent<PlayManager>();

        bBossCameraComplete = false;
        bBossWarningComplete = false;

        // Scene objects named BossHP, BossBar and BossValue must exist; the boss HP methods write
        // to these widgets without null checks.
        BossHPtr = GameObject.Find("BossHP").transform;
        uiBossBar = GameObject.Find("BossBar").gameObject.GetComponent<UISprite>();
        uiBossValue = GameObject.Find("BossValue").gameObject.GetComponent<UILabel>();
        // Zero max HP keeps GetBossHP at -1 until SetBossHP runs.
        nowBossHp = maxBossHp = 0;
        worldBoss = null;
        worldBoss2 = null;

        DamageUIAni = GlobalUtils.CreateInst<GameObject>("Prefab/UI/NumAni");
        
        // Prewarms the pool with the blood, boss blood and skill effects, parented under this
        // transform.
        GameObject BloodEffect = GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLOOD);
        GetComponent<GameObjectListPool>().PreInstiate(BloodEffect, 5, false, transform);
        GameObject BloodBossEffect = GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BLOOD_BOSS);
        GetComponent<GameObjectListPool>().PreInstiate(BloodBossEffect, 5, false, transform);
        GameObject SkillEffect = GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SKILL);
        GetComponent<GameObjectListPool>().PreInstiate(SkillEffect, 10, false, transform);
        // The player's start path picks which groups to prewarm: startPathNum 2 looks for
        // SpawnGroup_2 and BossEvent_2.
        int requestStart = GameObject.FindGameObjectWithTag("Player").GetComponent<PathMove>().startPathNum;
        GameObject spawnGroup = GameObject.Find("SpawnGroup_" + requestStart.ToString());
        if (spawnGroup)
        {
            for (int i = 0; i < spawnGroup.transform.childCount; i++)
            {
                // Each child must carry a SpawnGroup component; its monster index array and
                // position feed the pool prewarm.
                int[] preMonster = spawnGroup.transform.GetChild(i).GetComponent<SpawnGroup>().GetSpawnMonArr();
                Vector3 spawnPos = spawnGroup.transform.GetChild(i).GetComponent<SpawnGroup>().GetVecPos();

                GetComponent<GameObjectListPool>().PreInstiateMonster(preMonster, spawnPos);
            }
        }

        GameObject bossEvent = GameObject.Find("BossEvent_" + requestStart.ToString());
        if (bossEvent)
        {
            for (int i = 0; i < bossEvent.transform.childCount; i++)
            {
                // Only children named exactly BossSpawn are prewarmed; other children of the boss
                // event are ignored here.
                if (bossEvent.transform.GetChild(i).name.CompareTo("BossSpawn") == 0)
                {
                    int[] preMonster = bossEvent.transform.GetChild(i).GetComponent<BossEvent>().GetSpawnMonArr();
                    Vector3 spawnPos = bossEvent.transform.GetChild(i).GetComponent<BossEvent>().GetVecPos();

                    GetComponent<GameObjectListPool>().PreInstiateMonster(preMonster, spawnPos);
                }
            }

            // The coin case is optional; bossCoin stays null without it, and both damage methods
            // check it before showing the coin.
            Transform trCoinCase = bossEvent.transform.Find("question_coin");
            if (trCoinCase)
                bossCoin = trCoinCase.GetComponent<BossCoin>();
        }

        // The gauge starts hidden; when no MissionDangerGauge exists, dangerGaugeObj stays null
        // and SetBossHP skips the gauge setup.
        dangerGaugeObj = GameObject.Find("MissionDangerGauge");
        if (dangerGaugeObj)
        {
            dangerGauge = dangerGaugeObj.transform.Find("Gauge").GetComponent<UISprite>() as UISprite;
            dangerGaugeObj.SetActive(false);
        }
    }

    /// <summary>
    /// The current bulletSkillSpeed is applied on registration, so a monster that spawns during a
    /// slowdown matches the others.
    /// </summary>
    public void AddCheckMonster(MonsterActor instId)
    {
        if (monInstID.Contains(instId))
            return;
        instId.OnAnimationSpeed(bulletSkillSpeed);
        monInstID.Add(instId);
    }

    /// <summary>
    /// True while any registered monster is still tracked; bosses are not counted.
    /// </summary>
    public bool IsMonAlive()
    {
        if (monInstID.Count > 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Forwards the death to AutoPlay only when a scene object named AutoPlay exists.
    /// </summary>
    public void PreMonsterDie(MonsterActor monAct)
    {
        GameObject goAutoPlay = GameObject.Find("AutoPlay");
        if (goAutoPlay)
            goAutoPlay.GetComponent<AutoPlay>().CallMonsterDie(monAct);
    }

    /// <summary>
    /// Places a coin on the map surface below the monster's coin position; no coin drops in
    /// infinity mode.
    /// </summary>
    public void CreateCoin(MonsterActor act)
    {
        

        if(isInfinityMission == true)
        {
            return;
        }

        // Starting 0.5 above the coin position lets the downward ray hit ground level with that
        // point.
        Vector3 pos = act.GetCoinPos();
        pos.y += 0.5f;

        RaycastHit hit;

        // Casts down up to 100 units against the Map layer only; with no hit, or a hit collider
        // not tagged Map, no coin is created.
        if (Physics.Raycast(pos, -Vector3.up, out hit, 100, 1 << LayerMask.NameToLayer("Map")))
        {
            if (hit.collider.tag == "Map")
            {
                pos.y = hit.point.y;
                GameObject coin = GlobalUtils.InstantiateCheck(coinPrefab, pos, Quaternion.identity) as GameObject;
                coin.name = "Coin";
            }
        }
    }

    /// <summary>
    /// Handles a regular monster's death: adds score, drops it from tracking, then either reports
    /// the stage clear or rebalances the survivors across two target points.
    /// </summary>
    public void IsCheckClear(MonsterActor deadId, int attIdx, int score)
    {
        // Score is added before any tracking check, so it counts even when deadId was never
        // registered.
        playManager.ScoreAdd(score);

        if (isInfinityMission && EasyFind<PlayerEye>.instance)  // 무한모드의 경우
        {
            // 몬스터가 죽었다는 것을 눈에게 알림
            EasyFind<PlayerEye>.instance.MonsterDie(deadId.transform);
        }
        
        
        // 몬스터 매니저에서 살아 있는 몬스터 체크
        if (monInstID.Contains(deadId))
            monInstID.Remove(deadId);
        else
        {
            // Fallback for an untracked deadId: removes entries whose nowHP is exactly 0,
            // iterating backwards so RemoveAt does not skip items.
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i].nowHP == 0)
                    monInstID.RemoveAt(i);
            }
        }

        // 남은 몬스터가 없다면 다음 단계 진행
        if (monInstID.Count == 0)
        {
            monInstID.Clear();

            // With a world boss set, the clear goes to the boss's GogMonsterAct instead of
            // PlayManager.
            if (worldBoss != null)
                worldBoss.GetComponent<GogMonsterAct>().CheckMonsterClear();
            else
                playManager.CheckMonsterClear();
        }
        else // 나머지 몬스터에 대한 처리
        {

            // Counts survivors per targetPointIndex; that index must be 0 or 1, since any other
            // value falls outside this two-slot array and throws.
            int[] targetIndex = new int[2];
            for (int i = monInstID.Count - 1; i >= 0; i--)
                targetIndex[monInstID[i].targetPointIndex] += 1;

            // checkOnOff is 1 when more monsters aim at point 0, else 0; counts {3,1} give 1 and
            // {1,2} give 0.
            int checkOnOff = 0;
            if (targetIndex[0] > targetIndex[1])
                checkOnOff = 1;

            // Rebalances when counts differ by more than 1, when none aim at point 0, or when
            // exactly one aims at point 1; {3,1} and {1,1} rebalance, {2,2} does not.
            if (Mathf.Abs(targetIndex[0] - targetIndex[1]) > 1 || (targetIndex[0] == 0) || (targetIndex[1] == 1))
            {
                MonsterActor backup = null;
                // dist is passed by ref through every ChangeTargetNear call; backup ends as the
                // last monster in the backward loop that returned true.
                float dist = 100;
                bool changeTarget = false;
                for (int i = monInstID.Count - 1; i >= 0; i--)
                {
                    if (monInstID[i].ChangeTargetNear(checkOnOff, ref dist) == true)
                    {
                        changeTarget = true;
                        backup = monInstID[i];
                    }
                }

                // Only that one chosen monster switches its target.
                if (changeTarget == true)
                {
                    if(backup)
                        backup.ChangTarget(checkOnOff);
                }
            }
        }
    }

    /// <summary>
    /// Lighter death handling: no score or PlayerEye notice, the fallback removes nowHP &lt;= 0,
    /// and the clear always goes to PlayManager even when a world boss is set.
    /// </summary>
    public void IsCheckClear2(MonsterActor deadId)
    {
        
        if (monInstID.Contains(deadId))
            monInstID.Remove(deadId);
        else
        {
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i].nowHP <= 0)
                    monInstID.RemoveAt(i);
            }
        }

        if (monInstID.Count == 0)
        {
            playManager.CheckMonsterClear();
            monInstID.Clear();
        }
        else // 나머지 몬스터에 대한 처리
        {
            return;
        }
    }

    /// <summary>
    /// _params[1] must hold a boxed int or the cast throws; the same array goes to the boss, every
    /// tracked monster and every EclipseBall.
    /// </summary>
    public void AllMonsterSkillDamage(object[] _params)
    {
        // 몬스터들에게 스킬 데미지를 모두 입힌다.                
        int damage = (int)_params[1];

        // Only one boss takes the hit, picked by the same worldBoss2-first rule as GetWorldBoss.
        if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
            worldBoss2.SendMessage("OnSkillDamage", _params, SendMessageOptions.DontRequireReceiver);
        else if (worldBoss != null)
            worldBoss.SendMessage("OnSkillDamage", _params, SendMessageOptions.DontRequireReceiver);

        if (monInstID.Count > 0)
        {
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i] == null) continue;

                // Damage is written back before each send so every monster gets the original value
                // even if a receiver changed the shared array.
                _params[1] = damage;
                monInstID[i].gameObject.SendMessage("OnSkillDamage", _params, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Objects tagged EclipseBall also take the skill damage, found by tag on each call.
        GameObject[] eclipseBall = GameObject.FindGameObjectsWithTag("EclipseBall");
        for (int i = 0; i < eclipseBall.Length; i++)
        {
            eclipseBall[i].SendMessage("OnSkillDamage", _params, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sends a new animation speed to both bosses and all tracked monsters; only when once is false
    /// is it stored for monsters registered later.
    /// </summary>
    public void AllMonsterSkillSpeed(float speed, float duration = 0, bool once = true)
    {
        // 일정 시간 동안 모든 몬스터의 에니메이션 속도를 조절한다.                
        if (!once)
            bulletSkillSpeed = speed;
        
        if (worldBoss2)
        {
            worldBoss2.SendMessage("OnAnimationSpeed", speed, SendMessageOptions.DontRequireReceiver);
        }
        if (worldBoss)
        {
            worldBoss.SendMessage("OnAnimationSpeed", speed, SendMessageOptions.DontRequireReceiver);
        }

        if (monInstID.Count > 0)
        {
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i] == null) continue;

                monInstID[i].gameObject.SendMessage("OnAnimationSpeed", speed, SendMessageOptions.DontRequireReceiver);
            }
        }
        
        // A duration of 0 leaves the speed in place; otherwise a reset is scheduled, e.g. a call
        // at time 10 with duration 3 sets the deadline 13 and invokes at 13.1.
        if (duration != 0)
        {
            resetAnimationSpeedTime = Time.time + duration;
            Invoke("ResetAllMonsterSkillSpeed", duration+0.1f);
        }
    }

    /// <summary>
    /// Spawns effect at once on the chosen boss and each tracked monster, then starts a coroutine
    /// that places effect2 on each after 0.5 seconds.
    /// </summary>
    public void SetSkillEffectPositionToAllMonster(GameObject effect, GameObject effect2, float duration)
    {
        if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
        {
            Instantiate(effect, worldBoss2.transform.position, Quaternion.identity);
            StartCoroutine(FallowingEffect(0.5f, effect2, worldBoss2.transform, duration));
        }
        else if (worldBoss != null)
        {
                Instantiate(effect, worldBoss.transform.position, Quaternion.identity);
                StartCoroutine(FallowingEffect(0.5f, effect2, worldBoss.transform, duration));
        }

        if (monInstID.Count > 0)
        {
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i] == null) continue;

                Instantiate(effect, monInstID[i].transform.position, Quaternion.identity);
                StartCoroutine(FallowingEffect(0.5f, effect2, monInstID[i].transform, duration, monInstID[i]));
            }
        }
    }

    /// <summary>
    /// The effect is placed 0.5 units from the target toward the main camera and is not parented,
    /// so it stays put if the target moves.
    /// </summary>
    IEnumerator FallowingEffect(float delay, GameObject effect, Transform monT, float duration, MonsterActor ma = null)
    {
        yield return new WaitForSeconds(delay);
        // 카메라 방향으로 0.5f 이동
        Vector3 directionToCamera = Vector3.Normalize(Camera.main.transform.position - monT.position) * 0.5f;
        GameObject effectObject = Instantiate(effect, monT.position + directionToCamera, Quaternion.identity) as GameObject;

        if (ma != null)
        {
            // Records the effect on the monster so other code can see it; clearing checkEffect
            // there makes this coroutine skip the destroy below.
            ma.checkEffect = effectObject;
        }
        
        // Together with the 0.5 second delay this keeps the effect alive for about duration
        // seconds after the coroutine started.
        yield return new WaitForSeconds(duration - 0.5f);

        if(ma != null)
        {
            if (ma.checkEffect != null)
            {
                Destroy(effectObject);
            }
        }
        else
        {
            Destroy(effectObject);
        }
    }

    /// <summary>
    /// Runs from Invoke; returns early when a newer timed speed change has moved the deadline past
    /// now, e.g. deadline 15 at time 13.1.
    /// </summary>
    void ResetAllMonsterSkillSpeed()
    {
        if (resetAnimationSpeedTime > Time.time)
            return;

        // Restores normal speed for later registrations as well as for every current receiver.
        bulletSkillSpeed = 1;
        
        if (worldBoss2)
        {
            worldBoss2.SendMessage("OnAnimationSpeed", bulletSkillSpeed, SendMessageOptions.DontRequireReceiver);
        }
        if (worldBoss)
        {
            worldBoss.SendMessage("OnAnimationSpeed", bulletSkillSpeed, SendMessageOptions.DontRequireReceiver);
        }

        if (monInstID.Count > 0)
        {
            for (int i = monInstID.Count - 1; i >= 0; i--)
            {
                if (monInstID[i] == null) continue;

                monInstID[i].gameObject.SendMessage("OnAnimationSpeed", bulletSkillSpeed, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Forwards to PlayManager, which must already be cached by Start.
    /// </summary>
    public void PlayerForceStop()
    { //몬스터의 맵 어빌리티로 정지하는것.
        playManager.ForceStop();
    }

    public void PlayerMoveSpeed(float spd)
    {
        playManager.MoveSpeed(spd);
    }


    /// <summary>
    /// Each call marks one of two steps done; once both are done, the team enters battle and boss
    /// HP is summed from every MonsterActor under this path's boss event.
    /// </summary>
    public void BossOnComplete(bool bWarning)
    {
        if (bWarning)
            bBossWarningComplete = true;
        else
            bBossCameraComplete = true;

        if (bBossWarningComplete && bBossCameraComplete)
        {
            EasyFind<MatchingTeam>.instance.SetBattleState(true);

            GameObject bossEvent = GameObject.Find("BossEvent_" + playManager.player.startPathNum.ToString());
            if (bossEvent)
            {
                MonsterActor[] arrMonsterActor = bossEvent.GetComponentsInChildren<MonsterActor>();
                nowBossHp = 0;
                for (int i = 0; i < arrMonsterActor.Length; i++)
                {
                    arrMonsterActor[i].ReadyBattle();
                    // Boss HP is the sum over all actors: maxHP values of 500 and 300 give
                    // SetBossHP(800).
                    nowBossHp += arrMonsterActor[i].spawnData.maxHP;
                }

                SetBossHP(nowBossHp);
            }
        }
    }

    /// <summary>
    /// Sets current and max boss HP to the same value, resets the bar and label, and arms the
    /// danger gauge; negative values are ignored.
    /// </summary>
    public void SetBossHP(int nowhp)
    {
        if (nowhp < 0)
            return;

        nowBossHp = nowhp;
        //BossBar
        BossHPtr.localPosition = new Vector3(787, 500, 0);
        maxBossHp = nowBossHp;
        uiBossBar.fillAmount = 1.0f;
        uiBossValue.text = nowBossHp.ToString() + "/" + nowBossHp.ToString();


        // Infinity and boss raid missions keep the HP bar but skip the danger gauge setup.
        if (Singleton<StaticObject>.Instance.InfinityMission != null || Singleton<StaticObject>.Instance.bossRaidMission != null)
            return;

        if (dangerGaugeObj == null)
            return;

        // Half of max HP, truncated: max 801 gives 400 damage to empty the gauge.
        iDagerGauge = (int)(maxBossHp * 0.5f);   //50% 감소시 


        dangerGauge.fillAmount = 1.0f;
    }

    /// <summary>
    /// Takes a target HP value, not a damage amount, and applies the difference; values below 0 or
    /// above current HP are ignored.
    /// </summary>
    public void BossRaidDamageToValue(int nowHP)
    {// 보스 레이드 모드에서 HP를 동일시 할 경우 데미지를 입히는 방식
        if (nowHP < 0 || nowBossHp < nowHP)
            return;

        // With nowBossHp 800 and nowHP 650, damage is 150 and the bar becomes 650/800, a fill of
        // 0.8125.
        int damage = nowBossHp - nowHP;

        // Damage goes through the chosen boss's WorldBoss_Eclipse component, which that boss must
        // carry; unlike BossDamage, bossAttackPoint is not raised.
        if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
            worldBoss2.GetComponent<WorldBoss_Eclipse>().Damage(damage, false);
        else if(worldBoss != null)
            worldBoss.GetComponent<WorldBoss_Eclipse>().Damage(damage, false);

        nowBossHp -= damage;
        uiBossBar.fillAmount = (float)nowBossHp / (float)maxBossHp;
        uiBossValue.text = nowBossHp.ToString() + "/" + maxBossHp.ToString();

        if (bOpenDangerGauge)
        {
            fDeltaDamage += damage;
            // Fill drops as damage builds: with a threshold of 400, 100 damage gives 0.75, and 400
            // gives 0, which lets Update close the gauge as emptied.
            dangerGauge.fillAmount = 1.0f - fDeltaDamage / iDagerGauge;
        }

        // At zero HP the boss coin appears if one was found and bossAlive turns false.
        if (nowBossHp == 0)
        {
            if (bossCoin)
                bossCoin.ShowCoin();

            alive = false;
        }
    }

    /// <summary>
    /// Lowers the shared boss HP, updates the bar and label, and adds the applied damage to
    /// bossAttackPoint and to the open danger gauge.
    /// </summary>
    public void BossDamage(int damage)
    {
        // Clamps damage to the remaining HP so HP never goes negative: with 50 left, a hit of 80
        // applies 50.
        if (nowBossHp < damage)
            damage = nowBossHp;

        nowBossHp -= damage;
        uiBossBar.fillAmount = (float)nowBossHp / (float)maxBossHp;
        uiBossValue.text = nowBossHp.ToString() + "/" + maxBossHp.ToString();
        bossAttackPoint += damage;

        if (bOpenDangerGauge)
        {
            fDeltaDamage += damage;
            dangerGauge.fillAmount = 1.0f - fDeltaDamage / iDagerGauge;
        }

        if (nowBossHp == 0)
        {
            if (bossCoin)
                bossCoin.ShowCoin();

            alive = false;
        }
    }

    public bool bossAlive()
    {
        return alive;
    }

    /// <summary>
    /// Picks an attack target and returns its weak point; monTr gets the monster's own transform
    /// and is left unchanged when nothing is found.
    /// </summary>
    public Transform GetRandomMonsterTr(ref Transform monTr)
    {
        Transform attMon = null;

        // With a world boss, the first attack-enabled monster in list order is chosen; the boss
        // itself is chosen only when the list is empty, so a non-empty list with none enabled
        // returns null.
        if (worldBoss != null)
        {
            if (monInstID.Count > 0)
            {
                for (int i = 0; i < monInstID.Count; i++)
                {
                    if (monInstID[i].enalbeAIAttack() == true)
                    {
                        monTr = monInstID[i].transform;
                        // The monster needs a direct child named WeakPoint with a WeakPoint
                        // component, or the next line throws.
                        Transform weakPoint = GetChildTr(monInstID[i].transform, "WeakPoint");

                        attMon = weakPoint.GetComponent<WeakPoint>().weakPointTr;
                        break;
                    }
                }
            }
            else
            {
                if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
                    attMon = worldBoss2.GetComponent<GogMonsterAct>().GetAttackTargetTr();
                else
                    attMon = worldBoss.GetComponent<GogMonsterAct>().GetAttackTargetTr();
            }
        }
        else
        {
            // Without a boss, the attack-enabled monster nearest by distfromPlayer wins; distances
            // of 1,000,000 or more are never picked.
            float minDist = 1000000.0f;
            for (int i = 0; i < monInstID.Count; i++)
            {
                if (monInstID[i].enalbeAIAttack() == true)
                {
                    float distance = monInstID[i].distfromPlayer();
                    if (distance < minDist)
                    {
                        monTr = monInstID[i].transform;
                        Transform weakPoint = GetChildTr(monInstID[i].transform, "WeakPoint");

                        attMon = weakPoint.GetComponent<WeakPoint>().weakPointTr;
                        minDist = distance;
                    }
                }
            }
        }

        return attMon;
    }

    /// <summary>
    /// Same choice as the overload above, but returns the monster's own transform instead of its
    /// weak point.
    /// </summary>
    public Transform GetRandomMonsterTr()
    {
        Transform attMon = null;

        if (worldBoss != null)
        {
            if (monInstID.Count > 0)
            {
                for (int i = 0; i < monInstID.Count; i++)
                {
                    if (monInstID[i].enalbeAIAttack() == true)
                    {
                        attMon = monInstID[i].transform;
                        break;
                    }
                }
            }
            else
            {
                if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
                    attMon = worldBoss2.GetComponent<GogMonsterAct>().GetAttackTargetTr();
                else
                    attMon = worldBoss.GetComponent<GogMonsterAct>().GetAttackTargetTr();
            }
        }
        else
        {
            float minDist = 1000000.0f;
            for (int i = 0; i < monInstID.Count; i++)
            {
                if (monInstID[i].enalbeAIAttack() == true)
                {
                    float distance = monInstID[i].distfromPlayer();
                    if (distance < minDist)
                    {
                        attMon = monInstID[i].transform;
                        minDist = distance;
                    }
                }
            }
        }

        return attMon;
    }

    /// <summary>
    /// Searches direct children only and returns the first exact name match, or null.
    /// </summary>
    private Transform GetChildTr(Transform tr, string name)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            if (tr.GetChild(i).name.CompareTo(name) == 0)
            {
                return tr.GetChild(i).transform;
            }
        }

        return null;
    }

    /// <summary>
    /// No bounds check; index 0 and unmapped indices return null.
    /// </summary>
    public GameObject GetPrefabMonsterObj(int monSn)
    {
        return monsterPrefabArray[monSn];
    }

    /// <summary>
    /// Maps a monster index to its prefab file name under Prefab/Monster; indices with no case
    /// return null and get no prefab in Awake.
    /// </summary>
    public string GetFileNameByIndex(int monSn)
    {
        string ret = null;

        switch ((Spawn.MONSTER_INDEX)monSn)
        {
            case Spawn.MONSTER_INDEX.MON_WORKER_1: ret = "Monster_Worker1"; break;
            case Spawn.MONSTER_INDEX.MON_GUARD: ret = "Monster_Guard"; break;
            case Spawn.MONSTER_INDEX.MON_GUARD2: ret = "Monster_Guard2"; break;
            case Spawn.MONSTER_INDEX.MON_GUARD3: ret = "Monster_Guard3"; break;
            case Spawn.MONSTER_INDEX.MON_RAT: ret = "Monster_Rat"; break;
            case Spawn.MONSTER_INDEX.MON_WORKER_2: ret = "Monster_Worker2"; break;
            case Spawn.MONSTER_INDEX.MON_BOMB: ret = "Monster_Bomb1"; break;
            case Spawn.MONSTER_INDEX.MON_STUDENT: ret = "Monster_Student"; break;
            case Spawn.MONSTER_INDEX.MON_BOMB2: ret = "Monster_Bomb2"; break;
            case Spawn.MONSTER_INDEX.MON_BOMB3: ret = "Monster_Bomb3"; break;
            case Spawn.MONSTER_INDEX.MON_SWORD: ret = "Monster_Sword"; break;
            case Spawn.MONSTER_INDEX.MON_DEBU: ret = "Monster_Debu1"; break;
            case Spawn.MONSTER_INDEX.MON_DEBU_2: ret = "Monster_Debu2"; break;
            case Spawn.MONSTER_INDEX.MON_DEBU_3: ret = "Monster_Debu3"; break;
            case Spawn.MONSTER_INDEX.MON_WORKER_HANG1: ret = "Monster_Hang1"; break;
            case Spawn.MONSTER_INDEX.MON_WORKER_HANG2: ret = "Monster_Hang2"; break;
            case Spawn.MONSTER_INDEX.MON_WORKER_CRAWL1: ret = "Monster_Crawl1"; break;
            case Spawn.MONSTER_INDEX.MON_WORKER_CRAWL2: ret = "Monster_Crawl2"; break;
            case Spawn.MONSTER_INDEX.MON_FLEA1: ret = "Monster_Flea1"; break;
            case Spawn.MONSTER_INDEX.MON_FLEA2: ret = "Monster_Flea2"; break;
            case Spawn.MONSTER_INDEX.MON_GARGOYLE: ret = "Monster_Gargoyle"; break;
            case Spawn.MONSTER_INDEX.MON_GARGOYLE2: ret = "Monster_Gargoyle02"; break;
            case Spawn.MONSTER_INDEX.MON_TEACHER: ret = "Monster_Teacher"; break;
            case Spawn.MONSTER_INDEX.MON_FLEA3: ret = "Monster_Flea3"; break;            
            case Spawn.MONSTER_INDEX.MON_CYCLOPS1: ret = "Monster_Cyclops01"; break;
            case Spawn.MONSTER_INDEX.MON_CYCLOPS2: ret = "Monster_Cyclops02"; break;
            case Spawn.MONSTER_INDEX.MON_CYCLOPS3: ret = "Monster_Cyclops03"; break;            
            case Spawn.MONSTER_INDEX.MON_MINIWORM1: ret = "Monster_MiniWorm"; break;
            case Spawn.MONSTER_INDEX.MON_MINIWORM2: ret = "Monster_MiniWorm 1"; break;
            case Spawn.MONSTER_INDEX.MON_TEACHER2: ret = "Monster_Teacher2"; break;
            case Spawn.MONSTER_INDEX.MON_TEACHER3: ret = "Monster_Teacher3"; break;
            case Spawn.MONSTER_INDEX.MON_TEACHER4: ret = "Monster_Teacher4"; break;
            case Spawn.MONSTER_INDEX.MON_RATBOT1: ret = "Monster_Ratbot01"; break;
            case Spawn.MONSTER_INDEX.MON_RATBOT2: ret = "Monster_Ratbot02"; break;
            case Spawn.MONSTER_INDEX.MON_GARGOYLE3: ret = "Monster_Gargoyle03"; break;
            case Spawn.MONSTER_INDEX.MON_GARGOYLE4: ret = "Monster_Gargoyle04"; break;
            case Spawn.MONSTER_INDEX.MON_BOMB4: ret = "Monster_Bomb4"; break;
            case Spawn.MONSTER_INDEX.MON_BOMB5: ret = "Monster_Bomb5"; break;
            case Spawn.MONSTER_INDEX.MON_SWORD2: ret = "Monster_Sword2"; break;

            case Spawn.MONSTER_INDEX.MON_ECLIPSE_A: ret = "Monster_EclipseA"; break;
            case Spawn.MONSTER_INDEX.MON_ECLIPSE_B: ret = "Monster_EclipseB"; break;
            case Spawn.MONSTER_INDEX.MON_ECLIPSE_C: ret = "Monster_EclipseC"; break;
            case Spawn.MONSTER_INDEX.MON_ECLIPSE_D: ret = "Monster_EclipseD"; break;
        }

        return ret;
    }

    /// <summary>
    /// Starts the action of every tracked monster, including ones whose HP has dropped.
    /// </summary>
    public void SetAttackMonsterGroup()
    {
        for (int i = 0; i < monInstID.Count; i++)
        {
            monInstID[i].SetActionStart();
        }
    }

    /// <summary>
    /// Sends plain damage with a zero position and null third value; when worldBoss2 is not usable,
    /// worldBoss must be set.
    /// </summary>
    public void RaidBossDamage(int damage)
    {
        object[] _params = { Vector3.zero, damage, null };

        if (worldBoss2 != null && !worldBoss2.GetComponent<GogMonsterAct>().IsUntoucherble)
            worldBoss2.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
        else
            worldBoss.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Only monsters with HP left are stopped, while both bosses stop whenever they exist,
    /// touchable or not.
    /// </summary>
    public void TutorialStop()
    {
        for (int i = monInstID.Count - 1; i >= 0; i--)
        {
            if (monInstID[i].nowHP > 0)
            {
                monInstID[i].StopBattle();
            }
        }

        if (worldBoss)
        {
            worldBoss.GetComponent<GogMonsterAct>().StopBattle();
        }

        if (worldBoss2)
        {
            worldBoss2.GetComponent<GogMonsterAct>().StopBattle();
        }
    }

    /// <summary>
    /// Mirrors TutorialStop: living monsters and any existing bosses resume.
    /// </summary>
    public void TutorialResume()
    {
        for (int i = monInstID.Count - 1; i >= 0; i--)
        {
            if (monInstID[i].nowHP > 0)
            {
                monInstID[i].ResumeBattle();
            }
        }
        if (worldBoss)
        {
            worldBoss.GetComponent<GogMonsterAct>().ResumeBattle();
        }

        if (worldBoss2)
        {
            worldBoss2.GetComponent<GogMonsterAct>().ResumeBattle();
        }
    }

    /// <summary>
    /// While the danger gauge is open, closes it on the first of three conditions, and each close
    /// resets the timer and accumulated damage.
    /// </summary>
    void Update()
    {
        if (bOpenDangerGauge)
        {
            deltaTime += Time.deltaTime;

            // Timeout is checked first, so if time runs out on the same frame the gauge empties,
            // the boss actors get BossAbilityAction(false).
            if (deltaTime >= fGaugeCloseTime)
            {
                dangerGaugeObj.SetActive(false);
                deltaTime = 0;
                fDeltaDamage = 0;
                bOpenDangerGauge = false;

                GameObject bossEvent = GameObject.Find("BossEvent_" + playManager.player.startPathNum.ToString());
                if (bossEvent)
                {
                    MonsterActor[] arrMonsterActor = bossEvent.GetComponentsInChildren<MonsterActor>();
                    for (int i = 0; i < arrMonsterActor.Length; i++)
                    {
                        arrMonsterActor[i].BossAbilityAction(false);
                    }
                }
            }
            else if (deltaTime < fGaugeCloseTime && dangerGauge.fillAmount <= 0)
            {
                dangerGaugeObj.SetActive(false);
                deltaTime = 0;
                fDeltaDamage = 0;
                bOpenDangerGauge = false;

                GameObject bossEvent = GameObject.Find("BossEvent_" + playManager.player.startPathNum.ToString());
                if (bossEvent)
                {
                    MonsterActor[] arrMonsterActor = bossEvent.GetComponentsInChildren<MonsterActor>();
                    for (int i = 0; i < arrMonsterActor.Length; i++)
                    {
                        arrMonsterActor[i].BossAbilityAction(true);
                    }
                }
            }
            else if (nowBossHp <= 0)
            {   //guage가 남아 있었어도 몬스터다죽였으면.
                dangerGaugeObj.SetActive(false);
                deltaTime = 0;
                fDeltaDamage = 0;
                bOpenDangerGauge = false;
                DisableFarTarget();
            }
        }
    }

    /// <summary>
    /// Needs the BossEvent object for the player's start path to exist; removes every far target
    /// that the boss event's actors still hold.
    /// </summary>
    public void DisableFarTarget()
    {
        GameObject bossEvent = GameObject.Find("BossEvent_" + playManager.player.startPathNum.ToString());
        MonsterActor[] arrMonsterActor = bossEvent.GetComponentsInChildren<MonsterActor>();
        for (int i = 0; i < arrMonsterActor.Length; i++)
        {
            if (arrMonsterActor[i].tFarTarget != null)
                arrMonsterActor[i].tFarTarget.GetComponent<BTS_FarTarget>().ReMoveObject();

        }
    }

    /// <summary>
    /// Runs as a coroutine on this component, so the explosion lives on this manager rather than on
    /// the effect.
    /// </summary>
    public void CallExplosion(GameObject eff, Vector3 pos, float dist, int pow, int type, bool bPreObj = false, float waitT = 0, bool bRemove = false)
    {
        StartCoroutine(ExplosionPlay(eff, pos, dist, pow, type, bPreObj, waitT, bRemove));
    }

    /// <summary>
    /// Shows the effect, optionally waits, then damages everything within dist of pos by collider
    /// tag.
    /// </summary>
    IEnumerator ExplosionPlay(GameObject eff, Vector3 pos, float dist, int pow, int type, bool bPreObj, float waitT, bool bRemove)
    {
        // bPreObj reuses eff itself by moving and activating it; otherwise a copy is spawned when
        // eff is not null, and bRemove destroys whichever is shown 1 second after the wait.
        if( bPreObj == true)
        {
            eff.transform.position = pos;
            eff.transform.localRotation = Quaternion.identity;
            eff.SetActive(true);
            if(bRemove == true)
                Destroy(eff, waitT+1);
        }
        else if (eff)
        {
            GameObject effGo = Instantiate(eff, pos, Quaternion.identity) as GameObject;
            if (bRemove == true)
                Destroy(effGo, waitT + 1);
        }
        if (waitT > 0)
            yield return new WaitForSeconds(waitT);

        // Targets are collected once before the loop, so objects entering the sphere during the
        // 0.3 second waits below are not hit.
        foreach (Collider col in Physics.OverlapSphere(pos, dist))
        {
            if (col.transform == null) continue;

            switch (col.transform.tag)
            {
                case "Monster":
                    {
                        object[] _params = { Vector3.zero, pow, false };
                        col.gameObject.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "ExplosionObject":
                    {
                        // Waits inside the loop, so every collider after an ExplosionObject is hit
                        // 0.3 seconds later per such object; col is checked again in case it was
                        // destroyed during the wait.
                        yield return new WaitForSeconds(0.3f);
                        object[] _params = { Vector3.zero, pow, false };
                        if (col != null)
                            col.gameObject.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "Player":
                    {
                        // Type 1 spares the player and type 2 spares PvpCharacter; the player hit
                        // always goes to PlayManager's player, with this manager as the source.
                        if (type != 1)
                            playManager.player.gameObject.GetComponent<PlayerEvent>().AttackHit("BloodCrash", pow, transform);
                        break;
                    }
                case "PvpCharacter":
                    {
                        if (type != 2)
                        {
                            object[] _params = { Vector3.zero, pow, false };
                            col.gameObject.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        }
                        break;
                    }
                case "Coin":
                    {
                        // Coins inside the blast are collected as if picked up.
                        col.gameObject.SendMessage("GetCoin", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "WormSideBall":
                    {
                        // Finds and caches the worm boss in worldBoss when none is set, and other
                        // methods then treat it as the current world boss.
                        if (!worldBoss)
                            worldBoss = GameObject.Find("Wormdragon").gameObject;

                        // The hit collider's name is passed so the boss can tell which part was
                        // struck.
                        object[] _params = { pos, pow, col.gameObject.name };
                        worldBoss.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "WormMouth":
                    {
                        if (!worldBoss)
                            worldBoss = GameObject.Find("Wormdragon").gameObject;

                        object[] _params = { pos, pow, col.gameObject.name };
                        // Mouth hits use a separate OnDamage2 handler on the same boss.
                        worldBoss.SendMessage("OnDamage2", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "EclipseMask":
                    {
                        // Same lazy lookup, here for the object named eclipse.
                        if (!worldBoss)
                            worldBoss = GameObject.Find("eclipse").gameObject;

                        object[] _params = { pos, pow, col.gameObject.name };
                        worldBoss.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "WorldBoss":
                    {
                        object[] _params = { pos, pow, col.gameObject.name };
                        col.gameObject.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "EclipseBall":
                    {
                        object[] _params = { pos, pow, false };
                        col.gameObject.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "SnakeDragonHead":
                    {
                        // Head hits go to OnDamageHead with no part name, while arm hits pass the
                        // collider name to OnDamage.
                        if (!worldBoss)
                            worldBoss = GameObject.Find("SnakeDragon").gameObject;

                        object[] _params = { pos, pow, false };
                        worldBoss.SendMessage("OnDamageHead", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                case "SnakeDragonArm":
                    {
                        if (!worldBoss)
                            worldBoss = GameObject.Find("SnakeDragon").gameObject;

                        object[] _params = { pos, pow, col.gameObject.name };
                        worldBoss.SendMessage("OnDamage", _params, SendMessageOptions.DontRequireReceiver);
                        break;
                    }

            }
        }

        yield return null;
    }
}
