using UnityEngine;
using LitJson;

//! 악세사리 정보.
public class AccessaryInfo
{
	//! 악세사리 리스트 SN
	public int		ListSN;
	//! 악세사리 SN
	public int		AccessarySN;
	//! 장착여부
	public bool		IsEquip;
	//! 경험치
	public int		Exp;
	//! 강화 레벨
	public int		EnchantLevel;
}
