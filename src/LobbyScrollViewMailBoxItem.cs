/*
 * Shows one mailbox post as a row in a horizontal scroll view and lets the player claim its
 * reward. Setup fills the icon, the reward text and the remaining-time label from a PostInfo, then
 * puts the row in the claimable state. A click checks inventory room and sends a claim request,
 * and its named callbacks update the player's totals, the inventory and the shared lobby mailbox
 * list. mRemainMinutes is shared by Setup, SetState, OnEnable and the minute countdown coroutine,
 * and -1 means no countdown is running.
 */
using UnityEngine;
using System.Collections;

public class LobbyScrollViewMailBoxItem : HScrollViewItemBase
{
	/// <summary>
	/// Visual states of the row; SetState applies each one to the colors, the text and the claim
	/// button.
	/// </summary>
	public enum State
	{
		RECEIVED = 0,
		NOT_YET_RECEIVED,
		EXPIRED,
	};

	/// <summary>
	/// Server serial of the post; it is sent in the claim request and removed from the mailbox list
	/// once the claim succeeds.
	/// </summary>
	private int mPostListSN;
	/// <summary>
	/// Item type kept from Setup so the click handler can check inventory room before claiming.
	/// </summary>
	private int mItemType;
	/// <summary>
	/// Minutes left before the post expires. -1 means no countdown is active, which also keeps
	/// OnEnable from restarting the coroutine.
	/// </summary>
	private int mRemainMinutes = -1;

	// UI
	UISprite itemIcon;
	UISprite soulAccIcon;
	UILabel rewardInfo;
	UILabel retentionPeriod;

	/// <summary>
	/// Caches the child widgets by path; Setup and SetState use them, so Awake has to run before
	/// Setup.
	/// </summary>
	void Awake()
	{
		soulAccIcon = transform.FindChild("1_Reward/Sprite_soulAcc").GetComponent<UISprite>();
		itemIcon = transform.FindChild("1_Reward/Sprite_icon").GetComponent<UISprite>();
		rewardInfo = transform.FindChild("3_Label_RewardInfo").GetComponent<UILabel>();
		retentionPeriod = transform.FindChild("4_Label_TimeInfo").GetComponent<UILabel>();
		SetOnClickButton("Button_OK", OnClickGetReward);
	}

