/*
 * Stores a user's VIP grade and point entries; NowPoint sums every entry's vipPoint, logging each,
 * and DeletePoint gives the first entry's points, or 0 for an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserVipInfo
{
	public int vipGrade ;
	public List<VipPoint> listVipPoint;

	public UserVipInfo()
	{
	}

	public int NowPoint
	{
		get 
		{
			int nPoint = 0;
			for( int i = 0; i < listVipPoint.Count; ++i )
			{
					GlobalUtils.DebugLog("listVipPoint["+ i + "].vipPoint" + listVipPoint[i].vipPoint);
					nPoint += listVipPoint[i].vipPoint;
			}
			return nPoint; 
		}
	}

	public int DeletePoint
	{
		get 
		{
			int nPoint = (listVipPoint.Count>0)? listVipPoint[0].vipPoint : 0;
			return nPoint; 
		}
	}
}

public class VipPoint
{
	public int vipPoint;
	public int expireDate;

	public VipPoint()
	{
	}
}
