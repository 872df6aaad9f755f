/*
 * Fills each recycled scroll cell with the accessary stored under that cell's index in
 * mDicSetupInfo, and hides cells whose index has no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyScrollViewEquipment : HLobbyScrollView
{
    /// <summary>
    /// Keyed by the scroll item index. SetupItem reads it on every cell refresh, so edits show on
    /// the next setup of that cell.
    /// </summary>
    public Dictionary<int, AccessaryInfo> mDicSetupInfo = new Dictionary<int, AccessaryInfo>();

    public override void SetupItem(int itemIndex, GameObject goItem)
    {
        LobbyInvenItem lobbyInvenItem = goItem.GetComponent<LobbyInvenItem>();
        if (null == lobbyInvenItem)
        {
            lobbyInvenItem = goItem.AddComponent<LobbyInvenItem>();
        }
        if (null != lobbyInvenItem)
        {
            if (mDicSetupInfo.ContainsKey(itemIndex))
            {
                lobbyInvenItem.gameObject.SetActive(true);
                // Clear runs before SetAccessary so that a reused cell drops what it showed for
                // its previous index.
                lobbyInvenItem.Clear();
                lobbyInvenItem.SetAccessary(mDicSetupInfo[itemIndex]);
            }
            else
            {
                lobbyInvenItem.gameObject.SetActive(false);
            }
        }
    }
}
