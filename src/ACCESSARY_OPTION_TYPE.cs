// 장신구 옵션 종류 (GlobalUtils.GetAccessaryStat 의 키, CharacterInfo.FinalStat 과 같은 번호)
public enum ACCESSARY_OPTION_TYPE
{
	att = 1,			// 공격력 증가
	hp = 2,				// 체력 증가
	burstSpeedUp = 3,	// 총알 발사 딜레이 감소
	mBullet = 4,		// 최대 총알 증가
	chargeSpeedUp = 5,	// 부스터 충전 딜레이 감소
	duration = 6,		// 부스터 지속 시간 증가
}
