/*
 * Holds character table rows keyed by serial number. Rows can be found by serial number, by
 * evolution type and star, or by name, or one can be picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterTableManager
{
	/// <summary>
    /// key : CharacterSN
	/// </summary>
	private Dictionary<int, GogCharacterBase> m_CharacterTableList = new Dictionary<int, GogCharacterBase>();
    
    public void AddCharacterTable(int CharacterSN, GogCharacterBase Table)
	{
        m_CharacterTableList[CharacterSN] = Table;
	}

    public GogCharacterBase GetCharacterTable(int CharacterSN)
	{
        if (m_CharacterTableList.ContainsKey(CharacterSN))
        {
            return m_CharacterTableList[CharacterSN];
        }

        return null;
	}
	
	/// <summary>
	/// Returns the first row, in dictionary enumeration order, whose evolution type and star both
	/// match; returns null if none does.
	/// </summary>
	public GogCharacterBase GetCharacterTable(int evolutionType, int star)
	{
		foreach(GogCharacterBase item in m_CharacterTableList.Values)
		{
			if(item.EvolutionType==evolutionType && item.Star==star)
			{
				return item;
			}
		}
		
		return null;
	}

    public GogCharacterBase GetCharacterTable(string CharacterName)
	{
        foreach (KeyValuePair<int, GogCharacterBase> pair in m_CharacterTableList)
        {
            if (pair.Value.Name == CharacterName)
            {
                return pair.Value;
            }
        }

        return null;
	}

    public GogCharacterBase GetCharacterTableRand()
    {
        // Integer Random.Range excludes its upper bound, so keys 1 through Count - 2 are drawn,
        // and those keys must exist or the indexer throws. A new draw is made until the serial
        // number is not 12, 13 or 23.
        GogCharacterBase Response = m_CharacterTableList[UnityEngine.Random.Range(1, m_CharacterTableList.Count - 1)];
        while (Response.CharacterSN == 12 || Response.CharacterSN == 13 || Response.CharacterSN == 23)
        {
            Response = m_CharacterTableList[UnityEngine.Random.Range(1, m_CharacterTableList.Count - 1)];
        }
        return Response;
    }
}
