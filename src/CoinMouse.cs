/*
 * Summons a creature behind the player that, for dt seconds, keeps walking to the nearest coin and
 * picks up coins it touches by sending them GetCoin. Start caches the player, sets up the
 * NavMeshAgent and tints the rat material white. SkillStart places it, runs FindNext every 0.2
 * seconds to pick a destination and CheckPlayerDistance every 0.5 seconds to pull it back to the
 * player, and schedules OnSkillEnd. Update clears isMove on arrival, which is what lets FindNext
 * pick again.
 */
using UnityEngine;
using System.Collections;

public class CoinMouse : MonoBehaviour
{
	private UnityEngine.NavMeshAgent nvAgent;
	private bool isMove, isCoinFind;	
	private Transform playerTr;
	
	// Use this for initialization
	void Start ()
    {
        playerTr = GameObject.Find("Player").transform;
		nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
		if (null == nvAgent)
		{
			nvAgent = gameObject.AddComponent< UnityEngine.NavMeshAgent >();
		}
		nvAgent.angularSpeed = 999f;

		// Without obstacle avoidance the agent does not steer around other agents.
		nvAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
		// Setting sharedMaterial changes the shared material, so every renderer using it turns
		// white too.
		transform.Find("rat").GetComponent< SkinnedMeshRenderer >().sharedMaterial.SetColor("_Color", Color.white);
		gameObject.GetComponent< SphereCollider >().enabled = false;

		nvAgent.avoidancePriority = 99;
		nvAgent.radius = 0.1f;

	}
	void Update()
	{
		if( isMove && nvAgent.remainingDistance <= Mathf.Epsilon)
        {
			if( nvAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathComplete )
            {
                isMove = false;
                GetComponent<Animation>().CrossFade("stand_1");
			}
		}
	}
	public void SkillStart( float dt, float y ) {

		if( null == playerTr )
        {
            playerTr = GameObject.Find( "Player" ).transform;
        }
		if( null == nvAgent )
        {
            nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
            if (null == nvAgent)
            {
                nvAgent = gameObject.AddComponent< UnityEngine.NavMeshAgent >();
            }
            nvAgent.angularSpeed = 999f;
        }

		// Spawns one unit behind the player at height y.
		Vector3 sPos = playerTr.position - playerTr.forward;
        sPos.y = y;
        transform.position = sPos;

		nvAgent.enabled = true;
		GetComponent<Animation>().Play("run_0");

		InvokeRepeating( "FindNext", 0.1f, 0.2f);
        StartCoroutine(CheckPlayerDistance());

		Invoke( "OnSkillEnd", dt );
	}

    IEnumerator CheckPlayerDistance()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            float dist = Vector3.Distance(playerTr.position, transform.position);
            // Beyond 20 units the creature is warped one unit behind the player and one unit below
            // the player's height, with the agent toggled around the move.
            if (dist > 20)
            {
                nvAgent.enabled = false;
                Vector3 sPos = playerTr.position - playerTr.forward;
                sPos.y -= 1;
                transform.position = sPos;
                nvAgent.enabled = true;
                GetComponent<Animation>().Play("run_0");
            }
        }
    }

    private void OnSkillEnd()
    {
        isMove = false;
        GetComponent<Animation>().CrossFade("stand_1");
		nvAgent.enabled = false;
		if(IsInvoking("FindNext"))CancelInvoke("FindNext");
		Invoke("SetModelHide", 1.5f);
	}

	private void SetModelHide()
    {
        gameObject.SetActive( false );
	}

    void FindNext()
    {
        // A walk in progress is never retargeted; only arrival in Update frees it.
        if(isMove)return;

        isCoinFind = false;

        Vector3 targetPos = playerTr.position + (playerTr.forward * 3f);
        targetPos.y -= 1;

		GetComponent<Animation>().CrossFade("run_0");

		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		if( 0 != coins.Length ) {
			float findDist = 100000f;
			for(int i = coins.Length; i > 0; i--) {
				// Only objects tagged Coin whose name is exactly "Coin" are considered.
				if( "Coin" != coins[i - 1].name ) { continue; }

				float dist = Vector3.Distance( coins[i - 1].transform.position, transform.position );
				if(findDist > dist) {
					isCoinFind = true;
                    findDist = dist;
                    targetPos = coins[i - 1].transform.position;
				}
			}
		}

		isMove = true;
		// Set even when no coin matched, so the creature then walks to the point three units ahead
		// of the player.
		nvAgent.destination = targetPos;
	}

	private void OnTriggerEnter( Collider col ) {

		if( "Coin" == col.tag ) {
			// DontRequireReceiver lets a coin without a GetCoin method be touched without an
			// error.
			col.gameObject.SendMessage( "GetCoin", SendMessageOptions.DontRequireReceiver );
		}
    }
}
