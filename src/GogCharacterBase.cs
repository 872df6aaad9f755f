using UnityEngine;

/// <summary>
/// Static table data per character. FinalStat scales its percent bonuses against the _base fields
/// and against MaxHP_notUse, so these must hold base values, not final ones.
/// </summary>
public class GogCharacterBase
{
	//! 캐릭터 번호
	public int			CharacterSN;
	//! 캐릭터 이름
	public string		Name;
	//! 캐릭터 리소스 파일
	public string		FileName;
	public int			Rotation;
	//! 캐릭터 애니메이션 스케일 배율
	public float		Scale;
	//! 캐릭터 등급 < 추가
	public int			Star;
	//! 진화 타입 < 추가
	public int			EvolutionType;
	//! 캐릭터 종류 : 부품(Part), 무기(Weapon), 스킬(Skill)
	public CHAR_TYPE	CharacterType;
	//! 상성타입
	public STATUS_TYPE	StatusType;
	// 기본 스탯

	public int MaxHP_notUse;										//!< 최대 체력
	
	//! 메탈 코드 정보. 스핵 방지용으로 사용된다.
	public string	MC;

	public int		AILevel;										//!< AI 레벨
	public float	AISpeed;										//!< AI 속도
	public ATT_TYPE AttType;										//!< 탄 종류
	
	public int		MaxBullet_base;									//!< 양산형 최대 총알수
	public float	ReloadBulletDelay_base;							//!< 양산형 재장전 시간
	
	public int		MaxMagazine;									//!< 최대 장탄수
	
	public int		Power_base;										//!< 양산형 파워
	public float	ShotSpeed_base;									//!< 양산형 발사 속도
	public int		PieceCount;										//!< 한번에 쏘는 총알 개수
	public float	ShotRange;										//!< 사정거리
	public int		PassShot;										//!< 몇개의 적을 관통 하는지
	public TARGET_TYPE TargetType;									//!< 우선순위 타입
	public float	ChargeSpeed_base;								//!< 양산형 부스터 속도( 일정시간 후에 속도 증가 )
	public float	Duration_base;									//!< 양산형 부스터 충전 시간
	

	public string	Info;

	/// <summary>
	/// Field-by-field copy. Strings are shared, which is harmless because they are immutable.
	/// </summary>
	public GogCharacterBase(GogCharacterBase src) 
	{
		CharacterSN = src.CharacterSN;
		Name = src.Name;
		FileName = src.FileName;
		Rotation = src.Rotation;
		Scale = src.Scale;
		Star = src.Star;
		EvolutionType = src.EvolutionType;
		CharacterType = src.CharacterType;
		StatusType = src.StatusType;
		MaxHP_notUse = src.MaxHP_notUse;
		MC = src.MC;
		AILevel = src.AILevel;
		AISpeed = src.AISpeed;
		AttType = src.AttType;
		MaxBullet_base = src.MaxBullet_base;
		ReloadBulletDelay_base = src.ReloadBulletDelay_base;
		MaxMagazine = src.MaxMagazine;
		Power_base = src.Power_base;
		ShotSpeed_base = src.ShotSpeed_base;
		PieceCount = src.PieceCount;
		ShotRange = src.ShotRange;
		PassShot = src.PassShot;
		TargetType = src.TargetType;
		ChargeSpeed_base = src.ChargeSpeed_base;
		Duration_base = src.Duration_base;
		Info = src.Info;
	}

	public GogCharacterBase()
	{
        
	}

	public void SetCharacterBase()
	{
	}

	//! 무기 옵션
	public enum ATT_TYPE
	{
		//! null
		NONE = 0,
		//! 100번대는 일반 공격 타입
		//! 권총( isDelaySkill == false )
		PISTOL = 101,				
		//! 자동소총( isDelaySkill == false, Through == true )
		MACHINE = 102,				
		//! 샷건. ( isDelaySkill == false, isSectorShot == true )
		SHOTGUN = 103,				
		//! 디멘셔 이펙트 타입 미사일( Through == true, DemesionEffectId )
		SPLASH = 104,				
		//! 유도 미사일( Through == true, DamageRange, DamageRate )
		SPLASH2 = 105,				
		//! 개틀링( isDelaySkill == false, isSectorShot == true, Through == true )
		GATLING = 106,	
		//! 벼락( Through == true, PassShot( 최소 지속 시간으로 사용함. 최소 2 ), 폭발은 최소 ( PassShot * 20% or PassShot * 0.2f), ChainDischargeTime, ChainDischargerCount( 최소 300% ( 10 미만이면 10 ) 를 사용 ) )		
		LIGHTING_FISSURE = 107,
		//! 자동 폭발( Through == true, isLinearShot == false, CoolTime, PassShot( 몇초뒤 터질건지 ), FieldBool, FieldAffectTime( 중첩 비율로 사용 ) )
		AUTO_BOMB_Eff = 108,

