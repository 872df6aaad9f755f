/*
 * Fetches and lists the goods sold in a branch shop that is opened from another lobby page, and
 * returns to that page on Back. MakeGoodsList records the source page and, for the infinity and
 * PvP pages, posts a list request; the network layer then calls BranchItemListOK or
 * BranchItemListFail by name. The success handler turns the JSON item list into BranchItemInfo
 * records and hands them to the scroll view for a full refresh.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds one row of the server's item list; Bought is true when the server count is above zero.
/// </summary>
public class BranchItemInfo
{
	public int BranchItemSN;

	public int ItemType;

	public int ItemSN;

	public int BuyType;

	public int BuyPrice;

	public bool Bought;
}
public class HLobbyShopBranch : HLobbyUIBase
{
	public enum Type
	{
		NONE,
		INFINITY_NO_FRIEND,
		PVP,
		RESCUE,
		CHAE_JIB
	}

	private HLobbyScrollViewBranchShop mScrollView;

	public StaticObject.LOBBY_PAGE mPageToReturn = StaticObject.LOBBY_PAGE.HOME;

	public override void InitialSetup(LobbyManager lobbyManager)
	{
		// The mInitialized guard keeps repeated calls from adding a second scroll-view component.
		if (!mInitialized)
		{
			base.InitialSetup(lobbyManager);
			mScrollView = transform.FindChild("ScrollParent_1/List_1").gameObject.AddComponent<HLobbyScrollViewBranchShop>();
			UIGrid component = mScrollView.transform.FindChild("grid").GetComponent<UIGrid>();
			mScrollView.Init("ListGoods", component, component.transform.FindChild("01").gameObject, 10);
		}
	}

	public void MakeGoodsList(StaticObject.LOBBY_PAGE pageFrom)
	{
		// The return page is stored even for pages that start no request, so Back still works.
		mPageToReturn = pageFrom;
		switch (pageFrom)
		{
		case StaticObject.LOBBY_PAGE.INFINITY1:
			BranchItemListReq(1);
			break;
		case StaticObject.LOBBY_PAGE.PVP:
			BranchItemListReq(2);
			break;
		}
	}

	private void BranchItemListReq(int branchType)
	{
		GOGWebMsg gOGWebMsg = new GOGWebMsg();
		string text = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string text2 = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		gOGWebMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/shopinfo/branchitemlist/" + text + "/" + text2);
		gOGWebMsg.AddKeyValue("byBranchType", branchType);
		// The callbacks are found by method name, so renaming either handler breaks the response
		// path.
		gOGWebMsg.SetCallbackInfo(base.gameObject, "BranchItemListOK", "BranchItemListFail");
		((Component)Singleton<StaticObject>.Instance).GetComponent<GOGNetwork>().Send(gOGWebMsg, GOGNetwork.WebMessageType.POST);
		// The loading circle stays on until one of the two handlers turns it off.
		mLobbyManager.SetActiveLoadingCircle(true);
	}

	private void BranchItemListOK(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		JsonData jsonData = JsonMapper.ToObject(www.text);
		int safeInt = JsonUtil.GetSafeInt32(jsonData, "result");
		// Only a result of 1 counts as success; any other code goes to the error message box.
		if (safeInt != 1)
		{
			string safeString = JsonUtil.GetSafeString(jsonData, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(safeInt, safeString);
		}
		else
		{
			Dictionary<int, BranchItemInfo> dictionary = new Dictionary<int, BranchItemInfo>();
			JsonData safeJsonObj = JsonUtil.GetSafeJsonObj(jsonData, "item_list");
			for (int i = 0; i < safeJsonObj.Count; i++)
			{
				BranchItemInfo branchItemInfo = new BranchItemInfo();
				branchItemInfo.BranchItemSN = JsonUtil.GetSafeInt32(safeJsonObj[i], "BranchItemSN");
				branchItemInfo.ItemType = JsonUtil.GetSafeInt32(safeJsonObj[i], "ItemType");
				branchItemInfo.ItemSN = JsonUtil.GetSafeInt32(safeJsonObj[i], "ItemSN");
				branchItemInfo.BuyType = JsonUtil.GetSafeInt32(safeJsonObj[i], "BuyType");
				branchItemInfo.BuyPrice = JsonUtil.GetSafeInt32(safeJsonObj[i], "BuyPrice");
				branchItemInfo.Bought = 0 < JsonUtil.GetSafeInt32(safeJsonObj[i], "Bought");
				// Keys are list positions 0 to n-1, so rows keep the server's order.
				dictionary.Add(i, branchItemInfo);
			}
			// The new dictionary replaces the old list completely before the refresh.
			mScrollView.mDicSetupInfo = dictionary;
			mScrollView.RefreshAll();
		}
	}

	private void BranchItemListFail(WWW www)
	{
		mLobbyManager.SetActiveLoadingCircle(false);
		JsonData jsonData = JsonMapper.ToObject(www.text);
		int safeInt = JsonUtil.GetSafeInt32(jsonData, "result");
		// A failed call reports the raw response only when its result is 0; other codes close the
		// loading circle silently.
		if (0 == safeInt)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("BranchItemListFail: " + www.text);
		}
	}

	public void OnClickBack()
	{
		mLobbyManager.OpenPage(mPageToReturn);
	}
}
