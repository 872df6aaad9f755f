/*
 * Drives the lobby's dungeon-selection panel, which has an infinity dungeon button, a boss raid
 * button and a PVP button. InitialSetup binds the click handlers, writes the fixed titles and lock
 * texts, and moves the panel onto its UI layer. SetEnable runs on each show or hide: it toggles
 * camera culling and input for that layer, then locks or unlocks buttons from the player's level
 * and shared StaticObject flags. The click handlers re-check the same level thresholds before
 * asking the LobbyManager to open a page.
 */
using UnityEngine;

public class LobbySelectDungeon : HLobbyUIBase
{
	/// <summary>
	/// Levels are compared with "&lt;", so a player at exactly 10 may enter PVP and one at exactly
	/// 5 may enter the infinity dungeon.
	/// </summary>
	private const int PVP_ENTRY_LEVEL_MINIMUM = 10;
	private const int INFINITY01_ENTRY_LEVEL_MINIMUM = 5;
	private const int BOSSRAID_LEVEL_MINIMUM = 7;
	
	/// <summary>
	/// Cleared only when the panel is enabled, never when it is disabled.
	/// </summary>
	public bool bNeedNotice = false;
    public bool pvp = false;
    /// <summary>
    /// Together with StaticObject.isinfinityNew, this decides whether the infinity button shows its
    /// New marker.
    /// </summary>
    public bool infi = false;

	/// <summary>
	/// Returns at once if the panel is already initialized, so the bindings and texts below run
	/// once per instance.
	/// </summary>
	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// start call
		if(mInitialized == true) return;
		
		base.InitialSetup(lobbyManager);
		
		// make button event
		SetButton("1_Button_Avernus_1/Sprite_BG_Off",new EventDelegate.Callback(OnClickBtnInfinity1));
		SetButton("2_Button_Avernus_2/Sprite_BG_Off",new EventDelegate.Callback(OnClickBtnBossRaid));
		SetButton("3_Button_Iscariot/Sprite_BG_Off",new EventDelegate.Callback(OnClickBtnPVP));
		
		// set title
		SetLabelText("1_Button_Avernus_1/Sprite_BG_Off/Label_Title","t_dungeon_infinity");
		SetLabelText("3_Button_Iscariot/Sprite_BG_Off/Label_Title","t_dungeon_pvp");
 
		// restrictions by level
		transform.FindChild("2_Button_Avernus_2/Label_Unlock").gameObject.SetActive(true);
		transform.FindChild("2_Button_Avernus_2/Sprite_New").gameObject.SetActive(false);
		SetLabelText("2_Button_Avernus_2/Label_Unlock",GlobalUtils.GetText("t_dungeon_update_waiting"));
		// The requirement text is filled with the same constant the click handler checks, so the
		// label and the message box show the same level.
		SetLabelText("1_Button_Avernus_1/Label_Unlock",string.Format(GlobalUtils.GetText("t_dungeon_need_user_level"),INFINITY01_ENTRY_LEVEL_MINIMUM));
		SetLabelText("3_Button_Iscariot/Label_Unlock",string.Format(GlobalUtils.GetText("t_dungeon_need_user_level"),PVP_ENTRY_LEVEL_MINIMUM));

