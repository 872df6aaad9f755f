/*
 * Stores monster table rows by MonsterSN and finds them by serial number or by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterTableManager
{
	/// <summary>
    /// key : MonsterSN
	/// </summary>
	private Dictionary<int, GogMonsterBase> m_MonsterTableList = new Dictionary<int, GogMonsterBase>();
	
	public void AddMonsterTable(int MonsterSN, GogMonsterBase Table)
	{
        m_MonsterTableList[MonsterSN] = Table;
		// Kept at the stored count plus one after each add: three distinct monsters give 4, and
		// replacing an existing SN leaves it unchanged.
		Spawn.MonsterCount = m_MonsterTableList.Count+1;
	}

    public GogMonsterBase GetMonsterTable(int MonsterSN)
	{
        if (m_MonsterTableList.ContainsKey(MonsterSN))
        {
            return m_MonsterTableList[MonsterSN];
        }

        return null;
	}
	
    /// <summary>
    /// Returns the first name match in enumeration order, or null.
    /// </summary>
    public GogMonsterBase GetMonsterTable(string MonsterName)
	{
        foreach (KeyValuePair<int, GogMonsterBase> pair in m_MonsterTableList)
        {
            if (pair.Value.Name == MonsterName)
            {
                return pair.Value;
            }
        }

        return null;
	}
}
