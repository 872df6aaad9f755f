using UnityEngine;
using System.Collections.Generic;

#region 캐릭터 도감( 파일이 있다는 상태 )

//! 게임 도감.
public class GogCharacterIllust
{
	Dictionary<int,GogCharacterBase>   m_dicPool;		//!< 게임용 캐릭터 Pool

	//! 등록
	public void Add()
	{
	}
	
	//! 하나 얻기
	public GogCharacterBase Get(int key)
	{
		// This returns null for every key, so callers must handle null.
		return null;
	}
}

#endregion
