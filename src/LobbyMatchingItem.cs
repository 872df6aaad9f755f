using System.Collections.Generic;
using JsonFx.Json;
using LitJson;
using UnityEngine;

public class LobbyMatchingItem : MonoBehaviour
{
	/// <summary>
	/// The first six values are cast from indices 0 to 5 in InitMatchingBars, so their order must
	/// match the Icon/Matching_0..5 children. The last two map to the Matching_0 and Matching_1
	/// children directly under this item.
	/// </summary>
	public enum MatchingBarType
	{
		TOP,
		TOP_L,
		BOTTOM_L,
		BOTTOM,
		BOTTOM_R,
		TOP_R,
		BETWEEN_MAIN_CHARACTER,
		BETWEEN_NEXT_CHARACTER		
	}

	public enum Mode
	{
		CHARACTER,
		FRIEND,
		ACCESSARY
	}

	public Character character;
	/// <summary>
	/// Null when the item has no "Select" child, and OnSelectButton then returns without touching
	/// matchingPos.
	/// </summary>
	private Transform selectTr = null;

	/// <summary>
	/// Slot index set by OnSelectButton and read by SetMatchingPos, the send methods and the
	/// callbacks. Slot 0 counts as the leader slot in team setting.
	/// </summary>
	private int matchingPos = 0;
	private Transform star;
	private Transform Level;

	private Dictionary<MatchingBarType, Transform> mDicMatchingBar = new Dictionary<MatchingBarType, Transform>();

	private Mode mMode = Mode.CHARACTER;

	/// <summary>
	/// Set by Send_CharacterTeamSetting when slot 0 is targeted and used by the success callbacks.
	/// leaderTeam is always 1 here, so the write goes to leaderFile[0].
	/// </summary>
	private bool isLeader = false;
	private int leaderTeam = 0;
	private string leaderFile = "";

	void Awake()
	{
		selectTr = transform.Find("Select");
		if (selectTr)
		{
			selectTr.gameObject.SetActive(false);
		}

		star = transform.Find("Icon/Star");
		// Either of these may be null; SetCharacter checks both before use.
		Level = transform.Find("Icon/Label");

		InitMatchingBars();
	}

	/// <summary>
	/// Resets the slot to an empty look with the "Friend" sprite. The Icon child must exist because
	/// it is not null-checked, but missing Matching_ sprites are skipped.
	/// </summary>
	public void Clear()
	{
		character = null;

		Transform iconTr = transform.Find("Icon");
		iconTr.GetComponent<UISprite>().spriteName = "Friend";
		iconTr = transform.Find("Matching_BG");
		if (iconTr)
		{
			for (int i = 0; i < 6; ++i)
			{
				if (iconTr.Find("Matching_" + i.ToString()) == null) continue;
				UISprite sprite = iconTr.Find("Matching_" + i.ToString()).GetComponent<UISprite>();
				sprite.spriteName = "teamSetting_graph_icon_00";
			}

			Transform labelUpgrade = iconTr.Find("Label_Upgrade");
			if (labelUpgrade != null)
				labelUpgrade.GetComponent<UILabel>().text = string.Empty;
		}

		Transform back = transform.Find("Matching_0");
		// Matching_1 is recoloured only when Matching_0 exists, to about RGB (31, 54, 51).
		if (back)
		{
			back.GetComponent<UISprite>().color = new Color(31f/255f, 54f/255f, 51f/255f);
			back = transform.Find("Matching_1");
			if(back) back.GetComponent<UISprite>().color = new Color(31f/255f, 54f/255f, 51f/255f);
		}
	}

