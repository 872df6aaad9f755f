/*
 * Renders one inventory slot for a character, soul or accessory into NGUI sprites and labels under
 * fixed child paths such as Icon, Info and Matching_0 to Matching_5. SetSoul and SetAccessary copy
 * their data into a new Character and hand it to SetCharacter, which sets the icon, level, match
 * slots, upgrade text, stars, job and name. The mode saved by SetCharacter is later read by Clear
 * when it resets the slot. ClickIcon routes a tap to the lobby panel for the current page, and
 * ItemActive dims or restores the slot by saving and reapplying its widget colors.
 */
using UnityEngine;

public class LobbyInvenItem : MonoBehaviour {
	public enum Mode {
		CHARACTER,
		SOUL,
		ACCESSARY
	};
	public Character character;
	
	public bool m_bMiniMode = false;
	
	public GameObject MiniInfoStarObj;
	public GameObject InfoObj;
	
	private Mode mMode;
	private GameObject dontused = null;
	
	/// <summary>
	/// Widget colors saved by ItemActive(false), matched by index to GetComponentsInChildren order,
	/// and written back by ItemActive(true).
	/// </summary>
	private Color[] colors;
	
	public void Clear() {
		character = null;
		Transform icon = transform.Find("Icon");
		icon.GetComponent<UISprite>().spriteName = "Friend";
		// Clear is the only place dontused is assigned, so the accessory check in SetCharacter can
		// toggle it only after Clear has run; until then the null checks skip it.
		dontused = icon.FindChild("DonUse").gameObject;

		UILabel levelString = icon.GetComponentInChildren<UILabel>();
		if(levelString != null) 
		{
			levelString.text = "Lv";  
		}
		// Up to six Matching_N children are handled; missing ones are skipped. In CHARACTER mode
		// each one gets the sprite for 'D', the same character SetSoul and SetAccessary write into
		// every MC slot.
		for(int i = 0; i < 6; ++i) {
			if(icon.Find("Matching_" + i) == null)
				continue;
			UISprite match = icon.Find("Matching_" + i).GetComponent<UISprite>();
			if(mMode == Mode.CHARACTER) {
				match.gameObject.SetActive(true);
				match.spriteName = GlobalUtils.GetMatchingSprite('D');
			}else {
				match.color = Color.clear;
				match.gameObject.SetActive(false);
			}
		}
		
		Transform trInfo = transform.Find("Info");
		
		if(trInfo)
		{
			Transform trJob = trInfo.Find("Job");
			if(trJob)
			{
				trInfo.Find("Job").GetComponent<UILabel>().text = "none";
			}
			trInfo.Find("Name").GetComponent<UILabel>().text = "Name";
			Transform trTeam = trInfo.Find("Team");
			if(trTeam != null)
			{
				trTeam.GetComponent<UISprite>().enabled = false;
			}
		}

	}
	
