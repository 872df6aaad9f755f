/*
 * Shows the detail page for one character in the lobby and handles the actions taken from it.
 * SetCharacter stores a GogCharacterInfo and the older Character derived from it, then spawns a
 * rotatable 3D model and fills the name, weapon icon, level, experience, stat rows, description
 * and team buttons. Each button handler follows the same pattern: close the detail view through
 * LobbyManager, record the edited character's serial number and sometimes a team edit mode, open
 * the target page, then call Clear. Level-up by gold, evolution and team release first pass a
 * confirm dialog or guard checks. They then POST to the server through GOGNetwork, which calls
 * back named methods on this GameObject; those methods update the inventory and money and redraw
 * the page with Clear followed by SetCharacter. While a tutorial is playing, TutorialManager is
 * told about each step, and level-up is applied locally without a request.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Relies on mLobbyManager and mInitialized from HLobbyUIBase; most handlers assume SetCharacter
/// has already run, because they read character or gogCharacter without checking for null.
/// </summary>
public class LobbyDetailInfo : HLobbyUIBase
{
    /// <summary>
    /// Caps checked only on the client side, always with &gt;=, so a value above a cap still counts
    /// as maxed.
    /// </summary>
    const int MAX_LEVEL = 30;
    const int MAX_ENCHANT_LEVEL = 10;
    const int MAX_STAR = 6;

	/// <summary>
	/// Set by SetCharacter and set to null by Clear. Join, Quit and MoveSlot return early when it
	/// is null.
	/// </summary>
	private Character character;
    /// <summary>
    /// Clear leaves this field as it is, so the IsMax checks still see the last shown character
    /// after Clear. TutoLevelUpByGoldOK and LevelUpByGoldOK depend on this when they call Clear and
    /// then SetCharacter(this.gogCharacter).
    /// </summary>
    private GogCharacterInfo gogCharacter;
	/// <summary>
	/// Model instance parented under CharacterModel/Model; Clear destroys it.
	/// </summary>
	private GameObject modelCharacter;
	/// <summary>
	/// Cached in Awake; SetCharacter finds it again if it is still null.
	/// </summary>
	private Transform infoTr;
	private Transform leaderTr;

	/// <summary>
	/// Set by whoever opens this page. ButtonClickExit returns to it, and MY_ROOM also hides the
	/// three team buttons in SetCharacter.
	/// </summary>
	public StaticObject.LOBBY_PAGE  pageToReturn = StaticObject.LOBBY_PAGE.HOME;

	private void Awake()
	{
		// The leader check sprite is looked up under CharacterDetail, so it depends on infoTr
		// having been found first.
		infoTr = transform.Find( "CharacterDetail" );
		leaderTr = infoTr.transform.Find("1_Title/3_Sprite_Leader_Check");
	}

    /// <summary>
    /// Returns early once mInitialized is set, so the buttons and labels are wired only on the
    /// first call.
    /// </summary>
    public override void InitialSetup(LobbyManager lobbyManager)
    {
        if (mInitialized)
            return;

        base.InitialSetup( lobbyManager );

		SetButton( "Btns/2_Button_Back" , new EventDelegate.Callback( ButtonClickExit ) );
		SetButton( "Btns/2_Button_Join" , new EventDelegate.Callback( ButtonClickJoin ) );
		SetButton( "Btns/2_Button_Move" , new EventDelegate.Callback( ButtonClickMoveSlot ) );
		SetButton( "Btns/2_Button_Quit" , new EventDelegate.Callback( ButtonClickQuit ) );
		SetButton( "Btns/4_Button_LevelUp" , new EventDelegate.Callback( ButtonClickLevelUpByGold ) );
		SetButton( "Btns/6_Button_Enchant" , new EventDelegate.Callback( ButtonClickEnchant ) );
		SetButton( "Btns/7_Button_Equip" , new EventDelegate.Callback( ButtonClickEquipItem ) );
		SetButton( "Btns/5_Button_Compose" , new EventDelegate.Callback( ButtonClickEvolution ) );


		// These pass text keys such as "t_detail_btn_join" rather than display text, leaving any
		// lookup to SetLabelText.
		SetLabelText( "Btns/2_Button_Join/Label" , "t_detail_btn_join");
		SetLabelText( "Btns/2_Button_Move/Label" , "t_detail_btn_move_slot" );
		SetLabelText( "Btns/2_Button_Quit/Label" , "t_detail_btn_quit_team" );
		SetLabelText( "Btns/4_Button_LevelUp/Label" , "t_detail_btn_lvup" );
		SetLabelText( "Btns/6_Button_Enchant/Label" , "t_detail_btn_enchant" );
		SetLabelText( "Btns/7_Button_Equip/Label" , "t_detail_btn_equip" );
		SetLabelText( "Btns/5_Button_Compose/Label" , "t_detail_btn_evolve" );
    }

	/// <summary>
	/// The base class is enabled first. The max checks then read gogCharacter, which can belong to
	/// the previously shown character because Clear keeps it; with no character yet, both checks
	/// return false and no flag is set.
	/// </summary>
	public override void SetEnable( bool bEnable )
	{
		base.SetEnable( bEnable );
		
		if( bEnable == true )
		{
			if( IsMaxLevel() == true || IsMaxEnchantLevel() == true )
			{
				// Asks the lobby manager to recheck finite quests when a character at the level or
				// enchant cap is shown.
				mLobbyManager.bNeedCheckFiniteQuestStatus = true;
			}
		}
	}

	/// <summary>
	/// Called after every navigation away. It drops the converted character and destroys the
	/// spawned model, but gogCharacter is kept.
	/// </summary>
	public void Clear()
	{
		character = null;
		
		
		if( modelCharacter != null )
		{
			Destroy( modelCharacter );
			modelCharacter = null;
		}
	}

    /// <summary>
    /// Call ResetFinalStat before any FinalStat() read below, so the bonus values in the stat rows
    /// come from a fresh calculation.
    /// </summary>
    public void SetCharacter(GogCharacterInfo gogCharInfo)
	{
        this.gogCharacter = gogCharInfo;
        this.gogCharacter.ResetFinalStat();
        this.character = gogCharInfo.GetConvertOldChacter();

        Character ch = this.character;
		
		// Assumes a CharacterModel child exists; only a missing Model child is handled, by the
		// else branch below.
		Transform modelTr = transform.Find( "CharacterModel" ).Find( "Model" );


        // Both branches below build the same "Prefab/Character/" path and set the model up the
        // same way, so whether the file name contains an underscore does not change the result.
        // Only a missing Model transform skips the model.
        int indexAppearPreFix = ch.baseData.szFileName.IndexOf("_");
		if( modelTr != null && indexAppearPreFix != -1)
		{
			string IDName = "Prefab/Character/" + ch.baseData.szFileName;
            
            
            // The instance is created as a child of modelTr, so it moves with the detail page.
            modelCharacter = GlobalUtils.CreateInstCharacter(gogCharInfo.m_GogCharacterBase, IDName, modelTr);
            

			// Loops the model's animation, and the added HSpinWithMouse component is what allows
			// dragging the model.
			modelCharacter.GetComponent<Animation>().GetComponent<Animation>().wrapMode = WrapMode.Loop;
			modelCharacter.AddComponent<HSpinWithMouse>();
		}
        else if (modelTr != null)
        {
            string IDName = "Prefab/Character/" + ch.baseData.szFileName;
            
            
            modelCharacter = GlobalUtils.CreateInstCharacter(gogCharInfo.m_GogCharacterBase, IDName, modelTr);

            modelCharacter.GetComponent<Animation>().GetComponent<Animation>().wrapMode = WrapMode.Loop;
            // Same setup as the first branch.
            modelCharacter.AddComponent<HSpinWithMouse>();
        }
        else
        {
            Debug.Log("Not Found Detail Page Model Transfrom");
        }

        // Covers SetCharacter being called before Awake has cached the transforms.
        if (null == infoTr)
        {
            infoTr = transform.Find("CharacterDetail");
            leaderTr = infoTr.transform.Find("1_Title/3_Sprite_Leader_Check");
        }

        // The name label sits under CharacterModel, not under infoTr.
        UILabel label_name = transform.Find("CharacterModel").Find("0_Character_Name").GetComponent<UILabel>();

        //강화

        //캐릭터 명 출력, 강화상태 포함
        int enchantLv = gogCharacter.m_CharacterUpdateData.EnchantLevel;
        if (enchantLv > 0)
        {
            // Example: enchant level 3 gives "<localized name> +3".
            label_name.text = string.Format("{0} +{1}", GlobalUtils.GetText(ch.baseData.szName), enchantLv); //강화 수치 출력
        }
        else
        {
            label_name.text = ch.baseData.szName;   //강화 전
        }
		
		//job icon    
        string weaponType = "none";
        // Maps the attack type to a sprite name part; for example, MACHINE becomes
        // "weapon_MachineGun_icon_00". LIGHTING_FISSURE and AUTO_BOMB_Eff share "Wizard", and any
        // type not listed falls to "Skill".
        switch ((GogCharacterBase.ATT_TYPE)ch.baseData.AttackType)
        {
            case GogCharacterBase.ATT_TYPE.MACHINE:
                weaponType = "MachineGun"; break;
            case GogCharacterBase.ATT_TYPE.GATLING:
                weaponType = "Gatling"; break;
            case GogCharacterBase.ATT_TYPE.SHOTGUN:
                weaponType = "ShotGun"; break;
            case GogCharacterBase.ATT_TYPE.PISTOL:
                weaponType = "Pistol"; break;
            case GogCharacterBase.ATT_TYPE.SPLASH:
                weaponType = "Splash"; break;
            case GogCharacterBase.ATT_TYPE.SPLASH2:
                weaponType = "Splash2"; break;
            case GogCharacterBase.ATT_TYPE.LIGHTING_FISSURE:
            case GogCharacterBase.ATT_TYPE.AUTO_BOMB_Eff:
                weaponType = "Wizard"; break;
            default:
                weaponType = "Skill"; break;
        }

		// Builds the sprite name as "weapon_" + the part chosen above + "_icon_00".
		infoTr.FindChild("1_Title/Job_BG/Sprite_Job").GetComponent<UISprite>().spriteName = "weapon_" + weaponType + "_icon_00"; 
		
		//Level
		infoTr.Find("2_Detail_Info").Find("1_Level").Find("1_Label_Level(KR)").GetComponent<UILabel>().text = "Lv. " + ch.updateData.Level.ToString();
		
		//Exp
		float expRate = (float)ch.updateData.CurExpPerLevel / (float)ch.updateData.TotalExpPerLevel;
		
		// expRate uses float division, so 45 of 120 gives 0.375, shown as "37%" after the int cast
		// truncates. A zero total does not throw, but it produces a value that is not finite.
		infoTr.Find("2_Detail_Info").Find("2_Exp").Find("1_Label_Exp").GetComponent<UILabel>().text = string.Format("{0}%",(int)(expRate*100));
		// The gauge takes the same rate, before truncation, as its fill amount.
		infoTr.Find("2_Detail_Info").Find("2_Exp").Find("3_Sprite_Gage").GetComponent<UISprite>().fillAmount = expRate;
		
		//캐릭터 Type 출력
        string typeString = string.Empty;
        // Status type codes map to fixed English labels; any other code, such as 1, leaves the
        // string empty and blanks the label.
        switch ( ch.baseData.StatusType )
        {
            case 6: typeString = "MULTI TYPE"; break;
            case 3: typeString = "ATTACK TYPE"; break;
            case 4: typeString = "SPEED TYPE"; break;
            case 2: typeString = "HEALTH TYPE"; break;
            case 5: typeString = "SUPPORT TYPE"; break;
        }
        transform.Find( "CharacterModel" ).Find( "3_Label_Type" ).GetComponent<UILabel>().text = typeString;
		
		
		//캐릭터가 팀에 존재할때만 온큰 킬때
		if(ch.updateData.teamPos != 0 && ch.updateData.SlotPos == 0)
			leaderTr.gameObject.SetActive(true);
		else
			leaderTr.gameObject.SetActive(false);
		
		
		//버튼 단계별 예외 처리 
		if( pageToReturn == StaticObject.LOBBY_PAGE.MY_ROOM )
		{
			// The leader mark above is lit only for a character on a team in slot 0, the same slot
			// that ButtonClickQuit refuses to release. From MY_ROOM all three team buttons are
			// hidden. A character on a team (teamPos not 0) gets Move and Quit, and anyone else
			// gets only Join.
			transform.FindChild( "Btns/2_Button_Join" ).gameObject.SetActive( false );
			transform.FindChild( "Btns/2_Button_Move" ).gameObject.SetActive( false );
			transform.FindChild( "Btns/2_Button_Quit" ).gameObject.SetActive( false );	
		}
		else
		if( ch.updateData.teamPos != 0 )
		{
			// On a team: Join is hidden, while Move and Quit are offered.
			transform.FindChild( "Btns/2_Button_Join" ).gameObject.SetActive( false );
			transform.FindChild( "Btns/2_Button_Move" ).gameObject.SetActive( true );
			transform.FindChild( "Btns/2_Button_Quit" ).gameObject.SetActive( true );
		}		
		else
		{
			// Not on a team: only Join is offered.
			transform.FindChild( "Btns/2_Button_Join" ).gameObject.SetActive( true );
			transform.FindChild( "Btns/2_Button_Move" ).gameObject.SetActive( false );
			transform.FindChild( "Btns/2_Button_Quit" ).gameObject.SetActive( false );
		}		
		
		

		// Reused below for the value label of each stat row.
		UILabel label = null;		
		

		
		//Health Status
		label = infoTr.FindChild( "2_Detail_Info/3_HP/3_Label_HP" ).GetComponent<UILabel>(); 
		// The name label gets a text key, not a translated string.
		infoTr.FindChild( "2_Detail_Info/3_HP/2_Label_HP(KR)" ).GetComponent<UILabel>().text = "t_char_status_hp";	
        // The bonus is the final stat minus the level stat. For example, final 1200 against level
        // 1000 shows "1200 (+200)". A zero or negative bonus shows only the level value.
        float hpAdder = this.gogCharacter.FinalStat().MaxHP - this.gogCharacter.m_GogLevelUpdateData.MaxHP;
        if( hpAdder > 0 )
        {
            label.text = string.Format("{0} (+{1})", this.gogCharacter.FinalStat().MaxHP, (int)hpAdder);
        }
        else
        {
            label.text = this.gogCharacter.m_GogLevelUpdateData.MaxHP.ToString();
        }

		
		//Power Status
		label = infoTr.FindChild( "2_Detail_Info/4_Power/3_Label_Power" ).GetComponent<UILabel>(); 
		// Same key-into-label pattern as the HP row.
		infoTr.FindChild( "2_Detail_Info/4_Power/2_Label_Power(KR)" ).GetComponent<UILabel>().text = "t_char_status_power";	
        // Same rule as HP: final 450 against level 400 gives "450 (+50)".
        float atkAdder = this.gogCharacter.FinalStat().Power - this.gogCharacter.m_GogLevelUpdateData.Power;
        if( atkAdder > 0 )
        {
            label.text = string.Format("{0} (+{1})", this.gogCharacter.FinalStat().Power, (int)atkAdder);
        }
        else
        {
            label.text = this.gogCharacter.m_GogLevelUpdateData.Power.ToString();
        }


        // Characters that are not SKILL type fill the five weapon rows. SKILL characters reuse the
        // bullet and magazine rows for cooldown and duration, then blank the reload and speed
        // rows.
        if (this.gogCharacter.m_GogCharacterBase.CharacterType != GogCharacterBase.CHAR_TYPE.SKILL)
        {
            //Bullet Status
            infoTr.FindChild("2_Detail_Info/5_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "t_char_status_bullet";	
            label = infoTr.FindChild("2_Detail_Info/5_Bullet/3_Label_Bullet").GetComponent<UILabel>();
            // A positive bonus shows "final (+bonus)". If the final value is negative, it is shown
            // as "0s" followed by the bonus.
            float bulletAdder = this.gogCharacter.FinalStat().MaxBullet - this.gogCharacter.m_GogLevelUpdateData.MaxBullet;
            if (bulletAdder > 0)
            {
                if (this.gogCharacter.FinalStat().MaxBullet < 0)
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", 0, "s", bulletAdder);
                }
                else
                {
                    label.text = string.Format("{0} (+{1})", this.gogCharacter.FinalStat().MaxBullet, (int)bulletAdder);
                }
            }
            else
            {
                // With no positive bonus, only the level value is shown.
                label.text = string.Format("{0}", this.gogCharacter.m_GogLevelUpdateData.MaxBullet);
            }

            //Magazine
            infoTr.FindChild("2_Detail_Info/6_Magazine/2_Label_Magazine(KR)").GetComponent<UILabel>().text = "t_char_status_magasine";	
            // Magazine size comes straight from the base data, so no bonus is ever shown here.
            infoTr.FindChild("2_Detail_Info/6_Magazine/3_Label_Magazine").GetComponent<UILabel>().text = this.gogCharacter.m_GogCharacterBase.MaxMagazine.ToString();


            //Reload Delay
            infoTr.FindChild("2_Detail_Info/7_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = "t_char_status_reload_delay";	
            label = infoTr.FindChild("2_Detail_Info/7_Reload/3_Label_Reload").GetComponent<UILabel>();
            // For reload, a lower value is better, so the branch tests for a negative difference.
            // Example: level 2.0 and final 1.5 give "1.5s (-0.5)", where the minus sign comes from
            // the number itself. A negative final value is shown as 0s.
            float reloadAdder = this.gogCharacter.FinalStat().ReloadBulletDelay - this.gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay;
            if (reloadAdder < 0)
            {
                if (this.gogCharacter.FinalStat().ReloadBulletDelay < 0)
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", 0, "s", reloadAdder);
                }
                else
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", this.gogCharacter.FinalStat().ReloadBulletDelay, "s", reloadAdder);
                }
                	
            }
            else
            {
                // No reduction: only the level value is shown, with an "s" suffix.
                label.text = string.Format("{0:0.##}{1}", this.gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay, "s");
            }

            //Attack Speed
            infoTr.FindChild("2_Detail_Info/8_Speed/1_Label_Speed(KR)").GetComponent<UILabel>().text = "t_char_status_attack_speed";

            // Uses the level value, not FinalStat, so no bonus appears. For example, 0.2 is
            // formatted as "0.2 s/shot".
            string attackSpeedText = string.Format("{0:0.##} s/shot", this.gogCharacter.m_GogLevelUpdateData.ShotSpeed);
            infoTr.FindChild("2_Detail_Info/8_Speed/3_Label_Speed").GetComponent<UILabel>().text = attackSpeedText;
        }
        else
        {
            //Cool Time
            infoTr.FindChild("2_Detail_Info/5_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = "t_char_status_cooltime";	
            label = infoTr.FindChild("2_Detail_Info/5_Bullet/3_Label_Bullet").GetComponent<UILabel>();
            // Cooldown follows the reload rule: a negative difference means a shorter charge, and
            // the row shows "final s (difference)".
            float cooltimeAdder = this.gogCharacter.FinalStat().ChargeSpeed - this.gogCharacter.m_GogLevelUpdateData.ChargeSpeed;
            if (cooltimeAdder < 0)
            {
                if (this.gogCharacter.FinalStat().ChargeSpeed < 0)
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", 0, "s", cooltimeAdder);
                }
                else
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", this.gogCharacter.FinalStat().ChargeSpeed, "s", cooltimeAdder);
                }
            }
            else
            {
                // No reduction: only the level charge value is shown.
                label.text = string.Format("{0:0.##}{1}", this.gogCharacter.m_GogLevelUpdateData.ChargeSpeed, "s");
            }


            //Duration
            infoTr.FindChild("2_Detail_Info/6_Magazine/2_Label_Magazine(KR)").GetComponent<UILabel>().text = "t_char_status_duration";
            label = infoTr.FindChild("2_Detail_Info/6_Magazine/3_Label_Magazine").GetComponent<UILabel>();
            // For duration, a longer value is better, so a positive difference is shown with an
            // explicit "+". Example: level 5 and final 6.5 give "6.5s (+1.5)".
            float durationAdder = this.gogCharacter.FinalStat().Duration - this.gogCharacter.m_GogLevelUpdateData.Duration;
            if (durationAdder > 0)
            {
                if (this.gogCharacter.FinalStat().Duration < 0)
                {
                    label.text = string.Format("{0:0.##}{1} ({2:0.##})", 0, "s", durationAdder);
                }
                else
                {
                    label.text = string.Format("{0:0.##}{1} (+{2:0.##})", this.gogCharacter.FinalStat().Duration, "s", durationAdder);
                }
            }
            else
            {
                // No increase: only the level duration is shown.
                label.text = string.Format("{0:0.##}{1}", this.gogCharacter.m_GogLevelUpdateData.Duration, "s");
            }


            //보여줄 필요가 없으니 지운다.
            //Reload Delay
            infoTr.FindChild("2_Detail_Info/7_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = string.Empty;
            infoTr.FindChild("2_Detail_Info/7_Reload/3_Label_Reload").GetComponent<UILabel>().text = string.Empty;

            //Attack Speed
            infoTr.FindChild("2_Detail_Info/8_Speed/1_Label_Speed(KR)").GetComponent<UILabel>().text = string.Empty;
            infoTr.FindChild("2_Detail_Info/8_Speed/3_Label_Speed").GetComponent<UILabel>().text = string.Empty;
        }		



        // The description text is taken as is from the base data.
        transform.FindChild("CharacterModel/9_Description/1_Label").GetComponent<UILabel>().text = this.gogCharacter.m_GogCharacterBase.Info;
		
		
		//나 지금 튜토리얼중!
		if (TutorialManager.Instance.isPalying)
		{
			// During team setting, TutoTeamDetail gets true when the character is not on a team
			// (teamPos 0 or less). The item, enchant and level-up steps share TutoDetail.
			switch (TutorialManager.Instance.tutoProgress)
			{
				case TutorialManager.TUTO_PROCESS._TEAMSEETING:
					TutorialManager.Instance.TutoTeamDetail((ch.updateData.teamPos > 0) ? false : true);
					break;
				case TutorialManager.TUTO_PROCESS._ITEM:
				case TutorialManager.TUTO_PROCESS._ENCHANT:
				case TutorialManager.TUTO_PROCESS._LEVELUP:
					TutorialManager.Instance.TutoDetail();
					break;
			}
		}
	}
    /// <summary>
    /// Returns false with no character, so SetEnable and ButtonClickEvolution treat that case as
    /// not maxed.
    /// </summary>
    private bool IsMaxLevel()
    {
        if (gogCharacter == null)
            return false;

        return (gogCharacter.m_CharacterUpdateData.Level >= MAX_LEVEL);
    }

    /// <summary>
    /// Same rule for the enchant cap: enchant 10 or higher counts as maxed.
    /// </summary>
    private bool IsMaxEnchantLevel()
    {
        if (gogCharacter == null)
            return false;

        return (gogCharacter.m_CharacterUpdateData.EnchantLevel >= MAX_ENCHANT_LEVEL);
    }

    /// <summary>
    /// Reads the star count from the base data, not the per-character update data.
    /// </summary>
    private bool IsMaxStar()
    {
        if (gogCharacter == null)
            return false;

        return (gogCharacter.m_GogCharacterBase.Star >= MAX_STAR);
    }

	
	/// <summary>
	/// Notifies the tutorial, closes the detail view, opens pageToReturn, and only then calls
	/// Clear.
	/// </summary>
	public void ButtonClickExit()
	{
		
		//나 지금 튜토리얼중!
		if (TutorialManager.Instance.isPalying)
		{
			switch (TutorialManager.Instance.tutoProgress)
			{
				case TutorialManager.TUTO_PROCESS._TEAMSEETING:
					// The flag here is true when the character is on a team, which is the opposite
					// of the value SetCharacter passes to TutoTeamDetail.
					TutorialManager.Instance.TutoTeamDetailReturn((gogCharacter.m_CharacterUpdateData.teamPos > 0 ) ? true : false );
					break;
				case TutorialManager.TUTO_PROCESS._ITEM:
				case TutorialManager.TUTO_PROCESS._ENCHANT:
				case TutorialManager.TUTO_PROCESS._LEVELUP:
					TutorialManager.Instance.TutoDetailReturn();
					break;
			}
		}		
		
		
		mLobbyManager.DetaileOnOff(false);
		
		mLobbyManager.OpenPage( pageToReturn );
		
		Clear();
	}
	/// <summary>
	/// Precondition: character must be set. The handler sets SET_MODE and the serial number, and
	/// MatchingSelect receives the character before Clear sets it to null, so Clear has to stay
	/// last.
	/// </summary>
	public void ButtonClickJoin()
	{		
		if (character == null) return;
		
		
		//나 지금 튜토리얼중!
		if (TutorialManager.Instance.isPalying)
		{
			// Marks the join button as pressed before reporting the return step to the tutorial.
			TutorialManager.Instance.teamJoinBtnClick = true;
			TutorialManager.Instance.TutoTeamDetailReturn( ( gogCharacter.m_CharacterUpdateData.teamPos > 0 ) ? true : false );
		}
		
		
		mLobbyManager.DetaileOnOff(false);
		
		mLobbyManager.m_TeamCharacterSetMode = LobbyManager.TeamCharacterSetMode.SET_MODE;
		mLobbyManager.m_EditingCharacterSN = character.updateData.CharacterListSN;
		
		mLobbyManager.OpenPage( StaticObject.LOBBY_PAGE.WAITINGROOM );
		
		mLobbyManager.lobbyWaitingRoom.MatchingSelect( character );
		
		Clear();
	}
	/// <summary>
	/// Releases the shown character from its team after two guards: the character must exist and
	/// must be on a team.
	/// </summary>
	public void ButtonClickQuit()
	{
        if (character == null)
            return;
		

		if( character.updateData.teamPos == 0 ) //팀에 없는 놈은 무시함.
			return;
	
		
		// The mode and serial number are set before the slot check, so they stay set even when the
		// release is refused.
		mLobbyManager.m_TeamCharacterSetMode = LobbyManager.TeamCharacterSetMode.RELEASE_MODE;
		mLobbyManager.m_EditingCharacterSN = character.updateData.CharacterListSN;
		// Slot 0 is the leader slot shown by the mark in SetCharacter; releasing it is refused
		// with a message and no request is sent.
		if( character.updateData.SlotPos == 0 )
		{
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_cannot_quit");
			return;
		}
		
		// The callback names are passed as strings and must match the method names below exactly.
		Send_CharacterTeamRelease( character.updateData.CharacterListSN , this.gameObject , "CallOK_CharacterTeamRelease" , "CallFail_CharacterTeamRelease" );
	}
	/// <summary>
	/// Same flow as Join, but in POS_CHANGE mode. The detail view is closed before the tutorial is
	/// notified, and MatchingSelect still runs before Clear.
	/// </summary>
	public void ButtonClickMoveSlot()
	{
        if (character == null)
            return;

		mLobbyManager.DetaileOnOff(false);
		
		//나 지금 튜토리얼중!
		if ( TutorialManager.Instance.isPalying )
		{
			TutorialManager.Instance.teamJoinBtnClick = true;
			TutorialManager.Instance.TutoTeamDetailReturn( ( gogCharacter.m_CharacterUpdateData.teamPos > 0 ) ? true : false );
		}
		
		mLobbyManager.m_TeamCharacterSetMode = LobbyManager.TeamCharacterSetMode.POS_CHANGE;
		mLobbyManager.m_EditingCharacterSN = character.updateData.CharacterListSN;
		
		mLobbyManager.OpenPage( StaticObject.LOBBY_PAGE.WAITINGROOM );	
		
		mLobbyManager.lobbyWaitingRoom.MatchingSelect( character );
		
		Clear();
	}
	/// <summary>
	/// There is no null check, so this needs a character set by SetCharacter. The enchant page gets
	/// only the serial number.
	/// </summary>
	public void ButtonClickEnchant()
	{
		mLobbyManager.DetaileOnOff(false);
		
		mLobbyManager.m_EditingCharacterSN = character.updateData.CharacterListSN;
		
		mLobbyManager.OpenPage( StaticObject.LOBBY_PAGE.ENCHANT );
		
		Clear();
	}
	/// <summary>
	/// Tutorial return is reported only during the item step while the tutorial is playing; the
	/// equipment page then opens for the stored serial number.
	/// </summary>
	public void ButtonClickEquipItem()
	{
		if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ITEM)
		{
			if ( TutorialManager.Instance.isPalying )
				TutorialManager.Instance.TutoDetailReturn();
		}
		
		
		mLobbyManager.DetaileOnOff(false);
		
		mLobbyManager.m_EditingCharacterSN = character.updateData.CharacterListSN;
		
		mLobbyManager.OpenPage( StaticObject.LOBBY_PAGE.EQUIPMENT );
		
		Clear();
	}
	
    /// <summary>
    /// The gold price equals the experience still missing for the current level: 30 of 100 gives a
    /// price of 70.
    /// </summary>
    private void ButtonClickLevelUpByGold()
    {
        int lv = this.gogCharacter.m_CharacterUpdateData.Level;
        int curExp = this.gogCharacter.m_CharacterUpdateData.CurExpPerLevel;
        int totExp = this.gogCharacter.m_CharacterUpdateData.TotalExpPerLevel;
        int needExp = totExp - curExp;

        // The tutorial path skips the level cap and gold checks, closes the detail view first, and
        // uses a plain-text From/To description.
        if (TutorialManager.Instance.isPalying && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._LEVELUP)
        {
            mLobbyManager.DetaileOnOff(false);
            TutorialManager.Instance.TutoDetailReturn();

            // Cancel goes to TutorialLevelupCancel, which returns to the tutorial detail step.
            GlobalUtils.ConfirmBuy(new HUIConfirmBuy.DetailBuyInfo
            {
                transParent = transform,
                windowScale = Vector3.one,
                onOK = LevelUpByGoldReq,
                onCancel = TutorialLevelupCancel,
                itemType = HUIConfirmBuy.ItemType.ETC_CHARACTER_TYPE,
                itemSN = this.gogCharacter.m_GogCharacterBase.CharacterSN,
                charType = this.gogCharacter.m_GogCharacterBase.CharacterType,
                buyType = 1,
                buyPrice = needExp,
                itemSpriteName = this.gogCharacter.m_GogCharacterBase.FileName,
                charstar = this.gogCharacter.m_GogCharacterBase.Star,
                itemName = GlobalUtils.GetText("t_detail_lvup_item_name"),
			    strDesc = string.Format("From : {0}\nTo : {1}", lv, lv + 1)
            });

            // Returns here so the normal checks and dialog below are not shown as well.
            return;
        }


        // The cap is checked before gold, so a maxed character always gets the cap message.
        if (lv >= MAX_LEVEL)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_cannot_lvup_anymore");
            return;
        }

        // Needs at least needExp gold; an equal amount passes.
        if (needExp > Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_not_enough_gold");
            return;
        }
        

        // Same dialog without the tutorial. The description uses bracketed hex color tags around
        // the old and new levels, such as 4 > 5.
        GlobalUtils.ConfirmBuy(new HUIConfirmBuy.DetailBuyInfo
        {
            transParent = transform,
            windowScale = Vector3.one,
            onOK = LevelUpByGoldReq,
            onCancel = TutorialLevelupCancel,
            itemType = HUIConfirmBuy.ItemType.ETC_CHARACTER_TYPE,
            buyType = 1,
            buyPrice = needExp,
            itemSN = this.gogCharacter.m_GogCharacterBase.CharacterSN,
            charType = this.gogCharacter.m_GogCharacterBase.CharacterType,
            itemSpriteName = this.gogCharacter.m_GogCharacterBase.FileName,
            itemName = GlobalUtils.GetText("t_detail_lvup_item_name"),
            charstar = this.gogCharacter.m_GogCharacterBase.Star,
            strDesc = string.Format("[888888]{0} [A8ED81]> [e59a1a]{1}", lv, lv + 1)
        });

      
    }

    /// <summary>
    /// Also the cancel handler of the normal confirm. The early return needs both conditions, so it
    /// is skipped whenever either the tutorial is playing or the step is _LEVELUP, and then the
    /// tutorial detail step is reopened.
    /// </summary>
    private void TutorialLevelupCancel()
    {
        if (!TutorialManager.Instance.isPalying && TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._LEVELUP)
            return;

        mLobbyManager.DetaileOnOff(false);
        TutorialManager.Instance.TutoDetail();
    }

	
    /// <summary>
    /// The price scales with the current star count: 3 stars cost 30000 gold. The checks run in
    /// order: the star cap first, then both the level and enchant caps must be reached, then gold.
    /// </summary>
    public void ButtonClickEvolution()
    {
        int star = this.gogCharacter.m_GogCharacterBase.Star;
        int needStar = star * 10000;
        if (IsMaxStar())
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_cannot_evolve_anymore");
            return;
        }

        // Evolution is allowed only when both the level cap and the enchant cap are reached;
        // missing either one gives the same message.
        if (!IsMaxLevel() || !IsMaxEnchantLevel())
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_cannot_evolve_now");
            return;
        }

        if (needStar > Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_not_enough_currency");
            return;
        }

        // Builds the dialog field by field, without item serial, character type or star. Cancel is
        // null, so cancelling does nothing more here.
        HUIConfirmBuy.DetailBuyInfo info = new HUIConfirmBuy.DetailBuyInfo();
	    info.transParent = transform;
	    info.windowScale = Vector3.one;
	    info.onOK = EvolutionReq;
	    info.onCancel = null;
	    info.itemType = HUIConfirmBuy.ItemType.ETC_CHARACTER_TYPE;
        info.buyType = 1;
        info.buyPrice = needStar;
        info.itemSpriteName = this.gogCharacter.m_GogCharacterBase.FileName;
        info.itemName = GlobalUtils.GetText("t_detail_evolve_confirm");
        info.strDesc = string.Format("From : {0}\nTo : {1}", star, star + 1);
	    GlobalUtils.ConfirmBuy(info);
    }

	/// <summary>
	/// Sends the evolution request and hides the separate evolution message box; the confirm dialog
	/// path calls EvolutionReq directly instead.
	/// </summary>
	private void ButtonClickEvolOK()
	{
		EvolutionReq();		
		SetActiveEvolutionMsgBox( false );
	}
	
	private void ButtonClickEvolCancel()
	{
		SetActiveEvolutionMsgBox( false );
	}
	
	/// <summary>
	/// Shows or hides the EvolutionMessageBox child.
	/// </summary>
	private void SetActiveEvolutionMsgBox( bool bActive )
	{		
		transform.FindChild( "EvolutionMessageBox" ).gameObject.SetActive( bActive );
	}
	
	/// <summary>
	/// Hides both character slots of the message box and puts the confirm text key into its info
	/// label.
	/// </summary>
	private void SetupEvolutionMsgBox() //캐릭터 창 비어 있는 버젼임
	{
		Transform tr = transform.FindChild( "EvolutionMessageBox" );
        LobbyInvenItem character1 = tr.FindChild("Item2").GetComponent<LobbyInvenItem>();
        LobbyInvenItem character2 = tr.FindChild("Item").GetComponent<LobbyInvenItem>();
		character1.gameObject.SetActive( false );
		character2.gameObject.SetActive( false );
        tr.FindChild("2_Info/1_Label_Info").GetComponent<UILabel>().text = "t_detail_evolve_confirm";
	}	
	
	/// <summary>
	/// The user serial number and auth code are placed in the URL path. The team position sent
	/// comes from the inventory's entry for the serial number, not from the character field, and
	/// the loading circle stays on until a callback turns it off.
	/// </summary>
	private void Send_CharacterTeamRelease( int CharacterListSN , GameObject obj , string CallbackSuccess , string CallbackFail )
	{
        GOGWebMsg msg = new GOGWebMsg( );
		string UserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString( );;
		string AuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		string url = GlobalUtils.SER_URL( ) + "GOG/character/teamclear/"+ UserSN + "/" + AuthCode ;
		GogCharacterInfo gogChar = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);

		msg.AddKeyValue( "nCharacterListSN"  , CharacterListSN );
        msg.AddKeyValue("nTeamPos", gogChar.m_CharacterUpdateData.teamPos);
		msg.SetUrl( url );
		msg.SetCallbackInfo( this.gameObject , CallbackSuccess , CallbackFail );
		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send( msg , GOGNetwork.WebMessageType.POST );		
		mLobbyManager.SetActiveLoadingCircle(true);
	}
	
	/// <summary>
	/// Turns off the detail view and loading circle before parsing the response, whatever the
	/// result. A result other than 1 ends there with no message.
	/// </summary>
	private void CallOK_CharacterTeamRelease( WWW www )
	{
		mLobbyManager.DetaileOnOff(false);
		mLobbyManager.SetActiveLoadingCircle(false);
		
		JsonData json = JsonMapper.ToObject( www.text ); 
		int result = JsonUtil.GetSafeInt32( json , "result" );
		if( result == 1 )
		{
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_quit_team_done");

            // Resets the inventory entry's slot and team to 0, then opens the waiting room. Clear
            // comes last because character is read first.
            GogCharacterInfo gogChar = Singleton<GogCharacterInven>.Instance.GetCharacter(character.updateData.CharacterListSN);
            gogChar.m_CharacterUpdateData.SlotPos = 0;
            gogChar.m_CharacterUpdateData.teamPos = 0;

            mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.WAITINGROOM);

            Clear();	
		}
	}
	/// <summary>
	/// Shows the message box with the key "CallFail_CharacterTeamRelease".
	/// </summary>
	private void CallFail_CharacterTeamRelease( WWW www )
	{
		mLobbyManager.DetaileOnOff(false);
		mLobbyManager.SetActiveLoadingCircle(false);
		
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("CallFail_CharacterTeamRelease");
	}
    /// <summary>
    /// Sends only the serial number; the server's reply goes to EvolutionOK or EvolutionFail by
    /// name.
    /// </summary>
    private void EvolutionReq()
    {
        GOGWebMsg msg = new GOGWebMsg();

        string sUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        string url = GlobalUtils.SER_URL() + "GOG/character/evolution/" + sUserSN + "/" + authCode;
       
        
        msg.AddKeyValue("nCharacterListSN", character.updateData.CharacterListSN);
        msg.SetUrl(url);
        msg.SetCallbackInfo(this.gameObject, "EvolutionOK", "EvolutionFail");
        GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        net.Send(msg, GOGNetwork.WebMessageType.POST);

        mLobbyManager.SetActiveLoadingCircle(true);
    }

    /// <summary>
    /// On result 1, the consumed character is removed, the evolved one is loaded from the response
    /// and added, and the reported Cost is subtracted from the gold on the client. Result 222 shows
    /// the in-team message, and any other result goes to ErrorMessage with the server's message.
    /// </summary>
    private void EvolutionOK(WWW www)
    {
        mLobbyManager.DetaileOnOff(false);
        mLobbyManager.SetActiveLoadingCircle(false); 
        JsonData json = JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(json, "result");
        if (result == 1)
        {
			int DeleteCharSN = JsonUtil.GetSafeInt32(json, "DeleteCharacterListSN");
			Singleton<GogCharacterInven>.Instance.RemoveCharacter( DeleteCharSN );


			JsonData CharInfo = JsonUtil.GetSafeJsonObj(json, "EvolutionCharacterInfo");
			GogCharacterInfo NewChar = Singleton<GogCharacterInven>.Instance.LoadAndAddSingleCharacter(CharInfo);

            JsonData costInfo = JsonUtil.GetSafeJsonObj(json, "evolution_cost_info");
            int costPrice = JsonUtil.GetSafeInt32(costInfo, "Cost");
            // Cost is negated so that ModifyGameMoney lowers the balance: a cost of 30000 is
            // applied as -30000.
            Singleton<UserManager>.Instance.ModifyGameMoney(costPrice * -1);
			
			mLobbyManager.OpenGetCharacter(NewChar , LobbyGetCharacter.Mode.EVOLUTION_SUCCESS);
        }
		else if( result == 222 )
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_is_in_team");
		}
		else
		{			
			string msg = JsonUtil.GetSafeString( json , "message" );
			Singleton<MessageBoxUI>.Instance.ErrorMessage( result , msg );
		}
    }

    /// <summary>
    /// Clears the detail view and loading circle, then shows the message box with the key
    /// "EvolutionFail".
    /// </summary>
    private void EvolutionFail(WWW www)
    {
        mLobbyManager.DetaileOnOff(false);
        mLobbyManager.SetActiveLoadingCircle(false);

        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("EvolutionFail");
    }

    /// <summary>
    /// Inside the tutorial's level-up step, no request is sent and the result is applied locally;
    /// otherwise the request is POSTed and LevelUpByGoldOK or LevelUpByGoldFail handles the reply.
    /// </summary>
    private void LevelUpByGoldReq()
    {
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._LEVELUP && TutorialManager.Instance.isPalying)
        {
            TutoLevelUpByGoldOK();
        }
        else
		{
			GOGWebMsg msg = new GOGWebMsg();
			
			string sUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
			string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
			string url = GlobalUtils.SER_URL() + "GOG/character/levelupbygold/" + sUserSN + "/" + authCode;

			msg.AddKeyValue("nCharacterListSN", character.updateData.CharacterListSN);
			msg.SetUrl(url);
			msg.SetCallbackInfo(this.gameObject, "LevelUpByGoldOK", "LevelUpByGoldFail");
			
			GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
			net.Send( msg , GOGNetwork.WebMessageType.POST );
			
			mLobbyManager.SetActiveLoadingCircle(true);
		}
			
        
    }

    /// <summary>
    /// Applies a local level-up for the tutorial: it charges a fixed amount, takes stat snapshots
    /// before and after, redraws the page, and opens the result screen.
    /// </summary>
    private void TutoLevelUpByGoldOK()
    {
        int totalCost = 222;
        Singleton<UserManager>.Instance.ModifyGameMoney(totalCost * (-1));


        // The snapshot is taken before any field changes, so the result screen can compare old and
        // new values.
        LobbyGetCharacter.UpgradeStatInfo prevStatInfo = GetStatToCompare(this.gogCharacter);


        int characterListSN = this.gogCharacter.m_CharacterUpdateData.CharacterListSN;

        int curLevel = this.gogCharacter.m_CharacterUpdateData.Level;
        int curExp = this.gogCharacter.m_CharacterUpdateData.CurExpPerLevel;
        int nextTotExp = this.gogCharacter.m_CharacterUpdateData.Level + 1;
        int hp = this.gogCharacter.m_GogLevelUpdateData.MaxHP;
        int power = this.gogCharacter.m_GogLevelUpdateData.Power;
        float reloadTime = this.gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay;
        int bullet = this.gogCharacter.m_GogLevelUpdateData.MaxBullet;
        float chargeSpeed = this.gogCharacter.m_GogLevelUpdateData.ChargeSpeed;
        int duration = (int)this.gogCharacter.m_GogLevelUpdateData.Duration;





        this.gogCharacter.m_CharacterUpdateData.CharacterListSN = characterListSN;
        this.gogCharacter.m_CharacterUpdateData.Level++;
        this.gogCharacter.m_CharacterUpdateData.CurExpPerLevel = curExp;
        this.gogCharacter.m_CharacterUpdateData.TotalExpPerLevel = nextTotExp;
        // Growth is applied as percentages truncated to int: HP and power gain 10% (1000 becomes
        // 1100, 55 becomes 60), while bullets and duration gain 5% (30 becomes 31). Reload and
        // charge each gain 1.
        this.gogCharacter.m_GogLevelUpdateData.MaxHP = (int)(hp + (hp * 0.1f));
        this.gogCharacter.m_GogLevelUpdateData.Power = (int)(power + (power * 0.1f));
        this.gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay = reloadTime + 1;
        this.gogCharacter.m_GogLevelUpdateData.MaxBullet = (int)(bullet + (bullet * 0.05f));
        this.gogCharacter.m_GogLevelUpdateData.ChargeSpeed = chargeSpeed + 1;
        this.gogCharacter.m_GogLevelUpdateData.Duration = (int)(duration + (duration * 0.05f));


        LobbyGetCharacter.UpgradeStatInfo updatedStatInfo = GetStatToCompare(this.gogCharacter);

        if (TutorialManager.Instance.isPalying && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._LEVELUP)
        {
            // Tells the tutorial that the level-up was pressed.
            TutorialManager.Instance.levelupClick = true;
        }

        mLobbyManager.DetaileOnOff(false);

        // Clear keeps gogCharacter, so SetCharacter can redraw from the updated data before the
        // result screen opens.
        Clear();
        SetCharacter(this.gogCharacter);

        // The result screen receives both snapshots before it is opened.
        mLobbyManager.lobbyGetCharacter.SetUpgradeStatInfo(prevStatInfo, updatedStatInfo);
        mLobbyManager.OpenGetCharacter(this.gogCharacter, LobbyGetCharacter.Mode.LEVEL_UP_BY_GOLD);
    }

	/// <summary>
	/// The loading circle is turned off first. On success, the old stats are captured before any
	/// overwrite; SpendGold is subtracted and the reward cash and gold are added. The server's
	/// values then replace the local ones before the redraw.
	/// </summary>
	private void LevelUpByGoldOK( WWW www )
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		JsonData json = JsonMapper.ToObject(www.text);
		
		int result = JsonUtil.GetSafeInt32(json, "result");
		
		if (result == 1)
		{
            // The detail view is closed only on success; on an error result it stays open behind
            // the error message.
            mLobbyManager.DetaileOnOff(false);

            LobbyGetCharacter.UpgradeStatInfo prevStatInfo = GetStatToCompare(this.gogCharacter);

			int spendGold = JsonUtil.GetSafeInt32(json, "SpendGold");
			Singleton<UserManager>.Instance.ModifyGameMoney( spendGold*-1 );		
			
			JsonData charInfo = JsonUtil.GetSafeJsonObj(json, "character_info");
			int characterListSN = JsonUtil.GetSafeInt32(charInfo, "CharacterListSN");
            int curLevel = JsonUtil.GetSafeInt32(charInfo, "Level");
            int curExp = JsonUtil.GetSafeInt32(charInfo, "CurExpPerLevel");
            int nextTotExp = JsonUtil.GetSafeInt32(charInfo, "TotalExpPerLevel");
            int hp = JsonUtil.GetSafeInt32(charInfo, "HP");
            int power = JsonUtil.GetSafeInt32(charInfo, "Power");
            float reloadTime = JsonUtil.GetSafeFloat(charInfo, "ReloadBulletDelay");
            int bullet = JsonUtil.GetSafeInt32(charInfo, "MaxBullet");
            float chargeSpeed = JsonUtil.GetSafeFloat(charInfo, "ChargeSpeed");
            int duration = JsonUtil.GetSafeInt32(charInfo, "Duration");


			JsonData rewardInfo = JsonUtil.GetSafeJsonObj(json, "reward_info");
			int rewardGold = JsonUtil.GetSafeInt32(rewardInfo, "RewardGold");
			int rewardCash = JsonUtil.GetSafeInt32(rewardInfo, "RewardCash");
			// Rewards are applied separately from the spent gold, so the net change in gold is
			// RewardGold minus SpendGold.
			Singleton<UserManager>.Instance.ModifyGameCash(rewardCash);
			Singleton<UserManager>.Instance.ModifyGameMoney(rewardGold);


            this.gogCharacter.m_CharacterUpdateData.CharacterListSN = characterListSN;
            this.gogCharacter.m_CharacterUpdateData.Level = curLevel;
            this.gogCharacter.m_CharacterUpdateData.CurExpPerLevel = curExp;
            this.gogCharacter.m_CharacterUpdateData.TotalExpPerLevel = nextTotExp;
            this.gogCharacter.m_GogLevelUpdateData.MaxHP = hp;
            this.gogCharacter.m_GogLevelUpdateData.Power = power;
            this.gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay = reloadTime;
            this.gogCharacter.m_GogLevelUpdateData.MaxBullet = bullet;
            this.gogCharacter.m_GogLevelUpdateData.ChargeSpeed = chargeSpeed;
            // All values come from the server response rather than local growth rules.
            this.gogCharacter.m_GogLevelUpdateData.Duration = duration;


            LobbyGetCharacter.UpgradeStatInfo updatedStatInfo = GetStatToCompare(this.gogCharacter);
            
            // Redraws the page with the new values; Clear keeps gogCharacter, so SetCharacter gets
            // the updated object.
            Clear();
            SetCharacter(this.gogCharacter);

            mLobbyManager.lobbyGetCharacter.SetUpgradeStatInfo(prevStatInfo, updatedStatInfo);
            mLobbyManager.OpenGetCharacter(this.gogCharacter, LobbyGetCharacter.Mode.LEVEL_UP_BY_GOLD);
		}
        else
        {
            string msg = JsonUtil.GetSafeString(json, "message");
            // Any result other than 1 shows the server's message through ErrorMessage.
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, msg);
        }
	}
	
	/// <summary>
	/// Only turns off the loading circle and shows the message box with the key
	/// "LevelUpByGoldFail"; the detail view stays open.
	/// </summary>
	private void LevelUpByGoldFail( WWW www )
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("LevelUpByGoldFail");
	}

    /// <summary>
    /// Copies the current numbers into a new object, so later writes to the character's data do not
    /// change a snapshot already taken.
    /// </summary>
    private LobbyGetCharacter.UpgradeStatInfo GetStatToCompare(GogCharacterInfo charInfo)
    {
        LobbyGetCharacter.UpgradeStatInfo statInfo = new LobbyGetCharacter.UpgradeStatInfo
        {
            level = charInfo.m_CharacterUpdateData.Level,
            hp = charInfo.m_GogLevelUpdateData.MaxHP,
            power = charInfo.m_GogLevelUpdateData.Power,
            bullet = charInfo.m_GogLevelUpdateData.MaxBullet,
            reloadTime = charInfo.m_GogLevelUpdateData.ReloadBulletDelay,
            duration = charInfo.m_GogLevelUpdateData.Duration,
            chargeSpeed = charInfo.m_GogLevelUpdateData.ChargeSpeed
        };

        return statInfo;
    }
    
    public  void BtnsOnOff(string[] btnNames , bool onoff)
    {

    }
}
