/*
 * Drives the lobby's top bar: currency counters, a stamina counter with a recharge timer, the user
 * level and experience panel, a ticket day counter, and a subtitle bar whose back button target
 * depends on the current lobby page. InitialSetup caches child UI references by hierarchy path,
 * and the other methods read those cached fields. SetHUDMode is the per-page entry point: it shows
 * the HUD, refreshes every counter, picks a subtitle and back callback, and may switch the dungeon
 * mode. The dungeon mode decides which stamina, cooldown and coin fields of the owner info are
 * shown and which icons their buttons use. DoUpdate re-reads the recharge cooldown about every
 * half second, and OpenDoor and CloseDoor show and hide a loading screen.
 */
using UnityEngine;

public class LobbyHUD : HLobbyUIBase
{
	/// <summary>
	/// Selects which stamina, cooldown and coin values of the owner info the HUD shows and which
	/// icons the stamina and coin buttons use; changed only through SetDungeonMode.
	/// </summary>
	public enum DungeonMode
	{
		NORMAL_MISSION,
		INFINITY_WITHOUT_FRIEND,
		PVP,
		GATHERING,
		BOSS_RAID
	}

	public LobbyHUD.DungeonMode currentDungeonMode;

	/// <summary>
	/// Stamina value last read by RefreshStamina for the current mode. RefreshStaminaCoolTime
	/// compares it against 5, so RefreshStamina has to run first for the timer to match the mode.
	/// </summary>
	private int mStamina;

	/// <summary>
	/// Remaining recharge seconds for the current mode; it is only rewritten while stamina is below
	/// 5, so at full stamina it keeps its previous value.
	/// </summary>
	public int staminaCooltimeSec;

	private GameObject m_GO;

	private UILabel m_CashLabel;

	private UILabel m_GoldLabel;

	private UILabel m_PlayCountLabel;

	private UILabel m_LevelLabel;

	private UILabel m_RechargeTimeLabel;

	private UILabel m_ExpPercentLabel;

	private UILabel m_TicketLabel;

	private Transform mCommonMenu;

	private UIButton mCommonBackButton;

	private UILabel mLabelSubTitle;

	private UISprite mSprCommonTitle;

	private Transform mUserLevelInfo;

	private Transform mUserTicket;

	private UITexture mCommonBG;

	private GameObject goLoadingScreen;

	private LobbyDoor m_Door;

	/// <summary>
	/// Set to true by WaitCloseDoor; nothing in this class sets it back to false.
	/// </summary>
	public bool screenOpened;

	/// <summary>
	/// Back callback chosen by SetHUDMode. Assigning it does not change the button by itself; it
	/// takes effect only when SetDelegateCommonBackButton binds it.
	/// </summary>
	private EventDelegate.Callback mBackButtonEvent;

	public string leaderFile;

	private Transform commonBG;

	/// <summary>
	/// Seconds left until DoUpdate next refreshes the cooldown label.
	/// </summary>
	private float coolTimeUpdateTimeInterval = 0.5f;

