/*
 * Loads sell prices per star from JSON and returns the soul or accessory price for a star.
 */
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class SellTableManager
{	
	public class SellInfo
	{
		public int star;
		public int soul_price;
		public int accessary_price;
	}
	
	Dictionary< int, SellInfo > m_SellList = new Dictionary<int, SellInfo>();
	
	public SellTableManager()
	{
		
	}

	public SellInfo GetSellInfo( int star )
	{
		if( m_SellList.ContainsKey( star ) )
			return m_SellList[star];
		return null;
		
	}
	
	public int GetSellPriceSoul(int star)
	{
		SellInfo info = GetSellInfo(star);
		if(info!=null)
			return info.soul_price;
		
		// -255 is returned in place of a price when no row exists for the star.
		return -255;
	}
	
	public int GetSellPriceAccessary(int star)
	{
		SellInfo info = GetSellInfo(star);
		if(info!=null)
			return info.accessary_price;
		
		return -255;
	}
	
	public void LoadTable( JsonData JsonData )
	{
		if( JsonData == null )
			return;
		
		for (int x = 0; x < JsonData.Count; x++) 
		{	
			JsonData item = JsonData[x];
			
			SellInfo targetInfo = new SellInfo();
			targetInfo.star = JsonUtil.GetSafeInt32(item , "Star");
			targetInfo.soul_price = JsonUtil.GetSafeInt32(item , "Soul");
			targetInfo.accessary_price = JsonUtil.GetSafeInt32(item , "Accessary");
			
			// Add throws on a repeated Star, including one already loaded by an earlier call.
			m_SellList.Add( targetInfo.star , targetInfo );
		}
	}

}
