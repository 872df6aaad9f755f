/*
 * Summons a helper ahead of the player that chases the nearest object with the target tag and
 * stops to play Attack1 on contact, using the same search, contact test and timeout as AutoBomb.
 * Start only looks up an existing NavMeshAgent rather than adding one, picks the target tag by
 * game page and loads an explosion effect. SkillStart places the helper and runs CheckMonster
 * alongside a timed OnSkillEnd; contact cancels both. AttackHit spawns the effect at the helper
 * and hides it 0.1 seconds later.
 */
using UnityEngine;
using System.Collections;

public class DebuSlow : MonoBehaviour
{
	private UnityEngine.NavMeshAgent nvAgent;
	private bool isMove;
    private Transform playerTr;
    private GameObject expEffect;
    private float damageDistance;
    private int damagePower;
    private bool isInfinityMode;

    private string targetTag = "Monster";

	// Use this for initialization
	void Start()
    {
        playerTr = GameObject.Find("Player").transform;
        expEffect = (GameObject)GlobalUtils.CreateInst<GameObject>("Effects/Ball_Explosion/Ball_Explosion2");

		// No agent is added here, so the object must already carry one before angularSpeed is set.
		if( null == nvAgent)
        {
            nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
        }
        nvAgent.angularSpeed = 999f;

		if (StaticObject.GAME_PAGE.PVP == Singleton<StaticObject>.Instance.gamePage)
        {
            targetTag = "PvpCharacter";
        }

        isInfinityMode = GameObject.Find("PlayManager").GetComponent<MonsterManager>().isInfinityMission;
    }

    void Update()
    {
        if (isMove && nvAgent.remainingDistance <= Mathf.Epsilon && nvAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathComplete)
        {
            isMove = false;
            GetComponent<Animation>().CrossFade("Stand");
        }
    }

    /// <summary>
    /// dt is the lifetime before OnSkillEnd, dist and pow are stored with the helper, and y is the
    /// spawn height.
    /// </summary>
    public void SkillStart(float dt, float dist, int pow, float y)
    {
        if (null == playerTr)
        {
            playerTr = GameObject.Find("Player").transform;
        }
        if (null == nvAgent)
        {
            nvAgent = gameObject.GetComponent<UnityEngine.NavMeshAgent>();
            nvAgent.angularSpeed = 999f;
        }

        nvAgent.enabled = false;
        damageDistance = dist;
        damagePower = pow;


		// One unit ahead of the player, three in infinity mode, at height y.
		Vector3 sPos = playerTr.position + playerTr.forward;
        if (isInfinityMode)
        {
            sPos += (playerTr.forward * 2f);
        }
		sPos.y = y;
		transform.position = sPos;

        nvAgent.enabled = true;

		Invoke( "OnSkillEnd", dt );
		StartCoroutine( CheckMonster() );
	}

    private void OnTriggerEnter(Collider col)
    {
        // After contact or timeout the agent is off, so later triggers change nothing.
        if(!nvAgent.enabled)return;
        if (targetTag == col.tag)
        {
            isMove = false;
            GetComponent<Animation>().CrossFade("Attack1");
            nvAgent.enabled = false;
            StopAllCoroutines();
            CancelInvoke();
        }
    }

    IEnumerator CheckMonster( )
    {
        // 찾을때까지 반복합니다.
        while( true )
        {
            yield return new WaitForSeconds( .2f );
            // No retargeting mid-walk; Update clears isMove when the destination is reached.
            if(isMove)continue;

            // Fallback point three units ahead of the player and one lower.
            Vector3 targetPos = playerTr.position + (playerTr.forward * 3f);
            targetPos.y -= 1;
            GameObject[] mons = GameObject.FindGameObjectsWithTag(targetTag);
            if(0 != mons.Length)
            {
                float findDist = 100000f;
                for(int i = mons.Length; i > 0; i--)
                {
                    // These two names are never chased or treated as contact.
                    if (mons[i - 1].name == "Monster_Hang1" || mons[i - 1].name == "Monster_Hang2")
                    {
                        continue;
                    }
                    float dist = Vector3.Distance(mons[i - 1].transform.position, transform.position);
                    CharacterController c1 = mons[i - 1].transform.GetComponent<CharacterController>();
                    CharacterController c2 = transform.GetComponent<CharacterController>();

                    float sumRad = 0f;
					// Contact radius defaults to 0.5 per missing controller, so two bare objects
					// touch within 1.0 unit; contact with any candidate ends the search even if a
					// nearer one comes later.
					sumRad = (c1) ? c1.radius : 0.5f;
					sumRad += (c2) ? c2.radius : 0.5f;

                    if(sumRad > dist)
                    {
                        isMove = false;
                        GetComponent<Animation>().CrossFade("Attack1");
                        nvAgent.enabled = false;
                        StopAllCoroutines();
                        CancelInvoke();
                        yield break;
                    }

                    if(findDist > dist)
                    {
                        findDist = dist;
                        targetPos = mons[i - 1].transform.position;
                    }
                }
            }
            isMove = true;
            // The walk uses run_01, while arrival and timeout return to Stand.
            GetComponent<Animation>().Play("run_01");
            nvAgent.destination = targetPos;
        }
	}

	/// <summary>
	/// Timeout: stops in place, ends the search and hides after 1.5 seconds.
	/// </summary>
	void OnSkillEnd()
    {
        isMove = false;
        GetComponent<Animation>().CrossFade("Stand");
        nvAgent.enabled = false;
        Invoke("SetModelHide", 1.5f);
        StopAllCoroutines();
    }

    private void SetModelHide()
    {
        gameObject.SetActive( false );
    }

    public void AttackHit(string attackEffect)
    {
        // The effect appears where the helper stands when this runs.
        Instantiate(expEffect, transform.position, Quaternion.identity);        
        Invoke("SetModelHide", 0.1f);
    }

    public void CheckAttack()
    {
        
    }
}