	public void Setup(PostInfo setupInfo)
	{
		mPostListSN = setupInfo.PostListSN;
		mItemType = setupInfo.ItemType;

		// Souls and accessories draw through their own sprite helpers on soulAccIcon, and other
		// types use a named sprite on itemIcon, so only one of the two icons is shown.
		if(setupInfo.ItemType == GlobalDefine.POST_ITEM_TYPE_SOUL ||
		   setupInfo.ItemType == GlobalDefine.POST_ITEM_TYPE_ACCESSARY)
		{
			itemIcon.enabled = false;
			soulAccIcon.enabled = true;
		}
		else
		{
			itemIcon.enabled = true;
			soulAccIcon.enabled = false;
		}

		switch(setupInfo.ItemType)
		{
		case GlobalDefine.POST_ITEM_TYPE_AP:
			itemIcon.spriteName = "boltIcon_00";
			break;
		case GlobalDefine.POST_ITEM_TYPE_GAMEMONEY:
			itemIcon.spriteName = "gIcon_00";
			break;
		case GlobalDefine.POST_ITEM_TYPE_CASH:
			itemIcon.spriteName = "diaIcon_00";
			break;
		case GlobalDefine.POST_ITEM_TYPE_SIVER_COIN:
			itemIcon.spriteName = "bIcon_00";
			break;
		case GlobalDefine.POST_ITEM_TYPE_SOUL:
			{
				// For souls and accessories, ItemValue is a table key, not an amount.
				SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(setupInfo.ItemValue);
				GlobalUtils.SetSoulSprite(soulAccIcon, info.FileName);
			}
			break;
		case GlobalDefine.POST_ITEM_TYPE_ACCESSARY:
			{
				AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(setupInfo.ItemValue);
				GlobalUtils.SetAccessarySprite(soulAccIcon, info.File);
			}
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_1:
			itemIcon.spriteName = "starIcon_01";
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_2:
			itemIcon.spriteName = "war_infinityIcon_00";
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA:
			itemIcon.spriteName = "infiIcon_01";
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA_2:
			itemIcon.spriteName = "starIcon_01";
			break;
		// Unknown item types show no icon at all.
		default:
			itemIcon.enabled = false;
			break;
		}

		string textKey = string.Empty;
		string textKey2 = string.Empty;
		string userNick = string.Empty;

		int itemValue = setupInfo.ItemValue;

		// Picks the localized reason text; only gifts get a sender prefix, which is built from the
		// nickname.
		switch(setupInfo.PostType)
		{
		case GlobalDefine.POST_TYPE_WHY_CHECK:
			textKey = "t_post_why_check";
			break;
		case GlobalDefine.POST_TYPE_WHY_ATTEND:
			textKey = "t_post_why_attend";
			break;
		case GlobalDefine.POST_TYPE_WHY_RENTAL:
			textKey = "t_post_why_rental";
			break;
		case GlobalDefine.POST_TYPE_WHY_PRESENT:
			textKey = "t_post_why_present";
			userNick = string.Format(GlobalUtils.GetText("t_post_from_user"), setupInfo.SendUserNickName);
			break;
		case GlobalDefine.POST_TYPE_WHY_PVP_REWARD:
			textKey = "t_post_why_pvp";
			break;
		case GlobalDefine.POST_TYPE_WHY_COUPON:
			textKey = "t_post_why_coupon";
			break;
		case GlobalDefine.POST_TYPE_WHY_EVENT:
			textKey = "t_post_why_event";
			break;
		case GlobalDefine.POST_TYPE_WHY_VIP_RANK_UP:
			textKey = "t_post_why_vip_rankup";
			break;
		case GlobalDefine.POST_TYPE_WHY_VIP_DAY:
			textKey = "t_post_why_vip_day";
			break;
		case GlobalDefine.POST_TYPE_WHY_VIP_MONTH:
			textKey = "t_post_why_vip_month";
			break;
		case GlobalDefine.POST_TYPE_WHY_VIP_CASH_BACK:
			textKey = "t_post_why_vip_cashback";
			break;
		case GlobalDefine.POST_TYPE_WHY_VIP_WEEK:
			textKey = "t_post_why_vip_week";
			break;
		}

		// Reason text with the optional sender prefix in front; it becomes the first argument of
		// the reward format.
		string total_why = string.Format("{0}{1}", userNick, GlobalUtils.GetText(textKey));
		GlobalUtils.DebugLog("totalwhy : " + total_why + "/ usernick : " + userNick + "/ why :" + (GlobalUtils.GetText(textKey)));

		// Item name text is a localization key for currencies, or the name from the soul or
		// accessory table, and it is passed through GetText like the keys.
		switch(setupInfo.ItemType)
		{
		case GlobalDefine.POST_ITEM_TYPE_AP:
			textKey2 = "t_post_what_ap";
			break;
		case GlobalDefine.POST_ITEM_TYPE_GAMEMONEY:
			textKey2 = "t_post_what_gold";
			break;
		case GlobalDefine.POST_ITEM_TYPE_CASH:
			textKey2 = "t_post_what_cash";
			break;
		case GlobalDefine.POST_ITEM_TYPE_SIVER_COIN:
			textKey2 = "t_post_what_silver_coin";
			break;
		case GlobalDefine.POST_ITEM_TYPE_SOUL:
			{
				SoulTableInfo info = Singleton<Tablesmanager>.Instance.m_SoulTableManager.GetInfo(setupInfo.ItemValue);
				textKey2 = info.Name;

				// 영혼, 장비는 개수 표현 않게
				itemValue = 1;
			}
			break;
		case GlobalDefine.POST_ITEM_TYPE_ACCESSARY:
			{
				AccessaryTableManager.AccessaryInfo info = Singleton<Tablesmanager>.Instance.m_AccessaryTableManager.GetAccessary(setupInfo.ItemValue);
				textKey2 = info.Name;

				// 영혼, 장비는 개수 표현 않게
				itemValue = 1;
			}
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_1:
			textKey2 = "t_post_what_star_coin";
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_2:
			textKey2 = "t_post_what_bio_coin";
			break;	
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA:
			{
				textKey2 = "t_post_what_infinity_stamina";
			}
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA_2:
			{
				textKey2 = "t_post_what_pvp_stamina";
			}
			break;
		}

		// The format arguments are reason, item name and count, in that order.
		rewardInfo.text = string.Format( GlobalUtils.GetText("t_post_reward_format"), 
										 total_why, 
										 GlobalUtils.GetText(textKey2), 
										 itemValue);


		// Stops any countdown left from an earlier Setup of this row before the new retention time
		// replaces mRemainMinutes.
		StopCoroutine("UpdateRetentionPeriod");
		mRemainMinutes = setupInfo.Retention_Minutes;

		// Splits the minutes into whole days and leftover hours. For example, 1500 minutes gives 1
		// day and 1 hour (1500 - 1440 = 60), 90 gives 0 days and 1 hour, and 45 gives 0 and 0.
		int remainDayCount = mRemainMinutes / (24 * 60);
		int remainHourCount = ( mRemainMinutes - (remainDayCount * 24 * 60) ) / 60;

		// The day text is used when at least one day is left, and the hour text when at least one
		// hour is left; the hour and day counts are passed in that order.
		if(remainDayCount > 0)
		{
			retentionPeriod.text = string.Format( GlobalUtils.GetText("t_post_remain_date"),
												  remainHourCount, remainDayCount);

		}
		else if(remainHourCount > 0)
		{
			retentionPeriod.text = string.Format( GlobalUtils.GetText("t_post_remain_hours"),
												  remainHourCount);
		}
		else
		{
			// Under an hour the exact minutes are shown and the per-minute countdown starts;
			// longer times are not counted down here.
			retentionPeriod.text = string.Format( GlobalUtils.GetText("t_post_remain_mins"),
												  mRemainMinutes);

			StartCoroutine("UpdateRetentionPeriod");
		}	

		SetState(State.NOT_YET_RECEIVED);
	}

