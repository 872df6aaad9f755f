/*
 * Summons a helper beside the player that plays Attack1, turns on a slow-motion state for enemies
 * halfway through the clip, then runs back and hides. Init must run before SkillStart, since it
 * caches PlayerEvent, the outline material and the NavMeshAgent. SkillStart schedules AttackHit2
 * at half the clip length and ReturnCharacter just after the clip; AttackHit2 sets
 * MatchingTeam.isBulletTime, slows enemies through PvpEnemyTeam on the PVP page or MonsterManager
 * elsewhere, and schedules BulletEnd to undo it after slow_t seconds. The outline colour is red
 * while the slow is on and black otherwise.
 */
using UnityEngine;

public class BulletTime : MonoBehaviour
{
	private UnityEngine.NavMeshAgent nvAgent;
    private PlayerEvent playerEvent;
    private GameObject slow_wall;
    private float slow_t;
	private Material outLineMat;

	private string targetTag = "Monster";

	private void Start()
	{
	}

    private void Update()
	{
	}

	public void Init()
	{
		playerEvent = GameObject.FindGameObjectWithTag( "Player" ).GetComponent< PlayerEvent >();
		slow_wall = EasyFind<MatchingTeam >.instance.WallVision;
		outLineMat = (Material)GlobalUtils.CreateInst<Material>("Effects/SkillMat/MatCap_Plain_Additive");
		outLineMat.SetColor( "_Color", Color.black );

		nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
		if (null == nvAgent)
		{
			nvAgent = gameObject.AddComponent< UnityEngine.NavMeshAgent >();
		}
		nvAgent.angularSpeed = 999f;
		nvAgent.avoidancePriority = 999;
	}

    public void SkillStart(float durationT, float y)
    {
        nvAgent.enabled = false;

        Vector3 sPos, ePos;
		// On the infinity page the helper starts two units ahead and faces a point three units
		// ahead; elsewhere it starts at AttackPoint0 and faces one unit forward. Both points get
		// height y so it turns level.
		if (StaticObject.GAME_PAGE.INFINITY == Singleton<StaticObject>.Instance.gamePage)
        {
            sPos = playerEvent.AttackPoint0.position + (playerEvent.transform.forward * 2f);
            ePos = playerEvent.AttackPoint0.position + (playerEvent.transform.forward * 3f);
        }
        else
        {
            Vector3 pos = playerEvent.AttackPoint0.position;
            transform.position = pos;

            sPos = pos;
            ePos = playerEvent.AttackPoint0.position + playerEvent.transform.forward;
        }
        ePos.y = y;
        sPos.y = y;
        transform.position = sPos;
        transform.LookAt(ePos);
        slow_t = durationT;

        nvAgent.enabled = true;
        GetComponent<Animation>().CrossFade("Attack1");
        GetComponent<Animation>().CrossFadeQueued("Stand");
        // With a 1.0 second Attack1, the slow starts at 0.5 seconds and the return run at 1.2
        // seconds.
        Invoke("ReturnCharacter", GetComponent< Animation >()["Attack1"].length + 0.2f);
        Invoke("AttackHit2", GetComponent< Animation >()["Attack1"].length * 0.5f);
    }

    void AttackHit2()
    {
        EasyFind<MatchingTeam >.instance.isBulletTime = true;
        if (StaticObject.GAME_PAGE.PVP == Singleton<StaticObject>.Instance.gamePage)
        {
            outLineMat.SetColor( "_Color", Color.red );
            EasyFind<PvpEnemyTeam >.instance.SetShotSpeed();
        }
        else
        {
            outLineMat.SetColor( "_Color", Color.red );
            // Speed is the inverse of bulletTimeSpeed: a value of 4 runs monsters at 0.25 for
            // slow_t seconds.
            GameObject.Find( "PlayManager" ).GetComponent< MonsterManager >().AllMonsterSkillSpeed(1f / EasyFind<MatchingTeam >.instance.bulletTimeSpeed, slow_t, false);
        }
		Invoke( "BulletEnd", slow_t);
    }

    public void AttackHit(string attackEffect)
    {
    }

    public void CheckAttack()
    {
    }

    private void BulletEnd()
    {
        EasyFind<MatchingTeam >.instance.isBulletTime = false;
		if (StaticObject.GAME_PAGE.PVP == Singleton<StaticObject>.Instance.gamePage)
        {
            EasyFind<PvpEnemyTeam >.instance.InitShotSpeed();
            outLineMat.SetColor( "_Color", Color.black );
        }
        else
        {
            // Speed 1 with a zero duration restores normal monster speed.
            GameObject.Find( "PlayManager" ).GetComponent< MonsterManager >().AllMonsterSkillSpeed(1f, 0f, false);
            outLineMat.SetColor( "_Color", Color.black );
        }
    }

	void ReturnCharacter()
    {
        // Target is two units behind AttackPoint0, one in infinity mode, and one unit lower.
        Vector3 sPos = playerEvent.AttackPoint0.position - (playerEvent.AttackPoint0.forward * 2f);
		if (StaticObject.GAME_PAGE.INFINITY == Singleton<StaticObject>.Instance.gamePage)
        {
            sPos += playerEvent.AttackPoint0.forward;
        }
        sPos.y -= 1;
        transform.LookAt(sPos);
        nvAgent.destination = sPos;
        GetComponent<Animation>().Play("Run");
        // Hides half a second after the run starts, whether or not the destination was reached.
        Invoke("HideMode", .5f);
    }

    private void HideMode()
    {
        nvAgent.enabled = false;
        gameObject.SetActive(false);
    }
}
