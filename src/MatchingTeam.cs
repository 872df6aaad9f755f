/*
 * Builds and runs the player's team in battle. Start reads the main team from the character
 * inventory and splits it into two groups: weapon characters, which the player switches between,
 * and skill characters, which get hidden models carrying a SkillAction. It then creates one UI
 * icon per member and sets the player's max HP to the team's summed HP. After that,
 * listGogCharacter and listIconCollider share indices, and currentIndex picks the weapon that
 * receives attack, fixed-update, reload and bullet calls. Weapon and skill cooldowns are
 * coroutines that disable an icon's collider and drain its Mask sprite from 1 toward 0.
 * SetBattleState turns battle on or off for all participants, and GameStartPose and GameResultPose
 * stage the intro and result scenes with standalone models.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MatchingTeam : EasyFind<MatchingTeam> {
    /// <summary>
    /// Weapon characters, sorted by slot in Start. Indices match listIconCollider, and currentIndex
    /// points into this list.
    /// </summary>
    List<GogCharacterAct> listGogCharacter;
    /// <summary>
    /// Skill characters in slot order. The skill models and skill icons are built in this same
    /// order.
    /// </summary>
    List<GogCharacterAct> listGogCharacterSkill;
    /// <summary>
    /// One collider per weapon icon. Each icon object is expected to have children named "Sprite"
    /// and "Mask", which are looked up by name throughout.
    /// </summary>
    List<BoxCollider> listIconCollider;
    /// <summary>
    /// Index of the active weapon. It changes only in ChangeSelectedCharacter, which must set it
    /// before rescaling the shot effects.
    /// </summary>
    int currentIndex;
    /// <summary>
    /// Skill models with their SkillAction. PlaySkill indexes this list with the same index as
    /// listSkillIconCollider and listGogCharacterSkill.
    /// </summary>
    List<GameObject> listcharacterSkill;
    List<BoxCollider> listSkillIconCollider;
    private PlayerEvent playerEvent;
    /// <summary>
    /// Pool of ten gun shot effects created in Start. The whole array is handed to the active
    /// weapon's Attack.
    /// </summary>
    GameObject[] shotEffect;
    /// <summary>
    /// Scale of the first pooled effect, read before any resizing. Later rescales multiply this
    /// base value, so switching weapons repeatedly never compounds the size.
    /// </summary>
    Vector3 shotEffectSizeOrigin;       // GunShot Effect Size Origin
    public GameObject iconPrefab;       // Team Icon Prefab
    public Transform iconParantTr;      // Team Icon Parant Transform
    Transform slelectsprTr;             // Select Character Maks SupriteCycle Transform
    public Transform skillCharacterTr;  // Skill Character Model Parant	
    public bool isUIClick;              // not Scene Click (for U.I. Click)
    public GameObject skillIconPrefab;  // SKill Icon Prefab
    public Transform skillIconParantTr; // Skill Icon Pos Parant

    public GameObject WallVision;

    public GameObject WallVision2;

    private FriendPlay friendPlay;
    private PlayManager playManager;
    public bool isPathEndStop;  // Auto Path is End Loop
    GameObject modelGo;
    GameObject modelGo_Friend;
    /// <summary>
    /// Gate for skills. While false, PlaySkill does nothing and SkillCoolTime leaves the icon
    /// masked when its timer ends.
    /// </summary>
    bool skillEnable = true;

    public bool isBulletTime;   // if Time is 0 state
    public float globalSkillCoolTime = 3f; // Skill Cool Time
    public float globalCharacterCoolTime = 3f; // Character Cool Time
    public int playSkillIndex; //Skill Play Index
    public bool isNoDamage;    // Damage no check

    private GameObject autoPlay;
    /// <summary>
    /// Set through powerUpRate. Nothing in this class reads it.
    /// </summary>
    private float _powerUpRate; // powerUp percent
    /// <summary>
    /// Percentage that speeds up weapon cooldowns in ManazinDelay. A value of 50 makes each frame
    /// count as 1.5 frames of cooldown time.
    /// </summary>
    private float _coolTimeRate; // powerUp percent

    public float pvpEffectY = 1.5f; //pvp is gun position Point

    // testCode
    public float bulletTimeSpeed = 3f;
    public int TestBulletCnt = 100;
    public int TestMagazineCnt = 20;
    public int tempTeamMaxHP = 80;

    public Color inGameColor = new Color32(200,200,200,1);

    public int GetCurrentIdx { get { return currentIndex; } }//GetCurrentIdx
    /// <summary>
    /// Index of the last skill pressed automatically in PlayPvpSkill. Starting at -1 makes the
    /// first scan begin at index 0, because (-1 + 1) % count is 0.
    /// </summary>
    int nowSelectSkillIdx = -1;

    public float powerUpRate { get { return _powerUpRate; } set { _powerUpRate = value; } }
    public float CoolTimeRate { get { return _coolTimeRate; } set { _coolTimeRate = value; } }

    /// <summary>
    /// Last ground height found by SkillGround. It starts at 0 and keeps its previous value
    /// whenever the ray misses or hits something not tagged Map.
    /// </summary>
    float goundY;
    /// <summary>
    /// Casts a ray up to 100 units straight down from the player, relative to the player's own
    /// orientation. It records the hit height only when the hit object is tagged Map.
    /// </summary>
    public void SkillGround()
    {
        RaycastHit hit;
        // Mask that covers every layer except NoShot. For example, if NoShot were layer 8, ~(1 <<
        // 8) clears only bit 8.
        int IgnoreMask = ~((1 << LayerMask.NameToLayer("NoShot")));
        if (Physics.Raycast(playerEvent.transform.position, playerEvent.transform.up * -1f, out hit, 100f, IgnoreMask))
        {
            if (hit.collider.tag == "Map")
            {
                goundY = hit.point.y;
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        currentIndex = 0;

        // Start depends on many scene objects found by name (PlayManager, CrossHair, MagazinCount,
        // BulletCount, Reload, Bullet, ReloadOn, ReloadTime, ShotEffect). A missing one throws
        // before the team is built.
        GameObject _playManagerObj = GameObject.Find("PlayManager");
        playManager = _playManagerObj.GetComponent<PlayManager>();

        ResourceLoadManager rsMng = _playManagerObj.GetComponent<ResourceLoadManager>();   //resource Manager for Load R
        GameObject bullSpark = rsMng.GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK); // Effecet for Auto Bullet Weapon
        GameObject spliceBullet = rsMng.GetResourceGameObject(ResourceLoadManager.LOADRES.EFFECT_SPARK2);   // Effecet for Auto Bullet Weapon
        UISprite cross = GameObject.Find("CrossHair").GetComponent<UISprite>();
        UILabel maginCntText = GameObject.Find("MagazinCount").GetComponent<UILabel>();
        UILabel bulletCntText = GameObject.Find("BulletCount").GetComponent<UILabel>();
        UISprite reloadGage = GameObject.Find("Reload").GetComponent<UISprite>();
        // The reload gauge starts empty.
        reloadGage.fillAmount = 0f;
        UISprite bullet = GameObject.Find("Bullet").GetComponent<UISprite>();
        Transform reload = GameObject.Find("ReloadOn").GetComponent<Transform>();
        Transform reloadtime = GameObject.Find("ReloadTime").GetComponent<Transform>();

        // An inspector reference takes priority, and the scene lookup is only the fallback. Either
        // way both wall visions start hidden.
        if (null == WallVision)
        {
            WallVision = GameObject.Find("WallVision");
        }
        WallVision.SetActive(false);
        if (null == WallVision2)
        {
            WallVision2 = GameObject.Find("WallVision2");
        }
        WallVision2.SetActive(false);

        listGogCharacter = new List<GogCharacterAct>();
        listGogCharacterSkill = new List<GogCharacterAct>();
        listIconCollider = new List<BoxCollider>();
        listSkillIconCollider = new List<BoxCollider>();
        listcharacterSkill = new List<GameObject>();

        // Player Character Create
        Dictionary<int, GogCharacterInfo> teamDic = Singleton<GogCharacterInven>.Instance.GetTeamCharacters(1);   // Get Player Main Team Info
	    
        // maxhpSum adds up every kept member, weapons and skills alike, for the player's HP. maxHp
        // adds up only skill members, and that total is later shared among the weapons.
        int maxhpSum = 0;
        if (teamDic.Count > 0)
        {
            int maxHp = 0;
            foreach (KeyValuePair<int,GogCharacterInfo> cData in teamDic)
            {
                // Each inventory entry is wrapped in a new GogCharacterAct. Entries whose type is
                // neither WEAPON nor SKILL are not added to either list.
                GogCharacterAct weapon = new GogCharacterAct();
                weapon.SetGogCharacterInfo(cData.Value);
                if (weapon.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.WEAPON)
                {
                    listGogCharacter.Add(weapon);
                    int maxHP = weapon.FinalStat().MaxHP;
                    maxhpSum += maxHP;
                    weapon.MaxHP = maxHP;
                }
                else if (weapon.m_GogCharacterBase.CharacterType == GogCharacterBase.CHAR_TYPE.SKILL)
                {
                    // check except Bob Skill 
                    if (weapon.m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.ICESHOT
                        && (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP
                        || Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID
                        || Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS))
                    {
                        // ICESHOT skill characters are dropped in PVP, BOSSRAID and WORLDBOSS.
                        // They then add no HP, no model and no icon.
                        continue;
                    }
                    
                    listGogCharacterSkill.Add(weapon);
                    int maxHP = weapon.FinalStat().MaxHP;
                    maxhpSum += maxHP;
                    weapon.MaxHP = maxHP;
                    maxHp = maxHp + maxHP;
                }
            }

            // Sorting happens before init and icon creation, so icon index i and list index i both
            // follow slot order.
            TeamSortBySlot();

            for (int i = 0; i < listGogCharacter.Count; i++)
            {
                listGogCharacter[i].init(cross, maginCntText, bulletCntText, reloadGage, bullet, reload, reloadtime, bullSpark, spliceBullet);
                listGogCharacter[i].CharacterInit();
                // Each weapon's MaxHP becomes its own HP plus an equal integer share of the skill
                // HP. For example, skill HP 250 over 3 weapons adds 83 to each, and the remainder
                // of 1 is dropped.
                listGogCharacter[i].MaxHP = listGogCharacter[i].MaxHP + maxHp / listGogCharacter.Count;
            }

            // HP Setting ( HP is Sum of Team Character HP Value )
            playerEvent = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerEvent>();
            // The player's HP pool is the full team sum. It does not depend on the per-weapon
            // MaxHP values set above.
            playerEvent.SetMaxHp(maxhpSum);


            for (int i = 0; i < listGogCharacter.Count; i++)
            {
                // Icons are positioned by list index, so icon i belongs to weapon i.
                GameObject obj = GlobalUtils.InstantiateCheck(iconPrefab);  // Create Character Icon Object
                obj.transform.parent = iconParantTr;                // Character Icon Object Parant
                obj.GetComponent<GogCharacterIcon>().SetIconPosition(i, (listGogCharacter[i].m_GogCharacterBase.FileName));  // Set Character Icon UI Postion
                listIconCollider.Add(obj.GetComponent<BoxCollider>());                      // Add Character Icon Objet Collider in List
            }

            // Player First Select Character Setting
            listGogCharacter[currentIndex].InitSelectCharacter();

            // Shows the active weapon's icon art: the part of its FileName before the first
            // underscore. For example, "Aiden_01" gives "Aiden".
            listIconCollider[currentIndex].transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = listGogCharacter[currentIndex].m_GogCharacterBase.FileName.Split('_')[0];

            // Create Skill Character Model ( Petar is Character Model ResourcePath Prefab is ~/Prefab/Character/{m_GogCharacterBase.FileName}
            for (int i = 0; i < listGogCharacterSkill.Count; i++)
            {
                // The model is loaded from Prefab/Character/<FileName> and returned inactive. It
                // is null when no prefab exists at that path.
                GameObject skillChar = GetCharacterModel(listGogCharacterSkill[i].m_GogCharacterBase.FileName, true, !(listGogCharacterSkill[i].m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.COIN)); // Create Skill Moedl and create Dir

                // A missing prefab adds neither a model nor an icon. The skill lists therefore
                // stay index-aligned with listGogCharacterSkill only when every prefab loads.
                if (skillChar)
                {
                    SkillAction skill = skillChar.AddComponent<SkillAction>();  // Add Skill Script in Character Skill Model
                    skill.SkillCharacterInit(listGogCharacterSkill[i]);
                    listcharacterSkill.Add(skillChar);
					// Tints the first material of each direct child renderer with inGameColor.
					ChangeModelColor(skillChar.transform, inGameColor);

                    GameObject obj = GlobalUtils.InstantiateCheck(skillIconPrefab);    // Create Skill Icon Object
                    obj.transform.parent = skillIconParantTr;                           // Skill Icon Object Parant
                    obj.GetComponent<GogSkillIcon>().SetIconPosition(i, listGogCharacterSkill[i].m_GogCharacterBase);    // Set Skill Icon UI Position
                    listSkillIconCollider.Add(obj.GetComponent<BoxCollider>());        // Add Skill Icon Objet Collider in List                   
                }
            }
        }

        // Gun Shot UV Texture Effect 
        UnityEngine.Object shotObj = (UnityEngine.Object)GlobalUtils.CreateInst<UnityEngine.Object>("Effects/GunShot/Gun/Gun_Shot_Effect");
        // A fixed pool of ten effects. The loops below and in ChangeSelectedCharacterCompleteMove
        // also hard-code 10.
        shotEffect = new GameObject[10];
        Transform shotTr = GameObject.Find("ShotEffect").transform;
        for (int i = 0; i < 10; i++)
        {
            shotEffect[i] = GlobalUtils.InstantiateCheck(shotObj, Vector3.zero, Quaternion.identity);
            shotEffect[i].transform.parent = shotTr;
        }
        // Captures the base scale before the size factor of the first selected weapon is applied.
        shotEffectSizeOrigin = shotEffect[0].transform.localScale;
        float ss = listGogCharacter[currentIndex].ShotEffectSize();
        for (int i = 0; i < 10; i++)
        {
            shotEffect[i].transform.localScale = shotEffectSizeOrigin * ss;
        }

        // User Auto Play Setting
        autoPlay = GameObject.Find("AutoPlay");

        // The friend is optional. Every later friendPlay use checks it first, so null means solo
        // play.
        GameObject frInfo = GameObject.Find("FriendInfo");
        if (frInfo)
        {
            friendPlay = frInfo.GetComponent<FriendPlay>();            
        }

        // Invoke Pvp skill icon
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
        {
            // Invoke looks the method up by its string name, so renaming CallPvpIcon would
            // silently stop the call. The 0.3 s delay runs after Start finishes.
            Invoke("CallPvpIcon", 0.3f);
        }

        // When PlayerInit returns true, the intro cutscene runs and turns battle on at its end.
        // Otherwise battle starts immediately.
        if (playManager.PlayerInit() == true)
        {
            StartCoroutine(GameStartPose());
        }
        else
        {
            SetBattleState(true);
        }

        // CurrentBullet Levelup Setting
        UseCurrentBullet(1);

        // tutorial process screen touch disable && Auto play Disable
        if (null != TutorialManager.Instance && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION)
        {
            // During the mission step of the tutorial, attacks and damage are blocked through
            // isNoDamage and auto play is hidden.
            isNoDamage = true;
            if (autoPlay)
            {
                autoPlay.SetActive(false);
            }
        }
    }
	
    // Call Pvp EnemyTeam on Character icon
    void CallPvpIcon()
    {
        // Sends the selected weapon's file name and star value to the PVP enemy team display.
        // ChangeSelectedCharacter repeats this call on every switch in PVP.
        EasyFind<PvpEnemyTeam>.instance.ChangePlayerCharacterState(listGogCharacter[currentIndex].m_GogCharacterBase.FileName, listGogCharacter[currentIndex].m_GogCharacterBase.Star);
    }

	// Update is called once per frame
	void Update () 
    {
        // Returns early once the boss is gone or the player is dead. There is no further per-frame
        // work after the check.
        if (!playManager.BossAlive() || playerEvent.isDie())
        {
            return;
        }
    }

    /// <summary>
    /// Forwards the physics tick only to the active weapon. The checks cover the case where Start
    /// has not built the list or the team is smaller than currentIndex.
    /// </summary>
    void FixedUpdate()
    {
        if (null == listGogCharacter)
        {
            Debug.Log("listGogCharacter is NULL @!!");
            return;
        }
		if (listGogCharacter.Count > currentIndex)
			listGogCharacter[currentIndex].CallFixedUpdate();
    }

    /// <summary>
    /// Overwrites the base and level data of weapon slots 0 to 4 and skill slots 0 to 1 with fixed
    /// values and the inspector fields TestMagazineCnt, TestBulletCnt and tempTeamMaxHP. The lists
    /// must therefore already hold at least five weapons and two skills. It then builds icons and
    /// models from those values.
    /// </summary>
    public void SetTestTeam(int characterCnt, int skillCnt)
    {
        int teamMaxHP = 0;

        listGogCharacter[0].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.WEAPON;
        listGogCharacter[0].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.PISTOL;
        listGogCharacter[0].m_GogCharacterBase.MaxMagazine = TestMagazineCnt;
        listGogCharacter[0].m_GogCharacterBase.Name = "쿠르링";
        listGogCharacter[0].m_GogCharacterBase.FileName = "Aiden_01";
        listGogCharacter[0].m_GogLevelUpdateData.Power = 1;
        listGogCharacter[0].m_GogLevelUpdateData.ReloadBulletDelay = 1.5f;
        listGogCharacter[0].m_GogLevelUpdateData.ChargeSpeed = 25f;
        listGogCharacter[0].m_GogLevelUpdateData.MaxBullet = TestBulletCnt;
        listGogCharacter[0].m_GogLevelUpdateData.ShotSpeed = 0.3f;
        listGogCharacter[0].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;

        listGogCharacter[1].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.WEAPON;
        listGogCharacter[1].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.MACHINE;
        listGogCharacter[1].m_GogCharacterBase.MaxMagazine = TestMagazineCnt;
        listGogCharacter[1].m_GogCharacterBase.Name = "씨드";
        listGogCharacter[1].m_GogCharacterBase.FileName = "Alena_01";
        listGogCharacter[1].m_GogLevelUpdateData.Power = 1;
        listGogCharacter[1].m_GogLevelUpdateData.ReloadBulletDelay = 1f;
        listGogCharacter[1].m_GogLevelUpdateData.ChargeSpeed = 25f;
        listGogCharacter[1].m_GogLevelUpdateData.MaxBullet = TestBulletCnt;
        listGogCharacter[1].m_GogLevelUpdateData.ShotSpeed = 0.1f;
        listGogCharacter[1].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;

        listGogCharacter[2].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.WEAPON;
        listGogCharacter[2].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.SPLASH2;
        listGogCharacter[2].m_GogCharacterBase.MaxMagazine = TestMagazineCnt;
        listGogCharacter[2].m_GogCharacterBase.Name = "리타";
        listGogCharacter[2].m_GogCharacterBase.FileName = "Daniel_01";
        listGogCharacter[2].m_GogLevelUpdateData.Power = 10;
        listGogCharacter[2].m_GogLevelUpdateData.ReloadBulletDelay = 1f;
        listGogCharacter[2].m_GogLevelUpdateData.ChargeSpeed = 25f;
        listGogCharacter[2].m_GogLevelUpdateData.MaxBullet = TestBulletCnt;
        listGogCharacter[2].m_GogLevelUpdateData.ShotSpeed = 1.2f;
        listGogCharacter[2].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;
        listGogCharacter[2].m_GogCharacterBase.ShotRange = 3f;

        listGogCharacter[3].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.WEAPON;
        listGogCharacter[3].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.MACHINE;
        listGogCharacter[3].m_GogCharacterBase.MaxMagazine = TestMagazineCnt;
        listGogCharacter[3].m_GogCharacterBase.Name = "씨드";
        listGogCharacter[3].m_GogCharacterBase.FileName = "Alena_01";
        listGogCharacter[3].m_GogLevelUpdateData.Power = 1;
        listGogCharacter[3].m_GogLevelUpdateData.ReloadBulletDelay = 1f;
        listGogCharacter[3].m_GogLevelUpdateData.ChargeSpeed = 25f;
        listGogCharacter[3].m_GogLevelUpdateData.MaxBullet = TestBulletCnt;
        listGogCharacter[3].m_GogLevelUpdateData.ShotSpeed = 0.1f;
        listGogCharacter[3].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;

        listGogCharacter[4].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.WEAPON;
        listGogCharacter[4].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.MACHINE;
        listGogCharacter[4].m_GogCharacterBase.MaxMagazine = TestMagazineCnt;
        listGogCharacter[4].m_GogCharacterBase.Name = "씨드";
        listGogCharacter[4].m_GogCharacterBase.FileName = "Alena_01";
        listGogCharacter[4].m_GogLevelUpdateData.Power = 1;
        listGogCharacter[4].m_GogLevelUpdateData.ReloadBulletDelay = 1f;
        listGogCharacter[4].m_GogLevelUpdateData.ChargeSpeed = 25f;
        listGogCharacter[4].m_GogLevelUpdateData.MaxBullet = TestBulletCnt;
        listGogCharacter[4].m_GogLevelUpdateData.ShotSpeed = 0.1f;
        listGogCharacter[4].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;

        // Only the first characterCnt weapons are initialised, counted toward the HP pool and
        // given icons. For example, characterCnt 3 with tempTeamMaxHP 80 gives a pool of 240, and
        // skill HP is not added.
        for (int i=0; i<characterCnt; i++)
        {
            listGogCharacter[i].CharacterInit();
            teamMaxHP += listGogCharacter[i].m_GogLevelUpdateData.MaxHP;
            // Every initialised weapon takes slot 2's level MaxHP, not its own.
            listGogCharacter[i].MaxHP = listGogCharacter[2].m_GogLevelUpdateData.MaxHP;

            // Icons are appended to listIconCollider. They line up with listGogCharacter only if
            // the list is empty when this method runs.
            GameObject obj = GlobalUtils.InstantiateCheck(iconPrefab);  // Create Character Icon Object
            obj.transform.parent = iconParantTr;                // Character Icon Object Parant
            obj.GetComponent<GogCharacterIcon>().SetIconPosition(i, (listGogCharacter[i].m_GogCharacterBase.FileName));  // Set Character Icon UI Postion
            listIconCollider.Add(obj.GetComponent<BoxCollider>());                      // Add Character Icon Objet Collider in List
        }

        // Player First Select Character Setting
        listGogCharacter[currentIndex].InitSelectCharacter();
        // Same base-name sprite rule as in Start: the text before the first underscore of
        // FileName.
        listIconCollider[currentIndex].transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = listGogCharacter[currentIndex].m_GogCharacterBase.FileName.Split('_')[0];


        /* SKill CharacterSetting */
        listGogCharacterSkill[0].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.SKILL;
        // The skill slots are redefined after the weapon icons are built, but before their models
        // are loaded below.
        listGogCharacterSkill[0].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.SHOT_POW;
        listGogCharacterSkill[0].m_GogCharacterBase.Name = "Swordman01_01";
        listGogCharacterSkill[0].m_GogCharacterBase.FileName = "Swordman01_01";
        listGogCharacterSkill[0].m_GogCharacterBase.Star = 10;
        listGogCharacterSkill[0].m_GogLevelUpdateData.Duration = 5f;
        listGogCharacterSkill[0].m_GogLevelUpdateData.MaxHP = tempTeamMaxHP;
        listGogCharacterSkill[0].m_GogLevelUpdateData.Power = 30;
        listGogCharacterSkill[0].m_GogLevelUpdateData.ChargeSpeed = 2f;

        listGogCharacterSkill[1].m_GogCharacterBase.CharacterType = GogCharacterBase.CHAR_TYPE.SKILL;
        listGogCharacterSkill[1].m_GogCharacterBase.AttType = GogCharacterBase.ATT_TYPE.ELECTRICSHOCK;
        listGogCharacterSkill[1].m_GogCharacterBase.Name = "MaskBoy_BulletTime";
        listGogCharacterSkill[1].m_GogCharacterBase.FileName = "DefenceUp";
        listGogCharacterSkill[1].m_GogCharacterBase.Star = 12;
        listGogCharacterSkill[1].m_GogLevelUpdateData.MaxHP = 0;
        listGogCharacterSkill[1].m_GogLevelUpdateData.Power     = 20;
        listGogCharacterSkill[1].m_GogLevelUpdateData.ChargeSpeed = 3f;
        listGogCharacterSkill[1].m_GogLevelUpdateData.Duration    = 3f;

        // Replaces the HP pool with the weapon-only total computed above.
        playerEvent.SetMaxHp(teamMaxHP);

        // Builds skill models and icons the same way as Start, appending them to the existing
        // lists.
        for (int i = 0; i < listGogCharacterSkill.Count; i++)
        {
            GameObject skillChar = GetCharacterModel(listGogCharacterSkill[i].m_GogCharacterBase.FileName, true, !(listGogCharacterSkill[i].m_GogCharacterBase.AttType == GogCharacterBase.ATT_TYPE.COIN)); // Create Skill Moedl and create Dir

            if (skillChar)
            {
                SkillAction skill = skillChar.AddComponent<SkillAction>();  // Add Skill Script in Character Skill Model
                skill.SkillCharacterInit(listGogCharacterSkill[i]);
                listcharacterSkill.Add(skillChar);
				ChangeModelColor(skillChar.transform, inGameColor);

                GameObject obj = GlobalUtils.InstantiateCheck(skillIconPrefab);    // Create Skill Icon Object
                obj.transform.parent = skillIconParantTr;                           // Skill Icon Object Parant
                obj.GetComponent<GogSkillIcon>().SetIconPosition(i, listGogCharacterSkill[i].m_GogCharacterBase);    // Set Skill Icon UI Position
                listSkillIconCollider.Add(obj.GetComponent<BoxCollider>());        // Add Skill Icon Objet Collider in List                   
            }
        }

    }

    /// <summary>
    /// Fires the active weapon at the screen position and passes it the shared effect pool. Nothing
    /// happens while isNoDamage is set. A shot goes through when the AI is playing or when the
    /// click was not on UI.
    /// </summary>
    public void Attack( Vector3 mousePos )
    {
        if (isNoDamage)
        {
            return;
        }

        if (EasyFind<GameCursor>.instance.AI_Play || !isUIClick)
        {
        
            listGogCharacter[currentIndex].Attack(mousePos, shotEffect);
        }
    }

    /// <summary>
    /// Switches the active weapon. The switch is refused while the current weapon is reloading or
    /// when the target slot is not set. index must be a valid position in listGogCharacter.
    /// </summary>
    public void ChangeSelectedCharacter( int index )
    {
        if (null == listGogCharacter)
        {
            return;
        }

        if (listGogCharacter[currentIndex].bReloadPlay)
        {
            return;
        }

        if (listGogCharacter[index].isSetCharacter == false)
        {
            return;
        }

        // The old and new icons both get the base-name sprite derived from their own FileName.
        listIconCollider[currentIndex].transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = listGogCharacter[currentIndex].m_GogCharacterBase.FileName.Split('_')[0];
        listIconCollider[index].transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = listGogCharacter[index].m_GogCharacterBase.FileName.Split('_')[0];
        // Must come before ChangeSelectedCharacterCompleteMove, which reads currentIndex.
        currentIndex = index;
        ChangeSelectedCharacterCompleteMove();

        // Game modes also need to know about the switch. PVP updates the enemy team display, and
        // BOSSRAID copies the weapon's evolution type into the first raid member.
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
        {
            EasyFind<PvpEnemyTeam>.instance.ChangePlayerCharacterState(listGogCharacter[currentIndex].m_GogCharacterBase.FileName, listGogCharacter[currentIndex].m_GogCharacterBase.Star);
        }
        else if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
        {
            Singleton<StaticObject>.Instance.raidMember[0].EvolutionType = listGogCharacter[currentIndex].m_GogCharacterBase.EvolutionType;
        }
	}

    /// <summary>
    /// Resizes all ten pooled shot effects to the new weapon's factor, starting from the stored
    /// base scale, and then runs the weapon's selection setup.
    /// </summary>
    void ChangeSelectedCharacterCompleteMove()
    {
		/*Last GunShot Size Effect*/
        float ss = listGogCharacter[currentIndex].ShotEffectSize();
        for (int i = 0; i < 10; i++)
        {
            shotEffect[i].transform.localScale = shotEffectSizeOrigin * ss;
        }

        listGogCharacter[currentIndex].InitSelectCharacter();
    }

    /// <summary>
    /// Looks for another weapon to switch to and returns true after switching. The current weapon
    /// itself is never a candidate. Outside PVP, the search walks the ring from the next index. For
    /// example, with 4 weapons and current 2, it tries 3, 0 and 1 and takes the first that
    /// HaveBullet.
    /// </summary>
    public bool CheckNextWeapon()
    {
		for (int i = 1; i < listGogCharacter.Count; ++i)
		{
            if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
            {
                // In PVP the loop returns on its first pass, so only currentIndex + 1 is
                // considered and the search never wraps past the last weapon.
                int saveIdx = currentIndex + i;
                if (saveIdx == listGogCharacter.Count)
                {
                    return false;
                }
                ChangeSelectedCharacter(saveIdx);
                // Also fires the icon's own OnClick handler, as though the player had tapped it.
                listIconCollider[saveIdx].SendMessage("OnClick");
                return true;
            }
            else
            {
                int saveIdx = (currentIndex + i) % listGogCharacter.Count;
                if (listGogCharacter[saveIdx].HaveBullet())
                {
                    ChangeSelectedCharacter(saveIdx);
                    listIconCollider[saveIdx].SendMessage("OnClick");
                    return true;
			    }
		    }
        }
		return false;
    }

    // Character Change Now Character Call Coroutine
    public void ChangeNextCharacter()
    {
        // Saved before CheckNextWeapon changes currentIndex, so the cooldown below applies to the
        // weapon being left.
        int saveIndex = currentIndex;
        bool bChangeAble = CheckNextWeapon();
        if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
        {
            // Outside PVP, the left weapon starts its cooldown whether or not a switch happened.
            StartCoroutine(ManazinDelay(saveIndex, bChangeAble));
        }
    }

    // CoolTime PVP Call
    public void PvpMazinCoolTime()
    {
        // Starts the cooldown on the current weapon, which is not reported as switched away from.
        StartCoroutine(ManazinDelay(currentIndex, false));
    }

    // ClickReload
    public void ClickReload()
    {
        listGogCharacter[currentIndex].ReloadStart();
    }

    // CoolTime Setting
    IEnumerator ManazinDelay(int idx, bool bChangeAble)
    {
        // Blocks the weapon's icon and shows its Mask while the cooldown runs.
        BoxCollider col = listIconCollider[idx];
        col.enabled = false;
        UISprite spr = col.transform.FindChild("Mask").GetComponent<UISprite>();
        spr.gameObject.SetActive(true);
        spr.enabled = true;
        
        float sumf = 0f;
        // ChargeSpeed is reread every frame, so a change mid-cooldown takes effect right away. For
        // example, ChargeSpeed 10 with CoolTimeRate 0 takes about 10 s, and CoolTimeRate 100
        // counts each frame twice, which takes about 5 s.
        while (sumf < listGogCharacter[idx].m_GogLevelUpdateData.ChargeSpeed)
        {
            if (CoolTimeRate == 0f)
            {
                sumf += Time.deltaTime;
            }
            else
            {
                sumf = sumf + Time.deltaTime + (Time.deltaTime * (CoolTimeRate * 0.01f));
            }
            // Fill drains from 1 toward 0 as the cooldown runs. The final frame can overshoot
            // slightly below 0.
            float rate = 1 - sumf / listGogCharacter[idx].m_GogLevelUpdateData.ChargeSpeed;
            spr.fillAmount = rate;
            yield return null;
        }
        // The icon becomes clickable again before the weapon is reset.
        col.enabled = true;

        // Resets the weapon through CharacterInit and puts it back into battle state.
        listGogCharacter[idx].CharacterInit();
        listGogCharacter[idx].PlayerBattle(true);
		// Selection setup runs only if the player is still on this weapon. After a switch away,
		// the newly active weapon keeps its own setup.
		if (currentIndex == idx)
        {
            listGogCharacter[idx].InitSelectCharacter();
        }
        // The mask is hidden last. CharacterIconAble and EnableSkill treat a fill of exactly 0 or
        // 1 as idle.
        spr.enabled = false;
    }

    /// <summary>
    /// Character Icon Ables.
    /// </summary>
    /// <param name="idx">Idx.</param>
    public void CharacterIconAble(int idx)
    {
        // Reopens only the icons whose mask fill is exactly 0 or 1. Icons still mid-cooldown are
        // left for ManazinDelay to finish.
        for (int i = 0; i < listIconCollider.Count; ++i)
        {
		    BoxCollider col = listIconCollider[i];
            UISprite spr = col.transform.FindChild("Mask").GetComponent<UISprite>();
		    // Exact float comparison works here because ManazinDelay and DisableSkill leave these
		    // exact values. Only a cooldown in progress holds anything in between.
		    if (spr.fillAmount == 1f || spr.fillAmount == 0f)
		    {
			    spr.enabled = false;
			    col.enabled = true;
		    }        
        }
	}

    /// <summary>
    /// Character Icon Disable.
    /// </summary>
	public void CharacterIconDisable()
	{
		// Blocks every weapon icon and shows its mask without changing the fill, so
		// CharacterIconAble can later reopen icons that were idle.
		for (int i = 0; i < listIconCollider.Count; ++i)
		{
			BoxCollider col = listIconCollider[i];
			col.enabled = false;
			UISprite spr = col.transform.FindChild("Mask").GetComponent<UISprite>();
			spr.enabled = true;
		}
	}

    /// <summary>
    /// Gets the character model.
    /// </summary>
    /// <returns>The character model.</returns>
    /// <param name="name">Model Name</param>
    GameObject GetCharacterModel(string name, bool bSkill = false, bool bLayerUI = true)
    {
        // Instantiates the character prefab at the origin with unit scale and no rotation,
        // inactive, and returns null if the prefab is missing. The bSkill and bLayerUI parameters
        // are not read here.
        string path = "Prefab/Character/" + name;
        GameObject pref = (GameObject)GlobalUtils.CreateInst<GameObject>(path);
        if (pref)
        {
            GameObject obj = GlobalUtils.InstantiateCheck(pref);
            // GameResultPose compares this name with the current weapon's FileName to decide
            // whether it can reuse the model.
            obj.name = name;
            obj.transform.position = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
            obj.SetActive(false);

            return obj;
        }

        return null;
    }

    /// <summary>
    /// Players the damage.
    /// </summary>
    /// <param name="damage">Damage.</param>
    public void PlayerDamage(int damage)
    {
        // Damage is ignored once HP is 0 or while isNoDamage is set.
        if (playerEvent.HP == 0)
        {
            return;
        }

        if (isNoDamage)
        {
            return;
        }

        // Only in PVP does the active weapon take the damage itself. The friend is damaged in
        // every mode.
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
        {
		    listGogCharacter[currentIndex].PlayerDamage(damage);
        }
        
        // Auto Character Damage
        if (friendPlay)
        {
            friendPlay.PlayerDamage(damage);
        }

        // Each hit starts its own timer that turns battle state back on after 0.3 s. This call
        // does not turn it off first.
        StartCoroutine(WaitDamageDelay(0.3f));
    }
    
    /// <summary>
    /// Players the die.
    /// </summary>
    public void PlayerDie()
    {
        // Battle is stopped first, so weapons, auto play, the friend AI and skills halt before
        // death handling runs.
        SetBattleState(false);

        listGogCharacter[currentIndex].PlayerDie();


        // Auto Character Die
        if (friendPlay)
        {
            friendPlay.PlayerDie();
        }

        // if Boss Raid Play
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.BOSSRAID)
        {
            // In a boss raid, the result is sent through the BossRaidManager on the GameStart
            // object.
            GameObject gameWorld = GameObject.Find("GameStart");
            gameWorld.GetComponent<BossRaidManager>().SendRaidResult();
        }
    }

    /// <summary>
    /// Ends bullet time if it is active: the flag is cleared and the _Color of the additive skill
    /// material is set to black.
    /// </summary>
    public void CheckGameEndEffect()
    {
        // Bullet Time State
        if (EasyFind<MatchingTeam>.instance.isBulletTime == true)
        {
            EasyFind<MatchingTeam>.instance.isBulletTime = false;

            Material mat = (Material)GlobalUtils.CreateInst<Material>("Effects/SkillMat/MatCap_Plain_Additive");
            if (mat)
            {
                mat.SetColor("_Color", Color.black);
            }
        }
    }


    /// <summary>
    /// Waits t seconds and then restores battle state. PlayerDamage uses it with 0.3 s.
    /// </summary>
    IEnumerator WaitDamageDelay(float t)
    {
        yield return new WaitForSeconds(t);

        SetBattleState(true);
    }


    /// <summary>
    /// Turns battle on or off for every part of the team: auto play, every weapon, the friend AI
    /// and the skill icons.
    /// </summary>
    public void SetBattleState(bool value)
    {
        // Infinity mode leaves the auto play flag unchanged.
        if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.INFINITY)
        {
            if (autoPlay)
            {
                autoPlay.GetComponent<AutoPlay>().bBattelStart = value;
            }
        }
        
        for (int i = 0; i < listGogCharacter.Count; ++i)
        {
            listGogCharacter[i].PlayerBattle(value);
        }

        // Auto Character start
        if (friendPlay)
        {
            friendPlay.SetAIPlay = value;
        }
        
        // Skill Enable
        if (value)
        {
            EnableSkill();
        }
        else
        {
            DisableSkill();
        }
    }


    /// <summary>
    /// Plays the skill.
    /// </summary>
    /// <param name="idx">Index.</param>
    public void PlaySkill(int idx)
    {
        // Plays skill idx and starts the skill cooldowns. Nothing happens while skills are
        // disabled or the player has no HP left.
        if (!skillEnable)
        {
            return;
        }


        if (playerEvent.HP <= 0)
        {
            return;
        }
    
        // Outside world boss and boss raid, the ground height is refreshed before casting. In
        // those two modes the last stored goundY is used, which starts at 0.
        if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.WORLDBOSS && Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.BOSSRAID)
        {
            SkillGround();
        }
        SkillAction skill = listcharacterSkill[idx].GetComponent<SkillAction>();
        // SkillActionPlay reports whether the skill actually fired. On false, no cooldown starts
        // and playSkillIndex is unchanged.
        if (skill.SkillActionPlay(goundY))
        {
            float coolTime = 0f;
            playSkillIndex = skill.GetSkillIndex();
            
            for (int i = 0; i < listSkillIconCollider.Count; i++)
            {
                // Outside PVP, icons already blocked (mid-cooldown) are skipped so their running
                // timer is not restarted. In PVP, where colliders are always off, every icon
                // restarts.
                if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
                {
                    if (!listSkillIconCollider[i].enabled)
                    {
                        continue;
                    }
                }
                
                if (i == idx)
                {
                    // The used skill waits the global time plus its own charge value. For example,
                    // global 3 with ChargeSpeed 12 gives 15 s. Every other skill waits only the
                    // global time.
                    coolTime = globalSkillCoolTime + listGogCharacterSkill[idx].FinalStat().ChargeSpeed;
                    StartCoroutine(SkillCoolTime(i, coolTime));
                }
                else
                {
                    StartCoroutine(SkillCoolTime(i, globalSkillCoolTime));	// Skill CoolDown Start
                }
            }            
        }
    }

    // Play Skill ( CoolTime Start )
    IEnumerator SkillCoolTime(int skillIndex, float t)
    {
        // Blocks skill icon skillIndex and drains its mask over t seconds. The icon sprite is
        // reset to the skill's FileName both at the start and at the end.
        listSkillIconCollider[skillIndex].GetComponent<UISprite>().spriteName = listGogCharacterSkill[skillIndex].m_GogCharacterBase.FileName;
        listSkillIconCollider[skillIndex].enabled = false;
        UISprite spr = listSkillIconCollider[skillIndex].transform.Find("Mask").GetComponent<UISprite>();
        spr.enabled = true;

        float sumf = 0f;
        // Same drain as the weapon cooldown: fill goes from 1 toward 0 over t seconds.
        while (sumf < t)
        {
            sumf += Time.deltaTime;
            float rate = 1 - sumf / t;
            spr.fillAmount = rate;
            yield return null;
        }

        // A skill with no plays left is shut off for good through its icon.
        if (listSkillIconCollider[skillIndex].GetComponent<GogSkillIcon>().playCount == 0)
        {
            listSkillIconCollider[skillIndex].GetComponent<GogSkillIcon>().SetSkillDisable();
        }
        else
        {
            // If skills were disabled meanwhile, the mask stays up and EnableSkill reopens the
            // icon later. In PVP the collider stays off in either case.
            if (skillEnable)
            {
				if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
				{
					listSkillIconCollider[skillIndex].enabled = true;
				}
                spr.enabled = false;
            }
            listSkillIconCollider[skillIndex].GetComponent<UISprite>().spriteName = listGogCharacterSkill[skillIndex].m_GogCharacterBase.FileName;
        }
    }

    /// <summary>
    /// Blocks every skill and the skill icons.
    /// </summary>
    public void DisableSkill()
    {
        skillEnable = false;
        for (int i = 0; i < listSkillIconCollider.Count; ++i)
        {
            listSkillIconCollider[i].enabled = false;
			UISprite spr = listSkillIconCollider[i].transform.Find("Mask").GetComponent<UISprite>();
			spr.enabled = true;
			// A full mask (fill 1) marks the icon as idle, so EnableSkill and PlayPvpSkill can
			// reuse it. A value between 0 and 1 would leave it blocked.
			spr.fillAmount = 1;
        }
    }

    /// <summary>
    /// Re-allows skills. Only icons whose mask is exactly 0 or 1 are reopened, and those
    /// mid-cooldown are left to SkillCoolTime.
    /// </summary>
    public void EnableSkill()
    {
        skillEnable = true;
        for (int i = 0; i < listSkillIconCollider.Count; ++i)
        {
            UISprite spr = listSkillIconCollider[i].transform.Find("Mask").GetComponent<UISprite>();
            if (spr.fillAmount == 1 || spr.fillAmount == 0)
            {
                spr.enabled = false;
				// PVP never re-enables skill colliders, so skills there are pressed only through
				// code.
				if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.PVP)
				{
					listSkillIconCollider[i].enabled = true;
				}
            }
        }
    }

    /// <param name="ani"> Animaition Clip Name</param>
    /// <param name="anim"> Anim Component in Character</param>
	public void CharacterModelAniLoop( string ani, Animation anim )
	{
		// Crossfades the given Animation component to clip ani.
		anim.CrossFade(ani);
	}

    /// <summary>
    /// Multiplies each weapon's ShotSpeed by bulletTimeSpeed and divides movement speed by it. For
    /// example, a factor of 3 turns ShotSpeed 0.1 into 0.3 and cuts movement to a third. Calling it
    /// twice compounds. InitShotSpeed undoes it through ShotSpeedInit and MoveSpeedBefore.
    /// </summary>
    public void SetShotSpeed()
    {
        for (int i = 0; i < listGogCharacter.Count; ++i)
        {
            listGogCharacter[i].ShotSpeed = listGogCharacter[i].ShotSpeed * bulletTimeSpeed;
        }
        playManager.MoveSpeedMul(1f / bulletTimeSpeed);
    }

    public void InitShotSpeed()
    {
        for (int i = 0; i < listGogCharacter.Count; ++i)
        {
            listGogCharacter[i].ShotSpeedInit();
        }
        playManager.MoveSpeedBefore();
    }

    /// <summary>
    /// Only direct children with a Renderer are tinted, and only their first material. Deeper
    /// descendants are left unchanged.
    /// </summary>
    public void ChangeModelColor(Transform modelTr, Color c)
    {
        for (int i = 0; i < modelTr.childCount; i++)
        {
            if (modelTr.GetChild(i).GetComponent<Renderer>())
            {
                // In Unity, reading Renderer.materials returns per-renderer material instances, so
                // the tint does not change the shared asset.
                Material[] mat = modelTr.GetChild(i).GetComponent<Renderer>().materials;
                mat[0].color = c;
            }
        }
    }

    private void TeamSortBySlot()
    {
        // OrderBy is a stable sort, so members with equal SlotPos keep the dictionary's
        // enumeration order. Both lists are replaced with new sorted copies.
        listGogCharacter = listGogCharacter.OrderBy(x => x.m_CharacterUpdateData.SlotPos).ToList();
        listGogCharacterSkill = listGogCharacterSkill.OrderBy(x => x.m_CharacterUpdateData.SlotPos).ToList();
    }

    /// <summary>
    /// Runs the intro. The UI is hidden, the player's model (and the friend's) is placed in front
    /// of the attack points, the camera moves in and turns around, then the UI returns and battle
    /// starts.
    /// </summary>
    public IEnumerator GameStartPose()
    {
        // Waits until the end of the first frame before touching the UI or loading models.
        yield return new WaitForEndOfFrame();

        // Load UI Object
        GameObject uiR = GameObject.Find("UI Root");
        uiR.SetActive(false);

        // The player model is the currently selected weapon's character. The friend model comes
        // from the file name the friend reports.
        modelGo = GetCharacterModel(listGogCharacter[currentIndex].m_GogCharacterBase.FileName, false, false);
        if (friendPlay)
        {
            modelGo_Friend = GetCharacterModel(friendPlay.GetFileName(), false, false);
            modelGo_Friend.AddComponent<AddAniFinish>();           
        }

        // The player model gets AddAniFinish after a 0.1 s pause. The friend model gets it as soon
        // as it is created.
        yield return new WaitForSeconds(0.1f);
        modelGo.AddComponent<AddAniFinish>();

        /*find Ground*/
        float y = 0;
        // Finds the ground below the player the same way SkillGround does. If no Map is hit, the
        // models stand at y = 0.
        int IgnoreMask = ~((1 << LayerMask.NameToLayer("NoShot")));
        RaycastHit hit;

        if (Physics.Raycast(playerEvent.transform.position, playerEvent.transform.up * -1f, out hit, 100f, IgnoreMask))
        {
            if (hit.collider.tag == "Map")
            {
                y = hit.point.y;
            }
        }

        // Places the player model 3.5 units behind AttackPoint1 along that point's forward
        // direction, then nudges it 0.15 toward AttackPoint0. The friend model mirrors this behind
        // AttackPoint0 with the nudge subtracted, so both move 0.15 toward each other.
        Vector3 modelPos = playerEvent.AttackPoint1.position - (playerEvent.AttackPoint1.forward * 3.5f);
        Vector3 addDir = ( playerEvent.AttackPoint0.position - playerEvent.AttackPoint1.position ).normalized * 0.15f;
        modelPos += addDir;
        modelPos.y = y;
        modelGo.transform.position = modelPos;
        // The look target is lowered to ground height, so LookAt turns the model only around the
        // vertical axis.
        Vector3 lookPos = playerEvent.AttackPoint1.position;
        lookPos.y = y;
        modelGo.transform.LookAt(lookPos);
        // Turns the model 180 degrees about up when its RotInverse flag is set.
        if (modelGo.GetComponent<UICharacterMuzzleFire>().RotInverse)
        {
            modelGo.transform.Rotate(Vector3.up, 180);
        }
        modelGo.SetActive(true);
        modelGo.GetComponent<Animation>().Play("idle");
        
        if (friendPlay)
        {
            Vector3 modelPosF = playerEvent.AttackPoint0.position - (playerEvent.AttackPoint0.forward * 3.5f);
            modelPosF -= addDir;
            modelPosF.y = y;
            modelGo_Friend.transform.position = modelPosF;
            Vector3 lookPosF = playerEvent.AttackPoint0.position;
            lookPosF.y = y;
            modelGo_Friend.transform.LookAt(lookPosF);
            if (modelGo_Friend.GetComponent<UICharacterMuzzleFire>().RotInverse)
            {
                modelGo_Friend.transform.Rotate(Vector3.up, 180);
            }
            modelGo_Friend.SetActive(true);
            modelGo_Friend.GetComponent<Animation>().Play("idle");
        }

        // Moves the camera to the player's position over 1 s.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", playerEvent.transform.position, "time", 1f, "easeType", "easeOutSine"));

        // 1.1 s covers the 1 s camera move before the models switch to the in-game idle.
        yield return new WaitForSeconds(1.1f);
        modelGo.GetComponent<Animation>().CrossFade("ingame_idle");
        if (friendPlay)
        {
            modelGo_Friend.GetComponent<Animation>().CrossFade("ingame_idle");
        }
        
        // After a 2 s hold, the camera turns 180 degrees over 0.5 s, and the 0.6 s wait lets that
        // finish.
        yield return new WaitForSeconds(2);

        iTween.RotateAdd(Camera.main.gameObject, new Vector3(0, 180, 0), 0.5f);
        yield return new WaitForSeconds(0.6f);

        // The intro models are hidden, not destroyed. GameResultPose can reuse modelGo when it
        // matches the current weapon.
        modelGo.SetActive(false);
        if (friendPlay)
        {
            friendPlay.SetAIPlay = true;
            modelGo_Friend.SetActive(false);
        }
        uiR.SetActive(true);
        // The UI returns and the manager starts battle with a 3 s argument.
        playManager.BattleStart(3.0f);

        // World boss and boss raid do not turn battle state on here.
        if (Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.WORLDBOSS && Singleton<StaticObject>.Instance.gamePage != StaticObject.GAME_PAGE.BOSSRAID)
        {
            SetBattleState(true);
        }
        // PvP Game Start , Disable All Icon, Skill
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
        {
            // In PVP, auto play is forced on and locked, battle state is turned on, and all weapon
            // icons, skill icons and the reload button are made unclickable.
            GameObject autoPlayGo = GameObject.Find("AutoPlay");
            if (null != autoPlayGo)
            {
                // OnToggleChange is sent by hand so the toggle's handler runs. Without a receiver
                // the message is ignored.
                autoPlayGo.GetComponent<UIToggle>().value = true;
                autoPlayGo.SendMessage("OnToggleChange", SendMessageOptions.DontRequireReceiver);
                autoPlayGo.GetComponent<BoxCollider>().enabled = false;
                SetBattleState(true);
            }

            for (int i = 0; i < listIconCollider.Count; ++i)
            {
                listIconCollider[i].enabled = false;
            }

            for (int i = 0; i < listSkillIconCollider.Count; ++i)
            {
                listSkillIconCollider[i].enabled = false;
            }

            GameObject reloadIcon = GameObject.Find("ReloadOn");
            if (null != reloadIcon)
            {
                reloadIcon.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs the result scene. The player's model (and the friend's, if alive) walks beside the
    /// player, the camera pulls to the attack points, and a death or victory animation plays before
    /// the result scene.
    /// </summary>
    public IEnumerator GameResultPose()
    {
        // Load UI Object
        if (null == modelGo || listGogCharacter[currentIndex].m_GogCharacterBase.FileName != modelGo.name)
        {
            // A new model is loaded only when there is none yet or the active weapon changed since
            // the intro, detected by comparing the model name with FileName.
            modelGo = GetCharacterModel(listGogCharacter[currentIndex].m_GogCharacterBase.FileName, false, false);
            yield return new WaitForSeconds(0.1f);
            modelGo.AddComponent<AddAniFinish>();
        }

        // The friend model is created only if the intro never made one.
        if (friendPlay && null == modelGo_Friend)
        {
            modelGo_Friend = GetCharacterModel(friendPlay.GetFileName(), false, false);
            modelGo_Friend.AddComponent<AddAniFinish>();
        }

        /*find Ground*/
        float y = -1000f;
        // The sentinel -1000 marks "no Map under the player". This ray points along world down,
        // unlike the intro's ray, which uses the player's own up axis.
        int IgnoreMask = ~((1 << LayerMask.NameToLayer("NoShot")));
        RaycastHit hit;

        if (Physics.Raycast(playerEvent.transform.position, Vector3.up * -1f, out hit, 100f, IgnoreMask))
        {
            if (hit.collider.tag == "Map")
            {
                y = hit.point.y;
            }
        }        

        // With no Map hit, the models stand 1.5 units below the player.
        if (y == -1000f)
        {
            y = playerEvent.transform.position.y - 1.5f;
        }
        // The models stand 0.5 units to the player's left (player model) and right (friend), at
        // ground height, facing the player's forward.
        Vector3 modelPos = playerEvent.transform.position - playerEvent.transform.right * 0.5f;
        modelPos.y = y;
        modelGo.transform.position = modelPos;
        Vector3 viewPos = modelPos + playerEvent.transform.forward;
        viewPos.y = y;
        modelGo.transform.LookAt(viewPos);
        if (modelGo.GetComponent<UICharacterMuzzleFire>().RotInverse)
        {
            modelGo.transform.Rotate(Vector3.up, 180);
        }
        // The player model is shown whether it was reused or newly loaded.
        modelGo.SetActive(true);
        modelGo.GetComponent<Animation>().Play("walk_idle");
        // The friend model appears only while the friend is alive.
        if (friendPlay && friendPlay.IsAlive())
        {
            Vector3 modelPosF = playerEvent.transform.position + playerEvent.transform.right * 0.5f;
            modelPosF.y = y;
            modelGo_Friend.transform.position = modelPosF;
            Vector3 viewPosF = modelPosF + playerEvent.transform.forward;
            viewPosF.y = y;
            modelGo_Friend.transform.LookAt(viewPosF);
            if (modelGo_Friend.GetComponent<UICharacterMuzzleFire>().RotInverse)
            {
                modelGo_Friend.transform.Rotate(Vector3.up, 180);
            }
            modelGo_Friend.SetActive(true);
            modelGo_Friend.GetComponent<Animation>().Play("walk_idle");
        }

        yield return new WaitForSeconds(1f);

        // The camera look is handed to the Look object, aimed at the player over 1 s.
        GameObject.Find("Look").GetComponent<Look>().GameResultLook(playerEvent.transform.position, 1f);

        // The camera goes to the midpoint of the two attack points, raised by 1 unit. It starts
        // after a 1 s delay and moves linearly over 1.5 s.
        Vector3 endCamP = (playerEvent.AttackPoint0.position + playerEvent.AttackPoint1.position) * 0.5f;
        endCamP.y = endCamP.y + 1;
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", endCamP, "delay", 1.0f, "time", 1.5f, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(1.5f);

        // Death plays "die". A win plays "select_01" with "idle" queued after it. The friend plays
        // the same clips only while alive.
        if (playerEvent.isDie())
        {
            modelGo.GetComponent<Animation>().CrossFade("die");
            if (friendPlay && friendPlay.IsAlive())
            {
                modelGo_Friend.GetComponent<Animation>().CrossFade("die");
            }
        }
        else
        {
            modelGo.GetComponent<Animation>().CrossFade("select_01");
            modelGo.GetComponent<Animation>().CrossFadeQueued("idle");

            if (friendPlay && friendPlay.IsAlive())
            {
                modelGo_Friend.GetComponent<Animation>().CrossFade("select_01");
                modelGo_Friend.GetComponent<Animation>().CrossFadeQueued("idle");
            }
        }

        // The result scene transition runs as a coroutine on this component with a 1.5 s argument.
        StartCoroutine(playManager.WaitResultScene(1.5f));
    }

    /// <summary>
    /// Returns the text before the first _splitStr, followed by _addStr. For example, ("Aiden_01",
    /// '_', "X") gives "AidenX".
    /// </summary>
    private string FileNameAdd(string _str, char _splitStr, string _addStr)
    {
        string[] arr = _str.Split(_splitStr);
        return arr[0] + _addStr;
    }

    void OnGUI()
    {
    }

    #region tutorial process
    /// <summary>
    /// Freezes play for a tutorial step. Damage is blocked, the tutorial stops, weapon and skill
    /// icons are locked, auto play is hidden and the friend AI stops.
    /// </summary>
    public void GamePause()
    {
        isNoDamage = true;
        playManager.TutorialStop();
        CharacterIconDisable();
        DisableSkill();
        if (autoPlay)
        {
            autoPlay.SetActive(false);
        }
        if (friendPlay)
        {
            friendPlay.SetAIPlay = false;
        }
    }

    /// <summary>
    /// Reverses GamePause. Auto play reappears only when a TutorialManager exists and the tutorial
    /// is past its mission step.
    /// </summary>
    public void GameResume()
    {
        isNoDamage = false;
        playManager.TutorialResume();
        if (friendPlay)
        {
            friendPlay.SetAIPlay = true;
        }
        // Reopens only weapon icons that are idle (fill 0 or 1). The argument is not used.
        CharacterIconAble(0);
        EnableSkill();
        if (autoPlay && null != TutorialManager.Instance && TutorialManager.Instance.tutoProgress != TutorialManager.TUTO_PROCESS._MISSION)
        {
            autoPlay.SetActive(true);
        }
    }
    #endregion

    // Reference current character add bullet cnt
    public void UseCurrentBullet(int count)
    {
        // Forwards the count to the active weapon. Start calls this with 1.
        listGogCharacter[currentIndex].UseBullect(count);
    }

    // Is Current Character LockOn?
    public bool IsLockOn(Vector3 mousePos)
    {
        // Asks only the active weapon whether the screen position is locked on.
        return listGogCharacter[currentIndex].isLockOn(mousePos);
    }

    // Gamepad Control
    public int NextCharacterOver(Transform sprTr, int nowSelectIdx)
    {
        GlobalUtils.DebugLog("Call Next Character Over ");
        // Moves a gamepad cursor to the next switchable weapon after nowSelectIdx and returns its
        // index. The search skips the active weapon and empty weapons, and nowSelectIdx is never
        // rechecked. For example, with 3 weapons, now 0 and current 1, only index 2 can be chosen.
        for (int i = 1; i < listGogCharacter.Count; ++i)
        {
            int saveIdx = (nowSelectIdx + i) % listGogCharacter.Count;
            if (saveIdx == currentIndex)
            {
                continue;
            }

            if (listGogCharacter[saveIdx].HaveBullet())
            {
				sprTr.position = listIconCollider[saveIdx].transform.position;
                return saveIdx;
            }
        }
        
        // If nothing qualifies, the cursor stays where it is and the old index is returned.
        return nowSelectIdx;
    }

    /// <summary>
    /// Confirms a gamepad pick by doing what an icon tap does: the switch plus the icon's OnClick.
    /// </summary>
    public void OverCharacterOn(int selectIdx)
    {
        ChangeSelectedCharacter(selectIdx);
        listIconCollider[selectIdx].SendMessage("OnClick");
    }

    public int NextSkillOver(Transform sprTr, int nowSelectIdx)
    {
        // Moves the gamepad cursor to the next skill icon whose collider is on. A cooldown or a
        // DisableSkill call turns the collider off, which removes the icon from the search.
        for (int i = 1; i < listSkillIconCollider.Count; ++i)
        {
            int saveIdx = (nowSelectIdx + i) % listSkillIconCollider.Count;

            if (listSkillIconCollider[saveIdx].enabled)
            {
				sprTr.position = listSkillIconCollider[saveIdx].transform.position;
                return saveIdx;
            }

        }

        return nowSelectIdx;
    }

    /// <summary>
    /// Confirms a gamepad skill pick by playing it directly.
    /// </summary>
    public void OverSkillOn(int idx)
    {
        PlaySkill(idx);
    }

    IEnumerator PlayPvpSkill(float t)
    {
        // Every t seconds, presses the next idle skill in round-robin order, starting after the
        // last one pressed. The loop ends only after a check finds no skill with plays left. While
        // isNoDamage is set, nothing is checked and the loop keeps waiting.
        bool bSkillCount = true;

        while (bSkillCount)
        {
            yield return new WaitForSeconds(t);
            if (!isNoDamage)
            {
                bSkillCount = false; // Count Init
                // Running i from 1 through Count visits every icon once, including the one pressed
                // last.
                for (int i = 1; i < listSkillIconCollider.Count + 1; ++i)
                {
                    int idx = (nowSelectSkillIdx + i) % listSkillIconCollider.Count;
                    float maskFill = listSkillIconCollider[idx].transform.Find("Mask").GetComponent<UISprite>().fillAmount;
                    GogSkillIcon sicon = listSkillIconCollider[idx].GetComponent<GogSkillIcon>();
                    if (sicon.playCount > 0)
                    {
                        bSkillCount = true;
                        // A skill is pressed only when its mask is idle (fill 0 or 1), through its
                        // icon's OnPressButton, so the icon's own rules apply.
                        if (maskFill == 1f || maskFill == 0f)
                        {
                            nowSelectSkillIdx = idx;
                            sicon.OnPressButton();
                            break;
                        }
                    }
                }
            }
            
        }

    }

    /// <summary>
    /// Decides by collider tag whether a raycast hit counts as a target. Coin always counts and
    /// also receives GetCoin when bCoin is true. The listed enemy tags count. Map and every other
    /// tag do not.
    /// </summary>
    public bool CheckAttackAble(RaycastHit hit, bool bCoin )
    {
        switch (hit.collider.tag)
        {
            case "Coin" :
                if (bCoin)
                {
                    hit.collider.gameObject.SendMessage("GetCoin", SendMessageOptions.DontRequireReceiver);
                }
                return true;			
            case "Monster":
            case "MonsterHead":
            case "ExplosionObject":
            case "WormSideBall":
            case "WormMouth":
            case "PvpCharacter":
            case "WorldBoss":
            case "EclipseMask":
            case "EclipseBall":
            case "SnakeDragonHead":
            case "SnakeDragonArm":
                return true;
            case "Map" :				
                return false;
        }

        return false;
    }
}