	public void SetCharacter(Character c, Mode mode = Mode.CHARACTER) {
		
		// The mode is stored before the null check so that a later Clear sees the mode of the last
		// call, even when the slot was hidden.
		mMode = mode;
		
		character = c;
		
		if(c == null) {
			gameObject.SetActive(false);
			return;
		}
		
		gameObject.SetActive(true);
	

		
		Transform icon = transform.Find("Icon");
		

		
		// The icon stays hidden until a sprite has been set, then is re-enabled in whichever
		// branch runs.
		icon.GetComponent<UISprite>().enabled = false;
		
		int pos = c.baseData.szFileName.IndexOf("_");
		// A file name with an underscore after its first character, such as "a_b" (IndexOf 1),
		// takes this branch; "ab" (-1) and "_b" (0) take the switch below.
		if(pos > 0) {
			string icon_sprite_names = c.baseData.szFileName;
			UISprite icon_ = icon.GetComponent<UISprite>();
			if(mode == Mode.ACCESSARY) 
			{
				GlobalUtils.SetAccessarySprite(icon_, icon_sprite_names);
			}
			else if(mode == Mode.SOUL)
			{
				GlobalUtils.SetSoulSprite(icon_, icon_sprite_names);
			}
			else
			{
				GlobalUtils.SetCharSprite(icon_, c.baseData.charType, icon_sprite_names ,c.baseData.Star);
			}

			icon_.enabled = true;
		}
		else {
			UISprite icon_ = icon.GetComponent<UISprite>();
			switch(mode)
			{
				case Mode.ACCESSARY:
					GlobalUtils.SetAccessarySprite(icon_, c.baseData.szFileName);
					break;
				case Mode.CHARACTER:
					GlobalUtils.SetCharSprite(icon_, c.baseData.charType, c.baseData.szFileName, c.baseData.Star);
					break;
				case Mode.SOUL:
					GlobalUtils.SetSoulSprite(icon_, c.baseData.szFileName);
					break;

			}
			icon_.enabled = true;
		}

		if(this.transform.FindChild("Info/Label_Level") != null)
		{
			UILabel levelString = this.transform.FindChild("Info/Label_Level").GetComponent<UILabel>();
			if(levelString != null)
			{
				// Souls and accessories are built with Level 0, so their level label is emptied
				// rather than showing "Lv. 0".
				if(c.updateData.Level > 0)
				{

					levelString.text = "Lv. " + c.updateData.Level.ToString();
					
				}
				else
				{
					levelString.text = string.Empty;
				}
			}
		}
			
		
		for(int i = 0; i < 6; ++i) {
			if(icon.Find("Matching_" + i) == null)
				continue;
			UISprite match = icon.Find("Matching_" + i).GetComponent<UISprite>();
			if(mMode == Mode.CHARACTER) {
                match.gameObject.SetActive(true);
                // Reads MC[i] for every Matching_N child present, so MC needs at least as many
                // characters as the highest index found; six covers all of them.
                match.spriteName = GlobalUtils.GetMatchingSprite(c.baseData.MC[i]);
			}else {
				// Outside CHARACTER mode the match icons are made transparent as well as inactive.
				match.color = Color.clear;
                match.gameObject.SetActive(false);
			}
		}
		
		// Info/Label_Upgrade is used first and Icon/Label_Upgrade only when it is absent; buildUp
		// 0 shows nothing and buildUp 3 shows "+3".
		Transform label_upgrade = transform.Find("Info/Label_Upgrade");
		if(label_upgrade != null) {
			if(c.updateData.buildUp == 0) 
				label_upgrade.GetComponent<UILabel>().text = string.Empty;
			else
				label_upgrade.GetComponent<UILabel>().text = "+" + c.updateData.buildUp;
		}
		else {
			label_upgrade = transform.Find("Icon/Label_Upgrade");
			if(label_upgrade != null) {
				if(c.updateData.buildUp == 0)
					label_upgrade.GetComponent<UILabel>().text = string.Empty;
				else
					label_upgrade.GetComponent<UILabel>().text = "+" + c.updateData.buildUp;
			}
		}
		
		// Mini mode shows only the star count and needs MiniInfoStarObj assigned with a Count
		// child; the Info panel below is not touched.
		if(m_bMiniMode == true)
		{
			MiniInfoStarObj.SetActive(true);
			
			MiniInfoStarObj.transform.Find("Count").GetComponent<UILabel>().text = c.baseData.Star.ToString();
		}
		else
		{
			Transform Info = this.transform.Find("Info");
			if(Info)
			{
				string jobname = "none";
				if(mMode == Mode.CHARACTER)
				{
					// Attack types with no case here, including every type not listed, fall to
					// "Skill".
					switch((GogCharacterBase.ATT_TYPE)c.baseData.AttackType)
					{
						case GogCharacterBase.ATT_TYPE.MACHINE:
							jobname = "MachineGun";
							break;
						case GogCharacterBase.ATT_TYPE.GATLING:
							jobname = "GatlingGun";
							break;
						case GogCharacterBase.ATT_TYPE.SHOTGUN:
							jobname = "ShotGun";
							break;
						case GogCharacterBase.ATT_TYPE.PISTOL:
							jobname = "Pistol";
							break;
                        case GogCharacterBase.ATT_TYPE.SPLASH:
                        case GogCharacterBase.ATT_TYPE.SPLASH2:
							jobname = "Splash";
							break;
  		                case GogCharacterBase.ATT_TYPE.LIGHTING_FISSURE:
                        case GogCharacterBase.ATT_TYPE.AUTO_BOMB_Eff:     
							jobname = "Wizard";
							break;
						default:
							jobname = "Skill";
							break;	
					}
				}
				else if(mMode == Mode.SOUL)
				{
					jobname = "t_invenitem_soul";	
				}
				else if(mMode == Mode.ACCESSARY)
				{
					jobname = c.baseData.szName;
				}
				
				Transform trJob = Info.Find("Job");
				if(trJob != null)
				{
					Info.Find("Job").GetComponent<UILabel>().text = jobname;
				}
				
				
				// Star_Pos and StarObj must both exist under Info, since their results are used
				// without a null check.
				GlobalUtils.MakeStar(Info.Find("Star_Pos"), Info.Find("StarObj").gameObject, c.baseData.Star);
				
				UILabel name = Info.Find("Name").GetComponent<UILabel>();
				if(mMode == Mode.ACCESSARY)
				{
					// An accessory shows no name text; its name was already used as the job text
					// above.
					name.text = string.Empty;
					name.color =  Color.red;
					
					// The mark starts hidden, then is shown for type 3 accessories when the
					// character chosen in the equipment panel is WEAPON, or for type 2 when it is
					// SKILL.
					if(Singleton<StaticObject>.Instance.lobbyManager.lobbyEquipment != null)
					{
						int nCharacterListSN = Singleton<StaticObject>.Instance.lobbyManager.lobbyEquipment.mCharacterListSN;
						
						GogCharacterInfo sCharacterInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(nCharacterListSN);
						
						if(dontused != null)
							dontused.SetActive(false);
							
						if(sCharacterInfo.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.WEAPON)
						{
							if(c.baseData.AttackType == 3 && dontused != null)
							{
								dontused.SetActive(true);
							}
						}
						else if(sCharacterInfo.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL)
						{
							if(c.baseData.AttackType == 2 && dontused != null)
							{
								dontused.SetActive(true);
							}
						}
					}
				}
				else
				{
					// A nonzero teamPos marks a team member: cyan name and the Team sprite
					// enabled; zero gives a white name and no sprite.
					if(c.updateData.teamPos == 0)
					{
						name.text = c.baseData.szName;
						name.color = Color.white;
					}
					else
					{
						name.text = c.baseData.szName;
						name.color = Color.cyan;
					}
				}
				

				if(c.updateData.teamPos != 0)
				{
					if(Info.Find("Team") != null)
					{
						Info.Find("Team").GetComponent<UISprite>().enabled = true;
					}
				}
				else
				{
					if(Info.Find("Team") != null)
					{
						Info.Find("Team").GetComponent<UISprite>().enabled = false;
					}
				}
			
			}
		}
	}
	
