/*
 * Runs one play stage. Awake marks the scene's map monsters as non-lobby and loads resources.
 * Start caches the UI labels, the MonsterManager and an optional back light. BattleStart waits 0.1
 * s and then calls NextStart, which starts the player's path run, the RankTime timer and the
 * page's looping BGM. While the component is enabled it listens to static player-death, coin and
 * boss-coin events, keeps score and coin tallies, and on death picks a result flow for the current
 * game page. WaitResultScene stores the tallies in StaticObject and loads Stage_Result additively.
 */
using UnityEngine;
using System.Collections;

public class PlayManager : MonoBehaviour {

	public PathMove player;
    public Look look;

    Transform dirLight;
    MonsterManager monsterMgr;

    UILabel uiScore;
    int scoreCount;

    UILabel uiCoinCount;
    int coinCount;
    /// <summary>
    /// Goes up by one per boss coin, while coinCount goes up by 100 per ordinary coin.
    /// </summary>
    int BossCoinCount = 0;

    /// <summary>
    /// Set only by SetInfinityMode. When it is set, PlayerInit skips player.Init and
    /// CheckMonsterClear resumes the InfinityPlayer instead of the path player.
    /// </summary>
    bool infinityMode = false;
    InfinityPlayer infinityPlayer;

    Transform mapMonstersTr;
    /// <summary>
    /// Cleared by SetPlayerFailed. In MISSION, WORLDBOSS and PVP it decides between the team result
    /// pose (true) and the timed result scene (false).
    /// </summary>
    bool bPlayerAlive = true;

    RankTime rankTime;

    /// <summary>
    /// The speed handed to StartRun. TutorialStop overwrites it with the current speed so that
    /// TutorialResume can restore it.
    /// </summary>
    float startSpeed = 3;
    int bSkillStop;

    public void SetSkillStop(bool bValue)
    {
        
    }

    void Awake()
    {
        GameObject objMapMon = GameObject.Find("ObjectMonsters");
        // The ObjectMonsters group is optional, but when it exists each child is expected to carry
        // a MonsterActor.
        if (objMapMon)
        {

            mapMonstersTr = GameObject.Find("ObjectMonsters").transform;

            for (int i = 0; i < mapMonstersTr.childCount; i++)
            {
                MonsterActor ma = mapMonstersTr.GetChild(i).GetComponent<MonsterActor>();
                ma.IsLobby(false);
            }
        }

        GetComponent<ResourceLoadManager>().LoadReasource();
    }

    public bool PlayerInit()
    {
        if(false == infinityMode)
            player.Init();

        // Returns true when the path player was initialized and false in infinity mode.
        return !infinityMode;
    }

    public void BattleStart(float spd)
    {
        startSpeed = spd;

        Invoke("NextStart", 0.1f);
    }

    void Start ()
    {
        monsterMgr = gameObject.GetComponent<MonsterManager>();

        uiScore = GameObject.Find("ScoreValue").GetComponent<UILabel>();
        scoreCount = 0;

        uiCoinCount = GameObject.Find("UICoin").transform.Find("Label").GetComponent<UILabel>();
        uiCoinCount.text = coinCount.ToString();
        coinCount = 0;

        bPlayerAlive = true;
        BossCoinCount = 0;

        GameObject backLight = GameObject.Find("backLight");
        if(backLight)
            dirLight = backLight.transform;

        if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
            SetVRCamera();
    }

