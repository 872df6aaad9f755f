/*
 * Builds the attendance reward grid. A scroll view maps item indexes to AttendRewardInfo entries,
 * and each item shows the day, a reward icon or a soul or accessory portrait, a claimed mark, and
 * a highlight on today's reward. Clicking today's item marks the shared info object as claimed,
 * redraws the item, and shows a message box whose callback closes the attendance window through
 * the lobby manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LitJson;

public class HListAttendanceReward : HLobbyScrollView
{
	/// <summary>
	/// Keys are item indexes; an item whose index has no entry is disabled instead of filled.
	/// </summary>
	public Dictionary<int, AttendRewardInfo> mDicSetupInfo = new Dictionary<int, AttendRewardInfo>();

	public override void SetupItem(int itemIndex, GameObject goItem)
	{
		HListAttendanceRewardItem itemComponent = goItem.GetComponent<HListAttendanceRewardItem>();
		if (itemComponent != null)
		{
			if (mDicSetupInfo.ContainsKey(itemIndex) == true)
			{
				itemComponent.SetEnable(true);
				itemComponent.Setup(mDicSetupInfo[itemIndex]);
			}
			else
			{
				itemComponent.SetEnable(false);
			}
		}
	}
}

public class HListAttendanceRewardItem : HScrollViewItemBase
{
	AttendRewardInfo mInfo = null;
	public void Setup( AttendRewardInfo setupInfo )
	{
		mInfo = setupInfo;

		UISprite rewardIcon = transform.FindChild("Sprite_Reward").GetComponent<UISprite>();
		
		UILabel rewardLabel = transform.FindChild("Label").GetComponent<UILabel>();
		
		UISprite bg = transform.FindChild("Sprite_BG").GetComponent<UISprite>();
		
		UILabel Day_Lable = transform.FindChild("DayLabel").GetComponent<UILabel>();

		Transform soul_set = transform.FindChild("soul_set");
		soul_set.gameObject.SetActive(false);

		rewardIcon.gameObject.SetActive(true);

		// Formats the amount with group separators, so 1500 becomes "1,500" where the current
		// culture uses commas.
		rewardLabel.text = String.Format("{0:#,0}", setupInfo.rewardItemValue);
		bg.gameObject.SetActive(true);

		Day_Lable.text = setupInfo.day.ToString();
		// Types 1 to 4 only pick the icon sprite. Any unlisted type keeps whatever spriteName the
		// item already had.
		switch (setupInfo.rewardItemType)
		{
		case 1:
			rewardIcon.spriteName = "boltIcon_00";
			break;
	
		case 2:
			rewardIcon.spriteName = "gIcon_00";
			break;

		case 3:
			rewardIcon.spriteName = "diaIcon_00";
			break;

		case 4:
			rewardIcon.spriteName = "bIcon_00";
			break;

		// For type 5, rewardItemValue is used as a soul table id. If the lookup returns null,
		// soul_set is still shown but its sprite and star text are not updated.
		case 5:
			rewardIcon.gameObject.SetActive(false);
			rewardLabel.text = string.Empty;
			bg.gameObject.SetActive(false);
			soul_set.gameObject.SetActive(true);
			SoulTableInfo sinfo = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(setupInfo.rewardItemValue);
			if(sinfo != null)
			{
				UISprite sprite = soul_set.FindChild("Sprite_Soul").GetComponent<UISprite>();
				GlobalUtils.SetSoulSprite(sprite, sinfo.FileName);
				soul_set.FindChild("Star/Label").GetComponent<UILabel>().text = sinfo.Star.ToString();
			}
			break;
		case 6:
			rewardIcon.gameObject.SetActive(false);
			rewardLabel.text = string.Empty;
			bg.gameObject.SetActive(false);
			soul_set.gameObject.SetActive(true);
			// Type 6 works like type 5 but looks up rewardItemValue in the accessory table.
			AccessaryTableManager.AccessaryInfo ainfo = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(setupInfo.rewardItemValue);
			if(ainfo != null)
			{
				UISprite sprite = soul_set.FindChild("Sprite_Soul").GetComponent<UISprite>();
				GlobalUtils.SetAccessarySprite(sprite, ainfo.File);
				soul_set.FindChild("Star/Label").GetComponent<UILabel>().text = ainfo.Star.ToString();
			}
			break;
		}


		if (setupInfo.doneReward == true)
		{
			transform.FindChild("Sprite_OK").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Sprite_OK").gameObject.SetActive(false);
		}

		UISprite spriteLight = transform.FindChild("Sprite_Light").GetComponent<UISprite>();
		HUISimpleAni spriteLight_Ani = spriteLight.GetComponent<HUISimpleAni>();
		UIButton component_btn = transform.GetComponent<UIButton>();
		// todaysReward alone decides whether the highlight shows, the button is clickable and the
		// alpha animation runs. HUISimpleAni is added if the prefab lacks it.
		spriteLight.gameObject.SetActive(setupInfo.todaysReward);
		component_btn.enabled = setupInfo.todaysReward;
		if (setupInfo.todaysReward == true)
		{			
			if (spriteLight_Ani == null)
			{
				spriteLight_Ani = spriteLight.gameObject.AddComponent<HUISimpleAni>();
			}

			spriteLight_Ani.aniType = HUISimpleAni.AniType.ALPHA;
			spriteLight_Ani.enableAni = true;

            SetOnClickButton(string.Empty, new EventDelegate.Callback(OnClickThis));
		}
		else
		{
			if (spriteLight_Ani != null)
			{
				spriteLight_Ani.enableAni = false;
			}
		}
	}


	/// <summary>
	/// mInfo is the same object stored in the list's dictionary, so these flag changes also show
	/// whenever SetupItem fills this index again.
	/// </summary>
	private void OnClickThis()
	{
		//Do Reward
		mInfo.doneReward = true;
		mInfo.todaysReward = false;
		// Calling Setup again hides the highlight, disables the button and shows Sprite_OK.
		Setup( mInfo );
		// CloseAttendanceUI is called by name on this gameObject when the message box closes.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox( "t_attend_done_reward" , this.gameObject, "CloseAttendanceUI" );
	}

    private void CloseAttendanceUI()
    {
        // The flag is set on the lobby manager before the attendance window is closed.
        Singleton<StaticObject>.Instance.lobbyManager.getAttendanceReward = true;
        Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.lobbyAttendance.OnClickClose();
    }
}

//Attend Reward Infomation
public class AttendRewardInfo
{
	/// <summary>
	/// Day number shown on the item's DayLabel.
	/// </summary>
	public int	day = 0;
	public int	rewardItemType = 0;
	/// <summary>
	/// The amount for types 1 to 4, or the soul or accessory table id for types 5 and 6.
	/// </summary>
	public int	rewardItemValue = 0;
	public bool	doneReward = false;
	public bool	todaysReward = false;
}
