/*
 * Shows the details of one boss raid mission in the lobby and starts that raid on the server.
 * InitialSetup has to run first: it finds the child widgets and loads the two icon atlases that
 * SetMissionDetail and SetIconSprite use. SetMissionDetail fills in the background, floor label,
 * reward icons and monster sprite, and records the mission as the shared selection. Pressing Start
 * checks the inventories and then POSTs a start request. On success the callback stores the exec
 * code, fills the raid waiting room and spends one stamina.
 */
using UnityEngine;
using LitJson;

public class LobbyBossRaidDetail : HLobbyUIBase 
{
	private BossRaidMissionTableManager.BossRaidMission  MissionInfo;
	
	private	UISprite	SprBG;
	private UIButton	BtnStart;
	private UILabel		LbMission;
	
	
	// reward icons
	private	UISprite  Reward_Sprite_1;
	private	UISprite  Reward_Sprite_2;
	private	UISprite  Reward_Sprite_3;
	
	private UISprite  monsters;
	
	private UIAtlas atlasCharacter;
	private UIAtlas atlasItem;

	public override void InitialSetup( LobbyManager lobbyManager )
	{
		// Once mInitialized is true, the widget lookups, atlas loads and click binding are not
		// repeated.
		if ( mInitialized == true )
			return;
		
		base.InitialSetup(lobbyManager);
		
		SprBG = transform.FindChild ("Sprite_Title_Image").GetComponent<UISprite> ();
		BtnStart = transform.FindChild ("3_Button_Start").GetComponent<UIButton> ();
		LbMission = transform.FindChild ("MissionLabel").GetComponent<UILabel> ();
		
		Reward_Sprite_1 = transform.FindChild ("Reward/Reward_Sprite_1").GetComponent<UISprite> ();
		Reward_Sprite_2 = transform.FindChild ("Reward/Reward_Sprite_2").GetComponent<UISprite> ();
		Reward_Sprite_3 = transform.FindChild ("Reward/Reward_Sprite_3").GetComponent<UISprite> ();
		
		monsters = transform.FindChild("4_Monster_Info/Sprite_1").GetComponent<UISprite>();
		
		atlasCharacter = GlobalUtils.CreateInst<UIAtlas>("Temp/Atlas/Char_Soul_Icon");
		atlasItem = GlobalUtils.CreateInst<UIAtlas>("Temp/Atlas/Item_Icon");
		
		EventDelegate.Set( BtnStart.GetComponent<UIButton>().onClick, OnStartBtnClick );
	}
	
	public void SetMissionDetail( BossRaidMissionTableManager.BossRaidMission missionInfo, bool playAble )
	{
		// A repeat call for the same RaidSN returns here, so a changed playAble value is not
		// applied to the button.
		if ( MissionInfo != null && MissionInfo.RaidSN == missionInfo.RaidSN )
			return;
		
		MissionInfo	= missionInfo;

		// Records the selected mission on the shared table manager as well as on this panel.
		Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.selectMission = missionInfo;
		
		
		// The "eclipse" mission uses a fixed background sprite; every other mission uses its
		// FileName as the sprite name.
		if ( MissionInfo.FileName.Equals ("eclipse")) {
			SprBG.spriteName = "bossImg_01";
		}  
		else {
			SprBG.spriteName = MissionInfo.FileName;
		}
		
		BtnStart.enabled = playAble;
		BtnStart.isEnabled = playAble;

		// Single-digit raid numbers are zero-padded, so RaidSN 7 gives "AVERNUS-B07F" and 12 gives
		// "AVERNUS-B12F".
		if(MissionInfo.RaidSN < 10)
		{
			LbMission.text="AVERNUS-B0"+MissionInfo.RaidSN.ToString()+"F";
		}
		else
		{
			LbMission.text="AVERNUS-B"+MissionInfo.RaidSN.ToString()+"F";

		}

		// set mission reward
		SetIconSprite (MissionInfo.RewardItemType1, MissionInfo.RewardItemSN1, Reward_Sprite_1);
		SetIconSprite (MissionInfo.RewardItemType2, MissionInfo.RewardItemSN2, Reward_Sprite_2);
		SetIconSprite (MissionInfo.RewardItemType3, MissionInfo.RewardItemSN3, Reward_Sprite_3);
		
		
		GogMonsterBase monsterInfo = Singleton<Tablesmanager>.Instance.m_MonsterTableManager.GetMonsterTable (MissionInfo.MonsterSN);
		monsters.spriteName = monsterInfo.FileName;
		
		
	}
	
