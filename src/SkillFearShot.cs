/*
 * Helper skill that, like SkillPoisonShot, writes its power into MatchingTeam.powerUpRate for a
 * timed span without any effect object. SkillStart places the character beside the player and
 * starts the SkillAction coroutine, which sets the rate after 0.5 s, then walks the character back
 * and hides it. SkillOff, invoked dt + 0.5 s after SkillStart, stops the agent and sets the rate
 * to 0.
 */
using UnityEngine;
using System.Collections;

public class SkillFearShot : MonoBehaviour
{
    NavMeshAgent nvAgent;
    PlayerEvent playerEvent;
    int skillPower;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void Init()
    {
        playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
        nvAgent = gameObject.GetComponent<NavMeshAgent>();
        if (null == nvAgent)
        {
            nvAgent = gameObject.AddComponent<NavMeshAgent>();
        }
        nvAgent.angularSpeed = 999f;
        nvAgent.avoidancePriority = 999;
    }

    public void SkillStart(float dt, int pow, float y)
    {
        // Agent off while the transform is set directly, back on before the return walk.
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

        skillPower = pow;
        nvAgent.enabled = true;

        StartCoroutine("SkillAction");
        // Example: dt = 3 keeps the rate set from 0.5 s to 3.5 s.
        Invoke("SkillOff", dt + 0.5f);
    }

    IEnumerator SkillAction()
    {
        GetComponent<Animation>().CrossFade("Attack1");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        yield return new WaitForSeconds(0.5f);
        // powerUpRate is the same field PowerUp and SkillPoisonShot write, so whichever of their
        // SkillOff calls runs sets it to 0 for all of them.
        EasyFind<MatchingTeam>.instance.powerUpRate = skillPower;

        yield return new WaitForSeconds(GetComponent<Animation>()["Attack1"].length + 0.2f);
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
        GetComponent<Animation>().Play("Run");
        Invoke("HideMode", 0.5f);
    }

    /// <summary>
    /// Only deactivates the object; the agent is stopped in SkillOff.
    /// </summary>
    void HideMode()
    {
        gameObject.SetActive(false);
    }

    void SkillOff()
    {
        if (nvAgent.enabled)
            nvAgent.Stop();
        EasyFind<MatchingTeam>.instance.powerUpRate = 0f;
    }


    public void AttackHit(string attackEffect)
    {

    }

    public void CheckAttack()
    {

    }



}
