/*
 * Feeds mission rows into the list view and switches each set-up row between reward, best score
 * and my score displays. LobbyStage replaces mDicSetupInfo before each refresh. SetupItem maps
 * each item index to that dictionary, and the Show methods walk the created objects in
 * mDicListObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyStageScrollView : HLobbyScrollView
{
    public Dictionary<int, MissionList.SetupInfo> mDicSetupInfo = new Dictionary<int, MissionList.SetupInfo>();

    /// <summary>
    /// An index with setup data is enabled and filled. Any index without data is disabled, which
    /// hides spare objects when there are fewer missions than items.
    /// </summary>
    public override void SetupItem(int itemIndex, GameObject goItem)
    {
        var missionItem = goItem.GetComponent<MissionList>();
        if(missionItem != null)
        {
            if (mDicSetupInfo.ContainsKey(itemIndex))
            {
                missionItem.SetEnable(true);
                missionItem.Setup(mDicSetupInfo[itemIndex]);
            }
            else
            {
                missionItem.SetEnable(false);
            }
        }
    }

    public void ShowScore()
    {
        // Null entries and items whose bSetup is false are skipped; the same rule holds in
        // ShowMyScore and ShowReward.
        foreach(var item in mDicListObj)
        {
            if(item.Value != null)
            {
                var listItem = item.Value.GetComponent<MissionList>();
                if (listItem != null && listItem.bSetup)
                {
                    listItem.OpenScore();
                }
            }
        }
    }

    public void ShowMyScore()
    {
        foreach (var item in mDicListObj)
        {
            if (item.Value != null)
            {
                var listItem = item.Value.GetComponent<MissionList>();
                if (listItem != null && listItem.bSetup)
                {
                    listItem.OpenMyScore();
                }
            }
        }
    }

    public void ShowReward()
    {
        foreach (var item in mDicListObj)
        {
            if (item.Value != null)
            {
                var listItem = item.Value.GetComponent<MissionList>();
                if (listItem != null && listItem.bSetup)
                {
                    listItem.OpenRward();
                }
            }
        }
    }
}
