/*
 * Turns the "Look" transform toward monsters with iTween, always keeping the height of "Front".
 * MonsterCheck polls every 0.5 s during battle: it nudges Look toward the current target, or
 * outside INFINITY picks a random monster when there is none. BattleStart schedules three timed
 * turns toward group start points, and each applies only if no target exists at that time. Attack
 * forces a target, Hit switches target only when none exists or 3 s have passed since the last
 * Attack, and MonsterDie picks a replacement.
 */
using UnityEngine;
using System.Collections;

public class PlayerEye : EasyFind<PlayerEye> {

    /// <summary>
    /// This only gates the polling; the MonsterCheck coroutine keeps looping until GameEnd.
    /// </summary>
    bool isBattle = false;

    public float rotateTime = 0.5f;
    public float group1Time = 3f;
    public float group2Time = 3f;
    public float group3Time = 3f;

    Transform objectHouse;

    Transform targetMonsterTr;
    MonsterManager monsterManager;

    Transform LookTr;
    Transform FrontTr;

    float lastAttackTime = 0;

    void Start()
    {
        objectHouse = GameObject.Find("ObjctHouse").transform;
        LookTr = GameObject.Find("Look").transform;
        FrontTr = GameObject.Find("Front").transform;
        monsterManager = GameObject.Find("PlayManager").GetComponent<MonsterManager>();

        isBattle = false;

        StartCoroutine(MonsterCheck());
    }

    void Update()
    {
    }

    IEnumerator MonsterCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!isBattle)
                continue;

            if (targetMonsterTr)
            {
                float f = Vector3.Distance(targetMonsterTr.position, LookTr.position);
                // The 1-unit threshold avoids restarting the tween for small moves, and the
                // catch-up uses half of rotateTime.
                if(f > 1)
                    iTween.MoveTo(LookTr.gameObject, new Vector3(targetMonsterTr.position.x, FrontTr.position.y, targetMonsterTr.position.z), rotateTime * 0.5f);
            }
            else
            {
                if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
                    continue;

                Transform findMon = monsterManager.GetRandomMonsterTr();
                if (findMon)
                    Hit(findMon);
            }
        }
    }

    public void BattleStart()
    {
        isBattle = true;
        
        Transform g1 = GameObject.Find("GroupStart_1").transform;
        // The three waits run in parallel, each timed from BattleStart. With the default 3 s
        // values they all expire together.
        StartCoroutine(WaitLook(group1Time, g1));
        Transform g2 = GameObject.Find("GroupStart_2").transform;
        StartCoroutine(WaitLook(group2Time, g2));
        Transform g3 = GameObject.Find("GroupStart_3").transform;
        StartCoroutine(WaitLook(group3Time, g3));
    }
    public void BattleStop()
    {
        isBattle = false;
        Transform g1 = GameObject.Find("GroupStart_1").transform;
        LookRotate(g1, 0.5f);

    }
    IEnumerator WaitLook(float t, Transform tr1)
    {
        yield return new WaitForSeconds(t);
        if (null == targetMonsterTr)
        {
            LookRotate(tr1, 1f);
        }
    }

    public void GameEnd()
    {
        StopAllCoroutines();
    }
    public void Attack(Transform target)
    {
        // Repeating the same target is ignored, so its tween is not restarted and its timer is not
        // reset.
        if(targetMonsterTr == target)
            return;

        targetMonsterTr = target;
        iTween.MoveTo(LookTr.gameObject, new Vector3(targetMonsterTr.position.x, FrontTr.position.y, targetMonsterTr.position.z), rotateTime);

        lastAttackTime = Time.time;
    }
    public void Hit(Transform mon)
    {
        if (null == targetMonsterTr)
        {
            targetMonsterTr = mon;
            iTween.MoveTo(LookTr.gameObject, new Vector3(targetMonsterTr.position.x, FrontTr.position.y, targetMonsterTr.position.z), rotateTime);
        }

        // For example, after an Attack at t = 10, Hits before t = 13 keep the attacked target and
        // later Hits take over.
        if (lastAttackTime + 3 < Time.time)
        {
            targetMonsterTr = mon;
            iTween.MoveTo(LookTr.gameObject, new Vector3(targetMonsterTr.position.x, FrontTr.position.y, targetMonsterTr.position.z), rotateTime);
        }
    }
    public void LookRotate(Transform tr, float t)
    {
        // Clearing the target lets MonsterCheck pick a new monster on its next tick and lets
        // pending WaitLook turns apply.
        targetMonsterTr = null;
        iTween.MoveTo(LookTr.gameObject, new Vector3(tr.position.x, FrontTr.position.y, tr.position.z), t);
    }

    public void MonsterDie(Transform mon)
    {
        Transform findMon = monsterManager.GetRandomMonsterTr();
        if(findMon)
        {
            // The target is cleared first so Hit takes the new monster immediately. When no
            // monster remains, the target is cleared only if it is the one that died.
            targetMonsterTr = null;
            Hit(findMon);
        }
        else
        {
            if (targetMonsterTr == mon)
                targetMonsterTr = null;
        } 
    }
}