		//! 200번대는 보조 스킬.
		//! 총알 주지 자. / 발사속도 일정시간 높게 상승
		SHOT_SPD = 201,
		//! 총알 주지 자. / 일정시간 동안 공격력 상승
		SHOT_POW = 202,
		//! 총알 주지 자 / 총 재고량 채우기
		BULLET_CNT = 203,
		//! 일정 시간 발사 속도 조금 상승 / 일정 시간 곱도 없이 몇 초 데미지, 미니언 미만 미사일과 충돌할 시 상단이나 하단으로 이동
		POISIONSHOT = 204,
		//! 3초 동안 200 비율로 데미지를 줌. / 일정시간 동안 보스함의 이동속도를 줄임, 미니언 미만 미사일과 충돌할 시 상단이나 하단으로 이동
		ICESHOT = 205,
		//! 3초 동안 이동 속도 50%로 감소 / 일정시간 동안 마비 시켜서 이동하지 못 하게 한다.
		SLOW = 206,
		//! 4초동안 300 비율로 데미지를 줌 / 일정시간 동안 보스함의 방어력을 줄임, 적 미사일과 충돌할 시 상단이나 하단으로 이동
		DAMAGE = 207,
		//! 체력을 일정비율 회복 / 적의 미사일을 화면 밖으로 밀어낸다.
		HEAL = 208,
		//! 미니언 및 아이템 밀어 내기
		PUSH = 209,
		//! 코인을 2배로 추가 획득한다.
		COIN = 210,
		//! 2초간 건물 교체나 스킬보조 사용 불가/ 팀원의 충전속도를 빠르게 상승
		STURN = 211,
		//! 충돌해서 데미지 한번 막나보다.
		SHIELD = 212,
		//! 시한 폭탄 공격으로 인식되었다.
		AUTOBOMB = 213,
		/// <summary>
		/// ATT_TYPE values are cast straight from server ints in FriendManager and to int in
		/// GetConvertOldChacter, so renumbering a member changes what stored data means.
		/// </summary>
		COOLTIME = 214,
		//! 잠시 동안 방어력 상승.
		DEFENCEUP = 215,
		//! 잠시 동안 무적.
		UNBEATABLE = 216,
		//! 몬스터와 충돌시 감전상태 만들기
		ELECTRICSHOCK = 217,
		//! 몬스터 공격력 약화
		DEBUSLOW = 218,
		//! 몬스터 공포샷
		FEARSHOT = 219,
	}

	//! 캐릭터 종류
	public enum CHAR_TYPE
	{
		//! 부품
		PART = 1,
		//! 무기
		WEAPON = 2,
		//! 스킬
		SKILL = 3
	}

	/// <summary>
	/// Numbering starts at 1, so an unassigned field holds 0, which names no member.
	/// GetConvertOldChacter passes the raw int along.
	/// </summary>
	public enum STATUS_TYPE
	{
		NONE = 1,
        STR=2,//체력- 자기가 선두 체력 약화
        ATT=3,//공격- 적 체력 회복
        SPD=4,//속도- 실드 차단
        SUP=5,//지속- 폭탄 차단
        ALL=6
	}
	
	/// <summary>
	/// Also starts at 1. The server value "Target" is cast without a check, so any int is accepted.
	/// </summary>
	public enum TARGET_TYPE
	{
		//! 플레이어 1순위
		PLAYER = 1,
		//! 몬스터 1순위
		MONSTER = 2,
		//! 전체 공격
		ALL_MONSTER = 3,
	}

	/// <summary>
	/// This is the character SN, unlike GogCharacterInfo.Key, which is the list SN of an owned
	/// character.
	/// </summary>
	public int Key { get { return CharacterSN; } }
}
