using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 서버와 같이 쓰는 상수
public class GlobalDefine
{
	// 우편 아이템 종류 (서버 ItemType)
	public const int POST_ITEM_TYPE_AP				= 1;	// 스테미나
	public const int POST_ITEM_TYPE_GAMEMONEY		= 2;	// 골드
	public const int POST_ITEM_TYPE_CASH			= 3;	// 캐시
	public const int POST_ITEM_TYPE_SIVER_COIN		= 4;	// 실버 코인
	public const int POST_ITEM_TYPE_SOUL			= 5;	// 영혼
	public const int POST_ITEM_TYPE_ACCESSARY		= 6;	// 악세사리
	public const int POST_ITEM_TYPE_EX_COIN_1		= 7;	// 스타 코인
	public const int POST_ITEM_TYPE_EX_COIN_2		= 8;	// 바이오 코인
	public const int POST_ITEM_TYPE_EX_STAMINA		= 9;	// 골드 스테미나 (무한)
	public const int POST_ITEM_TYPE_EX_STAMINA_2	= 10;	// 브론즈 스테미나 (PVP)

	// 우편 사유 (서버 PostType)
	public const int POST_TYPE_WHY_CHECK			= 1;
	public const int POST_TYPE_WHY_ATTEND			= 2;
	public const int POST_TYPE_WHY_RENTAL			= 3;
	public const int POST_TYPE_WHY_PRESENT			= 4;
	public const int POST_TYPE_WHY_PVP_REWARD		= 5;
	public const int POST_TYPE_WHY_COUPON			= 6;
	public const int POST_TYPE_WHY_EVENT			= 7;
	public const int POST_TYPE_WHY_VIP_RANK_UP		= 8;
	public const int POST_TYPE_WHY_VIP_DAY			= 9;
	public const int POST_TYPE_WHY_VIP_MONTH		= 10;
	public const int POST_TYPE_WHY_VIP_CASH_BACK	= 11;
	public const int POST_TYPE_WHY_VIP_WEEK			= 12;
}