	public void SetSoul(SoulInfo soul) {
		// Wraps the soul's fields in a new Character so SetCharacter can draw it in SOUL mode.
		Character c = new Character();
		c.baseData = new Character.CharacterBase();
		c.updateData = new Character.CharacterUpdateData();
		c.baseData.CharacterSN = soul.SoulSN;
		c.updateData.CharacterListSN = soul.ListSN;
		c.baseData.Star = soul.Star;
		c.baseData.szName = soul.Name;
		c.baseData.szFileName = GlobalUtils.GetSoulSpriteName(soul.EvolutionType);
		c.baseData.StatusType = soul.EvolutionType;
		
		// 아래는 어떤 기능이 틀어졌을때 혹이 몰라서 일단 셋팅함
		c.baseData.HP = 1;
		c.baseData.GunSN = 0;
		c.baseData.SkillSN = 0;
		c.baseData.AttackType = 0;
		c.baseData.MC = "DDDDDD";
		
		c.updateData.Level = 0;
		c.updateData.CurExpPerLevel = 0;
		c.updateData.TotalExpPerLevel = 0;
		c.updateData.buildUp = 0;
		c.updateData.buildUp_point = 0;
		c.updateData.equip_Top = 0;
		c.updateData.equip_Left = 0;
		c.updateData.equip_Right = 0;
		c.updateData.teamPos = 0;
		c.updateData.SlotPos = 0;
		
		SetCharacter(c, Mode.SOUL);
	}
	
