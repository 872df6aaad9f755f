/*
 * Fills accessory cells by item index the same way as the other lobby lists: cells with an entry
 * in mDicSetupInfo are enabled and set up, others are disabled, and layout is staggered.
 */
using System.Collections.Generic;
using UnityEngine;

public class HLobbyScrollViewInvenItem : HLobbyScrollView
{
	public Dictionary<int, AccessaryInfo> mDicSetupInfo = new Dictionary<int, AccessaryInfo>();

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HScrollViewInvenItem hInvenItem = goItem.GetComponent<HScrollViewInvenItem>();
		if (hInvenItem != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex))
			{
				hInvenItem.SetEnable(true);
				hInvenItem.Setup(mDicSetupInfo[itemIndex]);
			} else
			{
				hInvenItem.SetEnable(false);
			}
		}
	}

	public override void ArrangeItem(int itemIndex, GameObject goItem)
	{
		base.ArrangeItem(itemIndex, goItem);
		// Odd indices are moved down by half a grid cell, so with cellHeight 100, item 1 sits 50
		// units lower than the base layout placed it.
		if (itemIndex % 2 == 1) {
			GlobalUtils.DebugLog("ArrangeItem itemIndex % 2 == 1");
			goItem.transform.localPosition -= new Vector3(0, mGrid.cellHeight/2, 0);
		}
	}
}