	/// <summary>
	/// Souls and accessories are refused on the client when their inventory is full, before any
	/// request is sent; other types go straight to the request.
	/// </summary>
	void OnClickGetReward()
	{
		if(mItemType == GlobalDefine.POST_ITEM_TYPE_SOUL
			&& Singleton<GogCharacterInven>.Instance.SoulInvenIsFull())
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_post_inven_full", null, string.Empty);
		}
		else if(mItemType == GlobalDefine.POST_ITEM_TYPE_ACCESSARY
			&& Singleton<GogCharacterInven>.Instance.AccessaryInvenIsFull())
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_post_inven_full", null, string.Empty);
		}
		else
		{
			ReceiveRewardReq();
		}
	}

	/// <summary>
	/// Posts the post serial to the receive endpoint, whose path carries the user serial and auth
	/// code. The network component calls ReceiveRewardOK or ReceiveRewardFail on this GameObject by
	/// name, and both of them hide the loading circle shown here.
	/// </summary>
	public void ReceiveRewardReq()
	{
		GOGWebMsg network = new GOGWebMsg();

		string sUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string sUserAuthCode = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;

		network.AddKeyValue("nPostListSN", mPostListSN);
		network.SetUrl(GlobalUtils.SER_URL() + string.Format("GOG/postbox/receive/{0}/{1}", sUserSN, sUserAuthCode));
		network.SetCallbackInfo(gameObject, "ReceiveRewardOK", "ReceiveRewardFail");

		GOGNetwork gogNetWork = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		gogNetWork.Send(network, GOGNetwork.WebMessageType.POST);

		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(true);
	}

	/// <summary>
	/// Handles the server reply to a claim. Only result 1 counts as success; any other result shows
	/// the error box and leaves the row and the totals as they were.
	/// </summary>
	void ReceiveRewardOK(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);

		LitJson.JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jsonObj, "result");

		if (1 != result)
		{
			string message = JsonUtil.GetSafeString(jsonObj, "message");
			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message);
			return;
		}
		
		// Drops the post from the mailbox's serial list and rebuilds the scroll view data from
		// that list, so the rows follow the list.
		int postListSN = mPostListSN;
		LobbyMailBox mailBox = Singleton<StaticObject>.Instance.lobbyManager.lobbyMailBox;
		mailBox.mListPostSN.Remove(postListSN);
		mailBox.mScrollView.ReArrangeDicSetupInfo(mailBox.mListPostSN);

		// Amounts are applied from the server's receive_info, not from the values this row showed,
		// and each currency type refreshes its own HUD counter.
		LitJson.JsonData receiveInfo = JsonUtil.GetSafeJsonObj(jsonObj, "receive_info");
		int itemType = JsonUtil.GetSafeInt32(receiveInfo, "ItemType"),
			itemValue = JsonUtil.GetSafeInt32(receiveInfo, "ItemValue");
		switch(itemType)
		{
		case GlobalDefine.POST_ITEM_TYPE_AP:
			Singleton<UserManager>.Instance.mOwnerExInfo.Stamina += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshStamina();
			break;
		case GlobalDefine.POST_ITEM_TYPE_GAMEMONEY:
			Singleton<UserManager>.Instance.mOwnerExInfo.GameMoney += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshGameMoney();
			break;
		case GlobalDefine.POST_ITEM_TYPE_CASH:
			Singleton<UserManager>.Instance.mOwnerExInfo.CashMoney += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshGameCash();
			break;
		case GlobalDefine.POST_ITEM_TYPE_SIVER_COIN:
			Singleton<UserManager>.Instance.mOwnerExInfo.SilverCoin += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshExCoin();
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_1:
			Singleton<UserManager>.Instance.mOwnerExInfo.StarCoin += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshExCoin();
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_COIN_2:
			Singleton<UserManager>.Instance.mOwnerExInfo.BioCoin += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshExCoin();
			break;
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA:
			Singleton<UserManager>.Instance.mOwnerExInfo.GoldStamina += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshStamina();	
			break;	
		case GlobalDefine.POST_ITEM_TYPE_EX_STAMINA_2:
			Singleton<UserManager>.Instance.mOwnerExInfo.BronzeStamina += itemValue;
			Singleton<StaticObject>.Instance.lobbyManager.mHUD.RefreshStamina();
			break;
		}

		// Souls and accessories are added to the inventory as whole records built from the reply,
		// so the client item carries the server's serial.
		if(itemType == GlobalDefine.POST_ITEM_TYPE_SOUL)
		{
			LitJson.JsonData receiveSoulInfo = JsonUtil.GetSafeJsonObj(receiveInfo, "soul_info");

			SoulInfo soulInfo = new SoulInfo();
			soulInfo.ListSN = JsonUtil.GetSafeInt32(receiveSoulInfo, "ListSN");
			soulInfo.SoulSN = JsonUtil.GetSafeInt32(receiveSoulInfo, "SoulSN");
			soulInfo.Name = JsonUtil.GetSafeString(receiveSoulInfo, "Name");
			soulInfo.FileName = JsonUtil.GetSafeString(receiveSoulInfo, "FileName");
			soulInfo.Star = JsonUtil.GetSafeInt32(receiveSoulInfo, "Star");
			soulInfo.EvolutionType = JsonUtil.GetSafeInt32(receiveSoulInfo, "EvolutionType");

			Singleton<GogCharacterInven>.Instance.AddSoul(soulInfo);
		}

		if(itemType == GlobalDefine.POST_ITEM_TYPE_ACCESSARY)
		{
			LitJson.JsonData receiveAccessaryInfo = JsonUtil.GetSafeJsonObj(receiveInfo, "accessary_info");
			
			AccessaryInfo accessaryInfo = new AccessaryInfo();
			accessaryInfo.ListSN = JsonUtil.GetSafeInt32(receiveAccessaryInfo, "AccessaryListSN");
			accessaryInfo.AccessarySN = JsonUtil.GetSafeInt32(receiveAccessaryInfo, "AccessarySN");
			// The item counts as equipped only when the server sends exactly "Y".
			accessaryInfo.IsEquip = 0 == string.Compare(JsonUtil.GetSafeString(receiveAccessaryInfo, "IsEquip"), "Y");
			
			Singleton<GogCharacterInven>.Instance.AddAccessary(accessaryInfo);
		}

		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("t_post_success_reward", null, string.Empty);

		// Marks the row as received before the full refresh of the scroll view.
		SetState(State.RECEIVED);

		mailBox.mScrollView.RefreshAll(null, false);
	}

	/// <summary>
	/// Hides the loading circle. A reply whose result reads as 0 is shown raw in a message box, and
	/// other results show nothing.
	/// </summary>
	void ReceiveRewardFail(WWW www)
	{
		Singleton<StaticObject>.Instance.LoadingCircle().SetActive(false);

		LitJson.JsonData jsonObj = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jsonObj, "result");

		if(result == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("ReceiveRewardFail : " + www.text, null, string.Empty);
			return;
		}
	}



	void SetActiveGetButton(bool bActive)
	{
		transform.FindChild("Button_OK").gameObject.SetActive(bActive);
	}

	/// <summary>
	/// Applies a row state. RECEIVED also stops the countdown and sets mRemainMinutes to -1 so
	/// OnEnable does not restart it. EXPIRED comes from the countdown itself, which ends its loop
	/// once the value drops below 0.
	/// </summary>
	void SetState(State state)
	{
		if(state == State.NOT_YET_RECEIVED)
		{
			itemIcon.color = Color.white;
			rewardInfo.color = Color.white;
			SetActiveGetButton(true);
		}
		else if(state == State.RECEIVED)
		{
			itemIcon.color = Color.gray;
			rewardInfo.color = new Color(1, 1, 1, 0.5f);
			rewardInfo.text = "t_post_reward_done";
			SetActiveGetButton(false);

			StopCoroutine("UpdateRetentionPeriod");
			mRemainMinutes = -1;
			retentionPeriod.text = string.Empty;
		}
		else if(state == State.EXPIRED)
		{
			itemIcon.color = Color.gray;
			rewardInfo.color = new Color(1, 1, 1, 0.5f);
			rewardInfo.text = "t_post_expired";
			retentionPeriod.text = string.Empty;
			SetActiveGetButton(false);
		}
	}

	/// <summary>
	/// Counts down once per real minute while the value is 0 or more. From 1 minute it shows 0, and
	/// one minute later the value reaches -1, the row turns EXPIRED and the loop ends.
	/// </summary>
	IEnumerator UpdateRetentionPeriod()
	{
		while(mRemainMinutes >= 0)
		{
			yield return new WaitForSeconds(60f);

			-- mRemainMinutes;

			if(mRemainMinutes < 0)
			{
				SetState(State.EXPIRED);
			}
			else
			{
				retentionPeriod.text = string.Format( GlobalUtils.GetText("t_post_remain_mins"),
				                                     mRemainMinutes);
			}
		}
	}

	/// <summary>
	/// Unity stops a coroutine when its GameObject is deactivated, so a re-enabled row restarts the
	/// countdown here. The under-60 check matches the case in Setup that started it.
	/// </summary>
	void OnEnable()
	{
		if(mRemainMinutes >= 0
		   && mRemainMinutes < 1 * 60)
		{
			StartCoroutine("UpdateRetentionPeriod");
		}
	}
}
