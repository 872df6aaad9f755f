/*
 * Drives a ranged monster that stays in place and, while its target is within battleDist, repeats
 * a wait-then-attack cycle. CheckMonsterState enters ATTACK and starts WaitAttack, which stands,
 * waits, may show a far-target marker, then calls AttackAnimation. AttackAnimation schedules
 * CheckAttack after the clip, which starts the next WaitAttack while the state is still ATTACK.
 * The marker created in Start is dismissed when a shot lands or the monster dies.
 */
using UnityEngine;
using System.Collections;

class MonsterActor_Human_2 : MonsterActor
{
	/// <summary>
	/// On-screen marker created in Start; it stays null in the lobby or when CreateInstObject
	/// returns nothing.
	/// </summary>
	BTS_FarTarget farTarget;
	void Start()
	{
		if(isLobby)
			return;
		
		Transform tan = GameObject.Find ("Display").transform.Find("Stretch");
		GameObject t = GlobalUtils.CreateInstObject ("Prefab/UI/FarTarget/FarTargetAni", "FarTargetAni", tan);
		if(t)
		{
			farTarget = t.GetComponent<BTS_FarTarget>();
			t.SetActive(false);
		}

		Clear();
	}
	
	void Update()
	{
		if(isLobby)
			return;
		
		if(monsterState == MONSTER_STATE.ATTACK)
		{
			Vector3 lookVec = new Vector3(playerTr.position.x, monsterTr.position.y, playerTr.position.z); //타겟이 있으면 몬스터 회전시에 플레이어 방향으로 바라보는 게 좋음
			transform.LookAt(lookVec);
		}
	}
	