	/// <summary>
	/// The 130 by 130 default is replaced in InitialSetup by the button's authored collider size,
	/// which ResetBackButtonColliderSize later restores.
	/// </summary>
	private Vector3 backButtonColliderInitSize = new Vector3(130f, 130f, 0f);

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// Returns early once mInitialized is true, so repeated calls do not redo the lookups
		// below.
		if (this.mInitialized)
		{
			return;
		}
		base.InitialSetup(lobbyManager);
		this.m_GO = base.gameObject;
		this.mUserLevelInfo = base.transform.FindChild("Lobby_Title/MainTitle/00_UserLevel_Info");
		// Labels found through these null-checked paths stay null when a path is missing, and the
		// refresh methods assume they were found.
		Transform transform = this.m_GO.transform.FindChild("Btns/00_AP_Btn/CountLabel");
		if (transform != null)
		{
			this.m_PlayCountLabel = transform.GetComponent<UILabel>();
		}
		transform = this.m_GO.transform.FindChild("Btns/01_Ruby_Btn/CountLabel");
		if (transform != null)
		{
			this.m_CashLabel = transform.GetComponent<UILabel>();
		}
		transform = this.m_GO.transform.FindChild("Btns/03_Gold_Btn/CountLabel");
		if (transform != null)
		{
			this.m_GoldLabel = transform.GetComponent<UILabel>();
		}
		transform = this.mUserLevelInfo.FindChild("01_UserLevel");
		if (transform != null)
		{
			this.m_LevelLabel = transform.GetComponent<UILabel>();
		}
		transform = this.m_GO.transform.FindChild("Btns/00_AP_Btn/TimerLabel");
		if (transform != null)
		{
			this.m_RechargeTimeLabel = transform.GetComponent<UILabel>();
		}
		transform = this.mUserLevelInfo.FindChild("06_ExpPer");
		if (transform != null)
		{
			this.m_ExpPercentLabel = transform.GetComponent<UILabel>();
		}
		// Gives every particle system under the HUD's object render queue 3040 on its renderer's
		// material; each one must have a Renderer.
		ParticleSystem[] componentsInChildren = this.m_GO.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			ParticleSystem particleSystem = componentsInChildren[i];
			particleSystem.GetComponent<Renderer>().material.renderQueue = 3040;
		}
		// These lookups have no null checks, so every one of these paths must exist or setup stops
		// with an exception.
		this.mCommonMenu = base.transform.FindChild("Lobby_Title/SubTitle");
		this.mCommonBackButton = this.mCommonMenu.FindChild("BtnsLabels/Backbtn").GetComponent<UIButton>();
		// Records the back button's collider size as authored so each SetHUDMode call can put it
		// back.
		this.backButtonColliderInitSize = this.mCommonBackButton.GetComponent<BoxCollider>().size;
		this.mLabelSubTitle = this.mCommonMenu.FindChild("BtnsLabels/TitleLabel").GetComponent<UILabel>();
		// The common background sits under the parent of the below-3D UI camera rather than under
		// this HUD, and is moved onto the UI_Below layer.
		this.mCommonBG = this.mLobbyManager.mCameraUIBelow3D.transform.parent.FindChild("UI_CommonBG/BG").GetComponent<UITexture>();
		GlobalUtils.MoveToLayer(this.mCommonBG.transform, LayerMask.NameToLayer("UI_Below"));
		this.goLoadingScreen = base.transform.FindChild("Mission_Door").gameObject;
		this.m_Door = this.goLoadingScreen.GetComponent<LobbyDoor>();
		this.mUserTicket = this.mUserLevelInfo.FindChild("01_Ticket");
		this.m_TicketLabel = this.mUserTicket.FindChild("Sprite_BG(2)/Label").GetComponent<UILabel>();
		// Must come after the label lookups, because SetDungeonMode reads m_PlayCountLabel and
		// m_GO and refreshes the counters.
		this.SetDungeonMode(LobbyHUD.DungeonMode.NORMAL_MISSION);
	}

	public void SetHUDMode(StaticObject.LOBBY_PAGE page)
	{
		this.SetEnable(true);
		this.SetEnableHUD(true);
		this.RefreshAllCurrency();
		this.ResetBackButtonColliderSize();
		// Cleared first, so HOME, GET_CHARACTER, DIALOG, INFINITY1, PVP, BOSSRAID, BOSSRAIDWAIT
		// and any page without a case end up with an empty subtitle.
		this.mLabelSubTitle.text = string.Empty;
		if (page == StaticObject.LOBBY_PAGE.HOME)
		{
			this.SetEnableUserLevelInfo(true);
			this.SetEnableCommonMenu(false);
			// Home always returns to NORMAL_MISSION. Non-home pages other than INFINITY1, PVP and
			// BOSSRAID keep whatever mode was last set.
			this.SetDungeonMode(LobbyHUD.DungeonMode.NORMAL_MISSION);
			this.RefreshUserInfo();
		}
		else
		{
			this.SetEnableUserLevelInfo(false);
			this.SetEnableCommonMenu(true);
			// Default back target is the home page; the cases below replace it where a page needs
			// its own back handling.
			this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.OpenHome);
			switch (page)
			{
			case StaticObject.LOBBY_PAGE.SELECT_DUNGEON:
				this.mLabelSubTitle.text = "t_subtitle_dungeon";
				break;
			case StaticObject.LOBBY_PAGE.STAGESELECT:
				this.mLabelSubTitle.text = "t_subtitle_mission";
				break;
			case StaticObject.LOBBY_PAGE.FRIEND:
				this.mLabelSubTitle.text = "t_subtitle_friend";
				break;
			case StaticObject.LOBBY_PAGE.INGAME_READY:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.dungeonMenu.mInGameReady.ButtonClickBack);
				this.mLabelSubTitle.text = "t_subtitle_ready";
				break;
			case StaticObject.LOBBY_PAGE.WAITINGROOM:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.lobbyWaitingRoom.ButtonClickHome);
				this.mLabelSubTitle.text = "t_subtitle_team";
				break;
			case StaticObject.LOBBY_PAGE.ENCHANT:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.OpenDetailInfo_Recent);
				this.mLabelSubTitle.text = "t_subtitle_enchant";
				break;
			case StaticObject.LOBBY_PAGE.COMPOSE:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.OpenDetailInfo_Recent);
				this.mLabelSubTitle.text = "t_subtitle_combine";
				break;
			case StaticObject.LOBBY_PAGE.DETAILINFO:
				this.mLabelSubTitle.text = "t_subtitle_detail";
				break;
			case StaticObject.LOBBY_PAGE.MY_ROOM:
				this.mLabelSubTitle.text = "t_subtitle_character";
				break;
			case StaticObject.LOBBY_PAGE.GET_CHARACTER:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.lobbyGetCharacter.ButtonClickBack);
				// Hides the whole HUD again right after it was shown at the top of this method.
				this.SetEnableHUD(false);
				break;
			case StaticObject.LOBBY_PAGE.STORE:
				this.mLabelSubTitle.text = "t_subtitle_shop";
				break;
			case StaticObject.LOBBY_PAGE.MAIL_BOX:
				this.mLabelSubTitle.text = "t_subtitle_mailbox";
				break;
			case StaticObject.LOBBY_PAGE.EQUIPMENT:
				this.mLabelSubTitle.text = "t_subtitle_equipment";
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.lobbyEquipment.ClickBackButton);
				break;
			case StaticObject.LOBBY_PAGE.ACHIEVEMENT:
				this.mLabelSubTitle.text = "t_subtitle_quest";
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.lobbyAchievement.ClickBackButton);
				break;
			case StaticObject.LOBBY_PAGE.DIALOG:
				// DIALOG and BOSSRAIDWAIT hide the bar and the HUD, yet the OpenHome callback is
				// still bound by the delayed call below.
				this.SetEnableCommonMenu(false);
				this.SetEnableHUD(false);
				break;
			case StaticObject.LOBBY_PAGE.INFINITY1:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.dungeonMenu.mLobbyInfinity.ButtonClickBack);
				this.SetDungeonMode(LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND);
				break;
			case StaticObject.LOBBY_PAGE.PVP:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.dungeonMenu.mLobbyPVP.ButtonClickBack);
				this.SetDungeonMode(LobbyHUD.DungeonMode.PVP);
				break;
			case StaticObject.LOBBY_PAGE.BRANCH_SHOP:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.dungeonMenu.mLobbyBranch.OnClickBack);
				this.mLabelSubTitle.text = "t_subtitle_shop";
				break;
			case StaticObject.LOBBY_PAGE.BOSSRAID:
				this.mBackButtonEvent = new EventDelegate.Callback(this.mLobbyManager.dungeonMenu.mLobbyBossRaid.ButtonClickBack);
				this.SetDungeonMode(LobbyHUD.DungeonMode.BOSS_RAID);
				break;
			case StaticObject.LOBBY_PAGE.BOSSRAIDWAIT:
				this.SetEnableCommonMenu(false);
				this.SetEnableHUD(false);
				break;
			}
			// Binding is scheduled through the base's delayed event with 0.01 seconds, so the
			// button reads mBackButtonEvent as it stands when that event fires.
			this.SetDelegateCommonBackButton_Delayed();
		}
	}

	public void SetEnableHUD(bool bEnabled)
	{
		this.m_GO.SetActive(bEnabled);
	}

	public void SetEnableUserLevelInfo(bool bEnabled)
	{
		this.mUserLevelInfo.gameObject.SetActive(bEnabled);
	}

	private void RefreshUserInfo()
	{
		// Own home shows the owner's info, visits show the visited user's info, and any other home
		// mode leaves the panel as it was.
		if (this.mLobbyManager.lobbyHomeMode == LobbyHome.Mode.MY_HOME)
		{
			this.SetUserInfo(Singleton<UserManager>.Instance.GetMyUserInfo());
		}
		else if (this.mLobbyManager.lobbyHomeMode == LobbyHome.Mode.VISIT_FRIEND || this.mLobbyManager.lobbyHomeMode == LobbyHome.Mode.VISIT_PVP_RANKER)
		{
			this.SetUserInfo(this.mLobbyManager.infoFriendUserVisiting);
		}
	}

	private void SetUserInfo(UserInfo user)
	{
		int level = user.Level;
		this.m_LevelLabel.text = "Lv. " + level;
		this.SetLeaderIcon();
		// The ratio feeds both the percent label and the bar fill; for example 30 of 120 gives
		// 0.25, shown as "25" with the bar a quarter full. The percent is truncated, so 0.999
		// shows "99".
		float curExpPerLevel = (float)user.CurExpPerLevel;
		float totalExpPerLevel = (float)user.TotalExpPerLevel;
		float num = curExpPerLevel / totalExpPerLevel;
		this.m_ExpPercentLabel.text = string.Format("{0}", (int)(num * 100f));
		Transform transform = this.mUserLevelInfo.FindChild("03_EXPBG/04_EXPBar");
		if (transform != null)
		{
			transform.GetComponent<UISprite>().fillAmount = num;
		}
		transform = this.mUserLevelInfo.FindChild("02_UserName");
		if (transform != null)
		{
			// An empty user name falls back to the nickname stored in the app's main info.
			if (string.IsNullOrEmpty(user.Name))
			{
				transform.GetComponent<UILabel>().text = Singleton<StaticObject>.Instance.m_AppMainInfo.m_NickName;
			}
			else
			{
				transform.GetComponent<UILabel>().text = user.Name;
			}
		}
	}

	public void SetEnableCommonMenu(bool bEnabled)
	{
		this.mCommonMenu.gameObject.SetActive(bEnabled);
	}

	public void SetDelegateCommonBackButton()
	{
		// EventDelegate.Set replaces the click list with this single callback instead of adding to
		// it.
		EventDelegate.Set(this.mCommonBackButton.onClick, this.mBackButtonEvent);
	}

	public void SetDelegateCommonBackButton_Delayed()
	{
		base.RegisterDelayedEvent(0.01f, new EventDelegate.Callback(this.SetDelegateCommonBackButton));
	}

	public void SetLeaderIcon()
	{
		// The leader icon is a sibling of the level label named 00_CharIcon.
		UISprite component = this.m_LevelLabel.transform.parent.FindChild("00_CharIcon").GetComponent<UISprite>();
		// The leader is the first character found with teamPos 1 and SlotPos 0, taken from the
		// visited home's characters when visiting or from the owner's inventory otherwise. It is
		// found in dictionary enumeration order. The visiting branch calls the SetCharSprite
		// overload without CharacterType.
		if (this.mLobbyManager.lobbyHomeMode == LobbyHome.Mode.VISIT_FRIEND || this.mLobbyManager.lobbyHomeMode == LobbyHome.Mode.VISIT_PVP_RANKER)
		{
			foreach (GogCharacterInfo current in this.mLobbyManager.dicFriendsHomeCharacter.Values)
			{
				if (current.m_CharacterUpdateData.teamPos == 1L)
				{
					if (current.m_CharacterUpdateData.SlotPos == 0L)
					{
						GlobalUtils.SetCharSprite(component, current.m_GogCharacterBase.FileName, current.m_GogCharacterBase.Star);
						component.color = Color.white;
						this.leaderFile = current.m_GogCharacterBase.FileName;
						return;
					}
				}
			}
		}
		else
		{
			foreach (GogCharacterInfo current2 in Singleton<GogCharacterInven>.Instance.DicInvenCharacter.Values)
			{
				if (current2.m_CharacterUpdateData.teamPos == 1L)
				{
					if (current2.m_CharacterUpdateData.SlotPos == 0L)
					{
						GlobalUtils.SetCharSprite(component, current2.m_GogCharacterBase.CharacterType, current2.m_GogCharacterBase.FileName, current2.m_GogCharacterBase.Star);
						component.color = Color.white;
						this.leaderFile = current2.m_GogCharacterBase.FileName;
						return;
					}
				}
			}
		}
		// With no leader found, the icon turns transparent instead of hiding, and leaderFile is
		// cleared to null.
		component.color = Color.clear;
		this.leaderFile = null;
	}

	public void SetActiveBackButton(bool bActive)
	{
		this.mCommonBackButton.gameObject.SetActive(bActive);
	}

	private void SetDungeonMode(LobbyHUD.DungeonMode dungeonMode)
	{
		this.currentDungeonMode = dungeonMode;
		// The stamina button is the parent of the play count label; the coin button is
		// 02_Bounus_Btn, using the first UISprite and UIButton found in its children.
		UISprite component = this.m_PlayCountLabel.transform.parent.GetComponent<UISprite>();
		UIButton component2 = this.m_PlayCountLabel.transform.parent.GetComponent<UIButton>();
		UISprite componentInChildren = this.m_GO.transform.FindChild("Btns/02_Bounus_Btn").GetComponentInChildren<UISprite>();
		UIButton componentInChildren2 = this.m_GO.transform.FindChild("Btns/02_Bounus_Btn").GetComponentInChildren<UIButton>();
		switch (dungeonMode)
		{
		case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			// Both spriteName and normalSprite are set so the button's idle state does not switch
			// back to the old icon. BOSS_RAID uses the same icons as NORMAL_MISSION.
			component.spriteName = "infiIcon_01";
			componentInChildren.spriteName = "war_infinityIcon_00";
			component2.normalSprite = "infiIcon_01";
			componentInChildren2.normalSprite = "war_infinityIcon_00";
			break;
		case LobbyHUD.DungeonMode.GATHERING:
			component.spriteName = "AP_2";
			componentInChildren.spriteName = "Icon_Item";
			component2.normalSprite = "AP_2";
			componentInChildren2.normalSprite = "Icon_Item";
			break;
		case LobbyHUD.DungeonMode.PVP:
			component.spriteName = "starIcon_02";
			componentInChildren.spriteName = "starIcon_01";
			component2.normalSprite = "starIcon_02";
			componentInChildren2.normalSprite = "starIcon_01";
			break;
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
			component.spriteName = "boltIcon_00";
			componentInChildren.spriteName = "bIcon_00";
			component2.normalSprite = "boltIcon_00";
			componentInChildren2.normalSprite = "bIcon_00";
			break;
		case LobbyHUD.DungeonMode.BOSS_RAID:
			component.spriteName = "boltIcon_00";
			componentInChildren.spriteName = "bIcon_00";
			component2.normalSprite = "boltIcon_00";
			componentInChildren2.normalSprite = "bIcon_00";
			break;
		}
		// Refreshed right away so the counters match the new mode. RefreshStamina must precede
		// RefreshStaminaCoolTime because the timer depends on mStamina.
		this.RefreshExCoin();
		this.RefreshStamina();
		this.RefreshStaminaCoolTime();
	}

	public void RefreshAllCurrency()
	{
		this.RefreshGameCash();
		this.RefreshGameMoney();
		this.RefreshExCoin();
		this.RefreshStamina();
		this.RefreshTicketCash();
	}

	public void RefreshTicketCash()
	{
		if (Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentTime > 0)
		{
			this.mUserTicket.gameObject.SetActive(true);
			// For example a CashPaymentTime of 4320 gives 72 and then "D - 3". Integer division
			// truncates, so 1439 gives 23 and then "D - 0". A value of 0 or below hides the
			// ticket.
			int num = Singleton<UserManager>.Instance.mOwnerExInfo.CashPaymentTime / 60;
			this.m_TicketLabel.text = string.Format("D - {0}", num / 24);
		}
		else
		{
			this.mUserTicket.gameObject.SetActive(false);
		}
	}

	public void RefreshGameCash()
	{
		// The "#,0" format groups digits, so 1234567 shows as "1,234,567" with the current
		// culture's separator, and 0 shows "0".
		this.m_CashLabel.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney);
	}

	public void RefreshGameMoney()
	{
		this.m_GoldLabel.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney);
	}

	public void RefreshExCoin()
	{
		// The label is looked up by path on every call. BOSS_RAID shows SilverCoin, the same value
		// as NORMAL_MISSION.
		UILabel component = this.m_GO.transform.FindChild("Btns/02_Bounus_Btn/CountLabel").GetComponent<UILabel>();
		switch (this.currentDungeonMode)
		{
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
			component.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.SilverCoin);
			break;
		case LobbyHUD.DungeonMode.PVP:
			component.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.StarCoin);
			break;
		case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			component.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.BioCoin);
			break;
		case LobbyHUD.DungeonMode.GATHERING:
			component.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.WrencheCoin);
			break;
		case LobbyHUD.DungeonMode.BOSS_RAID:
			component.text = string.Format("{0:#,0}", Singleton<UserManager>.Instance.mOwnerExInfo.SilverCoin);
			break;
		}
	}

	public void RefreshStamina()
	{
		// BOSS_RAID reads the same Stamina field as NORMAL_MISSION; for example a value of 3 shows
		// "x3".
		switch (this.currentDungeonMode)
		{
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
			this.mStamina = Singleton<UserManager>.Instance.mOwnerExInfo.Stamina;
			break;
		case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			this.mStamina = Singleton<UserManager>.Instance.mOwnerExInfo.GoldStamina;
			break;
		case LobbyHUD.DungeonMode.PVP:
			this.mStamina = Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStamina;
			break;
		case LobbyHUD.DungeonMode.GATHERING:
			this.mStamina = Singleton<UserManager>.Instance.mOwnerExInfo.SilverStamina;
			break;
		case LobbyHUD.DungeonMode.BOSS_RAID:
			this.mStamina = Singleton<UserManager>.Instance.mOwnerExInfo.Stamina;
			break;
		}
		this.m_PlayCountLabel.text = string.Format("x{0}", this.mStamina);
	}

	private void RefreshStaminaCoolTime()
	{
		// At 5 or more the timer label is blank and the cooldown is not read.
		if (this.mStamina >= 5)
		{
			this.m_RechargeTimeLabel.text = string.Empty;
			return;
		}
		switch (this.currentDungeonMode)
		{
		case LobbyHUD.DungeonMode.NORMAL_MISSION:
			this.staminaCooltimeSec = (int)Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime;
			break;
		case LobbyHUD.DungeonMode.INFINITY_WITHOUT_FRIEND:
			this.staminaCooltimeSec = (int)Singleton<UserManager>.Instance.mOwnerExInfo.GoldStaminaCooltime;
			break;
		case LobbyHUD.DungeonMode.PVP:
			this.staminaCooltimeSec = (int)Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStaminaCooltime;
			break;
		case LobbyHUD.DungeonMode.GATHERING:
			this.staminaCooltimeSec = (int)Singleton<UserManager>.Instance.mOwnerExInfo.SilverStaminaCooltime;
			break;
		case LobbyHUD.DungeonMode.BOSS_RAID:
			this.staminaCooltimeSec = (int)Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime;
			break;
		}
		// A zero or negative cooldown blanks the label; otherwise minutes and two-digit seconds
		// are shown, so 125 seconds shows "2:05".
		if (this.staminaCooltimeSec <= 0)
		{
			this.m_RechargeTimeLabel.text = string.Empty;
		}
		else
		{
			this.m_RechargeTimeLabel.text = string.Format("{0}:{1:00}", this.staminaCooltimeSec / 60, this.staminaCooltimeSec % 60);
		}
	}

	public override void DoUpdate()
	{
		// Returns until initialization has run, so the cached labels exist.
		if (!this.mInitialized)
		{
			return;
		}
		// Only the timer label refreshes here. mStamina keeps the value from the last
		// RefreshStamina call, so the stamina count itself does not change until RefreshStamina
		// runs again.
		if (this.coolTimeUpdateTimeInterval <= 0f)
		{
			// The frame that refreshes resets the interval without subtracting deltaTime, so
			// refreshes come slightly more than 0.5 seconds apart.
			this.RefreshStaminaCoolTime();
			this.coolTimeUpdateTimeInterval = 0.5f;
			return;
		}
		this.coolTimeUpdateTimeInterval -= Time.deltaTime;
	}

	public void OpenDoor()
	{
		// The loading door is set up with a random character from the character table before it is
		// shown.
		GogCharacterBase characterTableRand = Singleton<Tablesmanager>.Instance.m_CharacterTableManager.GetCharacterTableRand();
		this.m_Door.Init(characterTableRand);
		this.goLoadingScreen.SetActive(true);
	}

	public void CloseDoor()
	{
		// Invoke looks up WaitCloseDoor by name after one second, so renaming that method stops
		// the door from closing, without a compile error.
		base.Invoke("WaitCloseDoor", 1f);
	}

	private void WaitCloseDoor()
	{
		this.screenOpened = true;
		this.goLoadingScreen.SetActive(false);
	}

	private void SetBackButtonColliderSize(Vector3 vSize)
	{
		this.mCommonBackButton.GetComponent<BoxCollider>().size = vSize;
	}

	private void ResetBackButtonColliderSize()
	{
		// Restores the size recorded in InitialSetup; SetHUDMode calls this on every page change.
		this.SetBackButtonColliderSize(this.backButtonColliderInitSize);
	}

	public void ActiveCommonBG(bool isActive)
	{
	}
}
