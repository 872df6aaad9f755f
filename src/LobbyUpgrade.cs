/*
 * Runs the lobby upgrade panel, where a source character is combined or enchanted using a soul
 * from the inventory list as material. OpenMenuType stores the mode and the source's evolution
 * type, then lists only souls of that type; the chosen soul goes into the destination slot through
 * SetDestCharacter. OpenSelectLevel checks the slots and has SetUpgradeLevelInfo fill up to three
 * step buttons from the buildup table into m_BuilUpInfoList. A step click stores m_UpgradeLevel
 * and opens the confirm box, and OK sends a POST request whose reply UpgradeOK/EnchentResult
 * applies to the inventory, currency and result popup. In the enchant tutorial, TutoEnchentResult
 * simulates the result locally instead of calling the server.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LobbyUpgrade : HLobbyUIBase
{
    /// <summary>
    /// Ceiling checked in OpenSelectLevel: a source already at enchant level 10 is refused, while
    /// one at 9 may still open the step choices.
    /// </summary>
    private const int MAX_ENCHANT_LEVEL = 10;

    public enum enumUpgradeMode
    {
        NONE = 0,
        COMBINE,    // 합성
        ENCHANT,    // 강화
    };

    GameObject Combine_Menu;            // 합성 메뉴
    GameObject Enchant_Menu;            // 인챈트 메뉴
    UIGrid m_Grid;
    UIScrollView m_ScrillView;

    GameObject UpgradeMessageBox;       // 메시지 박스
    GameObject LevelSelect;             // 강화 단계 선택

    /// <summary>
    /// Slot showing the character being upgraded; its character SN keys every inventory lookup
    /// below.
    /// </summary>
    LobbyInvenItem m_SrcItem;
    /// <summary>
    /// Slot holding the chosen soul material; GetCharacterSN() &lt;= 0 is read as "nothing placed
    /// yet".
    /// </summary>
    LobbyInvenItem m_DestItem;

    /// <summary>
    /// Set only by OpenMenuType, and it picks the URL, request keys, labels and result handling for
    /// the whole flow.
    /// </summary>
    enumUpgradeMode m_Mode = enumUpgradeMode.NONE;
    bool bNeedRefresh = false;

    public LobbyInvenItem mSelectedItem;  // 소켓 클릭

    // 서버에서 사용..
    int mScrCharacterEvolType = -1;    // 소스 스크롤 캐릭터 에볼레이션 체크용

    /// <summary>
    /// Chosen step, 1 to 3 from the wired buttons; it is both the key into m_BuilUpInfoList and the
    /// step sent to the server.
    /// </summary>
    int m_UpgradeLevel = 1;
    /// <summary>
    /// Rebuilt on each SetUpgradeLevelInfo call with keys 1..3; an entry is null where the table
    /// has no row for that step, and SetUpgradeMessageBox reads from it, so it must be filled
    /// first.
    /// </summary>
    Dictionary<int, CharacterBuildupTable.BaseBuildupInfo> m_BuilUpInfoList = new Dictionary<int, CharacterBuildupTable.BaseBuildupInfo>();

    public override void InitialSetup(LobbyManager lobbyManager)
    {
        // Guard so repeated calls do not look up children and register button handlers a second
        // time.
        if (mInitialized == true)
        {
            return;
        }

        base.InitialSetup(lobbyManager);

        // All child lookups use fixed hierarchy paths, so renaming objects in the prefab breaks
        // these lines at setup.
        Enchant_Menu = transform.FindChild("ScaledRoot/2_Upgrade_Info/Upgrade_Menu").gameObject;
        m_Grid = transform.FindChild("ScrollParent_U/Scroll View/Grid").GetComponent<UIGrid>();
        m_ScrillView = m_Grid.transform.parent.GetComponent<UIScrollView>();

        UpgradeMessageBox = transform.FindChild("UpgradeMessageBox").gameObject;
        LevelSelect = transform.FindChild("3_Upgrade_Select").gameObject;

        m_SrcItem = transform.FindChild("ScaledRoot/2_Upgrade_Info/SrcItem/Item").GetComponent<LobbyInvenItem>();
        m_DestItem = transform.FindChild("ScaledRoot/2_Upgrade_Info/DestItem/Item").GetComponent<LobbyInvenItem>();

        // The upgrade button opens step selection; the three select buttons each fix a step before
        // the confirm box opens.
        SetButton("ScaledRoot/2_Upgrade_Info/Upgrade_Menu/Button_Upgrade", OpenSelectLevel);

        SetButton("3_Upgrade_Select/Select_1/ITEM_BUTTON", Click_LEVEL_ITEM1);
        SetButton("3_Upgrade_Select/Select_2/ITEM_BUTTON", Click_LEVEL_ITEM2);
        SetButton("3_Upgrade_Select/Select_3/ITEM_BUTTON", Click_LEVEL_ITEM3);

        SetButton("3_Upgrade_Select/2_Sprite_Canecel", CloseLevelSelect);

        SetButton("UpgradeMessageBox/0_Button_Select/OK_BTN", UpgradeClick);
        SetButton("UpgradeMessageBox/0_Button_Select/CALCEL_BTN", CancelClick);

        /// 텍스트 설정..
        SetLabelText("3_Upgrade_Select/3_Label", "t_upgrade_select_info");
        SetLabelText("3_Upgrade_Select/3_Label", "t_upgrade_select_info");
        SetLabelText("3_Upgrade_Select/Info/1_Label_Gold", "t_upgrade_label_gold");
        SetLabelText("3_Upgrade_Select/Info/2_Label_Rate(1)", "t_upgrade_label_rate1");
        SetLabelText("3_Upgrade_Select/Info/0_Label_Upgrade", "t_upgrade_label_upgrade");
        SetLabelText("3_Upgrade_Select/Info/3_Label_Rate(2)", "t_upgrade_label_rate2");
        SetLabelText("UpgradeMessageBox/2_Info/1_Label_Info", "t_upgrade_confirm");
        SetLabelText("ScaledRoot/2_Upgrade_Info/Upgrade_Menu/0_Label_Info", "t_enchant_cost");
        SetLabelText("ScaledRoot/ScrollLabel", "t_Scroll_Info");

        // 진화 '선택' 버튼
        SetLabelText("3_Upgrade_Select/Select_1/ITEM_BUTTON/4_Label_btn", "t_evolution_ok");
        SetLabelText("3_Upgrade_Select/Select_2/ITEM_BUTTON/4_Label_btn", "t_evolution_ok");
        SetLabelText("3_Upgrade_Select/Select_3/ITEM_BUTTON/4_Label_btn", "t_evolution_ok");
    }

    void CancelClick()
    {
        // During the enchant tutorial, cancelling moves the tutorial guide back to the info step
        // before the box is hidden.
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ENCHANT
            && TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.TutoEnchentInfoDepth();
        }

        if (UpgradeMessageBox != null)
        {
            UpgradeMessageBox.SetActive(false);
        }
    }

    public void OpenMenuType(enumUpgradeMode MODE, GogCharacterInfo srccharInfo)
    {
        // Stored before RefreshInven below because that call filters souls by this value;
        // reversing the order would list souls for the previous character.
        mScrCharacterEvolType = srccharInfo.m_GogCharacterBase.EvolutionType; // 진화 타입 저장 

        if (MODE == enumUpgradeMode.COMBINE)
        {
            Enchant_Menu.SetActive(false);
        }
        else if (MODE == enumUpgradeMode.ENCHANT)
        {
            Enchant_Menu.SetActive(true);
        }
        m_Mode = MODE;

        RefreshInven();

        SetSrcCharacter(srccharInfo.GetConvertOldChacter());
        // Clears the material slot so a soul from an earlier session cannot be submitted with the
        // new source.
        SetDestCharacter(null, LobbyInvenItem.Mode.CHARACTER);

        if (UpgradeMessageBox != null)
        {
            UpgradeMessageBox.SetActive(false);
        }

        if (LevelSelect != null)
        {
            LevelSelect.SetActive(false);
        }

        // Tutorial hints are re-pointed at the item list only while the tutorial's enchant step
        // has not succeeded yet.
        if (TutorialManager.Instance.isPalying
            && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ENCHANT
            && !TutorialManager.Instance.enchentSuccess // 강화 한번 했다면 중복으로 할 필요없다.
            )
        {
            TutorialManager.Instance.TutoDetailReturn();
            TutorialManager.Instance.TutoEnchentItemDepth();
        }
    }

    public override void DoUpdate()
    {
        if (mInitialized == false)
        {
            return;
        }

        // Grid layout and scroll reset run once on the DoUpdate after a RefreshInven, then the
        // flag is cleared so later frames skip them.
        if (bNeedRefresh == true)
        {
            m_Grid.Reposition();
            m_ScrillView.ResetPosition();

            bNeedRefresh = false;
        }
    }
    /// 캐릭터인벤토리 갱신
    public void RefreshInven()
    {
        // Rebuilds the list from scratch: old entries are removed, then one SoulItem instance is
        // created per matching soul, named by its ListSN.
        GlobalUtils.DestroyChildren(m_Grid.transform);

        foreach(SoulInfo soul in Singleton<GogCharacterInven>.Instance.ListSoul)
        {
            if (soul.EvolutionType == mScrCharacterEvolType) // 진화 타입 체크
            {
                GameObject inst = GlobalUtils.CreateInstObject("Prefab/UI_renewal/SoulItem", soul.ListSN.ToString(), m_Grid.transform);
                inst.transform.localScale = Vector3.one;

                LobbyInvenItem lobbyInvenItem = inst.GetComponent<LobbyInvenItem>();

                lobbyInvenItem.SetSoul(soul);
            }
        }

        // Any previous socket selection refers to destroyed entries, so it is dropped along with
        // them.
        mSelectedItem = null;
        m_ScrillView.ResetPosition();
        bNeedRefresh = true; // 한프레임 참

    }

    void SetSrcCharacter(Character characterinfo)
    {
        m_SrcItem.SetCharacter(characterinfo, LobbyInvenItem.Mode.CHARACTER);
    }

    public void SetDestCharacter(Character characterinfo, LobbyInvenItem.Mode mode = LobbyInvenItem.Mode.CHARACTER)
    {
        // Only placing a soul advances the tutorial; clearing the slot with a character-mode call
        // does not.
        if (mode == LobbyInvenItem.Mode.SOUL
            && TutorialManager.Instance.isPalying
            && !TutorialManager.Instance.enchentSuccess  // 강화 한번 했다면 중복으로 할 필요없다.
            )
        {
            TutorialManager.Instance.TutoEnchentItemReturn();
        }

        m_DestItem.SetCharacter(characterinfo, mode);
    }

    // 강화 정보 보기
    public void OpenSelectLevel()
    {
        if (m_Mode == enumUpgradeMode.COMBINE)
        {
            // Without a material in the destination slot neither mode can continue, and each mode
            // shows its own prompt key.
            if (m_DestItem.GetCharacterSN() <= 0)
            {
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_select_src_char", null, string.Empty);
                return;
            }

            SetUpgradeLevelInfo(LevelSelect, false);
        }
        else if (m_Mode == enumUpgradeMode.ENCHANT)
        {
            if (m_DestItem.GetCharacterSN() <= 0)
            {
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_select_src_soul", null, string.Empty);
                return;
            }

            // Check Max enchant level
            GogCharacterInfo charInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(m_SrcItem.GetCharacterSN());
            if (charInfo.m_CharacterUpdateData.EnchantLevel >= MAX_ENCHANT_LEVEL)
            {
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_no_more", null, string.Empty);
                return;
            }

            // In enchant mode the panel is looked up again and shown here before its buttons are
            // filled in.
            LevelSelect = transform.FindChild("3_Upgrade_Select").gameObject;
            LevelSelect.SetActive(true);

            SetUpgradeLevelInfo(LevelSelect, true);
        }
    }

    // 성급, 강화 정보 세팅
    public void SetUpgradeLevelInfo(GameObject LevelSelect, bool bIsEnchent)
    {
        // Advances the tutorial guide when the step info is shown during the enchant step.
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ENCHANT
            && TutorialManager.Instance.isPalying)
        {
            TutorialManager.Instance.TutoEnchantInfoReturn();
        }

        GogCharacterInfo srcCharInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(m_SrcItem.GetCharacterSN());

        // The material's star grade reduces the effective star used for enchanting.
        int DestStar = m_DestItem.character.baseData.Star;

        int Star, EnchantLevel;

        UILabel TextLabel;

        string strTextLabelName = string.Empty;
        string strCostLabelName = string.Empty;

        if (bIsEnchent)
        {
            strTextLabelName = "/0_Label_Upgrade";
            strCostLabelName = "/1_Label_Gold";

            // Example: source Star 5 with material Star 3 gives 2; a material of Star 6 would give
            // -1, clamped to 0. Combining uses the source Star and enchant level 0 instead.
            Star = srcCharInfo.m_GogCharacterBase.Star - DestStar;
            if (Star < 0) { Star = 0; }

            EnchantLevel = srcCharInfo.m_CharacterUpdateData.EnchantLevel;
        }
        else
        {
            strTextLabelName = "/0_Label_Compose";
            strCostLabelName = "/1_Label_Gold";

            Star = srcCharInfo.m_GogCharacterBase.Star;
            EnchantLevel = 0;
        }

        if (m_BuilUpInfoList == null)
        {
            m_BuilUpInfoList = new Dictionary<int, CharacterBuildupTable.BaseBuildupInfo>();
        }

        m_BuilUpInfoList.Clear();

        // Three fixed slots, Select_1..Select_3, map to steps 1..3; the list is cleared first so
        // no step from a previous source survives.
        for (int i = 0; i < 3; ++i)
        {
            string strSelectName = "Select_" + (i + 1) + "/ITEM_BUTTON";

            GameObject ItemButton = LevelSelect.transform.FindChild(strSelectName).gameObject;

            // In the enchant tutorial only step 1 stays clickable: steps 2 and 3 lose their
            // collider and get a 40%-alpha white disabled colour; otherwise colliders are
            // re-enabled and the default colour reset to white.
            if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ENCHANT
                && TutorialManager.Instance.isPalying
                && i > 0)
            {
                UIButton tempBtn = ItemButton.GetComponent<UIButton>();
                tempBtn.disabledColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

                ItemButton.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                ItemButton.GetComponent<BoxCollider>().enabled = true;

                UIButton tempBtn = ItemButton.GetComponent<UIButton>();
                tempBtn.defaultColor = new Color(1.0f, 1.0f, 1.0f);
            }

            // The lookup takes the effective star, the source star minus one, the current enchant
            // level and the step number; a null result hides that button.
            CharacterBuildupTable.BaseBuildupInfo buildupInfo = Singleton<Tablesmanager>.Instance.m_CharacterBuildUpTable.GetBuildupInfo(Star, srcCharInfo.m_GogCharacterBase.Star - 1, EnchantLevel, i + 1);
            m_BuilUpInfoList[i + 1] = buildupInfo;

            if (buildupInfo != null)
            {
                ItemButton.SetActive(true);

                TextLabel = LevelSelect.transform.FindChild(strSelectName + strTextLabelName).GetComponent<UILabel>();
                TextLabel.text = "+" + (i + 1);

                TextLabel = LevelSelect.transform.FindChild(strSelectName + strCostLabelName).GetComponent<UILabel>();
                // Custom "###,###" format groups thousands, e.g. 12500 becomes "12,500", and a
                // cost of 0 prints as an empty string.
                TextLabel.text = string.Format("{0:###,###}", buildupInfo.Cost);

                TextLabel = LevelSelect.transform.FindChild(strSelectName + "/2_Label_Rate(1)").GetComponent<UILabel>();
                float BonusRate = srcCharInfo.m_CharacterUpdateData.EnchantBonusRate;
                // Example: SuccessRate 75.5 with no bonus shows "75%", truncated by the int cast;
                // with a bonus of 5 it shows "75.5(+5)%". A 100 rate never shows the bonus.
                if (BonusRate <= 0 || (int)buildupInfo.SuccessRate == 100)
                {
                    TextLabel.text = string.Format("{0}%", (int)buildupInfo.SuccessRate);
                }
                else
                {
                    TextLabel.text = string.Format("{0}(+{1})%", buildupInfo.SuccessRate, BonusRate);
                }

                TextLabel = LevelSelect.transform.FindChild(strSelectName + "/3_Label_Rate(2)").GetComponent<UILabel>();
                TextLabel.text = string.Format("+{0}%", buildupInfo.BonusRate);

                UISprite buttonSprite = LevelSelect.transform.FindChild(strSelectName + "/1_Sprite_Cube").GetComponent<UISprite>();

                // Cost_Type 1 shows the gold icon; any other value shows the diamond icon.
                if (buildupInfo.Cost_Type == 1)
                {
                    buttonSprite.spriteName = "gIcon_00";
                }
                else
                {
                    buttonSprite.spriteName = "diaIcon_00";
                }
            }
            else
            {
                ItemButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each step handler only stores its step number; the confirm box then reads the matching
    /// m_BuilUpInfoList entry.
    /// </summary>
    public void Click_LEVEL_ITEM1()
    {
        m_UpgradeLevel = 1;
        ShowUpgradeMessageBox();
    }

    public void Click_LEVEL_ITEM2()
    {
        m_UpgradeLevel = 2;
        ShowUpgradeMessageBox();
    }

    public void Click_LEVEL_ITEM3()
    {
        m_UpgradeLevel = 3;
        ShowUpgradeMessageBox();
    }

    public void Click_LEVEL_ITEM4()
    {
        m_UpgradeLevel = 4;
        ShowUpgradeMessageBox();
    }

    /// <summary>
    /// The confirm box replaces the step panel, so the two are never shown together by this path.
    /// </summary>
    void ShowUpgradeMessageBox()
    {
        if (UpgradeMessageBox != null)
        {
            UpgradeMessageBox.SetActive(true);
            SetUpgradeMessageBox();
        }

        if (LevelSelect != null)
        {
            LevelSelect.SetActive(false);
        }
    }

    public void UpgradeClick()
    {
        // The request is sent first, then the box is hidden; the reply arrives later through the
        // callbacks.
        UpgradeReq();
        UpgradeMessageBox.SetActive(false);
    }

    // 진화나 강화 패킷으로 보낸다..
    void UpgradeReq()
    {
        // The enchant tutorial never reaches the server: the result is simulated locally and no
        // loading circle is shown.
        if (TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._ENCHANT
            && TutorialManager.Instance.isPalying)
        {
            TutoEnchentResult();
            return;
        }

        GOGWebMsg webMsg = new GOGWebMsg();
        string useraccount = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;


        // URL 만들기.
        string strUrl = string.Empty;
        if (m_Mode == enumUpgradeMode.COMBINE)
        {
            strUrl = GlobalUtils.SER_URL() + "GOG/character/compose/";

            // Combine sends the source character, the material character and the step; enchant
            // sends the source character, the soul SN and the step.
            webMsg.AddKeyValue("nComposeCharacterListSN", m_SrcItem.GetCharacterSN());
            webMsg.AddKeyValue("nResourceCharacterListSN", m_DestItem.GetCharacterSN());

            webMsg.AddKeyValue("nComposeStep", m_UpgradeLevel);
        }
        else if (m_Mode == enumUpgradeMode.ENCHANT)
        {
            strUrl = GlobalUtils.SER_URL() + "GOG/character/enchant/";

            webMsg.AddKeyValue("nEnchantCharacterListSN", m_SrcItem.GetCharacterSN());
            webMsg.AddKeyValue("nSoulListSN", m_DestItem.GetCharacterSN());

            webMsg.AddKeyValue("nEnchantStep", m_UpgradeLevel);
        }

        // The final URL is the mode path followed by user SN and auth code, e.g. base +
        // "GOG/character/enchant/" + "123/abc".
        string strFinalUrl = strUrl + useraccount + "/" + authCode;
        webMsg.SetUrl(strFinalUrl);

        // 주의. 갔다오는동안 실제 월드 Sn이 바뀔 수 있다.
        webMsg.SetCallbackInfo(gameObject, "UpgradeOK", "UpgradeFail");
        GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        network.Send(webMsg, GOGNetwork.WebMessageType.POST);

        // The loading circle stays up until one of the two callbacks hides it.
        mLobbyManager.SetActiveLoadingCircle(true);

        // Marks daily quests for a status check after any upgrade attempt.
        mLobbyManager.bNeedCheckDailyQuestStatus = true;
    }

    public void UpgradeOK(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);

        JsonData jsondata = LitJson.JsonMapper.ToObject(www.text);

        // Only enchant replies are parsed; in combine mode the reply is read but just the soul
        // list is refreshed.
        if (m_Mode == enumUpgradeMode.ENCHANT)
        {
            EnchentResult(jsondata);
        }

        RefreshInven();
    }

    public void UpgradeFail(WWW www)
    {
        mLobbyManager.SetActiveLoadingCircle(false);
        // Shows a fixed key and refreshes the list; the reply body is not inspected.
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox("UpgradeFail", null, string.Empty);
        RefreshInven();
    }

    private void TutoEnchentResult()
    {
        // Simulates the cost locally with a fixed 500 game money deduction, then refreshes the HUD
        // so the lower balance shows at once.
        Singleton<UserManager>.Instance.ModifyGameMoney(-500);
        mLobbyManager.mHUD.RefreshAllCurrency();

        int CharacterListSN = 0;

        GogCharacterInfo _charInfo = null;
        // The loop keeps the last inventory entry matching its test, and its list SN is then used
        // to fetch the character to upgrade.
        foreach (KeyValuePair<int, GogCharacterInfo> _item in Singleton<GogCharacterInven>.Instance.DicInvenCharacter)
        {
            if (_item.Value.m_GogCharacterBase.CharacterSN == MAX_ENCHANT_LEVEL)
            {
                _charInfo = _item.Value;
                CharacterListSN = _item.Value.m_CharacterUpdateData.CharacterListSN;
            }
        }

        int HP = _charInfo.m_GogLevelUpdateData.MaxHP;
        int Power = _charInfo.m_GogLevelUpdateData.Power;
        float ReloadBulletDelay = _charInfo.m_GogLevelUpdateData.ReloadBulletDelay;
        int MaxBullet = _charInfo.m_GogLevelUpdateData.MaxBullet;
        int ChargeSpeed = (int)_charInfo.m_GogLevelUpdateData.ChargeSpeed;
        int Duration = (int)_charInfo.m_GogLevelUpdateData.Duration;

        GogCharacterInfo EnchantCharacter = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);
        if (EnchantCharacter == null) { return; }

        int EnchantBonusRate = 0;
        // Fixed to 1, so the success branch always runs in the tutorial.
        int IsEnchant = 1;

        // False A
        if (IsEnchant == 0)
        {
            EnchantCharacter.m_CharacterUpdateData.EnchantBonusRate = EnchantBonusRate;

            mLobbyManager.OpenGetCharacter(EnchantCharacter, LobbyGetCharacter.Mode.ENCHANT_FAIL);
        }
        else
        {
            // Taken before the changes below, because newInfo ends up as the same object and would
            // otherwise show the new values.
            LobbyGetCharacter.UpgradeStatInfo beforeEnchant = GetStatToCompare(EnchantCharacter);

            // 강화 횟수 증가..
            GogCharacterInfo newInfo = new GogCharacterInfo();
            newInfo = EnchantCharacter;
            newInfo.m_CharacterUpdateData.CharacterListSN = CharacterListSN;
            // The tutorial always raises the level by exactly 1; only step 1 is clickable in the
            // tutorial anyway.
            newInfo.m_CharacterUpdateData.EnchantLevel = newInfo.m_CharacterUpdateData.EnchantLevel + 1;
            newInfo.m_CharacterUpdateData.EnchantBonusRate = 0;

            // 등급에 따른 스탯 증감
            int tempHp, maxBullet, power, duration;

            // HP and Power grow 10%, MaxBullet and Duration 5%, truncated: HP 250 becomes 275,
            // MaxBullet 30 becomes 31 (31.5 cut). ReloadBulletDelay and ChargeSpeed just gain 1.
            tempHp = (int)(HP + ((float)HP * 0.1f));
            maxBullet = (int)(MaxBullet + ((float)MaxBullet * 0.05f));
            power = (int)(Power + ((float)Power * 0.1f));
            duration = (int)(Duration + ((float)Duration * 0.05f));

            newInfo.m_GogLevelUpdateData.MaxHP = tempHp;
            newInfo.m_GogLevelUpdateData.MaxBullet = maxBullet;
            newInfo.m_GogLevelUpdateData.ReloadBulletDelay = ReloadBulletDelay + 1;
            newInfo.m_GogLevelUpdateData.Power = power;
            newInfo.m_GogLevelUpdateData.ChargeSpeed = ChargeSpeed + 1;
            newInfo.m_GogLevelUpdateData.Duration = (int)duration;

            // The entry is removed and added again under the same list SN so the inventory holds
            // the updated record.
            Singleton<GogCharacterInven>.Instance.RemoveCharacter(CharacterListSN);
            Singleton<GogCharacterInven>.Instance.AddCharacter(CharacterListSN, newInfo);

            SetSrcCharacter(newInfo.GetConvertOldChacter());

            LobbyGetCharacter.UpgradeStatInfo afterEnchant = GetStatToCompare(newInfo);

            mLobbyManager.lobbyGetCharacter.SetUpgradeStatInfo(beforeEnchant, afterEnchant);
            mLobbyManager.OpenGetCharacter(newInfo, LobbyGetCharacter.Mode.ENCHANT_SUCCESS);

            // Marks the tutorial enchant as done, which stops the hint calls in OpenMenuType and
            // SetDestCharacter.
            TutorialManager.Instance.enchentSuccess = true;
        }
    }
    public void EnchentResult(JsonData jsondata)
    {
        // Listed result codes only show their message and return with nothing changed; every other
        // code, success included, falls to the default branch.
        int result = JsonUtil.GetSafeInt32(jsondata, "result");

        switch (result)
        {
            case 202:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_not_enough_gold", null, string.Empty);
                return;
            case 203:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_not_enough_cash", null, string.Empty);
                return;
            case 217:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_level_to", null, string.Empty);
                return;
            case 218:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_no_more", null, string.Empty);
                return;
            case 221:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_level_now", null, string.Empty);
                return;
            case 222:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_upgrade_is_in_team", null, string.Empty);
                return;

            case 999:
                Singleton<MessageBoxUI>.Instance.ShowMessgeBox("서버에 오류가 발생하였습니다.\n관리자에게 문의부탁드립니다.\n Code : 999", null, string.Empty);
                return;

            default:
                // 공통으로 갱신될 재화
                int DeleteSoulListSN = JsonUtil.GetSafeInt32(jsondata, "DeleteSoulListSN");
                int CostType = JsonUtil.GetSafeInt32(jsondata, "CostType");
                int Cost = JsonUtil.GetSafeInt32(jsondata, "Cost");

                // 소울 정보 갱신..
                Singleton<GogCharacterInven>.Instance.RemoveSoul(DeleteSoulListSN);

                // 재화 정보 갱신..
                if (CostType == 1)
                {
                    Singleton<UserManager>.Instance.ModifyGameMoney(-Cost);
                }
                else if (CostType == 2)
                {
                    Singleton<UserManager>.Instance.ModifyGameCash(-Cost);
                }

                mLobbyManager.mHUD.RefreshAllCurrency();

                // 캐릭터 갱신..
                JsonData EnchantCharacter = JsonUtil.GetSafeJsonObj(jsondata, "EnchantCharacter");
                int CharacterListSN = JsonUtil.GetSafeInt32(EnchantCharacter, "CharacterListSN");

                int HP = JsonUtil.GetSafeInt32(EnchantCharacter, "HP");
                int Power = JsonUtil.GetSafeInt32(EnchantCharacter, "Power");
                float ReloadBulletDelay = JsonUtil.GetSafeFloat(EnchantCharacter, "ReloadBulletDelay");
                int MaxBullet = JsonUtil.GetSafeInt32(EnchantCharacter, "MaxBullet");
                int ChargeSpeed = JsonUtil.GetSafeInt32(EnchantCharacter, "ChargeSpeed");
                int Duration = JsonUtil.GetSafeInt32(EnchantCharacter, "Duration");

                GogCharacterInfo EnchantCharacter_ = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);
                // If the enchanted character is not in the inventory, no result popup opens,
                // although soul and currency were already updated.
                if (EnchantCharacter_ == null) { return; }

                int EnchantBonusRate = JsonUtil.GetSafeInt32(jsondata, "EnchantBonusRate");
                int IsEnchant = JsonUtil.GetSafeInt32(jsondata, "IsEnchant");

                // False A
                if (IsEnchant == 0)
                {
                    EnchantCharacter_.m_CharacterUpdateData.EnchantBonusRate = EnchantBonusRate;
                    mLobbyManager.OpenGetCharacter(EnchantCharacter_, LobbyGetCharacter.Mode.ENCHANT_FAIL);
                }
                else
                {
                    // Snapshot before mutation, since newInfo is the same object as
                    // EnchantCharacter_.
                    LobbyGetCharacter.UpgradeStatInfo beforeEnchant = GetStatToCompare(EnchantCharacter_);

                    // 강화 횟수 증가..
                    GogCharacterInfo newInfo = new GogCharacterInfo();
                    newInfo = EnchantCharacter_;
                    newInfo.m_CharacterUpdateData.CharacterListSN = CharacterListSN;
                    // Level grows by the chosen step, e.g. level 3 with step 2 becomes 5; stats
                    // are taken as sent by the server, not computed here.
                    newInfo.m_CharacterUpdateData.EnchantLevel = newInfo.m_CharacterUpdateData.EnchantLevel + m_UpgradeLevel;
                    // Bonus rate resets to 0 after a success.
                    newInfo.m_CharacterUpdateData.EnchantBonusRate = 0;
                    newInfo.m_GogLevelUpdateData.MaxHP = HP;
                    newInfo.m_GogLevelUpdateData.MaxBullet = MaxBullet;
                    newInfo.m_GogLevelUpdateData.ReloadBulletDelay = ReloadBulletDelay;
                    newInfo.m_GogLevelUpdateData.Power = Power;
                    newInfo.m_GogLevelUpdateData.ChargeSpeed = (int)ChargeSpeed;
                    newInfo.m_GogLevelUpdateData.Duration = (int)Duration;

                    Singleton<GogCharacterInven>.Instance.RemoveCharacter(CharacterListSN);
                    Singleton<GogCharacterInven>.Instance.AddCharacter(CharacterListSN, newInfo);

                    SetSrcCharacter(newInfo.GetConvertOldChacter());

                    LobbyGetCharacter.UpgradeStatInfo afterEnchant = GetStatToCompare(newInfo);

                    mLobbyManager.lobbyGetCharacter.SetUpgradeStatInfo(beforeEnchant, afterEnchant);
                    mLobbyManager.OpenGetCharacter(newInfo, LobbyGetCharacter.Mode.ENCHANT_SUCCESS);
                }
                break;
        }
    }

    void SetUpgradeMessageBox()
    {
        // Needs SetUpgradeLevelInfo to have filled this step's key; an entry can be null if the
        // table had no row.
        CharacterBuildupTable.BaseBuildupInfo buildupInfo = m_BuilUpInfoList[m_UpgradeLevel];

        string Text = string.Empty;
        // Enchant mode puts the key string straight into the label; combine mode builds
        // colour-tagged text with the step's cost inserted.
        if (m_Mode == enumUpgradeMode.ENCHANT)
        {
            Text = "t_upgrade_confirm_enchant";
        }
        else
        {
            Text = string.Format("[ffffff]{0}골드[febc35]를 사용하여 캐릭터를 합성 하시겠습니까? [999999]합성에 사용한 재료 캐릭터는 사라집니다.", buildupInfo.Cost);
        }
        
        UpgradeMessageBox.transform.FindChild("2_Info/1_Label_Info").GetComponent<UILabel>().text = Text;

        // Item2 shows the source character and Item shows the soul found by the material slot's
        // list SN.
        LobbyInvenItem selectItem = UpgradeMessageBox.transform.FindChild("Item2").GetComponent<LobbyInvenItem>();
        LobbyInvenItem destItem = UpgradeMessageBox.transform.FindChild("Item").GetComponent<LobbyInvenItem>();

        GogCharacterInfo selectCharInfo = Singleton<GogCharacterInven>.Instance.GetCharacter(m_SrcItem.GetCharacterSN());
        SoulInfo destCharInfo = Singleton<GogCharacterInven>.Instance.GetSoulInfo(m_DestItem.character.updateData.CharacterListSN);

        selectItem.SetCharacter(selectCharInfo.GetConvertOldChacter(), LobbyInvenItem.Mode.CHARACTER);
        destItem.SetSoul(destCharInfo);
    }

    public void CloseLevelSelect()
    {
        // Reuses CancelClick so the confirm box is hidden and the tutorial guide is stepped back
        // the same way.
        CancelClick();

        if (LevelSelect != null)
        {
            LevelSelect.SetActive(false);
        }
    }

    /// <summary>
    /// Copies level and six stats into a new object, so later changes to charInfo do not alter the
    /// snapshot passed to the result screen.
    /// </summary>
    private LobbyGetCharacter.UpgradeStatInfo GetStatToCompare(GogCharacterInfo charInfo)
    {
        LobbyGetCharacter.UpgradeStatInfo upgradeInfo = new LobbyGetCharacter.UpgradeStatInfo();

        upgradeInfo.level = charInfo.m_CharacterUpdateData.Level;
        upgradeInfo.hp = charInfo.m_GogLevelUpdateData.MaxHP;
        upgradeInfo.power = charInfo.m_GogLevelUpdateData.Power;
        upgradeInfo.bullet = charInfo.m_GogLevelUpdateData.MaxBullet;
        upgradeInfo.reloadTime = charInfo.m_GogLevelUpdateData.ReloadBulletDelay;
        upgradeInfo.duration = charInfo.m_GogLevelUpdateData.Duration;
        upgradeInfo.chargeSpeed = charInfo.m_GogLevelUpdateData.ChargeSpeed;

        return upgradeInfo;
    }
}
