/*
 * Drives a summoned attacker that strikes once in front of the player and then leaves. Init caches
 * the player's PlayerEvent, makes sure a NavMeshAgent exists and loads the hit effect once, so it
 * must run before SkillStart. SkillStart places the object near the player's AttackPoint0 at the
 * given height, plays Attack1 followed by Stand, and schedules AttackHit2 and ReturnCharacter with
 * Invoke. ReturnCharacter sends the agent to a point behind the attack point, and HideMode
 * deactivates the object half a second later.
 */
using UnityEngine;


public class AttackDamage : MonoBehaviour {

    string targetTag = "Monster";

    NavMeshAgent nvAgent;
    PlayerEvent playerEvent;

    //damage add
    int skillPower;

    float ground;

    /// <summary>
    /// Created once in Init and reused on every later skill use; it is handed to the damage calls.
    /// </summary>
    GameObject eff;

    void Start ()
    {

    }

    void Update ()
    {

    }

    public void Init()
    {
        playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();

        nvAgent = gameObject.GetComponent<NavMeshAgent>();
        if (null == nvAgent)
            nvAgent = gameObject.AddComponent<NavMeshAgent>();
        // A very high turn rate lets the agent face the return destination almost at once.
        nvAgent.angularSpeed = 999;
        nvAgent.avoidancePriority = 999;

		if (null == eff)
			eff = (GameObject)GlobalUtils.CreateInst<GameObject>("Effects/RealisticEffectsPack/AttackDamageEff");
    }

    public void SkillStart(int pow, bool isAll, float y)
    {
        // The agent is off while the transform is placed directly, so it cannot move the object;
        // it is turned back on after placement.
        nvAgent.enabled = false;

        Vector3 startPos;
        Vector3 endPos;

        // In INFINITY the attacker starts 2 units ahead of the attack point and faces a point 3
        // units ahead; on other pages it starts on the attack point and faces 1 unit ahead.
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
        {
            startPos = playerEvent.AttackPoint0.position + playerEvent.transform.forward * 2;
            endPos = playerEvent.AttackPoint0.position + playerEvent.transform.forward * 3;
        }
        else
        {
            Vector3 playerPos = playerEvent.AttackPoint0.position;
            transform.position = playerPos;
            startPos = playerPos;
            endPos = playerEvent.AttackPoint0.position + playerEvent.transform.forward;
        }

        // Giving both points the same height makes LookAt turn only around the vertical axis.
        endPos.y = y;
        startPos.y = y;
        transform.position = startPos;

        transform.LookAt(endPos);

        skillPower = pow;

        nvAgent.enabled = true;

        GetComponent<Animation>().CrossFade("Attack1");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        // For a 1.0 s Attack1 clip, damage lands at 0.5 s, the return starts at 1.2 s, and
        // HideMode runs at 1.7 s.
        Invoke("ReturnCharacter", GetComponent<Animation>()["Attack1"].length + 0.2f);
        Invoke("AttackHit2",       GetComponent<Animation>()["Attack1"].length * 0.5f);
    }

    void AttackHit2()
    {
        // In PVP the damage goes to the enemy team; otherwise it goes to every monster through the
        // MonsterManager on PlayManager, with the arguments packed into an object array.
        if (StaticObject.GAME_PAGE.PVP == Singleton<StaticObject>.Instance.gamePage)
            EasyFind<PvpEnemyTeam>.instance.SkillDamage(Vector3.zero, skillPower, false, eff);
        else
            GameObject.Find("PlayManager").GetComponent<MonsterManager>().AllMonsterSkillDamage(new object[] { Vector3.zero, skillPower, false, eff });
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT, false);
    }


    public void AttackHit(string attackEffect)
    {
        
    }
    public void CheckAttack()
    {


    }
    void ReturnCharacter()
    {
        // Two units behind the attack point along its forward axis; INFINITY adds one unit
        // forward, which leaves it one unit behind. The point is then lowered by one before it is
        // used.
        Vector3 returnPos = playerEvent.AttackPoint0.position - playerEvent.AttackPoint0.forward * 2;
        if(StaticObject.GAME_PAGE.INFINITY == Singleton<StaticObject>.Instance.gamePage)
            returnPos += playerEvent.AttackPoint0.forward;

        returnPos.y--;
        transform.LookAt(returnPos);
        nvAgent.destination = returnPos;

        GetComponent<Animation>().Play("Run");

        Invoke("HideMode", 0.5f);
    }

    void HideMode()
    {
        // The agent is stopped only while enabled; deactivating the object follows in either case.
        if(nvAgent.enabled)
            nvAgent.Stop();

        gameObject.SetActive(false);
    }
}
