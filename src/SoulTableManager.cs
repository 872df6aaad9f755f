/*
 * Builds an in-memory lookup of soul records from a JSON array, keyed by SoulSN, and records the
 * distinct EvolutionType values seen. LoadTable has to run before GetInfo can find anything, and
 * each successful call replaces the previous contents of both collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SoulTableInfo
{
	public int SoulSN = 0;
	public string Name = ""; // Text Key
	public string FileName = "";
	public int Star = 0;
	public int EvolutionType = 0;
	public string Info = "";
}

public class SoulTableManager
{
    public Dictionary<int, SoulTableInfo> mSoulList = new Dictionary<int, SoulTableInfo>();
	public List<int> mListEvolutionType = new List<int>();

    public SoulTableManager()
    { }

	public void LoadTable(JsonData soul_list)
	{
		if(soul_list == null)
			return;

		mSoulList.Clear ();
		mListEvolutionType.Clear ();

		for(int i=0; i < soul_list.Count; i++)
		{
			SoulTableInfo info = new SoulTableInfo();

			info.SoulSN = JsonUtil.GetSafeInt32( soul_list[i], "SoulSN" );
			info.Name = JsonUtil.GetSafeString( soul_list[i], "Name" );
			info.FileName = JsonUtil.GetSafeString( soul_list[i], "FileName" );
			info.Star = JsonUtil.GetSafeInt32( soul_list[i], "Star" );
			info.EvolutionType = JsonUtil.GetSafeInt32( soul_list[i], "EvolutionType" );
			info.Info = JsonUtil.GetSafeString( soul_list[i], "Info" );

			// Dictionary.Add throws on a repeated SoulSN, which ends the load partway and keeps
			// the entries added so far.
			mSoulList.Add( info.SoulSN, info );

			// Each type is stored once, in first-seen order; for example, types 1, 2, 1 give [1,
			// 2].
			if(mListEvolutionType.Contains(info.EvolutionType) == false)
				mListEvolutionType.Add(info.EvolutionType);
		}
	}

	public SoulTableInfo GetInfo(int soulSN)
	{
		if( mSoulList.ContainsKey(soulSN) )
		{
			return mSoulList[soulSN];
		}
		// A missing serial logs a warning and returns null, so callers must check for null.
		Debug.LogWarning( "no soul data - soulSN: " + soulSN );

		return null;
	}
}
