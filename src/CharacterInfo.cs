using UnityEngine;
using System.Collections.Generic;

public class UserAccessaryInfo
{
	/// <summary>
	/// 유저 악세사리 리스트 SN
	/// </summary>
	public int          AccessaryListSN;
    /// <summary>
    /// 악세사리 SN
    /// </summary>
	public int			AccessarySN;
    /// <summary>
    /// 인첸트 레벨 
    /// </summary>
	public int			EnchantLevel;
}

public class GogCharacterInfo 
{
	public bool						isSetCharacter;

	//! 캐릭터 정적 파라미터
	public GogCharacterBase			m_GogCharacterBase;
	
	//! 캐릭터 동적 파라미터
	public GogCharacterUpdateData	m_CharacterUpdateData;
	
	//! 캐릭터 동적 파라미터
	public GogLevelUpdateData		m_GogLevelUpdateData;

    //! 공격타입 스탯 인첸트 레벨상승 수치 // 스킬업 그레이드 단계별로 수치 변동          
    public GogSkillUpStatData       m_GogSkillUpStatData;

	//! 최종 계산된 파라미터.
	private GogLevelUpdateData      m_GogLevelUpdateDataFinal;

	/// <summary>
	///  디폴트 생성자 
	/// </summary>
	public GogCharacterInfo()
	{
		isSetCharacter = false;
		m_GogCharacterBase = new GogCharacterBase();
		m_CharacterUpdateData = new GogCharacterUpdateData();
		m_GogLevelUpdateData = new GogLevelUpdateData();
        m_GogSkillUpStatData = new GogSkillUpStatData();
    	}

	/// <summary>
	///  복사 생성자 
	/// </summary>
	public GogCharacterInfo(GogCharacterInfo src)
	{
		// m_GogLevelUpdateDataFinal is not copied, so the copy computes its own final stats on its
		// first FinalStat call.
		isSetCharacter = src.isSetCharacter;
		m_GogCharacterBase = new GogCharacterBase(src.m_GogCharacterBase);
		m_CharacterUpdateData = new GogCharacterUpdateData(src.m_CharacterUpdateData);
		m_GogLevelUpdateData = new GogLevelUpdateData(src.m_GogLevelUpdateData);
        m_GogSkillUpStatData = new GogSkillUpStatData();
    }

	//! 캐릭터 키 구하기.
	public int Key { get { return m_CharacterUpdateData.CharacterListSN; } }

	/// <summary>
	/// 기존 룸에 셋팅 캐릭터 정보로 바꾸기
	/// </summary>
	public Character GetConvertOldChacter()
	{
		// HP is taken from m_GogLevelUpdateData.MaxHP, not from FinalStat, so accessory, position
		// and link bonuses are not carried over. buildUp receives EnchantLevel.
		Character chacracter = new Character ();
		chacracter.baseData = new Character.CharacterBase ();
		chacracter.updateData = new Character.CharacterUpdateData ();
		
		chacracter.baseData.CharacterSN = this.m_GogCharacterBase.CharacterSN;
		chacracter.baseData.szName = this.m_GogCharacterBase.Name;
		chacracter.baseData.szFileName = this.m_GogCharacterBase.FileName;
		chacracter.baseData.HP = this.m_GogLevelUpdateData.MaxHP;
		chacracter.baseData.Star = this.m_GogCharacterBase.Star;
		chacracter.baseData.MC = this.m_GogCharacterBase.MC;
		chacracter.baseData.AttackType = (int)this.m_GogCharacterBase.AttType;
		chacracter.baseData.StatusType = (int)this.m_GogCharacterBase.StatusType;// StatusType
		(chacracter.baseData as Character.CharacterBase).charType = this.m_GogCharacterBase.CharacterType;
		
		chacracter.updateData.CharacterListSN = this.m_CharacterUpdateData.CharacterListSN;
		chacracter.updateData.CurExpPerLevel = this.m_CharacterUpdateData.CurExpPerLevel;
		chacracter.updateData.equip_Left = this.m_CharacterUpdateData.equip_Left;
		chacracter.updateData.equip_Right = this.m_CharacterUpdateData.equip_Right;
		chacracter.updateData.equip_Top = this.m_CharacterUpdateData.equip_Top;
		chacracter.updateData.Level = this.m_CharacterUpdateData.Level;
		chacracter.updateData.SlotPos = this.m_CharacterUpdateData.SlotPos;
		chacracter.updateData.teamPos = this.m_CharacterUpdateData.teamPos;
		chacracter.updateData.TotalExpPerLevel = this.m_CharacterUpdateData.TotalExpPerLevel;
		chacracter.updateData.buildUp = this.m_CharacterUpdateData.EnchantLevel;
		
		return chacracter;
	}

