/*
 * Shows the lobby screen that presents a character after a soul change, enchant, evolution or gold
 * level-up. It spins the 3D model, fills name, stars and title, and after three seconds shows a
 * before/after stat panel or the level-up-again gold panel. The caller must run InitialSetup
 * first, then SetMode, then SetCharacter, because SetCharacter reads the stored mode and the retry
 * panel that InitialSetup looks up. SetUpgradeStatInfo has to be filled before the delayed stat
 * panel opens. LevelupRetry sends a gold level-up request, and LevelUpByGoldOK writes the server's
 * new stats into the shared character object and replays the whole screen in LEVEL_UP_RETRY mode.
 */
using UnityEngine;

public class LobbyGetCharacter : HLobbyUIBase
{
    /// <summary>
    /// NONE and CHANGE_FROM_SOUL share the default branch in both SetMode and SetCharacter;
    /// EVOLUTION_SUCCESS differs from them only in its title key and in what the back button does.
    /// </summary>
    public enum Mode
    {
        NONE = 0,
        CHANGE_FROM_SOUL,
        ENCHANT_SUCCESS,
        ENCHANT_FAIL,
        EVOLUTION_SUCCESS,
        LEVEL_UP_BY_GOLD,
        LEVEL_UP_RETRY,
    }
    
    /// <summary>
    /// Character currently on screen; SetCharacter compares its CharacterSN with the incoming one
    /// to decide whether the existing model can be reused.
    /// </summary>
    private GogCharacterInfo character;
    /// <summary>
    /// Last instantiated model; it is not reassigned when SetCharacter reuses the model already
    /// under modelTr.
    /// </summary>
    private GameObject modelCharacter;

    /// <summary>
    /// infoTr and modelTr are looked up lazily on first use, so SetMode and SetCharacter work in
    /// either call order as far as lookups go.
    /// </summary>
    private Transform infoTr;
    private Transform modelTr;

    private UIPlaySound playSound;
	private Mode mMode;

    /// <summary>
    /// Page opened by the back button in every mode except evolution, soul change and the tutorial
    /// shortcuts.
    /// </summary>
    public StaticObject.LOBBY_PAGE pageToReturn = StaticObject.LOBBY_PAGE.HOME;
    public GameObject panelUpgradeStat;
    public GameObject panelBack;
    public GameObject panelLevelupRetry;

    /// <summary>
    /// Stat snapshots shown as the "before" and "after" columns of the upgrade panel; set through
    /// SetUpgradeStatInfo.
    /// </summary>
    public UpgradeStatInfo prevStat = new UpgradeStatInfo();
    public UpgradeStatInfo newStat = new UpgradeStatInfo();

    /// <summary>
    /// A value type, so each snapshot is a full copy that later edits to the character's data
    /// cannot change.
    /// </summary>
    public struct UpgradeStatInfo
    {
        public int level;
        public int hp;
        public float power;
        public int bullet;
        public float reloadTime;
        public float duration;
        public float chargeSpeed;
    }

    /// <summary>
    /// Runs once per instance thanks to the mInitialized guard; it wires the three buttons and sets
    /// the retry panel's label keys.
    /// </summary>
    public override void InitialSetup(LobbyManager lobbyManager)
    {
        if (mInitialized == true)
            return;

        base.InitialSetup(lobbyManager);

        SetButton("Enchant_Upgrade_Stat/OK_BTN", new EventDelegate.Callback(OnClicktUpgradeStatInfoPanel));
        SetButton("Panel/Backbtn", new EventDelegate.Callback(ButtonClickBack));
        
        SetButton("LevelUPReTryRoot/btn_levelup", new EventDelegate.Callback(LevelupRetry));
        SetLabelText("LevelUPReTryRoot/Info/CrtGold", "t_getchar_levelup_crtgold");
        SetLabelText("LevelUPReTryRoot/Info/UseGold", "t_getchar_levelup_usegold");
        SetLabelText("LevelUPReTryRoot/btn_levelup/Label ", "t_detail_btn_lvup");

        // The retry panel is cached and hidden here; SetCharacter calls SetActive on it without a
        // null check, so this must run before SetCharacter.
        panelLevelupRetry = transform.Find("LevelUPReTryRoot").gameObject;
        panelLevelupRetry.SetActive(false);
    }

