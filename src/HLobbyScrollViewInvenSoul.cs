/*
 * Fills soul cells of a scroll list from mDicSetupInfo by item index, enabling and setting up a
 * cell when its index has an entry and disabling it otherwise; arrangement is the unchanged base
 * layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class HLobbyScrollViewInvenSoul : HLobbyScrollView
{
	public Dictionary<int, HScrollViewInvenSoulInfo> mDicSetupInfo = new Dictionary<int, HScrollViewInvenSoulInfo>();

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HScrollViewInvenSoul hInvenSoul = goItem.GetComponent<HScrollViewInvenSoul>();
		if (hInvenSoul != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex))
			{
				hInvenSoul.SetEnable(true);
				hInvenSoul.Setup(mDicSetupInfo[itemIndex]);
			} else
			{
				hInvenSoul.SetEnable(false);
			}
		}
	}

	public override void ArrangeItem(int itemIndex, GameObject goItem)
	{
		base.ArrangeItem(itemIndex, goItem);
	}
}
