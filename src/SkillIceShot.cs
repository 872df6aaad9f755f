/*
 * Fires a freezing projectile from a helper character. Init finds the MonsterManager on
 * PlayManager and builds one FrozenMineBall, initialised and hidden, which every cast reuses.
 * SkillStart places the character beside the player, stores the duration and starts the
 * SkillAction coroutine. After 0.5 s the coroutine launches the ball at a random monster, then
 * walks the character back and hides it. No timed SkillOff is scheduled here; the duration goes to
 * the ball's ShotPlay.
 */
using UnityEngine;
using System.Collections;

public class SkillIceShot : MonoBehaviour
{
    NavMeshAgent nvAgent;
    PlayerEvent playerEvent;
    MonsterManager monsterManager;

    float skillTime;
    GameObject shotBall;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void Init()
    {
        monsterManager = GameObject.Find("PlayManager").GetComponent<MonsterManager>();
        playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
        shotBall = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/FrozenMineBall", "ShotBall", null);
        shotBall.GetComponent<FrozenMineCore>().Init();
        shotBall.SetActive(false);
        nvAgent = gameObject.GetComponent<NavMeshAgent>();
        if (null == nvAgent)
        {
            nvAgent = gameObject.AddComponent<NavMeshAgent>();
        }
        nvAgent.angularSpeed = 999f;
        nvAgent.avoidancePriority = 999;
    }

    /// <summary>
    /// Takes only a duration and height; this skill uses no power value.
    /// </summary>
    public void SkillStart(float dt, float y)
    {
        nvAgent.enabled = false;

        Vector3 temp;
        Vector3 tempForward;

        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
        {
            temp = playerEvent.AttackPoint0.position + playerEvent.transform.forward * 2f;
            tempForward = playerEvent.AttackPoint0.position + playerEvent.transform.forward * 3;
        }
        else
        {
            temp = playerEvent.AttackPoint0.position;
            transform.position = temp;
            tempForward = playerEvent.AttackPoint0.position + playerEvent.transform.forward;
        }

        tempForward.y = y;
        temp.y = y;

        transform.position = temp;
        transform.LookAt(tempForward);

        skillTime = dt;
        nvAgent.enabled = true;

        StartCoroutine("SkillAction");
    }

    IEnumerator SkillAction()
    {
        GetComponent<Animation>().CrossFade("Attack2");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        yield return new WaitForSeconds(0.5f);

        // The ball starts 1 unit above the character's position.
        Vector3 startPos = transform.position;
        startPos.y += 1;
        shotBall.transform.position = startPos;
        shotBall.SetActive(true);
        Transform monTr = null;
        // The monster transform is the return value; monTr is passed by ref and not read
        // afterward.
        Transform target = monsterManager.GetRandomMonsterTr(ref monTr);
        Vector3 moveTo = transform.position;

        // With no monster returned, the ball flies to a point 10 units straight ahead, e.g. from
        // (0, 0, 0) facing +z to (0, 0, 10).
        if (null == target)
        {
            moveTo += transform.forward * 10f;
        }
        else
        {
            moveTo = target.position;
        }

        // skillTime, the dt given to SkillStart, is forwarded as ShotPlay's second argument.
        shotBall.GetComponent<FrozenMineCore>().ShotPlay(moveTo, skillTime, 5f);

        yield return new WaitForSeconds(GetComponent<Animation>()["Attack2"].length + 0.2f);
        ReturnCharacter();
        yield return new WaitForSeconds(0.3f);
    }

    void ReturnCharacter()
    {
        Vector3 temp = playerEvent.AttackPoint0.position - playerEvent.AttackPoint0.forward * 2f;
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
        {
            temp += playerEvent.AttackPoint0.forward;
        }
        temp.y -= 1;
        transform.LookAt(temp);
        nvAgent.destination = temp;
        // Uses the Walk2 clip for the return, where the other helper skills use Run.
        GetComponent<Animation>().Play("Walk2");
        Invoke("HideMode", 0.5f);
    }

    void HideMode()
    {
        if (nvAgent.enabled)
            nvAgent.Stop();
        gameObject.SetActive(false);
    }

    void SkillOff()
    {

    }


    public void AttackHit(string attackEffect)
    {

    }

    public void CheckAttack()
    {

    }



}