	//! 게임 준비씬의 최종 스텟 받아오기( 데이터 수정은 안됨 값참조만 됨. 파일이 크니까 참조로 가자 )
	//! 최종적인 스텟을 계산한다. 이 호출은 게임 준비시 1회만 해야한다.
	public GogLevelUpdateData FinalStat()
	{
		// The result is cached. Later changes to level data, accessories, team position or special
		// links do not show until ResetFinalStat clears the cache.
		if( m_GogLevelUpdateDataFinal == null )
		{
			// 악세사리 계산.
			Dictionary<int,float> accessaryStat = GlobalUtils.GetAccessaryStat( this.m_CharacterUpdateData.CharacterListSN );

			// The bonuses are applied to a copy, so m_GogLevelUpdateData stays unchanged and the
			// 60% floors below can compare against it.
			m_GogLevelUpdateDataFinal = new GogLevelUpdateData(this.m_GogLevelUpdateData);

			// 악세사리 스텟.
			foreach (KeyValuePair<int,float> kVp in accessaryStat ) 
			{
				// Unknown stat keys are ignored. Keys 3 and 5 subtract because a lower delay is
				// the bonus.
				switch( kVp.Key )
				{
					//! 공격력 증가
				case 1		:	m_GogLevelUpdateDataFinal.Power += (int)kVp.Value;						break;
					//! 체력 증가
				case 2		:	m_GogLevelUpdateDataFinal.MaxHP += (int)kVp.Value;						break;
					//! 총알 발사 증가 딜레이 감소
				case 3		:	m_GogLevelUpdateDataFinal.ReloadBulletDelay -= kVp.Value;				break;
					//! 최대 총알 증가
				case 4		:	m_GogLevelUpdateDataFinal.MaxBullet += (int)kVp.Value;					break;
					//! 부스터 충전 증가 딜레이 감소
				case 5		:	m_GogLevelUpdateDataFinal.ChargeSpeed -= kVp.Value;						break;
					//! 부스터 지속 시간 증가
				case 6		:	m_GogLevelUpdateDataFinal.Duration += kVp.Value;						break;
				}
			}
            
            // 포지션 스텟 ( 0.01 ~ 0.09( 1 ~ 9% ) )
			int[] matchCount = Singleton<GogCharacterInven>.Instance.GetMatchCount( this.m_CharacterUpdateData.teamPos );
			// matchCount[0] scales Power, [1] scales HP, [2] scales bullets and duration, and [3]
			// scales the reload and charge delays, each by 1% per count of the base value. For
			// example, a count of 3 with Power_base 200 adds (int)6 = 6. A count of 1 with
			// Power_base 30 adds (int)0.3 = 0.
			if( matchCount != null )
			{
				m_GogLevelUpdateDataFinal.Power					+= (int)(0.01f * matchCount[0]	* this.m_GogCharacterBase.Power_base);
				m_GogLevelUpdateDataFinal.MaxHP					+= (int)(0.01f * matchCount[1]	* this.m_GogCharacterBase.MaxHP_notUse );
				m_GogLevelUpdateDataFinal.MaxBullet				+= (int)(0.01f * matchCount[2]	* this.m_GogCharacterBase.MaxBullet_base);
				m_GogLevelUpdateDataFinal.Duration				+= (0.01f * matchCount[2]		* this.m_GogCharacterBase.Duration_base);
				m_GogLevelUpdateDataFinal.ReloadBulletDelay		-= (0.01f * matchCount[3]		* this.m_GogCharacterBase.ReloadBulletDelay_base);
				m_GogLevelUpdateDataFinal.ChargeSpeed			-= (0.01f * matchCount[3]		* this.m_GogCharacterBase.ChargeSpeed_base);
			}          

			// 캐릭터별 특수 상성 스텟.
			foreach (int sn in this.m_CharacterUpdateData.listSpMatching) 
			{
				// Link SNs with no table entry are skipped. Each field is a percent of the
				// matching _base value, truncated to int for the int stats.
				SpecialLinkInfo linkInfo = Singleton<Tablesmanager>.Instance.m_SpLinkTableManager.GetInfo(sn);
				if( linkInfo == null )
					continue;

				//! 체력
				if( linkInfo.HP != 0 )
					m_GogLevelUpdateDataFinal.MaxHP += (int)( 0.01f * linkInfo.HP * this.m_GogCharacterBase.MaxHP_notUse );
				//! 최대 총알수
				if( linkInfo.MaxBullet != 0)
					m_GogLevelUpdateDataFinal.MaxBullet	+= (int)( 0.01f * linkInfo.MaxBullet * this.m_GogCharacterBase.MaxBullet_base );
				//! 총알 발사 딜레이( 공유 )
				if( linkInfo.ReloadBulletDelay != 0 )
					m_GogLevelUpdateDataFinal.ReloadBulletDelay	-= ( 0.01f * linkInfo.ReloadBulletDelay * this.m_GogCharacterBase.ReloadBulletDelay_base );
				//! 장탄수( 장탄수를 증가 시키자 )
				if( linkInfo.MaxMagazine != 0 ) {  }
				//! 파워
				if( linkInfo.Power != 0 )
					m_GogLevelUpdateDataFinal.Power	+= (int)( 0.01f * linkInfo.Power * this.m_GogCharacterBase.Power_base );
				//! 발사 속도
				if( linkInfo.ShotSpeed != 0 )
					m_GogLevelUpdateDataFinal.ShotSpeed	-= ( 0.01f * linkInfo.ShotSpeed * this.m_GogCharacterBase.ShotSpeed_base );
				//! 부스터 차지 속도
				if( linkInfo.ChargeSpeed != 0 )
					m_GogLevelUpdateDataFinal.ChargeSpeed	-= ( 0.01f * linkInfo.ChargeSpeed * this.m_GogCharacterBase.ChargeSpeed_base );
				//! 부스터 지속 시간
				if( linkInfo.Duration != 0 )
					m_GogLevelUpdateDataFinal.Duration	+= ( 0.01f * linkInfo.Duration * this.m_GogCharacterBase.Duration_base );
			}
			
			
			// 최대 보정
			if(  m_GogLevelUpdateData.ReloadBulletDelay * 0.6f > m_GogLevelUpdateDataFinal.ReloadBulletDelay )
				 m_GogLevelUpdateDataFinal.ReloadBulletDelay = m_GogLevelUpdateData.ReloadBulletDelay * 0.6f;
			
			// Like the reload check above, the final value may not fall below 60% of the level
			// value. For example, a ChargeSpeed of 2.0 pushed down to 1.0 is raised back to 1.2.
			// ShotSpeed has no floor.
			if(  m_GogLevelUpdateData.ChargeSpeed * 0.6f > m_GogLevelUpdateDataFinal.ChargeSpeed )
				 m_GogLevelUpdateDataFinal.ChargeSpeed = m_GogLevelUpdateData.ChargeSpeed * 0.6f;
			
			if( m_GogLevelUpdateData.Duration * 0.6f > m_GogLevelUpdateDataFinal.Duration )
				m_GogLevelUpdateDataFinal.Duration = m_GogLevelUpdateData.Duration * 0.6f;
		}

		// This returns the cached object itself, so any change a caller makes alters the stats
		// later callers get.
		return m_GogLevelUpdateDataFinal;
	}