	// 악세사리도 영혼석과 비슷함 
	public void SetAccessary(AccessaryInfo acc) {
		Character c = new Character();
		c.baseData = new Character.CharacterBase();
		c.updateData = new Character.CharacterUpdateData();
		
		
		GlobalUtils.DebugLog("acc info : " + acc.AccessarySN);
		// The accessory's star, name, sprite file and type come from its table row, not from acc
		// itself.
		AccessaryTableManager.AccessaryInfo accTable = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(acc.AccessarySN);
		GlobalUtils.DebugLog("LoadAccessaryTable AccessarySN: " + accTable.AccessarySN + ", Name: "+ accTable.Name+", Star: " + accTable.Star); 
		
		c.baseData.CharacterSN = acc.AccessarySN;
		c.updateData.CharacterListSN = acc.ListSN;
		c.baseData.Star = accTable.Star;
		c.baseData.szName = accTable.Name;
		c.baseData.szFileName = accTable.File;
		
		// Type becomes AttackType, which SetCharacter compares with 2 and 3 to decide whether the
		// mark is shown.
		c.baseData.AttackType = accTable.Type;
		c.baseData.StatusType = accTable.AppendType;
		
		// 아래는 어떤 기능이 틀어졌을때 혹이 몰라서 일단 셋팅함
		c.baseData.MC = "DDDDDD";
		c.baseData.HP = 1;
		c.baseData.GunSN = 0;
		c.baseData.SkillSN = 0;
		
		c.updateData.Level = 0;
		c.updateData.CurExpPerLevel = 0;
		c.updateData.TotalExpPerLevel = 0;
		c.updateData.buildUp = 0;
		c.updateData.buildUp_point = 0;
		c.updateData.equip_Top = 0;
		c.updateData.equip_Left = 0;
		c.updateData.equip_Right = 0;
		c.updateData.teamPos = 0;
		c.updateData.SlotPos = 0;
		
		SetCharacter(c, Mode.ACCESSARY);
	}
	
	void SetMiniMode()
	{
		// Hides the Info panel and sets the flag SetCharacter reads to draw only the star count.
		InfoObj.SetActive(false);
		m_bMiniMode = true;
		
		MiniInfoStarObj.SetActive(true);
	}
	
	/// <summary>
	/// Taps on an empty slot are ignored; on GET_CHARACTER a tap does nothing.
	/// </summary>
	public void ClickIcon() {
		if(character == null)
			return;
		StaticObject.LOBBY_PAGE nowpage = Singleton<StaticObject>.Instance.nowPage;
		LobbyManager lobby = Singleton<StaticObject>.Instance.lobbyManager;
		if(nowpage == StaticObject.LOBBY_PAGE.WAITINGROOM){
			lobby.lobbyWaitingRoom.ClickItem(character);
		}else if(nowpage == StaticObject.LOBBY_PAGE.GET_CHARACTER){
		}else if(nowpage == StaticObject.LOBBY_PAGE.ENCHANT
			|| nowpage == StaticObject.LOBBY_PAGE.COMPOSE){
			// Characters placed in a team can't be picked as enchant or compose targets; a message
			// box is shown.
			if(character.updateData.teamPos != 0) {
				Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_invenitem_is_in_team");
				return;
			}
			LobbyUpgrade upgrade = Singleton<StaticObject>.Instance.lobbyManager.lobbyUpgrade;
			upgrade.SetDestCharacter(character);
			// The previously selected slot is re-enabled before this one becomes the selection and
			// is dimmed.
			if(upgrade.mSelectedItem != null)
				upgrade.mSelectedItem.ItemActive(true);
			upgrade.mSelectedItem = this;
			upgrade.mSelectedItem.ItemActive(false);
		}else if(nowpage == StaticObject.LOBBY_PAGE.EQUIPMENT)
		{
			int nListSN = character.updateData.CharacterListSN;
			LobbyEquipment lobbyequipF = lobby.lobbyEquipment;
			lobbyequipF.mSelectedAccessaryListSN = character.updateData.CharacterListSN;
			lobbyequipF.ShowDetail(nListSN, LobbyEquipment.DetailPanelEnableButton.EQUIP_SELL);

		}
	}
	
