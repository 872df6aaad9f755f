/*
 * Summons a helper beside the player that plays Attack1, raises PlayerEvent.DefenceUpRate to the
 * skill power half a second in, and shows an effect fixed in front of the main camera. Init must
 * run before SkillStart to cache PlayerEvent, create that effect and set up the NavMeshAgent. The
 * SkillAction coroutine then runs the helper back and hides it, while SkillOff, scheduled
 * separately, hides the effect and sets the rate back to 0. While enabled it also listens to
 * PlayerEvent.OnSkillCall.
 */
using UnityEngine;
using System.Collections;

public class DefenceUp : MonoBehaviour
{
    private UnityEngine.NavMeshAgent nvAgent;
    private PlayerEvent playerEvent;
    private GameObject eff;
	private int skillPower;

    /// <summary>
    /// Subscribing in OnEnable and removing in OnDisable keeps the static event from holding a
    /// handler for an inactive object.
    /// </summary>
    void OnEnable()
	{
		PlayerEvent.OnSkillCall += DefencePlay;
    }
	
	void OnDisable()
	{
		PlayerEvent.OnSkillCall -= DefencePlay;
    }
    
	void DefencePlay()
	{
		//스킬이 사용될때 호출되는 함수
    }
	
	private void Start()
	{
		//초기화는 호출 시점이 늦다
    }
	
	private void Update()
	{
	}
	
	public void Init()
	{	
		playerEvent = GameObject.FindGameObjectWithTag( "Player" ).GetComponent< PlayerEvent >();

        Transform ui_top = GameObject.Find("Display").transform;
        // Parented to the main camera, one unit forward and turned 90 degrees about x, so it
        // follows the view.
        eff = GlobalUtils.CreateInstObject("Effects/RealisticEffectsPack/DefenceUpEff", "DefenceUpEff", Camera.main.transform);
		eff.transform.localPosition = Vector3.forward;
		eff.transform.localEulerAngles = Vector3.right * 90f;

		nvAgent = gameObject.GetComponent< UnityEngine.NavMeshAgent >();
		if (null == nvAgent)
		{
			nvAgent = gameObject.AddComponent< UnityEngine.NavMeshAgent >();
        }
        nvAgent.angularSpeed = 999f;
        nvAgent.avoidancePriority = 999;
	}
	
	public void SkillStart(float dt, int pow, float y ) {
		nvAgent.enabled = false;
		
		Vector3 sPos, ePos;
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
		transform.LookAt( ePos );
        skillPower = pow;
		
		nvAgent.enabled = true;
        
        StartCoroutine("SkillAction");
		
		// The rate is set 0.5 seconds in and cleared at dt + 0.5, so the boost lasts dt seconds:
		// for dt = 5, from 0.5 to 5.5.
		Invoke( "SkillOff", dt + 0.5f );
    }
    
    IEnumerator SkillAction() {
        GetComponent<Animation>().CrossFade("Attack1");
        GetComponent<Animation>().CrossFadeQueued("Stand");

        yield return new WaitForSeconds(0.5f);

        playerEvent.DefenceUpRate = skillPower;
		eff.SetActive( true );		
        // Return starts once the clip has had its full length plus 0.2 seconds after this point.
        yield return new WaitForSeconds( GetComponent< Animation >()[ "Attack1" ].length + 0.2f );
        ReturnCharacter();
        yield return new WaitForSeconds( 0.3f );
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
        Invoke("HideMode", .5f);
    }

    void HideMode() {
		if(nvAgent.enabled){
			nvAgent.Stop();
		}
		gameObject.SetActive( false );
	}
	
	private void SkillOff() {
		eff.SetActive( false );
        playerEvent.DefenceUpRate = 0;
	}

    public void AttackHit(string attackEffect)
    {        
		
    }

    public void CheckAttack()
    {
        
    }
}
