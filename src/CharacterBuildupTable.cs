/*
 * Parses a JSON document into enchant and compose lookup tables and answers rate queries against
 * them. LoadEnchant fills the star-difference rates first, then two nested tables of the same
 * shape: star bucket, then current level, then target step, then a BaseBuildupInfo row. The
 * loaders reuse buckets and rows that already exist, so a repeated load merges into the tables and
 * overwrites values in place. GetBuildupInfo combines one enchant row with the star-difference
 * rates of a bucket and returns a new rounded copy, leaving the tables unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class CharacterBuildupTable
{
	/// <summary>
	/// Keyed by each entry's own DiffStar value, not its position in the array; a repeated DiffStar
	/// keeps the last entry.
	/// </summary>
	public Dictionary<int, Enchant_star_diff> m_Enchant_star_diff;

	public Dictionary<int, EnantInfoPerDIffStar> m_EnchantTables;
	public Dictionary<int, EnantInfoPerDIffStar> m_CombineTables;
	
	public CharacterBuildupTable()
	{
		m_Enchant_star_diff = new Dictionary<int, Enchant_star_diff>();
		m_EnchantTables = new Dictionary<int, EnantInfoPerDIffStar>();
		m_CombineTables = new Dictionary<int, EnantInfoPerDIffStar>();
	}
	
	/// <summary>
	/// Each array element is one star bucket keyed by its zero-based position, so the first element
	/// becomes bucket 0. Only the element's first child array is read, and each row in it is filed
	/// by CurrentEnchantStep, then EnchantStep.
	/// </summary>
	public void	LoadEnchantTable( JsonData enchant_infoObj )
	{	
		EnantInfoPerDIffStar edInfo = null;
		EnantInfoPerTargetLevel targetInfo = null;
		BaseBuildupInfo enchantInfo = null;
		
		int diffStar = 1;
		if( enchant_infoObj != null )
		{
			for (int i = 0 ; i < enchant_infoObj.Count ; i++)
			{
				diffStar = i;
				if(m_EnchantTables.ContainsKey(diffStar))
					edInfo = m_EnchantTables[diffStar];
				else
				{
					edInfo = new EnantInfoPerDIffStar();
					edInfo.DiffStar = diffStar;
					m_EnchantTables[diffStar] = edInfo;
				}

				JsonData item =  enchant_infoObj[i];
				JsonData enchant_step_diff = item[0];
				for (int j = 0 ; j < enchant_step_diff.Count ; j++)
				{
					JsonData info =  enchant_step_diff[j];
					int currentStep = JsonUtil.GetSafeInt32(info , "CurrentEnchantStep"); 
					// Get-or-create keeps rows that share a current step under one node, so rows
					// 3→4 and 3→5 both sit under key 3.
					if(edInfo.enchantInfo.ContainsKey(currentStep))
						targetInfo = edInfo.enchantInfo[currentStep];
					else
					{
						targetInfo = new EnantInfoPerTargetLevel();
						targetInfo.CurLevel = currentStep;
						edInfo.enchantInfo[currentStep] = targetInfo;
					}
					
					int enchantStep = JsonUtil.GetSafeInt32(info , "EnchantStep"); 
					
					if(targetInfo.enchantInfo.ContainsKey(enchantStep))
						enchantInfo = targetInfo.enchantInfo[enchantStep];
					else
					{
						enchantInfo = new BaseBuildupInfo( );
						enchantInfo.EnchentStep = enchantStep;
						targetInfo.enchantInfo[enchantStep] = enchantInfo;
					}
					
					
					// Every field is assigned on every row, so a later row with the same step pair
					// overwrites an earlier one.
					enchantInfo.EnchentStep = enchantStep; 
					enchantInfo.Cost_Type = JsonUtil.GetSafeInt32(info , "Cost_Type"); 
					enchantInfo.Cost = JsonUtil.GetSafeInt32(info, "Cost");
					enchantInfo.SuccessRate = JsonUtil.GetSafeFloat(info,"SuccessRate");
					enchantInfo.BonusRate = JsonUtil.GetSafeFloat(info, "BonusRate");
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Same nesting as the enchant table, but buckets are keyed from 1 (element 0 becomes bucket 1)
	/// and rows are filed by Compose_Step; the success rate comes from the Rate field.
	/// </summary>
	public void	LoadCombineTable( JsonData composeObj )
	{
		EnantInfoPerDIffStar edInfo = null;
		EnantInfoPerTargetLevel targetInfo = null;
		BaseBuildupInfo composeInfo = null;
		
		int diffStar = 1;
		// currentStep is never changed, so every compose row of a bucket is filed under level key
		// 0, and only the compose step tells rows apart.
		int currentStep = 0;
		
		if( composeObj != null )
		{
			for (int i = 0 ; i < composeObj.Count ; i++)
			{
				diffStar = i + 1;
				if(m_CombineTables.ContainsKey(diffStar))
					edInfo = m_CombineTables[diffStar];
				else
				{
					edInfo = new EnantInfoPerDIffStar();
					edInfo.DiffStar = diffStar;
					m_CombineTables[diffStar] = edInfo;
				}
				
				JsonData item =  composeObj[i];
				JsonData compose_infos = item[0];
				for (int j = 0 ; j < compose_infos.Count ; j++)
				{
					JsonData info =  compose_infos[j];
					if(edInfo.enchantInfo.ContainsKey(currentStep))
						targetInfo = edInfo.enchantInfo[currentStep];
					else
					{
						targetInfo = new EnantInfoPerTargetLevel();
						targetInfo.CurLevel = currentStep;
						edInfo.enchantInfo[currentStep] = targetInfo;
					}
					
					int composeStep = JsonUtil.GetSafeInt32(info , "Compose_Step"); 
					
					if(targetInfo.enchantInfo.ContainsKey(composeStep))
						composeInfo = targetInfo.enchantInfo[composeStep];
					else
					{
						composeInfo = new BaseBuildupInfo( );
						composeInfo.EnchentStep = composeStep;
						targetInfo.enchantInfo[composeStep] = composeInfo;
					}
					
					composeInfo.EnchentStep = JsonUtil.GetSafeInt32(info , "Compose_Step"); 
					composeInfo.Cost_Type = JsonUtil.GetSafeInt32(info , "Cost_Type"); 
					composeInfo.Cost = JsonUtil.GetSafeInt32(info , "Cost"); 
					composeInfo.SuccessRate = JsonUtil.GetSafeFloat(info,"Rate");
					composeInfo.BonusRate = JsonUtil.GetSafeFloat(info, "BonusRate");
				}
			}
		}
	}
	
	public void LoadEnchant(WWW  www)
	{
		JsonData json = JsonMapper.ToObject(www.text);

		JsonData enchant = JsonUtil.GetSafeJsonObj( json ,  "enchant" );
		JsonData compose = JsonUtil.GetSafeJsonObj( json ,  "compose" );
		JsonData enchant_infoObj = JsonUtil.GetSafeJsonObj( enchant ,  "enchant_info" );
		JsonData enchant_star_diff = JsonUtil.GetSafeJsonObj( enchant ,  "enchant_star_diff" );

		//start reading starDiff
		if( enchant_star_diff != null )
		{
			for( int i = 0 ; i < enchant_star_diff.Count ; i ++)
			{
				JsonData item = enchant_star_diff[i];
				
				Enchant_star_diff _edInfo = new Enchant_star_diff();
				_edInfo.DiffStar  = JsonUtil.GetSafeInt32(item , "DiffStar");
				_edInfo.SuccessRate = JsonUtil.GetSafeFloat(item,"SuccessRate");
				_edInfo.BonusRate  = JsonUtil.GetSafeFloat(item , "BonusRate");
				
				m_Enchant_star_diff[_edInfo.DiffStar] = _edInfo;
			}
		}

		LoadEnchantTable(enchant_infoObj);
		LoadCombineTable(compose);
	}

	/// <summary>
	/// Finds the row under bucket srcStar, level CurLevel and step TargetLevel, then scales its
	/// rates by the DiffStar rates. Returns null if any key on that path is missing, or if DiffStar
	/// is absent from either the enchant table or the star-difference map.
	/// </summary>
	public BaseBuildupInfo GetBuildupInfo( int DiffStar , int srcStar , int CurLevel , int TargetLevel )
	{
		EnantInfoPerDIffStar  player = null;
		EnantInfoPerDIffStar  sacrifice = null;
		EnantInfoPerTargetLevel  targetInfo = null;
		BaseBuildupInfo  buildupInfo = null;

		if( !m_EnchantTables.ContainsKey(DiffStar ) )
			return null;

		player = m_EnchantTables[DiffStar];

		if( !m_EnchantTables.ContainsKey(srcStar ) )
			return null;

		sacrifice = m_EnchantTables[srcStar];

		if( !sacrifice.enchantInfo.ContainsKey(CurLevel ) )
			return null;
	
		targetInfo = sacrifice.enchantInfo[CurLevel];

		if( !targetInfo.enchantInfo.ContainsKey(TargetLevel ) )
			return null;

		buildupInfo = targetInfo.enchantInfo[TargetLevel];

		if( !m_Enchant_star_diff.ContainsKey( DiffStar ) )
			return null;

		Enchant_star_diff  star_diff =  m_Enchant_star_diff[DiffStar];

		BaseBuildupInfo returnInfoI = new BaseBuildupInfo();
		// Row rates act as percentages of the star-difference rates: 80 × (45 / 100) = 36, while
		// 90 × (45 / 100) = 40.5, which RoundUp turns into 41.
		returnInfoI.BonusRate = star_diff.BonusRate * (buildupInfo.BonusRate / 100);
		RoundUp(ref returnInfoI.BonusRate );

		returnInfoI.SuccessRate = star_diff.SuccessRate * (buildupInfo.SuccessRate / 100) ;
		RoundUp(ref returnInfoI.SuccessRate );

		returnInfoI.Cost = buildupInfo.Cost ;
		returnInfoI.Cost_Type = buildupInfo.Cost_Type ;
		returnInfoI.EnchentStep = buildupInfo.EnchentStep ;

		return returnInfoI;
	}

	/// <summary>
	/// Raises a value that has a positive fractional part to the next whole number, so 40.5 becomes
	/// 41 and 40.0 stays 40. A negative value has a zero or negative remainder, so it is left
	/// unchanged.
	/// </summary>
	void RoundUp( ref float value )
	{
		float fract = value % 1.0f;

		if ( fract > 0f)
		{
			value = (int)value + 1;
		}
	}

	public void LoadLevelUP(WWW  www)
	{
	}
	
	
	public class Enchant_star_diff
	{
		public int	DiffStar;
		/// <summary>
		/// With these defaults GetBuildupInfo would leave a row's rate unchanged, since 100 × (x /
		/// 100) = x; the loader overwrites both values from the JSON.
		/// </summary>
		public float SuccessRate =100.0f;
		public float BonusRate =100.0f;
	}
	
	public class BaseBuildupInfo
	{
		public int Cost; 
		public float SuccessRate;
		public float BonusRate;
		public int EnchentStep = 1;
		public int Cost_Type = 1;
	}
	
	public class EnantInfoPerTargetLevel
	{
		public int CurLevel = 1;
		public Dictionary<int, BaseBuildupInfo> enchantInfo = new Dictionary<int, BaseBuildupInfo>();
	}
	
	public class EnantInfoPerDIffStar
	{
		public int DiffStar;
		/// <summary>
		/// Target-level nodes keyed by current step; in the compose table this key is always 0.
		/// </summary>
		public Dictionary<int ,EnantInfoPerTargetLevel> enchantInfo = new Dictionary<int, EnantInfoPerTargetLevel>();
	}
	
	public class LevelInfo
	{
		int StatusType;
		float _s1;
		float _s2;
		float _s3;
		float _s4;
	}
}