	/// <summary>
	/// Starts true because a new slot is shown undimmed; it guards against saving already-dimmed
	/// colors twice.
	/// </summary>
	bool m_bItemActive = true;
	public void ItemActive(bool bActive) {
		// Repeating the same state returns early; otherwise two false calls would save gray colors
		// and the original ones could not be restored.
		if(m_bItemActive == bActive) {
			return;
		}
		m_bItemActive = bActive;
		
		if(!m_bItemActive) {
			GetComponent<UIButton>().enabled = false;
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
			if(colors == null || colors.Length < widgets.Length) {
				colors = new Color[widgets.Length];
			}
			for(int i = 0; i < widgets.Length; ++i) {
				colors[i] = widgets[i].color;	
				// Multiplying by Color.gray (0.5, 0.5, 0.5, 1) halves RGB and keeps alpha, so
				// white (1,1,1,1) becomes (0.5,0.5,0.5,1).
				widgets[i].color = widgets[i].color * Color.gray;
			}
		}else {
			GetComponent<UIButton>().enabled = true;
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
			// With no saved colors every widget is set to white.
			if(colors == null) {
				Debug.LogError("widgets is NULL !!");
				for(int i = 0; i < widgets.Length; ++i) {
					widgets[i].color = Color.white;	
				}
			}else {
				// Only indices present in both arrays are restored, so widgets added after dimming
				// keep their current color.
				for(int i = 0; i < widgets.Length && i < colors.Length; ++i) {
					widgets[i].color = colors[i];	
				}
			}
		}
	}
	
	
	public int GetCharacterSN()
	{
		// Returns the CharacterListSN from updateData, not baseData.CharacterSN; -1 means the slot
		// has no character.
		if(character == null)
		{
			return -1;
		}
		else
		{
			int m_nListSN = character.updateData.CharacterListSN;
			return m_nListSN;
		}
	}
	
	/// <summary>
	/// Draws a GogCharacterBase in the mini layout: sprite named FileName, AILevel in the Icon
	/// label, "+0" upgrade and the star count. It leaves character unchanged, so ClickIcon and
	/// GetCharacterSN use whatever SetCharacter last stored.
	/// </summary>
	public void SetByGogCharacterBase(GogCharacterBase CharacerBase)
	{
			if(CharacerBase == null)
			{
				gameObject.SetActive(false);
				return;
			}
			
			gameObject.SetActive(true);
		

			
			Transform icon = transform.Find("Icon");
			

			
			icon.GetComponent<UISprite>().enabled = false;
			
			GlobalUtils.DebugLog("Char Icon : " + CharacerBase.FileName);
			int pos = CharacerBase.FileName.IndexOf("_");
			if(pos > 0) 
			{
				string icon_sprite_names = CharacerBase.FileName;
				icon.GetComponent<UISprite>().spriteName = icon_sprite_names;
				icon.GetComponent<UISprite>().enabled = true;
			}
			else 
			{
				icon.GetComponent<UISprite>().spriteName = CharacerBase.FileName;
				icon.GetComponent<UISprite>().enabled = true;
			}

			icon.FindChild("Label").GetComponent<UILabel>().text = CharacerBase.AILevel.ToString();
			
			
			// Looks for Label_Upgrade directly under the slot, not under Info or Icon as
			// SetCharacter does.
			Transform label_upgrade = transform.Find("Label_Upgrade");
			if(label_upgrade != null) 
			{
					label_upgrade.GetComponent<UILabel>().text = "+0";
			}
			
			
			MiniInfoStarObj.SetActive(true);
			
			MiniInfoStarObj.transform.Find("Count").GetComponent<UILabel>().text = CharacerBase.Star.ToString();
	}
}
