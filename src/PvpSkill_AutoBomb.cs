/*
 * Drives a summoned bomber that chases the object named "Player" with a NavMeshAgent. It picks a
 * new destination every 0.2 s once it has reached the current one. On trigger contact with a
 * Player-tagged collider it plays Atk01, and the clip's event calls SkillAttackPlay to explode
 * through MonsterManager and then hide. If the duration passes first, OnSkillEnd stops it and
 * hides it.
 */
using UnityEngine;
using System.Collections;

public class PvpSkill_AutoBomb : MonoBehaviour {
	NavMeshAgent nvAgent;
	
	bool isMove;
	
	Transform playerTr;
	GameObject	expEffect;
	
	float damageDistance;
	int damagePower;
	
    void Start()
    {
    }

    void Update()
    {
        if( isMove )
		{
			// Marking arrival here lets CheckTarget set a fresh destination on its next tick.
			if( nvAgent.remainingDistance <= Mathf.Epsilon
				&& nvAgent.pathStatus == NavMeshPathStatus.PathComplete )
			{
				isMove = false;
				GetComponent<Animation>().CrossFade( "Stand" );
			}
		}
    }
	
	/// <summary>
	/// Adds an event 0.5 s before the end of Atk01 that calls SkillAttackPlay. Each call adds
	/// another event, so it must run once per object.
	/// </summary>
	public void InitSkill()
	{
		playerTr = GameObject.Find( "Player" ).transform;
		expEffect = (GameObject)GlobalUtils.CreateInst<GameObject>(
					"Effects/Ball_Explosion/Ball_Explosion2" );
		
		nvAgent = gameObject.GetComponent<NavMeshAgent>();
		
		nvAgent.angularSpeed = 999.0f;	// 회전속도는 중요하지 않다.
	
		AnimationClip ac = GetComponent<Animation>().GetClip( "Atk01" );
		AnimationEvent animev = new AnimationEvent();
		animev.time = ac.length - 0.5f;
		animev.functionName = "SkillAttackPlay";
		ac.AddEvent( animev );
	}
	
	/// <summary>
	/// The agent is disabled while the object is teleported to one unit in front of the opponent
	/// model, then re-enabled so it paths from there. OnSkillEnd is scheduled after dt seconds.
	/// </summary>
	public void SkillStart( float dt, float dist, int pow, float y )
	{
		if( null == playerTr )
		{
			playerTr = GameObject.Find( "Player" ).transform;
		}
		
		if( null == nvAgent )
		{
			nvAgent = gameObject.GetComponent<NavMeshAgent>();

			nvAgent.angularSpeed = 999.0f;	// 회전속도는 중요하지 않다.
		}
		
		nvAgent.enabled = false;
		damageDistance = dist;
		damagePower = pow;
		
		Transform t = EasyFind<PvpEnemyTeam>.instance.pvpModel;
		Vector3 start = t.position + t.forward;
		transform.position = start;
		
		nvAgent.enabled = true;
		
		Invoke( "OnSkillEnd", dt );
		
		StartCoroutine( CheckTarget() );
	}
	
	void OnTriggerEnter( Collider col )
	{
		// The agent is disabled after a hit or after OnSkillEnd, so only the first contact
		// triggers an attack.
		if( !nvAgent.enabled ) { return; }
		
		if( col.tag == "Player" )
		{
			isMove = false;
			GetComponent<Animation>().CrossFade( "Atk01" );
			nvAgent.enabled = false;
			StopAllCoroutines();
			// Cancels the pending OnSkillEnd so the explosion is not followed by the timeout.
			CancelInvoke();
		}
	}
	
	void SkillAttackPlay()
	{
		GameObject.Find( "PlayManager" ).GetComponent<MonsterManager>().
			CallExplosion( expEffect, transform.position, damageDistance, damagePower,
					2, false, 0, false );
		
		Invoke( "SetModelHide", 0.1f );
	}

	IEnumerator CheckTarget()
	{
		while(true)
		{
			yield return new WaitForSeconds( 0.2f );
			
			if( isMove )
			{
				continue;
			}
			
			Vector3 targetPos = playerTr.position;
			// Aims one unit below the player's position.
			targetPos.y -= 1;
			isMove = true;
			
			GetComponent<Animation>().Play( "Run" );
			nvAgent.destination = targetPos;
		}
	}
	
	void OnSkillEnd()
	{
		isMove = false;
		GetComponent<Animation>().CrossFade( "Stand" );
		nvAgent.enabled = false;
		Invoke( "SetModelHide", 1.5f );
		StopAllCoroutines();
	}
		
	void SetModelHide()
	{
		gameObject.SetActive( false );
	}
}
