/*
 * Drives the world-boss icon in the lobby and the countdown until the boss can be entered. Awake
 * finds the child widgets and shows them locked. Init then picks one of three states from the
 * boss-open flag and the world's boss mission: locked, counting down, or open. While a countdown
 * runs, Update lowers the remaining seconds about once per second and refreshes the label. At zero
 * it switches the icon to its active look and lets BossUIClick pass the click on to the lobby
 * stage.
 */
using UnityEngine;
using Mathf = UnityEngine.Mathf;
public class LobbyWorldBoss : HLobbyUIBase
{
    public UILabel LabelTimer;
    public UISprite SpriteBossInfo;
    public UISprite SpriteArrow;
    public GameObject goBossLock;
    public GameObject goLabelLcok;


    UIButton BtnBossInfo;
    
    LobbyStage mStage;
    float cooltime;
    float deltaTime;
    /// <summary>
    /// Remaining cooldown in whole seconds. Init seeds it from the mission table, and Update treats
    /// the step down to 0 as the moment the boss opens.
    /// </summary>
    int timerSec = 0;
    /// <summary>
    /// Gate for BossUIClick; it is set only when the countdown reaches zero or Init finds no
    /// cooldown.
    /// </summary>
    bool bStartBoss = false;


    /// <summary>
    /// Stays non-null only while a countdown is pending. Init clears it on the
    /// open-without-cooldown paths, which also makes Update return at once.
    /// </summary>
    MissionTableManager.BossMission bossmission;



    // Use this for initialization
    void Awake()
    {
        // The child widgets are found by hierarchy path, so Init must only run after Awake has
        // filled these fields.
        LabelTimer = transform.FindChild("2_Label_Time").GetComponent<UILabel>();
        SpriteBossInfo = transform.FindChild("Boss_Icon_off").GetComponent<UISprite>();
        SpriteArrow = transform.FindChild("Boss_Icon_off/Boss_Icon_on/Sprite_Arrow").GetComponent<UISprite>();
        goBossLock = transform.FindChild("Boss_Icon_off/Sprite_Lock_BG").gameObject;
        SetButton("Boss_Icon_off/Boss_Icon_on/Sprite_Arrow", new EventDelegate.Callback(BossUIClick));
        goLabelLcok = transform.FindChild("Label_Lock").gameObject;

        // Until Init is called, the icon shows as locked: lock overlay on, arrow and timer hidden.
        goBossLock.SetActive(true);
        SpriteArrow.gameObject.SetActive(false);
        LabelTimer.gameObject.SetActive(false);
        SpriteBossInfo.spriteName = "Worldboss_off";
        SetLabelText("Label_Lock", "t_Worldboss_Enterstage_Info"); 
        SetLabelText("2_Label_Time/Label_Time_Title", "t_Worldboss_Remaintime_Info");


    }

    void Start()
    {


    }

    // Update is called once per frame 
    void Update()
    {
        if (bossmission == null)
            return;

        if(timerSec > 0)
        {
            deltaTime += Time.deltaTime;


            // Frame times add up until at least one second has passed; then exactly one second is
            // taken off the counter.
            if (deltaTime >= 1.0f)
            {
                timerSec--;
                // Hours, minutes and seconds come from integer division. For example, 3725 gives
                // 3725/60=62 and 62/60=1 hour, 62%60=2 minutes, and 3725%60=5 seconds, shown as
                // "01:02:05".
                int hour = (timerSec / 60) / 60;
                if (hour < 0) hour = 0;
                int min = (timerSec / 60) % 60;
                if (min < 0) min = 0;
                int sec = timerSec % 60;

                LabelTimer.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
                // The buffer is reset to 0 rather than reduced by one second, so any time beyond
                // one second in that frame is dropped.
                deltaTime = 0;




                // Runs once on the tick that reaches zero; after it, the timerSec > 0 check keeps
                // Update from doing any more work.
                if (timerSec == 0)
                {
                    SpriteArrow.gameObject.SetActive(true);
                    SpriteBossInfo.spriteName = "Worldboss_on";
                    if (BtnBossInfo != null)
                        BtnBossInfo.normalSprite = "Worldboss_on";
                    bStartBoss = true;

                }
            }
        }

    }

    public void BossUIClick()
    {
        


        // Clicks made before the boss opens are ignored.
        if (!bStartBoss)
            return;

        StaticObject.Instance.lobbyManager.lobbyStage.BossUIClick();
    }

    public void Init(bool bBossOpen,int worldid)
    {
        if (bBossOpen)
        {
            goBossLock.SetActive(false);
            goLabelLcok.SetActive(false);

            LabelTimer.gameObject.SetActive(true);

            // If the mission list is missing or has no entry for this world, the boss is treated
            // as open right away (the else branch below).
            if(Tablesmanager.Instance.m_MissionTableManager.m_WorldMissionBossList != null && Tablesmanager.Instance.m_MissionTableManager.m_WorldMissionBossList.ContainsKey(worldid))
            {
                bossmission = Tablesmanager.Instance.m_MissionTableManager.m_WorldMissionBossList[worldid];
                // A cooldown of zero or less also counts as already open.
                if (bossmission.BossMissionCoolTime > 0)
                {
                    // The label is filled here so it shows the full time before Update's first
                    // one-second tick.
                    timerSec = bossmission.BossMissionCoolTime;
                    int hour = (bossmission.BossMissionCoolTime / 60) / 60;
                    if (hour < 0) hour = 0;
                    int min = (bossmission.BossMissionCoolTime / 60) % 60;
                    if (min < 0) min = 0;
                    int sec = timerSec % 60;

                    LabelTimer.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);
                    SpriteBossInfo.spriteName = "Worldboss_off";
                    SpriteArrow.gameObject.SetActive(false);
                    bStartBoss = false;
                }
                else
                {
                    timerSec = 0;
                    LabelTimer.text = "00:00:00";
                    SpriteArrow.gameObject.SetActive(true);
                    SpriteBossInfo.spriteName = "Worldboss_on";
                    bossmission = null;
                    bStartBoss = true;
                }
            }
            else
            {
                timerSec = 0;
                LabelTimer.text = "00:00:00";
                SpriteArrow.gameObject.SetActive(true);
                SpriteBossInfo.spriteName = "Worldboss_on";
                bossmission = null;
                bStartBoss = true;
            }
        }
        else
        {
            // When the boss is closed, the lock overlay and lock label are shown and the click
            // gate is cleared, whatever state came before.
            goBossLock.SetActive(true);
            goLabelLcok.SetActive(true);
            SpriteArrow.gameObject.SetActive(false);
            LabelTimer.gameObject.SetActive(false);
            SpriteBossInfo.spriteName = "Worldboss_off";
            bStartBoss = false;

        }
    }
}
