using UnityEngine;

public class GogMonsterInfo
{
	//! 몬스터 정적 파라미터 (테이블)
	public GogMonsterBase			m_GogMonsterBase;

	//! 몬스터 레벨 적용 파라미터
	public GogMonsterLevelData		m_GogLevelUpdateData;

	public GogMonsterInfo()
	{
		m_GogMonsterBase = new GogMonsterBase();
		m_GogLevelUpdateData = new GogMonsterLevelData();
	}

	//! 테이블의 기본값에 레벨을 적용한다. 레벨 1 이 기본값이고 레벨마다 체력과 공격력이 10% 씩 오른다.
	public void SetLevel(GogMonsterBase monBase, int level)
	{
		if (level < 1) level = 1;

		m_GogMonsterBase = monBase;
		m_GogLevelUpdateData.Level = level;
		m_GogLevelUpdateData.MaxHP = monBase.MaxHP_notUse + monBase.MaxHP_notUse * (level - 1) / 10;
		m_GogLevelUpdateData.Damage1 = monBase.Damage1_notUse + monBase.Damage1_notUse * (level - 1) / 10;
		m_GogLevelUpdateData.Damage2 = monBase.Damage2_notUse + monBase.Damage2_notUse * (level - 1) / 10;
		m_GogLevelUpdateData.MoveSpeed = monBase.MoveSpeed_notUse;
		m_GogLevelUpdateData.AttackSpeed = monBase.AttackSpeed_notUse;
		m_GogLevelUpdateData.AttackDelay = monBase.AttackDelay_notUse;
	}

	//! 레벨이 적용된 몬스터 데이터
	public class GogMonsterLevelData
	{
		public int		Level;
		public int		MaxHP;				//!< 최대 체력
		public int		Damage1;			//!< 공격력 1
		public int		Damage2;			//!< 공격력 2
		public float	MoveSpeed;			//!< 이동 (구체) 속도
		public float	AttackSpeed;		//!< 공격 속도
		public float	AttackDelay;		//!< 공격 딜레이
	}
}
