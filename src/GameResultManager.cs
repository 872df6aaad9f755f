/*
 * Runs the post-game result screen. Start picks a result prefab from the current game page in the
 * StaticObject singleton, wires its buttons, and starts a coroutine that fills the first panel and
 * posts the run's results to a server endpoint for that page. Replies come back through GOGNetwork
 * to handler methods named as strings (…AskOK / …Fail). For missions and world bosses the reply is
 * kept in serverResult until the player presses the level-up button; ActiveLevelUp then animates
 * experience bars and applies rewards. Each step's forward button stays hidden until the reply it
 * depends on has been handled, and server or network failures open a message box whose button
 * returns to the lobby.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using LitJson;

public class GameResultManager : MonoBehaviour
{

    //Info
    private UILabel goldCoinCount;
    private UILabel bossCoinCount;
    /// <summary>
    /// Final, kill, time, combo and point-shot labels. They are taken from whichever result panel
    /// Start picked and are filled in ShowResultPop.
    /// </summary>
    private UILabel finalLabel;
    private UILabel killLabel;
    private UILabel timeLabel;
    private UILabel comboLabel;
    private UILabel pointShotLabel;

    private UILabel ResultTitlelabel;
    /// <summary>
    /// Grade label. It stays hidden on failure and on non-MISSION pages and is only filled when a
    /// MISSION is cleared.
    /// </summary>
    private UILabel RankLabel;
    /// <summary>
    /// Reward category handed to the roulette. It starts as GOLD and is overwritten by
    /// Loading_RewardItemInfo, LoadJsonSoul and LoadJsonAcc. TYPE_COUNT is set when a soul or
    /// accessary matches neither of the mission's two reward serials; ActiveLevelUp then shows the
    /// lobby button instead of the roulette button.
    /// </summary>
    private HUIRoulette.MissionResultBonusType resultBonusType = HUIRoulette.MissionResultBonusType.GOLD;

    UISprite sprBG;
    /// <summary>
    /// Forward buttons. Each stays hidden until the server reply that enables it has been handled.
    /// On PVP and boss-raid pages btnGoLobby holds that prefab's OK button.
    /// </summary>
    GameObject btnGoLevelUp;
    GameObject btnGoLobby;
    GameObject btnGoLobbyLvUp;
    GameObject btnGoRoulette;
    GameObject btnGoNoSpinRoulette;

    /// <summary>
    /// The three stacked panels of the mission/world-boss/infinity prefab (result, level-up,
    /// reward). The click handlers toggle them so that one is visible at a time.
    /// </summary>
    GameObject Result;
    GameObject LevelUp;
    GameObject Reward;
    /// <summary>
    /// The seven character slots of the level-up panel, matching the loop in Start.
    /// Loading_CharacterInfo indexes them by position in the server's CharacterInfo list, so that
    /// list is expected to hold at most seven entries.
    /// </summary>
    GameObject[] characters = new GameObject[7];

    /// <summary>
    /// Player level, name, experience text, gauge and level-up effect on the level-up panel.
    /// UpdateLvExp animates them.
    /// </summary>
    UILabel uilevel;
    UILabel uiName;
    UILabel uiExp;
    UISprite uiGage;
    GameObject uiLvUpAni;

    /// <summary>
    /// Fetched in ActiveLevelUp right before Loading_UserInfo reads the old level and experience
    /// from it. Loading_UserInfo then overwrites those values with the reply's.
    /// </summary>
    UserInfo playerUserInfo;
    /// <summary>
    /// Parsed reply shared between the response handler and the later button handlers. For mission
    /// and world boss it is the whole reply (or tutorial data). For infinity it is only the reply's
    /// reward_info object, stored on a clear.
    /// </summary>
    JsonData serverResult;

    /// <summary>
    /// Root of the prefab instantiated for the current page. Most lookups for PVP and boss raid are
    /// made relative to it.
    /// </summary>
    GameObject UIRoot;

    UILabel GameScoreLabel;
    UILabel TotalScoreLabel;

    /// <summary>
    /// Table row for the mission or world boss just played, looked up in ShowResultPop. Best score,
    /// best clear time, completion and rank are written straight into this row, so the change is
    /// visible to whatever else holds the same row.
    /// </summary>
    MissionTableManager.Mission missionInfo = null;

    /// <summary>
    /// Builds the result UI for the current page and starts that page's result coroutine. Pages not
    /// listed in the switch get no result UI, but the camera setup below still runs.
    /// </summary>
    void Start()
    {   
        // A scene object named ResultPop must exist. The prefab is parented under its Stretch
        // child, and the VR cursor goes under its grandparent.
        Transform popRoot =(GameObject.Find("ResultPop")).transform;
        switch (Singleton<StaticObject>.Instance.gamePage)
        {
            // These three pages share one prefab. The infinity branch uses 0_Result_Infi and hides
            // 0_Result; the other two pages do the reverse. Either way the same fields end up
            // pointing at the visible panel.
            case StaticObject.GAME_PAGE.MISSION:
            case StaticObject.GAME_PAGE.WORLDBOSS:
            case StaticObject.GAME_PAGE.INFINITY:
                UIRoot = GlobalUtils.CreateInstObject("Prefab/UI/ResultScene/New_Result", "New_Result", popRoot.Find("Stretch"));

                Transform resultLabel;
                if ( Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
                {
                    resultLabel = UIRoot.transform.FindChild("0_Result_Infi/0_Result_Label");
                    Result = UIRoot.transform.FindChild("0_Result_Infi").gameObject;
                    btnGoLevelUp = Result.transform.Find("Button_GoLevelUp").gameObject;
                    btnGoLobby = Result.transform.Find("Button_GoLobby").gameObject;
                    btnGoNoSpinRoulette = Result.transform.Find("Button_GoNoRoulette").gameObject;

                    EventDelegate.Set(btnGoLevelUp.GetComponent<UIButton>().onClick, ActiveLevelUp);
                    EventDelegate.Set(btnGoLobby.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);
                    EventDelegate.Set(btnGoNoSpinRoulette.GetComponent<UIButton>().onClick, ClickToNoSpinRoulette);

                    UIRoot.transform.FindChild("0_Result").gameObject.SetActive(false);
                }
                else
                {
                    resultLabel = UIRoot.transform.FindChild("0_Result/0_Result_Label");
                    // For Chinese, the fixed caption labels of the result panel get the
                    // t_result_pop_* strings below in place of their prefab text.
                    if (Singleton<StaticObject>.Instance.IsChinese())
                    {
                        Transform labelRoot = UIRoot.transform.FindChild("0_Result/Result_label");
                        if (labelRoot != null)
                        {
                            UILabel tlabel = null;
                            tlabel = labelRoot.FindChild("Label_Kill").GetComponent<UILabel>();
                            if (tlabel != null)
                            {
                                tlabel.text = "t_result_pop_kill";
                            }

                            tlabel = labelRoot.FindChild("Label_Combo").GetComponent<UILabel>();
                            if (tlabel != null)
                            {
                                tlabel.text = "t_result_pop_combo";
                            }

                            tlabel = labelRoot.FindChild("Label_Point shot").GetComponent<UILabel>();
                            if (tlabel != null)
                            {
                                tlabel.text = "t_result_pop_pointshot";
                            }

                            tlabel = labelRoot.FindChild("Label_Time").GetComponent<UILabel>();
                            if (tlabel != null)
                            {
                                tlabel.text = "t_result_pop_time";
                            }
                        }
                    }

                    Result = UIRoot.transform.FindChild("0_Result").gameObject;
                    btnGoLevelUp = Result.transform.Find("Button_GoLevelUp").gameObject;
                    btnGoLobby = Result.transform.Find("Button_GoLobby").gameObject;
                    btnGoNoSpinRoulette = Result.transform.Find("Button_GoNoRoulette").gameObject;

                    EventDelegate.Set(btnGoLevelUp.GetComponent<UIButton>().onClick, ActiveLevelUp);
                    EventDelegate.Set(btnGoLobby.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);
                    EventDelegate.Set(btnGoNoSpinRoulette.GetComponent<UIButton>().onClick, ClickToNoSpinRoulette);

                    UIRoot.transform.FindChild("0_Result_Infi").gameObject.SetActive(false);
                }

                //Result
                //Score
                finalLabel = resultLabel.FindChild("Label_Score(Final)_Count").GetComponent<UILabel>();
                killLabel = resultLabel.FindChild("Label_Score(Kill)_Count").GetComponent<UILabel>();
                timeLabel = resultLabel.FindChild("Label_Score(Time)_Count").GetComponent<UILabel>();
                comboLabel = resultLabel.FindChild("Label_Score(Combo)_Count").GetComponent<UILabel>();
                pointShotLabel = resultLabel.FindChild("Label_Score(PointShot)_Count").GetComponent<UILabel>();
                RankLabel = Result.transform.FindChild("Labe_Grade").GetComponent<UILabel>();

                // From here on, several lookups use GameObject.Find by global name, not a path
                // under UIRoot. GameObject.Find returns only active objects, so these names must
                // be unique and active in the scene at this point.
                sprBG = GameObject.Find("Sprite_BG").GetComponent<UISprite>();
                RankLabel.enabled = false;

                ResultTitlelabel = GameObject.Find("Label_Result").GetComponent<UILabel>();

                goldCoinCount = GameObject.Find("Label_Gold_Count").GetComponent<UILabel>();
                bossCoinCount = GameObject.Find("Label_Coin_Count").GetComponent<UILabel>();
                //Result end


                //LevelUp
                uilevel = GameObject.Find("Text_Lv").GetComponent<UILabel>();
                uiName = GameObject.Find("Text_Name").GetComponent<UILabel>();
                uiExp = GameObject.Find("Text_Exp").GetComponent<UILabel>();
                uiGage = GameObject.Find("User_Gage_Exp").GetComponent<UISprite>();
                uiLvUpAni = GameObject.Find("User_LevelUp");

                // LevelUp and Reward must be found while still active. ShowResultPop deactivates
                // both as soon as it is started below, and GameObject.Find could not locate them
                // after that.
                LevelUp = GameObject.Find("1_LevelUp").gameObject;
                btnGoLobbyLvUp = LevelUp.transform.Find("Button_GoLobbyLvUp").gameObject;
                btnGoRoulette = LevelUp.transform.Find("Button_GoRoulette").gameObject;


                EventDelegate.Set(btnGoLobbyLvUp.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);
                EventDelegate.Set(btnGoRoulette.GetComponent<UIButton>().onClick, ClickToRoulette);

                // Slots are named Character_01 to Character_07. All start hidden, and
                // Loading_CharacterInfo re-enables only those that get character data.
                for (int i = 0; i < 7; i++)
                {
                    characters[i] = LevelUp.transform.Find("1_LevelUp_Character/Character_0" + (i + 1).ToString()).gameObject;
                    characters[i].SetActive(false);
                }
                //LevelUp end


                ////Reward
                Reward = GameObject.Find("2_Reward").gameObject;
                GameObject btnGoLobbyReward = Reward.transform.Find("2_Button_Radio").gameObject;

                EventDelegate.Set(btnGoLobbyReward.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);

                // For Chinese the reward panel caption gets a t_result_pop_* string, as with the
                // result captions above.
                if (Singleton<StaticObject>.Instance.IsChinese())
                {
                    Transform rwrdWord = Reward.transform.FindChild("Label_Reward");
                    if (rwrdWord)
                    {
                        UILabel tlabel = rwrdWord.GetComponent<UILabel>();
                        tlabel.text = "t_result_pop_reward";
                    }
                }

                // StartCoroutine runs ShowResultPop at once up to its first yield, so the panels
                // and buttons are already hidden when Start continues. A zero delay means the
                // scoring part follows at the next resume.
                StartCoroutine(ShowResultPop(0.0f));
                break;
            // The PVP prefab has a single OK button, stored in btnGoLobby. It stays hidden until
            // the server reply has been handled.
            case StaticObject.GAME_PAGE.PVP:
                UIRoot = GlobalUtils.CreateInstObject("Prefab/UI/ResultScene/PVP_Result", "PVP_Result", popRoot.Find("Stretch"));

                btnGoLobby = UIRoot.transform.Find("BtnOK").gameObject;

                GameScoreLabel = UIRoot.transform.Find("GameScore").GetComponent<UILabel>();
                TotalScoreLabel = UIRoot.transform.Find("TotalScore").GetComponent<UILabel>();

                EventDelegate.Set(btnGoLobby.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);

                StartCoroutine(ShowResultPvpPop());
                break;
            case StaticObject.GAME_PAGE.BOSSRAID:
                UIRoot = GlobalUtils.CreateInstObject("Prefab/UI/ResultScene/Raid_Result", "Raid_Result", popRoot.Find("Stretch"));
                // ShowResultBossRaidPop runs up to its yield here, before btnGoLobby is assigned
                // below. That first step only hides the two backgrounds and sends the request;
                // btnGoLobby is used only in the reply handlers.
                StartCoroutine(ShowResultBossRaidPop());

                // Both the win and the lost backgrounds have an OK button wired to the lobby.
                // After these lines btnGoLobby refers to the one under Sprite_BG_Lost.
                btnGoLobby = UIRoot.transform.Find("Sprite_BG_Win/BtnOK").gameObject;
                EventDelegate.Set(btnGoLobby.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);

                btnGoLobby = UIRoot.transform.Find("Sprite_BG_Lost/BtnOK").gameObject;
                EventDelegate.Set(btnGoLobby.GetComponent<UIButton>().onClick, ClickToLobbyFromGame);
                break;
        }
        // Adds the UI_System layer to the UI camera's culling mask. The & 31 keeps the shift
        // within 0–31; an unknown layer name gives -1 from NameToLayer, and -1 & 31 is 31.
        GameObject.Find("UI Root/Camera").GetComponent<Camera>().cullingMask |= 1 << (LayerMask.NameToLayer("UI_System") & 31);

        // In VR the screen is split by SetVRCamera. An existing OutGameCursor is reused or a new
        // one is instantiated, and the nested UI Root/Camera/Camera also gets the UI_System layer,
        // so that object must exist by then.
        if (Singleton<StaticObject>.Instance.cameraMode == StaticObject.CAMERA_MODE.MODE_VR)
        {
            SetVRCamera();

            GameObject cursorObj = GameObject.Find("OutGameCursor");

            if (null == cursorObj)
            {
                cursorObj = GlobalUtils.CreateInstObject("Prefab/UI/OutGameCursorUI", "OutGameCursor", popRoot.parent.parent) as GameObject;
            }

            cursorObj.GetComponent<OutGameCursor>().SetCursorCenter(0.25f);
        
            GameObject.Find("UI Root/Camera/Camera").GetComponent<Camera>().cullingMask |= 1 << (LayerMask.NameToLayer("UI_System") & 31);
        }
    }

    /// <summary>
    /// Shows the first result panel with every forward button hidden. It then resolves the mission
    /// row, scores the run, records best values in the row and sends the result request for the
    /// page. The t parameter delays everything after the row lookup.
    /// </summary>
    IEnumerator ShowResultPop(float t) 
    {
        Result.SetActive(true);
        btnGoLevelUp.SetActive(false);
        LevelUp.SetActive(false);
        btnGoLobby.SetActive(false);
        btnGoRoulette.SetActive(false);
        btnGoNoSpinRoulette.SetActive(false);
        Reward.SetActive(false);

        int WorldID = Singleton<StaticObject>.Instance.SelectWorldID;
        int MissionID = Singleton<StaticObject>.Instance.SelectMissionID;

        // World-boss rows are keyed by world and boss difficulty. MISSION and INFINITY rows are
        // looked up by world, difficulty and mission id.
        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
        {
            int _BossDiff = Singleton<StaticObject>.Instance.BossDifficultID;
            missionInfo = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetWorldBoss(WorldID, _BossDiff);
        }
        else
        {
            int DiffID = Singleton<StaticObject>.Instance.SelectDiffultID;
            missionInfo = Singleton<Tablesmanager>.Instance.m_MissionTableManager.GetMission(WorldID, DiffID, MissionID);
        }

        yield return new WaitForSeconds(t);

        int timeScore = 0;

        // A defeat zeroes the time score both locally and in StaticObject. The nTimePoint sent
        // later in AskGameResult is therefore 0 too.
        if (Singleton<StaticObject>.Instance.playerDie == true)
        {
            sprBG.spriteName = "result_defeat_Back";
            ResultTitlelabel.text = "MISSION FAILURE";
            RankLabel.enabled = false;
            Singleton<StaticObject>.Instance.timeScore = 0;
            timeScore = 0;
        }
        else
        {
            sprBG.spriteName = "result_victory_Back";
            if (Singleton<StaticObject>.Instance.IsChinese())
            {
                ResultTitlelabel.text = "t_result_pop_missionclear";
            }
            else
            {
                ResultTitlelabel.text = "MISSION CLEAR";
            }
            RankLabel.enabled = true;

            // Time points are (100 − StaticObject.timeScore) × 100, clamped at 0. Example: a
            // timeScore of 37 gives 6300; a timeScore of 120 gives −2000, which is clamped to 0.
            timeScore = (100 - (Singleton<StaticObject>.Instance.timeScore)) * 100;
            if (timeScore < 0)
            {
                timeScore = 0;
            }

            if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.MISSION)
            {
                // The grade is computed from the row's TimeForRankS and the raw timeScore, not
                // from the time points.
                RankLabel.text = GlobalUtils.GetRankStr(missionInfo.TimeForRankS, Singleton<StaticObject>.Instance.timeScore);
            }
            else
            {
                RankLabel.enabled = false;
            }

            if (missionInfo != null)
            {
                // minClearTime keeps the lowest time, and 0 means none is recorded yet. Example: a
                // stored 0 with a run of 45 becomes 45; a stored 40 with a run of 45 stays 40.
                if (missionInfo.minClearTime > Singleton<StaticObject>.Instance.timeScore || missionInfo.minClearTime == 0)
                {
                    missionInfo.minClearTime = Singleton<StaticObject>.Instance.timeScore;
                }
            }
        }

        killLabel.text = Singleton<StaticObject>.Instance.killScore.ToString();
        timeLabel.text = timeScore.ToString();
        comboLabel.text = Singleton<StaticObject>.Instance.comboScore.ToString();
        pointShotLabel.text = Singleton<StaticObject>.Instance.pointShotScore.ToString();

        // The final score is the three StaticObject scores plus the time points. Example: 1200 +
        // 300 + 50 + 6300 = 7850.
        int totalCount = Singleton<StaticObject>.Instance.killScore + Singleton<StaticObject>.Instance.comboScore + Singleton<StaticObject>.Instance.pointShotScore + timeScore;
        finalLabel.text = totalCount.ToString();

        if (missionInfo != null)
        {
            // Score keeps the highest total seen. PointShot, in contrast, is overwritten with this
            // run's count whether or not the total improved.
            if (missionInfo.Score < totalCount)
            {
                missionInfo.Score = totalCount;
            }

            missionInfo.PointShot = Singleton<StaticObject>.Instance.pointShotScore;
        }

        // MISSION and WORLDBOSS post to the same endpoint, and INFINITY has its own. Start sends
        // PVP and BOSSRAID to other coroutines, so they never get here.
        switch (Singleton<StaticObject>.Instance.gamePage)
        {
            case StaticObject.GAME_PAGE.MISSION:
                AskGameResult(totalCount);
                break;
            case StaticObject.GAME_PAGE.WORLDBOSS:
                AskGameResult(totalCount);
                break;
            case StaticObject.GAME_PAGE.INFINITY:
                AskGameResult_Infinity(totalCount);
                break;
        }
    }

    IEnumerator ShowResultPvpPop()
    {
        // Shows the win or the lost background by hiding the other. The two score labels stay
        // hidden until UpdateScore fills them, and the win flag sent is the inverse of playerDie.
        btnGoLobby.SetActive(false);

        if (Singleton<StaticObject>.Instance.playerDie == true)
        {
            UIRoot.transform.Find("Sprite_BG_Win").gameObject.SetActive(false);
        }
        else
        {
            UIRoot.transform.Find("Sprite_BG_Lost").gameObject.SetActive(false);
        }         
        
        GameScoreLabel.gameObject.SetActive(false);
        TotalScoreLabel.gameObject.SetActive(false);

        AskGameResult_PVP(!Singleton<StaticObject>.Instance.playerDie);

        yield return null;
    }

    IEnumerator ShowResultBossRaidPop()
    {
        // Both backgrounds stay hidden until GameResultAskOK_BossRaid decides which to show from
        // the reply.
        UIRoot.transform.Find("Sprite_BG_Win").gameObject.SetActive(false);
        UIRoot.transform.Find("Sprite_BG_Lost").gameObject.SetActive(false);

        AskGameResult_BossRaid();

        yield return null;
    }

    /*
   	 ●@param1@Head:szGameResultCode
     @param2@Detail 
        nKillPoint : 적을 사살한 점수
        nTimePoint : 시간에 대한 점수
        nTotalPoint : 총 점수
        nGetGameMoney : 획득한 게임머니
        nSilverCoin : 획득한 보스 코인
        nPointShot : 포인트 샷 횟수
    */
    void AskGameResult(int totalCount)
    {
        // During the mission tutorial no request is sent. GameResultAskOK is called directly with
        // null, which makes it use the tutorial table's result data instead of a reply.
        if (TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION)
        {
            GameResultAskOK(null);
            return;
        }

        // The URL path carries the user serial and the current auth code. nTimePoint sends the raw
        // StaticObject.timeScore, while nTotalPoint sends the computed total that includes the
        // time points.
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/ingame/gameresult/" +
            userSN + "/" + authCode);

        msg.AddKeyValue("szGameExecCode", Singleton<StaticObject>.Instance.gameExecCode);
        msg.AddKeyValue("nKillPoint", Singleton<StaticObject>.Instance.killScore);
        msg.AddKeyValue("nTimePoint", Singleton<StaticObject>.Instance.timeScore);
        msg.AddKeyValue("nTotalPoint", totalCount);
        msg.AddKeyValue("nGetGameMoney", Singleton<StaticObject>.Instance.coinScore);
        msg.AddKeyValue("nSilverCoin", Singleton<StaticObject>.Instance.bossCoinCount);
        msg.AddKeyValue("nPointShot", Singleton<StaticObject>.Instance.pointShotScore);
        // GOGNetwork calls back by method name on this GameObject, so renaming GameResultAskOK or
        // GameResultFail also requires changing these strings.
        msg.SetCallbackInfo(this.gameObject, "GameResultAskOK", "GameResultFail");

        GOGNetwork go = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        go.Send(msg, GOGNetwork.WebMessageType.POST);
    }
    /// <summary>
    /// Sets serverResult from the reply text, or from tutorial data when www is null during the
    /// mission tutorial. It then updates the mission row and world-boss table and shows the
    /// level-up button.
    /// </summary>
    void GameResultAskOK(WWW www) 
    {
        if (www != null)
        {  
            serverResult = JsonMapper.ToObject(www.text);
        }
        else if(TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION)
        {
            if (Singleton<StaticObject>.Instance.playerDie == true)
            {
                // The tutorial table's result JSON holds a fail object and a success object. The
                // success path also sets coinScore to 500, which ActiveLevelUp later shows and
                // Loading_RewardItemInfo adds to the owner's gold.
                JsonData rootD = JsonMapper.ToObject(Singleton<Tablesmanager>.Instance.m_TutorialTableManager.tutoResultData);
                serverResult = JsonUtil.GetSafeJsonObj(rootD, "fail");
            }
            else
            {
                Singleton<StaticObject>.Instance.coinScore = 500;
                JsonData rootD = JsonMapper.ToObject(Singleton<Tablesmanager>.Instance.m_TutorialTableManager.tutoResultData);
                serverResult = JsonUtil.GetSafeJsonObj(rootD, "success");
            }
        }

        int result = JsonUtil.GetSafeInt32(serverResult, "result");
        // Any result other than 1 opens the server-failure box and returns. btnGoLevelUp stays
        // hidden, so the box's lobby button is the only way forward.
        if (result != 1)
        {
            ServerReceiveFaile(www.text, false);
            return;
        }
    
        string IsMissionClear = JsonUtil.GetSafeString(serverResult, "IsSuccess");
        // On IsSuccess "Y" the mission row is marked complete and stores the rank holder's
        // nickname. Note that rank is filled from the PointShot field of rank_info.
        if (IsMissionClear == "Y") 
        {
            missionInfo.Complete = true;
            JsonData missionResultInfo = JsonUtil.GetSafeJsonObj(serverResult, "rank_info");
            missionInfo.rankName = JsonUtil.GetSafeString(missionResultInfo, "NickName");
            missionInfo.rank = JsonUtil.GetSafeInt32(missionResultInfo, "PointShot");
        }

        // On world-boss stages, boss_mission_info is a list with one entry per world. Known worlds
        // get their cooldown (reply value × 60, e.g. 5 becomes 300) and last difficulty updated.
        // Unknown worlds get a new BossMission added, and the dictionary is created first if it is
        // null.
        if (Singleton<StaticObject>.Instance.isWorldBossStage)
        {
            JsonData bossmissioninfo = JsonUtil.GetSafeJsonObj(serverResult, "boss_mission_info");
            for (int i = 0; i < bossmissioninfo.Count; i++)
            {
                int nWorldID = JsonUtil.GetSafeInt32(bossmissioninfo[i], "WorldSN");

                if (Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList != null &&
                    Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList.ContainsKey(nWorldID) == true)
                {
                    Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList[nWorldID].BossMissionCoolTime = JsonUtil.GetSafeInt32(bossmissioninfo[i], "BossMissionCooltime") * 60;
                    Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList[nWorldID].LastBossMissionDifficult = JsonUtil.GetSafeInt32(bossmissioninfo[i], "LastBossMissionDifficult");
                }
                else
                {
                    MissionTableManager.BossMission bossmission = new MissionTableManager.BossMission();
                    bossmission.WorldSN = nWorldID;
                    bossmission.MissionSN = JsonUtil.GetSafeInt32(bossmissioninfo[i], "MissionSN");
                    bossmission.LastBossMissionDifficult = JsonUtil.GetSafeInt32(bossmissioninfo[i], "LastBossMissionDifficult");
                    bossmission.BossMissionCoolTime = JsonUtil.GetSafeInt32(bossmissioninfo[i], "BossMissionCooltime") * 60;

                    if (Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList == null)
                    {
                        Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList = new Dictionary<int, MissionTableManager.BossMission>();
                    }

                    Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList.Add(nWorldID, bossmission);
                }
            }
        }

        // The level-up button appears only after the steps above, so ActiveLevelUp, its click
        // handler, reads the serverResult set here.
        btnGoLevelUp.SetActive(true);
    }

    void GameResultFail(WWW www) 
    {
        // A transport-level failure; bFail = true selects the unstable-network text.
        ServerReceiveFaile(www.text, true);
    }

    /// <summary>
    /// Animates the player's gauge from the stored fraction to the reply's fraction, then stores
    /// the reply's values. Example at the same level: stored 30/100 and reply 80/100 animate the
    /// bar from 0.3 to 0.8. playerUserInfo must already be set, which ActiveLevelUp does first.
    /// </summary>
    void Loading_UserInfo(JsonData jdata)
    {
        if (jdata == null)
        {
            return;
        }

        int IsLevelUp = JsonUtil.GetSafeInt32(jdata, "IsLevelUp");
        int updateLevel = JsonUtil.GetSafeInt32(jdata, "Level");
        int curExpPerLevel = JsonUtil.GetSafeInt32(jdata, "CurExpPerLevel");
        int totalExpPerLevel = JsonUtil.GetSafeInt32(jdata, "TotalExpPerLevel");

        float resultExp = (float)curExpPerLevel / (float)totalExpPerLevel;
        float nowExp = (float)playerUserInfo.CurExpPerLevel / (float)playerUserInfo.TotalExpPerLevel;

        // The old level and fractions are passed by value, so overwriting playerUserInfo right
        // after starting the coroutine does not change the animation.
        StartCoroutine(UpdateLvExp(nowExp, resultExp, IsLevelUp, playerUserInfo.Level, updateLevel, uiGage, uiExp, uilevel, uiLvUpAni));

        playerUserInfo.Level = updateLevel;
        playerUserInfo.CurExpPerLevel = curExpPerLevel;
        playerUserInfo.TotalExpPerLevel = totalExpPerLevel;

        uiName.text = Singleton<StaticObject>.Instance.m_AppMainInfo.m_NickName;

    }

    /// <summary>
    /// For each reply entry the character is found in the inventory by serial. Entries without a
    /// match leave their slot hidden, and slots are not compacted: the third entry always uses the
    /// third slot.
    /// </summary>
    void Loading_CharacterInfo(JsonData jdata)
    {
        if (jdata == null)
        {
            return;
        }

        for (int i = 0; i < jdata.Count; i++)
        {
            JsonData tmpD = jdata[i];

            int CharacterListSN = JsonUtil.GetSafeInt32(tmpD, "CharacterListSN");
            int IsLevelUp = JsonUtil.GetSafeInt32(tmpD, "IsLevelUp");
            int Level = JsonUtil.GetSafeInt32(tmpD, "Level");
            int CurExpPerLevel = JsonUtil.GetSafeInt32(tmpD, "CurExpPerLevel");
            int TotalExpPerLevel = JsonUtil.GetSafeInt32(tmpD, "TotalExpPerLevel");

            int MaxHP = JsonUtil.GetSafeInt32(tmpD, "HP");
            float Power = JsonUtil.GetSafeFloat(tmpD, "Power");
            float ReloadBulletDelay = JsonUtil.GetSafeFloat(tmpD, "ReloadBulletDelay");
            int MaxBullet = JsonUtil.GetSafeInt32(tmpD, "MaxBullet");
            float ChargeSpeed = JsonUtil.GetSafeFloat(tmpD, "ChargeSpeed");
            int Duration = JsonUtil.GetSafeInt32(tmpD, "Duration");

            // The new fraction defaults to 1.0 (a full bar) when the total is 0 or less. Example:
            // 0/0 gives 1.0, while 25/50 gives 0.5.
            float nowExpPer = 1.0f;
            if (TotalExpPerLevel > 0.0f)
            {
                nowExpPer = (float)CurExpPerLevel / (float)TotalExpPerLevel;       
            }


            GogCharacterInfo gogCharacter = Singleton<GogCharacterInven>.Instance.GetCharacter(CharacterListSN);

            if (gogCharacter != null)
            {
                characters[i].SetActive(true);

                UISprite uiGage =       characters[i].transform.Find("2_Gage").Find("2_Gage_Exp").GetComponent<UISprite>();
                UILabel uiExp =         characters[i].transform.Find("Info").Find("Exp").GetComponent<UILabel>();
                UILabel uilevel =       characters[i].transform.Find("Info").Find("Lv").GetComponent<UILabel>();
                
                // The old fraction comes from the inventory data before it is overwritten below.
                // The local names are swapped, but the call still passes (old, new) in the same
                // order as Loading_UserInfo.
                float resultExp = (float)gogCharacter.m_CharacterUpdateData.CurExpPerLevel / (float)gogCharacter.m_CharacterUpdateData.TotalExpPerLevel;
                GameObject lvUpAniObj = characters[i].transform.Find("0_Icon_Character/Sprite_LevelUp").gameObject;

                StartCoroutine(UpdateLvExp(resultExp, nowExpPer, IsLevelUp, gogCharacter.m_CharacterUpdateData.Level, Level, uiGage, uiExp, uilevel, lvUpAniObj));

                GlobalUtils.SetCharSprite(characters[i].transform.Find("0_Icon_Character").GetComponent<UISprite>(),
                    gogCharacter.m_GogCharacterBase.CharacterType,
                    gogCharacter.m_GogCharacterBase.FileName,
                    gogCharacter.m_GogCharacterBase.Star);
 
                characters[i].transform.Find("Info").Find("Name").GetComponent<UILabel>().text = gogCharacter.m_GogCharacterBase.Name;

                GlobalUtils.MakeStar(characters[i].transform.Find("Info").Find("Star_Pos"), characters[i].transform.Find("Info").Find("Star").gameObject, gogCharacter.m_GogCharacterBase.Star);


                // After the animation starts, the inventory's level, experience and level-based
                // stats are replaced with the reply's values. Power is cast to int, so 12.7
                // becomes 12.
                gogCharacter.m_CharacterUpdateData.Level = Level;
                gogCharacter.m_CharacterUpdateData.CurExpPerLevel = CurExpPerLevel;
                gogCharacter.m_CharacterUpdateData.TotalExpPerLevel = TotalExpPerLevel;
              
                gogCharacter.m_GogLevelUpdateData.MaxHP = MaxHP;
                gogCharacter.m_GogLevelUpdateData.Power = (int)Power;
                gogCharacter.m_GogLevelUpdateData.ReloadBulletDelay = ReloadBulletDelay;
                gogCharacter.m_GogLevelUpdateData.MaxBullet = MaxBullet;
                gogCharacter.m_GogLevelUpdateData.ChargeSpeed = ChargeSpeed;
                gogCharacter.m_GogLevelUpdateData.Duration = Duration;
            }
        }
    }

    /// <summary>
    /// Advances the gauge by 0.005 per frame until the level equals updateLv and the fraction
    /// reaches resultExp. Example: 0.3 to 0.8 at the same level takes 100 frames. With isLvUp == 1,
    /// reaching 1.0 wraps to 0, bumps the shown level and plays the level-up sprite animation;
    /// level 4 at 0.9 to level 5 at 0.2 wraps after about 20 frames and stops about 40 frames
    /// later.
    /// </summary>
    IEnumerator UpdateLvExp(float nowExp, float resultExp, int isLvUp, 
        int nowLv, int updateLv, UISprite spr, UILabel Exp, UILabel Lv, GameObject lvUpAni)
    {
        spr.fillAmount = nowExp;
        Exp.text = string.Format("{0}%" ,(int)(nowExp * 100));
        Lv.text = "Lv. " + nowLv.ToString();

        yield return new WaitForSeconds(0.01f);

        while(true)
        {
            nowExp += 0.005f;

            yield return null;

            // The stop test comes before the wrap test. A gauge already at the target level
            // therefore stops at the target and cannot wrap past it.
            if (nowLv == updateLv && nowExp >= resultExp)
            {
                spr.fillAmount = resultExp;
                Exp.text = string.Format("{0}%", (int)(resultExp * 100));
                break;
            }

            if (isLvUp == 1 && nowExp >= 1.0f)
            {
                nowExp = 0.0f;
                nowLv++;
                Lv.text = "Lv. " + nowLv.ToString();
                lvUpAni.GetComponent<UISprite>().enabled = true;
                lvUpAni.GetComponent<Animation>().Play();
            }

            spr.fillAmount = nowExp;
            Exp.text = string.Format("{0}%", (int)(nowExp * 100));
        }
    }

    /// <summary>
    /// Applies the mission reward reply and returns whether an item type (G, S, A or T) came back.
    /// The run's coins and boss coins are added to the owner before the type is checked. A null
    /// reply returns false with nothing added, and N or an unknown type returns false with
    /// resultBonusType left as it was.
    /// </summary>
    bool Loading_RewardItemInfo(JsonData jdata)
    {
        if (jdata == null)
        {
            return false;
        }

        Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += Singleton<StaticObject>.Instance.coinScore;
        Singleton<UserManager>.Instance.mOwnerExInfo.SilverCoin += Singleton<StaticObject>.Instance.bossCoinCount;

        bool IsItem = false;
        // The T case below is handled too. It combines gold, soul and accessary in one reward.
        string rewardItemType = JsonUtil.GetSafeString(jdata, "reward_item_type"); // N G S A
        int rewardGoldValue = JsonUtil.GetSafeInt32(jdata, "reward_gold_value");

        switch (rewardItemType)
        {
            case "N":
                break;
            // Gold adds reward_gold_value directly to GameMoney. For S and A the bonus type is set
            // inside LoadJsonSoul and LoadJsonAcc.
            case "G":
                IsItem = true;
                Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += rewardGoldValue;
                resultBonusType = HUIRoulette.MissionResultBonusType.GOLD;
                break;
            case "S":
                IsItem = true;
                JsonData soulInfo = JsonUtil.GetSafeJsonObj(jdata, "soul_info");
                LoadJsonSoul(soulInfo);
                break;
            case "A":
                IsItem = true;
                JsonData accInfo = JsonUtil.GetSafeJsonObj(jdata, "accessary_info");
                LoadJsonAcc(accInfo);
                break;
            case "T":
                IsItem = true;
                Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += rewardGoldValue;
                JsonData soulInfoA = JsonUtil.GetSafeJsonObj(jdata, "soul_info");
                LoadJsonSoul(soulInfoA);
                JsonData accInfoA = JsonUtil.GetSafeJsonObj(jdata, "accessary_info");
                LoadJsonAcc(accInfoA);
                // The soul and accessary loaders above have each set resultBonusType, and this
                // line replaces their value with ALL.
                resultBonusType = HUIRoulette.MissionResultBonusType.ALL;
                break;
        }

        // Level-up rewards are read even when no item came back. They go through UserManager's
        // modify helpers instead of direct field adds.
        JsonData levelupReward = JsonUtil.GetSafeJsonObj(jdata, "levelup_reward_info");
        int rewardGold = JsonUtil.GetSafeInt32(levelupReward, "RewardGold");
        int rewardCash = JsonUtil.GetSafeInt32(levelupReward, "RewardCash");

        Singleton<UserManager>.Instance.ModifyGameCash(rewardCash);
        Singleton<UserManager>.Instance.ModifyGameMoney(rewardGold);

        return IsItem;
    }

    /// <summary>
    /// Adds the reply's soul to the inventory and maps it to a roulette category. A SoulSN equal to
    /// the row's RewardSoul1 gives SOUL_1, RewardSoul2 gives SOUL_2, and anything else, or a null
    /// row, gives TYPE_COUNT. It returns the SoulSN so callers can look up its icon.
    /// </summary>
    int LoadJsonSoul(JsonData soulInfo)
    {
        SoulInfo sinfo = new SoulInfo();
        sinfo.ListSN = JsonUtil.GetSafeInt32(soulInfo, "ListSN");
        sinfo.SoulSN = JsonUtil.GetSafeInt32(soulInfo, "SoulSN");
        sinfo.Name = JsonUtil.GetSafeString(soulInfo, "Name");
        sinfo.FileName = JsonUtil.GetSafeString(soulInfo, "FileName");
        sinfo.Star = JsonUtil.GetSafeInt32(soulInfo, "Star");
        sinfo.EvolutionType = JsonUtil.GetSafeInt32(soulInfo, "EvolutionType");

        Singleton<GogCharacterInven>.Instance.AddSoul(sinfo);

        if (missionInfo != null)
        {
            if (missionInfo.RewardSoul1 == sinfo.SoulSN)
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.SOUL_1;
            }
            else if (missionInfo.RewardSoul2 == sinfo.SoulSN)
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.SOUL_2;
            }
            else
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.TYPE_COUNT;
            }
        }
        else
        {
            resultBonusType = HUIRoulette.MissionResultBonusType.TYPE_COUNT;
        }

        return sinfo.SoulSN;
    }

    /// <summary>
    /// Accessary counterpart of LoadJsonSoul, matching against RewardAccessary1 and
    /// RewardAccessary2 for ITEM_1 and ITEM_2. IsEquip is true only for the string "Y".
    /// </summary>
    int LoadJsonAcc(JsonData accInfo)
    {
        AccessaryInfo ainfo = new AccessaryInfo();
        ainfo.ListSN = JsonUtil.GetSafeInt32(accInfo, "AccessaryListSN");
        ainfo.AccessarySN = JsonUtil.GetSafeInt32(accInfo, "AccessarySN");
        ainfo.IsEquip = (JsonUtil.GetSafeString(accInfo, "IsEquip") == "Y") ? true : false;
        ainfo.Exp = JsonUtil.GetSafeInt32(accInfo, "Exp");
        ainfo.EnchantLevel = JsonUtil.GetSafeInt32(accInfo, "EnchantLevel");

        Singleton<GogCharacterInven>.Instance.AddAccessary(ainfo);

        if (missionInfo != null)
        {
            GlobalUtils.DebugLog("missionInfo.RewardAccessary1 : " + missionInfo.RewardAccessary1 
                + "/ missionInfo.RewardAccessary2 : " + missionInfo.RewardAccessary2);

            if (missionInfo.RewardAccessary1 == ainfo.AccessarySN)
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.ITEM_1;
            }
            else if (missionInfo.RewardAccessary2 == ainfo.AccessarySN)
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.ITEM_2;
            }
            else
            {
                resultBonusType = HUIRoulette.MissionResultBonusType.TYPE_COUNT;
            }
        }
        else
        {
            resultBonusType = HUIRoulette.MissionResultBonusType.TYPE_COUNT;
        }

        return ainfo.AccessarySN;
    }

    /// <summary>
    /// Switches to the level-up panel and applies the stored reply. The order matters:
    /// playerUserInfo is fetched before Loading_UserInfo reads it, and the reward is loaded before
    /// the button choice because it sets resultBonusType.
    /// </summary>
    public void ActiveLevelUp()
    {
        Result.SetActive(false);
        btnGoLevelUp.SetActive(false);
        LevelUp.SetActive(true);

        goldCoinCount.text = Singleton<StaticObject>.Instance.coinScore.ToString();
        bossCoinCount.text = Singleton<StaticObject>.Instance.bossCoinCount.ToString();

        playerUserInfo = Singleton<UserManager>.Instance.GetMyUserInfo();

        string authCode = string.Empty;
        // In the tutorial the current auth code is kept. Otherwise the reply's UserAuthCode
        // replaces it, and later requests put this code into their URLs.
        if (TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION)
        {
            authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        }
        else
        {
            authCode = JsonUtil.GetSafeString(serverResult, "UserAuthCode");
        }
        Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode = authCode;

        JsonData userinfo = JsonUtil.GetSafeJsonObj(serverResult, "UserInfo");
        Loading_UserInfo(userinfo);
        
        JsonData character = JsonUtil.GetSafeJsonObj(serverResult, "CharacterInfo");
        Loading_CharacterInfo(character);
        JsonData reward_item = JsonUtil.GetSafeJsonObj(serverResult, "RewardInfo");
        bool bRewardItem = Loading_RewardItemInfo(reward_item);

        // The roulette button is shown only when an item came back and it maps to a roulette
        // category. Example: a soul matching RewardSoul2 gives SOUL_2 and the roulette; a soul
        // matching neither gives TYPE_COUNT and the lobby button.
        if (bRewardItem == true && resultBonusType != HUIRoulette.MissionResultBonusType.TYPE_COUNT)
        {
            btnGoLobbyLvUp.SetActive(false);
            btnGoRoulette.SetActive(true);
        }
        else
        {
            btnGoRoulette.SetActive(false);
            btnGoLobbyLvUp.SetActive(true);
        }
    }

    public void ClickToLobbyFromGame()
    {
        Singleton<StaticObject>.Instance.ClickToLobbyFromGame();
    }

    /// <summary>
    /// A T reward (ALL) skips spinning and goes straight to the reward panel. Otherwise the
    /// roulette prefab is instantiated under ResultPop, this UI is hidden, and the roulette gets
    /// the mission row, the bonus type and a close callback that returns to the lobby.
    /// </summary>
    void ClickToRoulette()
    {
        if (resultBonusType == HUIRoulette.MissionResultBonusType.ALL)
        {
            ClickToNoSpinRoulette();
        }
        else
        {
            GameObject rootRoulette = GlobalUtils.CreateInstObject("Prefab/UI_renewal/UI_GameRoulette_Renewal", "UI_GameRoulette", GameObject.Find("ResultPop").transform) as GameObject;
            UIRoot.SetActive(false);

            if (TutorialManager.Instance != null && TutorialManager.Instance.tutoProgress == TutorialManager.TUTO_PROCESS._MISSION)
            {
                // In the tutorial the mission row is overwritten with fixed values before being
                // handed to the roulette: RewardGold 222, not complete, empty rank name and rank
                // 0.
                missionInfo.RewardGold = 222; missionInfo.Complete = false; missionInfo.rankName = string.Empty; missionInfo.rank = 0;
            }

            HUIRoulette script = rootRoulette.GetComponent<HUIRoulette>();
            script.BeginRoulette_MissionResult(missionInfo, resultBonusType, OnCloseRouletteCallback);
        }
    }

    /// <summary>
    /// Shows the reward panel. For INFINITY it reads money and item rewards from serverResult,
    /// which on this page holds the reply's reward_info. For WORLDBOSS it shows the row's first
    /// rewards. On a MISSION page neither branch runs, so only the panels switch.
    /// </summary>
    void ClickToNoSpinRoulette()
    {
        Result.SetActive(false);
        LevelUp.SetActive(false);
        Reward.SetActive(true);

        if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.INFINITY)
        {
            string rewardType = JsonUtil.GetSafeString(serverResult, "RewardMoneyType");
            int rewardValue = JsonUtil.GetSafeInt32(serverResult, "RewardMoneyValue");
            string rewardItemType = JsonUtil.GetSafeString(serverResult, "RewardItemType");

            // G, C and B add the money to GameMoney, CashMoney or BioCoin respectively. All three
            // share the Icon_Gold slot and differ only in the sprite.
            if (rewardType == "G")
            {
                Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += rewardValue;
                RewardGold(rewardValue);
            }
            else if (rewardType == "C")
            {
                Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney += rewardValue;
                RewardCahs(rewardValue);
            }
            else if (rewardType == "B")
            {
                Singleton<UserManager>.Instance.mOwnerExInfo.BioCoin += rewardValue;
                RewardBioCoin(rewardValue);
            }

            // Item types A and S also go into the inventory through the loaders, whose returned
            // serial selects the icon.
            if (rewardItemType == "A")
            {
                JsonData accInfo = JsonUtil.GetSafeJsonObj(serverResult, "accessary_info");
                RewardAcc(LoadJsonAcc(accInfo));
            }
            else if (rewardItemType == "S")
            {
                JsonData soulInfo = JsonUtil.GetSafeJsonObj(serverResult, "soul_info");
                RewardSoul(LoadJsonSoul(soulInfo));
            }

            StartCoroutine(IconPop(rewardValue, rewardItemType));
        }
        else if (Singleton<StaticObject>.Instance.gamePage == StaticObject.GAME_PAGE.WORLDBOSS)
        {
            // World boss shows the row's RewardGold, RewardAccessary1 and RewardSoul1. It passes
            // "T" so that IconPop reveals all three icons.
            RewardGold(missionInfo.RewardGold);
            RewardAcc(missionInfo.RewardAccessary1);
            RewardSoul(missionInfo.RewardSoul1);
            StartCoroutine(IconPop(1, "T"));
        }
    }

    /// <summary>
    /// Hides the three reward icons, then reveals them one at a time with 0.3 s pauses and a sound.
    /// T reveals soul, accessary and gold, taking 0.9 s. Otherwise gold appears only for a positive
    /// amount, followed by the soul or accessary. Example: 500 with "A" shows gold at 0.3 s and the
    /// accessary at 0.6 s.
    /// </summary>
    IEnumerator IconPop(int moneyValue, string itemType)
    {
        GameObject iconSoul = Reward.transform.Find("Icon_Soul1").gameObject;
        GameObject iconAcc = Reward.transform.Find("Icon_Acc1").gameObject;
        GameObject iconGold = Reward.transform.Find("Icon_Gold").gameObject;

        iconSoul.SetActive(false);
        iconAcc.SetActive(false);
        iconGold.SetActive(false);

        if ("T" == itemType)
        {
            yield return new WaitForSeconds(0.3f);
            EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
            iconSoul.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
            iconAcc.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
            iconGold.SetActive(true);
        }
        else
        {
            if (moneyValue > 0)
            {
                yield return new WaitForSeconds(0.3f);
                EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
                iconGold.SetActive(true);
            }

            if ("S" == itemType)
            {
                yield return new WaitForSeconds(0.3f);
                EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
                iconSoul.SetActive(true);
            }
            else if ("A" == itemType)
            {
                yield return new WaitForSeconds(0.3f);
                EasyFind<SoundManager>.instance.PlaySfx(SOUNDIDX.AC_HANDGUN, false);
                iconAcc.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Gold, cash and bio coin share the Icon_Gold slot; only the sprite name differs. "{0:#,0}"
    /// groups thousands, so 12345 shows as 12,345, with the separator depending on the current
    /// culture.
    /// </summary>
    void RewardGold(int value)
    {
        Reward.transform.Find("Icon_Gold/Sprite").GetComponent<UISprite>().spriteName = "gIcon_00";
        Reward.transform.Find("Icon_Gold/Label").GetComponent<UILabel>().text = string.Format("{0:#,0}", value);
    }

    void RewardCahs(int value)
    {
        Reward.transform.Find("Icon_Gold/Sprite").GetComponent<UISprite>().spriteName = "diaIcon_00";
        Reward.transform.Find("Icon_Gold/Label").GetComponent<UILabel>().text = string.Format("{0:#,0}", value);
    }

    void RewardBioCoin(int value)
    {
        Reward.transform.Find("Icon_Gold/Sprite").GetComponent<UISprite>().spriteName = "war_infinityIcon_00";
        Reward.transform.Find("Icon_Gold/Label").GetComponent<UILabel>().text = string.Format("{0:#,0}", value);
    }

    /// <summary>
    /// Looks up the accessary's table entry by serial to set the icon sprite and star count.
    /// </summary>
    void RewardAcc(int sn)
    {
        UISprite accSprite = Reward.transform.Find("Icon_Acc1").GetComponent<UISprite>();
        UILabel accLabel = Reward.transform.Find("Icon_Acc1/Star/Count").GetComponent<UILabel>();

        AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(sn);
        GlobalUtils.SetAccessarySprite(accSprite, info.File);
        accLabel.text = info.Star.ToString();
    }

    /// <summary>
    /// Soul counterpart of RewardAcc, using the soul table.
    /// </summary>
    void RewardSoul(int sn)
    {
        UISprite soulSprite = Reward.transform.Find("Icon_Soul1").GetComponent<UISprite>();
        UILabel soulLabel = Reward.transform.Find("Icon_Soul1/Star/Count").GetComponent<UILabel>();

        SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(sn);
        GlobalUtils.SetSoulSprite(soulSprite, info.FileName);
        soulLabel.text = info.Star.ToString();
    }

    /// <summary>
    /// Handed to the roulette as its close callback; it returns to the lobby.
    /// </summary>
    private void OnCloseRouletteCallback()
    {
        Singleton<StaticObject>.Instance.ClickToLobbyFromGame();
    }

    #region Infinity
    /*
        ●@param1@Head:szGameResultCode
        @param2@Detail 
            nMissionSN : 미션 번호
            szGameExecCode : 게임 실행 번호
            nKillScore : 킬 점수
            nComboScore : 콤보 점수
            nPointShotScore : 걸러내기 점수
            nTimeScore : 시간 점수
            nTotalScore : 총 점수
     */
    void AskGameResult_Infinity(int totalCount)
    {
        // Posts to the infinity endpoint. Unlike AskGameResult it also sends the infinity mission
        // serial and the combo score, and nTimeScore again sends the raw StaticObject.timeScore.
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/infinite/infiniteresult/" +
            userSN + "/" + authCode);

        msg.AddKeyValue("nMissionSN", Singleton<StaticObject>.Instance.InfinityMission.MissionSN);
        msg.AddKeyValue("szGameExecCode", Singleton<StaticObject>.Instance.gameExecCode);
        msg.AddKeyValue("nKillScore", Singleton<StaticObject>.Instance.killScore);
        msg.AddKeyValue("nComboScore", Singleton<StaticObject>.Instance.comboScore);
        msg.AddKeyValue("nPointShotScore", Singleton<StaticObject>.Instance.pointShotScore);
        msg.AddKeyValue("nTimeScore", Singleton<StaticObject>.Instance.timeScore);
        msg.AddKeyValue("nTotalScore", totalCount);
        msg.SetCallbackInfo(this.gameObject, "GameResultAskOK_Infinity", "GameResultFail_Infinity");

        GOGNetwork go = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        go.Send(msg, GOGNetwork.WebMessageType.POST);
    }
    /// <summary>
    /// Unlike the mission handler, this one stores the reply's auth code directly. btnGoLevelUp is
    /// never shown on this page; the flow goes from the result panel either to the reward panel or
    /// to the lobby.
    /// </summary>
    void GameResultAskOK_Infinity(WWW www)
    {
        JsonData root = JsonMapper.ToObject(www.text);

        int result = JsonUtil.GetSafeInt32(root, "result");
        if (result != 1)
        {
            ServerReceiveFaile(www.text, false);
            return;
        }

        string authCode = JsonUtil.GetSafeString(root, "UserAuthCode");
        Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode = authCode;

        int nMissionSN = JsonUtil.GetSafeInt32(root, "MissionSN");
        string IsMissionClear = JsonUtil.GetSafeString(root, "IsClear");

        // On IsClear "Y" the infinity mission is marked clear in its table and only reward_info is
        // kept in serverResult for ClickToNoSpinRoulette. The reward button is shown; otherwise
        // the lobby button is shown.
        if (IsMissionClear.CompareTo("Y") == 0)
        {
            Singleton<Tablesmanager>.Instance.m_InfinityTableManager.InfinityMissionClear(Singleton<StaticObject>.Instance.InfinityMission.MissionSN);
            serverResult = JsonUtil.GetSafeJsonObj(root, "reward_info");
            btnGoNoSpinRoulette.SetActive(true);
        }
        else
        {
            btnGoLobby.SetActive(true);
        }


    }

    void GameResultFail_Infinity(WWW www)
    {
        ServerReceiveFaile(www.text, true);
    }

    #endregion

    #region PVP
    /// <summary>
    /// Posts the PVP outcome for this game execution code. The win flag comes from
    /// ShowResultPvpPop.
    /// </summary>
    void AskGameResult_PVP(bool isWin)
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/pvp/pvpresult/" +
            userSN + "/" + authCode);

        msg.AddKeyValue("szGameExecCode", Singleton<StaticObject>.Instance.gameExecCode);

        // szPvpResult is the base-2 string of (101 for a win or 100 for a loss) plus the user
        // serial. Example: serial 20 gives 121, "1111001", on a win and 120, "1111000", on a loss.
        int number = (isWin ? 101 : 100) + Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN;
        string strBinary = Convert.ToString(number, 2);

        msg.AddKeyValue("szPvpResult", strBinary);
        msg.SetCallbackInfo(this.gameObject, "GameResultAskOK_PVP", "GameResultFail_PVP");

        GOGNetwork go = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        go.Send(msg, GOGNetwork.WebMessageType.POST);
    }

    /// <summary>
    /// After refreshing the auth code, a non-zero score change is animated. A zero change shows the
    /// lobby button at once.
    /// </summary>
    void GameResultAskOK_PVP(WWW www)
    {
        JsonData root = JsonMapper.ToObject(www.text);

        int result = JsonUtil.GetSafeInt32(root, "result");
        if (result != 1)
        {
            ServerReceiveFaile(www.text, false);
            return;
        }

        string authCode = JsonUtil.GetSafeString(root, "UserAuthCode");
        Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode = authCode;

        JsonData pvpResult = JsonUtil.GetSafeJsonObj(root, "pvp_result");
        int PvpResult = JsonUtil.GetSafeInt32(pvpResult, "PvpResult");
        int Score = JsonUtil.GetSafeInt32(pvpResult, "Score");
        int PvpResultScore = JsonUtil.GetSafeInt32(pvpResult, "PvpResultScore");

        if (PvpResultScore != 0)
        {
            StartCoroutine(UpdateScore(PvpResult, Score, PvpResultScore));
        }
        else
        {
            btnGoLobby.SetActive(true);
        }
    }

    void GameResultFail_PVP(WWW www)
    {
        ServerReceiveFaile(www.text, true);
    }

    /// <summary>
    /// Sets the change label, starts the total at score − pvpScore and steps it by addValue every
    /// 0.1 s until it equals score. Example: a win with score 1050 and pvpScore 30 starts at 1020
    /// and takes 30 steps, 3 s. A loss with score 970 and pvpScore −30 shows "(-30)", starts at
    /// 1000 and counts down. A result other than 0 or 1 leaves the change label as it was and
    /// counts up by 1.
    /// </summary>
    IEnumerator UpdateScore(int result, int score, int pvpScore)
    {
        int addValue = 1;
        int startScore = 0;

        if (result == 1)
        {
            GameScoreLabel.color = Color.green;
            GameScoreLabel.text = "(+" + pvpScore + ")";
        }
        else if (result == 0)
        {
            GameScoreLabel.color = Color.red;
            GameScoreLabel.text = "(" + pvpScore + ")";
            addValue = -1;
        }

        startScore = score - pvpScore;
        TotalScoreLabel.text = startScore.ToString();

        GameScoreLabel.gameObject.SetActive(true);
        TotalScoreLabel.gameObject.SetActive(true);

        while (startScore != score)
        {
            yield return new WaitForSeconds(0.1f);
            startScore += addValue;
            TotalScoreLabel.text = startScore.ToString();
        }

        // The lobby button appears only after the count reaches the final score.
        btnGoLobby.SetActive(true);
    }
    #endregion


    #region BossRaid
    /// <summary>
    /// Asks the server for the raid outcome. The three raid party slots are marked empty as soon as
    /// the request is sent, before any reply arrives.
    /// </summary>
    void AskGameResult_BossRaid()
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/bossraid/bossraidresultstatus/" +
            userSN + "/" + authCode);

        msg.AddKeyValue("szRaidExecCode", Singleton<StaticObject>.Instance.gameExecCode);
        msg.SetCallbackInfo(this.gameObject, "GameResultAskOK_BossRaid", "GameResultFail_BossRaid");

        GOGNetwork go = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        go.Send(msg, GOGNetwork.WebMessageType.POST);

        for (int i = 0; i < 3; i++)
        {
            Singleton<StaticObject>.Instance.raidMember[i].isEmpty = true;
        }
    }

    /// <summary>
    /// A reply with Success 1 shows the win background and fills one ranking slot per party member,
    /// then sends a second request for this player's own reward. Any other value shows the lost
    /// background and the lobby button.
    /// </summary>
    void GameResultAskOK_BossRaid(WWW www)
    {
        JsonData root = JsonMapper.ToObject(www.text);

        int result = JsonUtil.GetSafeInt32(root, "result");
        if (result != 1)
        {
            ServerReceiveFaile(www.text, false);
            return;
        }

        int RaidResult = JsonUtil.GetSafeInt32(root, "RaidResult");
        int IsSuccess = JsonUtil.GetSafeInt32(root, "Success");

        if (IsSuccess == 1)
        {
            Transform ptr = UIRoot.transform.Find("Sprite_BG_Win");
            ptr.gameObject.SetActive(true);

            JsonData Members = JsonUtil.GetSafeJsonObj(root, "party_members");
            // Without a party list the win screen shows only the lobby button, and no reward
            // request is made.
            if (Members == null)
            {
                btnGoLobby.SetActive(true);
                return;
            }

            for (int i = 0; i < Members.Count; i++)
            {
                JsonData tmpD = Members[i];

                int UserSN = JsonUtil.GetSafeInt32(tmpD, "UserSN");
                string NickName = JsonUtil.GetSafeString(tmpD, "NickName");
                int Star = JsonUtil.GetSafeInt32(tmpD, "Star");
                int EvolutionType = JsonUtil.GetSafeInt32(tmpD, "EvolutionType");
                int Ranking = JsonUtil.GetSafeInt32(tmpD, "Ranking");

                JsonData reward = JsonUtil.GetSafeJsonObj(tmpD, "reward_info");

                string RewardItemType = JsonUtil.GetSafeString(reward, "RewardItemType");
                int RewardItemSN = JsonUtil.GetSafeInt32(reward, "RewardItemSN");

                SetResultRanking(UserSN, Ranking, NickName, EvolutionType, Star, RewardItemType, RewardItemSN, ptr);
            }

            AskBossRaidReward();
        }
        else
        {
            UIRoot.transform.Find("Sprite_BG_Lost").gameObject.SetActive(true);
            btnGoLobby.SetActive(true);
        }
    }

    void GameResultFail_BossRaid(WWW www)
    {
        ServerReceiveFaile(www.text, true);
    }

    /// <summary>
    /// Fills the Ranking{n} slot for one party member; a rank with no matching slot skips that
    /// member. Any reward type other than A or S shows the lobby button. With A or S the button
    /// waits for the reward reply.
    /// </summary>
    void SetResultRanking(int UserSN, int Ranking, string NickName, int EvolutionType, int star, string RewardItemType, int RewardItemSN, Transform ptr)
    {
        Transform target = ptr.Find("Ranking" + Ranking.ToString());
        if (null == target)
            return;

        target.gameObject.SetActive(true);
        target.Find("Name").GetComponent<UILabel>().text = NickName;

        GogCharacterBase gogChBase = Singleton<GogCharacterInven>.Instance.GetCharacterBaseOfEvolTypeDef(EvolutionType, star);
        if (gogChBase != null)
        {
            // The star level passed to the sprite is the last character of the base FileName
            // parsed as an int; a name ending in "3" gives 3. A name that does not end in a digit
            // makes int.Parse throw.
            int starLv = int.Parse(string.Format("{0}", gogChBase.FileName[gogChBase.FileName.Length - 1]));

            GlobalUtils.SetCharSprite(target.Find("Character").GetComponent<UISprite>(), gogChBase.FileName, starLv);
        }

        if ("A" == RewardItemType)
        {
            target.Find("Reward_A").gameObject.SetActive(true);
            AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(RewardItemSN);
            GlobalUtils.SetAccessarySprite(target.Find("Reward_A").GetComponent<UISprite>(), info.File);
        }
        else if ("S" == RewardItemType)
        {
            target.Find("Reward_S").gameObject.SetActive(true);

            SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(RewardItemSN);
            GlobalUtils.SetSoulSprite(target.Find("Reward_S").GetComponent<UISprite>(), info.FileName);
        }
        else
        {
            btnGoLobby.SetActive(true);
        }
    }

    /// <summary>
    /// Separate reward endpoint for the same raid execution code. The callback strings must match
    /// the "Reawrd" method names below exactly.
    /// </summary>
    void AskBossRaidReward()
    {
        GOGWebMsg msg = new GOGWebMsg();
        string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
        string authCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
        msg.SetUrl(GlobalUtils.SER_URL() + "GOG/bossraid/bossraidreward/" +
            userSN + "/" + authCode);

        msg.AddKeyValue("szRaidExecCode", Singleton<StaticObject>.Instance.gameExecCode);
        msg.SetCallbackInfo(this.gameObject, "GameResultAskOK_BossRaidReawrd", "GameResultFail_BossRaidReawrd");

        GOGNetwork go = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
        go.Send(msg, GOGNetwork.WebMessageType.POST);
    }

    /// <summary>
    /// Handles the raid reward reply. Unlike the other handlers it shows the lobby button even
    /// after a failed result, next to the error box.
    /// </summary>
    void GameResultAskOK_BossRaidReawrd(WWW www)
    {
        JsonData root = JsonMapper.ToObject(www.text);

        int result = JsonUtil.GetSafeInt32(root, "result");
        if (result != 1)
        {
            ServerReceiveFaile(www.text, false);
            btnGoLobby.SetActive(true);
            return;
        }

        JsonData rewardInfo = JsonUtil.GetSafeJsonObj(root, "reward_info");
        string rewardItemType = JsonUtil.GetSafeString(rewardInfo, "RewardItemType");

        // A and S rewards go into the inventory through the loaders; their resultBonusType side
        // effect is not read on this page.
        if (rewardItemType == "A")
        {
            JsonData accInfo = JsonUtil.GetSafeJsonObj(rewardInfo, "accessary_info");
            LoadJsonAcc(accInfo);
        }
        else if(rewardItemType == "S")
        {
            JsonData soulInfo = JsonUtil.GetSafeJsonObj(rewardInfo, "soul_info");
            LoadJsonSoul(soulInfo);
        }
        
        btnGoLobby.SetActive(true);

        // The raid mission is marked clear in the table only after a successful reward reply.
        Singleton<Tablesmanager>.Instance.m_BossRaidTableManager.RaidMissionClear(Singleton<StaticObject>.Instance.bossRaidMission.RaidSN);
    }

    void GameResultFail_BossRaidReawrd(WWW www)
    {
        ServerReceiveFaile(www.text, true);
    }
    #endregion

    /// <summary>
    /// Appends a reason to the reply text and shows it in a message box. bFail = true marks a
    /// transport failure; false marks a reply whose result was not 1. The box's button calls
    /// ClickToLobbyFromGame by name on this object, and the box is moved to the fixed position (0,
    /// −100, 101).
    /// </summary>
    private void ServerReceiveFaile(string msg, bool bFail)
    {
        if (bFail == true)
        {
            msg += "\nNetwork status is unstable.\nGo to lobby.";      
        }
        else
        {
            msg += "\nServer Response Failed.\nGo to lobby.";
        }

        Singleton<MessageBoxUI>.Instance.ShowMessgeBox(msg, this.gameObject, "ClickToLobbyFromGame");
        Singleton<MessageBoxUI>.Instance.transform.position = new Vector3(0, -100, 101); 
    }

    /// <summary>
    /// Squeezes GameUI to half width and limits the object found as "Camera" to the left half of
    /// the viewport. It then instantiates the in-game camera prefab as a child of that object.
    /// </summary>
    void SetVRCamera()
    {
        GameObject.Find("GameUI").transform.localScale = new Vector3(0.5f, 1f, 1f);
        GameObject camera = GameObject.Find("Camera");
        camera.GetComponent<Camera>().rect = new Rect(0f, 0f, 0.5f, 1f);
        GlobalUtils.CreateInstObject("Prefab/Camera/InGame/Camera", "Camera", camera.transform);
    }
}