    void NextStart()
    {
        player.StartRun(startSpeed, 0f);

        player.InitStageActive();

        // For example, a startPathNum of 3 looks up "PlayerPath_03". Its RankTime is kept for
        // tutorial pause and resume and for the result values.
        string sTime = string.Format("PlayerPath_{0:00}", player.startPathNum);
        rankTime = GameObject.Find(sTime).GetComponent<RankTime>();
        rankTime.GameStart();

        // The INFINITY track is the default for every page other than PVP and MISSION. It plays
        // looped under the clip's name, which lets OffBGM find it later.
        SOUNDIDX bgmIdx = SOUNDIDX.AC_BGM_INFINITY;
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.PVP)
            bgmIdx = SOUNDIDX.AC_BGM_PVP;
        else if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.MISSION)
            bgmIdx = SOUNDIDX.BGM_MISSION;

        EasyFind<SoundManager>.instance.PlaySfxForLoop(true, bgmIdx);
        EasyFind<GameCursor>.instance.SetCursorCenter();
    }

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is forwarded only when an instantiated pause popup, named with Unity's
            // "(Clone)" suffix, exists.
            GameObject objPausePop = GameObject.Find("PausePop(Clone)");
            if (objPausePop)
            {
                PausePop pausePop = objPausePop.GetComponent<PausePop>();
                pausePop.OnPop();
            }
        }
        if (dirLight)
        {
            // The back light sits on the player and aims along the direction from the look target
            // to the player.
            Vector3 dir = player.transform.position - look.transform.position;
            dirLight.position = player.transform.position;

            Vector3 pos = dirLight.position + dir;
            dirLight.transform.LookAt(pos);
        }
    }
    public void MoveStop()
    {
        // Stops the player only while a monster is alive; ForceStop stops unconditionally.
        if(monsterMgr.IsMonAlive())
        {
            ForceStop();
        }
    }
    public void ForceStop()
    {
        player.Stop();
    }
    public void MoveResume()
    {
        // A dead player is never resumed.
        if(!player.GetComponent<PlayerEvent>().isDie())
        {
            player.Resume();
        }
    }

    public void MoveSpeed(float spd)
    {
        player.Speed(spd);
    }
    public void MoveSpeedMul(float spd)
    {
        // skillSpeed acts as a multiplier; MoveSpeedBefore puts it back to 1.
        player.skillSpeed =  spd;
    }
    public void MoveSpeedBefore()
    {
        player.skillSpeed =  1.0f;
    }

    public void LookEventPlay(LookTrigger lt)
    {
        // Started by name, so it can also be stopped by name.
        StartCoroutine("LookEvent", lt);
    }
    IEnumerator LookEvent(LookTrigger lt)
    {
        look.TriggerPlay(lt);
        yield return null;
    }

    public void CheckMonsterClear()
    {
        if(infinityMode)
        {
            infinityPlayer.MoveResume();
        }
        else
        {
            MoveResume();
        }
    }

    public void ScoreAdd(int add)
    {
        scoreCount += add;
        uiScore.text = scoreCount.ToString();
    }
    void OnEnable()
    {
        // The events are static, so handlers are added on enable and removed on disable. Removal
        // with a new delegate works because C# delegates compare equal by target and method.
        PlayerEvent.OnPlayerDie += new PlayerEvent.PlayerDieHandler(OnPlayerDie);
        MonsterCoin.OnGetCoin += new MonsterCoin.GoinHandler(OnGetCoin);
        BossCoin.OnGetBossCoin += new BossCoin.BossGoinHandler(OnGetBossCoin);
    }

    void OnDisable()
    {
        PlayerEvent.OnPlayerDie -= new PlayerEvent.PlayerDieHandler(OnPlayerDie);
        MonsterCoin.OnGetCoin -= new MonsterCoin.GoinHandler(OnGetCoin);
        BossCoin.OnGetBossCoin -= new BossCoin.BossGoinHandler(OnGetBossCoin);
    }

    public void SetPlayerFailed()
    {
        bPlayerAlive = false;
    }

    public virtual void OnPlayerDie()
    {
        // Movement stops before any result flow. INFINITY and BOSSRAID always go to the result
        // scene after 3 s.
        ForceStop();
        switch (Singleton<StaticObject>.Instance.gamePage)
        {
            case StaticObject.GAME_PAGE.INFINITY:
                StartCoroutine(WaitResultScene(3.0f));
                break;
            case StaticObject.GAME_PAGE.BOSSRAID:
                StartCoroutine(WaitResultScene(3.0f));
                break;
            case StaticObject.GAME_PAGE.MISSION:
            case StaticObject.GAME_PAGE.WORLDBOSS:
                if (bPlayerAlive)
                    StartCoroutine(EasyFind<MatchingTeam>.instance.GameResultPose());
                else
                    StartCoroutine(WaitResultScene(3.0f));
                break;
            case StaticObject.GAME_PAGE.PVP:
                // In PVP the enemy battle is halted and the team is made immune to damage before
                // the result is shown.
                EasyFind<PvpEnemyTeam>.instance.BattlePlayNow = false;
                EasyFind<MatchingTeam>.instance.isNoDamage = true;
                if (bPlayerAlive)
                    StartCoroutine(EasyFind<MatchingTeam>.instance.GameResultPose());
                else
                    StartCoroutine(WaitResultScene(3.0f));
                break;
        }
        // All BGM is turned off whatever the game page.
        EasyFind<SoundManager>.instance.OffBGM();
    }

    public IEnumerator WaitResultScene(float t)
    {
        
        // The results are recorded and the scene is loaded only when no GameResultManager object
        // exists; otherwise the coroutine yields once and ends.
        GameObject resultMgr = GameObject.Find("GameResultManager");
        if (null == resultMgr)
        {
            int sec = rankTime.TimeScroe();
            int rank = rankTime.TimeRank();
            bool bDie = player.GetComponent<PlayerEvent>().isDie();

            int cbScore = EasyFind<KillCombo>.instance.ComboScore;
            int psScore = EasyFind<PointShot>.instance.PointShotScore;

            // Time, rank, coins, score, the death flag, boss coins, combo score and point-shot
            // score are all stored before the result scene loads.
            Singleton<StaticObject>.Instance.SetGameResultValue(sec, rank, coinCount, scoreCount, bDie, BossCoinCount, cbScore, psScore);

            EasyFind<SoundManager>.instance.PlaySfxForLoop(false, SOUNDIDX.BGM_BOSS);

            // After the frame ends the UI root is hidden, then t seconds pass before Stage_Result
            // loads. It loads additively, so the current scene stays loaded.
            yield return new WaitForEndOfFrame();
            GameObject uiR = GameObject.Find("UI Root");
            if (uiR)
                uiR.SetActive(false);
            yield return new WaitForSeconds(t);
            Application.LoadLevelAdditive("Stage_Result");
}
        else
        {
            yield return null;
        }


    }

    public void OnGetCoin()
    {
        // Each coin is worth 100, so three coins show 300.
        coinCount += 100;
        uiCoinCount.text = coinCount.ToString();
    }

    public void OnGetBossCoin()
    {
        BossCoinCount++;
    }

    public void SetInfinityMode()
    {
        // Infinity mode turns on only if the Elevator_2016 object carries an InfinityPlayer.
        infinityPlayer = GameObject.Find("Elevator_2016").GetComponent<InfinityPlayer>();
        if(infinityPlayer)
        {
            infinityMode = true;
            player.Init_Infinity();
        }
    }

    public Vector3 PlayerPos()
    {
        return player.transform.position;
    }

    public Vector3 CalcPositionAfterTime(float t)
    {
        return player.CalcPositionAfterTime(t);
    }

    public bool IsPlayerStop()
    {
        return player.bStop;
    }

    public bool BossAlive()
    {
        // With no MonsterManager the boss is reported as alive.
        if(null != monsterMgr)
            return monsterMgr.bossAlive();

        return true;
    }

    #region Tutorial
    public void TutorialStop()
    {
        // The current speed is saved before it is set to zero.
        startSpeed = player.moveSpeed;

        MoveSpeed(0f);
        monsterMgr.TutorialStop();

        rankTime.GameStop();
    }
    public void TutorialResume()
    {
        MoveSpeed(startSpeed);
        monsterMgr.TutorialResume();

        rankTime.GameResume();
    }
    #endregion

    void SetVRCamera()
    {
        // In VR the UI is squeezed to half width and its effect layer is widened by 2 to offset
        // that. Both scene cameras are limited to the left half of the viewport, and a second
        // camera prefab is created under each one.
        GameObject.Find("GameUI").transform.localScale = new Vector3(0.5f, 1f, 1f);
        GameObject.Find("GameUI/Effect").transform.localScale = new Vector3(2, 1f, 1f);

        GameObject cameraOn = GameObject.Find("Camera");
        cameraOn.GetComponent<Camera>().rect = new Rect(0, 0, 0.5f, 1f);        
        GameObject vrCam = GlobalUtils.CreateInstObject("Prefab/Camera/InGame/Camera", "Camera", cameraOn.transform);

        Camera.main.rect = new Rect(0, 0, 0.5f, 1f);
        GameObject mcam = GlobalUtils.CreateInstObject("Prefab/Camera/InGame/Main Camera", "MCamera", Camera.main.transform);

        GameObject autoPlay = GameObject.Find("AutoPlay");
        if(autoPlay)
        {
            autoPlay.SetActive(false);
        }

        switch (Singleton<StaticObject>.Instance.gamePage)
        {
            case StaticObject.GAME_PAGE.MISSION:
                // For example, SelectExecLineNumber 2 gives "Stage_02/BossEvent_2/BossBattle".
                // That boss's play camera gets the same half-viewport setup, while the other pages
                // add nothing.
                string objName = string.Format("Stage_{0:00}/BossEvent_{1}/BossBattle", Singleton<StaticObject>.Instance.SelectExecLineNumber, Singleton<StaticObject>.Instance.SelectExecLineNumber);
                GameObject boss = GameObject.Find(objName);
                if (boss)
                {
                    GameObject playCam = boss.GetComponent<BossEvent>().cameraPlay;
                    Transform tr = playCam.transform.Find("Camera");
                    tr.GetComponent<Camera>().rect = new Rect(0, 0, 0.5f, 1f);
                    GameObject bossCam = GlobalUtils.CreateInstObject("Prefab/Camera/InGame/Boss/Camera", "Camera", tr);
                }
                break;

            case StaticObject.GAME_PAGE.BOSSRAID:
                break;

            case StaticObject.GAME_PAGE.INFINITY:
                break;
            case StaticObject.GAME_PAGE.PVP:
                break;
            case StaticObject.GAME_PAGE.WORLDBOSS:
                break;
        }
    }
}
