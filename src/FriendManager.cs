/*
 * Keeps the player's friend lists in memory, one dictionary per FriendListType keyed by friend
 * user SN, and fills them from JSON server replies. Awake must run before any other member is
 * used, since it creates the dictionaries and keeps the object across scene loads. The load and
 * search handlers check the "result" code and pass each JSON array to ParseFriendData, which
 * replaces one list's contents. RequestFriendProc posts a friend action,
 * RequestStartGameFriendData builds a separate GogCharacterInfo for the friend picked for a game,
 * and the Remove methods drop single entries locally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FriendManager : Singleton<FriendManager> {

	//! 친구 리스트.
	private Dictionary<int,GOGFriend>[] m_FriendList = new Dictionary<int,GOGFriend>[(int)FriendListType.MAX_FRIEND_LIST_TYPE];

	//! 친구 캐릭터 정보.
	public GogCharacterInfo			characterInfo;
	

	//! 친구 리스트를 가져온다.
	public Dictionary<int,GOGFriend> GetFriendList( FriendListType type )
	{
		// Returns the stored dictionary itself, so callers see later clears and parses and can
		// change the list directly.
		return m_FriendList[(int)type];
	}

	void Awake()
	{
		DontDestroyOnLoad( gameObject ); 

		for (int nCnt = 0; nCnt < (int)FriendListType.MAX_FRIEND_LIST_TYPE; nCnt++)
		{
			m_FriendList[nCnt] = new Dictionary<int,GOGFriend>();
		}
	}

	// 친구 리스트를 지운다.
	public void ListClear(FriendListType ListType)
	{
		m_FriendList[(int)ListType].Clear();
	}

	//! 친구중 모든 타입의 리스트 가져오기 내부 메소드
	public void LoadFriendDataProcess(WWW www)
	{
		// 파싱한다. Json
		JsonData jData = JsonMapper.ToObject(www.text);

		int nResult = JsonUtil.GetSafeInt32( jData, "result" );

		// Only 0 counts as failure here and any other value goes on to parsing, whereas
		// SearchFriendData requires exactly 1.
		if(nResult == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("FriendListCall Fail", null, string.Empty);

			return;
		}

		JsonData RegisterdListData = JsonUtil.GetSafeJsonObj( jData, "registerd_list" );
		JsonData RequestListData = JsonUtil.GetSafeJsonObj( jData, "request_list" );
		JsonData AcceptListData = JsonUtil.GetSafeJsonObj( jData, "accept_list" );

		// Each list is parsed on its own: one that ParseFriendData rejects as null keeps its old
		// contents while the others are still replaced.
		ParseFriendData(RegisterdListData, FriendListType.MYFRIEND);
		ParseFriendData(RequestListData, FriendListType.REQUEST);
		ParseFriendData(AcceptListData, FriendListType.ACCEPTWAIT);
	}

	public void SearchFriendData(WWW www)
	{
		JsonData jData = JsonMapper.ToObject(www.text);
		
		int nResult = JsonUtil.GetSafeInt32( jData, "result" );
		// On failure the "friend_info" value goes to the error box as a string, and the previous
		// search result is left in place.
		if(nResult != 1)
		{
			Singleton<MessageBoxUI>.Instance.ErrorMessage( nResult, JsonUtil.GetSafeString(jData, "friend_info") );
			return;
		}
		
		// Clearing first means the search list holds at most the one friend found, so the Add
		// below cannot meet a duplicate key; the cooltime fields are not read for a search hit and
		// stay 0.
		this.ListClear(FriendListType.SEARCH);

		JsonData pJsonData = JsonUtil.GetSafeJsonObj( jData, "friend_info" );

		GOGFriend gogFriend = new GOGFriend();
		gogFriend.FriendUserSN				= JsonUtil.GetSafeInt32( pJsonData, "FriendUserSN" );
		gogFriend.FriendCharSN				= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterSN" );
		gogFriend.FriendCharacterFile		= JsonUtil.GetSafeString( pJsonData, "FriendCharacterFile" );
		gogFriend.FriendNickName			= JsonUtil.GetSafeString( pJsonData, "FriendNickName" );
		gogFriend.FriendLastLoginTime		= JsonUtil.GetSafeString( pJsonData, "FriendLastLoginTime" );
		gogFriend.FriendCharacterLevel		= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterLevel" );
		gogFriend.FriendCharacterStar		= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterStar" );
		gogFriend.FriendCharacterEnchantLevel = JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterEnchantLevel" );
		
		m_FriendList[(int)FriendListType.SEARCH].Add(gogFriend.FriendUserSN, gogFriend);
	}

	//! 추천 친구 리스트 가져오기 내부 메소드
	public void LoadFriendRecommendDataProcess(WWW www)
	{
		// 파싱한다. Json
		JsonData jData = JsonMapper.ToObject(www.text);
		
		int nResult = JsonUtil.GetSafeInt32( jData, "result" );
		
		if(nResult == 0)
		{
			Singleton<MessageBoxUI>.Instance.ShowMessgeBox("RecommendFriendListCall Fail", null, string.Empty);
			
			return;
		}

		JsonData RecommandListData = JsonUtil.GetSafeJsonObj( jData, "recommand_list" );

		ParseFriendData(RecommandListData, FriendListType.RECOMMEND);
	}

	//! 받은친구 정보를 파싱한다.
	public void ParseFriendData(JsonData FriendListData, FriendListType listType)
	{
		// A null array leaves the target list untouched and shows an error naming the list type.
		if(FriendListData == null)
		{
			GOGNetwork.DisplayErrorMessage("FriendlistError " + listType.ToString() );
			return;
		}

		// Clearing before filling makes each parse a full replacement of that list, not a merge.
		this.ListClear(listType);

		for(int i = 0; i < FriendListData.Count; ++i)
		{
			JsonData pJsonData = FriendListData[i];

			GOGFriend gogFriend = new GOGFriend();
			gogFriend.FriendUserSN					= JsonUtil.GetSafeInt32( pJsonData, "FriendUserSN" );
			gogFriend.FriendCharSN					= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterSN" );
			gogFriend.FriendCharacterFile			= JsonUtil.GetSafeString( pJsonData, "FriendCharacterFile" );
			gogFriend.FriendNickName				= JsonUtil.GetSafeString( pJsonData, "FriendNickName" );
			gogFriend.FriendLastLoginTime			= JsonUtil.GetSafeString( pJsonData, "FriendLastLoginTime" );
			gogFriend.FriendCharacterLevel			= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterLevel" );
			gogFriend.FriendCharacterStar			= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterStar" ); 
			gogFriend.FriendCharacterEnchantLevel	= JsonUtil.GetSafeInt32( pJsonData, "FriendCharacterEnchantLevel" );
			gogFriend.FriendPlayCooltime			= JsonUtil.GetSafeInt32( pJsonData, "FriendPlayCooltime" );
            gogFriend.FriendPresentCooltime         = JsonUtil.GetSafeInt32( pJsonData, "FriendPresentCooltime" );


			// 같은 수가 있는가 체크한다.
			if( m_FriendList[(int)listType].ContainsKey(gogFriend.FriendUserSN) == false )
			{
				// When one reply repeats a FriendUserSN, the first entry is kept and later ones
				// are skipped, so Add never meets a duplicate key.
				m_FriendList[(int)listType].Add(gogFriend.FriendUserSN, gogFriend);
			}
		}

        // 서로 바꾸기전에 친구 리스트는 무조건 알림을 띄운다. (리스트 초기화전)
        if ( listType == FriendListType.ACCEPTWAIT && FriendListData.Count > 0 )
        {
            // The notice flag is set whenever the accept-wait reply is non-empty; with no lobby or
            // friend screen present, nothing is flagged.
            LobbyManager lobbyManager = Singleton<StaticObject>.Instance.lobbyManager;
            if( lobbyManager != null && lobbyManager.lobbyFriend != null)
            {
                lobbyManager.lobbyFriend.bNeedNotice = true;                
            }            
        }		
	}


	//! 친구 신청, 삭제, 수락, 거절 함수
	//! ProcType : 1 신청, 2.취소, 3.수락, 4.거절, 5.삭제	
	public	IEnumerator				 RequestFriendProc(int ProcType, int FriendSN, GameObject obj, string SuccessfuncName, string FailFuncName = "")
	{
		// Must be started as a coroutine on this component. The user SN and auth code go into the
		// URL path, the action type and friend SN into the post body, and the callbacks are given
		// as method-name strings on obj, so renaming those methods is not caught by the compiler.
		GOGNetwork network = Singleton<StaticObject>.Instance.GetComponent<GOGNetwork>();
		string szUserSN = Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserSN.ToString();	
		string szAuth =  Singleton<StaticObject>.Instance.m_AppMainInfo.m_UserAuthCode;
		
		GOGWebMsg msg;
		msg = new GOGWebMsg();

		string url = GlobalUtils.SER_URL() + "GOG/friend/friendproc/" + szUserSN + "/" + szAuth;
		
		msg.AddKeyValue("byProcType",ProcType );
		msg.AddKeyValue("nFriendUserSN", FriendSN );
		msg.SetUrl(url);
		msg.SetCallbackInfo(obj, SuccessfuncName, FailFuncName);
		
		// Yields until SendPost finishes, so a caller yielding on this coroutine resumes only
		// after the post completes.
		yield return StartCoroutine( network.SendPost(msg));
	}

	//! 친구 신청 성공시에는 무조건 친구리스트를 재요청하도록 되어있으므로,
	//! 리스트를 재갱신하지 않고 알림창만을 띄워준다.
	private void RequestFriendSuccess( WWW www)
	{
		//! 알림창만을 띄운다.
		Singleton<MessageBoxUI>.Instance.ShowMessgeBox("친구를 요청 했습니다", null, string.Empty);
	}

	private void RequestFriendCancleSuccess( WWW www)
	{
	}

	private void RequestFriendRejectiSuccess( WWW www)
	{
	}

	private void RequestFriendAceeptSuccess( WWW www)
	{
	}

	private void RequestFriendDeleteSuccess( WWW www)
	{
	}

	//! 게임 시작시 친구 사람정보 만들기
	public void RequestStartGameFriendData(JsonData jData)
	{
		// Each call replaces characterInfo with a new object. FileName comes from
		// InGameReady_SelectFriend, not from jData, so the friend must be selected before this
		// runs.
		this.characterInfo = new GogCharacterInfo();
		
		this.characterInfo.m_GogCharacterBase.FileName					= Singleton<StaticObject>.Instance.InGameReady_SelectFriend.FriendCharacterFile;
		this.characterInfo.m_GogLevelUpdateData.MaxHP					= JsonUtil.GetSafeInt32( jData, "HP" );
		this.characterInfo.m_GogCharacterBase.AILevel					= JsonUtil.GetSafeInt32( jData, "AILevel" );
		this.characterInfo.m_GogCharacterBase.AISpeed					= JsonUtil.GetSafeInt32( jData, "AISpeed" );
		this.characterInfo.m_GogCharacterBase.AttType					= (GogCharacterBase.ATT_TYPE)JsonUtil.GetSafeInt32( jData, "AttackType" );
		this.characterInfo.m_GogLevelUpdateData.MaxBullet				= JsonUtil.GetSafeInt32( jData, "MaxBullet" );
		this.characterInfo.m_GogLevelUpdateData.ReloadBulletDelay		= JsonUtil.GetSafeFloat( jData, "ReloadBulletDelay" );
		// MaxMagazine, Power and PieceCount are read as floats and cast to int, which truncates,
		// e.g. 12.9 becomes 12.
		this.characterInfo.m_GogCharacterBase.MaxMagazine				= (int)JsonUtil.GetSafeFloat( jData, "MaxMagazine" );
		this.characterInfo.m_GogLevelUpdateData.Power					= (int)JsonUtil.GetSafeFloat( jData, "Power" );
		this.characterInfo.m_GogLevelUpdateData.ShotSpeed				= JsonUtil.GetSafeFloat( jData, "ShotSpeed" );
		this.characterInfo.m_GogCharacterBase.PieceCount				= (int)JsonUtil.GetSafeFloat( jData, "PieceCount" );
		this.characterInfo.m_GogCharacterBase.ShotRange					= JsonUtil.GetSafeFloat( jData, "ShotRange" );
		this.characterInfo.m_GogCharacterBase.PassShot					= JsonUtil.GetSafeInt32( jData, "PassShot" );
		this.characterInfo.m_GogCharacterBase.TargetType				= (GogCharacterBase.TARGET_TYPE)JsonUtil.GetSafeInt32( jData, "Target" );
		// Read through GetSafeInt32 and stored in a float field, so it carries whole values only.
		this.characterInfo.m_GogLevelUpdateData.ChargeSpeed				= JsonUtil.GetSafeInt32( jData, "ChargeSpeed" );
		
		// Each slot E0 to E5 is read from its own sub-object; only AccessarySN and EnchantLevel
		// are set, and AccessaryListSN stays 0 from the constructor.
		JsonData E0Data = JsonUtil.GetSafeJsonObj( jData, "E0" );
		this.characterInfo.m_CharacterUpdateData.E0.AccessarySN			= JsonUtil.GetSafeInt32( E0Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E0.EnchantLevel		= JsonUtil.GetSafeInt32( E0Data, "EnchantLevel" );
			
		JsonData E1Data = JsonUtil.GetSafeJsonObj( jData, "E1" );
		this.characterInfo.m_CharacterUpdateData.E1.AccessarySN			= JsonUtil.GetSafeInt32( E1Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E1.EnchantLevel		= JsonUtil.GetSafeInt32( E1Data, "EnchantLevel" );
		
		JsonData E2Data = JsonUtil.GetSafeJsonObj( jData, "E2" );
		this.characterInfo.m_CharacterUpdateData.E2.AccessarySN			= JsonUtil.GetSafeInt32( E2Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E2.EnchantLevel		= JsonUtil.GetSafeInt32( E2Data, "EnchantLevel" );
		
		JsonData E3Data = JsonUtil.GetSafeJsonObj( jData, "E3" );
		this.characterInfo.m_CharacterUpdateData.E3.AccessarySN			= JsonUtil.GetSafeInt32( E3Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E3.EnchantLevel		= JsonUtil.GetSafeInt32( E3Data, "EnchantLevel" );
		
		JsonData E4Data = JsonUtil.GetSafeJsonObj( jData, "E4" );
		this.characterInfo.m_CharacterUpdateData.E4.AccessarySN			= JsonUtil.GetSafeInt32( E4Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E4.EnchantLevel		= JsonUtil.GetSafeInt32( E4Data, "EnchantLevel" );
		
		JsonData E5Data = JsonUtil.GetSafeJsonObj( jData, "E5" );
		this.characterInfo.m_CharacterUpdateData.E5.AccessarySN			= JsonUtil.GetSafeInt32( E5Data, "AccessarySN" );
		this.characterInfo.m_CharacterUpdateData.E5.EnchantLevel		= JsonUtil.GetSafeInt32( E5Data, "EnchantLevel" );
	}

	//! 추천 친구 제거
	public bool RemoveRecommandFriend(GOGFriend friend)
	{
		// 있으면 제거해준다.
		if(m_FriendList[(int)FriendListType.RECOMMEND].ContainsKey(friend.FriendUserSN))
		{
			// Returns true only when the friend was present and is gone after Remove; a friend not
			// in the list gives false with no change. Matching is by FriendUserSN alone, so any
			// GOGFriend with the same SN removes the stored entry.
			m_FriendList[(int)FriendListType.RECOMMEND].Remove(friend.FriendUserSN);

			if(m_FriendList[(int)FriendListType.RECOMMEND].ContainsKey(friend.FriendUserSN))
				return false;
			return true;
		}
		
		return false;
	}

	//! 친구 수락 대기 제거
	public bool RemoveRequestFriend(GOGFriend friend)
	{
		// 있으면 제거해준다.
		if(m_FriendList[(int)FriendListType.REQUEST].ContainsKey(friend.FriendUserSN))
		{
			// Same rule as RemoveRecommandFriend, applied to the REQUEST list.
			m_FriendList[(int)FriendListType.REQUEST].Remove(friend.FriendUserSN);
			
			if(m_FriendList[(int)FriendListType.REQUEST].ContainsKey(friend.FriendUserSN))
				return false;
			return true;
		}
		
		return false;
	}

	//! 친구 요청 받은 리스트 제거
	public bool RemoveAcceptWaitFriend(GOGFriend friend)
	{
		// 있으면 제거해준다.
		if(m_FriendList[(int)FriendListType.ACCEPTWAIT].ContainsKey(friend.FriendUserSN))
		{
			// Same rule as RemoveRecommandFriend, applied to the ACCEPTWAIT list.
			m_FriendList[(int)FriendListType.ACCEPTWAIT].Remove(friend.FriendUserSN);
			
			if(m_FriendList[(int)FriendListType.ACCEPTWAIT].ContainsKey(friend.FriendUserSN))
				return false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// One friend entry as parsed from the server replies; the string fields start empty rather
	/// than null.
	/// </summary>
	public class GOGFriend
	{
		public int FriendUserSN;												//!< 유저 시리얼 번호
		public int FriendCharSN;
		public int FriendCharacterLevel;										//!< 캐릭터 레벨
		public int FriendCharacterStar;											//!< 캐릭터 별
		public int FriendCharacterEnchantLevel;									//!< 캐릭터 인첸트 레벨
		public int FriendPlayCooltime;											//!< HP충전 남은 시간
		public int FriendPresentCooltime;										//!< 선물충전 시간
		
		public string FriendCharacterFile	= string.Empty;						//!< 캐릭터 파일명
		public string FriendNickName		= string.Empty;						//!< 닉네임
		public string FriendLastLoginTime	= string.Empty;						//!< 마지막 있던 시간
	}
	
	/// <summary>
	/// Values double as indexes into m_FriendList; MAX_FRIEND_LIST_TYPE must stay last because it
	/// sizes that array and bounds the loop in Awake.
	/// </summary>
	public enum FriendListType
	{
		MYFRIEND = 0,															//!< 친구
		REQUEST,																//!< 요청한 친구( 아직 수락 전 )
		ACCEPTWAIT,																//!< 요청 수락 대기
		RECOMMEND,																//!< 추천 친구		
		SEARCH,																	//!< 검색
		MAX_FRIEND_LIST_TYPE,
	}
}
