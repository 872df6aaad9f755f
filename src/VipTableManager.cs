/*
 * Loads the VIP grade table from JSON, keyed by grade, and parses the user's VIP point lists. A
 * coroutine counts down the first point entry's expireDate once a minute. When that value reaches
 * zero, the coroutine asks the server to decrease points. The server response replaces the grade,
 * points, inventory slot counts and boss cooldowns, and on a grade-down the souls and accessories
 * too, then restarts the countdown. The class also builds benefit text and a downgrade warning
 * popup from points and slot totals. prevGrade is shared by the up- and downgrade messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class VipTableManager : MonoBehaviour
{
	/// <summary>
	/// Maps grade to table row and is filled by LoadTable. GetVIPInfo and VIPDownGradeMessage index
	/// it directly, so they throw if the table is unloaded or lacks a grade.
	/// </summary>
	private Dictionary<int, VipDataInfo> dicVipData;
	/// <summary>
	/// The grade shown on the left of the up/down-grade messages; each message then sets it to the
	/// current grade.
	/// </summary>
	public int prevGrade;
	private GameObject downgrade;
	/// <summary>
	/// Holds the running countdown so it can be stopped before a new one starts, leaving only one
	/// ticking.
	/// </summary>
	private IEnumerator cooltimeCheckRoutine;

	public Dictionary<int, VipDataInfo> DicVipData { get { return dicVipData;} }

	public VipDataInfo GetGradeVipData(int grade)
	{
		// Returns null only when the table is absent or empty; a grade missing from a loaded table
		// throws KeyNotFoundException.
		if (dicVipData != null && dicVipData.Count > 0)
			return dicVipData[grade];

		return null;
	}

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{

	}

	public UserVipInfo LoadUserVip (JsonData jsondata)
	{
		if (jsondata == null) 
		{
			return null;
		}
		// Builds a new UserVipInfo and does not modify UserManager's copy, which the countdown and
		// the other methods read.
		UserVipInfo vipInfo = new UserVipInfo ();

		vipInfo.vipGrade = JsonUtil.GetSafeInt32 (jsondata, "VipGrade");

		JsonData jsonPointList = JsonUtil.GetSafeJsonObj (jsondata, "vip_point_list"); 

		vipInfo.listVipPoint = new List<VipPoint> ();
		// Without a point list, the info is returned with an empty list and no countdown is
		// started.
		if (jsonPointList == null) 
		{
			GlobalUtils.DebugLog("User Vip point List is Null , Info Grade : "+vipInfo.vipGrade);
			return vipInfo;
		}
		
		for( int i=0; i<jsonPointList.Count; i++ )
		{

			VipPoint vPoint = new VipPoint();
			vPoint.vipPoint = JsonUtil.GetSafeInt32( jsonPointList[i], "VipPoint" );
			vPoint.expireDate = JsonUtil.GetSafeInt32( jsonPointList[i], "ExpireDate" );
			vipInfo.listVipPoint.Add(vPoint);
		}

		// Stopping the previous routine first keeps only one countdown running.
		if (cooltimeCheckRoutine != null)
			StopCoroutine(cooltimeCheckRoutine);
		cooltimeCheckRoutine = CooltimeCheck();
		StartCoroutine(cooltimeCheckRoutine);

		return vipInfo;
	}
	
	public void LoadTable( JsonData jsondata )
	{
		if( jsondata == null )
		{
			GlobalUtils.DebugLog( "Vip Data is Null!!");
			return;
		}
		
		// Reloading replaces all rows; a grade repeated in the JSON makes Add throw
		// ArgumentException.
		if( dicVipData == null )
			dicVipData = new Dictionary<int, VipDataInfo>();
		else
			dicVipData.Clear();

		for( int i=0; i< jsondata.Count ; i++ )
		{
			JsonData gVip = jsondata[i];
			VipDataInfo vipData = new VipDataInfo();

			vipData.vipGrade = JsonUtil.GetSafeInt32( gVip, "Grade");
			vipData.condotion = JsonUtil.GetSafeString( gVip , "Condition");
			vipData.condPoint = JsonUtil.GetSafeInt32( gVip, "Point");

			JsonData gFstRw = JsonUtil.GetSafeJsonObj(gVip, "gradeset_reward_info");
			vipData.firstStarCoin = JsonUtil.GetSafeInt32(gFstRw, "StarCoin");
			vipData.firstBioCoin = JsonUtil.GetSafeInt32(gFstRw, "BioCoin");

			JsonData gDayRw = JsonUtil.GetSafeJsonObj(gVip, "day_reward_info");
			vipData.dayStamina = JsonUtil.GetSafeInt32(gDayRw, "Stamina");
			vipData.dayStarCoin = JsonUtil.GetSafeInt32(gDayRw, "StarCoin");
			vipData.dayBioCoin = JsonUtil.GetSafeInt32(gDayRw, "BioCoin");

			// The week fields are read from the month_reward_info object.
			JsonData gWeekRw = JsonUtil.GetSafeJsonObj(gVip, "month_reward_info");
			vipData.weekSilverCoin = JsonUtil.GetSafeInt32(gWeekRw, "SilverCoin");
			vipData.weekStarCoin = JsonUtil.GetSafeInt32(gWeekRw, "StarCoin");
			vipData.weekBioCoin = JsonUtil.GetSafeInt32(gWeekRw, "BioCoin");

			JsonData gCati = JsonUtil.GetSafeJsonObj(gVip, "cashback_info");
			vipData.cashbackGameMoney = JsonUtil.GetSafeInt32(gCati, "GameMoney");
			vipData.cashbackCashMoney = JsonUtil.GetSafeInt32(gCati, "CashMoney");

			JsonData gTime = JsonUtil.GetSafeJsonObj(gVip, "reduce_cooltime_info");
			vipData.friendCooltime = JsonUtil.GetSafeInt32(gTime, "FriendCooltime");
			vipData.worldBossCooltime = JsonUtil.GetSafeInt32(gTime, "WorldBossCooltime");

			JsonData gSlot = JsonUtil.GetSafeJsonObj(gVip, "extend_slot_info");
			vipData.soulSlot = JsonUtil.GetSafeInt32(gSlot, "SoulSlot");
			vipData.accessarySlot = JsonUtil.GetSafeInt32(gSlot, "AccessarySlot");

			dicVipData.Add(vipData.vipGrade,vipData);
		}
	}

	public string GetVIPInfo(int _grade)
	{
		List<string> listString = new List<string>();
		string infoText = string.Empty;

		// Grade 0 displays grade 1's benefits.
		if(_grade == 0) _grade = 1;

		VipDataInfo vData = dicVipData[_grade];
		// The first three lines are always listed; the rest appear only when their value is
		// positive.
		infoText = string.Format(GlobalUtils.GetText("t_vip_first_reward"),vData.firstStarCoin);
		listString.Add(infoText);

		infoText = string.Format(GlobalUtils.GetText("t_vip_day_volt_reward"),vData.dayStamina);
		listString.Add(infoText);

		infoText = string.Format(GlobalUtils.GetText("t_vip_day_reward"),vData.dayStarCoin);
		listString.Add(infoText);
		
		if(vData.weekStarCoin > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_week_reward"),vData.weekStarCoin);
			listString.Add(infoText);
		}

		if(vData.weekSilverCoin > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_week_bonus_reward"),vData.weekSilverCoin);
			listString.Add(infoText);
		}

		if(vData.cashbackGameMoney > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_cashback_gold"),vData.cashbackGameMoney);
			listString.Add(infoText);
		}
		
		if(vData.cashbackCashMoney > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_cashback_cash"),vData.cashbackCashMoney);
			listString.Add(infoText);
		}
		
		if(vData.friendCooltime > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_friend_cooltime"),vData.friendCooltime);
			listString.Add(infoText);
		}
		
		if(vData.worldBossCooltime > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_worldboss_cooltime"),vData.worldBossCooltime);
			listString.Add(infoText);
		}

		if(vData.soulSlot > 0)
		{
			infoText = string.Format(GlobalUtils.GetText("t_vip_slot_reward"),vData.soulSlot);
			listString.Add(infoText);
		}

		infoText = string.Empty;

		// Every line, including the last, ends with a newline.
		for (int i = 0; i < listString.Count; i++)
		{
			infoText += listString[i] + "\n";
		}

		return infoText;

	}



	public bool InAppPurchaseVIPPoint(JsonData jsondata)
	{
		if (jsondata == null) 
		{
			return false;
		}

		// Updates UserManager's VipInfo in place, so every holder of that object sees the new
		// grade and points. The countdown coroutine is not restarted here.
		UserVipInfo vipInfo = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo;

		vipInfo.vipGrade = JsonUtil.GetSafeInt32( jsondata, "VipGrade");
		
		JsonData jsonPointList = JsonUtil.GetSafeJsonObj (jsondata, "vip_point_list"); 
		vipInfo.listVipPoint.Clear ();
		
		for (int i=0; i<jsonPointList.Count; i++) 
		{
			VipPoint vPoint = new VipPoint();
			vPoint.vipPoint = JsonUtil.GetSafeInt32( jsonPointList[i], "VipPoint" );
			vPoint.expireDate = JsonUtil.GetSafeInt32( jsonPointList[i], "ExpireDate" );
			vipInfo.listVipPoint.Add(vPoint);
		}

		JsonData jsonSlot = JsonUtil.GetSafeJsonObj( jsondata, "slot_info");
		Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount = JsonUtil.GetSafeInt32(jsonSlot, "AccessaryInvenCount");
		Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount = JsonUtil.GetSafeInt32(jsonSlot, "SoulInvenCount");

		// Boss cooldowns change only on a grade-up, and the method's return value reports that.
		// The server value is multiplied by 60, so 30 becomes 1800.
		bool isTime = JsonUtil.GetSafeString(jsondata, "IsGradeUp").Equals("Y") ? true : false; 
		if(isTime)
		{
			JsonData jsonMissionList = JsonUtil.GetSafeJsonObj(jsondata, "boss_mission_info");
			Dictionary<int, MissionTableManager.BossMission> bossMissionList = Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList;
		
			for(int i=0;i<jsonMissionList.Count; ++i)
			{					
				MissionTableManager.BossMission bossMission = bossMissionList[JsonUtil.GetSafeInt32(jsonMissionList[i], "WorldSN")];
				bossMission.BossMissionCoolTime = JsonUtil.GetSafeInt32(jsonMissionList[i], "BossMissionCooltime") * 60;
			}

		}

		return isTime;
	}


	public void VIPUpgradeMessage()
	{
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("VIP UP GRADE!\n" +prevGrade + " > " + Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade , null , string.Empty) ;
		prevGrade = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade;
	}

	public void VIPDownGradeMessage()
	{
		UserVipInfo vipIn = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo;
		// Every exit path sets checkVIPDownGrade. A grade below 3 or an empty point list ends
		// without a popup.
		if(vipIn.vipGrade < 3)
		{
			Singleton<StaticObject>.Instance.checkVIPDownGrade= true;
			return;
		}
		
		string bodyText = string.Empty;
		
		if(vipIn.listVipPoint.Count <= 0)
		{		
			
			Singleton<StaticObject>.Instance.checkVIPDownGrade= true;
			return;
		}

		int getPoint = vipIn.NowPoint - vipIn.DeletePoint;
		
		int showRank = 1;
		if(getPoint > 0)
		{
			// Picks the last grade, in enumeration order, whose condPoint is at most getPoint; the
			// break assumes the rows come in ascending condPoint order. With condPoints 0, 100,
			// 300 and 600 for grades 1 to 4 and getPoint 350, showRank is 3. A non-positive
			// getPoint keeps 1.
			foreach(KeyValuePair<int, VipDataInfo> pair in dicVipData )
			{
				if(getPoint < pair.Value.condPoint)	break; 
				
				showRank = pair.Key;
			}
		}
		
		int characterSlot = 0;
		int fairySlot = 0;
		int removeSlot = 0;
		
		// No popup when the projected rank equals the current grade.
		if(showRank == vipIn.vipGrade) { Singleton<StaticObject>.Instance.checkVIPDownGrade= true; return; }

		// Ranks below 3 are replaced: level under 3 gives 1, otherwise 2 when world boss mission 1
		// exists, else 1.
		if(showRank < 3)
		{
			if(Singleton<UserManager>.Instance.GetMyUserInfo().Level < 3)	showRank = 1;
			else if(Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList != null && Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList.ContainsKey(1)) showRank = 2;
			else showRank = 1;
		}

		// Sums soulSlot over each grade from showRank to the current grade, inclusive. With
		// soulSlot 1, 2 and 3 for grades 2 to 4, showRank 2 and grade 4, removeSlot is 6. The same
		// total is taken from both inventories.
		for (int i = showRank; i <= vipIn.vipGrade; i++) 
		{
			removeSlot += dicVipData[i].soulSlot;
		}
		
		int invenCount = Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount - removeSlot;
		
		fairySlot = 0;
		// fairySlot counts unequipped accessories beyond the reduced accessory capacity;
		// characterSlot below does the same for souls.
		if(Singleton<GogCharacterInven>.Instance.CountUnEquippedAccessary() > invenCount ) 	
			fairySlot = Singleton<GogCharacterInven>.Instance.CountUnEquippedAccessary() - invenCount;
		
		invenCount = Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount - removeSlot;

		GlobalUtils.DebugLog("UserManager.Instance.mOwnerExInfo.SoulInvenCount : " 
		                     + Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount + 
		                     " deleslot : " + removeSlot);

		characterSlot = 0;
		if(Singleton<GogCharacterInven>.Instance.ListSoul.Count > invenCount ) 
			characterSlot = Singleton<GogCharacterInven>.Instance.ListSoul.Count - invenCount;
		
		if(characterSlot == 0 && fairySlot == 0)
		{
			Singleton<StaticObject>.Instance.checkVIPDownGrade= true;
			return;
		}
		
		string message1 = string.Format(GlobalUtils.GetText("t_vip_tip_rank"),vipIn.vipGrade,showRank);
		string message2 = string.Format(GlobalUtils.GetText("t_vip_tip_slot"),
		                                Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount,
		                                Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount-removeSlot,
		                                Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount,
		                                Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount-removeSlot);
		
		
		// expireDate counts minutes, because CooltimeCheck decrements it once every 60 s.
		// expireHour is therefore whole days at 1440 per day, and expireMini is the leftover
		// hours: 3000 gives 2 and 2.
		long expireMin = vipIn.listVipPoint[0].expireDate;
		int expireHour = (int) expireMin/ 1440;
		
		int expireMini = (int)(expireMin-(expireHour*24*60))/60;
		
		
		string message3 = string.Format(GlobalUtils.GetText("t_vip_tip_text_1"),expireHour,expireMini,characterSlot,fairySlot);
		string message4 = GlobalUtils.GetText("t_vip_tip_text_2");
		
		bodyText = string.Format("{0}\n\n{1}\n\n{2}\n\n{3}",message1,message2,message3,message4);
		
		// The popup prefab is loaded from Resources and parented under the lobby, at z -800 with
		// unit scale.
		downgrade = Instantiate(Resources.Load("Prefab/UI_renewal/VIPMessage")) as GameObject;
		
		downgrade.transform.parent = Singleton<StaticObject>.Instance.lobbyManager.gameObject.transform;
		
		downgrade.transform.localPosition = new Vector3(0,0,-800);
		downgrade.transform.localScale = Vector3.one;
		
		VIPMessage vipMsg = downgrade.GetComponent<VIPMessage>();
		
		vipMsg.Init(GlobalUtils.GetText("t_vip_tip_title"),bodyText);
		
		Singleton<StaticObject>.Instance.checkVIPDownGrade= true;
	}

	/// <summary>
	/// Every 60 s, decrements only the first point entry. When that entry reaches zero or below,
	/// the routine requests a point decrease and ends, and GetVIPDownGradeOK starts a new
	/// countdown. With an empty list it keeps waiting.
	/// </summary>
	public IEnumerator CooltimeCheck()
	{
		while(true)
		{
			yield return new WaitForSeconds(60);
						
			if(Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Count > 0 )
			{
				if(Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint[0].expireDate <= 0)
				{
					GetVIPDownGradeReq();
					
					break;
				}
				else
				{
					Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint[0].expireDate --;
				}
			}
		}
	}

	/// <summary>
	/// Checks the time.
	/// 남은 시간이 10일 이하일 그레이드 없데이트
	/// </summary>
	/// <returns><c>true</c>, if time was checked, <c>false</c> otherwise.</returns>
	public bool checkTime()
	{
		// True when the first entry has at most 14400 minutes (10 days) left; false when there are
		// no entries.
		if(Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Count > 0 )
		{
			if(Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint[0].expireDate <= 10 * 60 * 24)
			{
				return true;
			}
		}

		return false;
	}

	public void GetVIPDownGradeReq()
	{
		GOGWebMsg retSkillMsg = new GOGWebMsg();
		string userSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string userAuth = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		
		retSkillMsg.SetUrl(GlobalUtils.SER_URL() + "GOG/vip/vippointdecrease/" + userSN + "/" + userAuth );
		// The callbacks are named by string, so renaming GetVIPDownGradeOK or GetVIPDownGradeFail
		// means changing these strings.
		retSkillMsg.SetCallbackInfo( gameObject, "GetVIPDownGradeOK", "GetVIPDownGradeFail" );			
		
		GOGNetwork _network = Singleton<StaticObject>.Instance.GetComponent< GOGNetwork >();
		_network.Send(retSkillMsg, GOGNetwork.WebMessageType.GET);
		return;
	}
	
	private void GetVIPDownGradeOK( WWW www )
	{
		JsonData jsondata = JsonMapper.ToObject( www.text );
		int result = JsonUtil.GetSafeInt32( jsondata, "result" );
		// Any result other than 1 shows the server message and leaves the VIP state unchanged. The
		// countdown, which ended before this request, stays stopped.
		if( result != 1 )
		{
			string msg = JsonUtil.GetSafeString( jsondata, "message" );
			Singleton<MessageBoxUI>.Instance.ErrorMessage( result, msg, null, string.Empty);
			return;
		}

		JsonData vipGrade = JsonUtil.GetSafeJsonObj(jsondata, "vip_grade_info");
		
		bool isTime = JsonUtil.GetSafeString(vipGrade, "IsGradeDown").Equals("Y") ? true : false; 
		
		// Stopping any running routine first keeps a single countdown after the restart below.
		if (cooltimeCheckRoutine != null)
			StopCoroutine(cooltimeCheckRoutine);

		Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.listVipPoint.Clear();
		
		UserVipInfo vipInfo = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo;
		
		vipInfo.vipGrade = JsonUtil.GetSafeInt32( vipGrade, "VipGrade");
		
		JsonData jsonPointList = JsonUtil.GetSafeJsonObj (vipGrade, "vip_point_list"); 		
		// The point list becomes a new List object, so references to the old list no longer see
		// updates.
		vipInfo.listVipPoint = new List<VipPoint> ();
		
		for (int i=0; i<jsonPointList.Count; i++) 
		{			
			VipPoint vPoint = new VipPoint();
			vPoint.vipPoint = JsonUtil.GetSafeInt32( jsonPointList[i], "VipPoint" );
			vPoint.expireDate = JsonUtil.GetSafeInt32( jsonPointList[i], "ExpireDate" );
			vipInfo.listVipPoint.Add(vPoint);
		}

		JsonData jsonSlot = JsonUtil.GetSafeJsonObj( jsondata, "slot_info");
		Singleton<UserManager>.Instance.mOwnerExInfo.AccessaryInvenCount = JsonUtil.GetSafeInt32( jsonSlot, "AccessaryInvenCount");
		Singleton<UserManager>.Instance.mOwnerExInfo.SoulInvenCount = JsonUtil.GetSafeInt32( jsonSlot, "SoulInvenCount");

		JsonData jsonMissionList = JsonUtil.GetSafeJsonObj(jsondata, "boss_mission_info");
		// Boss cooldowns are applied only when the response includes them, multiplied by 60 as in
		// InAppPurchaseVIPPoint.
		if(jsonMissionList != null)
		{
			Dictionary<int, MissionTableManager.BossMission> bossMissionList = Singleton<Tablesmanager>.Instance.m_MissionTableManager.m_WorldMissionBossList;

			for(int i=0;i<jsonMissionList.Count; ++i)
			{			
				MissionTableManager.BossMission bossMission = bossMissionList[JsonUtil.GetSafeInt32(jsonMissionList[i], "WorldSN")];
				bossMission.BossMissionCoolTime = JsonUtil.GetSafeInt32(jsonMissionList[i], "BossMissionCooltime") * 60;
			}		
		}

		// On a grade-down, the server's accessory and soul lists replace the local inventories;
		// the soul list is cleared only when one is sent.
		if(isTime)
		{			
			JsonData accessaryList = JsonUtil.GetSafeJsonObj(jsondata, "accessary_list");
			Singleton<GogCharacterInven>.Instance.LoadVIPAccessaryList(accessaryList);

			JsonData sekerList = JsonUtil.GetSafeJsonObj( jsondata , "soul_list" );
			if( sekerList != null)
			{
				Singleton<GogCharacterInven>.Instance.ListSoul.Clear();
				
				for(int i=0;i<sekerList.Count;++i)
				{
					JsonData jsonData = sekerList[i];
					SoulInfo newSoulInfo = new SoulInfo();
					newSoulInfo.ListSN = JsonUtil.GetSafeInt32( jsonData , "ListSN" );
					newSoulInfo.SoulSN = JsonUtil.GetSafeInt32( jsonData , "SoulSN" );
					newSoulInfo.Name = JsonUtil.GetSafeString( jsonData , "Name" );
					newSoulInfo.FileName = JsonUtil.GetSafeString( jsonData , "FileName" );
					newSoulInfo.Star = JsonUtil.GetSafeInt32( jsonData , "Star" );
					newSoulInfo.EvolutionType = JsonUtil.GetSafeInt32( jsonData , "EvolutionType" );					

					Singleton<GogCharacterInven>.Instance.AddSoul(newSoulInfo);
				}
			}
		}
		
		// The countdown restarts from the new first entry. The message shows prevGrade followed by
		// the new grade, and prevGrade is updated afterwards.
		cooltimeCheckRoutine = CooltimeCheck();
		StartCoroutine(cooltimeCheckRoutine);

		Singleton<StaticObject>.Instance.lobbyManager.lobbyVip.Init();

		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("VIP DOWN GRADE!\n\n" +prevGrade + " > " + Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade , null , string.Empty) ;
		prevGrade = Singleton<UserManager>.Instance.mOwnerExInfo.VipInfo.vipGrade;		
	}

	private void GetVIPDownGradeFail( WWW www )
	{
		JsonData jsondata = JsonMapper.ToObject( www.text );
		int result = JsonUtil.GetSafeInt32( jsondata, "result" );
		string msg = JsonUtil.GetSafeString( jsondata, "message" );
		Singleton<MessageBoxUI>.Instance.ErrorMessage( result, msg, null, string.Empty);
	}
}
