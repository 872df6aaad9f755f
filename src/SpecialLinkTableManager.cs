/*
 * Loads special-link records from a JSON array into a dictionary keyed by SpecialLinkSN. Each
 * record holds up to seven component values, C1 to C7, one set of stat values, and a Target with a
 * second set of stat values prefixed T_. ContainsEvolType and Size read only the seven component
 * slots. LoadTable must run before GetInfo can return a record.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SpecialLinkInfo
{
	public int SpecialLinkSN = 0;
	public string Name;
	public string Info;
	public int C1 = 0; // 특수 연동 구성 카드
	public int C2 = 0; // 특수 연동 구성 카드
	public int C3 = 0; // 특수 연동 구성 카드
	public int C4 = 0; // 특수 연동 구성 카드
	public int C5 = 0; // 특수 연동 구성 카드
	public int C6 = 0; // 특수 연동 구성 카드
	public int C7 = 0; // 특수 연동 구성 카드
	public int HP = 0;
	public int MaxBullet = 0;
	public int ReloadBulletDelay = 0;
	public int MaxMagazine = 0;
	public int Power = 0;
	public int ShotSpeed = 0;
	public int ChargeSpeed = 0;
	public int Duration = 0;

	public int Target = 0;
	public int T_HP = 0;
	public int T_MaxBullet = 0;
	public int T_ReloadBulletDelay = 0;
	public int T_MaxMagazine = 0;
	public int T_Power = 0;
	public int T_ShotSpeed = 0;
	public int T_ChargeSpeed = 0;
	public int T_Duration = 0;

	public SpecialLinkInfo()
	{}

	/// <summary>
	/// Compares the argument with all seven slots, including unset ones. An argument of 0 therefore
	/// matches whenever any slot is still 0.
	/// </summary>
	public bool ContainsEvolType(int evolType)
	{
		if(evolType == C1 || evolType == C2 ||
		   evolType == C3 || evolType == C4 ||
		   evolType == C5 || evolType == C6 ||
		   evolType == C7)
			return true;
		return false;
	}

	/// <summary>
	/// Counts only strictly positive slots. For example, C1=5, C2=8 and the rest 0 gives 2, and a
	/// negative value is not counted.
	/// </summary>
	public int Size()
	{
		int count = 0;

		if(C1 > 0 )
			count++;
		if(C2 > 0 )
			count++;
		if(C3 > 0 )
			count++;
		if(C4 > 0 )
			count++;
		if(C5 > 0 )
			count++;
		if(C6 > 0 )
			count++;
		if(C7 > 0 )
			count++;

		return count;
	}
}

public class SpecialLinkTableManager
{
	/// <summary>
	/// Filled only by LoadTable and read through GetInfo; it is public, so other code can also
	/// change it directly.
	/// </summary>
	public Dictionary<int, SpecialLinkInfo> mSpLinkList = new Dictionary<int, SpecialLinkInfo>();
	
	public SpecialLinkTableManager()
	{}
	
	public void LoadTable(JsonData spLink_list)
	{
		// A null array leaves the previously loaded records untouched.
		if(spLink_list == null)
			return;
		
		// Clearing first means a reload replaces the table instead of merging into it, which would
		// otherwise throw on repeated serials.
		mSpLinkList.Clear ();
		
		for(int i=0; i < spLink_list.Count; i++)
		{
			SpecialLinkInfo info = new SpecialLinkInfo();
			
			info.SpecialLinkSN = JsonUtil.GetSafeInt32( spLink_list[i], "SpecialLinkSN" );
			info.Name = JsonUtil.GetSafeString( spLink_list[i], "Name" );
			info.C1 = JsonUtil.GetSafeInt32( spLink_list[i], "C1" );
			info.C2 = JsonUtil.GetSafeInt32( spLink_list[i], "C2" );
			info.C3 = JsonUtil.GetSafeInt32( spLink_list[i], "C3" );
			info.C4 = JsonUtil.GetSafeInt32( spLink_list[i], "C4" );
			info.C5 = JsonUtil.GetSafeInt32( spLink_list[i], "C5" );
			info.C6 = JsonUtil.GetSafeInt32( spLink_list[i], "C6" );
			info.C7 = JsonUtil.GetSafeInt32( spLink_list[i], "C7" );
			info.HP = JsonUtil.GetSafeInt32( spLink_list[i], "HP" );
			info.MaxBullet = JsonUtil.GetSafeInt32( spLink_list[i], "MaxBullet" );
			info.ReloadBulletDelay = JsonUtil.GetSafeInt32( spLink_list[i], "ReloadBulletDelay" );
			info.MaxMagazine = JsonUtil.GetSafeInt32( spLink_list[i], "MaxMagazine" );
			info.Power = JsonUtil.GetSafeInt32( spLink_list[i], "Power" );
			info.ShotSpeed = JsonUtil.GetSafeInt32( spLink_list[i], "ShotSpeed" );
			info.ChargeSpeed = JsonUtil.GetSafeInt32( spLink_list[i], "ChargeSpeed" );
			info.Duration = JsonUtil.GetSafeInt32( spLink_list[i], "Duration" );
			info.Target = JsonUtil.GetSafeInt32( spLink_list[i], "Target" );
			info.T_HP = JsonUtil.GetSafeInt32( spLink_list[i], "T_HP" );
			info.T_MaxBullet = JsonUtil.GetSafeInt32( spLink_list[i], "T_MaxBullet" );
			info.T_ReloadBulletDelay = JsonUtil.GetSafeInt32( spLink_list[i], "T_ReloadBulletDelay" );
			info.T_MaxMagazine = JsonUtil.GetSafeInt32( spLink_list[i], "T_MaxMagazine" );
			info.T_Power = JsonUtil.GetSafeInt32( spLink_list[i], "T_Power" );
			info.T_ShotSpeed = JsonUtil.GetSafeInt32( spLink_list[i], "T_ShotSpeed" );
			info.T_ChargeSpeed = JsonUtil.GetSafeInt32( spLink_list[i], "T_ChargeSpeed" );
			info.T_Duration = JsonUtil.GetSafeInt32( spLink_list[i], "T_Duration" );
			info.Info = JsonUtil.GetSafeString( spLink_list[i], "Info" );

			// A repeated SpecialLinkSN makes Add throw, which stops the load after the entries
			// already added.
			mSpLinkList.Add( info.SpecialLinkSN, info );

		}
	}
	
	public SpecialLinkInfo GetInfo(int specialLinkSN)
	{
		if( mSpLinkList.ContainsKey(specialLinkSN) )
		{
			return mSpLinkList[specialLinkSN];
		}
		// Unlike the soul table, a miss here logs nothing and returns null.
		return null;
	}
	
}
