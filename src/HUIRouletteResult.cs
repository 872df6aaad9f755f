/*
 * Shows the reward screen after a roulette spin, reading the result from the owning HUIRoulette's
 * mInfo. Init finds the Gacha_Set root, hides the template item and computes 13 slot positions,
 * and InitGachaObj then clones the template once into those slots. ShowResult picks one of three
 * panels by bonus type. Currency and mission rewards are filled in directly. Soul and item gacha
 * fill the slots and schedule delayed calls to ShowGachaItem_Auto, which reveals one slot per call
 * using indexGachaSetDisplay as a shared cursor. ShowResult turns off the close button's collider
 * first; the currency and mission branches turn it back on at once, the gacha branches at the last
 * reveal.
 */
using UnityEngine;

// 가챠 결과
public class HUIRouletteResult : HLobbyUIBase
{
    //-----------------------------------------------------
    // member variable
    //-----------------------------------------------------	
    HUIRoulette mRoulette;

    /// <summary>
    /// Parent of the cloned slots; ShowResult switches its scale and x position between VR and
    /// normal camera modes.
    /// </summary>
    Transform gachaSetRoot;
    GameObject gachaObjSrc;
    /// <summary>
    /// Thirteen slots. Slots 0-9 hold a multi-draw, slot 10 holds a lone item or the bonus of a
    /// multi-draw, and slots 11 and 12 hold a single buy and its bonus side by side. The entries
    /// stay null until InitGachaObj fills them.
    /// </summary>
    GameObject[] gachaObj = new GameObject[13];
    /// <summary>
    /// Runs parallel to gachaObj: entry i is the local position of slot i under gachaSetRoot.
    /// </summary>
    Vector3[] posGachaObjSet;

    /// <summary>
    /// Cursor shared with ShowGachaItem_Auto: the slot the next delayed call reveals. The gacha
    /// branches of ShowResult set it to 0, 10 or 11 as the starting slot.
    /// </summary>
    int indexGachaSetDisplay = -1;

    bool doneInitGachaObj = false;

    /// <summary>
    /// Original scale of gachaSetRoot. Vector3.zero means it has not been captured yet, so
    /// ShowResult can restore it after VR mode forced the scale to one.
    /// </summary>
    Vector3 gachaObjSiz = Vector3.zero;

    //-----------------------------------------------------
    // Public Function ( Initialize, load etc)
    //-----------------------------------------------------

    public void Init( HUIRoulette roulette )
    {
        mRoulette = roulette;

        gachaSetRoot = transform.FindChild("Gacha_Set");
        // Only a call made while nothing is captured takes the scale, so a later Init after VR
        // mode changed it keeps the original.
        if (gachaObjSiz == Vector3.zero) {
            gachaObjSiz = gachaSetRoot.transform.localScale;
        }

        gachaObjSrc = transform.FindChild("gacha_item_src").gameObject;
        // The template's own position is the grid origin, and every slot is offset from it.
        Vector3 startPos = gachaObjSrc.transform.localPosition;

        gachaObjSrc.SetActive(false);

        // gap_v is applied to x and gap_h to y in the table below.
        float gap_h = 90.0f;
        float gap_v = 160.0f;

        // Slots 0-7 are the corners of an inner (one step) and outer (two step) rectangle. Slots 8
        // and 9 sit at top and bottom centre, slot 10 at the origin, and 11 and 12 left and right
        // of it. With startPos at (0,0): slot 0 is (-160, 90), slot 5 is (320, 180), slot 9 is (0,
        // -180) and slot 12 is (160, 0).
        posGachaObjSet = new Vector3[] {
			new Vector3( startPos.x - (gap_v*1), startPos.y + (gap_h*1), startPos.z ),new Vector3( startPos.x + (gap_v*1), startPos.y + (gap_h*1), startPos.z ),
			new Vector3( startPos.x - (gap_v*1), startPos.y - (gap_h*1), startPos.z ),new Vector3( startPos.x + (gap_v*1), startPos.y - (gap_h*1), startPos.z ),
			new Vector3( startPos.x - (gap_v*2), startPos.y + (gap_h*2), startPos.z ),new Vector3( startPos.x + (gap_v*2), startPos.y + (gap_h*2), startPos.z ),
			new Vector3( startPos.x - (gap_v*2), startPos.y - (gap_h*2), startPos.z ),new Vector3( startPos.x + (gap_v*2), startPos.y - (gap_h*2), startPos.z ),
			new Vector3( startPos.x - (gap_v*0), startPos.y + (gap_h*2), startPos.z ),
			new Vector3( startPos.x - (gap_v*0), startPos.y - (gap_h*2), startPos.z ),
			new Vector3( startPos.x - (gap_v*0), startPos.y + (gap_h*0), startPos.z ),
			new Vector3( startPos.x - (gap_v*1), startPos.y - (gap_h*0), startPos.z ),
			new Vector3( startPos.x + (gap_v*1), startPos.y - (gap_h*0), startPos.z ),
		};
    }

