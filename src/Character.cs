// 로비 화면용 캐릭터 정보 (GogCharacterInfo.GetConvertOldChacter 가 만든다): 기본 정보와 성장 정보
public class Character
{
	public class CharacterBase
	{
		public int CharacterSN;
		public string szName;
		public string szFileName;
		public int HP;
		public int Star;
		public string MC;			// 상성 (6칸)
		public int AttackType;
		public int StatusType;
		public GogCharacterBase.CHAR_TYPE charType;
		public int GunSN;
		public int SkillSN;
	}

	public class CharacterUpdateData
	{
		public int CharacterListSN;
		public int Level;
		public int CurExpPerLevel;
		public int TotalExpPerLevel;
		public int buildUp;			// 인첸트 레벨
		public int buildUp_point;	// 인첸트 비용
		public int equip_Top;
		public int equip_Left;
		public int equip_Right;
		public int teamPos;
		public int SlotPos;
	}

	public CharacterBase baseData;
	public CharacterUpdateData updateData;
}
