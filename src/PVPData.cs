/*
 * Plain data holders for PvP. One is a reward bracket with a rank range, a grade and cash, gold
 * and star coin amounts. The other is an opponent's start data with nickname, grade, rank, score
 * and team characters. Each character carries six accessory slots, a level, a slot position and an
 * int list.
 */
using System.Collections.Generic;

public class PVPRankReward
{
	public string PvpGrade;

	public int MaxRank;

	public int MinRank;

	public int Cash;

	public int Gold;

	public int StarCoin;
}

public class PVPCharacterWithEquip
{
	public GogCharacterBase character = new GogCharacterBase();

	public UserAccessaryInfo E0 = new UserAccessaryInfo();

	public UserAccessaryInfo E1 = new UserAccessaryInfo();

	public UserAccessaryInfo E2 = new UserAccessaryInfo();

	public UserAccessaryInfo E3 = new UserAccessaryInfo();

	public UserAccessaryInfo E4 = new UserAccessaryInfo();

	public UserAccessaryInfo E5 = new UserAccessaryInfo();

	public int updateData_Level;

	public int SlotPos;

	public List<int> listSpMatching = new List<int>();
}

public class PVPStartInfo
{
	public string PvpUserNickName;

	public string PvpGrade;

	public int Rank;

	public int Score;

	public List<PVPCharacterWithEquip> character_list = new List<PVPCharacterWithEquip>();
}