	/// <summary>
	/// c and its baseData and updateData must be non-null. ACCESSARY mode uses the file name as the
	/// sprite name directly. Other modes look up the character type by CharacterSN and pass it to
	/// GlobalUtils.SetCharSprite.
	/// </summary>
	public void SetCharacter(Character c, Mode mode = Mode.CHARACTER)
	{
		mMode = mode;

		character = c;

		Transform iconTr = transform.Find("Icon");

		if(mMode == Mode.ACCESSARY)
		{
			iconTr.GetComponent<UISprite>().spriteName = c.baseData.szFileName;
		}
		else 
		{
			GlobalUtils.SetCharSprite(iconTr.GetComponent<UISprite>(), Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTable(c.baseData.CharacterSN).CharacterType, c.baseData.szFileName, c.baseData.Star);
		}

		if (mode == Mode.FRIEND)
		{
			if (Level != null)
			{
				Level.gameObject.SetActive(true);
				Level.GetComponent<UILabel>().text = "Lv. " + c.updateData.Level.ToString();
			}

			if (star != null)
			{
				star.gameObject.SetActive(true);
				// Width grows by 128 per star, so 3 stars give a 384 by 127 sprite.
				star.GetComponent<UISprite>().SetDimensions(128 * c.baseData.Star, 127);
			}
		}
			
		iconTr = transform.Find("Matching_BG");
		if (iconTr != null)
		{
			// Unlike Clear, this loop requires all six Matching_ children. A non-empty MC must
			// hold at least six characters, one per sprite. An empty MC leaves the sprites as they
			// were.
			for (int i = 0; i < 6; ++i )
			{
				UISprite sprite = iconTr.Find("Matching_" + i.ToString()).GetComponent<UISprite>();
				if (!string.IsNullOrEmpty(c.baseData.MC))
				{
					sprite.spriteName = GlobalUtils.GetMatchingSprite(c.baseData.MC[i]);
				}
			}

			Transform labelUpgrade = iconTr.Find("Label_Upgrade");
			if (labelUpgrade != null)
			{
				// A buildUp of 0 shows nothing; 3 shows "+3".
				if (c.updateData.buildUp == 0)
				{
					labelUpgrade.GetComponent<UILabel>().text = string.Empty;
				}
				else
				{
					labelUpgrade.GetComponent<UILabel>().text = "+" + c.updateData.buildUp;
				}
			}
		}
	}

	/// <summary>
	/// An accessary SN missing from the table clears the slot. Otherwise it fills a Character with
	/// the accessary SN in CharacterSN and the list SN in CharacterListSN, which ClickIcon later
	/// passes to ShowDetail.
	/// </summary>
	public void SetAccessary(UserAccessaryInfo accInfo)
	{
		int accSN = accInfo.AccessarySN;
		AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(accSN);
		if(info == null)
		{
			Clear();
			return;
		}

		Character casted = new Character();
		casted.baseData = new Character.CharacterBase();
		casted.updateData = new Character.CharacterUpdateData();

		casted.updateData.CharacterListSN = accInfo.AccessaryListSN;

		casted.baseData.CharacterSN = accSN;
		casted.baseData.Star = info.Star;
		casted.baseData.szName = info.Name;
		casted.baseData.szFileName = info.File;
		// Six 'D' characters give all six matching sprites the sprite
		// GlobalUtils.GetMatchingSprite returns for 'D'.
		casted.baseData.MC = "DDDDDD";
		casted.baseData.HP = 1;
		casted.baseData.GunSN = 0;
		casted.baseData.SkillSN = 0;

		casted.updateData.Level = 0;
		casted.updateData.CurExpPerLevel = 0;
		casted.updateData.TotalExpPerLevel = 0;
		casted.updateData.buildUp = 0;
		casted.updateData.buildUp_point = 0;

		casted.updateData.equip_Top = 0;
		casted.updateData.equip_Left = 0;
		casted.updateData.equip_Right = 0;
		casted.updateData.teamPos = 0;
		casted.updateData.SlotPos = 0;

		SetCharacter(casted, Mode.ACCESSARY);
	}

	/// <summary>
	/// Looks the accessary up in the inventory. If it is missing, the error is logged and the slot
	/// keeps its current content rather than being cleared.
	/// </summary>
	public void SetAccessary(int accessaryListSN)
	{
		AccessaryInfo accInfo = Singleton<GogCharacterInven>.Instance.GetAccessaryInstance(accessaryListSN);

		if(accInfo == null)
		{
			Debug.LogError("No accInfo : accessaryListSN: " + accessaryListSN);
			return;
		}

		UserAccessaryInfo userAccInfo = new UserAccessaryInfo();

		userAccInfo.AccessaryListSN = accessaryListSN;
		userAccInfo.AccessarySN = accInfo.AccessarySN;
		userAccInfo.EnchantLevel = accInfo.EnchantLevel;

		SetAccessary(userAccInfo);
	}

	/// <summary>
	/// An empty slot ignores clicks. On the equipment page only accessary slots react, by opening
	/// the detail panel with no buttons. On other pages the character goes to the waiting room.
	/// </summary>
	public void ClickIcon()
	{
		if (character == null)
			return;

		if (Singleton<StaticObject>.Instance.nowPage == StaticObject.LOBBY_PAGE.EQUIPMENT)
		{
			if(mMode == Mode.ACCESSARY)
			{
				LobbyEquipment lobbyEquipment = Singleton<StaticObject>.Instance.lobbyManager.lobbyEquipment;
				lobbyEquipment.ShowDetail(character.updateData.CharacterListSN, LobbyEquipment.DetailPanelEnableButton.NONE);
			}
		}
		else
		{
			Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.ClickItem(character);
		}
	}