    /// <summary>
    /// Either replays an animation on the model already shown (same CharacterSN) or destroys it and
    /// instantiates a new one, then refreshes the labels and stars and starts the mode-specific
    /// sequence.
    /// </summary>
    public void SetCharacter(GogCharacterInfo c)
    {
        if (modelTr == null)
        {
            modelTr = this.transform.FindChild("RootNode/ModelRoot");
        }

        // Matching serial numbers mean the same character (for example, after a level-up it is
        // passed back in), so only the reference and the animation are refreshed and the existing
        // model stays.
        if (character != null && c.m_GogCharacterBase.CharacterSN == character.m_GogCharacterBase.CharacterSN)
        {
            character = c;
            // Looks under modelTr for the first Animation component, since the reused model was
            // created by an earlier call.
            Animation aniPlayer = modelTr.GetComponentInChildren<Animation>();
            aniPlayer.GetComponent<Animation>().wrapMode = WrapMode.Loop;
            // Clip choice: in ENCHANT_FAIL it plays "die" if that clip exists. Otherwise, if
            // "select_02" exists, Random.Range(0, 2) on ints returns 0 or 1, so each of the two
            // select clips is picked half the time. If only "select_01" exists, that one plays.
            if (mMode == Mode.ENCHANT_FAIL)
            {
                if (aniPlayer.GetClip("die") != null)
                {
                    aniPlayer.Play("die");
                }
            }
            else if (aniPlayer.GetClip("select_02") != null)
            {
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    aniPlayer.Play("select_02");
                }
                else
                {
                    aniPlayer.Play("select_01");
                }
            }else if (aniPlayer.GetClip("select_01") != null) 
            {
                aniPlayer.Play("select_01");
            }
        }
        else
        {
            character = c;
            // The old model is removed before the new one is created so that only one character
            // stands under the model root.
            GlobalUtils.DestroyChildren(modelTr);
			// Both branches below build the model with the same steps; whether the file name
			// contains an underscore does not change what happens.
			if (c.m_GogCharacterBase.FileName.IndexOf("_") == -1) {
				if (modelTr) {
					string path = "Prefab/Character/" + c.m_GogCharacterBase.FileName;
					
					modelCharacter = GlobalUtils.CreateInstCharacter(c.m_GogCharacterBase, path, modelTr);
					Transform[] modelTrs = modelCharacter.GetComponentsInChildren<Transform> ();

					// Every transform of the new model is moved to layer "UI_0", so the whole
					// model, children included, goes to the camera that renders that layer.
					for (int i = 0; i < modelTrs.Length; ++i) {
						modelTrs [i].gameObject.layer = LayerMask.NameToLayer ("UI_0");
					}
					modelCharacter.AddComponent<AniModel> ();
                    Animation aniPlayer = modelCharacter.GetComponent<Animation>();
                    aniPlayer.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                    if (mMode == Mode.ENCHANT_FAIL)
                    {
                        if (aniPlayer.GetClip("die") != null)
                        {
                            aniPlayer.Play("die");
                        }
                    }
                    else if (aniPlayer.GetClip("select_02") != null)
                    {
                        int rand = Random.Range(0, 2);
                        if (rand == 0)
                        {
                            aniPlayer.Play("select_02");
                        }
                        else
                        {
                            aniPlayer.Play("select_01");
                        }
                    }
                    else if (aniPlayer.GetClip("select_01") != null)
                    {
                        aniPlayer.Play("select_01");
                    }
				} else {
					print ("Not Found Detail Page Model Transfrom");
				}
			} else {
				if (modelTr) {
					string path = "Prefab/Character/" + c.m_GogCharacterBase.FileName;
					
					modelCharacter = GlobalUtils.CreateInstCharacter(c.m_GogCharacterBase, path, modelTr);
					Transform[] modelTrs = modelCharacter.GetComponentsInChildren<Transform> ();

					for (int i = 0; i < modelTrs.Length; ++i) {
						modelTrs [i].gameObject.layer = LayerMask.NameToLayer ("UI_0");
					}
					modelCharacter.AddComponent<AniModel> ();
                    Animation aniPlayer = modelCharacter.GetComponent<Animation>();
                    aniPlayer.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                    if (mMode == Mode.ENCHANT_FAIL)
                    {
                        if (aniPlayer.GetClip("die") != null)
                        {
                            aniPlayer.Play("die");
                        }
                    }
                    else if (aniPlayer.GetClip("select_02") != null)
                    {
                        int rand = Random.Range(0, 2);
                        if (rand == 0)
                        {
                            aniPlayer.Play("select_02");
                        }
                        else
                        {
                            aniPlayer.Play("select_01");
                        }
                    }
                    else if (aniPlayer.GetClip("select_01") != null) 
                    {
                        aniPlayer.Play("select_01");
                    }
				} else {
					print ("Not Found Detail Page Model Transfrom");
				}
			}


        }

