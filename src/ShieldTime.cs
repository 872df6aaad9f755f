/*
 * Casts a timed shield on the player from a helper character. Init also builds a Skill_Shield UI
 * object under the Display object. SkillStart places the character beside the player and uses
 * Invoke to schedule AttackHit2 halfway through the cast animation and ReturnCharacter just after
 * it ends. AttackHit2 sets PlayerEvent.shieldPower and starts the UI effect, and ShieldOff resets
 * both after the stored duration.
 */
using UnityEngine;

public class ShieldTime : MonoBehaviour
{
    NavMeshAgent nvAgent;
    PlayerEvent playerEvent;
    Skill_Shield shieldEff;

    string targetTag = "Monster";

    float skillDurationTime;
    int shieldPower;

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
        Transform display = GameObject.Find("Display").transform;
        shieldEff = GlobalUtils.CreateInstObject("Prefab/UI/Skill_Shield", "Skill_Shield", display).GetComponent<Skill_Shield>();

    }

    /// <summary>
    /// Example: a 2-second concen clip with dt = 6 turns the shield on at 1 s, starts the walk back
    /// at 2.2 s, hides the character at 2.7 s and drops the shield at 7 s.
    /// </summary>
    public void SkillStart(float dt, int pow, float y)
    {
        // Agent off while the transform is set directly; re-enabled at the end for the return
        // walk.
        nvAgent.enabled = false;
        skillDurationTime = dt;
        shieldPower = pow;
        GetComponent<Animation>().CrossFade("concen");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        float skillMainAniTime = GetComponent<Animation>()["concen"].length;
        Invoke("AttackHit2", skillMainAniTime * 0.5f);
        Invoke("ReturnCharacter", skillMainAniTime + 0.2f);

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

        nvAgent.enabled = true;
    }

    void AttackHit2()
    {
        ShieldOn();
        shieldEff.ShieldPlay();
    }

    /// <summary>
    /// Empty; the visible shield effect is played through shieldEff.ShieldPlay instead.
    /// </summary>
    public void ShieldPlay()
    {
    }

    void ReturnCharacter()
    {
        // Same return target as the other helper skills: 2 units behind AttackPoint0 (1 in
        // INFINITY mode), and 1 unit lower.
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

    void HideMode()
    {
        if (nvAgent.enabled)
            nvAgent.Stop();
        gameObject.SetActive(false);
    }

    void ShieldOn()
    {
        shieldEff.ShieldOn(true);
        playerEvent.shieldPower = shieldPower;
        Invoke("ShieldOff", skillDurationTime);
    }

    void ShieldOff()
    {
        shieldEff.ShieldOn(false);
        playerEvent.shieldPower = 0;
    }
}