	protected override IEnumerator CheckMonsterState()
	{
		while(nowHP > 0)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(isCheckBreak())
				break;
			
			if(isCheckContinue())
				continue;
			
			float dist = GlobalUtils.CalculDist(runTargetTr, transform);
			
			// Within battleDist it enters ATTACK once and starts the cycle; outside it turns IDLE,
			// and CheckAttack then stops the cycle after the current swing.
			if(spawnData.battleDist >= dist)
			{				
				if(monsterState != MONSTER_STATE.ATTACK && monsterState != MONSTER_STATE.DIE && IsLookAttackAble())
				{
					monsterState = MONSTER_STATE.ATTACK;
					StartCoroutine(WaitAttack(spawnData.AttackDelay));
				}
			}
			else
			{
				monsterState = MONSTER_STATE.IDLE;
			}
		}
	}
	
	public void CheckAttack()
	{
		if(!spawnData.attackAble)
			return;
		
		if(nowHP <= 0)
			return;
		
		if(bCheckAttack)
			return;
		
		// Only the first call per swing continues; AttackAnimation clears the flag again.
		bCheckAttack = true;
		
		if(monsterState != MONSTER_STATE.ATTACK)
			return;

		StartCoroutine(WaitAttack(spawnData.AttackDelay));
	}
	
	IEnumerator WaitAttack(float t, bool bQueue = false)
	{
		GetComponent<Animation>().CrossFade("Stand", 0.1f);
		// A zero or negative delay still waits 0.1 s after the Stand fade starts.
		if(t <= 0)
			t = 0.1f;
		yield return new WaitForSeconds(t);
		if(nowHP > 0)
		{
			// The marker shows only when the monster faces the camera, that is when its forward is
			// within 45° of the reversed camera forward.
			Vector3 cVec = Camera.main.transform.forward * -1.0f;
			Vector3 p = transform.forward;
			float angle = Vector3.Angle(cVec, p);
			if(angle < 45f)
			{
				farTarget.Show(transform);
			}

			AttackAnimation(bQueue);
		}
	}

	protected override void AttackAnimation(bool bQueue, float crossTime = 0f)
	{
		// The clip is always Attack; crossTime is not used and the fade is fixed at 0.2 s.
		string animName = "Attack";
		if(bQueue)
			GetComponent<Animation>().PlayQueued(animName, QueueMode.CompleteOthers);
		else
			GetComponent<Animation>().CrossFade(animName, 0.2f);
		
		
		CallReadyAttack(transform);
		
		bCheckAttack = false;
		Invoke("CheckAttack", GetComponent<Animation>()[animName].length + 0.1f);
	}
	
	/// <summary>
	/// Goes back from HIT to attacking. From IDLE, an attackAble monster gets a battleDist of 1000
	/// so it keeps attacking at any range.
	/// </summary>
	void HitComplete()
	{
		if(nowHP <= 0)
			return;
		
		if(monsterState != MONSTER_STATE.HIT)
			return;
		
		switch(oldState)
		{
		case MONSTER_STATE.ATTACK:
			monsterState = MONSTER_STATE.ATTACK;
			CancelInvoke("CheckAttack");
			StartCoroutine(WaitAttack(0));
			break;
			
		case MONSTER_STATE.IDLE:
			transform.LookAt(runTargetTr);
			if(spawnData.attackAble)
			{
				spawnData.battleDist = 1000f;
				monsterState = MONSTER_STATE.ATTACK;
				StartCoroutine(WaitAttack(0));
			}
			else	
			{
				monsterState = MONSTER_STATE.IDLE;
				GetComponent<Animation>().CrossFade("Stand", 0.3f);
			}
			break;			
			
		case MONSTER_STATE.HIT:
			monsterState = MONSTER_STATE.ATTACK;
			StartCoroutine(WaitAttack(0));

			break;
		}
	}

	public override void OnDamage(object[] _params)
	{
		if(bPlayerDie)
			return;

		if(nowHP <= 0)
			return;

		int hit = 0;
		// Damage is clamped to nowHP. There is no shield reduction and no hit animation here.
		if(!spawnData.unbeatable && !iceUnbeatable)
		{
			hit = (int)_params[1];
			if(nowHP < hit) hit = nowHP;
			nowHP -= hit;

			if(bBoss)
				monsterMgr.BossDamage(hit);

			StartCoroutine(CreateBloodEffect((Vector3)_params[0]));
		}

		Vector3 pos = transform.Find("DamagePoint").position;
		GameObject Obj = GlobalUtils.InstantiateCheck(DamageUIAni, pos, Quaternion.identity);
		Vector3 camForward = Camera.main.transform.forward;
		camForward.y = 0;
		Obj.transform.rotation = Quaternion.LookRotation(camForward);
		if((bool)_params[2])	//크리티컬효과로 대미지
		{
			Obj.GetComponent<NumAni>().ShowNumAni(hit, 0.5f, Color.red);
		}
		else
			Obj.GetComponent<NumAni>().ShowNumAni(hit, 0.5f, Color.white);

		// A zero hit shows its number only.
		if(hit==0) 
			return;

		if(nowHP <= 0)
		{			
			StopAnimationReset();
			// Death dismisses the marker before the effects play.
			farTarget.Die();
			if((bool)_params[2])//critical
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_BULE_NEEDLE_BIG);
				GlobalUtils.InstantiateCheck(effect, (Vector3)_params[0], Quaternion.identity);
			}
			else
			{
				GameObject effect = monsterMgr.GetComponent<ResourceLoadManager>().GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK_BIG);
				GlobalUtils.InstantiateCheck(effect, (Vector3)_params[0], Quaternion.identity);
			}
			
			EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_LASTSHOT);
			
			monsterState = MONSTER_STATE.DIE;
			GetComponent<Animation>().CrossFade("Die", 0.3f);
			CharacterController cc = GetComponent<CharacterController>();
			cc.enabled = false;

			if(showTr)
				showTr.gameObject.SetActive(false);

			SetReadyDamageDie();
		}
		else
		{
			// Surviving a hit marks the action as started for an attackAble monster.
			if(!actionStart && spawnData.attackAble)
				actionStart = true;			
		}
	}

	public void AttackHit(string attackEffect)
	{
		if(nowHP <= 0)
			return;

		// Dismisses the marker when the shot lands, then deals spawnData.Damage to the player.
		farTarget.Die();
		playerEvent.AttackHit(attackEffect, spawnData.Damage, transform);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_GUARDSHOTGUN);

	}

	/// <summary>
	/// Only the animations change speed; this monster has no agent.
	/// </summary>
	public override void OnAnimationSpeed(float speed)
	{
		foreach (AnimationState state in GetComponent<Animation>()) 
		{
			state.speed = speed;
		}
	}

	protected override void ReSet()
	{
		bCheckAttack = false;
		nearCall = false;
	}
}