        // The remaining scene lookups are cached on first use; later calls reuse the same objects.
        if (panelUpgradeStat == null)
        {
            panelUpgradeStat = transform.FindChild("Enchant_Upgrade_Stat").gameObject;
        }

        if (panelBack == null)
        {
            panelBack = transform.FindChild("Panel").gameObject;
        }

        if (null == infoTr)
        {
            infoTr = transform.FindChild("RootNode/1_Info");
        }

        infoTr.FindChild("0_Name").GetComponent<UILabel>().text = c.m_GogCharacterBase.Name;
        // Rebuilds the star row so that its length matches the character's star count.
        MakeStar(c.m_GogCharacterBase.Star);

        if (playSound == null)
        {
            playSound = transform.FindChild("RootNode/big bang sound").GetComponent<UIPlaySound>();
        }

        // Both overlay panels are hidden at the start of every showing; the delayed callbacks or
        // the OK button bring them back.
        panelUpgradeStat.SetActive(false);
        panelLevelupRetry.SetActive(false);

        UILabel modeTitle = infoTr.FindChild("1_Info").GetComponent<UILabel>();

        // Title under the name: "+N" after an enchant success and "Lv N" after level-ups, for
        // example EnchantLevel 5 gives "+5". ENCHANT_FAIL and the default case clear it.
        switch (mMode)
        {
            case Mode.ENCHANT_SUCCESS: 
                // During success and level-up sequences both back controls are hidden until the
                // stat panel's OK button turns them on again, so the player cannot leave
                // mid-animation.
                panelBack.SetActive(false);
                mLobbyManager.mHUD.SetActiveBackButton(false);
                modeTitle.text = string.Format("+{0}", c.m_CharacterUpdateData.EnchantLevel);
                playSound.Play();

				// The stat panel appears three seconds later and reads prevStat and newStat at
				// that moment, so SetUpgradeStatInfo must have been called by then.
				RegisterDelayedEvent(3.0f, new EventDelegate.Callback(ShowUpgradeStatInfoPanel));
                break;
            case Mode.LEVEL_UP_BY_GOLD: 
                panelBack.SetActive(false);
                mLobbyManager.mHUD.SetActiveBackButton(false);
                modeTitle.text = string.Format("Lv {0}", c.m_CharacterUpdateData.Level);
                playSound.Play();

				RegisterDelayedEvent(3.0f, new EventDelegate.Callback(ShowUpgradeStatInfoPanel));
                break;
            case Mode.LEVEL_UP_RETRY:
                panelBack.SetActive(false);
                mLobbyManager.mHUD.SetActiveBackButton(false);
                modeTitle.text = string.Format("Lv {0}", c.m_CharacterUpdateData.Level);
                playSound.Play();

                // In retry mode the delayed call only refreshes the gold labels; whether the retry
                // panel is visible is decided in OnClicktUpgradeStatInfoPanel.
                RegisterDelayedEvent(3.0f, new EventDelegate.Callback(SetLevelupRetryGold));
                break;
            case Mode.ENCHANT_FAIL: 
                // A failed enchant shows the back panel at once and plays no sound. The default
                // case leaves the back panel as it was.
                panelBack.SetActive(true);

                modeTitle.text = string.Empty;
                break;
            default: 
                playSound.Play();

                modeTitle.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Clears StarRoot, clones the "1_Star" template starCnt times and lets the grid lay them out;
    /// a count of zero or less leaves the row empty.
    /// </summary>
    private void MakeStar(int starCnt)
    {
        Transform starRoot = infoTr.FindChild("StarRoot");
        GlobalUtils.DestroyChildren(starRoot);

        GameObject obj = infoTr.FindChild("1_Star").gameObject;
        // The template is switched on only while cloning and hidden again afterwards, so it never
        // shows as an extra star beside its copies.
        obj.SetActive(true);
        
        for (int i = 0; i < starCnt; ++i)
        {
            GameObject newStar = GlobalUtils.CreateInstObject(obj, string.Format("star_{0}", i), starRoot);
        }

        obj.SetActive(false);
        starRoot.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Fills the before/after stat panel from prevStat and newStat: the item icon, the status type,
    /// three shared rows and two rows whose meaning depends on the character type.
    /// </summary>
    private void SetUpgradePanel()
    {
        Transform itemTr = panelUpgradeStat.transform.FindChild("Item");
        // The item node may have been renamed to the character's name, so it is found under either
        // name and then renamed back to "Item" for the next lookup.
        if (itemTr == null)
        {
            itemTr = panelUpgradeStat.transform.FindChild( character.m_GogCharacterBase.Name );
        }

        itemTr.gameObject.name = "Item";
        itemTr.GetComponent<LobbyInvenItem>().SetCharacter(character.GetConvertOldChacter(), LobbyInvenItem.Mode.CHARACTER);

        itemTr = panelUpgradeStat.transform.FindChild("Stat_Info/0_Label_Type");
        itemTr.GetComponent<UILabel>().text = GlobalUtils.GetStatusTypeText((int)character.m_GogCharacterBase.StatusType);

        Transform beforeStat = panelUpgradeStat.transform.FindChild("Stat_Info/Before_Stat");
        beforeStat.FindChild("1_Level/2_Label_Level(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_level");
        beforeStat.FindChild("1_Level/3_Label_Level").GetComponent<UILabel>().text = prevStat.level.ToString();

        beforeStat.FindChild("2_HP/2_Label_HP(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_hp");
        beforeStat.FindChild("2_HP/3_Label_HP").GetComponent<UILabel>().text = prevStat.hp.ToString();

        beforeStat.FindChild("3_Power/2_Label_Power(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_power");
        beforeStat.FindChild("3_Power/3_Label_Power").GetComponent<UILabel>().text = prevStat.power.ToString();

        Transform afterStat = panelUpgradeStat.transform.FindChild("Stat_Info/After_Stat");
        afterStat.FindChild("1_Level/2_Label_Level(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_level");
        afterStat.FindChild("1_Level/3_Label_Level").GetComponent<UILabel>().text = newStat.level.ToString();

        afterStat.FindChild("2_HP/2_Label_HP(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_hp");
        afterStat.FindChild("2_HP/3_Label_HP").GetComponent<UILabel>().text = newStat.hp.ToString();

        afterStat.FindChild("3_Power/2_Label_Power(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_power");
        afterStat.FindChild("3_Power/3_Label_Power").GetComponent<UILabel>().text = newStat.power.ToString();

        // The bonus labels exist only in the "after" column and show new minus old. For example,
        // level 7 to 8 gives "(+1)".
        MakeLabelDiffStat(afterStat.FindChild("1_Level/1_Label_Bonus").GetComponent<UILabel>(), (newStat.level - prevStat.level));
        MakeLabelDiffStat(afterStat.FindChild("2_HP/1_Label_Bonus").GetComponent<UILabel>(), (newStat.hp - prevStat.hp));
        MakeLabelDiffStat(afterStat.FindChild("3_Power/1_Label_Bonus").GetComponent<UILabel>(), (newStat.power - prevStat.power));

        // Skill characters reuse the bullet and reload rows for duration and charge speed, with
        // their own label keys; all other types show bullet count and reload delay.
        if (character.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL)
        {
            beforeStat.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_duration");
            beforeStat.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>().text = prevStat.duration.ToString();

            beforeStat.FindChild("5_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_cooltime");
            beforeStat.FindChild("5_Reload/3_Label_Reload").GetComponent<UILabel>().text = prevStat.chargeSpeed.ToString();

            afterStat.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_duration");
            afterStat.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>().text = newStat.duration.ToString();

            afterStat.FindChild("5_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_cooltime");
            afterStat.FindChild("5_Reload/3_Label_Reload").GetComponent<UILabel>().text = newStat.chargeSpeed.ToString();

            MakeLabelDiffStat(afterStat.FindChild("4_Bullet/1_Label_Bonus").GetComponent<UILabel>(), (newStat.duration - prevStat.duration));
            MakeLabelDiffStat(afterStat.FindChild("5_Reload/1_Label_Bonus").GetComponent<UILabel>(), (newStat.chargeSpeed - prevStat.chargeSpeed));
        }
        else
        {
            beforeStat.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_bullet");
            beforeStat.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>().text = prevStat.bullet.ToString();

            beforeStat.FindChild("5_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_reload_delay");
            beforeStat.FindChild("5_Reload/3_Label_Reload").GetComponent<UILabel>().text = prevStat.reloadTime.ToString();

            afterStat.FindChild("4_Bullet/2_Label_Bullet(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_bullet");
            afterStat.FindChild("4_Bullet/3_Label_Bullet").GetComponent<UILabel>().text = newStat.bullet.ToString();

            afterStat.FindChild("5_Reload/2_Label_Reload(KR)").GetComponent<UILabel>().text = GlobalUtils.GetText("t_char_status_reload_delay");
            afterStat.FindChild("5_Reload/3_Label_Reload").GetComponent<UILabel>().text = newStat.reloadTime.ToString();

            MakeLabelDiffStat(afterStat.FindChild("4_Bullet/1_Label_Bonus").GetComponent<UILabel>(), (newStat.bullet - prevStat.bullet));
            MakeLabelDiffStat(afterStat.FindChild("5_Reload/1_Label_Bonus").GetComponent<UILabel>(), (newStat.reloadTime - prevStat.reloadTime));
        }
    }

    /// <summary>
    /// Formats a change in brackets. Positive values print unrounded with a plus sign; zero and
    /// negative values are rounded to one decimal. For example, a reload delay going from 1.5 to
    /// 1.2 gives about -0.3, shown as "(-0.3)", and no change shows "(0)".
    /// </summary>
    private void MakeLabelDiffStat(UILabel label, float diff)
    {
        if (label != null)
        {
            if (diff > 0)
            {
                label.text = string.Format("(+{0})", diff);
            }
            else
            {
                label.text = string.Format("({0})", System.Math.Round(diff, 1));
            }
        }
    }

    /// <summary>
    /// Stores the mode that SetCharacter and the button handlers branch on, and sets the title
    /// label to the matching text key.
    /// </summary>
    public void SetMode(Mode mode)
    {
        mMode = mode;

        if (null == infoTr)
        {
            infoTr = transform.FindChild("RootNode/1_Info");
        }

        UILabel titleLabel = infoTr.FindChild("0_Title").GetComponent<UILabel>();

        switch (mode)
        {
            case Mode.ENCHANT_SUCCESS: 
                titleLabel.text = "t_getchar_title_success_enchant";
                break;
            case Mode.ENCHANT_FAIL: 
                titleLabel.text = "t_getchar_title_fail_enchant";
                break;
            case Mode.EVOLUTION_SUCCESS:
                titleLabel.text = "t_getchar_title_evolve";
                break;
            case Mode.LEVEL_UP_BY_GOLD:
                titleLabel.text = "t_getchar_title_lvup";
                break;
            case Mode.LEVEL_UP_RETRY:
                titleLabel.text = "t_getchar_title_lvup";
                break;
            default: 
                titleLabel.text = "t_getchar_title_change_soul";
                break;
        }
    }

    /// <summary>
    /// Both arguments are struct copies, so later changes to the character object do not alter what
    /// the panel will show.
    /// </summary>
    public void SetUpgradeStatInfo(UpgradeStatInfo statPrev, UpgradeStatInfo statNew)
    {
        prevStat = statPrev;
        newStat = statNew;
    }

    /// <summary>
    /// The back action depends on the mode: evolution goes to the character's detail page, and a
    /// soul change may finish the character tutorial step or triggers a quest check. The other
    /// modes can advance the enchant or level-up tutorial steps before returning to pageToReturn.
    /// </summary>
    public void ButtonClickBack()
    {
		if (mMode == Mode.EVOLUTION_SUCCESS)
		{
			mLobbyManager.OpenDetailInfo(character);
		}
		else if(mMode == LobbyGetCharacter.Mode.CHANGE_FROM_SOUL)
		{
			// The character tutorial step ends only once the new character's list serial is in the
			// inventory dictionary. If it is missing, an error is logged and the quest check below
			// still runs.
			if(TutorialManager.Instance.isPalying == true && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._CHARACTER)
			{
				if(Singleton<GogCharacterInven>.Instance.DicInvenCharacter.ContainsKey(character.m_CharacterUpdateData.CharacterListSN))
				{
					TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._END;
					TutorialManager.Instance.isPalying = false;
					
					mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
					return;
				}
				else
				{
					Debug.LogError("_CHARACTER");
				}
			}
			
			// A soul change never calls OpenPage here; it only flags and runs the quest-state
			// check.
			mLobbyManager.bNeedCheckFiniteQuestStatus = true;
			mLobbyManager.CheckQuestState_ExceptHome();
		}
        else
        {
			if(TutorialManager.Instance.isPalying == true)
			{
				switch(TutorialManager.Instance.tutoProgress)
				{
				case TutorialManager.TUTO_PROCESS._ENCHANT:
					// A tutorial enchant step that has not succeeded falls through to the normal
					// page return.
					if(TutorialManager.Instance.enchentSuccess == true)
					{
						TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._LVUP_DIAL;
						TutorialManager.Instance.isPalying = false;
						
						mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
						return;
					}
						break;
				case TutorialManager.TUTO_PROCESS._LEVELUP:
					TutorialTabelManager.TutorialData data = Singleton<Tablesmanager>.Instance.m_TutorialTableManager.GetTutorialData((int)TutorialManager.Instance.tutoType);
					// The tutorial level-up step ends when the character reaches the table's
					// required level. Below it, TutoDetail runs and then the normal page return
					// follows.
					if( character.m_CharacterUpdateData.Level >= data.lvCheck)
					{
						TutorialManager.Instance.tutoProgress = TutorialManager.TUTO_PROCESS._CHAR_DIAL;
						TutorialManager.Instance.isPalying = false;
						
						mLobbyManager.OpenPage(StaticObject.LOBBY_PAGE.HOME);
						return;
						
					}
					
					TutorialManager.Instance.TutoDetail();
						break;
				}
			}
			
			
			
            mLobbyManager.OpenPage(pageToReturn);
        }
    }

    /// <summary>
    /// OK handler of the stat panel: hides it, gives back both back controls and, in the level-up
    /// modes, opens the retry panel with fresh gold figures.
    /// </summary>
    public void OnClicktUpgradeStatInfoPanel()
    {
        panelUpgradeStat.SetActive(false);
        panelBack.SetActive(true);
        mLobbyManager.mHUD.SetActiveBackButton(true);

		// While the tutorial is at its level-up step the retry panel stays hidden whatever the
		// mode is, so the tutorial cannot be sidestepped by another gold level-up.
		if(TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._LEVELUP)
		{
			panelLevelupRetry.SetActive(false);

			return;
		}
        

        if (mMode == Mode.LEVEL_UP_BY_GOLD ||
            mMode == Mode.LEVEL_UP_RETRY)
        {
            panelLevelupRetry.SetActive(true);
            SetLevelupRetryGold();
        }
        else
        {
            panelLevelupRetry.SetActive(false);
        }
    }

    /// <summary>
    /// Delayed callback from SetCharacter; the panel is made active before being filled.
    /// </summary>
    private void ShowUpgradeStatInfoPanel()
    {
        panelUpgradeStat.SetActive(true);
        SetUpgradePanel();
    }

    /// <summary>
    /// Gold needed is the experience still missing in the current level. For example,
    /// TotalExpPerLevel 1200 and CurExpPerLevel 450 give 750, and 1234567 would show as
    /// "1,234,567".
    /// </summary>
    private void SetLevelupRetryGold()
    {
        int ChrLv = character.m_CharacterUpdateData.Level;
        int CurExp = character.m_CharacterUpdateData.CurExpPerLevel;
        int TotalExp = character.m_CharacterUpdateData.TotalExpPerLevel;

        int gold = TotalExp - CurExp;

        UILabel crtGold = panelLevelupRetry.transform.FindChild("Info/CrtGold_num").GetComponent<UILabel>();
        UILabel useGold = panelLevelupRetry.transform.FindChild("Info/UseGold_num").GetComponent<UILabel>();

        // The all-"#" custom format prints nothing for zero, so a zero balance or cost shows an
        // empty label.
        crtGold.text = string.Format("{0:###,###,###}", Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney);
        useGold.text = string.Format("{0:###,###,###}", gold);

        // At level 30 or more the cost label is forced to "0" and the retry panel is hidden,
        // because no further gold level-up is allowed.
        if (ChrLv >= 30)
        {
            useGold.text = "0";
            panelLevelupRetry.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the level cap first, then whether the player holds the gold that the missing
    /// experience calls for, and only then sends the level-up request.
    /// </summary>
    public void LevelupRetry()
    {
        int ChrLv = character.m_CharacterUpdateData.Level;
        int CurExp = character.m_CharacterUpdateData.CurExpPerLevel;
        int TotalExp = character.m_CharacterUpdateData.TotalExpPerLevel;

        int gold = TotalExp - CurExp;

        if (ChrLv >= 30)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_cannot_lvup_anymore");
            return;
        }
        // Spending equal to the whole balance passes; only a cost above the balance is refused.
        if (gold > Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney)
        {
            Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_detail_not_enough_gold");
            return;
        }

        GOGWebMsg web = new GOGWebMsg();

        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string userAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        string webURL = GlobalUtils.SER_URL() + "GOG/character/levelupbygold/" + userSN + "/" + userAuthCode;

        web.AddKeyValue("nCharacterListSN", character.m_CharacterUpdateData.CharacterListSN);
        web.SetUrl(webURL);
        // Callback names must match LevelUpByGoldOK and LevelUpByGoldFail on this object; renaming
        // those methods would break the reply handling.
        web.SetCallbackInfo(gameObject, "LevelUpByGoldOK", "LevelUpByGoldFail");
        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(web, GOGNetwork.WebMessageType.POST);

        // The loading circle stays up until one of the two callbacks turns it off.
        mLobbyManager.SetActiveLoadingCircle(true);
    }

    /// <summary>
    /// Applies a successful gold level-up. It snapshots the old stats, charges the gold the server
    /// reports, adds rewards, overwrites the character's level and stats, then replays this screen
    /// in LEVEL_UP_RETRY mode.
    /// </summary>
    private void LevelUpByGoldOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        LitJson.JsonData lbmData = LitJson.JsonMapper.ToObject(www.text);
        int result = JsonUtil.GetSafeInt32(lbmData, "result");
        // A result other than 1 shows the server's code and message and leaves the character and
        // balances untouched.
        if (result != 1)
        {
            string strErrMsg = JsonUtil.GetSafeString(lbmData, "message");
            Singleton<MessageBoxUI>.Instance.ErrorMessage(result, strErrMsg);
            return;
        }

        mLobbyManager.DetaileOnOff(false);

        // The "before" snapshot must be taken here, before the server values overwrite the
        // character's data below.
        UpgradeStatInfo statPrev = GetStatToCompare(character);

        int spendGold = JsonUtil.GetSafeInt32(lbmData, "SpendGold");
        // The amount deducted is the server's SpendGold, not the cost estimated on the client in
        // LevelupRetry.
        Singleton<UserManager>.Instance.ModifyGameMoney(spendGold * -1);

        LitJson.JsonData charInfo = JsonUtil.GetSafeJsonObj(lbmData, "character_info");
        int charListSN = JsonUtil.GetSafeInt32(charInfo, "CharacterListSN");
        int level = JsonUtil.GetSafeInt32(charInfo, "Level");
        int curExpPerLevel = JsonUtil.GetSafeInt32(charInfo, "CurExpPerLevel");
        int totalExpPerLevel = JsonUtil.GetSafeInt32(charInfo, "TotalExpPerLevel");
        int maxHP = JsonUtil.GetSafeInt32(charInfo, "HP");
        int power = JsonUtil.GetSafeInt32(charInfo, "Power");
        float reloadBulletDelay = JsonUtil.GetSafeFloat(charInfo, "ReloadBulletDelay");
        int maxBullet = JsonUtil.GetSafeInt32(charInfo, "MaxBullet");
        float chargeSpeed = JsonUtil.GetSafeFloat(charInfo, "ChargeSpeed");
        int duration = JsonUtil.GetSafeInt32(charInfo, "Duration");
        
        LitJson.JsonData rewardInfo = JsonUtil.GetSafeJsonObj(lbmData, "reward_info");
        int rewardGold = JsonUtil.GetSafeInt32(rewardInfo, "RewardGold");
        int rewardCash = JsonUtil.GetSafeInt32(rewardInfo, "RewardCash");

        Singleton<UserManager>.Instance.ModifyGameCash(rewardCash);
        Singleton<UserManager>.Instance.ModifyGameMoney(rewardGold);

        character.m_CharacterUpdateData.CharacterListSN = charListSN;
        character.m_CharacterUpdateData.Level = level;
        character.m_CharacterUpdateData.CurExpPerLevel = curExpPerLevel;
        character.m_CharacterUpdateData.TotalExpPerLevel = totalExpPerLevel;

        character.m_GogLevelUpdateData.MaxHP = maxHP;
        character.m_GogLevelUpdateData.Power = power;
        character.m_GogLevelUpdateData.ReloadBulletDelay = reloadBulletDelay;
        character.m_GogLevelUpdateData.MaxBullet = maxBullet;
        character.m_GogLevelUpdateData.ChargeSpeed = chargeSpeed;
        character.m_GogLevelUpdateData.Duration = duration;


        // The "after" snapshot, taken from the same object now holding the server values, gives
        // the stat panel its second column.
        UpgradeStatInfo statNew = GetStatToCompare(character);

        mLobbyManager.lobbyGetCharacter.SetUpgradeStatInfo(statPrev, statNew);
        // The mode is set before SetCharacter because SetCharacter branches on it; the same serial
        // number makes SetCharacter keep the current model and only replay an animation.
        SetMode(Mode.LEVEL_UP_RETRY);

        SetCharacter(character);
        // Called right away so that the back controls and retry panel are available at once; the
        // delayed gold refresh in SetCharacter then updates the labels again after three seconds.
        OnClicktUpgradeStatInfoPanel();

        transform.FindChild("RootNode/Big Bang").GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// A transport failure only removes the loading circle and shows a message; no balances or
    /// stats change.
    /// </summary>
    private void LevelUpByGoldFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("LevelUpByGoldFail");
    }

    /// <summary>
    /// Copies the compared fields into a new struct, which fixes the values at the moment of the
    /// call. For example, called before and after the update it yields level 7 and level 8
    /// respectively.
    /// </summary>
    private UpgradeStatInfo GetStatToCompare(GogCharacterInfo charInfo)
    {
        return new UpgradeStatInfo()
        {
            level = charInfo.m_CharacterUpdateData.Level,
            hp = charInfo.m_GogLevelUpdateData.MaxHP,
            power = charInfo.m_GogLevelUpdateData.Power,
            bullet = charInfo.m_GogLevelUpdateData.MaxBullet,
            reloadTime = charInfo.m_GogLevelUpdateData.ReloadBulletDelay,
            duration = charInfo.m_GogLevelUpdateData.Duration,
            chargeSpeed = charInfo.m_GogLevelUpdateData.ChargeSpeed,
        };
    }
}
