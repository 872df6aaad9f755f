/*
 * Summons a helper beside the player that plays Attack02 and, half a second in, strikes every
 * enemy at once before running back and hiding. Init must run first to cache MonsterManager and
 * PlayerEvent, load the two effect prefabs and set up the NavMeshAgent. On the PVP page the hit
 * goes through PvpEnemyTeam.SkillDamage; elsewhere MonsterManager nearly freezes all monsters for
 * skillTime, damages them and places effects on them.
 */
using UnityEngine;
using System.Collections;

public class ElectricShock : MonoBehaviour
{
    private UnityEngine.NavMeshAgent nvAgent;
    private PlayerEvent playerEvent;
    private MonsterManager monsterManager;
    private float skillTime;
    private GameObject effect;
    private GameObject lightningEffect;

    public void Init()
	{
        monsterManager = GameObject.Find("PlayManager").GetComponent< MonsterManager >();
		playerEvent = GameObject.FindGameObjectWithTag( "Player" ).GetComponent< PlayerEvent >();

        // Resources.Load gives null for a missing asset; the effect check in SkillAction relies on
        // this.
        effect = Resources.Load<GameObject>("Effects/Magical/Lighting_ThunderStrike");
        lightningEffect = Resources.Load<GameObject>("Effects/RealisticEffectsPack/Lightning_ElectricShock2");

		nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
		if (null == nvAgent)
		{
			nvAgent = gameObject.AddComponent< UnityEngine.NavMeshAgent >();
		}
		nvAgent.angularSpeed = 999f;
        nvAgent.avoidancePriority = 999;
	}
	
    public void SkillStart(float dt, float y )
    {        
        nvAgent.enabled = false;

        Vector3 sPos, ePos;
		// Infinity page: start two units ahead facing three units ahead; otherwise start at
		// AttackPoint0 facing one unit forward, both at height y.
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
        skillTime = dt;

        nvAgent.enabled = true;

		StartCoroutine( "SkillAction" );
	}
    
    IEnumerator SkillAction() {
        GetComponent<Animation>().CrossFade("Attack02");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        yield return new WaitForSeconds(0.5f);

        // The same argument array feeds the PVP and monster damage calls.
        object[] _params = {
            Vector3.zero,
            1,
            false,
            effect
        };

		if( StaticObject.GAME_PAGE.PVP == Singleton<StaticObject>.Instance.gamePage ) {
            EasyFind<PvpEnemyTeam >.instance.SkillDamage(_params);
		}
		else {
			// Speed 0.01 holds monsters almost still for skillTime seconds.
			monsterManager.AllMonsterSkillSpeed(0.01f, skillTime, true);
			monsterManager.AllMonsterSkillDamage(_params);
			// Effects are placed only when the strike prefab loaded.
			if(effect != null) {
				monsterManager.SetSkillEffectPositionToAllMonster(effect, lightningEffect, skillTime);
			}


		}
 
        // With a 1.5 second Attack02, the return run begins 2.2 seconds after SkillStart: 0.5
        // before the hit plus 1.7 here.
        yield return new WaitForSeconds(GetComponent<Animation>()["Attack02"].length + 0.2f);
        ReturnCharacter();
        yield return new WaitForSeconds(0.3f);
    }

    void ReturnCharacter() {
        Vector3 sPos = playerEvent.AttackPoint0.position - (playerEvent.AttackPoint0.forward * 2f);
		if (StaticObject.GAME_PAGE.INFINITY == Singleton<StaticObject>.Instance.gamePage)
        {
            sPos += playerEvent.AttackPoint0.forward;
        }
        sPos.y -= 1;
        transform.LookAt(sPos);
        nvAgent.destination = sPos;
        GetComponent<Animation>().Play("Run");
        // Hides half a second into the run, arrived or not.
        Invoke("HideMode", .5f);
    }

    void HideMode() {
		if(nvAgent.enabled){
			nvAgent.Stop();
		}
		gameObject.SetActive( false );
	}
	
	private void SkillOff() {
	}

    public void AttackHit(string attackEffect)
    {
    }

    public void CheckAttack()
    {        
        
    }
}