    /// <summary>
    /// Must run after Init, which supplies the template, root and positions, and before a gacha
    /// result is shown. The flag turns repeat calls into no-ops, so slots are cloned only once.
    /// </summary>
    public void InitGachaObj()
    {
        if (doneInitGachaObj == true) return;

        // The template is switched on only while cloning and hidden again afterwards; each clone
        // stays hidden until a reveal turns it on.
        gachaObjSrc.SetActive(true);

        for (int i = 0; i < gachaObj.Length; i++) {
            // Clones are named gacha_00 to gacha_12 and placed under gachaSetRoot.
            GameObject go = GlobalUtils.CreateInstObject(gachaObjSrc, string.Format("gacha_{0:00}", i), gachaSetRoot);
            gachaObj[i] = go;
            go.transform.localPosition = posGachaObjSet[i];
            go.SetActive(false);
        }

        gachaObjSrc.SetActive(false);

        doneInitGachaObj = true;
    }

    public void ShowResult ()
    {
        // Blocks closing while the result is set up; each branch below decides when clicks are
        // allowed again.
        SetEnableClickPanel( false );

		// In VR the set is shown at unit scale, centred on x = 0. Otherwise the captured scale is
		// restored and x moves to -49. Either path captures the scale first if Init did not.
		if( Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR )
		{
            if (gachaObjSiz == Vector3.zero) {
                gachaObjSiz = gachaSetRoot.transform.localScale;
            }
			gachaSetRoot.transform.localScale =  Vector3.one;
			gachaSetRoot.transform.localPosition = new Vector3(0.0f, gachaSetRoot.transform.localPosition.y, gachaSetRoot.transform.localPosition.z);
		}
		else
		{
            if (gachaObjSiz != Vector3.zero) {
                gachaSetRoot.transform.localScale = gachaObjSiz;
            } else {
                gachaObjSiz = gachaSetRoot.transform.localScale;
            }

			gachaSetRoot.transform.localPosition = new Vector3(-49, gachaSetRoot.transform.localPosition.y, gachaSetRoot.transform.localPosition.z);
		}

		HUIRoulette.SetupInfo info = mRoulette.mInfo;
        // All three panels are hidden first, so only the one matching bonusType is left visible.
        transform.FindChild("Gacha_Set").gameObject.SetActive( false );
        transform.FindChild("Single").gameObject.SetActive( false );
        transform.FindChild("Mission_Result").gameObject.SetActive( false );

        // Soul and item gacha only prepare the slots here; the reveal and the re-enabling of close
        // happen later in ShowGachaItem_Auto.
        if ( info.bonusType == HUIRoulette.BonusType.SOUL_GACHA) {   // 소울
            transform.FindChild("Gacha_Set").gameObject.SetActive( true );
            GachaResult_Soul();

        } else if( info.bonusType == HUIRoulette.BonusType.ITEM_GACHA) {   // 아이템
            transform.FindChild("Gacha_Set").gameObject.SetActive( true );
            GachaResult_Accessary();

        } else if( info.bonusType == HUIRoulette.BonusType.GAME_MONEY) {   // 골드
            transform.FindChild("Single").gameObject.SetActive( true );
            UILabel label = transform.FindChild("Single/Label").GetComponent<UILabel>();
            if (info.bGetBonus) {
                // #,0 adds thousands separators: productCountOnly 12345 with bonusCount 500 shows
                // "12,345 + 500".
                label.text = string.Format("{0:#,0} + {1:#,0}", info.productCountOnly, info.bonusCount);
            } else {
                label.text = string.Format("{0:#,0}", info.productCountOnly);
            }

            UISprite icon = transform.FindChild("Single/Sprite").GetComponent<UISprite>();
            icon.spriteName = "gIcon_00";
            // MakePixelPerfect resets the sprite to its native size before it is scaled up three
            // times.
            icon.MakePixelPerfect();
            icon.transform.localScale = 3 * Vector3.one;

            // Plays the lobby effect when the lobby sound manager exists, else falls back to the
            // other manager with a different effect.
            if (EasyFind<LobbySoundManager>.instance != null) {
                EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);
            }
            else if (EasyFind<SoundManager>.instance != null) {
                EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_GET_COIN);
            }

