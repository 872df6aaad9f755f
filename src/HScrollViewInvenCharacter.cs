/*
 * Shows one character slot in the inventory list and reacts to clicks on it. Setup picks one of
 * two views from the star value: an unowned view for star 0 (soul gauge, soul icon, "Lv 0", and
 * the change marker at 15 souls) or an owned view for star above 0 (stars, plus icon, level and
 * name from the character inventory). Awake must run before Setup because it caches the star
 * objects Setup uses. Clicks do nothing until Setup has finished once.
 */
using UnityEngine;

public class HScrollViewInvenCharacterInfo
{
	public int listSN;
	public int evolType;
	public int star;
	public int soul;
	public string iconName;
}

public class HScrollViewInvenCharacter : HScrollViewItemBase
{
	/// <summary>
	/// Starts at -1 so the &gt; 0 checks in OnClickButton stay false until Setup stores real
	/// values.
	/// </summary>
	int mListSN = -1;
	int mEvolType = -1;
	bool bDoneSetup = false;
	GameObject starObj;
	GameObject starPos;

	void Awake()
	{
		UIButton btn = GetComponent<UIButton>();
		if (btn == null) {
			btn = gameObject.AddComponent<UIButton>();
		}

		EventDelegate.Set(btn.onClick, OnClickButton);

		starObj = transform.FindChild("StarObj").gameObject;
		starPos = transform.FindChild("Star_Pos").gameObject;
	}

	public void Setup(HScrollViewInvenCharacterInfo setupInfo)
	{
		mListSN = setupInfo.listSN;
		mEvolType = setupInfo.evolType;

		// Hidden first so a reused cell does not keep the marker from its earlier data; only the
		// star 0 branch can turn it back on.
		SetSpriteEnable("Sprite_Change", false);

		// 레벨 0단계
		if (setupInfo.star == 0)
		{
			SetSoulCount(setupInfo.soul);
			starObj.SetActive(false);
			GlobalUtils.SetSoulSprite(GetComponentInPath<UISprite>("Sprite_Icon"), GlobalUtils.GetSoulSpriteName(setupInfo.evolType));

			// 교체 버튼 활성화
			if (setupInfo.soul >= 15) {
				SetSpriteEnable("Sprite_Change", true);
			}

			// 이름 아직은 기법교체 불가
			var characterTable = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(mEvolType, 1);
			if (characterTable != null) {
				SetLabelText("Label_Name", characterTable.Name);
				SetLabelText("Label_Level", "Lv 0");
			}
			else {
				
			}
		}
		// 레벨 1단계 이상(보유 캐릭터)
		else if (setupInfo.star > 0)
		{
			SetSoulCount(0, false);
			starObj.SetActive(true);
			GlobalUtils.MakeStar(starPos.transform, starObj, setupInfo.star);
			
			GogCharacterInfo characterInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(mListSN);
			
			if (characterInfo != null)
			{
				GlobalUtils.SetCharSprite(GetComponentInPath<UISprite>("Sprite_Icon"), characterInfo.m_GogCharacterBase.CharacterType, setupInfo.iconName, setupInfo.star);
				SetLabelText("Label_Level", "Lv " + characterInfo.m_CharacterUpdateData.Level.ToString());
				SetLabelText("Label_Name", characterInfo.m_GogCharacterBase.Name);

				if (characterInfo.m_CharacterUpdateData.teamPos != 0) {
					SetLabelColor("Label_Name", Color.cyan);
				}
			}
		}

		bDoneSetup = true;
	}

	private void OnClickButton()
	{
		if (!bDoneSetup)
		{
			return;
		}

		// The Sprite_Change state set in Setup doubles as the click mode: when enabled, the click
		// requests a character change for mEvolType; otherwise it tries to open the detail view.
		if (GetComponentInPath<UISprite>("Sprite_Change").enabled) 
		{
			if (mEvolType > 0) {
				Singleton<StaticObject>.Instance.lobbyManager.lobbyMyRoom.RequiredSoulToChangeCharacterReq(mEvolType);
			}
		}
		else
		{
			if (starPos.transform.childCount > 0 && mListSN > 0)
			{
				GogCharacterInfo characterInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(mListSN);
				LobbyManager instance = Singleton<StaticObject>.Instance.lobbyManager;
				instance.OpenDetailInfo(characterInfo);
			}
		}
	}

	private void SetSoulCount(int soulCount, bool bEnable=true)
	{
		Transform tr = transform.FindChild("Soul");
		tr.gameObject.SetActive(bEnable);

		if (!bEnable) {
			return;
		}

		// Gauge example: 9 souls gives the label 9/15 and a fill of 0.6; 20 souls gives 20/15 with
		// the fill capped at 1.
		float maxSoulCount = 15;
		tr.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0}/{1}", soulCount, maxSoulCount);

		float gageFill = soulCount / maxSoulCount;
		if (gageFill > 1) {
			gageFill = 1.0f;
		}
		tr.FindChild("Gage/Sprite_Gage").GetComponent<UISprite>().fillAmount = gageFill;

		var spSoul = tr.FindChild("Sprite_Soul").GetComponent<UISprite>();
		// The soul sprite follows the character type of the same table row: skill and weapon types
		// get their own sprite names, and any other type keeps the current sprite.
		var characterTable = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(mEvolType, 1);
		if (characterTable != null && spSoul != null)
		{
			if (characterTable.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL) {
				spSoul.spriteName = "Skill_Icon";
			}
			else if (characterTable.CharacterType == GogCharacterBase.CHAR_TYPE.WEAPON) {
				spSoul.spriteName = "Text_Soul";
			}
		}
	}
}
