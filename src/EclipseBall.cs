using UnityEngine;
using System.Collections;

//! 보스/몬스터가 쏘는 구체. 플레이어에게 날아가 맞으면 데미지를 주고, 정해진 횟수만큼 맞으면 터진다.
public class EclipseBall : MonoBehaviour
{
	int hp;						//!< 폭발까지 버팀 회수
	int damage;
	string attackEffect;
	bool bAttack = false;
	/// <summary>
	/// Set only by Clear; pooled balls are hidden instead of destroyed.
	/// </summary>
	bool bPool = false;			//!< Clear() 로 다시 쓰는 구체 (끝나면 꺼둔다)

	PlayerEvent playerEvent;

	//! 풀에서 다시 쓰기 전에 상태를 지운다
	public void Clear()
	{
		bPool = true;
		bAttack = false;
		hp = 0;
		// Stops any earlier flight, so a reused ball cannot fire that flight's AttackHit.
		CancelInvoke();
		iTween.Stop(gameObject);
	}

	//! 플레이어를 향해 발사 (speed : 초당 이동 거리)
	public void AttackPlay(int _hp, iTween.EaseType easeType, float speed, int _damage, string _attackEffect)
	{
		hp = _hp;
		damage = _damage;
		attackEffect = _attackEffect;
		bAttack = true;

		gameObject.tag = "EclipseBall";
		playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();

		// The target is where the player is at launch; the ball does not follow.
		Vector3 target = playerEvent.transform.position;
		transform.LookAt(target);

		// Non-positive speed is taken as 1.
		if (speed <= 0f) speed = 1f;
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "speed", speed, "easetype", easeType, "oncomplete", "AttackHit"));
	}

	//! 플레이어에게 도착
	void AttackHit()
	{
		if (!bAttack) return;

		bAttack = false;
		// Against a dead player no damage is dealt, but the ball is still removed.
		if (!playerEvent.isDie())
			playerEvent.AttackHit(attackEffect, damage, transform);

		Remove();
	}

	//! 총에 맞음 : { 위치, 데미지, false }
	void OnDamage(object[] _params)
	{
		if (!bAttack) return;

		// With _hp 3 the third hit explodes the ball; with _hp 0 or less, the first.
		hp--;
		if (hp <= 0)
			Explode();
	}

	//! 스킬에 맞으면 바로 터진다
	void OnSkillDamage(object[] _params)
	{
		if (!bAttack) return;

		hp = 0;
		Explode();
	}

	void Explode()
	{
		bAttack = false;
		// Stops the tween so the arrival callback cannot fire after the ball explodes.
		iTween.Stop(gameObject);
		EasyFind<SoundManager>.instance.PlaySfx(transform, SOUNDIDX.AC_FIRE_IMPACT, false);

		GlobalUtils.InstantiateCheck(GlobalUtils.CreateInst<GameObject>("Effects/Ball_Explosion/Ball_Explosion2"), transform.position, Quaternion.identity);

		Remove();
	}

	void Remove()
	{
		if (bPool) gameObject.SetActive(false);
		else Destroy(gameObject);
	}
}
