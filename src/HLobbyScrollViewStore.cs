/*
 * Fills pooled store rows from mDicSetupInfo, keyed by row index. HScrollViewStoreItemInfo is the
 * per-row entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class HLobbyScrollViewStore : HLobbyScrollView
{
	public Dictionary<int, HScrollViewStoreItemInfo> mDicSetupInfo = new Dictionary<int, HScrollViewStoreItemInfo>();

	void Awake()
	{
	}

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HLobbyScrollViewStoreItem item = goItem.GetComponent<HLobbyScrollViewStoreItem>();
		// The row is reactivated first, so a row hidden for lacking an entry comes back once its
		// index has data. Without an entry the whole GameObject is deactivated rather than just
		// disabled.
		goItem.SetActive(true);
		if (item == null)
			item = goItem.AddComponent<HLobbyScrollViewStoreItem>();

		if (item != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex))
			{
				item.SetEnable(true);
				item.Setup(mDicSetupInfo[itemIndex]);
			}
			else
			{
				goItem.SetActive(false);
			}
		}
	}
}

public class HScrollViewStoreItemInfo
{
	public HLobbyStore.BuyType BuyType = HLobbyStore.BuyType.GOLD;
	public int BuyMaxCooltimeMinutes = 0;
	public int ItemSN = -1;
	public string ItemName = string.Empty;
	public float BuyPrice = -1;
	public int BuyCooltimeMinutes = -1;
	public int tabType = -1;
}
