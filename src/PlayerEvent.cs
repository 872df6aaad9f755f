/*
 * Keeps the player's HP and end-of-game state. Monster attacks and PVP skill damage go through
 * AttackHit, which reduces damage by defence and then shield before subtracting it. At zero HP,
 * Die informs PlayManager and MatchingTeam and raises OnPlayerDie. GameEnd raises the same event
 * for a clear, so listeners stop in both cases. SetMaxHp sets HP and clears both end flags for a
 * new round.
 */
using UnityEngine;
using System.Collections;

// 플레이어(카메라 쪽 본체): 팀 체력, 몬스터의 공격을 받음, 사망과 게임 종료를 알린다.
public class PlayerEvent : MonoBehaviour
{
	public delegate void PlayerDieHandler();
	public static event PlayerDieHandler OnPlayerDie;

	public delegate void SkillCallHandler();
	public static event SkillCallHandler OnSkillCall;

	// 몬스터가 달려드는 좌우 공격 지점
	public Transform AttackPoint0;
	public Transform AttackPoint1;

	public int DefenceUpRate = 0;	// 받는 데미지 감소 %
	public int shieldPower = 0;		// 쉴드가 막는 데미지

	int nowHP;
	bool bDie = false;
	bool bGameEnd = false;
	GameObject hitEffect;

	public int HP
	{
		get { return nowHP; }
	}

	public void SetMaxHp(int hp)
	{
		nowHP = hp;
		bDie = false;
		bGameEnd = false;
	}

	public bool isDie()
	{
		return bDie;
	}

	// 몬스터의 공격
	public void AttackHit(string attackEffect, int damage, Transform attacker)
	{
		if (bDie || bGameEnd)
			return;

		MatchingTeam team = EasyFind<MatchingTeam>.instance;
		if (team && team.isNoDamage)
			return;

		if (DefenceUpRate > 0)
			damage = Mathf.RoundToInt(damage * (100 - Mathf.Min(DefenceUpRate, 100)) * 0.01f);
		if (shieldPower > 0)
			damage = Mathf.Max(0, damage - shieldPower);
		if (damage <= 0)
			return;

		nowHP -= damage;
		if (nowHP < 0)
			nowHP = 0;
		if (team)
			team.PlayerDamage(damage);
		// Die runs once, because later hits return early on bDie.
		if (nowHP == 0)
			Die();
	}

	// PVP 상대의 스킬 데미지
	public void SkillDamage(int damage)
	{
		AttackHit(string.Empty, damage, null);
	}

	void Die()
	{
		bDie = true;
		GameObject playMgr = GameObject.Find("PlayManager");
		playMgr.GetComponent<PlayManager>().SetPlayerFailed();
		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.PlayerDie();

		if (OnPlayerDie != null)
			OnPlayerDie();
	}

	// 보스 처치 등으로 스테이지 클리어: 모두 멈추고 결과로 간다
	public void GameEnd()
	{
		if (bDie || bGameEnd)
			return;
		bGameEnd = true;

		if (EasyFind<MatchingTeam>.instance)
			EasyFind<MatchingTeam>.instance.SetBattleState(false);

		// Raising OnPlayerDie on a clear makes monsters stop just as they would if the player had
		// died.
		if (OnPlayerDie != null)
			OnPlayerDie();
	}

	public void RaidGameEnd()
	{
		GameEnd();
	}

	public void SetHitEffect(GameObject effect)
	{
		hitEffect = effect;
	}

	public void PlayHitEffect()
	{
		if (null == hitEffect)
			return;
		hitEffect.SetActive(false);
		hitEffect.SetActive(true);
		StopCoroutine("HideHitEffect");
		StartCoroutine("HideHitEffect");
	}

	IEnumerator HideHitEffect()
	{
		yield return new WaitForSeconds(1f);
		if (hitEffect)
			hitEffect.SetActive(false);
	}
}
