using UnityEngine;
using System.Collections;

//! 보스의 "Point4" / "Point8" / "Point16" 에 붙어서, 자식 위치들에서 구체를 만들어 플레이어에게 쏜다.
public class EclipseBallPattern : MonoBehaviour
{
	const string BLUEBALL_PATH = "Effects/RealisticEffectsPack/ElectronicBall";
	const string PURPLEBALL_PATH = "Effects/effect_1/Eclipes_Ball";

	public int blueHp = 1;				//!< 파란 구체 : 한번 맞으면 터진다
	public int purpleHp = 3;			//!< 보라 구체 : 세번 맞아야 터진다
	public float ballSpeed = 6f;		//!< 구체 이동 속도
	public float spreadTime = 1f;		//!< 패턴2 : 퍼져나가는 시간

	BALLSHAPE shape = BALLSHAPE.BLUEBALL;

	public void Init(BALLSHAPE _shape)
	{
		shape = _shape;
	}

	//! 모든 위치에서 한번에 발사
	public void Attack(int damage, string attackEffect = "")
	{
		for (int i = 0; i < PointCount(); ++i)
			Fire(GetPoint(i).position, damage, attackEffect);
	}

	//! idx 번째 위치에서 하나 발사
	public void RandAttack(int idx, int damage)
	{
		Fire(GetPoint(idx).position, damage, string.Empty);
	}

	//! 패턴2 : 구체들이 보스 주위로 dist 만큼 퍼진 뒤 플레이어에게 날아간다
	public void Attack2(float dist, int damage)
	{
		for (int i = 0; i < PointCount(); ++i)
			StartCoroutine(SpreadFire(GetPoint(i).position, dist, damage));
	}

	public void RandAttack2(int idx, float dist, int damage)
	{
		StartCoroutine(SpreadFire(GetPoint(idx).position, dist, damage));
	}

	int PointCount()
	{
		return Mathf.Max(1, transform.childCount);
	}

	//! 자식이 없으면 자기 위치
	Transform GetPoint(int idx)
	{
		if (transform.childCount == 0) return transform;
		return transform.GetChild(idx % transform.childCount);
	}

	EclipseBall CreateBall(Vector3 pos)
	{
		GameObject prefab = GlobalUtils.CreateInst<GameObject>(shape == BALLSHAPE.BLUEBALL ? BLUEBALL_PATH : PURPLEBALL_PATH);
		GameObject go = GlobalUtils.InstantiateCheck(prefab, pos, Quaternion.identity);
		go.name = "EclipseBall";
		return go.GetComponent<EclipseBall>();
	}

	void Fire(Vector3 pos, int damage, string attackEffect)
	{
		int hp = shape == BALLSHAPE.BLUEBALL ? blueHp : purpleHp;
		CreateBall(pos).AttackPlay(hp, iTween.EaseType.linear, ballSpeed, damage, attackEffect);
	}

	IEnumerator SpreadFire(Vector3 pos, float dist, int damage)
	{
		EclipseBall ball = CreateBall(pos);

		Vector3 dir = pos - transform.position;
		dir.y = 0f;
		if (dir == Vector3.zero) dir = transform.forward;
		iTween.MoveTo(ball.gameObject, iTween.Hash("position", transform.position + dir.normalized * dist, "time", spreadTime, "easetype", iTween.EaseType.easeOutSine));

		yield return new WaitForSeconds(spreadTime);

		if (ball)
		{
			int hp = shape == BALLSHAPE.BLUEBALL ? blueHp : purpleHp;
			ball.AttackPlay(hp, iTween.EaseType.easeInQuad, ballSpeed, damage, "ShotCrash");
		}
	}
}
