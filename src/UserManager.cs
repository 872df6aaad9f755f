/*
 * A singleton kept across scene loads that holds known users by serial number, the local player's
 * data in mOwnerExInfo, and the stamina refill loop. StaminaCoolTimeCheck counts four stamina
 * pools down every second. When one runs out, ChargeStaminaReq posts a charge request; the
 * charging field allows one request at a time, and ChargeStaminaOK or ChargeStaminaFail clears it.
 * StaminaTime fetches lobby status, and LobbyStateOK copies the notice flags to the lobby icons
 * and refreshes normal stamina.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class UserManager : Singleton<UserManager>
{
	//==========================================================
	// 스태미나 팩 충전을 위한 구조정의
	public enum StaminaType
	{
		NONE = 0,
		NORMAL = 1,
		GOLD = 2,
		SILVER = 3,
		BRONZE = 4,

	};//end enum StaminaType
	
	/// <summary>
	/// One queued charge. AddToChargeList stores a delay of 0 by default, 15 after an ordinary
	/// non-1 result, and 9999 after result 405.
	/// </summary>
	public class ChargeStaminaInfo
	{
		public StaminaType staminaType;
		public float delayBefore;
		public bool done;
	};//end class ChargeStaminaInfo
	//==========================================================
	
	
	private int m_MyUserSN;

	public int StaminaCooltimeDefault = 60;
	public int GoldStaminaCooltimeDefault = 60;
	public int SilverStaminaCooltimeDefault = 60;
	public int BronzeStaminaCooltimeDefault = 60;
	
	private Dictionary<int, UserInfo> m_UserInfo = new Dictionary<int, UserInfo>();
	public OwnUserExclusiveInfo mOwnerExInfo = new OwnUserExclusiveInfo();

	//==========================================================
	// 스태미나 충전 관련 변수들
	StaminaType charging;
	/// <summary>
	/// Holds at most one entry per StaminaType, because AddToChargeList checks for an existing
	/// entry before adding.
	/// </summary>
	private List<ChargeStaminaInfo> listCharge = new List<ChargeStaminaInfo>();
	//==========================================================
	
	//==========================================================
	// DEBUG ONLY!!!
	// Will retry chargeStamina about 15 seconds later
	const float RetryInterval = 15;
	bool DISABLE_STAMINA_UPDATE = false;
	bool LATE_RETRY_FOR_DEBUG = false;
	//==========================================================
	

	//=========================================
	// for noti
	public bool isInGame;
	//=========================================
	bool alredyRegisterd;


	void Awake()
	{
		// Keeps this object, and with it the user table and stamina state, alive across scene
		// loads.
		DontDestroyOnLoad(gameObject);
		
		listCharge.Clear();
	}
	
	public void AddUser(int UserSN, UserInfo info)
	{
		try
		{
			// A repeated UserSN makes Add throw ArgumentException; it is caught and logged, and
			// the first entry for that number stays.
			m_UserInfo.Add(UserSN, info);
		}
		catch(System.ArgumentException)
		{
			Debug.LogError("ArgumentException - Error");
		}
	}
	
	public UserInfo GetUserInfo(int UserSN)
	{
		if(m_UserInfo.ContainsKey(UserSN))
			return m_UserInfo[UserSN];
		return null;
	}
	
	public UserInfo GetMyUserInfo()
	{
		// m_MyUserSN is 0 until SetMyUserSN runs, so this returns null until both that call and
		// AddUser for the same number have happened.
		if(m_UserInfo.ContainsKey(m_MyUserSN))
			return m_UserInfo[m_MyUserSN];
		return null;
	}
	
	public void SetMyUserSN(int UserSN)
	{
		m_MyUserSN = UserSN;
	}


	void Update()
	{

		if (DISABLE_STAMINA_UPDATE)
			return;//end if

		if (mOwnerExInfo.mbInitialized == false)
			return;
	}

	// =======================================================================
	/// <summary>
	/// Modifies the amount of currency sum
	/// </summary>
	/// <param name="type">currency type</param>
	/// <param name="modAmount">numeric value of the amount to add or remove from the currency</param>
	public void ModifyCurrencyAmount(int type, int modAmount)
	{
		// Codes 1 to 6 map to GameMoney, SilverCoin, CashMoney, StarCoin, WrencheCoin and BioCoin;
		// any other code changes nothing. The amount is added as given, so ModifyCurrencyAmount(4,
		// -10) lowers StarCoin by 10.
		switch (type)
		{
		case 1:
			mOwnerExInfo.GameMoney += modAmount;
			break;
		case 2:
			mOwnerExInfo.SilverCoin += modAmount;
			break;
		case 3:
			mOwnerExInfo.CashMoney += modAmount;
			break;
		case 4:
			mOwnerExInfo.StarCoin += modAmount;
			break;
		case 5:
			mOwnerExInfo.WrencheCoin += modAmount;
			break;
		case 6:
			mOwnerExInfo.BioCoin += modAmount;
			break;
		}
	}//end func ModifyCurrencyAmount

	/// <summary>
	/// Modifies the sum amount of the game money currency
	/// </summary>
	/// <param name="modAmount">numeric value of the amount to add or remove from the currency</param>
	public void ModifyGameMoney(int modAmount)
	{
		ModifyCurrencyAmount(1, modAmount);
	}//end func ModifyGameMoney

	/// <summary>
	/// Modifies the sum amount of the cash currency
	/// </summary>
	/// <param name="modAmount">numeric value of the amount to add or remove from the currency</param>
	public void ModifyGameCash(int modAmount)
	{
		ModifyCurrencyAmount(3, modAmount);
	}//end func ModifyGameCash
	// =======================================================================
	
	void AddToChargeList(StaminaType type, float delayBefore = 0.0f)
	{
		// alredyRegisterd is a field used here as a scratch flag and is reset on every call before
		// the scan.
		alredyRegisterd = false;
		foreach (ChargeStaminaInfo info in listCharge)
		{
			if (info.staminaType == type)
			{
				alredyRegisterd = true;
				break;
			}//end if
		}//end foreach
		
		// Only the first entry per type is kept; a later call for a type already queued neither
		// adds an entry nor changes its stored delay.
		if (alredyRegisterd == false)
		{
			ChargeStaminaInfo info = new ChargeStaminaInfo();
			info.delayBefore = delayBefore;
			info.staminaType = type;
			info.done = false;
			listCharge.Add(info);
		}//end if
	}


	
	void ChargeStaminaReq(StaminaType byStaminaType)
	{
		// While charging holds any type, new calls return without sending. The countdown holds a
		// due pool's cooltime at 0, so a refused type asks again on the next one-second tick.
		if (charging != StaminaType.NONE)
			return;
		// Set before sending so the callbacks know which pool the response is for; each callback
		// sets it back to NONE.
		charging = byStaminaType;
		
		GOGWebMsg msg = new GOGWebMsg();
		string byUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string byAuthKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/userstaminacharge/" + byUserSN + "/" + byAuthKey);
		// The reply is routed by method name to ChargeStaminaOK or ChargeStaminaFail on this
		// GameObject.
		msg.SetCallbackInfo(gameObject, "ChargeStaminaOK", "ChargeStaminaFail");
		msg.AddKeyValue("byStaminaType", (int)byStaminaType);
		
		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send(msg, GOGNetwork.WebMessageType.POST);
	}
	
	void ChargeStaminaOK(WWW www)
	{
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jsonData, "result");
		
		// Any result other than 1 leaves stamina unchanged, queues the same type in listCharge and
		// clears charging. Result 405 queues with delay 9999. Other results queue with
		// RetryInterval (15), or with 9999 when LATE_RETRY_FOR_DEBUG is set.
		if (result != 1)
		{
			var message = JsonUtil.GetSafeString(jsonData, "message");
			
			if (result == 405)
			{
				AddToChargeList(charging, 9999.0f);
				charging = StaminaType.NONE;
				return;
			}
			else
			{
				if (LATE_RETRY_FOR_DEBUG == false)
				{
					AddToChargeList(charging, RetryInterval);	
				}
				else
				{
					AddToChargeList(charging, 9999.0f);
				}//end else
				
				charging = StaminaType.NONE;
				return;
			}//end else
		}//end if
		
		int byStamina = JsonUtil.GetSafeInt32(jsonData, "Stamina");
		int byStaminaCooltime = JsonUtil.GetSafeInt32(jsonData, "StaminaCooltime");
		
		
		// charging still holds the requested type here, because ChargeStaminaReq refuses new
		// requests until it is cleared below.
		switch(charging)
		{
		case StaminaType.NORMAL:
			mOwnerExInfo.Stamina = byStamina;
			mOwnerExInfo.StaminaCooltime = byStaminaCooltime;
			break;
		case StaminaType.GOLD:
			mOwnerExInfo.GoldStamina = byStamina;
			mOwnerExInfo.GoldStaminaCooltime = byStaminaCooltime;
			break;
		case StaminaType.SILVER:
			mOwnerExInfo.SilverStamina = byStamina;
			mOwnerExInfo.SilverStaminaCooltime = byStaminaCooltime;
			break;
		case StaminaType.BRONZE:
			mOwnerExInfo.BronzeStamina = byStamina;
			mOwnerExInfo.BronzeStaminaCooltime = byStaminaCooltime;
			break;
		}//switch end
		
		mOwnerExInfo.lastStaminaUpdateTime = System.DateTime.Now;
		
		RefreshStaminaHUD();
		
		// Cleared last so that the next due pool can send its request.
		charging = StaminaType.NONE;
	}
	
	void ChargeStaminaFail(WWW www)
	{
		// Cleared first, so the next countdown tick can ask again whatever the response contains.
		charging = StaminaType.NONE;
		
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jsonData, "result");
		
		// Only result 0 is logged; any other value returns without a log.
		if(result == 0)
		{
			Debug.LogError("ChargeStaminaFail result: " + result);
			return;
		}//end if
	}//end func
	
	void RefreshStaminaHUD()
	{
		LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
		
		// With no lobby the HUD is not redrawn, but the stamina values are already stored.
		if (lobbyManager != null)
		{
			lobbyManager.mHUD.RefreshStamina();
		}//end if
	}//end func

	public void StartStaminaCoolTime()
	{
		// Each call starts another endless coroutine; with two copies running, every cooltime
		// drops twice per second.
		StartCoroutine(StaminaCoolTimeCheck());
	}

	public IEnumerator StaminaCoolTimeCheck()
	{
		while ( true )
		{
			// Each pool counts only while its amount is below 5. A cooltime of 0 is held at 0 and
			// triggers a charge request. Example: cooltime 2 becomes 1, then 0, and the third tick
			// sends the request.
			if( mOwnerExInfo.Stamina < 5 )
			{
				if(mOwnerExInfo.StaminaCooltime - 1 < 0 )
		        {
		            mOwnerExInfo.StaminaCooltime = 0;

		            ChargeStaminaReq(StaminaType.NORMAL);
		        }
		        else
		        {
		            mOwnerExInfo.StaminaCooltime--;
		        }
			}

			// The gold, silver and bronze blocks apply the same rule to their own fields. When
			// several reach 0 on the same tick, only the first to call ChargeStaminaReq is sent.
			if( mOwnerExInfo.GoldStamina < 5 )
			{
				if(mOwnerExInfo.GoldStaminaCooltime - 1 < 0 )
		        {
		            mOwnerExInfo.GoldStaminaCooltime = 0;

		            ChargeStaminaReq(StaminaType.GOLD);
		        }
		        else
		        {
		            mOwnerExInfo.GoldStaminaCooltime--;
		        }
			}

			if( mOwnerExInfo.SilverStamina < 5 )
			{
				if(mOwnerExInfo.SilverStaminaCooltime - 1 < 0 )
		        {
		            mOwnerExInfo.SilverStaminaCooltime = 0;

		            ChargeStaminaReq(StaminaType.SILVER);
		        }
		        else
		        {
		            mOwnerExInfo.SilverStaminaCooltime--;
		        }
			}

			if( mOwnerExInfo.BronzeStamina < 5 )
			{
				if(mOwnerExInfo.BronzeStaminaCooltime - 1 < 0 )
		        {
		            mOwnerExInfo.BronzeStaminaCooltime = 0;

		            ChargeStaminaReq(StaminaType.BRONZE);
		        }
		        else
		        {
		            mOwnerExInfo.BronzeStaminaCooltime--;
		        }
			}

			// The wait comes after the checks, so the first pass runs as soon as the coroutine
			// starts.
			yield return new WaitForSeconds(1.0f);
		}
	}
	// =======================================================================




	//==============================================================================
	// 로비 상황(미션,퀘스트등)을 서버로 요청하고, 그에 대한 응답 콜백
	public void StaminaTime()
	{
		// Without a lobby manager nothing is sent; both callbacks and the loading circle depend on
		// it.
		if ( Singleton<StaticObject>.Instance.lobbyManager == null )
			return;

		GOGWebMsg msg = new GOGWebMsg();
		string byUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();
		string byAuthKey = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		msg.SetUrl(GlobalUtils.SER_URL() + "GOG/user/lobbystatus/" + byUserSN + "/" + byAuthKey);
		msg.SetCallbackInfo(gameObject, "LobbyStateOK", "LobbyStateFalse");
		
		GOGNetwork net = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		net.Send(msg, GOGNetwork.WebMessageType.GET);

		// The circle appears after sending, and both callbacks hide it.
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(true);
	}

	void LobbyStateOK(WWW www)
	{
		// Hidden first, so the error return below also removes it.
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);
		// 해당 서버 요청응답 처리
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject( www.text );
		int result = JsonUtil.GetSafeInt32( jsonData, "result" );
		
		
		// A non-1 result shows an error box and leaves the icons and stamina unchanged.
		if ( result != 1 ) // 에러
		{
			var message = JsonUtil.GetSafeString( jsonData,"message" );

			Singleton<MessageBoxUI>.Instance.ErrorMessage(result, message);
			return;
		}
		// 서버 요청가공 처리 
		LitJson.JsonData data = JsonUtil.GetSafeJsonObj( jsonData,"lobby_status_info" ); 
		
		// Each flag is true only when its field is exactly 1.
		bool bQuestNotice	 = ( 1 == JsonUtil.GetSafeInt32( data, "NoticeQuest" ));
		bool bFriendeNotice	 = ( 1 == JsonUtil.GetSafeInt32( data, "NoticeFriend" ));
		bool bCharacterNotice= ( 1 == JsonUtil.GetSafeInt32( data, "NoticeCharacter" ));
		bool bShopNotice	 = ( 1 == JsonUtil.GetSafeInt32( data, "NoticeShop" ));
		bool bPostBoxNotice	 = ( 1 == JsonUtil.GetSafeInt32( data, "NoticePostBox" ));
		bool bDungeonNotice  = ( 1 == JsonUtil.GetSafeInt32( data, "NoticeDungeon" ));
		bool bMissionNotice  = ( 1 == JsonUtil.GetSafeInt32( data, "NoticeMission" ));

		LitJson.JsonData userData = JsonUtil.GetSafeJsonObj( jsonData,"user_info" ); 
		Singleton<UserManager>.Instance.mOwnerExInfo.Stamina = JsonUtil.GetSafeInt32( userData, "Stamina" );
        // Only the normal pool is refreshed here; the gold, silver and bronze pools keep their
        // values.
        Singleton<UserManager>.Instance.mOwnerExInfo.StaminaCooltime = JsonUtil.GetSafeFloat(userData, "StaminaCooltime");
		
		// 로비 상황 업데이트
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.FRIEND, bFriendeNotice );
		Singleton<StaticObject>.Instance.lobbyManager.lobbyFriend.bNeedNotice = bFriendeNotice;
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.CHARACTER, bCharacterNotice );
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.SHOP, bShopNotice );
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.POSTBOX, bPostBoxNotice );
		// The DUNGEON icon is switched off whatever NoticeDungeon holds.
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.DUNGEON, false);
		Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.MISSION, bMissionNotice );

		if ( !Singleton<StaticObject>.Instance.isboss )
			Singleton<StaticObject>.Instance.lobbyManager.lobbyHome.SetActiveNewIcon(LobbyHome.SubMenuButton.DUNGEON, false);
		// end 알림정보 갱신.
	}
	
	void LobbyStateFalse(WWW www)
	{
		Singleton<StaticObject>.Instance.lobbyManager.SetActiveLoadingCircle(false);
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
		int result = JsonUtil.GetSafeInt32(jsonData, "result");
		
		// Only result 0 shows the raw response text; other results only hide the circle.
		if(result == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("NoticeLobbyStatusFail : " + www.text);
			return;
		}
	}
}