		// set ui depth
		mUIDepthLayer = "UI01";
		GlobalUtils.MoveToLayer(transform,LayerMask.NameToLayer(mUIDepthLayer));
	}

	public override void SetEnable(bool bEnable)
	{
		// start
		base.SetEnable(bEnable);
		// Toggling both masks with the panel means its layer is drawn and takes input only while
		// the panel is enabled.
		mLobbyManager.ModifyCameraCullingMask(mUIDepthLayer,bEnable);
		mLobbyManager.ModifyUICameraEventMask(mUIDepthLayer,bEnable);

		// get related children
		GameObject labelDungeon1Unlock = transform.FindChild("1_Button_Avernus_1/Label_Unlock").gameObject;
		GameObject spriteDungeon1New = transform.FindChild("1_Button_Avernus_1/Sprite_New").gameObject;
		BoxCollider boxcolliderDungeon1Button = transform.FindChild("1_Button_Avernus_1/Sprite_BG_Off").GetComponent<BoxCollider>();
		GameObject labelDungeon3Unlock = transform.FindChild("3_Button_Iscariot/Label_Unlock").gameObject;
		GameObject spriteDungeon3New = transform.FindChild("3_Button_Iscariot/Sprite_New").gameObject;
		BoxCollider boxcolliderDungeon3Button = transform.FindChild("3_Button_Iscariot/Sprite_BG_Off").GetComponent<BoxCollider>();

 		// get data
 		UserInfo myUserInfo = Singleton<UserManager>.Instance.GetMyUserInfo() as UserInfo;

		// modify labels and buttons' state
		if(myUserInfo.Level < INFINITY01_ENTRY_LEVEL_MINIMUM)
		{
			labelDungeon1Unlock.SetActive(true);
			spriteDungeon1New.SetActive(false);
			boxcolliderDungeon1Button.enabled = false;

			labelDungeon3Unlock.SetActive(true);
			spriteDungeon3New.SetActive(false);
			boxcolliderDungeon3Button.enabled = false;
		}
		else if(myUserInfo.Level < PVP_ENTRY_LEVEL_MINIMUM)
		{
			labelDungeon1Unlock.SetActive(false);
			spriteDungeon1New.SetActive(false);
			boxcolliderDungeon1Button.enabled = true;

			labelDungeon3Unlock.SetActive(true);
			spriteDungeon3New.SetActive(false);
			boxcolliderDungeon3Button.enabled = false;
		}
		else
		{
			labelDungeon1Unlock.SetActive(false);
			spriteDungeon1New.SetActive(false);
			boxcolliderDungeon1Button.enabled = true;
			
			labelDungeon3Unlock.SetActive(false);
			spriteDungeon3New.SetActive(false);
			boxcolliderDungeon3Button.enabled = true;
		}
		
		// The shared flag is reset after the marker is shown, so it appears on one enable and not
		// again until something sets the flag.
		if(infi && Singleton<StaticObject>.Instance.isinfinityNew){
			spriteDungeon1New.SetActive(true);
			Singleton<StaticObject>.Instance.isinfinityNew = false;
        }
		
		// The first pass sets isboss to true, and both branches leave the boss raid marker hidden.
		if(Singleton<StaticObject>.Instance.isboss){
			transform.FindChild("2_Button_Avernus_2/Sprite_New").gameObject.SetActive(false);
        }
		else {
			transform.FindChild("2_Button_Avernus_2/Sprite_New").gameObject.SetActive(false);
			Singleton<StaticObject>.Instance.isboss = true;
		}
		
		if(bEnable == true)
			bNeedNotice = false;
	}

	/// <summary>
	/// Below the minimum, a message box with the required level is shown instead of opening the
	/// page.
	/// </summary>
	public void OnClickBtnInfinity1()
	{
		// get data
 		UserInfo myUserInfo = Singleton<UserManager>.Instance.GetMyUserInfo() as UserInfo;

		if(myUserInfo.Level < INFINITY01_ENTRY_LEVEL_MINIMUM)
		{
			string messageText = string.Format(GlobalUtils.GetText("t_dungeon_need_user_level"),INFINITY01_ENTRY_LEVEL_MINIMUM);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox(messageText,null, string.Empty);
		}
		else
		{
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.INFINITY1);
		}
	}
	
	/// <summary>
	/// Opens the boss raid page with no level check.
	/// </summary>
	public void OnClickBtnBossRaid()
	{
		// get data
 		UserInfo myUserInfo = Singleton<UserManager>.Instance.GetMyUserInfo() as UserInfo;
		
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.BOSSRAID);
	}
	
	/// <summary>
	/// Same rule as the infinity handler, using the PVP minimum of 10.
	/// </summary>
	public void OnClickBtnPVP()
	{
		// get data
 		UserInfo myUserInfo = Singleton<UserManager>.Instance.GetMyUserInfo() as UserInfo;
		
		if(myUserInfo.Level < PVP_ENTRY_LEVEL_MINIMUM)
		{
			string messageText = string.Format(GlobalUtils.GetText("t_dungeon_need_user_level"),PVP_ENTRY_LEVEL_MINIMUM);
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox(messageText,null, string.Empty);
		}
		else
		{
			mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.PVP);
		}
	}


	// for Daily dungeon
	public void OnClickBtnRescue()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.RESCUE);
	}
	public void OnClickBtnPillage()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.PILLAGE);
	}
	public void OnClickBtnGathering()
	{
		mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.GATHERING);
	}
} // end of class
