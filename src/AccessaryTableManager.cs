/*
 * Holds accessory records read from a LitJson array, keyed by AccessarySN, and answers lookups by
 * that number: LoadAccessaryTable fills the dictionary and GetAccessary reads from it.
 */
using System;
using System.Collections.Generic;

public class AccessaryTableManager
{
    private Dictionary<int, AccessaryInfo> AccessaryList = new Dictionary<int, AccessaryInfo>();

    public class AccessaryInfo
    {
        public int AccessarySN;
	    public string Name;
	    public string File;
	    public int Star;
	    public string MC;
	    public int Type;
	    public int AppendType;
	    public int AppendValue; 
	    public string Info;
    }

    public AccessaryInfo GetAccessary(int AccessarySN)
    {
        // An unknown number gives null instead of throwing, so callers must check the result.
        if ( AccessaryList.ContainsKey(AccessarySN) )
            return AccessaryList[AccessarySN];

        return null;
    }

    public void LoadAccessaryTable(LitJson.JsonData JsonData)
    {
        // A null argument leaves the table as it was; no call clears earlier entries.
        if ( JsonData == null )
            return;

        for ( int i = 0; i < JsonData.Count; i++ )
        {
	        LitJson.JsonData node = JsonData[i];

	        AccessaryInfo Info = new AccessaryInfo();

            Info.AccessarySN = JsonUtil.GetSafeInt32(node, "AccessarySN");
            Info.AppendType = JsonUtil.GetSafeInt32(node, "AppendType");
            Info.AppendValue = JsonUtil.GetSafeInt32(node, "AppendValue");
            Info.File = JsonUtil.GetSafeString(node, "File");
            Info.MC = JsonUtil.GetSafeString(node, "MC");
            Info.Name = JsonUtil.GetSafeString(node, "Name");
            Info.Star = JsonUtil.GetSafeInt32(node, "Star");
            Info.Type = JsonUtil.GetSafeInt32(node, "Type");
            Info.Info = JsonUtil.GetSafeString(node, "Info");

            // Dictionary.Add throws ArgumentException on a repeated AccessarySN, which stops the
            // load with the earlier rows already stored.
            AccessaryList.Add(Info.AccessarySN, Info);
	    }
    }
}
