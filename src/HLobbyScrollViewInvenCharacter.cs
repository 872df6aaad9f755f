/*
 * Fills character cells of a pooled scroll list by item index: a cell whose index has an entry in
 * mDicSetupInfo is enabled and set up from it, any other cell is disabled, and layout is the base
 * class's.
 */
using System.Collections.Generic;
using UnityEngine;

public class HLobbyScrollViewInvenCharacter : HLobbyScrollView
{
	public Dictionary<int, HScrollViewInvenCharacterInfo> mDicSetupInfo = new Dictionary<int, HScrollViewInvenCharacterInfo>();

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HScrollViewInvenCharacter hInvenCharacter = goItem.GetComponent<HScrollViewInvenCharacter>();
		if (hInvenCharacter != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex))
			{
				hInvenCharacter.SetEnable(true);
				hInvenCharacter.Setup(mDicSetupInfo[itemIndex]);
			} else
			{
				hInvenCharacter.SetEnable(false);
			}
		}
	}

	public override void ArrangeItem(int itemIndex, GameObject goItem)
	{
		base.ArrangeItem(itemIndex, goItem);
	}
}
