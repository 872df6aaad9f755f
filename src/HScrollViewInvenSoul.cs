/*
 * Shows one soul cell. Setup stores the identifiers, picks the icon sprite from evolType, and
 * builds star visuals under Star_Pos from the StarObj template that Awake caches, so Awake must
 * run first. A click after Setup asks the lobby room to confirm selling the soul by soulListSN.
 */
using UnityEngine;

public class HScrollViewInvenSoulInfo
{
	public int soulListSN;
	public int soulSN;
	public int evolType;
	public int star;
}

public class HScrollViewInvenSoul : HScrollViewItemBase
{
	int mSoulListSN;
	int mSoulSN;
	bool bDoneSetup = false;
	GameObject starObj;

	void Awake()
	{
		UIButton btn = GetComponent<UIButton>();
		if (btn == null) {
			btn = gameObject.AddComponent<UIButton>();
		}
		
		EventDelegate.Set(btn.onClick, OnClickSelf);

		starObj = transform.FindChild("StarObj").gameObject;
	}

	public void Setup(HScrollViewInvenSoulInfo setupInfo)
	{
		mSoulListSN = setupInfo.soulListSN;
		mSoulSN = setupInfo.soulSN;

		var soulSpriteName = GlobalUtils.GetSoulSpriteName(setupInfo.evolType);
		SetSpriteName("Sprite_Icon", soulSpriteName);

		GlobalUtils.MakeStar(transform.FindChild("Star_Pos"), starObj, setupInfo.star);

		bDoneSetup = true;
	}
	
	private void OnClickSelf()
	{
		if (!bDoneSetup) {
			return;
		}

		var lobbyMyRoom = Singleton<StaticObject>.Instance.lobbyManager.lobbyMyRoom;
		lobbyMyRoom.ConfirmSellSoul(mSoulListSN);
	}
}
