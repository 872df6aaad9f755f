/*
 * Shows one owned accessory cell. Setup takes the icon file and star count from the accessory
 * table entry for AccessarySN, keeps ListSN, and shows the arrow when the accessory is equipped. A
 * click after Setup asks the lobby room to confirm selling that ListSN.
 */
using UnityEngine;

public class HScrollViewInvenItem : HScrollViewItemBase
{
	int mListSN;
	int mItemSN;
	int mStar;
	string mFileName;
	bool mbEquip;
	bool bDoneSetup = false;

	void Awake()
	{
		UIButton btn = GetComponent<UIButton>();
		if (btn == null) {
			btn = gameObject.AddComponent<UIButton>();
		}
		
		EventDelegate.Set(btn.onClick, OnClickSelf);
	}

	public void Setup(AccessaryInfo setupInfo)
	{
		mItemSN = setupInfo.AccessarySN;
		
		var accessaryInfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(mItemSN);
		mListSN = setupInfo.ListSN;
		mStar = accessaryInfo.Star;
		mFileName = accessaryInfo.File;
		mbEquip = setupInfo.IsEquip;


		SetSpriteName("Sprite_Icon", mFileName);

		SetLabelText("Star/Label", mStar.ToString());
		SetSpriteEnable("Sprite_Arrow", mbEquip);

		bDoneSetup = true;
	}

	private void OnClickSelf()
	{
		if (!bDoneSetup) {
			return;
		}

		var lobbyMyRoom = Singleton<StaticObject>.Instance.lobbyManager.lobbyMyRoom;
		lobbyMyRoom.ConfirmSellAccessary(mListSN);
	}
}
