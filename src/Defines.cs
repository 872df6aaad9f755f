using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 서버 응답 값과 결제 상품 번호
public class Defines
{
	// 서버 응답 result
	public enum ServerRetunValue
	{
		Success = 1,
	}

	// 결제 정보의 ItemType
	public enum ProductCategory
	{
		VIP = 2,
	}

	// 인앱 상품 번호 (InAppBillingManager.skus 의 순번, 1부터)
	public enum InGameCashItem
	{
		CouponPackage = 6,
	}
}