            SetEnableClickPanel( true );

        } else if( info.bonusType == HUIRoulette.BonusType.AP) {   // 에너지
            transform.FindChild("Single").gameObject.SetActive( true );
            UILabel label = transform.FindChild("Single/Label").GetComponent<UILabel>();
            if (info.bGetBonus) {
                label.text = string.Format("{0:#,0} + {1:#,0}", info.productCountOnly, info.bonusCount);
            } else {
                label.text = string.Format("{0:#,0}", info.productCountOnly);
            }

            UISprite icon = transform.FindChild("Single/Sprite").GetComponent<UISprite>();
            icon.spriteName = "boltIcon_00";
            icon.MakePixelPerfect();
            icon.transform.localScale = 3 * Vector3.one;

            if (EasyFind<LobbySoundManager>.instance != null) {
                EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);
            }
            else if (EasyFind<SoundManager>.instance != null) {
                EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_GET_COIN);
            }

            SetEnableClickPanel( true );
        } else if( info.bonusType == HUIRoulette.BonusType.MISSION_RESULT) {   // 미션결과
            // Gold mission rewards reuse the Single panel with no bonus part. Any other mission
            // reward shows one soul or item icon with its star count in Mission_Result.
            if( info.missionResultBonus == HUIRoulette.MissionResultBonusType.GOLD )
            {
                transform.FindChild("Single").gameObject.SetActive( true );
                UILabel label = transform.FindChild("Single/Label").GetComponent<UILabel>();
                label.text = string.Format("{0:#,0}", info.productCountOnly);

                UISprite icon = transform.FindChild("Single/Sprite").GetComponent<UISprite>();
                icon.spriteName = "gIcon_00";
                icon.MakePixelPerfect();
                icon.transform.localScale = 3 * Vector3.one;

                if (EasyFind<LobbySoundManager>.instance != null) {
                    EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);
                }
                else if (EasyFind<SoundManager>.instance != null) {
                    EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_GET_COIN);
                }

                SetEnableClickPanel(true);
            }
            else
            {
                transform.FindChild( "Mission_Result").gameObject.SetActive(true);
                UISprite icon = transform.FindChild("Mission_Result").GetComponent<UISprite>();
                UILabel label = transform.FindChild("Mission_Result/Label").GetComponent<UILabel>();
                // SOUL_1/SOUL_2 and ITEM_1/ITEM_2 pick element 0 or 1 of the bonus soul or item
                // list, so that list must hold that many entries.
                if (info.missionResultBonus == HUIRoulette.MissionResultBonusType.SOUL_1) {
                    SoulTableInfo info_soul = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo( info.listBonusSoul[0].SoulSN );
                    GlobalUtils.SetSoulSprite( icon, info_soul.FileName );
                    label.text = info_soul.Star.ToString();
                }
                else if( info.missionResultBonus == HUIRoulette.MissionResultBonusType.SOUL_2 )
                {
                    SoulTableInfo info_soul = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo( info.listBonusSoul[1].SoulSN );
                    GlobalUtils.SetSoulSprite( icon, info_soul.FileName );
                    label.text = info_soul.Star.ToString();
                }
                else if( info.missionResultBonus == HUIRoulette.MissionResultBonusType.ITEM_1 )
                {
                    AccessaryTableManager.AccessaryInfo info_accessary = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary( info.listBonusAccessary[0].AccessarySN );
                    GlobalUtils.SetAccessarySprite( icon, info_accessary.File );
                    label.text = info_accessary.Star.ToString();
                }
                else if( info.missionResultBonus == HUIRoulette.MissionResultBonusType.ITEM_2 )
                {
                    AccessaryTableManager.AccessaryInfo info_accessary = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary( info.listBonusAccessary[1].AccessarySN );
                    GlobalUtils.SetAccessarySprite( icon, info_accessary.File );
                    label.text = info_accessary.Star.ToString();
                }

                if ( EasyFind<LobbySoundManager>.instance != null) {
                    EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);
                }
                else if ( EasyFind<SoundManager>.instance != null) {
                    EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_GET_COIN);
                }

                SetEnableClickPanel( true );
            }
        }
    }

    /// <summary>
    /// Fills slots with the bought souls and the bonus soul, schedules the delayed reveal calls,
    /// and sets the cursor to the first slot to reveal. All slots are switched on while being
    /// filled and off again at the end, so nothing shows until the delayed calls turn slots on one
    /// by one.
    /// </summary>
    void GachaResult_Soul ()
    {
        for (int i = 0; i < gachaObj.Length; i++) {
            gachaObj[i].SetActive(true);
        }

        int buySoulCount = mRoulette.mInfo.productCountOnly;
        if (buySoulCount > 1) {
            int i = 0;

            // Bought souls go into slots 0 onward, one per entry, revealed 0.2 s apart. With 10
            // souls the reveals run from 0.2 s to 2.0 s.
            foreach (var info in mRoulette.mInfo.listBuySoul) {
                SetSoulSprite(gachaObj[i].GetComponent<UISprite>(), info.FileName);
                gachaObj[i].transform.FindChild("Label").GetComponent<UILabel>().text = info.Star.ToString();

                // Delayed calls carry no slot index. Each call reveals whatever slot the cursor
                // points at and advances it, so the number of scheduled calls must match the
                // number of slots to reveal.
                RegisterDelayedEvent( 0.2f * (i+1), ShowGachaItem_Auto );

                i += 1;
            }

            if (mRoulette.mInfo.bGetBonus) {
                // Only the last bonus soul stays in slot 10, since each entry overwrites it.
                foreach (var info in mRoulette.mInfo.listBonusSoul) {
                    SetSoulSprite(gachaObj[10].GetComponent<UISprite>(), info.FileName);
                    gachaObj[10].transform.FindChild("Label").GetComponent<UILabel>().text = info.Star.ToString();
                }
                // The bonus call comes one step later than the next bought slot would, for example
                // 2.4 s after 10 souls. By then the last bought reveal has moved the cursor to 10.
                RegisterDelayedEvent( 0.2f * (i+2), ShowGachaItem_Auto );
            }

            indexGachaSetDisplay = 0;
            
        } else if (buySoulCount == 1) {
            // A single buy with a bonus shows the bought and bonus souls side by side in slots 11
            // and 12, revealed at 0.2 s and 0.5 s.
            if (mRoulette.mInfo.bGetBonus) {
                foreach (var info in mRoulette.mInfo.listBuySoul) {
                    SetSoulSprite(gachaObj[11].GetComponent<UISprite>(), info.FileName);
                    gachaObj[11].transform.FindChild("Label").GetComponent<UILabel>().text = info.Star.ToString();

                    RegisterDelayedEvent( 0.2f * (1), ShowGachaItem_Auto );
                }
                foreach (var info in mRoulette.mInfo.listBonusSoul) {
                    SetSoulSprite(gachaObj[12].GetComponent<UISprite>(), info.FileName);
                    gachaObj[12].transform.FindChild("Label").GetComponent<UILabel>().text = info.Star.ToString();

                    RegisterDelayedEvent( 0.5f, ShowGachaItem_Auto );
                }

                indexGachaSetDisplay = 11;
            } else {
                // With no bought list nothing is scheduled, so close is allowed straight away.
                if( mRoulette.mInfo.listBuySoul == null )
                    SetEnableClickPanel( true );
                else
                foreach( SoulInfo info in mRoulette.mInfo.listBuySoul ) {
                    SetSoulSprite(gachaObj[10].GetComponent<UISprite>(), info.FileName);
                    gachaObj[10].transform.FindChild("Label").GetComponent<UILabel>().text = info.Star.ToString();

                    RegisterDelayedEvent( 0.2f * 1, ShowGachaItem_Auto );
                }

                // A single buy without a bonus uses slot 10 alone; its one call reveals it and
                // allows close.
                indexGachaSetDisplay = 10;
            }
        }

        // Hidden again here; the delayed calls reveal each slot.
        for (int i = 0; i < gachaObj.Length; i++) {
            gachaObj[i].SetActive(false);
        }
    }
    /// <summary>
    /// Uses the same slot layout, timing and cursor values as GachaResult_Soul, but for items.
    /// Sprite and star label come from the accessory table by AccessarySN, and a missing table
    /// entry yields the text "no info".
    /// </summary>
    void GachaResult_Accessary ()
    {
        for (int i = 0; i < gachaObj.Length; i++) {
            gachaObj[i].SetActive(true);
        }

        int buySoulCount = mRoulette.mInfo.productCountOnly;
        if (buySoulCount > 1) {
            int i = 0;
            foreach (var info in mRoulette.mInfo.listBuyAccessary) {
                SetAccessarySprite(gachaObj[i].GetComponent<UISprite>(), info.AccessarySN);
                gachaObj[i].transform.FindChild("Label").GetComponent<UILabel>().text = GetAccessaryStar( info.AccessarySN );

                RegisterDelayedEvent( 0.2f * (i+1), ShowGachaItem_Auto );

                i += 1;
            }

            if (mRoulette.mInfo.bGetBonus) {
                foreach (var info in mRoulette.mInfo.listBonusAccessary) {
                    SetAccessarySprite(gachaObj[10].GetComponent<UISprite>(), info.AccessarySN);
                    gachaObj[10].transform.FindChild("Label").GetComponent<UILabel>().text = GetAccessaryStar( info.AccessarySN );
                }
                // Same timing as the soul bonus: one step after the last bought item, when the
                // cursor has already jumped to 10.
                RegisterDelayedEvent( 0.2f * (i+2), ShowGachaItem_Auto );
            }

            indexGachaSetDisplay = 0;
        } else if (buySoulCount == 1) {
            if (mRoulette.mInfo.bGetBonus) {
                foreach (var info in mRoulette.mInfo.listBuyAccessary) {
                    SetAccessarySprite(gachaObj[11].GetComponent<UISprite>(), info.AccessarySN);
                    gachaObj[11].transform.FindChild("Label").GetComponent<UILabel>().text = GetAccessaryStar( info.AccessarySN );

                    RegisterDelayedEvent( 0.2f * (1), ShowGachaItem_Auto );
                }
                foreach (var info in mRoulette.mInfo.listBonusAccessary) {
                    SetAccessarySprite(gachaObj[12].GetComponent<UISprite>(), info.AccessarySN);
                    gachaObj[12].transform.FindChild("Label").GetComponent<UILabel>().text = GetAccessaryStar( info.AccessarySN );

                    RegisterDelayedEvent( 0.5f, ShowGachaItem_Auto );
                }

                indexGachaSetDisplay = 11;
            } else {
                foreach (var info in mRoulette.mInfo.listBuyAccessary) {
                    SetAccessarySprite(gachaObj[10].GetComponent<UISprite>(), info.AccessarySN);
                    gachaObj[10].transform.FindChild("Label").GetComponent<UILabel>().text = GetAccessaryStar( info.AccessarySN );

                    RegisterDelayedEvent( 0.2f * 1, ShowGachaItem_Auto );
                }

                indexGachaSetDisplay = 10;
            }
        }

        for (int i = 0; i < gachaObj.Length; i++) {
            gachaObj[i].SetActive(false);
        }
    }
    
    /// <summary>
    /// Reveals the slot at the cursor, plays a sound and moves the cursor on. In slots 0-9 it steps
    /// by one; when it reaches the bought-list count it jumps to 10 if there is a bonus, otherwise
    /// close is enabled. Slot 11 moves on to 12, and slots 10 and 12 end the sequence by enabling
    /// close. Example, 3 souls with a bonus: calls reveal slots 0, 1 and 2, the cursor reaches 3
    /// and jumps to 10, and the last call reveals slot 10 and enables close.
    /// </summary>
    void ShowGachaItem_Auto ()
    {
        if (indexGachaSetDisplay >= 0 && indexGachaSetDisplay <= 9) {
            gachaObj[indexGachaSetDisplay].SetActive( true );

            EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_HANDGUN);

            indexGachaSetDisplay += 1;

            bool bStop = false;
            // The stop count comes from the bought list of the current gacha type, not from
            // productCountOnly.
            if (mRoulette.mInfo.bonusType == HUIRoulette.BonusType.ITEM_GACHA) {
                if (indexGachaSetDisplay == mRoulette.mInfo.listBuyAccessary.Count)
                    bStop = true;
            } else if (mRoulette.mInfo.bonusType == HUIRoulette.BonusType.SOUL_GACHA) {
                if (indexGachaSetDisplay == mRoulette.mInfo.listBuySoul.Count)
                    bStop = true;
            }

            if (bStop) {
                if (mRoulette.mInfo.bGetBonus == true) {
                    indexGachaSetDisplay = 10;
                } else {
                    SetEnableClickPanel( true );
                }
            }
        } else if (indexGachaSetDisplay == 10) {
            gachaObj[indexGachaSetDisplay].SetActive( true );

            EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);

            SetEnableClickPanel( true );
        } else if (indexGachaSetDisplay == 11) {
            gachaObj[indexGachaSetDisplay].SetActive( true );

            EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);

            indexGachaSetDisplay += 1;
        } else if (indexGachaSetDisplay == 12) {
            gachaObj[indexGachaSetDisplay].SetActive( true );

            EasyFind<LobbySoundManager>.instance.PlaySfx(LobbySound.AC_DOWN_HIT);

            SetEnableClickPanel( true );
        }
    }
    
    //-----------------------------------------------------
    // Private Function ( UI control etc)
    //-----------------------------------------------------

    void SetEnableClickPanel( bool bEnable )
    {
        // With the Button_Close collider off, the button ignores clicks and the result stays open.
        transform.FindChild("Button_Close").GetComponent<BoxCollider>().enabled = bEnable;
    }

    void SetSoulSprite( UISprite icon, string fileName )
    {
        GlobalUtils.SetSoulSprite( icon, fileName );
    }

    void SetAccessarySprite( UISprite icon, string fileName )
    {
        GlobalUtils.SetAccessarySprite( icon, fileName );
    }

    /// <summary>
    /// Looks up the file name in the accessory table first.
    /// </summary>
    void SetAccessarySprite(UISprite icon, int accessarySN)
    {
        string fileName = GetAccessaryFileName(accessarySN);
        SetAccessarySprite( icon, fileName );
    }

    string GetAccessaryFileName(int itemSN)
    {
        AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(itemSN);
        if (info != null)
            return info.File;

        // When the table has no entry, this text is passed on as the sprite file name.
        return "no info";
    }

    string GetAccessaryStar(int itemSN)
    {
        AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(itemSN);
        if( info != null )
            return info.Star.ToString();

        // When the table has no entry, this text is shown as the star label.
        return "no info";
    }
}