	//! 캐릭터의 값을 다시 가져오기 위해서 캐릭터 참조를 날린다.
	public void ResetFinalStat()
	{
		// The next FinalStat call rebuilds the stats from the current data.
		m_GogLevelUpdateDataFinal = null;
	}

	//! 캐릭터 동적 파라미터
	public class GogCharacterUpdateData
	{
		public int CharacterListSN;			// 캐릭터 리스트에 보유한 캐릭터의 고유번호
		public int Level;					// 캐릭터 레벨
		public int CurExpPerLevel;			// 캐릭터 현재 레벨 경험치량
		public int TotalExpPerLevel;		// 캐릭터 총 누적량
		//! 추가됨.
		public int buildUp;			//인첸트 레벨
		public int buildUp_point;		//인첸트 비용	*
		public int equip_Top;
		public int equip_Left;
		public int equip_Right;
		public int teamPos;
		public int SlotPos;

		// 캐릭터 보유 악세사리 SN
		public UserAccessaryInfo E0;		
		public UserAccessaryInfo E1;
		public UserAccessaryInfo E2;
		public UserAccessaryInfo E3;
		public UserAccessaryInfo E4;
		public UserAccessaryInfo E5;

		public int EnchantLevel;									//!< 인첸트 레벨
		public float EnchantBonusRate;								//!< 인첸트 레벨에 따른 스텟 상승 비율
		public List<int> listSpMatching = new List<int>();			//!< 캐릭터별 특수 상성 리스트

