/*
 * Fills pooled scroll-view rows for the branch shop from mDicSetupInfo, which is keyed by row
 * index. SetupItem reuses the row's HLobbyScrollViewBranchShopItem or adds one, then enables and
 * fills it when an entry exists for that index and disables it when none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLobbyScrollViewBranchShop : HLobbyScrollView
{
	public Dictionary<int, BranchItemInfo> mDicSetupInfo = new Dictionary<int, BranchItemInfo>();

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HLobbyScrollViewBranchShopItem item = goItem.GetComponent<HLobbyScrollViewBranchShopItem>();
		if (item == null)
			item = goItem.AddComponent<HLobbyScrollViewBranchShopItem>();

		if (item != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex))
			{
				item.SetEnable(true);
				item.Setup(mDicSetupInfo[itemIndex]);
			}
			else
			{
				item.SetEnable(false);
			}
		}
	}

	/**
	 * \ingroup Lobby
	 * \brief 가변적이다.
	 */
	public override void ArrangeItem(int itemIndex, GameObject goItem)
	{
		base.ArrangeItem(itemIndex, goItem);
	}
}