	/// <summary>
	/// Callback named in SetMatchingPos's confirm box; it performs the same equip as an empty
	/// target. Both this and CancleEquipItem release the selection and keep matchingPos.
	/// </summary>
	public void OKEquipItem()
	{
		TutorialManager.Instance.equipPos = matchingPos;
		Singleton<StaticObject>.Instance.lobbyManager.lobbyEquipment.EquipAccessaryReq(matchingPos);
		OnSelectButton(false, matchingPos);
	}

	public void CancleEquipItem()
	{
		Singleton<StaticObject>.Instance.lobbyManager.lobbyEquipment.SetActiveMatchingArrows(false);
		OnSelectButton(false, matchingPos);
	}

	public void SetMatchingPos()
	{
		LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
		if (Singleton<StaticObject>.Instance.nowPage == StaticObject.LOBBY_PAGE.EQUIPMENT)
		{
			// matchingPos is cast to LobbyEquipment.ItemType. An occupied equipment slot asks for
			// confirmation before replacing.
			if (lobbyManager.lobbyEquipment.DicMactingItem[(LobbyEquipment.ItemType)matchingPos].character != null)
			{
                Singleton<MessageBoxUI>.Instance.ShowMessgeBoxOK_Cancle("t_equip_item_already", this.gameObject, "OKEquipItem", "CancleEquipItem");
			}
			else
			{
				TutorialManager.Instance.equipPos = matchingPos;
				lobbyManager.lobbyEquipment.EquipAccessaryReq(matchingPos);
				OnSelectButton(false, matchingPos);
			}
		}
		else if (lobbyManager.m_TeamCharacterSetMode == LobbyManager.TeamCharacterSetMode.SET_MODE)
		{
			// SET_MODE places the editing character at matchingPos in team 1. POS_CHANGE moves it
			// within its current team.
			Send_CharacterTeamSetting(lobbyManager.m_EditingCharacterSN, this.gameObject, 
			                          "CallOK_CharacterTeamSetting", "CallFail_CharacterTeamSetting");
		}
		else if (lobbyManager.m_TeamCharacterSetMode == LobbyManager.TeamCharacterSetMode.POS_CHANGE)
		{
			Send_CharacterPosChage(lobbyManager.m_EditingCharacterSN, matchingPos, this.gameObject,
			                       "CallOK_CharacterPosChage", "CallFail_CharacterPosChage");
		}
	}

	/// <summary>
	/// While selected, the collider and button are disabled so the item cannot be clicked again
	/// until released.
	/// </summary>
	public void OnSelectButton(bool bValue, int pos)
	{
		if(null == selectTr)
		{
			return;
		}

		matchingPos = pos;

		if(bValue)
		{
			GetComponent<BoxCollider>().enabled = false;
			GetComponent<UIButton>().enabled = false;
			selectTr.gameObject.SetActive(true);
		}
		else
		{
			GetComponent<BoxCollider>().enabled = true;
			GetComponent<UIButton>().enabled = true;
			selectTr.gameObject.SetActive(false);
		}
	}

	/********************************************************************/
	// - 캐릭터 슬롯 정보 교환.
	private void Send_CharacterTeamSetting(int CharacterListSN, GameObject obj, string CallbackSuccess, string CallbackFail)
	{
		// During the team-setting tutorial, no request is sent and the tutorial callback runs
		// locally.
		if (TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._TEAMSEETING)
		{
			TutoCallOK_CharacterTeamSetting();
			return;
		}

		GOGWebMsg wm = new GOGWebMsg();
		string strUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		string strURL = GlobalUtils.SER_URL() + "GOG/character/teamarrange/" + strUserSN + "/" + authCode;

        GogCharacterInfo info = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);

        // Targeting slot 0 records the character's file name so a successful reply can update the
        // inventory's leader file. The character must exist in the inventory, or
        // info.m_GogCharacterBase throws.
        if (matchingPos == 0)
        {
            this.isLeader = true;
            this.leaderTeam = 1;
            this.leaderFile = info.m_GogCharacterBase.FileName;
        }
        else
        {
            this.isLeader = false;
        }

		wm.AddKeyValue("nCharacterListSN", CharacterListSN);
		wm.AddKeyValue("nTeamPos", 1);
		wm.AddKeyValue("nSlotPos", matchingPos);

