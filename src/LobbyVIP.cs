/*
 * Shows the VIP panel: the current grade, point totals, points due for removal and time until
 * removal, plus a benefits page that can be browsed grade by grade. InitialSetup caches labels and
 * binds buttons once. Init fills the values from the owner's VipInfo and resets the browsed grade
 * to the user's grade. Update rewrites the removal-time label about every 30 seconds, and the next
 * and prev buttons move mCrtGrade through the VIP table.
 */
using UnityEngine;
using System;
using LitJson;

public class LobbyVIP : HLobbyUIBase
{
    public UILabel mlabelInfoRank;
    public UILabel mlabelInfoPoint;
    public UILabel mlabelInfo;
    public UILabel mlabelMyRank;
    public UILabel mlabelcooltime;

    private LobbyManager mlobbymanager = null;
    /// <summary>
    /// The grade whose benefits are shown; the buttons keep it between 1 and the VIP table's entry
    /// count.
    /// </summary>
    private int mCrtGrade = 0;
    /// <summary>
    /// Seconds counted since Update last rewrote the removal-time label.
    /// </summary>
    private float deltatime = 0;

    public override void InitialSetup(LobbyManager lobbyManager)
    {
        if (mInitialized == true)
            return;
        base.InitialSetup(lobbyManager);

        SetButton("Backgrounds", ButtonClickBack);

        Transform objTransform = null;

        objTransform = transform.FindChild("01_MyVipInfo/Labels");
        mlabelMyRank = objTransform.FindChild("3_label_Rank").GetComponent<UILabel>();
        mlabelcooltime = objTransform.FindChild("11_label_time_data").GetComponent<UILabel>();

        objTransform = transform.FindChild("02_VipReward");
        mlabelInfoPoint = objTransform.FindChild("6_label_achieving").GetComponent<UILabel>();
        mlabelInfoRank = objTransform.FindChild("4_label_rank").GetComponent<UILabel>();
        mlabelInfo = objTransform.FindChild("7_label_Info").GetComponent<UILabel>();

        SetLabelText("01_MyVipInfo/Labels/1_label_title", "t_vip_apply");
        SetLabelText("01_MyVipInfo/Labels/4_label_now_point", "t_vip_now_point");
        SetLabelText("01_MyVipInfo/Labels/6_label_delete", "t_vip_delete_point");
        SetLabelText("01_MyVipInfo/Labels/8_label_after", "t_vip_delete_after_point");
        SetLabelText("01_MyVipInfo/Labels/10_label_time", "t_vip_delete_time");
        SetLabelText("02_VipReward/3_label_benefits", "t_vip_benefits");

        SetButton("02_VipReward/1_next_btn", ButtonNextClick);
        SetButton("02_VipReward/2_prev_btn", ButtonPrevClick);
        SetButton("01_MyVipInfo/Btn_DeletePoint", ButtonClickDeletePoint);

        mlabelInfo.text = Singleton<Tablesmanager>.Instance.m_VipTableManager.GetVIPInfo(Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade);

    }

    public void Init()
    {
        SetLabelText("01_MyVipInfo/Labels/3_label_Rank", string.Format("VIP {0:00}", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade));
        mCrtGrade = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade;
        // A grade of 0 starts browsing at 1, the lowest grade the prev button allows.
        if (mCrtGrade == 0)
            mCrtGrade = 1;
        int nVipPoint = 0;
        // The point labels are filled only when listVipPoint has entries; otherwise all four show
        // "0".
        if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint != null &&
            Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Count > 0)
        {
            // The "###,###" pattern renders 0 as an empty string, so values that are not positive
            // go through ToString instead.
            if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.NowPoint > 0)
                SetLabelText("01_MyVipInfo/Labels/5_label_now_point_data", string.Format("{0:###,###}", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.NowPoint));
            else
                SetLabelText("01_MyVipInfo/Labels/5_label_now_point_data", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.NowPoint.ToString());