		/// <summary>
		/// E0–E5 are assigned by reference, so the copy and the source share the same
		/// UserAccessaryInfo objects. listSpMatching is copied into a new list.
		/// </summary>
		public GogCharacterUpdateData( GogCharacterUpdateData src )
		{
			CharacterListSN = src.CharacterListSN;
			Level = src.Level;
			CurExpPerLevel = src.CurExpPerLevel;
			TotalExpPerLevel = src.TotalExpPerLevel;
			buildUp = src.buildUp;
			buildUp_point = src.buildUp_point;
			equip_Top = src.equip_Top;
			equip_Left = src.equip_Left;
			equip_Right = src.equip_Right;
			teamPos = src.teamPos;
			SlotPos = src.SlotPos;
			E0 = src.E0;
			E1 = src.E1;
			E2 = src.E2;
			E3 = src.E3;
			E4 = src.E4;
			E5 = src.E5;
			EnchantLevel = src.EnchantLevel;
			EnchantBonusRate = src.EnchantBonusRate;

			listSpMatching = new List<int>();
			foreach (int src1 in src.listSpMatching)
			{
				listSpMatching.Add( src1 );
			}
		}

		public GogCharacterUpdateData()
		{
			//! 악세사리 인벤에서 착용중인 악세사리 정보는 유저 캐릭터에 정보를 가지고 있지만,
			//! 서버와 통신을 한 상황에서 악세사리를 착용하고있는 캐릭터만 인벤을 알수 있는 경우가 있기때문에 이곳으로 이사왔고,
			//! sn 만 인벤에 남게된다.
			E0 = new UserAccessaryInfo();					
			// After default construction no accessory slot is null, so callers may write E0–E5
			// fields directly.
			E1 = new UserAccessaryInfo();					
			E2 = new UserAccessaryInfo();					
			E3 = new UserAccessaryInfo();					
			E4 = new UserAccessaryInfo();					
			E5 = new UserAccessaryInfo();					
		}
	}
	
	//! 게임 레벨업 데이터. 가산치
	public class GogLevelUpdateData
	{
		public int	 MaxHP;				//!< 최대 체력
		public int	 Power;				//!< 공격력
		public float ReloadBulletDelay;	//!< 공속
		public int	 MaxBullet;			//!< 총알 수
		public float ChargeSpeed;		//!< 충전 속도
		public float Duration;			//!< 충전 시간
		public float ShotSpeed;			//!< 발사 속도
		
		public GogLevelUpdateData( GogLevelUpdateData src )
		{
			MaxHP = src.MaxHP;
			Power = src.Power;
			ReloadBulletDelay = src.ReloadBulletDelay;
			MaxBullet = src.MaxBullet;
			ChargeSpeed = src.ChargeSpeed;
			Duration = src.Duration;
			ShotSpeed = src.ShotSpeed;
		}
		
		public GogLevelUpdateData()
		{
		}
	}

    /// <summary>
    /// Setting any one property zeroes the other two, so at most one value is nonzero. For example,
    /// after Power = 5 and then ShotSpeed = 0.2f, Power reads 0.
    /// </summary>
    public class GogSkillUpStatData
    {
        private float shotSpeed;
        private int power;
        private int maxBullet;

        public GogSkillUpStatData()
        {
        }

        public float ShotSpeed
        {
            get
            {
                return shotSpeed;
            }

            set
            {
                shotSpeed = value;
                power = 0;
                maxBullet = 0;
            }
        }

        public int Power
        {
            get
            {
                return power;
            }

            set
            {
                shotSpeed = 0;
                power = value;
                maxBullet = 0;
            }
        }

        public int MaxBullet
        {
            get
            {
                return maxBullet;
            }

            set
            {
                shotSpeed = 0;
                power = 0;
                maxBullet = value;
            }
        }
    }
}
