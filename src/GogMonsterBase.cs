using UnityEngine;

public class GogMonsterBase
{
	//! 몬스터 번호
	public int		MonsterSN;
	//! 몬스터 이름
	public string	Name;
	//! 몬스터 리소스 파일
	public string	FileName;
	//! 몬스터 종류 (1: 일반, 2: 보스)
	public int		MonType;
	//! 추격 거리
	public float	BattleDistance;

	public int		MaxHP_notUse;			//!< 기본 체력 (레벨 1)
	public int		Damage1_notUse;			//!< 기본 공격력 1
	public int		Damage2_notUse;			//!< 기본 공격력 2
	public float	MoveSpeed_notUse;		//!< 기본 이동 속도
	public float	AttackSpeed_notUse;		//!< 기본 공격 속도
	public float	AttackDelay_notUse;		//!< 기본 공격 딜레이

	public float	AttackRange;			//!< 공격 범위
	public float	AttackDistance;			//!< 공격 거리
}