	/// <summary>
	/// "A" puts an accessory icon from the item atlas in the slot, and "S" puts a soul icon from
	/// the character atlas, chosen by its EvolutionType. Any other type hides the slot.
	/// </summary>
	void SetIconSprite(string type, int sn, UISprite spr)
	{
		// The slot is switched on first, so a slot hidden for an earlier mission shows again.
		spr.gameObject.SetActive(true);
	
		
		if ("A" == type)
		{
			AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary (sn);
			spr.atlas = atlasItem;
			spr.spriteName = info.File;
		}
		else if ("S" == type)
		{
			SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo (sn);
			spr.atlas = atlasCharacter;
			spr.spriteName = GlobalUtils.GetSoulSpriteName(info.EvolutionType);
		}
		else
		{
			spr.gameObject.SetActive(false);
		}
	}
	
	private void OnStartBtnClick()
	{
		// The request is blocked with a message if either the soul inventory or the accessory
		// inventory is full.
		if (Singleton<GogCharacterInven>.Instance.SoulInvenIsFull () || 
		    Singleton<GogCharacterInven>.Instance.AccessaryInvenIsFull ()) {
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox ("t_Inventory_closed", null);	
			return;
		} 
		
		GameStartAsk ();
		
	}

	private void GameStartAsk()
	{
		// 메시지를 만듬
		GOGWebMsg msg = new GOGWebMsg ();
		
		string userID		= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString ();
		string userCode 	= Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		// The user serial number and auth code are sent as URL path segments.
		msg.SetUrl( GlobalUtils.SER_URL() + "GOG/bossraid/bossraidstart/" + userID + "/" + userCode );
		
		msg.AddKeyValue ("nRaidSN", MissionInfo.RaidSN);
		// '팀 최대 체력'
		msg.AddKeyValue ("nHP", Singleton<GogCharacterInven>.Instance.GetFinalTeamHP(1));

		// 요청값 설정
		msg.SetCallbackInfo (gameObject, "GameStartAskOK", "GameStartFail");
		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send( msg, GOGNetwork.WebMessageType.POST );
		
	}

	private void GameStartAskOK (WWW www)
	{
		JsonData root = JsonMapper.ToObject (www.text);

		// Only a result of 1 counts as success; any other value is shown with the server's
		// message.
		int result = JsonUtil.GetSafeInt32 (root, "result");
		if (result != 1) {
			string message = JsonUtil.GetSafeString (root, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage (result, message, null);
			return;
		}

		string code = JsonUtil.GetSafeString (root, "RaidExecCode");
		Singleton<StaticObject>.Instance.gameExecCode = code;

		int startTime = JsonUtil.GetSafeInt32 (root, "StartTime");
		// The timer is set before the party_members check, so it is set even when that list is
		// missing.
		mLobbyManager.lobbyRaidWaitingRoom.SetTimer (startTime);

		JsonData partyMembers = JsonUtil.GetSafeJsonObj (root, "party_members");
		// With no party list, the method stops here: the waiting page is not opened, the mission
		// is not stored and no stamina is spent.
		if (partyMembers == null)
			return;

		mLobbyManager.OpenPage( StaticObject.LOBBY_PAGE.BOSSRAIDWAIT );
		for (int i=0; i<partyMembers.Count; ++i) {
			JsonData member = partyMembers [i];
			string nickName = JsonUtil.GetSafeString (member, "NickName");
			int evolType = JsonUtil.GetSafeInt32 (member, "EvolutionType");
			int star = JsonUtil.GetSafeInt32 (member, "Star");
			int level = JsonUtil.GetSafeInt32 (member, "ULevel");
			int hp = JsonUtil.GetSafeInt32 (member, "HP");
			// Members with an empty nickname or no matching character are skipped, but each one
			// still uses up its slot number, i+1.
			if (nickName.Length > 0) {
				GogCharacterBase charInfo = Singleton<GogCharacterInven>.Instance.GetCharacterBaseOfEvolTypeDef(evolType,star);
				if(charInfo != null){
				mLobbyManager.lobbyRaidWaitingRoom.AddMember (nickName, 
				                                              charInfo.FileName,
				                                              level,
				                                              hp, 
				                                              i+1,
				                                              evolType);
				}
			}
		}

		Singleton<StaticObject>.Instance.bossRaidMission = MissionInfo;

		Singleton<UserManager>.Instance.mOwnerExInfo.Stamina --;
		// When one start brings stamina down from 5 to 4, the cooldown is reset to the default.
		if (Singleton<UserManager>.Instance.mOwnerExInfo.Stamina == 4) {
			Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime = Singleton<UserManager>.Instance.StaminaCooltimeDefault;
		}
	}

	void GameStartFail (WWW www)
	{
		// Shows the raw response text after a fixed prefix.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("GameStartFail : " + www.text, null, string.Empty);
	}

}
