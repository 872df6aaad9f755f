using UnityEngine;

/// <summary>
/// One VIP grade row of table data. Every value is set from outside, and nothing here computes or
/// checks it.
/// </summary>
public class VipDataInfo 
{
	// Table Data..
	public int vipGrade;			// vip 등급
	public string condotion;   // 조건
	public int condPoint;		// 달성해야되는 vip 포인트
	public int firstStarCoin;		// 최초 지급 캐쉬
	public int firstBioCoin;		// 최초 지급 코인		
	public int dayStamina;		// 날짜마다 지급되는 스테미나		
	public int dayStarCoin;		// 날짜마다 지급되는 캐쉬
	public int dayBioCoin;		// 날짜마다 지급되는 코인
	public int weekSilverCoin;		// 주간 지급되는 셀버코인
	public int weekStarCoin;		// 주간 지급되는 스타코인		
	public int weekBioCoin;		// 주간 지급되는 바이오코인			
	public int cashbackGameMoney;		// 이 금액만큰 게임에 사용하면 캐시백해줌		
	public int cashbackCashMoney;		// 이 금액만큰 구매하면 캐시백해줌		
	public int friendCooltime;		// 친구 런치 시간 비율 (300 : 퍼센트)		
	public int worldBossCooltime;		// 월드보스 쿨타임 비율 (300 :퍼센트) 		
	public int soulSlot;		// VIP 등급 별 소울슬롯 개       확장 갯수		
	public int accessarySlot;		// VIP 등급 별 악세사리 인벤토리 확장 개수

}
