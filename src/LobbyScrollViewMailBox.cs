/*
 * Holds the mailbox entries in a dictionary keyed by display row index and fills row objects from
 * it. It also rebuilds that dictionary after posts are claimed and answers the capacity and
 * eligibility questions the mailbox panel asks before a receive-all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataInfo;

public class LobbyScrollViewMailBox : HLobbyScrollView
{
    public Dictionary<int, PostInfo> mDicSetupInfo = new Dictionary<int, PostInfo>();

    public override void SetupItem(int itemIndex, GameObject goItem)
    {
        // The row component is added on first use. Rows whose index has no entry are disabled, so
        // pooled rows beyond the post count stay hidden.
        LobbyScrollViewMailBoxItem item = goItem.GetComponent<LobbyScrollViewMailBoxItem>();
        if (item == null)
            item = goItem.AddComponent<LobbyScrollViewMailBoxItem>();
        if (item != null)
        {
            if (mDicSetupInfo.ContainsKey(itemIndex) == true)
            {
                item.SetEnable(true);
                item.Setup(mDicSetupInfo[itemIndex]);
            }
            else
            {
                item.SetEnable(false);
                return;
            }
        }
    }

    /// <summary>
    /// Keeps only the posts whose serial is in listPostSN, in the order the dictionary enumerates
    /// them, and reassigns keys 0, 1, 2 so that row and index lookups keep working.
    /// </summary>
    public void ReArrangeDicSetupInfo(List<int> listPostSN)
    {
        Dictionary<int, PostInfo> newDicSetupInfo = new Dictionary<int, PostInfo>();

        int newKey = 0;
        foreach (PostInfo post in mDicSetupInfo.Values)
        {
            if (listPostSN.Contains(post.PostListSN) == true)
            {
                newDicSetupInfo.Add(newKey, post);
                newKey++;
            }
        }

        mDicSetupInfo = newDicSetupInfo;
    }

    public bool IsEnableReceiveAll()
    {
        // Returns true as soon as one post is neither soul nor accessory; returns false for an
        // empty dictionary.
        foreach (PostInfo it in mDicSetupInfo.Values)
        {
			if ( it.ItemType == GlobalDefine.POST_ITEM_TYPE_SOUL || it.ItemType == GlobalDefine.POST_ITEM_TYPE_ACCESSARY )
			{
				continue;
			}

            return true;
        }

        return false;
    }

    public bool IsEnoughSoulSlot()
    {
        int nPostSoulCount = 0;
        foreach (PostInfo it in mDicSetupInfo.Values)
        {
            if (it.ItemType == GlobalDefine.POST_ITEM_TYPE_SOUL)
                nPostSoulCount++;
        }

        // Capacity must cover owned plus pending items. Example: capacity 30, 28 owned, 2 soul
        // posts gives 30 >= 30, true; 3 posts gives false.
        return Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount >= Singleton<GogCharacterInven>.Instance.ListSoul.Count + nPostSoulCount;
    }

    public bool IsEnoughItemSlot()
    {
        int nPostItemCount = 0;
        foreach (PostInfo it in mDicSetupInfo.Values)
        {
            if (it.ItemType == GlobalDefine.POST_ITEM_TYPE_ACCESSARY)
                nPostItemCount++;
        }

        return Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount >= Singleton<GogCharacterInven>.Instance.m_listAccessary.Count + nPostItemCount;
    }
}