		wm.SetUrl(strURL);
		wm.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);

		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(wm, GOGNetwork.WebMessageType.POST);

		// The loading circle stays on until one of the callbacks turns it off.
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
	}

	// 튜토용 콜백
	private void TutoCallOK_CharacterTeamSetting()
	{
		// The tutorial rejects slot 0 with the same message the server's 504 result produces.
		if (matchingPos == 0)
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_team_error_504");
		else
		{
			if (TutorialManager.Instance.teamJoinBtnClick)
			{
				Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.TutoBGDisable();
			}

			// - 캐릭터 위치 변경.
			Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.ChangeMatchingPos(character, matchingPos);

			TutorialManager.Instance.isPalying = false;
			
			if(isLeader)
			{
				isLeader = false;
				Singleton<GogCharacterInven>.Instance.leaderFile[leaderTeam - 1] = leaderFile;
			}
		}
	}

	private void CallOK_CharacterTeamSetting(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);

		// The reply's "result" field decides the outcome: 1 moves the character, 504 shows the
		// team error and hides the select arrow, and any other code goes to ErrorMessage with the
		// raw text.
		LitJson.JsonData Root = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(Root, "result");

		if (result == 1)
		{
			// - 캐릭터 위치 변경.
			Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.ChangeMatchingPos(character, matchingPos);

			// The leader file changes only after the server confirms the placement.
			if(isLeader)
			{
				isLeader = false;
				Singleton<GogCharacterInven>.Instance.leaderFile[leaderTeam - 1] = leaderFile;
			}
		}
		else if (result == 504)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_team_error_504");
			Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.HideSelectArrow();
		}
		else
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, www.text);
	}

	/// <summary>
	/// Runs when the request itself fails, so there is no result code to show.
	/// </summary>
	private void CallFail_CharacterTeamSetting(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_team_failed_setting");
	}

	/********************************************************************/
	// - 유닛 위치 변경.
	private void Send_CharacterPosChage(int CharacterListSN, int targetSlot, GameObject obj, string CallbackSuccess, string CallbackFail)
	{
		GOGWebMsg wm = new GOGWebMsg();
		
		string strUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		string strURL = GlobalUtils.SER_URL() + "GOG/character/slotmove/" + strUserSN + "/" + authCode;
		
		// Unlike team setting, both the list SN and the team position are read from the inventory
		// record, so the character must be present there.
		GogCharacterInfo info = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);

		wm.AddKeyValue("nCharacterListSN", info.m_CharacterUpdateData.CharacterListSN);
		wm.AddKeyValue("nTeamPos", info.m_CharacterUpdateData.teamPos);

		wm.AddKeyValue("nTargetSlotPos", targetSlot);

		wm.SetUrl(strURL);
		wm.SetCallbackInfo(this.gameObject, CallbackSuccess, CallbackFail);

		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		network.Send(wm, GOGNetwork.WebMessageType.POST);

		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);	
	}

	private void CallOK_CharacterPosChage(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		
		LitJson.JsonData Root = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(Root, "result");
		
		// Only result 1 moves the character; every other code goes to ErrorMessage.
		if (result == 1)
		{
			// - 캐릭터 위치 변경.
			Singleton<StaticObject>.Instance.lobbyManager.lobbyWaitingRoom.ChangeMatchingPos(character, matchingPos);
		}
		else
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, www.text);
	}

	private void CallFail_CharacterPosChage(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("CallFail_CharacterPosChage");
	}

	/*
	 * 연계 표시 관련
	 */
	
	private void InitMatchingBars()
	{
		// Clearing first keeps Dictionary.Add from throwing on duplicate keys if this runs again.
		mDicMatchingBar.Clear();

		Transform trans = transform.FindChild("Matching_0");
		if (trans != null)
		{
			InitAniEffect(trans);
			mDicMatchingBar.Add(MatchingBarType.BETWEEN_MAIN_CHARACTER, trans);
		}

		trans = transform.FindChild("Matching_1");
		if (trans != null)
		{
			InitAniEffect(trans);
			mDicMatchingBar.Add(MatchingBarType.BETWEEN_NEXT_CHARACTER, trans);
		}

		// Index i maps to TOP through TOP_R, in the order MatchingBarType declares them.
		for (int i = 0; i < 6; i++)
		{
			trans = transform.FindChild("Icon/Matching_" + i.ToString());
			if (trans != null)
			{
				InitAniEffect(trans);
				mDicMatchingBar.Add((MatchingBarType)i, trans);
			}
		}
	}

	/// <summary>
	/// Each bar gets an alpha-type HUISimpleAni that starts disabled.
	/// </summary>
	private void InitAniEffect(Transform transMatchingBar)
	{
		HUISimpleAni ani = transMatchingBar.gameObject.AddComponent<HUISimpleAni>();
		ani.aniType = HUISimpleAni.AniType.ALPHA;
		ani.enableAni = false;
	}
}

/// <summary>
/// Plain data holder for one matched slot pair: a link transform, two border transforms, a colour
/// code defaulting to 'D' and a blink flag.
/// </summary>
public class MatchingPairInfo
{
	public SlotMatchingPair pairType;
	public Transform transLink = null;
	public Transform transBorder1 = null;
	public Transform transBorder2 = null;
	public char matColor = 'D';
	public bool bTwinkle = false;		// 깜박인다.
}