            if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.DeletePoint > 0)
                SetLabelText("01_MyVipInfo/Labels/7_label_delete_data", string.Format("{0:###,###}", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.DeletePoint));
            else
                SetLabelText("01_MyVipInfo/Labels/7_label_delete_data", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.DeletePoint.ToString());

            // The remaining value shows "0" when the removal is equal to or larger than the
            // current points. Example: 1500 now and 400 removed shows "1,100".
            if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.NowPoint - Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.DeletePoint > 0)
            {
                SetLabelText("01_MyVipInfo/Labels/9_label_after_data", string.Format("{0:###,###}", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.NowPoint - Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.DeletePoint));
            }
            else
                SetLabelText("01_MyVipInfo/Labels/9_label_after_data", "0");

            long cooltimeday = 0;
            if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint != null && Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Count > 0)
            {
                cooltimeday = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint[0].expireDate;
            }
            // The first entry's expireDate is split as minutes: 1440 per day and 60 per hour.
            // Example: 3000 gives 2 days and (3000 - 2880) / 60 = 2 hours.
            int cooltimeday2 = (int)cooltimeday / 1440;
            int cooltimehour = ((int)cooltimeday - (cooltimeday2 * 24 * 60)) / 60;
            string strcool = string.Empty;

            // The day-and-hour text is used when at least one day remains; otherwise the hour text
            // or the minute text is used.
            if (cooltimeday2 > 0)
            {
                strcool = string.Format(GlobalUtils.GetText("t_vip_dele_day_hour"), cooltimeday2, cooltimehour);
            }
            else 
            {
                if (cooltimehour > 0)
                {
                    strcool = string.Format(GlobalUtils.GetText("t_vip_dele_hour_mins"), cooltimehour, cooltimeday);
                }
                else
                {
                    strcool = string.Format(GlobalUtils.GetText("t_vip_dele_mins"), cooltimeday);
                }              
            }
            SetLabelText("01_MyVipInfo/Labels/11_label_time_data", strcool);
        }
        else
        {
            nVipPoint = 0;
            SetLabelText("01_MyVipInfo/Labels/5_label_now_point_data", nVipPoint.ToString());
            SetLabelText("01_MyVipInfo/Labels/7_label_delete_data", nVipPoint.ToString());
            SetLabelText("01_MyVipInfo/Labels/9_label_after_data", nVipPoint.ToString());
            SetLabelText("01_MyVipInfo/Labels/11_label_time_data", nVipPoint.ToString());
        }

        // The condition is looked up by mCrtGrade, so the table must contain that grade as a key.
        SetLabelText("02_VipReward/6_label_achieving", Singleton<Tablesmanager>.Instance.m_VipTableManager.DicVipData[mCrtGrade].condotion);
        if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade == 0)
        {
            SetLabelText("02_VipReward/4_label_rank", string.Format("VIP {0:00}", 1));
        }
        else
        {
            SetLabelText("02_VipReward/4_label_rank", string.Format("VIP {0:00}", Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade));
        }
        
    }


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        deltatime += Time.deltaTime;
        // The label is rebuilt from the stored expireDate only after more than 30 seconds; the
        // value is read again, not counted down here.
        if (deltatime > 30)
        {
            long cooltimeday = 0;
            if (Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint != null && Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Count > 0)
            {
                cooltimeday = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint[0].expireDate;
            }
            int cooltimeday2 = (int)cooltimeday / 1440;
            int cooltimehour = ((int)cooltimeday - (cooltimeday2 * 24 * 60)) / 60;
            string strcool = string.Empty;

            if (cooltimeday2 > 0)
            {
                strcool = string.Format(GlobalUtils.GetText("t_vip_dele_day_hour"), cooltimeday2, cooltimehour);
            }
            else
            {
                if (cooltimehour > 0)
                {
                    strcool = string.Format(GlobalUtils.GetText("t_vip_dele_hour_mins"), cooltimehour, cooltimeday);
                }
                else
                {
                    strcool = string.Format(GlobalUtils.GetText("t_vip_dele_mins"), cooltimeday);
                }
            }
            SetLabelText("01_MyVipInfo/Labels/11_label_time_data", strcool);
            deltatime = 0;
        }
    }

    public void ButtonClickDeletePoint()
    {
        Singleton<MessageBoxUI>.Instance.ShowMessgeBox(GlobalUtils.GetText("t_vip_delete_tip"));
    }

    public void ButtonClickBack()
    {
        gameObject.SetActive(false);
    }

    public void ButtonNextClick()
    {
        // The upper bound is the table's entry count, so grades are looked up as keys 1 through
        // Count.
        if (mCrtGrade >= Singleton<Tablesmanager>.Instance.m_VipTableManager.DicVipData.Count)
            return;
        mCrtGrade++;
        mlabelInfoPoint.text = Singleton<Tablesmanager>.Instance.m_VipTableManager.DicVipData[mCrtGrade].condotion;
        mlabelInfoRank.text = string.Format("VIP {0:00}", mCrtGrade);
        mlabelInfo.text = Singleton<Tablesmanager>.Instance.m_VipTableManager.GetVIPInfo(mCrtGrade);
    }

    public void ButtonPrevClick()
    {
        // Grade 1 is the lowest page that can be shown.
        if (mCrtGrade <= 1)
            return;
        mCrtGrade--;
        mlabelInfoPoint.text = Singleton<Tablesmanager>.Instance.m_VipTableManager.DicVipData[mCrtGrade].condotion;
        mlabelInfoRank.text = string.Format("VIP {0:00}", mCrtGrade);
        mlabelInfo.text = Singleton<Tablesmanager>.Instance.m_VipTableManager.GetVIPInfo(mCrtGrade);
    }
}
